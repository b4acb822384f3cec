/*
 * Holds the monthly purchase report's search conditions and its result row values, and reports
 * per-property errors through IDataErrorInfo for bound controls. Setting one of the four
 * aggregate-unit flags to true records that unit in a shared enum field typed from
 * J_4_3_2ViewModel. The supplier, department and staff flags also re-announce their code property
 * so the indexer checks it again. The indexer checks the month and the three codes. RegistValid
 * and IsRegistValid check only the month, so a missing code shows on screen but does not block
 * registration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// One object carries both the conditions (month, unit, department, staff, supplier) and a
    /// result row (row type, title, amounts, rate).
    /// </summary>
    public class PurchaseMonthlyReportCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// Leaves every field at its default: nullable values are null, flags are false, and
        /// row_type is 0.
        /// </summary>
        public PurchaseMonthlyReportCondition()
        {
        }
        
        #region エラー探提磨用関数
        /// <summary>
        /// The object-level error is always empty, so every message comes from the indexer.
        /// JsonIgnore leaves it out of Newtonsoft.Json output.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the message for the named property. A name that is not matched leaves result
        /// null, which WPF reads as no error.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // Only the month and the three codes are checked here. Every other property yields
                // null.
                switch (columnName)
                {
                    case nameof(target_ym_from):
                        result = TargetYmFromValidation();
                        break;
                    case nameof(supplier_cd):
                        result = SupplierCdValidation();
                        break;
                    case nameof(department_cd):
                        result = DepartmentCdValidation();
                        break;
                    case nameof(staff_cd):
                        result = StaffCdValidation();
                        break;
                }

                return result;
            }
        }
        #endregion

        #region 期間
        private DateTime? _target_ym_from;
        /// <summary>
        /// 期間FROM
        /// </summary>
        public DateTime? target_ym_from
        {
            get
            {
                return this._target_ym_from;
            }
            set
            {
                // Lifted nullable comparison: assigning null twice returns early, while any change
                // to or from null is stored and announced.
                if (this._target_ym_from == value)
                    return;

                this._target_ym_from = value;
                this.RaisePropertyChanged(nameof(target_ym_from));
            }
        }
        #endregion

        #region 集計単位
        private bool _aggregate_unit_all;
        /// <summary>
        /// 集計単位（全社）
        /// </summary>
        public bool aggregate_unit_all
        {
            get
            {
                return this._aggregate_unit_all;
            }
            set
            {
                // The flag setters have no equality guard, so every assignment raises the event,
                // even when the value is unchanged.
                this._aggregate_unit_all = value;
                // Writes the backing field directly, so aggregate_unit raises no event here.
                // Setting the flag to false leaves the previous unit in place.
                if (value) {
                    _aggregate_unit = J_4_3_2ViewModel.enum_aggregate_unit.OwnCompany;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_all));
            }
        }

        private bool _aggregate_unit_supplier;
        /// <summary>
        /// 集計単位（仕入先）
        /// </summary>
        public bool aggregate_unit_supplier
        {
            get
            {
                return this._aggregate_unit_supplier;
            }
            set
            {
                this._aggregate_unit_supplier = value;
                if (value)
                {
                    _aggregate_unit = J_4_3_2ViewModel.enum_aggregate_unit.Supplier;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_supplier));
                // Re-announcing supplier_cd makes a bound control query the indexer for it again,
                // so the required-code message follows the supplier flag at once.
                this.RaisePropertyChanged(nameof(supplier_cd));
            }
        }

        private bool _aggregate_unit_department;
        /// <summary>
        /// 集計単位（部門）
        /// </summary>
        public bool aggregate_unit_department
        {
            get
            {
                return this._aggregate_unit_department;
            }
            set
            {
                this._aggregate_unit_department = value;
                if (value)
                {
                    _aggregate_unit = J_4_3_2ViewModel.enum_aggregate_unit.Department;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_department));
                // Same re-announcement for department_cd, so its check follows the department
                // flag.
                this.RaisePropertyChanged(nameof(department_cd));
            }
        }

        private bool _aggregate_unit_staff;
        /// <summary>
        /// 集計単位（自社担当者）
        /// </summary>
        public bool aggregate_unit_staff
        {
            get
            {
                return this._aggregate_unit_staff;
            }
            set
            {
                this._aggregate_unit_staff = value;
                if (value)
                {
                    _aggregate_unit = J_4_3_2ViewModel.enum_aggregate_unit.OwnCompanyStaff;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_staff));
                // Same re-announcement for staff_cd, so its check follows the staff flag.
                this.RaisePropertyChanged(nameof(staff_cd));
            }
        }

        /// <summary>
        /// Shared by the four flag setters. The flag most recently set to true wins, even if other
        /// flags are still true.
        /// </summary>
        private J_4_3_2ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 集計単位
        /// </summary>
        public J_4_3_2ViewModel.enum_aggregate_unit aggregate_unit
        {
            get
            {
                return this._aggregate_unit;
            }
            set
            {
                if (this._aggregate_unit == value)
                    return;

                this._aggregate_unit = value;

                this.RaisePropertyChanged(nameof(aggregate_unit));
            }
        }
        #endregion

        #region 部門
        private int? _department_id;

        /// <summary>
        /// 部門ID
        /// </summary>
        public int? department_id
        {
            get { return _department_id; }
            set
            {
                if (this._department_id == value) return;

                this._department_id = value;
                this.RaisePropertyChanged(nameof(department_id));
            }
        }

        private string _department_cd;

        /// <summary>
        /// 部門CD
        /// </summary>
        public string department_cd
        {
            get { return _department_cd; }
            set
            {
                // String equality compares by value, so null and "" differ and a change between
                // them is announced.
                if (this._department_cd == value) return;

                this._department_cd = value;
                this.RaisePropertyChanged(nameof(department_cd));
            }
        }

        private string _department_name;

        /// <summary>
        /// 部門名
        /// </summary>
        public string department_name
        {
            get { return _department_name; }
            set
            {
                if (this._department_name == value) return;

                this._department_name = value;
                this.RaisePropertyChanged(nameof(department_name));
            }
        }
        #endregion

        #region 自社担当者

        private int? _own_company_staff_id;

        /// <summary>
        /// 自社担当者ID
        /// </summary>
        public int? own_company_staff_id
        {
            get { return _own_company_staff_id; }
            set
            {
                // This test is written the opposite way from the other setters but has the same
                // effect: only a changed value is stored and announced.
                if (this._own_company_staff_id != value)
                {
                    this._own_company_staff_id = value;
                    this.RaisePropertyChanged(nameof(own_company_staff_id));
                }
            }
        }

        private string _staff_cd;

        /// <summary>
        /// 自社担当者CD
        /// </summary>
        public string staff_cd
        {
            get { return _staff_cd; }
            set
            {
                if (this._staff_cd == value) return;

                this._staff_cd = value;
                this.RaisePropertyChanged(nameof(staff_cd));
            }
        }

        private string _staff_name;

        /// <summary>
        /// 自社担当者名
        /// </summary>
        public string staff_name
        {
            get { return _staff_name; }
            set
            {
                if (this._staff_name == value) return;

                this._staff_name = value;
                this.RaisePropertyChanged(nameof(staff_name));
            }
        }
        #endregion

        #region 仕入先

        private int? _supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? supplier_id
        {
            get { return _supplier_id; }
            set
            {
                if (this._supplier_id == value) return;

                this._supplier_id = value;
                this.RaisePropertyChanged(nameof(supplier_id));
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
                if (this._supplier_cd == value) return;

                this._supplier_cd = value;
                this.RaisePropertyChanged(nameof(supplier_cd));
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
                if (this._supplier_name == value) return;

                this._supplier_name = value;
                this.RaisePropertyChanged(nameof(supplier_name));
            }
        }
        #endregion

        /// <summary>
        /// A plain int, so it starts at 0, cannot be null, and setting it raises only its own
        /// event.
        /// </summary>
        private int _row_type;

        /// <summary>
        /// 行タイプ
        /// </summary>
        public int row_type
        {
            get
            {
                return _row_type;
            }

            set
            {
                if (this._row_type == value) return;
                this._row_type = value;
                this.RaisePropertyChanged(nameof(row_type));
            }
        }

        /// <summary>
        /// Label text for a result row. The same equality guard applies, so null and "" count as
        /// different.
        /// </summary>
        private string _title;

        /// <summary>
        /// 行タイトル
        /// </summary>
        public string title
        {
            get
            {
                return _title;
            }

            set
            {
                if (this._title == value) return;
                this._title = value;

                this.RaisePropertyChanged(nameof(title));
            }
        }

        private decimal? _purchase_amount;

        /// <summary>
        /// 仕入金額
        /// </summary>
        public decimal? purchase_amount
        {
            get
            {
                return this._purchase_amount;
            }
            set
            {
                if (this._purchase_amount == value)
                    return;

                this._purchase_amount = value;
                this.RaisePropertyChanged(nameof(purchase_amount));
            }
        }

        private decimal? _discount_amount;

        /// <summary>
        /// 値引金額
        /// </summary>
        public decimal? discount_amount
        {
            get
            {
                return this._discount_amount;
            }
            set
            {
                if (this._discount_amount == value)
                    return;

                this._discount_amount = value;
                this.RaisePropertyChanged(nameof(discount_amount));
            }
        }

        private decimal? _tax_amount;

        /// <summary>
        /// 消費税額
        /// </summary>
        public decimal? tax_amount
        {
            get
            {
                return this._tax_amount;
            }
            set
            {
                if (this._tax_amount == value)
                    return;

                this._tax_amount = value;
                this.RaisePropertyChanged(nameof(tax_amount));
            }
        }

        private decimal? _total_amount;

        /// <summary>
        /// 計仕入金額
        /// </summary>
        public decimal? total_amount
        {
            get
            {
                return this._total_amount;
            }
            set
            {
                if (this._total_amount == value)
                    return;

                this._total_amount = value;
                this.RaisePropertyChanged(nameof(total_amount));
            }
        }

        /// <summary>
        /// For float?, NaN never equals itself, so assigning NaN again passes the guard and raises
        /// the event.
        /// </summary>
        private float? _discount_rate;

        /// <summary>
        /// 削減率
        /// </summary>
        public float? discount_rate
        {
            get
            {
                return this._discount_rate;
            }
            set
            {
                if (this._discount_rate == value)
                    return;

                this._discount_rate = value;
                this.RaisePropertyChanged(nameof(discount_rate));
            }
        }

        /// <summary>
        /// True when the month check passes. The supplier, staff and department checks take no part
        /// in this result.
        /// </summary>
        public bool IsRegistValid()
        {
            return (this.RegistValid().Count == 0);
        }

        public List<string> RegistValid()
        {
            // Only the month check is collected here. For example, with the supplier flag true,
            // supplier_cd null and target_ym_from set, the list ends up empty and IsRegistValid
            // returns true, while the indexer still reports the supplier message.
            List<string> validationResults = new List<string>
            {
                TargetYmFromValidation()
            };

            // The check returns string.Empty on success, so removing empty strings leaves only a
            // failure message, if there is one.
            validationResults.RemoveAll((s) => s == string.Empty);
            return validationResults;
        }

        #region 入力値検証

        /// <summary>
        /// 期間FROM 入力値検証
        /// </summary>
        /// <returns>検証結果</returns>
        private string TargetYmFromValidation()
        {
            string key = "対象年月";

            // For a null DateTime?, ToString returns "", so an unset month gets the required-field
            // message E0001 with the key as its label.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
                return ShowMessage.GetErrorMessage(MessageError.E0001, key);

            DateTime tryDate;
            // Parses the stored value's text form back into a date. A failure yields E0038 with
            // "日付" as the expected kind, and tryDate is not used after this.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out tryDate))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, key, "日付");
            }

            return string.Empty;
        }

        /// <summary>
        /// 仕入先CD 入力値検証
        /// </summary>
        /// <returns>検証結果</returns>
        private string SupplierCdValidation()
        {
            string key = "仕入先";

            // The supplier code is required only while the supplier flag is true. A code made only
            // of whitespace counts as missing.
            if (this.aggregate_unit_supplier && string.IsNullOrWhiteSpace(this.supplier_cd))
                return ShowMessage.GetErrorMessage(MessageError.E0001, key);

            return string.Empty;
        }

        /// <summary>
        /// 自社担当者CD 入力値検証
        /// </summary>
        /// <returns>検証結果</returns>
        private string StaffCdValidation()
        {
            string key = "自社担当者";

            // The staff code is required only while the staff flag is true. A code made only of
            // whitespace counts as missing.
            if (this.aggregate_unit_staff && string.IsNullOrWhiteSpace(this.staff_cd))
                return ShowMessage.GetErrorMessage(MessageError.E0001, key);

            return string.Empty;
        }

        /// <summary>
        /// 部門CD 入力値検証
        /// </summary>
        /// <returns>検証結果</returns>
        private string DepartmentCdValidation()
        {
            string key = "部門";

            // The department code is required only while the department flag is true. A code made
            // only of whitespace counts as missing.
            if (this.aggregate_unit_department && string.IsNullOrWhiteSpace(this.department_cd))
                return ShowMessage.GetErrorMessage(MessageError.E0001, key);

            return string.Empty;
        }
        #endregion
    }
}
