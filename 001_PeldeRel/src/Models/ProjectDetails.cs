/*
 * Extends the project base record with billing settings, slip item patterns and one header plus
 * detail list per slip kind: estimate, order, sale, advance, temporary, invoice and three cost
 * kinds, each cost kind also keeping variants suffixed 1, 2 and 5. Every setter skips equal values
 * and otherwise raises a change notification. DeepCopy takes a shallow Clone, then calls SetCopy
 * for each slip kind and cost variant. SetCopy finds the matching properties by building their
 * names from the enum member and suffix, and assigns cloned headers and details to a new instance.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// 工事（案件）の伝票一式
    /// </summary>
    public class ProjectDetails : t_project_bases
    {
        /// <summary>
        /// The billing settings are nullable bytes, so an unset method stays null rather than
        /// reading as 0. As with every setter here, assigning the current value raises nothing.
        /// </summary>
        private byte? _c_fractional_processing;
        /// <summary>
        /// 請求：数量端数処理方法
        /// </summary>
        public byte? c_fractional_processing
        {
            get { return _c_fractional_processing; }
            set
            {
                if (_c_fractional_processing == value) return;
                _c_fractional_processing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null means no category is chosen; a change between null and any number notifies.
        /// </summary>
        private int? _c_m_system_name_id;
        /// <summary>
        /// 請求：社内区分1
        /// </summary>
        public int? c_m_system_name_id
        {
            get { return _c_m_system_name_id; }
            set
            {
                if (_c_m_system_name_id == value) return;
                _c_m_system_name_id = value;
                RaisePropertyChanged();
            }
        }

        private byte? _c_rounding_fractional;
        /// <summary>
        /// 請求：金額端数処理方法
        /// </summary>
        public byte? c_rounding_fractional
        {
            get { return _c_rounding_fractional; }
            set
            {
                if (_c_rounding_fractional == value) return;
                _c_rounding_fractional = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is stored as a raw code; the class gives the values no meaning and applies no range
        /// check, so any byte or null is accepted.
        /// </summary>
        private byte? _c_tax_classification;
        /// <summary>
        /// 請求：消費税区分
        /// </summary>
        public byte? c_tax_classification
        {
            get { return _c_tax_classification; }
            set
            {
                if (_c_tax_classification == value) return;
                _c_tax_classification = value;
                RaisePropertyChanged();
            }
        }

        private byte? _c_taxable_unit;
        /// <summary>
        /// 請求：消費税対象単位
        /// </summary>
        public byte? c_taxable_unit
        {
            get { return _c_taxable_unit; }
            set
            {
                if (_c_taxable_unit == value) return;
                _c_taxable_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Like the other billing settings, this code is not part of DeepCopy, so a copy leaves it
        /// null.
        /// </summary>
        private byte? _c_unit_price_determination;
        /// <summary>
        /// 請求：単価決定区分
        /// </summary>
        public byte? c_unit_price_determination
        {
            get { return _c_unit_price_determination; }
            set
            {
                if (_c_unit_price_determination == value) return;
                _c_unit_price_determination = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsError;
        /// <summary>
        /// エラーを表しているか
        /// </summary>
        public bool IsError
        {
            get { return _IsError; }
            set
            {
                if (_IsError == value) return;
                _IsError = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null stands for no date; null over null counts as equal and raises nothing.
        /// </summary>
        private DateTime? _last_billing_closing_date;
        /// <summary>
        /// 最終請求締日
        /// </summary>
        public DateTime? last_billing_closing_date
        {
            get { return _last_billing_closing_date; }
            set
            {
                if (_last_billing_closing_date == value) return;
                _last_billing_closing_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The selected pattern is kept apart from the candidate list below, and setting one leaves
        /// the other unchanged.
        /// </summary>
        private m_slip_item_patterns _m_slip_item_pattern;
        /// <summary>
        /// 伝票筆記パターン
        /// </summary>
        public m_slip_item_patterns m_slip_item_pattern
        {
            get { return _m_slip_item_pattern; }
            set
            {
                if (_m_slip_item_pattern == value) return;
                _m_slip_item_pattern = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the slip lists, this list starts as null, so callers must assign it before
        /// iterating. DeepCopy does not carry it over.
        /// </summary>
        private List<m_slip_item_patterns> _m_slip_item_patterns;
        /// <summary>
        /// 伝票用筆記パターン
        /// </summary>
        public List<m_slip_item_patterns> m_slip_item_patterns
        {
            get { return _m_slip_item_patterns; }
            set
            {
                if (_m_slip_item_patterns == value) return;
                _m_slip_item_patterns = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The supplier code is held as text beside the base record, and DeepCopy does not copy it.
        /// </summary>
        private string _supplier_cd;
        /// <summary>
        /// 取引先コード
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value) return;
                _supplier_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The slip collections start as empty lists and new headers, so a fresh instance passes
        /// SetCopy's null check and copies as empty. Their setters compare references: replacing
        /// the list notifies, but adding to or removing from it does not.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_advance_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_advance_details
        {
            get { return _t_project_slip_advance_details; }
            set
            {
                if (_t_project_slip_advance_details == value) return;
                _t_project_slip_advance_details = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each header pairs with the detail list of the same name, and SetCopy copies a pair only
        /// when both are non-null.
        /// </summary>
        private t_project_slip_headers _t_project_slip_advance_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_advance_header
        {
            get { return _t_project_slip_advance_header; }
            set
            {
                if (_t_project_slip_advance_header == value) return;
                _t_project_slip_advance_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// cost1 has an unsuffixed pair plus pairs ending in 1, 2 and 5. SetCopy reaches them only
        /// through composed names such as t_project_slip_cost1_details2, so renaming any of these
        /// properties silently drops it from DeepCopy.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_cost1_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost1_details
        {
            get { return _t_project_slip_cost1_details; }
            set
            {
                if (_t_project_slip_cost1_details == value) return;
                _t_project_slip_cost1_details = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The trailing digit is the value SetCopy appends from its costKind argument, so each
        /// header below must end in the same digit as its detail list.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_cost1_details1 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost1_details1
        {
            get { return _t_project_slip_cost1_details1; }
            set
            {
                if (_t_project_slip_cost1_details1 == value) return;
                _t_project_slip_cost1_details1 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost1_details2 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost1_details2
        {
            get { return _t_project_slip_cost1_details2; }
            set
            {
                if (_t_project_slip_cost1_details2 == value) return;
                _t_project_slip_cost1_details2 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost1_details5 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost1_details5
        {
            get { return _t_project_slip_cost1_details5; }
            set
            {
                if (_t_project_slip_cost1_details5 == value) return;
                _t_project_slip_cost1_details5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The headers mirror the detail suffixes: unsuffixed, 1, 2 and 5 for each cost kind. A
        /// missing header makes SetCopy skip the matching details too.
        /// </summary>
        private t_project_slip_headers _t_project_slip_cost1_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost1_header
        {
            get { return _t_project_slip_cost1_header; }
            set
            {
                if (_t_project_slip_cost1_header == value) return;
                _t_project_slip_cost1_header = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost1_header1 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost1_header1
        {
            get { return _t_project_slip_cost1_header1; }
            set
            {
                if (_t_project_slip_cost1_header1 == value) return;
                _t_project_slip_cost1_header1 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost1_header2 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost1_header2
        {
            get { return _t_project_slip_cost1_header2; }
            set
            {
                if (_t_project_slip_cost1_header2 == value) return;
                _t_project_slip_cost1_header2 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost1_header5 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost1_header5
        {
            get { return _t_project_slip_cost1_header5; }
            set
            {
                if (_t_project_slip_cost1_header5 == value) return;
                _t_project_slip_cost1_header5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// cost2 mirrors the cost1 layout exactly, and this shared naming lets DeepCopy loop over
        /// the three cost kinds with the same four calls.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_cost2_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost2_details
        {
            get { return _t_project_slip_cost2_details; }
            set
            {
                if (_t_project_slip_cost2_details == value) return;
                _t_project_slip_cost2_details = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost2_details1 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost2_details1
        {
            get { return _t_project_slip_cost2_details1; }
            set
            {
                if (_t_project_slip_cost2_details1 == value) return;
                _t_project_slip_cost2_details1 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost2_details2 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost2_details2
        {
            get { return _t_project_slip_cost2_details2; }
            set
            {
                if (_t_project_slip_cost2_details2 == value) return;
                _t_project_slip_cost2_details2 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost2_details5 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost2_details5
        {
            get { return _t_project_slip_cost2_details5; }
            set
            {
                if (_t_project_slip_cost2_details5 == value) return;
                _t_project_slip_cost2_details5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each cost2 variant has its own header, so each variant is copied independently of the
        /// others.
        /// </summary>
        private t_project_slip_headers _t_project_slip_cost2_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost2_header
        {
            get { return _t_project_slip_cost2_header; }
            set
            {
                if (_t_project_slip_cost2_header == value) return;
                _t_project_slip_cost2_header = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost2_header1 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost2_header1
        {
            get { return _t_project_slip_cost2_header1; }
            set
            {
                if (_t_project_slip_cost2_header1 == value) return;
                _t_project_slip_cost2_header1 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost2_header2 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost2_header2
        {
            get { return _t_project_slip_cost2_header2; }
            set
            {
                if (_t_project_slip_cost2_header2 == value) return;
                _t_project_slip_cost2_header2 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost2_header5 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost2_header5
        {
            get { return _t_project_slip_cost2_header5; }
            set
            {
                if (_t_project_slip_cost2_header5 == value) return;
                _t_project_slip_cost2_header5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// cost3 follows the same layout as cost1 and cost2.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_cost3_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost3_details
        {
            get { return _t_project_slip_cost3_details; }
            set
            {
                if (_t_project_slip_cost3_details == value) return;
                _t_project_slip_cost3_details = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost3_details1 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost3_details1
        {
            get { return _t_project_slip_cost3_details1; }
            set
            {
                if (_t_project_slip_cost3_details1 == value) return;
                _t_project_slip_cost3_details1 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost3_details2 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost3_details2
        {
            get { return _t_project_slip_cost3_details2; }
            set
            {
                if (_t_project_slip_cost3_details2 == value) return;
                _t_project_slip_cost3_details2 = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_cost3_details5 = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost3_details5
        {
            get { return _t_project_slip_cost3_details5; }
            set
            {
                if (_t_project_slip_cost3_details5 == value) return;
                _t_project_slip_cost3_details5 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost3_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost3_header
        {
            get { return _t_project_slip_cost3_header; }
            set
            {
                if (_t_project_slip_cost3_header == value) return;
                _t_project_slip_cost3_header = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost3_header1 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost3_header1
        {
            get { return _t_project_slip_cost3_header1; }
            set
            {
                if (_t_project_slip_cost3_header1 == value) return;
                _t_project_slip_cost3_header1 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost3_header2 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost3_header2
        {
            get { return _t_project_slip_cost3_header2; }
            set
            {
                if (_t_project_slip_cost3_header2 == value) return;
                _t_project_slip_cost3_header2 = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_cost3_header5 = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_cost3_header5
        {
            get { return _t_project_slip_cost3_header5; }
            set
            {
                if (_t_project_slip_cost3_header5 == value) return;
                _t_project_slip_cost3_header5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This list has no header, and its name matches none of the types the SetCopy switch
        /// admits. DeepCopy therefore does not copy it, and the copy keeps a fresh empty list.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_cost_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_cost_details
        {
            get { return _t_project_slip_cost_details; }
            set
            {
                if (_t_project_slip_cost_details == value) return;
                _t_project_slip_cost_details = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DeepCopy copies the estimate pair with costKind -1, so the unsuffixed names are used.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_estimate_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_estimate_details
        {
            get { return _t_project_slip_estimate_details; }
            set
            {
                if (_t_project_slip_estimate_details == value) return;
                _t_project_slip_estimate_details = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_estimate_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_estimate_header
        {
            get { return _t_project_slip_estimate_header; }
            set
            {
                if (_t_project_slip_estimate_header == value) return;
                _t_project_slip_estimate_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The invoice pair is copied by DeepCopy's first loop, in the same way as estimate.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_invoice_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_invoice_details
        {
            get { return _t_project_slip_invoice_details; }
            set
            {
                if (_t_project_slip_invoice_details == value) return;
                _t_project_slip_invoice_details = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_invoice_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_invoice_header
        {
            get { return _t_project_slip_invoice_header; }
            set
            {
                if (_t_project_slip_invoice_header == value) return;
                _t_project_slip_invoice_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The single letter is not handled by SetCopy. DeepCopy clones it with ?., so a null
        /// letter becomes null in the copy instead of the new instance's default letter.
        /// </summary>
        private t_project_slip_letters _t_project_slip_letter = new t_project_slip_letters();
        public t_project_slip_letters t_project_slip_letter
        {
            get { return _t_project_slip_letter; }
            set
            {
                if (_t_project_slip_letter == value) return;
                _t_project_slip_letter = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This list starts null and is not carried into a DeepCopy result, which keeps null here.
        /// </summary>
        private List<t_project_slip_letters> _t_project_slip_letters;
        public List<t_project_slip_letters> t_project_slip_letters
        {
            get { return _t_project_slip_letters; }
            set
            {
                if (_t_project_slip_letters == value) return;
                _t_project_slip_letters = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The order, sale and temporary pairs below follow the same name pattern and are copied by
        /// DeepCopy's first loop.
        /// </summary>
        private List<t_project_slip_details> _t_project_slip_order_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_order_details
        {
            get { return _t_project_slip_order_details; }
            set
            {
                if (_t_project_slip_order_details == value) return;
                _t_project_slip_order_details = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The order header is the last pair that the first loop in DeepCopy copies.
        /// </summary>
        private t_project_slip_headers _t_project_slip_order_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_order_header
        {
            get { return _t_project_slip_order_header; }
            set
            {
                if (_t_project_slip_order_header == value) return;
                _t_project_slip_order_header = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_sale_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_sale_details
        {
            get { return _t_project_slip_sale_details; }
            set
            {
                if (_t_project_slip_sale_details == value) return;
                _t_project_slip_sale_details = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_sale_header = new t_project_slip_headers();
        public t_project_slip_headers t_project_slip_sale_header
        {
            get { return _t_project_slip_sale_header; }
            set
            {
                if (_t_project_slip_sale_header == value) return;
                _t_project_slip_sale_header = value;
                RaisePropertyChanged();
            }
        }

        private List<t_project_slip_details> _t_project_slip_temporary_details = new List<t_project_slip_details>();
        public List<t_project_slip_details> t_project_slip_temporary_details
        {
            get { return _t_project_slip_temporary_details; }
            set
            {
                if (_t_project_slip_temporary_details == value) return;
                _t_project_slip_temporary_details = value;
                RaisePropertyChanged();
            }
        }

        private t_project_slip_headers _t_project_slip_temporary_header = new t_project_slip_headers();
        /// <summary>
        /// Temporary, like advance, has only the unsuffixed pair.
        /// </summary>
        public t_project_slip_headers t_project_slip_temporary_header
        {
            get { return _t_project_slip_temporary_header; }
            set
            {
                if (_t_project_slip_temporary_header == value) return;
                _t_project_slip_temporary_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 工事Modelのクローン作成
        /// </summary>
        public ProjectDetails Clone()
        {
            // MemberwiseClone copies fields one to one, so the clone shares every list, header and
            // letter object with this instance. A change to a list's contents made through either
            // object is seen by both, while assigning a new list to one does not affect the other.
            return (ProjectDetails)this.MemberwiseClone();
        }

        /// <summary>
        /// 工事Modelのディープコピーを返します（伝票ヘッダ・明細と送付状）
        /// </summary>
        /// <returns>コピーされたProjectDetails</returns>
        public object DeepCopy()
        {
            // A fresh instance receives the copies, so everything DeepCopy does not set keeps what
            // a new ProjectDetails holds rather than this instance's values. That includes the
            // billing settings, supplier code, patterns, letters list, t_project_slip_cost_details
            // and members inherited from the base.
            var resultModel = new ProjectDetails();
            // The shallow clone serves only as the read source. Because it shares references with
            // this instance, the independent objects come from the Clone calls inside SetCopy.
            var baseModel = Clone();

            // costKind -1 means no suffix, so each of these six types reads
            // t_project_slip_<type>_details and _header.
            foreach (var slipType in new[] { SlipEnum.Type.estimate, SlipEnum.Type.sale, SlipEnum.Type.advance, SlipEnum.Type.temporary, SlipEnum.Type.invoice, SlipEnum.Type.order })
            {
                // With -1, SetCopy copies the plain pair, such as t_project_slip_sale_details with
                // t_project_slip_sale_header.
                SetCopy(slipType, baseModel, resultModel, -1);
            }
            // Each cost kind is copied four times: first its own pair, then the pairs whose suffix
            // is the numeric value of estimate, sale and invoice. For example, cost2 with sale
            // looks for t_project_slip_cost2_details followed by that value's digits. A value with
            // no matching property makes SetCopy skip that call.
            foreach (var costType in new[] { SlipEnum.Type.cost1, SlipEnum.Type.cost2, SlipEnum.Type.cost3 })
            {
                SetCopy(costType, baseModel, resultModel, -1);
                // The cast gives the enum's numeric value, which SetCopy turns into the suffix of
                // the cost variant's property names.
                SetCopy(costType, baseModel, resultModel, (int)SlipEnum.Type.estimate);
                SetCopy(costType, baseModel, resultModel, (int)SlipEnum.Type.sale);
                SetCopy(costType, baseModel, resultModel, (int)SlipEnum.Type.invoice);
            }

            //文書情報
            resultModel.t_project_slip_letter = baseModel.t_project_slip_letter?.Clone();

            // The copy is returned as object, so callers must cast it to ProjectDetails.
            return resultModel;
        }

        /// <summary>
        /// 値の複製してセットします
        /// </summary>
        /// <param name="setEnum">伝票区分</param>
        /// <param name="projectDetails">コピー元のProjectDetails</param>
        /// <param name="projectDetail">コピー先のProjectDetails</param>
        /// <param name="costKind">原価伝票の対象伝票区分（見積・受注・請求）、-1 のときは原価伝票そのもの</param>
        public void SetCopy(SlipEnum.Type setEnum, ProjectDetails projectDetails, ProjectDetails projectDetail, int costKind)
        {
            // The method works only on its two arguments and never on this. Its source is
            // projectDetails and its target is projectDetail. The switch limits copying to nine
            // slip types, and any other value returns before reflection runs.
            string str;
            switch (setEnum)
            {
                case SlipEnum.Type.estimate:
                case SlipEnum.Type.sale:
                case SlipEnum.Type.advance:
                case SlipEnum.Type.temporary:
                case SlipEnum.Type.invoice:
                case SlipEnum.Type.order:
                case SlipEnum.Type.cost1:
                case SlipEnum.Type.cost2:
                case SlipEnum.Type.cost3:
                    // ToString gives the member name, for example sale, which must match the
                    // middle part of the property names exactly, including case.
                    str = setEnum.ToString();
                    break;
                default:
                    return;
            }
            // A negative costKind gives no suffix; otherwise its decimal digits are appended. For
            // example, costKind 5 turns t_project_slip_cost1_details into
            // t_project_slip_cost1_details5.
            var suffix = costKind < 0 ? string.Empty : costKind.ToString();

            // GetProperty returns null for a name with no public property, and ?. then yields null
            // instead of throwing, so an unknown combination ends at the null check below. The
            // value found must be a List of t_project_slip_details, or the cast fails.
            var det = (List<t_project_slip_details>)typeof(ProjectDetails).GetProperty("t_project_slip_" + str + "_details" + suffix)?.GetValue(projectDetails);
            var hea = (t_project_slip_headers)typeof(ProjectDetails).GetProperty("t_project_slip_" + str + "_header" + suffix)?.GetValue(projectDetails);
            // Copying is all or nothing per pair: a missing or null header or detail list leaves
            // the target's pair untouched.
            if (det == null || hea == null)
            {
                // This return is silent, so DeepCopy gets no sign that a pair was not copied.
                return;
            }

            // A new list of cloned elements in the same order keeps the copy's list apart from the
            // source. Every element must be non-null, because Clone is called on each, and an
            // empty source yields an empty list.
            var codeDetails = new List<t_project_slip_details>();
            foreach (var detail in det)
            {
                // Clone is the element type's own method, and its depth decides how much each
                // copied line shares with the source.
                codeDetails.Add(detail.Clone());
            }

            // These lookups repeat names that already resolved above, so they cannot return null
            // here. SetValue runs the target's setter, which raises PropertyChanged because the
            // new list is a different object from the current one.
            typeof(ProjectDetails).GetProperty("t_project_slip_" + str + "_details" + suffix).SetValue(projectDetail, codeDetails);
            // The target receives the header's Clone result rather than the source header
            // instance.
            typeof(ProjectDetails).GetProperty("t_project_slip_" + str + "_header" + suffix).SetValue(projectDetail, hea.Clone());
        }
    }
}
