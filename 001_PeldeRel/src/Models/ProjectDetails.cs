using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 工事（案件）の伝票一式
    /// </summary>
    public class ProjectDetails : t_project_bases
    {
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

        private List<t_project_slip_details> _t_project_slip_advance_details;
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

        private t_project_slip_headers _t_project_slip_advance_header;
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

        private List<t_project_slip_details> _t_project_slip_cost1_details;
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

        private List<t_project_slip_details> _t_project_slip_cost1_details1;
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

        private List<t_project_slip_details> _t_project_slip_cost1_details2;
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

        private List<t_project_slip_details> _t_project_slip_cost1_details5;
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

        private t_project_slip_headers _t_project_slip_cost1_header;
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

        private t_project_slip_headers _t_project_slip_cost1_header1;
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

        private t_project_slip_headers _t_project_slip_cost1_header2;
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

        private t_project_slip_headers _t_project_slip_cost1_header5;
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

        private List<t_project_slip_details> _t_project_slip_cost2_details;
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

        private List<t_project_slip_details> _t_project_slip_cost2_details1;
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

        private List<t_project_slip_details> _t_project_slip_cost2_details2;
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

        private List<t_project_slip_details> _t_project_slip_cost2_details5;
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

        private t_project_slip_headers _t_project_slip_cost2_header;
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

        private t_project_slip_headers _t_project_slip_cost2_header1;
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

        private t_project_slip_headers _t_project_slip_cost2_header2;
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

        private t_project_slip_headers _t_project_slip_cost2_header5;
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

        private List<t_project_slip_details> _t_project_slip_cost3_details;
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

        private List<t_project_slip_details> _t_project_slip_cost3_details1;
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

        private List<t_project_slip_details> _t_project_slip_cost3_details2;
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

        private List<t_project_slip_details> _t_project_slip_cost3_details5;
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

        private t_project_slip_headers _t_project_slip_cost3_header;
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

        private t_project_slip_headers _t_project_slip_cost3_header1;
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

        private t_project_slip_headers _t_project_slip_cost3_header2;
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

        private t_project_slip_headers _t_project_slip_cost3_header5;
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

        private List<t_project_slip_details> _t_project_slip_cost_details;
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

        private List<t_project_slip_details> _t_project_slip_estimate_details;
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

        private t_project_slip_headers _t_project_slip_estimate_header;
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

        private List<t_project_slip_details> _t_project_slip_invoice_details;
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

        private t_project_slip_headers _t_project_slip_invoice_header;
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

        private t_project_slip_letters _t_project_slip_letter;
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

        private List<t_project_slip_details> _t_project_slip_order_details;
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

        private t_project_slip_headers _t_project_slip_order_header;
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

        private List<t_project_slip_details> _t_project_slip_sale_details;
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

        private t_project_slip_headers _t_project_slip_sale_header;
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

        private List<t_project_slip_details> _t_project_slip_temporary_details;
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

        private t_project_slip_headers _t_project_slip_temporary_header;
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
    }
}
