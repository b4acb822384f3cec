/*
 * Holds the search conditions for the per-project transition report and also carries the fields of
 * a result row: a row type, twelve month header texts, twelve amounts, a total and a comparison
 * rate. Every property setter raises a Livet change notification so that WPF bindings stay
 * current. Validation runs in two ways: the IDataErrorInfo indexer checks one bound property at a
 * time, and RegistValid/IsRegistValid run every check together. The date setters and
 * aggregation-unit setters also raise change events for a related property. That makes the binding
 * query the indexer again, so a cross-field error appears or clears without the user editing the
 * second field.
 */
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 検索条件データクラス：案件別推移表
    /// </summary>
    public class ProjectBasesTransitionCondition: NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// エラー
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Error
        {
            // The object-level error text is always empty, so only the per-property indexer below
            // reports problems to the binding engine.
            get { return string.Empty; }
        }

        /// <summary>
        /// エラー取得
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        [Newtonsoft.Json.JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Starts as null, so any property name not listed below, such as the month headers
                // or the amounts, reports no error. The validators return string.Empty when a
                // value is valid, and WPF treats both null and empty as no error.
                string result = null;
                switch (columnName)
                {
                    // 対象年月From
                    case nameof(target_ym_from):
                        result = this.TargetYmFromValidation();
                        break;
                    // 対象年月To
                    case nameof(target_ym_to):
                        // The To check also compares against From, which is why each date setter
                        // raises a change for the other date.
                        result = this.TargetYmToValidation();
                        break;
                    // 期間集計単位「得意先」
                    case nameof(customer_cd):
                        // The three code checks fail only while their aggregation-unit flag is
                        // set, so they rely on the matching aggregate_unit_* setter also notifying
                        // the code property.
                        result = this.CustomerCdValidation();
                        break;
                    // 期間集計単位「自社部門」
                    case nameof(department_cd):
                        result = this.DepartmentCdValidation();
                        break;
                    // 期間集計単位「自社担当者」
                    case nameof(staff_cd):
                        result = this.StaffCdValidation();
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 対象年月From
        /// </summary>
        private Nullable<DateTime> _target_ym_from;
        public Nullable<DateTime> target_ym_from
        {
            get { return this._target_ym_from; }
            set
            {
                // Nullable equality treats two nulls as equal and otherwise compares the values,
                // so assigning the same date again raises nothing.
                if (this._target_ym_from == value)
                    return;
                this._target_ym_from = value;
                RaisePropertyChanged();
                // Re-notifies target_ym_to so the binding asks the indexer again and the To
                // field's order and one-year-range error updates when only From changes.
                RaisePropertyChanged(nameof(this.target_ym_to));
            }
        }

        /// <summary>
        /// 対象年月To
        /// </summary>
        private Nullable<DateTime> _target_ym_to;
        public Nullable<DateTime> target_ym_to
        {
            get { return this._target_ym_to; }
            set
            {
                if (this._target_ym_to == value)
                    return;
                this._target_ym_to = value;
                RaisePropertyChanged();
                // The From check does not read To, so this re-query only re-runs the From field's
                // required and date-format checks.
                RaisePropertyChanged(nameof(this.target_ym_from));
            }
        }

        /// <summary>
        /// 期間集計単位「全て」
        /// </summary>
        private bool _aggregate_unit_all;
        public bool aggregate_unit_all
        {
            get { return this._aggregate_unit_all; }
            set
            {
                // There is no equality guard here, so every assignment, even of the same value,
                // raises a change event.
                this._aggregate_unit_all = value;
                // Only a true value records the unit. The backing field is written directly, so no
                // change event is raised for aggregate_unit itself, and setting the flag to false
                // leaves the recorded unit as it was.
                if (value == true)
                    this._aggregate_unit = ViewModels.J_1_3ViewModel.enum_aggregate_unit.all;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間集計単位「得意先」
        /// </summary>
        private bool _aggregate_unit_customer;
        public bool aggregate_unit_customer
        {
            get { return this._aggregate_unit_customer; }
            set
            {
                this._aggregate_unit_customer = value;
                if (value == true)
                    this._aggregate_unit = ViewModels.J_1_3ViewModel.enum_aggregate_unit.customer;
                RaisePropertyChanged();
                // Re-notifies customer_cd so its required-code check, which applies only while
                // this flag is true, shows or clears as soon as the unit is switched.
                RaisePropertyChanged(nameof(this.customer_cd));
            }
        }

        /// <summary>
        /// 期間集計単位「自社部門」
        /// </summary>
        private bool _aggregate_unit_department;
        public bool aggregate_unit_department
        {
            get { return this._aggregate_unit_department; }
            set
            {
                this._aggregate_unit_department = value;
                if (value == true)
                    this._aggregate_unit = ViewModels.J_1_3ViewModel.enum_aggregate_unit.department;
                RaisePropertyChanged();
                // Follows the same pattern as the customer flag: department_cd is queried again so
                // its conditional required check follows this flag.
                RaisePropertyChanged(nameof(this.department_cd));
            }
        }

        /// <summary>
        /// 期間集計単位「自社担当者」
        /// </summary>
        private bool _aggregate_unit_staff;
        public bool aggregate_unit_staff
        {
            get { return this._aggregate_unit_staff; }
            set
            {
                this._aggregate_unit_staff = value;
                if (value == true)
                    this._aggregate_unit = ViewModels.J_1_3ViewModel.enum_aggregate_unit.staff;
                RaisePropertyChanged();
                // Refreshes the staff code's conditional required check whenever this flag is
                // assigned.
                RaisePropertyChanged(nameof(this.staff_cd));
            }
        }

        /// <summary>
        /// 期間集計単位
        /// </summary>
        private ViewModels.J_1_3ViewModel.enum_aggregate_unit _aggregate_unit;
        public ViewModels.J_1_3ViewModel.enum_aggregate_unit aggregate_unit
        {
            get { return this._aggregate_unit; }
            set
            {
                // aggregate_unit can also be set directly through this property, and this setter
                // skips unchanged values, unlike the flag setters, which write the backing field.
                if (this._aggregate_unit == value)
                    return;
                this._aggregate_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 得意先id
        /// </summary>
        private string _customer_id;
        /// <summary>
        /// The chosen customer's id, code and name are kept as separate strings. Only customer_cd
        /// is validated, and only while aggregate_unit_customer is true.
        /// </summary>
        public string customer_id
        {
            get { return this._customer_id; }
            set
            {
                if (this._customer_id == value)
                    return;
                this._customer_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 得意先CD
        /// </summary>
        private string _customer_cd;
        public string customer_cd
        {
            get { return this._customer_cd; }
            set
            {
                // Uses ordinary string equality, so null and an empty string count as different
                // values and switching between them raises a change.
                if (this._customer_cd == value)
                    return;
                this._customer_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 得意先名
        /// </summary>
        private string _customer_name;
        public string customer_name
        {
            get { return this._customer_name; }
            set
            {
                if (this._customer_name == value)
                    return;
                this._customer_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 部門id
        /// </summary>
        private string _department_id;
        /// <summary>
        /// Department id, code and name mirror the customer trio; only department_cd is checked, by
        /// DepartmentCdValidation.
        /// </summary>
        public string department_id
        {
            get { return this._department_id; }
            set
            {
                if (this._department_id == value)
                    return;
                this._department_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 部門CD
        /// </summary>
        private string _department_cd;
        public string department_cd
        {
            get { return this._department_cd; }
            set
            {
                if (this._department_cd == value)
                    return;
                this._department_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 部門名
        /// </summary>
        private string _department_name;
        public string department_name
        {
            get { return this._department_name; }
            set
            {
                if (this._department_name == value)
                    return;
                this._department_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当者id
        /// </summary>
        private string _own_company_staff_id;
        /// <summary>
        /// Staff id, code and name follow the same shape. The id is named own_company_staff_id
        /// while the code is staff_cd, and both the indexer and StaffCdValidation use staff_cd.
        /// </summary>
        public string own_company_staff_id
        {
            get { return this._own_company_staff_id; }
            set
            {
                if (this._own_company_staff_id == value)
                    return;
                this._own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当CD
        /// </summary>
        private string _staff_cd;
        public string staff_cd
        {
            get { return this._staff_cd; }
            set
            {
                if (this._staff_cd == value)
                    return;
                this._staff_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当者名
        /// </summary>
        private string _staff_name;
        public string staff_name
        {
            get { return this._staff_name; }
            set
            {
                if (this._staff_name == value)
                    return;
                this._staff_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 行タイプ
        /// </summary>
        private int _row_type;
        /// <summary>
        /// row_type and the properties after it describe a result row rather than a search
        /// condition; none of them is validated by this class.
        /// </summary>
        public int row_type
        {
            get { return this._row_type; }
            set
            {
                if (this._row_type == value)
                    return;
                this._row_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月ヘッダ
        /// </summary>
        private string _salesmonth;
        /// <summary>
        /// salesmonth holds the header text for the target month, and salesmonth1 to salesmonth11
        /// hold the headers for one to eleven months before it, twelve header columns in all. This
        /// class only stores them.
        /// </summary>
        public string salesmonth
        {
            get { return this._salesmonth; }
            set
            {
                if (this._salesmonth == value)
                    return;
                this._salesmonth = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月1ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth1;
        public string salesmonth1
        {
            get { return this._salesmonth1; }
            set
            {
                if (this._salesmonth1 == value)
                    return;
                this._salesmonth1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月2ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth2;
        public string salesmonth2
        {
            get { return this._salesmonth2; }
            set
            {
                if (this._salesmonth2 == value)
                    return;
                this._salesmonth2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月3ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth3;
        public string salesmonth3
        {
            get { return this._salesmonth3; }
            set
            {
                if (this._salesmonth3 == value)
                    return;
                this._salesmonth3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月4ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth4;
        public string salesmonth4
        {
            get { return this._salesmonth4; }
            set
            {
                if (this._salesmonth4 == value)
                    return;
                this._salesmonth4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月5ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth5;
        public string salesmonth5
        {
            get { return this._salesmonth5; }
            set
            {
                if (this._salesmonth5 == value)
                    return;
                this._salesmonth5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月6ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth6;
        public string salesmonth6
        {
            get { return this._salesmonth6; }
            set
            {
                if (this._salesmonth6 == value)
                    return;
                this._salesmonth6 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月7ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth7;
        public string salesmonth7
        {
            get { return this._salesmonth7; }
            set
            {
                if (this._salesmonth7 == value)
                    return;
                this._salesmonth7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月8ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth8;
        public string salesmonth8
        {
            get { return this._salesmonth8; }
            set
            {
                if (this._salesmonth8 == value)
                    return;
                this._salesmonth8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月9ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth9;
        public string salesmonth9
        {
            get { return this._salesmonth9; }
            set
            {
                if (this._salesmonth9 == value)
                    return;
                this._salesmonth9 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月10ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth10;
        public string salesmonth10
        {
            get { return this._salesmonth10; }
            set
            {
                if (this._salesmonth10 == value)
                    return;
                this._salesmonth10 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月11ヶ月前ヘッダ
        /// </summary>
        private string _salesmonth11;
        public string salesmonth11
        {
            get { return this._salesmonth11; }
            set
            {
                if (this._salesmonth11 == value)
                    return;
                this._salesmonth11 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 合計ヘッダ
        /// </summary>
        private string _sum_header;
        /// <summary>
        /// The headers for the total column and the comparison-rate column are stored as plain
        /// text, like the month headers.
        /// </summary>
        public string sum_header
        {
            get { return this._sum_header; }
            set
            {
                if (this._sum_header == value)
                    return;
                this._sum_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 対象年月比ヘッダ
        /// </summary>
        private string _compare_rate_header;
        public string compare_rate_header
        {
            get { return this._compare_rate_header; }
            set
            {
                if (this._compare_rate_header == value)
                    return;
                this._compare_rate_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 検索用対象年月
        /// </summary>
        private string _sales_period;
        /// <summary>
        /// A search period kept as a string, separate from the DateTime bounds; nothing in this
        /// class derives it from target_ym_from or target_ym_to.
        /// </summary>
        public string sales_period
        {
            get { return this._sales_period; }
            set
            {
                if (this._sales_period == value)
                    return;
                this._sales_period = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値
        /// </summary>
        private Nullable<decimal> _sales_amount;
        /// <summary>
        /// sales_amount to sales_amount11 use the same numbering as the salesmonth headers. Null
        /// means no value, and the guard treats null and zero as different, so changing one to the
        /// other raises a change.
        /// </summary>
        public Nullable<decimal> sales_amount
        {
            get { return this._sales_amount; }
            set
            {
                if (this._sales_amount == value)
                    return;
                this._sales_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値1
        /// </summary>
        private Nullable<decimal> _sales_amount1;
        public Nullable<decimal> sales_amount1
        {
            get { return this._sales_amount1; }
            set
            {
                if (this._sales_amount1 == value)
                    return;
                this._sales_amount1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値2
        /// </summary>
        private Nullable<decimal> _sales_amount2;
        public Nullable<decimal> sales_amount2
        {
            get { return this._sales_amount2; }
            set
            {
                if (this._sales_amount2 == value)
                    return;
                this._sales_amount2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値3
        /// </summary>
        private Nullable<decimal> _sales_amount3;
        public Nullable<decimal> sales_amount3
        {
            get { return this._sales_amount3; }
            set
            {
                if (this._sales_amount3 == value)
                    return;
                this._sales_amount3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値4
        /// </summary>
        private Nullable<decimal> _sales_amount4;
        public Nullable<decimal> sales_amount4
        {
            get { return this._sales_amount4; }
            set
            {
                if (this._sales_amount4 == value)
                    return;
                this._sales_amount4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値5
        /// </summary>
        private Nullable<decimal> _sales_amount5;
        public Nullable<decimal> sales_amount5
        {
            get { return this._sales_amount5; }
            set
            {
                if (this._sales_amount5 == value)
                    return;
                this._sales_amount5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値6
        /// </summary>
        private Nullable<decimal> _sales_amount6;
        public Nullable<decimal> sales_amount6
        {
            get { return this._sales_amount6; }
            set
            {
                if (this._sales_amount6 == value)
                    return;
                this._sales_amount6 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値7
        /// </summary>
        private Nullable<decimal> _sales_amount7;
        public Nullable<decimal> sales_amount7
        {
            get { return this._sales_amount7; }
            set
            {
                if (this._sales_amount7 == value)
                    return;
                this._sales_amount7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値8
        /// </summary>
        private Nullable<decimal> _sales_amount8;
        public Nullable<decimal> sales_amount8
        {
            get { return this._sales_amount8; }
            set
            {
                if (this._sales_amount8 == value)
                    return;
                this._sales_amount8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値9
        /// </summary>
        private Nullable<decimal> _sales_amount9;
        public Nullable<decimal> sales_amount9
        {
            get { return this._sales_amount9; }
            set
            {
                if (this._sales_amount9 == value)
                    return;
                this._sales_amount9 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値10
        /// </summary>
        private Nullable<decimal> _sales_amount10;
        public Nullable<decimal> sales_amount10
        {
            get { return this._sales_amount10; }
            set
            {
                if (this._sales_amount10 == value)
                    return;
                this._sales_amount10 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値11
        /// </summary>
        private Nullable<decimal> _sales_amount11;
        public Nullable<decimal> sales_amount11
        {
            get { return this._sales_amount11; }
            set
            {
                if (this._sales_amount11 == value)
                    return;
                this._sales_amount11 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計値素
        /// </summary>
        private Nullable<decimal> _sum_sale_amount;
        /// <summary>
        /// A nullable decimal like the monthly amounts; this class stores it but never computes it
        /// from them.
        /// </summary>
        public Nullable<decimal> sum_sale_amount
        {
            get { return this._sum_sale_amount; }
            set
            {
                if (this._sum_sale_amount == value)
                    return;
                this._sum_sale_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 情報一覧
        /// 対象年月比率
        /// </summary>
        private string _compare_rate;
        /// <summary>
        /// Stored as text rather than a number, so the rate is shown exactly as it was assigned.
        /// </summary>
        public string compare_rate
        {
            get { return this._compare_rate; }
            set
            {
                if (this._compare_rate == value)
                    return;
                this._compare_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 妥当性を検証
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when RegistValid returns no messages; it runs every check and discards the
            // message texts.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 妥当性を検証
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Runs all five checks unconditionally in a fixed order: From, To, customer, staff,
            // department. Each returns one message or string.Empty, so the list starts with
            // exactly five entries.
            List<string> error = new List<string>
            {
                TargetYmFromValidation(),
                TargetYmToValidation(),
                CustomerCdValidation(),
                StaffCdValidation(),
                DepartmentCdValidation()
            };

            // Drops the checks that passed, since they return string.Empty. What remains is the
            // messages in the order above, and an empty list means the conditions are valid.
            error.RemoveAll(s => s == string.Empty);

            return error;
        }

        /// <summary>
        /// 対象年月Fromの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            // エラーチェック_必須入力チェック
            string target_name_kaishi = "期間開始";
            // A null Nullable<DateTime> renders as an empty string through ToString, so this is
            // the required-input test. E0001 receives the field label as its argument.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name_kaishi });
            }


            // エラーチェック_日付入力チェック
            DateTime outputDateTime;
            // Parses the value's own culture-formatted text back into a DateTime. The parsed
            // result is not used; only whether parsing succeeds decides E0038, which receives the
            // label and the word for date.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out outputDateTime))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { target_name_kaishi, "日付" });
            }

            return string.Empty;
        }

        /// <summary>
        /// 対象年月Toの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            // エラーチェック_必須入力チェック
            string target_name_shuryo = "期間終了";
            // Applies the same required test to To, using the end-of-period label.
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name_shuryo });
            }


            // エラーチェック_日付入力チェック
            DateTime outputDateTime;
            if (!DateTime.TryParse(this.target_ym_to.ToString(), out outputDateTime))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { target_name_shuryo, "日付" });
            }


            // エラーチェック_入力内容整合性チェック
            if (!string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                // FromToの整合性
                if (this.target_ym_to.Value < this.target_ym_from.Value)
                {
                    // Reached only when From has a value; with From empty, To passes on its own
                    // checks. A To earlier than From gives E0031, which takes no arguments, while
                    // equal dates pass.
                    return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
                }
                // FromToの期間チェック
                DateTime dtfrom = this.target_ym_from.Value;
                // The span must be shorter than one year: From plus one year must still be later
                // than To. For example, From on the 1st of month M and To on the 1st of the same
                // month a year later are equal after AddYears, so E0098 is returned, while moving
                // To back one day passes. Reading .Value cannot throw here, because From was just
                // found non-empty and To passed its own checks.
                if (dtfrom.AddYears(1) <= this.target_ym_to.Value)
                {
                    return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0098, new string[] { target_name_shuryo, "終了年月" });
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 得意先CDの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string CustomerCdValidation()
        {
            // エラーチェック
            string target_name = "得意先";
            // Required only while the customer unit is selected. With any other unit an empty code
            // passes, and a code of only whitespace counts as empty.
            if (this.aggregate_unit_customer && string.IsNullOrWhiteSpace(this.customer_cd))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name });
            }

            return string.Empty;
        }

        /// <summary>
        /// 自社担当者CDの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string StaffCdValidation()
        {
            // エラーチェック
            string target_name = "自社担当者";
            // Same conditional rule for the staff code, tied to aggregate_unit_staff.
            if (this.aggregate_unit_staff && string.IsNullOrWhiteSpace(this.staff_cd))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name });
            }

            return string.Empty;
        }

        /// <summary>
        /// 部門CDの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string DepartmentCdValidation()
        {
            // エラーチェック
            string target_name = "部門";
            // Same conditional rule for the department code, tied to aggregate_unit_department.
            if (this.aggregate_unit_department && string.IsNullOrWhiteSpace(this.department_cd))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name });
            }
            return string.Empty;
        }
    }
}
