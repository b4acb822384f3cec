/*
 * Holds one invoice header row extended with project, supplier, staff and date-range fields, and
 * keeps the advance-payment allocation figures of that row consistent with each other. Setting the
 * taxed total, the linked total, the current amount or the displayed amount recomputes the other
 * amounts through the setters. Each recomputation ends in Calc_assignment_remains, which updates
 * the remaining balance and its font colour. The two Set…AdvanceReceived methods fill a row from a
 * JSON record, for an existing link or a new one. The IDataErrorInfo members and RegistValid share
 * one check on the sign of the displayed amount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Livet;
using Prism.Mvvm;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// Derives from t_project_slip_invoice_headers, which supplies sales_date, total_amount,
    /// tax_amount and IsChanged, and implements IDataErrorInfo so a binding can ask this row for
    /// per-column errors.
    /// </summary>
    public class t_project_slip_invoice_headersCondition : t_project_slip_invoice_headers, System.ComponentModel.IDataErrorInfo
    {

        #region プロパティ値 / インスタースフィールド

        /// <summary>
        /// 案件マスタMAP_工事コード
        /// </summary>
        private string _t_project_base_project_code;

        /// <summary>
        /// 案件マスタMAP_工事名
        /// </summary>
        private string _t_project_base_project_name;

        /// <summary>
        /// 案件マスタMAP_売上計画年月日
        /// </summary>
        private DateTime? _t_project_base_sales_date;

        /// <summary>
        /// 案件前受金MAP_案件前受金ID
        /// </summary>
        private int? _t_deposit_allocation_id;

        /// <summary>
        /// 案件前受金MAP_充当金額
        /// </summary>
        private decimal? _allocations_amount;

        /// <summary>
        /// 案件前受金MAP_今回紐付金額
        /// </summary>
        private decimal? _current_sum_allocations_amount;

        /// <summary>
        /// 案件前受金MAP_他紐付金額
        /// </summary>
        private decimal? _other_allocations_amount;

        /// <summary>
        /// 案件前受金MAP_税込合計
        /// </summary>
        private decimal _total_amount_tax_included;

        /// <summary>
        /// 案件前受金MAP_充当金額
        /// </summary>
        private decimal? _dsp_allocations_amount;

        /// <summary>
        /// 案件前受金MAP_紐付合計
        /// </summary>
        private decimal _total_allocations_amount;

        /// <summary>
        /// 案件前受金MAP_【前受金】
        /// </summary>
        private string _fontColor;

        /// <summary>
        /// 案件前受金MAP_配賦残
        /// </summary>
        private decimal? _assignment_remains;

        /// <summary>
        /// 案件前受金MAP_配賦残が赤か黒を決めるためのフラグ
        /// chkAlert.IsCheckedの値を保持する
        /// </summary>
        private bool _alertFlag;


        /// <summary>
        /// 売上日From
        /// </summary>
        private DateTime? _sales_date_from;

        /// <summary>
        /// 売上日To
        /// </summary>
        private DateTime? _sales_date_to;

        /// <summary>
        /// 仕入先コード
        /// </summary>
        private string _m_supplier_code;

        /// <summary>
        /// 仕入先名
        /// </summary>
        private string _m_supplier_name;

        /// <summary>
        /// 自社担当社員_社員ID
        /// </summary>
        private int? _m_own_company_staff_id;

        /// <summary>
        /// 自社担当者コード
        /// </summary>
        private string _m_own_company_staff_cd;

        /// <summary>
        /// 自社担当者名
        /// </summary>
        private string _m_own_company_staff_name;

        /// <summary>
        /// 充当前受金区分Map_前受金タイプ
        /// </summary>
        private int? _deposit_type;

        /// <summary>
        /// コンボで選択された行がチェックされるかどうかを確認するフラグ
        /// </summary>
        private bool _IsChecked;
        #endregion
        /// <summary>
        /// No row-level error is ever reported; all validation goes through the column indexer
        /// below.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only "dsp_allocations_amount" is validated; the indexer returns the same text that
        /// RegistValid collects for that column.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Stays null for every other column, which a binding treats as no error; a valid
                // dsp_allocations_amount gives string.Empty instead.
                string result = null;
                //売上紐付金額
                if (columnName == "dsp_allocations_amount")
                {
                    result = this.DspAllocationsAmountValidation();
                }

                return result;
            }
        }

        /// <summary>
        /// 案件マスタMAP_工事コード
        /// </summary>
        public string t_project_base_project_code
        {
            get
            {
                return _t_project_base_project_code;
            }
            set
            {
                if (_t_project_base_project_code == value)
                    return;
                _t_project_base_project_code = value;
                RaisePropertyChanged("t_project_base_project_code");
            }
        }

        /// <summary>
        /// 案件マスタMAP_工事名
        /// </summary>
        public string t_project_base_project_name
        {
            get
            {
                return _t_project_base_project_name;
            }
            set
            {
                if (_t_project_base_project_name == value)
                    return;
                _t_project_base_project_name = value;
                RaisePropertyChanged("t_project_base_project_name");
            }
        }

        /// <summary>
        /// 案件マスタMAP_売上計画年月日
        /// </summary>
        public DateTime? t_project_base_sales_date
        {
            get
            {
                return _t_project_base_sales_date;
            }
            set
            {
                if (_t_project_base_sales_date == value)
                    return;
                _t_project_base_sales_date = value;
                RaisePropertyChanged("t_project_base_sales_date");
            }
        }

        /// <summary>
        /// 案件前受金MAP_案件前受金ID
        /// </summary>
        public int? t_deposit_allocation_id
        {
            get
            {
                return _t_deposit_allocation_id;
            }
            set
            {
                if (_t_deposit_allocation_id == value)
                    return;
                _t_deposit_allocation_id = value;
                RaisePropertyChanged("t_deposit_allocation_id");
            }
        }
        /// <summary>
        /// 案件前受金MAP_充当金額
        /// </summary>
        public decimal? allocations_amount
        {
            get
            {
                // A null backing value is read as zero, so the arithmetic in the other setters
                // never sees null through this getter.
                return _allocations_amount ?? decimal.Zero;
            }
            set
            {
                // This setter raises no change notification for allocations_amount itself; bound
                // views learn of the change through dsp_allocations_amount.
                if (_allocations_amount == value)
                    return;
                _allocations_amount = value;

                // Mirrors the value into the displayed amount, which also sets IsChecked, marks
                // the row changed and recomputes the balance; the next statement then sets other =
                // linked total − this amount, for example 1000 − 300 = 700.
                this.dsp_allocations_amount = value;

                //売上紐付金額を変更するとき、他紐付金も再計算する必要がある。計算式：合計額 − 売上紐付金額（紐付金額）
                this.other_allocations_amount = this.total_allocations_amount
                                                           - this._allocations_amount;
            }
        }

        /// <summary>
        /// 案件前受金MAP_今回紐付金額
        /// </summary>
        public decimal? current_sum_allocations_amount
        {
            get
            {
                return this._current_sum_allocations_amount ?? decimal.Zero;
            }
            set
            {
                if (this._current_sum_allocations_amount == value)
                    return;

                //全て同じ値
                this._current_sum_allocations_amount = value;
                // Writes the allocations field directly rather than through its setter, so the
                // displayed amount and the other amount are each assigned once, by the lines that
                // follow.
                this._allocations_amount = value;
                this.dsp_allocations_amount = value;

                //売上紐付金額を変更するとき、他紐付金も再計算する必要がある。計算式：合計額 − 売上紐付金額（紐付金額）
                this.other_allocations_amount = this.total_allocations_amount
                                                           - this._allocations_amount;
            }
        }

        /// <summary>
        /// 案件前受金MAP_他紐付金額
        /// </summary>
        public decimal? other_allocations_amount
        {
            get
            {
                return _other_allocations_amount ?? decimal.Zero;
            }
            set
            {
                if (_other_allocations_amount == value)
                    return;

                // No change notification is raised here; the effect shows up through
                // assignment_remains and FontColor, which the recomputation updates.
                _other_allocations_amount = value;
                this.Calc_assignment_remains();
            }
        }

        /// <summary>
        /// 案件前受金MAP_税込合計
        /// </summary>
        public decimal total_amount_tax_included
        {
            get
            {
                return _total_amount_tax_included;
            }
            set
            {
                if (_total_amount_tax_included == value)
                    return;
                _total_amount_tax_included = value;

                // Recomputes the balance before notifying, so a view refreshing on this change
                // already sees the new remaining amount and colour.
                this.Calc_assignment_remains();
                RaisePropertyChanged("total_amount_tax_included");
            }
        }
        /// <summary>
        /// 案件前受金MAP_充当自由
        /// </summary>
        public decimal? dsp_allocations_amount
        {
            get
            {
                return _dsp_allocations_amount ?? decimal.Zero;
            }
            set
            {
                if (_dsp_allocations_amount == value)
                    return;
                _dsp_allocations_amount = value;


                // Ticks the row for any non-zero amount; a null value does not compare equal to
                // zero, so it also ticks the row.
                if (value == decimal.Zero)
                {
                    this.IsChecked = false;
                }
                else
                {
                    this.IsChecked = true;
                }

             


                // Every accepted change marks the row as changed, including the zero set by
                // SetNewAdvanceReceived when a row is loaded.
                this.IsChanged = true;
                this.Calc_assignment_remains();
                RaisePropertyChanged("dsp_allocations_amount");
            }
        }
        /// <summary>
        /// 案件前受金MAP_紐付合計
        /// </summary>
        public decimal total_allocations_amount
        {
            get
            {
                return _total_allocations_amount;
            }
            set
            {
                // An unchanged total returns here, so the other amount is not recomputed from the
                // current allocation.
                if (_total_allocations_amount == value)
                    return;
                // The other amount below uses the allocation held at this moment, so a later
                // current_sum_allocations_amount assignment recomputes it again.
                _total_allocations_amount = value;

                //売上紐付金額を変更するとき、他紐付金も再計算する必要がある。計算式：合計額 − 売上紐付金額（紐付金額）
                this.other_allocations_amount = this.total_allocations_amount
                                                           - this._allocations_amount;

                RaisePropertyChanged("total_allocations_amount");
            }
        }

        /// <summary>
        /// 案件前受金MAP_配賦残
        /// </summary>
        public void Calc_assignment_remains()
        {
            //計算式
            //合計額 − 他紐付金額 − 今回紐付金額
            decimal? temp_total_amount_tax_included = this.total_amount_tax_included - this.other_allocations_amount;//− 今回紐付金額
            // Both getters turn null into zero, so iZandaka always has a value and the sign test
            // below never meets null.
            decimal? temp_dsp_allocations_amount = this.dsp_allocations_amount;
            // Remaining = taxed total − other linked − displayed amount; for example 10000 − 3000
            // − 2000 = 5000, while a displayed amount of 8000 gives −1000.
            decimal? iZandaka = temp_total_amount_tax_included - temp_dsp_allocations_amount;

            //赤黒を決める
            if (iZandaka  < 0 && this.alertFlag) //chkAlert.IsCheckedがTrueならば計算する
            {
                // The colour is a plain name string and is only reassigned when this method runs.
                this.FontColor = "Red";
            }
            else
            {
                this.FontColor = "Black";
            }

            // Assigned after the colour, so a view listening for assignment_remains already finds
            // the matching FontColor.
            this.assignment_remains = iZandaka;
        }

        /// <summary>
        /// 案件前受金MAP_文字色
        /// </summary>
        public string FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                if (_fontColor == value)
                    return;
                _fontColor = value;
                RaisePropertyChanged("FontColor");
            }
        }

        /// <summary>
        /// 案件前受金MAP_配賦残
        /// </summary>
        public decimal? assignment_remains
        {
            get
            {
                return _assignment_remains ?? decimal.Zero;
            }
            set
            {
                if (_assignment_remains == value)
                    return;

                _assignment_remains = value;
                RaisePropertyChanged("assignment_remains");
            }
        }

        /// <summary>
        /// 配賦残が赤か黒を決めるためのフラグ
        /// chkAlert.IsCheckedの値を保持する
        /// </summary>
        public bool alertFlag
        {
            get
            {
                return _alertFlag;
            }
            set
            {
                // Changing the flag does not recolour anything by itself; the new value takes
                // effect on the next Calc_assignment_remains call.
                if (_alertFlag == value)
                    return;
                _alertFlag = value;
                RaisePropertyChanged("alertFlag");
            }
        }

        /// <summary>
        /// 売上日From
        /// </summary>
        public DateTime? sales_date_from
        {
            get
            {
                return _sales_date_from;
            }
            set
            {
                if (_sales_date_from == value)
                    return;
                _sales_date_from = value;
                RaisePropertyChanged("sales_date_from");
            }
        }

        /// <summary>
        /// 売上日To
        /// </summary>
        public DateTime? sales_date_to
        {
            get
            {
                return _sales_date_to;
            }
            set
            {
                if (_sales_date_to == value)
                    return;
                _sales_date_to = value;
                RaisePropertyChanged("sales_date_to");
            }
        }

        /// <summary>
        /// 仕入先コード
        /// </summary>
        public string m_supplier_code
        {
            get
            {
                return _m_supplier_code;
            }
            set
            {
                if (_m_supplier_code == value)
                    return;
                _m_supplier_code = value;
                RaisePropertyChanged("m_supplier_code");
            }
        }

        /// <summary>
        /// 仕入先名
        /// </summary>
        public string m_supplier_name
        {
            get
            {
                return _m_supplier_name;
            }
            set
            {
                if (_m_supplier_name == value)
                    return;
                _m_supplier_name = value;
                RaisePropertyChanged("m_supplier_name");
            }
        }

        /// <summary>
        /// 自社担当社員_社員ID
        /// </summary>
        public int? m_own_company_staff_id
        {
            get
            {
                return _m_own_company_staff_id;
            }
            set
            {
                if (_m_own_company_staff_id == value)
                    return;
                _m_own_company_staff_id = value;
                RaisePropertyChanged("m_own_company_staff_id");
            }
        }

        /// <summary>
        /// 自社担当者コード
        /// </summary>
        public string m_own_company_staff_cd
        {
            get
            {
                return _m_own_company_staff_cd;
            }
            set
            {
                if (_m_own_company_staff_cd == value)
                    return;
                _m_own_company_staff_cd = value;
                RaisePropertyChanged("m_own_company_staff_cd");
            }
        }

        /// <summary>
        /// 自社担当者名
        /// </summary>
        public string m_own_company_staff_name
        {
            get
            {
                return _m_own_company_staff_name;
            }
            set
            {
                if (_m_own_company_staff_name == value)
                    return;
                _m_own_company_staff_name = value;
                RaisePropertyChanged("m_own_company_staff_name");
            }
        }

        /// <summary>
        /// 充当前受金区分Map_前受金タイプ
        /// </summary>
        public int? deposit_type
        {
            get
            {
                return _deposit_type;
            }
            set
            {
                if (_deposit_type == value)
                    return;
                _deposit_type = value;
                RaisePropertyChanged("deposit_type");
            }
        }

        /// <summary>
        /// コンボで選択された行がチェックされるかどうかを確認するフラグ
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
               
                // The field is stored before the displayed amount is zeroed, so that setter's
                // nested `IsChecked = false` returns early instead of looping back.
                _IsChecked = value;

                //選択されたいないならば
                if (value == false)
                {
                    // Unticking clears the amount, which recomputes the balance. Ticking leaves
                    // the amount as it is; only a non-zero amount ticks the row from the other
                    // direction.
                    this.dsp_allocations_amount = decimal.Zero;
                }
                RaisePropertyChanged("IsChecked");
            }

        }

        /// <summary>
        /// Loads a row for a link that already exists, reading keys prefixed with t_project_base_
        /// for the project figures.
        /// </summary>
        public void SetUpdateAdvanceReceived(JToken jobj)
        {
            this.t_project_base_project_code = (string)jobj["t_project_base_project_code"];
            this.t_project_base_project_name = (string)jobj["t_project_base_project_name"];
            this.sales_date = (DateTime?)jobj["sales_date"];
            // Unlike SetNewAdvanceReceived, these casts are to non-nullable decimal, with no
            // fallback to zero, so the record has to carry these four values.
            this.total_amount = (decimal)jobj["t_project_base_total_amount"];
            this.tax_amount = (decimal)jobj["t_project_base_tax_amount"];
            // Sets the taxed total before the linked total and the current amount, so each later
            // setter recomputes the balance against the new total.
            this.total_amount_tax_included = (decimal)jobj["t_project_base_total_amount_tax_included"];
            this.total_allocations_amount = (decimal)jobj["total_allocations_amount"];
            // Assigned last: it copies the current amount into the allocation and the displayed
            // amount, then sets other = linked total − current amount, so the balance reflects the
            // stored link.
            this.current_sum_allocations_amount = (decimal?)jobj["current_sum_allocations_amount"];
        }

        /// <summary>
        /// Loads a row for a new link; it uses unprefixed key names and starts the current amount
        /// at zero.
        /// </summary>
        public void SetNewAdvanceReceived(JToken jobj)
        {
            this.t_project_base_project_code = (string)jobj["project_code"];
            this.t_project_base_project_name = (string)jobj["project_name"];
            this.sales_date = (DateTime?)jobj["sales_date"];
            // Read as nullable so that missing or null values can be replaced by zero below.
            decimal? total_amount = (decimal?)jobj["total_amount"];
            decimal? tax_amount = (decimal?)jobj["tax_amount"];
            decimal? total_amount_tax_included = (decimal?)jobj["total_amount_tax_included"];
            decimal? total_allocations_amount = (decimal?)jobj["total_allocations_amount"];



            // Missing or null amounts become zero; with a linked total of 1200 the later steps
            // give other = 1200 − 0 = 1200.
            this.total_amount = total_amount == null ? decimal.Zero : (decimal)total_amount;
            this.tax_amount = tax_amount == null ? decimal.Zero : (decimal)tax_amount;
            this.total_amount_tax_included = total_amount_tax_included == null ? decimal.Zero : (decimal)total_amount_tax_included;
            this.total_allocations_amount = total_allocations_amount == null ? decimal.Zero : (decimal)total_allocations_amount;
            // For a freshly created row the field is still null, so this zero is not equal to it
            // and passes the guard. It clears the displayed amount, unticks the row and sets other
            // to the full linked total.
            this.current_sum_allocations_amount = decimal.Zero;
        }

        /// <summary>
        /// 登録時にチェック
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Valid only when the list from RegistValid is empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// Collects the validation messages used at registration, starting with the same
        /// displayed-amount check that the column indexer applies.
        /// </summary>
        public List<string> RegistValid()
        {
            // Each check contributes one entry, either a message or string.Empty; the empty
            // entries are dropped before returning.
            var msgs = new List<string>() {
                this.DspAllocationsAmountValidation()
            };

            //空行を全て削除
            msgs.RemoveAll(s => s == string.Empty);

            // An empty list means no check failed.
            return msgs;
        }

        /// <summary>
        /// 充当金額（売上紐付金額）のチェック
        /// </summary>
        /// <returns></returns>
        string DspAllocationsAmountValidation()
        {
            //充当金額（売上紐付金額）のチェック
            if (this.total_amount_tax_included > decimal.Zero)
            {
                //充当金額（売上紐付金額）
                //0以上に入力してください。
                if (this.dsp_allocations_amount < decimal.Zero)
                {
                    // With a positive taxed total the displayed amount must not be negative; for
                    // example a total of 5000 with −100 gives this message, and 0 is allowed.
                    return ShowMessage.GetErrorMessage(MessageError.E0068, new string[] { "0" });
                }
            }
            else if (this.total_amount_tax_included < decimal.Zero)
            {
                //0以下に入力してください。
                if (this.dsp_allocations_amount > decimal.Zero)
                {
                    // Uses the generic message code with the full text passed as its argument.
                    return ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "0以下で入力してください。" });
                }
            }

            

            // string.Empty means valid here; RegistValid removes it, and the indexer returns it as
            // a non-error.
            return string.Empty;
        }
    }
}
