/*
 * Holds one project record for editing and checks it before registration. It extends
 * t_project_bases with display fields and per-stage fields, and implements IDataErrorInfo so a WPF
 * binding can ask for the error of a single column by name. The indexer and RegistValid call the
 * same private validation methods: the indexer checks one column, and RegistValid checks all
 * columns at once, so a rule added to one path must also be wired into the other. Many rules
 * depend on status, which decides which date must be filled in. The e_, o_ and s_ setters keep
 * per-stage figures and copy them into the shared gross profit and cost total properties when
 * status matches that stage.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Helpers;
using Livet;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    public class ProjectBases : t_project_bases, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Backing fields for the properties declared below. Each setter compares the new value
        /// with its field first and raises change notification only when the value really differs.
        /// </summary>
        private string _supplier_cd;
        private byte? _taxable_unit;
        private string _d_supplier_cd;
        private string _d_supplier_name;
        private DateTime? _e_quote_date;
        private decimal? _e_total_amount;
        private decimal? _e_tax_amount;
        private int? _e_project_gross_profit_rate;
        private decimal? _e_project_gross_profit_amount;
        private DateTime? _o_order_date;
        private decimal? _o_total_amount;
        private decimal? _o_tax_amount;
        private int? _o_project_gross_profit_rate;
        private decimal? _o_project_gross_profit_amount;
        private DateTime? _s_slip_date;
        private decimal? _s_total_amount;
        private decimal? _s_tax_amount;
        private int? _s_project_gross_profit_rate;
        private decimal? _s_project_gross_profit_amount;
        private byte? _s_lock_flag;
        /// <summary>
        /// These three prefixed cost totals and c_total_amount are int?, but their getters return 0
        /// in place of null.
        /// </summary>
        private int? _e_cost_total_amount;
        private int? _o_cost_total_amount;
        private int? _s_cost_total_amount;
        private int? _c_total_amount;
        private string _staff_cd;
        private string _staff_name;
        private string _c_staff_cd;
        private string _c_staff_name;
        private string _failure_cause_name;
        private string _tax_classification_name;
        /// <summary>
        /// Bool view of print_setting. The IsPrintSettingChecked setter writes 1 or 0 into
        /// print_setting.
        /// </summary>
        private bool _isPrintSettingChecked;
        private DateTime? _slip_date;
        private bool _invoiceFlag;
        /// <summary>
        /// Shared figures that the stage-specific setters copy into, depending on status at the
        /// moment they are set.
        /// </summary>
        private int? _project_gross_profit_rate;
        private decimal? _project_gross_profit_amount;
        private string _client_name;

        /// <summary>
        ///  検証エラー情報を取得します

        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // Returns whatever was last stored. Per-column messages come from the indexer, not
            // from here, and this class never writes _errors except through this setter.
            get { return _errors; }
            set
            {
                // Equal values are skipped. Unlike the other properties in this class, this setter
                // raises no change notification.
                if (_errors != value)
                {
                    _errors = value;
                }

            }
        }



        /// <summary>
        /// 指定したプロパティの検証エラー情報を取得します
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Stays null for any column without a rule. WPF binding treats a null or empty
                // string as no error.
                string result = null;
                switch (columnName)
                {
                    //必須入力カラム
                    case "project_name": result = ProjectNameValidation(); break;
                    // Each case calls the same method that RegistValid calls, so the single-column
                    // check and the whole-record check report identical text.
                    case "status": result = StatusValidation(); break;
                    case "supplier_cd": result = SupplierCdValidation(); break;
                    case "billing_expected_date": result = BillingExpectedDateValidation(); break;
                    // The bound column name is d_postal_code, and PostalCodeValidation checks that
                    // same property.
                    case "d_postal_code": result = PostalCodeValidation(); break;
                    case "sales_date": result = SalesDateValidation(); break;
                    case "quote_date": result = QuoteDateValidation(); break;
                    case "expiration_date": result = ExpirationDateValidation(); break;
                    case "quotation_discard_date": result = QuotationDiscardDateValidation(); break;
                    case "order_date": result = OrderDateValidation(); break;
                    case "failure_date": result = FailureDateValidation(); break;
                    case "temporary_sales_date": result = TemporarySalesDateValidation(); break;
                    case "project_manage_code": result = ProjectManageCodeValidation(); break;

                    //特別仕様書
                    case "plan_construction_period_from":
                    // Both ends of the planned construction period share one rule, so either
                    // column returns the same message when from is later than to.
                    case "plan_construction_period_to":
                        result = PlanConstructionPeriodValidation();
                        break;
                }

                return result;
            }

        }

        /// <summary>
        /// エラーメッセージを格納するプライベート変数

        /// </summary>
        private string _errors = string.Empty;

        /// <summary>
        /// True only when every rule returns string.Empty. The full list is built first, so every
        /// rule runs even when an earlier one fails.
        /// </summary>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 指定したプロパティの検証エラー情報をリストで取得します
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Every rule runs in this fixed order and yields either a message or string.Empty, so
            // the list always starts with fourteen entries before filtering.
            var errorlist = new List<string>
            {
                //必須入力カラム
                ProjectNameValidation(),
                StatusValidation(),
                SupplierCdValidation(),
                BillingExpectedDateValidation(),
                PostalCodeValidation(),
                SalesDateValidation(),
                QuoteDateValidation(),
                ExpirationDateValidation(),
                QuotationDiscardDateValidation(),
                OrderDateValidation(),
                FailureDateValidation(),
                TemporarySalesDateValidation(),
                ProjectManageCodeValidation(),

                //特別仕様書
                PlanConstructionPeriodValidation(),
            };
            // Drops the passing rules. For example, if only the project name is blank and status
            // is 0, two messages remain: the name message first, then the status message.
            errorlist.RemoveAll(s => s == string.Empty);

            return errorlist;
        }

        /// <summary>

        ///案件名の検証を行う

        /// </summary>
        private string ProjectNameValidation()
        {
            var title = "案件名";
            // Whitespace-only names such as "  " count as blank and produce E0001 with the label
            // 案件名.
            if (string.IsNullOrWhiteSpace(this.project_name))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
            }
            return string.Empty;
        }

        /// <summary>

        ///ステータスの検証を行う

        /// </summary>
        private string StatusValidation()
        {
            var title = "ステータス";
            // Status 0 is treated as not chosen and yields E0003. Any other value passes this
            // rule, and the date rules below each react to one specific status value.
            if (this.status == 0 )
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0003, title);
            }
            return string.Empty;
        }
        /// <summary>

        ///得意先の検証を行う

        /// </summary>
        private string SupplierCdValidation()
        {
            var title = "得意先";
            // Reads the supplier_cd property declared in this class. A blank or whitespace code
            // yields E0001 with the label 得意先.
            if (string.IsNullOrWhiteSpace(this.supplier_cd))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
            }
            return string.Empty;
        }
        
        /// <summary>
        ///請求予定日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string BillingExpectedDateValidation()
        {
            var title = "請求予定日";
            // The billing expected date is required only when status is 5. In any other status
            // this rule passes, whatever the date holds.
            if (this.status == 5)
            {
                // Year 1 catches an unset DateTime such as default(DateTime), which is 0001-01-01.
                // A date filled with the default therefore counts as empty, just like null.
                if (this.billing_expected_date == null || this.billing_expected_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 郵便番号の検証を行う
        /// </summary>
        /// <returns></returns>
        private string PostalCodeValidation()
        {
            var title = "郵便番号";
            // An empty or blank postal code is allowed. Only a non-blank value must pass
            // ValidationString.IsPostCode, otherwise the rule returns E0069.
            if (!string.IsNullOrWhiteSpace(this.d_postal_code))
            {
                if (!ValidationString.IsPostCode(this.d_postal_code))
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0069, title);
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// 売上日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string SalesDateValidation()
        {
            var title = "売上日";
            //売り上げ済
            if (this.status == 5)
            {
                // Uses the same required-date test as the billing date: null or year 1 fails when
                // status is 5.
                if (this.sales_date == null || this.sales_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// 有効期限の検証を行う
        /// </summary>
        /// <returns></returns>
        private string ExpirationDateValidation()
        {
            var title = "有効期限";
            ////見積もり中
            if (this.status == 1)
            {
                // While status is 1, the expiration date is required first, and only a filled date
                // goes on to the ordering check against the quote date.
                if (this.expiration_date == null || this.expiration_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }

                // Compares only the Date parts, so values on the same day pass even when their
                // times differ. An expiration one day before the quote date fails.
                if (quote_date != null)
                {
                    if (expiration_date != null && expiration_date.Value.Date < quote_date.Value.Date)
                    {
                        // E0134 receives 見積日 and then this label. QuoteDateValidation passes the
                        // same two labels in the same order, so both columns show the same message
                        // when the dates are reversed.
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0134, "見積日", title);
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// 見積日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string QuoteDateValidation()
        {
            var title = "見積日";

            // Status 1 also makes the quote date required. A missing quote date returns E0001
            // before any ordering check.
            if (this.status == 1)
            {
                if (this.quote_date == null || this.quote_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
                              

                // Repeats the ordering test from ExpirationDateValidation so the quote date column
                // is flagged too. The null check on expiration_date keeps a missing expiration
                // from raising an error here.
                if (quote_date != null)
                {
                    if (expiration_date != null && expiration_date.Value.Date < quote_date.Value.Date)
                    {
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0134, title, "有効期限");
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 見積破棄日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string QuotationDiscardDateValidation()
        {
            var title = "見積破棄日";
            //見積破棄
            if (this.status == 2)
            {
                // Only status 2 requires the quotation discard date, using the same null or year 1
                // test.
                if (this.quotation_discard_date == null || this.quotation_discard_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 受注日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string OrderDateValidation()
        {
            var title = "受注日";
            //受注済み
            if (this.status == 3)
            {
                // Only status 3 requires the order date. Other statuses pass regardless of its
                // value.
                if (this.order_date == null || this.order_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 失注日の検証を行う
        /// </summary>
        /// <returns></returns>
        private string FailureDateValidation()
        {
            var title = "失注日";
            if (this.status == 4)
            {
                // Only status 4 requires the failure date (失注日), using the same null or year 1
                // test.
                if (this.failure_date == null || this.failure_date.Value.Year == 1)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, title);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Always passes. Both the indexer case temporary_sales_date and its slot in RegistValid
        /// call this method, so a rule placed here would apply on both paths.
        /// </summary>
        private string TemporarySalesDateValidation()
        {
            return string.Empty;
        }
        private string ProjectManageCodeValidation()
        {
            //フォルダ名に使用できない文字を含むものは、入力できないようにする。
            if (!string.IsNullOrEmpty(this.project_manage_code))
            {
                // FindCantUseFolderPathChar is called on the code string, and a non-null result
                // means a forbidden character is present. The message names the field and lists
                // the characters \ / : * ? " < > |. A null or empty code skips the check.
                if (this.project_manage_code.FindCantUseFolderPathChar() != null)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0127, "管理番号", "\\/:*?\"<>|");
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 工事予定期間(自)が工事予定期間(至)より未来日である場合エラーを返す
        /// </summary>
        /// <returns></returns>
        private string PlanConstructionPeriodValidation()
        {
            //工事予定期間(自)が工事予定期間(至)より未来日である場合エラー
            if (this.plan_construction_period_from != null &&
                this.plan_construction_period_to != null &&
                this.plan_construction_period_from > this.plan_construction_period_to)
            {
                // Fires only when both ends are set and from is strictly later than to. Equal
                // values or a missing end pass, and E0031 takes no label argument.
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
            }
            return string.Empty;
        }        



        public string supplier_cd
        {
            get => this._supplier_cd;
            set
            {
                // Assigning the current value returns early, so listeners see PropertyChanged only
                // on a real change. The same pattern repeats in every property below.
                if (this._supplier_cd == value)
                {
                    return;
                }
                this._supplier_cd = value;
                this.RaisePropertyChanged(nameof (supplier_cd));
            }
        }

        public byte? taxable_unit
        {
            get => this._taxable_unit;
            set
            {
                if (this._taxable_unit == value)
                {
                    return;
                }
                this._taxable_unit = value;
                this.RaisePropertyChanged(nameof (taxable_unit));
            }
        }

        /// <summary>
        /// The code and the name are stored independently. Setting d_supplier_cd does not look up
        /// or change d_supplier_name.
        /// </summary>
        public string d_supplier_cd
        {
            get => this._d_supplier_cd;
            set
            {
                if (this._d_supplier_cd == value)
                {
                    return;
                }
                this._d_supplier_cd = value;
                this.RaisePropertyChanged(nameof (d_supplier_cd));
            }
        }

        public string d_supplier_name
        {
            get => this._d_supplier_name;
            set
            {
                if (this._d_supplier_name == value)
                {
                    return;
                }
                this._d_supplier_name = value;
                this.RaisePropertyChanged(nameof (d_supplier_name));
            }
        }

        /// <summary>
        /// The e_ date and total setters only store and notify. Unlike the rate, amount and cost
        /// setters, they copy nothing into a shared property.
        /// </summary>
        public DateTime? e_quote_date
        {
            get => this._e_quote_date;
            set
            {
                if (this._e_quote_date == value)
                {
                    return;
                }
                this._e_quote_date = value;
                this.RaisePropertyChanged(nameof (e_quote_date));
            }
        }

        public decimal? e_total_amount
        {
            get => this._e_total_amount;
            set
            {
                if (this._e_total_amount == value)
                {
                    return;
                }
                this._e_total_amount = value;
                this.RaisePropertyChanged(nameof (e_total_amount));
            }
        }

        public decimal? e_tax_amount
        {
            get => this._e_tax_amount;
            set
            {
                if (this._e_tax_amount == value)
                {
                    return;
                }
                // When tax_classification is anything but 2, the new value is dropped silently:
                // the field keeps its old value and no notification is raised. The equality check
                // runs first, so the classification is read only for a differing value.
                if (this.tax_classification != 2)
                {
                    return;
                }
                this._e_tax_amount = value;
                this.RaisePropertyChanged(nameof (e_tax_amount));
            }
        }

        public int? e_project_gross_profit_rate
        {
            get => this._e_project_gross_profit_rate;
            set
            {
                if (this._e_project_gross_profit_rate == value)
                {
                    return;
                }
                this._e_project_gross_profit_rate = value;
                // With status 1 or 2 the value is also copied into project_gross_profit_rate,
                // whose own setter raises its notification before this property's notification.
                // Changing status later does not re-copy; the shared value updates only when this
                // setter runs with a new value.
                if (this.status == 1 || this.status == 2)
                {
                    this.project_gross_profit_rate = this._e_project_gross_profit_rate;
                }
                this.RaisePropertyChanged(nameof (e_project_gross_profit_rate));
            }
        }

        public decimal? e_project_gross_profit_amount
        {
            get => this._e_project_gross_profit_amount;
            set
            {
                if (this._e_project_gross_profit_amount == value)
                {
                    return;
                }
                this._e_project_gross_profit_amount = value;
                // Same stage rule as the rate: status 1 or 2 copies the amount into
                // project_gross_profit_amount.
                if (this.status == 1 || this.status == 2)
                {
                    this.project_gross_profit_amount = this._e_project_gross_profit_amount;
                }
                this.RaisePropertyChanged(nameof (e_project_gross_profit_amount));
            }
        }

        public DateTime? o_order_date
        {
            get => this._o_order_date;
            set
            {
                if (this._o_order_date == value)
                {
                    return;
                }
                this._o_order_date = value;
                this.RaisePropertyChanged(nameof (o_order_date));
            }
        }

        public decimal? o_total_amount
        {
            get => this._o_total_amount;
            set
            {
                if (this._o_total_amount == value)
                {
                    return;
                }
                this._o_total_amount = value;
                this.RaisePropertyChanged(nameof (o_total_amount));
            }
        }

        public decimal? o_tax_amount
        {
            get => this._o_tax_amount;
            set
            {
                if (this._o_tax_amount == value)
                {
                    return;
                }
                // Same guard as e_tax_amount. The value is kept only while tax_classification is
                // 2.
                if (this.tax_classification != 2)
                {
                    return;
                }
                this._o_tax_amount = value;
                this.RaisePropertyChanged(nameof (o_tax_amount));
            }
        }

        public int? o_project_gross_profit_rate
        {
            get => this._o_project_gross_profit_rate;
            set
            {
                if (this._o_project_gross_profit_rate == value)
                {
                    return;
                }
                this._o_project_gross_profit_rate = value;
                // The o_ figures feed the shared rate only when status is 3 or 4.
                if (this.status == 3 || this.status == 4)
                {
                    this.project_gross_profit_rate = this._o_project_gross_profit_rate;
                }
                this.RaisePropertyChanged(nameof (o_project_gross_profit_rate));
            }
        }

        public decimal? o_project_gross_profit_amount
        {
            get => this._o_project_gross_profit_amount;
            set
            {
                if (this._o_project_gross_profit_amount == value)
                {
                    return;
                }
                this._o_project_gross_profit_amount = value;
                // Status 3 or 4 copies the amount into project_gross_profit_amount before this
                // property's notification.
                if (this.status == 3 || this.status == 4)
                {
                    this.project_gross_profit_amount = this._o_project_gross_profit_amount;
                }
                this.RaisePropertyChanged(nameof (o_project_gross_profit_amount));
            }
        }

        public DateTime? s_slip_date
        {
            get => this._s_slip_date;
            set
            {
                if (this._s_slip_date == value)
                {
                    return;
                }
                this._s_slip_date = value;
                this.RaisePropertyChanged(nameof (s_slip_date));
            }
        }

        public decimal? s_total_amount
        {
            get => this._s_total_amount;
            set
            {
                if (this._s_total_amount == value)
                {
                    return;
                }
                this._s_total_amount = value;
                this.RaisePropertyChanged(nameof (s_total_amount));
            }
        }

        public decimal? s_tax_amount
        {
            get => this._s_tax_amount;
            set
            {
                if (this._s_tax_amount == value)
                {
                    return;
                }
                // Same guard as the other tax setters: s_tax_amount changes only while
                // tax_classification is 2.
                if (this.tax_classification != 2)
                {
                    return;
                }
                this._s_tax_amount = value;
                this.RaisePropertyChanged(nameof (s_tax_amount));
            }
        }

        public int? s_project_gross_profit_rate
        {
            get => this._s_project_gross_profit_rate;
            set
            {
                if (this._s_project_gross_profit_rate == value)
                {
                    return;
                }
                this._s_project_gross_profit_rate = value;
                // The s_ figures feed the shared rate only when status is 5.
                if (this.status == 5)
                    this.project_gross_profit_rate = this._s_project_gross_profit_rate;
                this.RaisePropertyChanged(nameof (s_project_gross_profit_rate));
            }
        }

        public decimal? s_project_gross_profit_amount
        {
            get => this._s_project_gross_profit_amount;
            set
            {
                if (this._s_project_gross_profit_amount == value)
                {
                    return;
                }
                this._s_project_gross_profit_amount = value;
                // Status 5 copies the amount into project_gross_profit_amount.
                if (this.status == 5)
                    this.project_gross_profit_amount = this._s_project_gross_profit_amount;
                this.RaisePropertyChanged(nameof (s_project_gross_profit_amount));
            }
        }

        public byte? s_lock_flag
        {
            get => this._s_lock_flag;
            set
            {
                if (this._s_lock_flag == value)
                {
                    return;
                }
                this._s_lock_flag = value;
                this.RaisePropertyChanged(nameof (s_lock_flag));
            }
        }

        public int? e_cost_total_amount
        {
            get
            {
                // Null reads as 0, but the setter compares against the raw field. Assigning null
                // to a null field does nothing, while assigning 0 to a null field stores 0 and
                // notifies even though the getter showed 0 before.
                return this._e_cost_total_amount ?? 0;
            }
            set
            {
                if (this._e_cost_total_amount == value)
                {
                    return;
                }
                this._e_cost_total_amount = value;
                // Copies into c_total_amount under the same status 1 or 2 rule used for the e_
                // gross profit properties. c_total_amount raises its notification first.
                if (this.status == 1 || this.status == 2)
                {
                    this.c_total_amount = this._e_cost_total_amount;
                }
                this.RaisePropertyChanged(nameof (e_cost_total_amount));
            }
        }

        public int? o_cost_total_amount
        {
            get
            {
                return this._o_cost_total_amount ?? 0;
            }
            set
            {
                if (this._o_cost_total_amount == value)
                {
                    return;
                }
                this._o_cost_total_amount = value;
                // Status 3 or 4 makes this cost total the shared c_total_amount.
                if (this.status == 3 || this.status == 4)
                {
                    this.c_total_amount = this._o_cost_total_amount;
                }
                this.RaisePropertyChanged(nameof (o_cost_total_amount));
            }
        }

        public int? s_cost_total_amount
        {
            get
            {
                return this._s_cost_total_amount ?? 0;
            }
            set
            {
                if (this._s_cost_total_amount == value)
                {
                    return;
                }
                this._s_cost_total_amount = value;
                // Status 5 makes this cost total the shared c_total_amount.
                if (this.status == 5)
                    this.c_total_amount = this._s_cost_total_amount;
                this.RaisePropertyChanged(nameof (s_cost_total_amount));
            }
        }

        public int? c_total_amount
        {
            get
            {
                // The shared cost total also reads null as 0. It can be set directly as well as
                // through the three stage setters.
                return this._c_total_amount ?? 0;
            }
            set
            {
                if (this._c_total_amount == value)
                {
                    return;
                }
                this._c_total_amount = value;
                this.RaisePropertyChanged(nameof (c_total_amount));
            }
        }

        /// <summary>
        /// The staff code and name, and the c_ staff pair below, are plain stored values. Setting a
        /// code does not fill in its name.
        /// </summary>
        public string staff_cd
        {
            get => this._staff_cd;
            set
            {
                if (this._staff_cd == value)
                {
                    return;
                }
                this._staff_cd = value;
                this.RaisePropertyChanged(nameof (staff_cd));
            }
        }

        public string staff_name
        {
            get => this._staff_name;
            set
            {
                if (this._staff_name == value)
                {
                    return;
                }
                this._staff_name = value;
                this.RaisePropertyChanged(nameof (staff_name));
            }
        }

        public string c_staff_cd
        {
            get => this._c_staff_cd;
            set
            {
                if (this._c_staff_cd == value)
                {
                    return;
                }
                this._c_staff_cd = value;
                this.RaisePropertyChanged(nameof (c_staff_cd));
            }
        }

        public string c_staff_name
        {
            get => this._c_staff_name;
            set
            {
                if (this._c_staff_name == value)
                {
                    return;
                }
                this._c_staff_name = value;
                this.RaisePropertyChanged(nameof (c_staff_name));
            }
        }

        public string failure_cause_name
        {
            get => this._failure_cause_name;
            set
            {
                if (this._failure_cause_name == value)
                {
                    return;
                }
                this._failure_cause_name = value;
                this.RaisePropertyChanged(nameof (failure_cause_name));
            }
        }

        /// <summary>
        /// Stored separately from tax_classification. Changing one does not change the other.
        /// </summary>
        public string tax_classification_name
        {
            get => this._tax_classification_name;
            set
            {
                if (this._tax_classification_name == value)
                {
                    return;
                }
                this._tax_classification_name = value;
                this.RaisePropertyChanged(nameof (tax_classification_name));
            }
        }

        public bool IsPrintSettingChecked
        {
            get => this._isPrintSettingChecked;
            set
            {
                if (this._isPrintSettingChecked == value)
                {
                    return;
                }
                this._isPrintSettingChecked = value;
                // Keeps print_setting in step, storing 1 for true and 0 for false. The assignment
                // happens before this property's own notification, so listeners of this property
                // already see the updated print_setting.
                this.print_setting = (byte?) (value ? 1 : 0);
                this.RaisePropertyChanged(nameof (IsPrintSettingChecked));
            }
        }

        public DateTime? slip_date
        {
            get => this._slip_date;
            set
            {
                if (this._slip_date == value)
                {
                    return;
                }
                this._slip_date = value;
                this.RaisePropertyChanged(nameof (slip_date));
            }
        }

        /// <summary>
        /// A plain flag with change notification. Nothing in this class reads it.
        /// </summary>
        public bool invoiceFlag
        {
            get => this._invoiceFlag;
            set
            {
                if (this._invoiceFlag == value)
                {
                    return;
                }
                this._invoiceFlag = value;
                this.RaisePropertyChanged(nameof (invoiceFlag));
            }
        }

        /// <summary>
        /// The shared gross profit rate that the e_, o_ and s_ rate setters write into according to
        /// status. Its value reflects whichever stage setter ran last with a matching status, or a
        /// direct assignment.
        /// </summary>
        public int? project_gross_profit_rate
        {
            get => this._project_gross_profit_rate;
            set
            {
                if (this._project_gross_profit_rate == value)
                {
                    return;
                }
                this._project_gross_profit_rate = value;
                this.RaisePropertyChanged(nameof (project_gross_profit_rate));
            }
        }

        /// <summary>
        /// The shared gross profit amount, written by the stage amount setters under the same
        /// status rules as the rate.
        /// </summary>
        public decimal? project_gross_profit_amount
        {
            get => this._project_gross_profit_amount;
            set
            {
                if (this._project_gross_profit_amount == value)
                {
                    return;
                }
                this._project_gross_profit_amount = value;
                this.RaisePropertyChanged(nameof (project_gross_profit_amount));
            }
        }

        /// <summary>
        /// A plain stored name with change notification, and no link to supplier_cd in this class.
        /// </summary>
        public string client_name
        {
            get => this._client_name;
            set
            {
                if (this._client_name == value)
                {
                    return;
                }
                this._client_name = value;
                this.RaisePropertyChanged(nameof (client_name));
            }
        }
        
    }
}
