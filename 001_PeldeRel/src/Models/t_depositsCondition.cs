/*
 * Extends the deposit record with entry and search values, including three numbered deposit lines
 * that each have an amount, commission, adjustment, bank, classification, bill deadline and note.
 * When an amount, commission or adjustment changes through its setter, the value is stored and
 * AmountCalculation runs before the change is announced, so the three line totals and their sum
 * follow every such edit. IsForcedCompletion is a bool view over a byte completion flag.
 * RegistValid collects required-field messages for deposit date and supplier, and IsRegistValid
 * reports whether none came back.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 入金の検索・入力条件
    /// </summary>
    public class t_depositsCondition : t_deposits
    {
        private decimal? _adjustment_amount_1;
        public decimal? adjustment_amount_1
        {
            get { return _adjustment_amount_1; }
            set
            {
                // An equal value returns here, so no recalculation and no notification happen.
                if (_adjustment_amount_1 == value) return;
                _adjustment_amount_1 = value;
                // The field is assigned first so that AmountCalculation sees the new value.
                // Notifications for changed totals are raised inside that call, before this
                // property's own notification. Every amount, commission and adjustment setter uses
                // this same order.
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _adjustment_amount_2;
        public decimal? adjustment_amount_2
        {
            get { return _adjustment_amount_2; }
            set
            {
                if (_adjustment_amount_2 == value) return;
                _adjustment_amount_2 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _adjustment_amount_3;
        public decimal? adjustment_amount_3
        {
            get { return _adjustment_amount_3; }
            set
            {
                if (_adjustment_amount_3 == value) return;
                _adjustment_amount_3 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored and notified only; nothing in this class reads it.
        /// </summary>
        private bool _allocation_remains;
        public bool allocation_remains
        {
            get { return _allocation_remains; }
            set
            {
                if (_allocation_remains == value) return;
                _allocation_remains = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bill deadlines, classifications, bank ids and notes share the _1/_2/_3 numbering with
        /// the amounts. They are plain values, and changing them never triggers AmountCalculation.
        /// </summary>
        private DateTime? _bill_deadline_1;
        public DateTime? bill_deadline_1
        {
            get { return _bill_deadline_1; }
            set
            {
                if (_bill_deadline_1 == value) return;
                _bill_deadline_1 = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _bill_deadline_2;
        public DateTime? bill_deadline_2
        {
            get { return _bill_deadline_2; }
            set
            {
                if (_bill_deadline_2 == value) return;
                _bill_deadline_2 = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _bill_deadline_3;
        public DateTime? bill_deadline_3
        {
            get { return _bill_deadline_3; }
            set
            {
                if (_bill_deadline_3 == value) return;
                _bill_deadline_3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Feeds total_payment_1 through AmountCalculation, together with transfer_commission_1 and
        /// adjustment_amount_1.
        /// </summary>
        private decimal? _deposit_amount_1;
        public decimal? deposit_amount_1
        {
            get { return _deposit_amount_1; }
            set
            {
                if (_deposit_amount_1 == value) return;
                _deposit_amount_1 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _deposit_amount_2;
        public decimal? deposit_amount_2
        {
            get { return _deposit_amount_2; }
            set
            {
                if (_deposit_amount_2 == value) return;
                _deposit_amount_2 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _deposit_amount_3;
        public decimal? deposit_amount_3
        {
            get { return _deposit_amount_3; }
            set
            {
                if (_deposit_amount_3 == value) return;
                _deposit_amount_3 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private int? _deposit_classification_1;
        public int? deposit_classification_1
        {
            get { return _deposit_classification_1; }
            set
            {
                if (_deposit_classification_1 == value) return;
                _deposit_classification_1 = value;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_classification_2;
        public int? deposit_classification_2
        {
            get { return _deposit_classification_2; }
            set
            {
                if (_deposit_classification_2 == value) return;
                _deposit_classification_2 = value;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_classification_3;
        public int? deposit_classification_3
        {
            get { return _deposit_classification_3; }
            set
            {
                if (_deposit_classification_3 == value) return;
                _deposit_classification_3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Required by DepositDateValidation. Only its presence is checked, not how it relates to
        /// deposit_date_from, deposit_date_to or maxDepositDate.
        /// </summary>
        private DateTime? _deposit_date;
        /// <summary>
        /// 年月に対する入金日
        /// </summary>
        public DateTime? deposit_date
        {
            get { return _deposit_date; }
            set
            {
                if (_deposit_date == value) return;
                _deposit_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing here compares deposit_date_from with deposit_date_to, so a start later than the
        /// end is accepted.
        /// </summary>
        private DateTime? _deposit_date_from;
        public DateTime? deposit_date_from
        {
            get { return _deposit_date_from; }
            set
            {
                if (_deposit_date_from == value) return;
                _deposit_date_from = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _deposit_date_to;
        public DateTime? deposit_date_to
        {
            get { return _deposit_date_to; }
            set
            {
                if (_deposit_date_to == value) return;
                _deposit_date_to = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The bulk and individual bools are independent: both, one or neither may be true. Nothing
        /// here ties them to the inherited deposit_method int.
        /// </summary>
        private bool _deposit_method_bulk;
        public bool deposit_method_bulk
        {
            get { return _deposit_method_bulk; }
            set
            {
                if (_deposit_method_bulk == value) return;
                _deposit_method_bulk = value;
                RaisePropertyChanged();
            }
        }

        private bool _deposit_method_individual;
        public bool deposit_method_individual
        {
            get { return _deposit_method_individual; }
            set
            {
                if (_deposit_method_individual == value) return;
                _deposit_method_individual = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// deposit_type and the two deposit_type_* bools below are separate fields, and setting one
        /// updates none of the others.
        /// </summary>
        private int? _deposit_type;
        /// <summary>
        /// 入金タイプ（表示例：入金方法）
        /// </summary>
        public int? deposit_type
        {
            get { return _deposit_type; }
            set
            {
                if (_deposit_type == value) return;
                _deposit_type = value;
                RaisePropertyChanged();
            }
        }

        private bool _deposit_type_advance_received;
        public bool deposit_type_advance_received
        {
            get { return _deposit_type_advance_received; }
            set
            {
                if (_deposit_type_advance_received == value) return;
                _deposit_type_advance_received = value;
                RaisePropertyChanged();
            }
        }

        private bool _deposit_type_sales;
        public bool deposit_type_sales
        {
            get { return _deposit_type_sales; }
            set
            {
                if (_deposit_type_sales == value) return;
                _deposit_type_sales = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored and notified only. The amount setters and AmountCalculation do not read it and
        /// accept any decimal, including negatives.
        /// </summary>
        private bool _IsCanNotInputMinus;
        public bool IsCanNotInputMinus
        {
            get { return _IsCanNotInputMinus; }
            set
            {
                if (_IsCanNotInputMinus == value) return;
                _IsCanNotInputMinus = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 強制完了（登録で送る請求書の入金完了フラグ：1＝完了）
        /// </summary>
        public bool IsForcedCompletion
        {
            // True only when the flag is exactly 1. Null, 0 or any other byte reads as false.
            get { return t_project_slip_invoice_headers_payment_complete_flag == 1; }
            set
            {
                // The guard compares against the derived bool, not the byte. With a flag of null
                // or 2, setting false returns early and leaves the flag as it is, while setting
                // true writes 1.
                if (IsForcedCompletion == value) return;
                // Writing through the flag property raises the flag's own PropertyChanged first
                // and then this one. Setting the flag directly raises nothing for
                // IsForcedCompletion, so a binding on the bool is not told of that change.
                t_project_slip_invoice_headers_payment_complete_flag = (byte)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A non-nullable int that defaults to 0. It is stored and notified only, with no check
        /// here reading it.
        /// </summary>
        private int _lock_flag;
        /// <summary>
        /// 編集可否フラグ
        /// </summary>
        public int lock_flag
        {
            get { return _lock_flag; }
            set
            {
                if (_lock_flag == value) return;
                _lock_flag = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id_1;
        public int? m_bank_id_1
        {
            get { return _m_bank_id_1; }
            set
            {
                if (_m_bank_id_1 == value) return;
                _m_bank_id_1 = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id_2;
        public int? m_bank_id_2
        {
            get { return _m_bank_id_2; }
            set
            {
                if (_m_bank_id_2 == value) return;
                _m_bank_id_2 = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id_3;
        public int? m_bank_id_3
        {
            get { return _m_bank_id_3; }
            set
            {
                if (_m_bank_id_3 == value) return;
                _m_bank_id_3 = value;
                RaisePropertyChanged();
            }
        }

        private string _m_own_company_staff_cd;
        /// <summary>
        /// 自社担当者コード
        /// </summary>
        public string m_own_company_staff_cd
        {
            get { return _m_own_company_staff_cd; }
            set
            {
                if (_m_own_company_staff_cd == value) return;
                _m_own_company_staff_cd = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_own_company_staff_id;
        /// <summary>
        /// 自社担当社員_社員ID
        /// </summary>
        public int? m_own_company_staff_id
        {
            get { return _m_own_company_staff_id; }
            set
            {
                if (_m_own_company_staff_id == value) return;
                _m_own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        private string _m_own_company_staff_name;
        /// <summary>
        /// 自社担当者名
        /// </summary>
        public string m_own_company_staff_name
        {
            get { return _m_own_company_staff_name; }
            set
            {
                if (_m_own_company_staff_name == value) return;
                _m_own_company_staff_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The only supplier value that SupplierValidation checks. A supplier_cd or supplier_name
        /// set without an id still fails registration.
        /// </summary>
        private int? _m_supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored only; nothing in this class compares deposit_date against it.
        /// </summary>
        private DateTime? _maxDepositDate;
        public DateTime? maxDepositDate
        {
            get { return _maxDepositDate; }
            set
            {
                if (_maxDepositDate == value) return;
                _maxDepositDate = value;
                RaisePropertyChanged();
            }
        }

        private string _note_1;
        public string note_1
        {
            get { return _note_1; }
            set
            {
                if (_note_1 == value) return;
                _note_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _note_2;
        public string note_2
        {
            get { return _note_2; }
            set
            {
                if (_note_2 == value) return;
                _note_2 = value;
                RaisePropertyChanged();
            }
        }

        private string _note_3;
        public string note_3
        {
            get { return _note_3; }
            set
            {
                if (_note_3 == value) return;
                _note_3 = value;
                RaisePropertyChanged();
            }
        }

        private string _project_code;
        /// <summary>
        /// 工事NO
        /// </summary>
        public string project_code
        {
            get { return _project_code; }
            set
            {
                if (_project_code == value) return;
                _project_code = value;
                RaisePropertyChanged();
            }
        }

        private string _project_name;
        /// <summary>
        /// 案件名
        /// </summary>
        public string project_name
        {
            get { return _project_name; }
            set
            {
                if (_project_name == value) return;
                _project_name = value;
                RaisePropertyChanged();
            }
        }

        private string _supplier_cd;
        /// <summary>
        /// 仕入先CD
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

        private string _supplier_name;
        /// <summary>
        /// 仕入先名
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value) return;
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }

        private int? _t_project_slip_invoice_header_id;
        public int? t_project_slip_invoice_header_id
        {
            get { return _t_project_slip_invoice_header_id; }
            set
            {
                if (_t_project_slip_invoice_header_id == value) return;
                _t_project_slip_invoice_header_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Backing value for IsForcedCompletion; only 1 reads as completed there.
        /// </summary>
        private byte? _t_project_slip_invoice_headers_payment_complete_flag;
        public byte? t_project_slip_invoice_headers_payment_complete_flag
        {
            get { return _t_project_slip_invoice_headers_payment_complete_flag; }
            set
            {
                if (_t_project_slip_invoice_headers_payment_complete_flag == value) return;
                _t_project_slip_invoice_headers_payment_complete_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Written by AmountCalculation. A direct assignment lasts only until the next amount,
        /// commission or adjustment change on any line, because each recalculation overwrites all
        /// three totals.
        /// </summary>
        private decimal? _total_payment_1;
        public decimal? total_payment_1
        {
            get { return _total_payment_1; }
            set
            {
                if (_total_payment_1 == value) return;
                _total_payment_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _total_payment_2;
        public decimal? total_payment_2
        {
            get { return _total_payment_2; }
            set
            {
                if (_total_payment_2 == value) return;
                _total_payment_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _total_payment_3;
        public decimal? total_payment_3
        {
            get { return _total_payment_3; }
            set
            {
                if (_total_payment_3 == value) return;
                _total_payment_3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Derived from the three line totals by AmountCalculation, and overwritten on each
        /// recalculation just like them.
        /// </summary>
        private decimal? _total_payment_sum;
        public decimal? total_payment_sum
        {
            get { return _total_payment_sum; }
            set
            {
                if (_total_payment_sum == value) return;
                _total_payment_sum = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Added into the same line total as deposit_amount_1 and adjustment_amount_1, with no sign
        /// change.
        /// </summary>
        private decimal? _transfer_commission_1;
        public decimal? transfer_commission_1
        {
            get { return _transfer_commission_1; }
            set
            {
                if (_transfer_commission_1 == value) return;
                _transfer_commission_1 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _transfer_commission_2;
        public decimal? transfer_commission_2
        {
            get { return _transfer_commission_2; }
            set
            {
                if (_transfer_commission_2 == value) return;
                _transfer_commission_2 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        private decimal? _transfer_commission_3;
        public decimal? transfer_commission_3
        {
            get { return _transfer_commission_3; }
            set
            {
                if (_transfer_commission_3 == value) return;
                _transfer_commission_3 = value;
                AmountCalculation();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored only; nothing in this class sets or compares it.
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        #region 計算メソッド
        /// <summary>
        /// 行ごとの入金額合計（入金額＋手数料＋調整額）と入金総額の算出
        /// </summary>
        public void AmountCalculation()
        {
            // Null parts count as 0, so each line total is non-null after this runs. Example: a
            // deposit of 100000, a commission of 660 and a null adjustment give 100660. A line
            // with all three parts null gives 0.
            this.total_payment_1 = (this.deposit_amount_1 ?? 0) + (this.transfer_commission_1 ?? 0) + (this.adjustment_amount_1 ?? 0);
            this.total_payment_2 = (this.deposit_amount_2 ?? 0) + (this.transfer_commission_2 ?? 0) + (this.adjustment_amount_2 ?? 0);
            this.total_payment_3 = (this.deposit_amount_3 ?? 0) + (this.transfer_commission_3 ?? 0) + (this.adjustment_amount_3 ?? 0);
            // All three line totals were just assigned non-null values, so this nullable sum is
            // never null here. With lines of 100660, 0 and 5000 it is 105660. Each total setter
            // notifies only if its value changed. Decimal addition throws OverflowException if a
            // result passes decimal's range.
            this.total_payment_sum = this.total_payment_1 + this.total_payment_2 + this.total_payment_3;
        }
        #endregion

        #region バリデーション
        /// <summary>
        /// バリデーション（入金日：必須入力チェック）
        /// </summary>
        private string DepositDateValidation()
        {
            // Presence check only; any non-null date passes.
            if (this.deposit_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "入金日");
            }
            return string.Empty;
        }

        /// <summary>
        /// バリデーション（取引先：必須入力チェック）
        /// </summary>
        private string SupplierValidation()
        {
            // Checks the id alone; the code and name fields are not consulted.
            if (this.m_supplier_id == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "取引先");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // Rebuilds the message list on every call. The result is true when both checks
            // returned string.Empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Messages come back deposit date first, then supplier. With both values missing the
            // list holds two messages, and with only m_supplier_id set it holds one, for the
            // deposit date.
            var rowValidate = new List<string>()
            {
                DepositDateValidation(),
                SupplierValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // Contains only failure messages, from none up to two.
            return rowValidate;
        }
        #endregion
    }
}
