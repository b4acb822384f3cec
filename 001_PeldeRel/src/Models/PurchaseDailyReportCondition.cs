/*
 * Holds the daily purchase report's search conditions and its result row values, and validates the
 * conditions through IDataErrorInfo so bound controls can show messages. Each of the four
 * aggregate-unit flags writes its unit into one shared enum field and re-announces the matching
 * code property, which makes the indexer run that code's check again. A supplier, staff or
 * department code is required only while its flag is set, and the date is always required.
 * RegistValid runs all four checks in one pass and keeps only the failures, and IsRegistValid
 * turns that list into a single yes or no. Setting row_type to 0 also changes the alignment text
 * used for display.
 */
namespace PeldeRel.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Enums;
    using Helpers;
    using Livet;
    using Newtonsoft.Json;
    using ViewModels;

    /// <summary>
    /// One object serves as the search condition (period, unit, department, staff, supplier) and as
    /// a result row (count, amounts, rate, alignment), so not every property is used in each role.
    /// </summary>
    public class PurchaseDailyReportCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// Leaves every field at its default: nullable values are null, flags are false, and the
        /// alignment text is "Left".
        /// </summary>
        public PurchaseDailyReportCondition()
        {
        }

        /// <summary>
        /// The object-level error is always the empty string, so every message comes from the
        /// per-property indexer below. JsonIgnore leaves it out of Newtonsoft.Json output.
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
        /// Returns the message for one bound property. A column that is not matched leaves result
        /// null, which WPF reads as no error, and a passing check returns string.Empty.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // Only these four names are checked. Ids, names, amounts and the flags themselves
                // always yield null here.
                switch (columnName)
                {
                    case nameof(target_ymd_from):
                        result = TargetYmdFromValidation();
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

        #region 期間
        private DateTime? _target_ymd_from;
        /// <summary>
        /// 期間FROM
        /// </summary>
        public DateTime? target_ymd_from
        {
            get
            {
                return this._target_ymd_from;
            }
            set
            {
                // Lifted nullable comparison: null to null returns early, and null to a date, a
                // date to null, or a changed date each store the value and raise the event.
                if (this._target_ymd_from == value)
                    return;

                this._target_ymd_from = value;
                this.RaisePropertyChanged(nameof(target_ymd_from));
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
                // Writes the backing field directly, so no PropertyChanged is raised for
                // aggregate_unit here. Setting the flag to false leaves the last chosen unit in
                // place.
                if (value) {
                    _aggregate_unit = J_4_2_2ViewModel.enum_aggregate_unit.OwnCompany;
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
                    _aggregate_unit = J_4_2_2ViewModel.enum_aggregate_unit.Supplier;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_supplier));
                // Re-announcing supplier_cd makes a bound control ask the indexer about
                // supplier_cd again. The required-code message then appears or clears as soon as
                // the supplier unit is switched on or off.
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
                    _aggregate_unit = J_4_2_2ViewModel.enum_aggregate_unit.Department;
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
                    _aggregate_unit = J_4_2_2ViewModel.enum_aggregate_unit.OwnCompanyStaff;
                }
                this.RaisePropertyChanged(nameof(aggregate_unit_staff));
                // Same re-announcement for staff_cd, so its check follows the staff flag.
                this.RaisePropertyChanged(nameof(staff_cd));
            }
        }

        /// <summary>
        /// Shared by all four flag setters. The flag most recently set to true decides this value,
        /// whatever the other flags still hold.
        /// </summary>
        private J_4_2_2ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 集計単位
        /// </summary>
        public J_4_2_2ViewModel.enum_aggregate_unit aggregate_unit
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
                // String equality compares by value, so null and "" count as different and
                // switching between them still raises the event.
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
                // This test is written the opposite way from the other setters but works the same
                // way: only a changed value is stored and announced.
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
        /// Nullable row kind. Only the value 0 has a side effect, on the alignment text.
        /// </summary>
        private int? _row_type;

        /// <summary>
        /// 行タイプ
        /// </summary>
        public int? row_type
        {
            get
            {
                return _row_type;
            }

            set
            {
                if (this._row_type == value) return;
                this._row_type = value;
                // A null row type never equals 0, so it keeps the current alignment. Setting 0
                // switches the text to "Right", and no other value switches it back to "Left".
                if (this._row_type == 0)
                {
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right.ToString();
                }
                this.RaisePropertyChanged(nameof(row_type));
            }
        }

        /// <summary>
        /// The count is kept as text, so it is compared and stored as a string, not as a number.
        /// </summary>
        private string _purchase_count;

        /// <summary>
        /// 回
        /// </summary>
        public string purchase_count
        {
            get
            {
                return this._purchase_count;
            }
            set
            {
                if (this._purchase_count == value)
                    return;

                this._purchase_count = value;
                this.RaisePropertyChanged(nameof(purchase_count));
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

        private decimal? _discounted_amount;

        /// <summary>
        /// 値引後仕入金額
        /// </summary>
        public decimal? discounted_amount
        {
            get
            {
                return this._discounted_amount;
            }
            set
            {
                if (this._discounted_amount == value)
                    return;

                this._discounted_amount = value;
                this.RaisePropertyChanged(nameof(discounted_amount));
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
        /// 合計仕入金額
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
        /// For float?, NaN never equals itself, so assigning NaN again still passes the guard and
        /// raises the event.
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
        /// Holds the name of a HorizontalAlignment member as text, starting as "Left". Only the
        /// row_type setter and direct assignment change it.
        /// </summary>
        private string _horizontalContentAlignment = System.Windows.HorizontalAlignment.Left.ToString();

        public string HorizontalContentAlignment
        {
            get
            {
                return _horizontalContentAlignment;
            }
            set
            {
                if (this._horizontalContentAlignment == value)
                    return;

                this._horizontalContentAlignment = value;
                this.RaisePropertyChanged(nameof(HorizontalContentAlignment));
            }
        }

        /// <summary>
        /// True only when RegistValid returns an empty list. Each call runs all four checks again.
        /// </summary>
        public bool IsRegistValid()
        {
            return (this.RegistValid().Count == 0);
        }

        public List<string> RegistValid()
        {
            // Messages come back in this order: date, supplier, staff, department. For example, a
            // null date with the supplier flag on and supplier_cd "  " gives two messages, the
            // date message first and then the supplier message.
            var validationResults = new List<string>
            {
                TargetYmdFromValidation(),
                SupplierCdValidation(),
                StaffCdValidation(),
                DepartmentCdValidation()
            };

            // Each check returns string.Empty when it passes, so removing exact empty strings
            // leaves only the failure messages.
            validationResults.RemoveAll((s) => s == string.Empty);
            return validationResults;
        }

        /// <summary>
        /// 期間FROM 入力値検証
        /// </summary>
        /// <returns>検証結果</returns>
        private string TargetYmdFromValidation()
        {
            // The label passed into each message for this field.
            string key = "対象年月日";

            // For a null DateTime?, ToString returns "", so an unset date gets the required-field
            // message E0001.
            if (string.IsNullOrWhiteSpace(this.target_ymd_from.ToString()))
                return ShowMessage.GetErrorMessage(MessageError.E0001, key);

            // Parses the stored value's text form back into a date. A failure yields E0038, with
            // "日付" passed as the expected kind.
            if (!DateTime.TryParse(this.target_ymd_from.ToString(), out DateTime tryDate))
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
    }
}
