/*
 * Holds one contract's system settings as a bindable model: display names for cost tabs and
 * aggregate categories, feature flags, count limits, calendar and path settings, and audit
 * timestamps. Each property setter returns early when the value is unchanged; otherwise it stores
 * the value and raises PropertyChanged through Prism's BindableBase, and the user-editable setters
 * also set IsChanged so a caller can tell the record was edited. Validation lives in private
 * per-field methods that return an error message or an empty string. The IDataErrorInfo indexer
 * routes a bound column name to one of these methods, and RegistValid runs a fixed set of them
 * together. Two getters change what they return: the cost tab names are cut to six characters, and
 * the cost function flag is forced to 0 by a plan check.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// システム設定クラス
    /// </summary>
    public class m_system_settings : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// Record key. Its setter raises change notification but does not set IsChanged, like every
        /// flag and audit field in this class.
        /// </summary>
        private int _id;
        /// <summary>
        /// Owning contract key, stored as given; no validator in this class covers it.
        /// </summary>
        private int _m_contract_id;

        /// <summary>
        /// Default display names, kept until the setters overwrite them. The three cost tab
        /// defaults are each four characters long, so they come back whole from the six-character
        /// getter.
        /// </summary>
        private string _cost_tab_name1 = "材料原価";
        private string _cost_tab_name2 = "作業原価";
        private string _cost_tab_name3 = "その他経費";
        /// <summary>
        /// Four slip header aggregate labels. Each must be non-blank and at most 20 characters to
        /// pass its validator.
        /// </summary>
        private string _slip_header_aggregate_name1 = "顧客業態";
        private string _slip_header_aggregate_name2 = "商圏";
        private string _slip_header_aggregate_name3 = "販売経路";
        private string _slip_header_aggregate_name4 = "予備";
        /// <summary>
        /// Product and client aggregate labels follow the same non-blank, 20-character rule as the
        /// slip header labels.
        /// </summary>
        private string _product_aggregate_name1 = "大分類";
        private string _product_aggregate_name2 = "小分類";
        private string _client_aggregate_name1 = "物件情報";
        private string _client_aggregate_name2 = "地区";
        private string _client_aggregate_name3 = "紹介経路";
        private string _client_aggregate_name4 = "予備①";
        private string _client_aggregate_name5 = "予備②";

        /// <summary>
        /// Feature flags are stored as byte values. Their setters notify but never touch IsChanged,
        /// so toggling a flag alone does not mark the record as edited.
        /// </summary>
        private byte _property_management_flag;
        private byte _property_client_flag;
        /// <summary>
        /// Raw stored cost function flag. The public getter can report 0 even when this holds 1;
        /// see _cost_flag.
        /// </summary>
        private byte _cost_function_flag;
        private byte _price_matrix_flag;
        /// <summary>
        /// Folder code and department flags start at 1; the other flags start at the byte default
        /// of 0.
        /// </summary>
        private byte _folder_code_flag = 1;
        private byte _width_function_flag;
        private byte _slip_lock_flag;
        private byte _department_flag = 1;
        /// <summary>
        /// Backs search_count_limit despite the different name. It starts at 0, which passes the
        /// required check because 0 prints as "0".
        /// </summary>
        private int? _search_limit = 0;
        /// <summary>
        /// Both rate maximums start at 0. Null is the only value their required check rejects; the
        /// digit-length check then looks at the printed number.
        /// </summary>
        private int? _supplier_price_rates_max_count = 0;
        private int? _product_price_rates_max_count = 0;
        /// <summary>
        /// While this is 0, the calendar id is not validated at all.
        /// </summary>
        private byte _google_authentication_flag;
        /// <summary>
        /// Has no default, so it starts as null and becomes required as soon as
        /// google_authentication_flag is non-zero.
        /// </summary>
        private string _google_calendar_id;
        private string _root_path;
        /// <summary>
        /// Starts at 30; only a null value fails its required check.
        /// </summary>
        private int? _over_order_alert_days = 30;
        private byte _legal_welfare_expenses_flag;
        private int _legal_welfare_expenses_pattern;
        /// <summary>
        /// Dirty marker set by the editable setters. Nothing in this class sets it back to false,
        /// so any reset has to come from outside the class.
        /// </summary>
        private bool _IsChanged;
        private byte _ks_flag;
        private byte _use_of_old_style_printing_flag;

        #region 基本プロパティ

        /// <summary>
        /// Audit fields. Their setters notify without setting IsChanged, so updating these values
        /// does not mark the settings as edited.
        /// </summary>
        private int? _created_user;
        private DateTime? _created_at;
        private int? _updated_user;
        private DateTime? _updated_at;
        private DateTime? _deleted_at;
        #endregion 基本プロパティ

        #region IDataErrorInfo Support
        /// <summary>
        /// Excluded from Newtonsoft JSON serialization, so validation output is not written out
        /// with the settings.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // The object-level error is always empty; every message comes from the per-column
            // indexer below.
            get { return string.Empty; }
        }

        /// <summary>
        /// Per-column error lookup. Binding with data-error validation queries it with the name of
        /// a bound property, usually after that property raises PropertyChanged. Also excluded from
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Stays null for any column not listed below, which binding treats as no error.
                // Listed columns get either a message or an empty string from their validator.
                string msg = null;

                // Matches on nameof, so renaming a property keeps its case label in step. A column
                // that matches no case, such as root_path or any flag, falls through with no
                // check.
                switch (columnName)
                {
                    // The cost tab validators read the name through its getter, so they see the
                    // value after the six-character cut.
                    case nameof(cost_tab_name1):
                        msg = CostTabName1Validation();
                        break;

                    case nameof(cost_tab_name2):
                        msg = CostTabName2Validation();
                        break;

                    case nameof(cost_tab_name3):
                        msg = CostTabName3Validation();
                        break;

                    case nameof(slip_header_aggregate_name1):
                        msg = SlipHeaderAggregateName1Validation();
                        break;

                    case nameof(slip_header_aggregate_name2):
                        msg = SlipHeaderAggregateName2Validation();
                        break;

                    case nameof(slip_header_aggregate_name3):
                        msg = SlipHeaderAggregateName3Validation();
                        break;

                    case nameof(slip_header_aggregate_name4):
                        msg = SlipHeaderAggregateName4Validation();
                        break;

                    case nameof(product_aggregate_name1):
                        msg = ProductAggregateName1Validation();
                        break;

                    case nameof(product_aggregate_name2):
                        msg = ProductAggregateName2Validation();
                        break;

                    case nameof(client_aggregate_name1):
                        msg = ClientAggregateName1Validation();
                        break;

                    case nameof(client_aggregate_name2):
                        msg = ClientAggregateName2Validation();
                        break;

                    case nameof(client_aggregate_name3):
                        msg = ClientAggregateName3Validation();
                        break;

                    case nameof(client_aggregate_name4):
                        msg = ClientAggregateName4Validation();
                        break;

                    case nameof(client_aggregate_name5):
                        msg = ClientAggregateName5Validation();
                        break;

                    // Over-order alert days is checked here when bound, and only by the required
                    // rule.
                    case nameof(over_order_alert_days):
                        msg = OverOrderAlertDaysValidation();
                        break;

                    // The two rate-count cases share the same rules: a value must be present, and
                    // its printed form must pass the length check.
                    case nameof(supplier_price_rates_max_count):
                        msg = SupplierPriceRatesMaxCountValidation();
                        break;

                    case nameof(product_price_rates_max_count):
                        msg = ProductPriceRatesMaxCountValidation();
                        break;

                    // The case label is the public name search_count_limit, not the backing field
                    // _search_limit.
                    case nameof(search_count_limit):
                        msg = SearchCountLimitValidation();
                        break;

                    // This case is evaluated again when google_authentication_flag changes,
                    // because that setter also raises PropertyChanged for google_calendar_id.
                    case nameof(google_calendar_id):
                        msg = GoogleCalendarIdValidation();
                        break;
                }

                // Returns null for unlisted columns, or the validator's result: an empty string
                // when valid, a message otherwise.
                return msg;
            }
        }
        #endregion IDataErrorInfo Support

        #region  プロパティ

        /// <summary>
        /// Key setters notify only on a real change; assigning the same id again raises nothing.
        /// </summary>
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }

        /// <summary>
        /// Contract key setter, handled the same way as id: it notifies only and leaves IsChanged
        /// as it is.
        /// </summary>
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value) return;
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        /// <summary>
        /// Cost tab label. The getter returns at most the first six characters of what was stored.
        /// </summary>
        public string cost_tab_name1
        {
            get
            {
                // Null and strings of six characters or fewer pass through unchanged. For example,
                // a stored "ABCDEFGHIJ" (10 characters) reads back as "ABCDEF", while "材料原価" (4
                // characters) is returned whole. The field itself keeps the full text.
                if (_cost_tab_name1 == null || _cost_tab_name1.Length <= 6)
                    return _cost_tab_name1;
                else
                    return _cost_tab_name1.Substring(0, 6);
            }
            set
            {
                // Compares against the full stored text, not the shortened getter value. A new
                // value whose first six characters match the old one still counts as a change if
                // the rest differs.
                if (_cost_tab_name1 == value) return;
                _cost_tab_name1 = value;
                // Marked as edited before the property event, so a handler reacting to
                // cost_tab_name1 already sees IsChanged as true.
                IsChanged = true;
                RaisePropertyChanged(nameof(cost_tab_name1));
            }
        }

        public string cost_tab_name2
        {
            get
            {
                // Same six-character cut as cost_tab_name1: null or six characters or fewer are
                // returned as stored, anything longer is cut.
                if (_cost_tab_name2 == null || _cost_tab_name2.Length <= 6)
                    return _cost_tab_name2;
                else
                    return _cost_tab_name2.Substring(0, 6);
            }
            set
            {
                // Ordinal string comparison on the stored text; an identical assignment sets
                // neither IsChanged nor an event.
                if (_cost_tab_name2 == value) return;
                _cost_tab_name2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(cost_tab_name2));
            }
        }

        public string cost_tab_name3
        {
            get
            {

                // Same six-character cut as the other two cost tab names.
                if (_cost_tab_name3 == null || _cost_tab_name3.Length <= 6)
                    return _cost_tab_name3;
                else
                    return _cost_tab_name3.Substring(0, 6);
            }
            set
            {
                if (_cost_tab_name3 == value) return;
                _cost_tab_name3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(cost_tab_name3));
            }
        }
        /// <summary>
        /// Aggregate labels are returned exactly as stored, with no truncation, unlike the cost tab
        /// names.
        /// </summary>
        public string slip_header_aggregate_name1
        {
            get { return _slip_header_aggregate_name1; }
            set
            {
                // An identical assignment, including null over null, returns here without setting
                // IsChanged.
                if (_slip_header_aggregate_name1 == value) return;
                _slip_header_aggregate_name1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(slip_header_aggregate_name1));
            }

        }

        public string slip_header_aggregate_name2
        {
            get { return _slip_header_aggregate_name2; }
            set
            {
                if (_slip_header_aggregate_name2 == value) return;
                _slip_header_aggregate_name2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(slip_header_aggregate_name2));
            }

        }

        public string slip_header_aggregate_name3
        {
            get { return _slip_header_aggregate_name3; }
            set
            {
                if (_slip_header_aggregate_name3 == value) return;
                _slip_header_aggregate_name3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(slip_header_aggregate_name3));
            }

        }

        public string slip_header_aggregate_name4
        {
            get { return _slip_header_aggregate_name4; }
            set
            {
                if (_slip_header_aggregate_name4 == value) return;
                _slip_header_aggregate_name4 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(slip_header_aggregate_name4));
            }
        }

        /// <summary>
        /// Product aggregate labels use the same notify-and-mark pattern as the slip header labels.
        /// </summary>
        public string product_aggregate_name1
        {
            get { return _product_aggregate_name1; }
            set
            {
                if (_product_aggregate_name1 == value) return;
                _product_aggregate_name1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(product_aggregate_name1));
            }

        }

        public string product_aggregate_name2
        {
            get { return _product_aggregate_name2; }
            set
            {
                if (_product_aggregate_name2 == value) return;
                _product_aggregate_name2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(product_aggregate_name2));
            }

        }

        /// <summary>
        /// Client aggregate labels follow the same pattern; their validators are
        /// ClientAggregateName1Validation through ClientAggregateName5Validation.
        /// </summary>
        public string client_aggregate_name1
        {
            get { return _client_aggregate_name1; }
            set
            {
                if (_client_aggregate_name1 == value) return;
                _client_aggregate_name1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(client_aggregate_name1));
            }

        }

        public string client_aggregate_name2
        {
            get { return _client_aggregate_name2; }
            set
            {
                if (_client_aggregate_name2 == value) return;
                _client_aggregate_name2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(client_aggregate_name2));
            }

        }

        public string client_aggregate_name3
        {
            get { return _client_aggregate_name3; }
            set
            {
                if (_client_aggregate_name3 == value) return;
                _client_aggregate_name3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(client_aggregate_name3));
            }

        }

        public string client_aggregate_name4
        {
            get { return _client_aggregate_name4; }
            set
            {
                if (_client_aggregate_name4 == value) return;
                _client_aggregate_name4 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(client_aggregate_name4));
            }

        }

        public string client_aggregate_name5
        {
            get { return _client_aggregate_name5; }
            set
            {
                if (_client_aggregate_name5 == value) return;
                _client_aggregate_name5 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(client_aggregate_name5));
            }

        }

        /// <summary>
        /// Flag setter: it notifies on change but leaves IsChanged alone.
        /// </summary>
        public byte property_management_flag
        {
            get { return _property_management_flag; }
            set
            {
                if (_property_management_flag == value) return;
                _property_management_flag = value;
                RaisePropertyChanged(nameof(property_management_flag));
            }
        }

        public byte property_client_flag
        {
            get { return _property_client_flag; }
            set
            {
                if (_property_client_flag == value) return;
                _property_client_flag = value;
                RaisePropertyChanged(nameof(property_client_flag));
            }
        }

        /// <summary>
        /// Reads through _cost_flag, so the value bindings see can differ from the one stored.
        /// </summary>
        public byte cost_function_flag
        {
            get { return _cost_flag(); }
            set
            {
                // Compares with the stored field, not the getter. If 1 is already stored but the
                // getter reports 0, assigning 1 changes nothing and raises no notification.
                if (_cost_function_flag == value) return;
                _cost_function_flag = value;
                RaisePropertyChanged(nameof(cost_function_flag));
            }
        }
        /// <summary>
        /// Turns a stored 1 into 0 when Helpers.ControlAuthority.IsStandardPlanOver() returns
        /// false. For example, stored 1 with the check false gives 0, and stored 1 with the check
        /// true gives 1. Any other stored value, such as 0 or 2, is returned unchanged. The check
        /// runs on every read.
        /// </summary>
        private byte _cost_flag()
        {
            if (_cost_function_flag == 1 && !Helpers.ControlAuthority.IsStandardPlanOver())
            {
                return 0;
            }
            return _cost_function_flag;
        }
        public byte price_matrix_flag
        {
            get { return _price_matrix_flag; }
            set
            {
                if (_price_matrix_flag == value) return;
                _price_matrix_flag = value;
                RaisePropertyChanged(nameof(price_matrix_flag));
            }
        }

        /// <summary>
        /// Starts at 1 from its field default; a plain flag setter without IsChanged.
        /// </summary>
        public byte folder_code_flag
        {
            get { return _folder_code_flag; }
            set
            {
                if (_folder_code_flag == value) return;
                _folder_code_flag = value;
                RaisePropertyChanged(nameof(folder_code_flag));
            }
        }

        public byte width_function_flag
        {
            get { return _width_function_flag; }
            set
            {
                if (_width_function_flag == value) return;
                _width_function_flag = value;
                RaisePropertyChanged(nameof(width_function_flag));
            }
        }

        public byte slip_lock_flag
        {
            get { return _slip_lock_flag; }
            set
            {
                if (_slip_lock_flag == value) return;
                _slip_lock_flag = value;
                RaisePropertyChanged(nameof(slip_lock_flag));
            }
        }

        /// <summary>
        /// Also starts at 1 from its field default; notifies only.
        /// </summary>
        public byte department_flag
        {
            get { return _department_flag; }
            set
            {
                if (_department_flag == value) return;
                _department_flag = value;
                RaisePropertyChanged(nameof(department_flag));
            }
        }

        /// <summary>
        /// Public name for _search_limit. It sets IsChanged on change; null fails the required
        /// check, while 0 passes.
        /// </summary>
        public int? search_count_limit
        {
            get { return _search_limit; }
            set
            {
                if (_search_limit == value) return;
                _search_limit = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(search_count_limit));
            }
        }

        /// <summary>
        /// Editable count. It sets IsChanged and is checked for presence and digit length by
        /// SupplierPriceRatesMaxCountValidation.
        /// </summary>
        public int? supplier_price_rates_max_count
        {
            get { return _supplier_price_rates_max_count; }
            set
            {
                if (_supplier_price_rates_max_count == value) return;
                _supplier_price_rates_max_count = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(supplier_price_rates_max_count));
            }
        }

        /// <summary>
        /// Same behaviour as the supplier count, validated by ProductPriceRatesMaxCountValidation.
        /// </summary>
        public int? product_price_rates_max_count
        {
            get { return _product_price_rates_max_count; }
            set
            {
                if (_product_price_rates_max_count == value) return;
                _product_price_rates_max_count = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(product_price_rates_max_count));
            }
        }

        /// <summary>
        /// Toggling this flag changes whether google_calendar_id is required, so both property
        /// events are raised.
        /// </summary>
        public byte google_authentication_flag
        {
            get { return _google_authentication_flag; }
            set
            {
                if (_google_authentication_flag == value) return;
                _google_authentication_flag = value;
                RaisePropertyChanged(nameof(google_authentication_flag));
                //GoogleCalenderIDのバリエーションを動かすためにチェック
                RaisePropertyChanged(nameof(google_calendar_id));
            }
        }

        /// <summary>
        /// Required only while google_authentication_flag is non-zero; it sets IsChanged on change.
        /// </summary>
        public string google_calendar_id
        {
            get { return _google_calendar_id; }
            set
            {
                if (_google_calendar_id == value) return;
                _google_calendar_id = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(google_calendar_id));
            }
        }

        /// <summary>
        /// Editable path. It sets IsChanged but has no case in the indexer and no check in
        /// RegistValid.
        /// </summary>
        public string root_path
        {
            get { return _root_path; }
            set
            {
                if (_root_path == value) return;
                _root_path = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(root_path));
            }
        }

        /// <summary>
        /// Validated through the indexer by OverOrderAlertDaysValidation, which only rejects null.
        /// </summary>
        public int? over_order_alert_days
        {
            get { return _over_order_alert_days; }
            set
            {
                if (_over_order_alert_days == value) return;
                _over_order_alert_days = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(over_order_alert_days));
            }
        }

        /// <summary>
        /// Flag setter without IsChanged, whereas the pattern value below does set it.
        /// </summary>
        public byte legal_welfare_expenses_flag
        {
            get { return _legal_welfare_expenses_flag; }
            set
            {
                if (_legal_welfare_expenses_flag == value)
                    return;
                _legal_welfare_expenses_flag = value;
                RaisePropertyChanged(nameof(legal_welfare_expenses_flag));
            }
        }

        /// <summary>
        /// Integer pattern that sets IsChanged on change; no validator covers it.
        /// </summary>
        public int legal_welfare_expenses_pattern
        {
            get { return _legal_welfare_expenses_pattern; }
            set
            {
                if (_legal_welfare_expenses_pattern == value)
                    return;
                _legal_welfare_expenses_pattern = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(legal_welfare_expenses_pattern));
            }
        }

        /// <summary>
        /// Raises its own PropertyChanged only on a real transition, so edits after the first do
        /// not notify again.
        /// </summary>
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;
                _IsChanged = value;
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Plain flag setter: it notifies on change and does not set IsChanged.
        /// </summary>
        public byte ks_flag
        {
            get { return _ks_flag; }
            set
            {
                if (_ks_flag == value) return;
                _ks_flag = value;
                RaisePropertyChanged(nameof(ks_flag));
            }
        }
        
        /// <summary>
        /// Plain flag setter, like ks_flag.
        /// </summary>
        public byte use_of_old_style_printing_flag
        {
            get { return _use_of_old_style_printing_flag; }
            set
            {
                if (_use_of_old_style_printing_flag == value) return;
                _use_of_old_style_printing_flag = value;
                RaisePropertyChanged(nameof(use_of_old_style_printing_flag));
            }
        }
        #endregion プロパティ

        #region 基本プロパティ

        /// <summary>
        /// Audit values notify without setting IsChanged.
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        /// <summary>
        /// Nullable timestamp. Null and a value compare as unequal, so clearing it raises a
        /// notification.
        /// </summary>
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }
        #endregion 基本プロパティ

        #region "Valid"

        /// <summary>
        /// 登録時Validチェック
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Runs every check in RegistValid and returns true only when none produced a message.
            // The list is rebuilt on each call, so the result reflects the current values.
            return RegistValid().Count == 0;
        }


        /// <summary>
        /// 登録できるかどうかのチェック
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Collects one result per check in a fixed order, so messages come out in the order
            // the fields are listed here; a valid field contributes an empty string.
            List<string> results = new List<string>
            {
                CostTabName1Validation(),
                CostTabName2Validation(),
                CostTabName3Validation(),
                SlipHeaderAggregateName1Validation(),
                SlipHeaderAggregateName2Validation(),
                SlipHeaderAggregateName3Validation(),
                SlipHeaderAggregateName4Validation(),
                ProductAggregateName1Validation(),
                ProductAggregateName2Validation(),
                ClientAggregateName1Validation(),
                ClientAggregateName2Validation(),
                ClientAggregateName3Validation(),
                ClientAggregateName4Validation(),
                ClientAggregateName5Validation(),
                SearchCountLimitValidation(),
                SupplierPriceRatesMaxCountValidation(),
                ProductPriceRatesMaxCountValidation(),
                GoogleCalendarIdValidation(),
            };

            // Drops the empty-string results so only real messages remain. An all-valid record
            // yields an empty list, and IsRegistValid then returns true.
            results.RemoveAll(s => s == string.Empty);

            return results;
        }

        /// <summary>
        /// 原価タブ名称１
        /// 
        /// </summary>
        /// <returns></returns>
        private string CostTabName1Validation()
        {
            //必須チェック
            string col_name = "原価タブ名称1";
            // The required check runs first, so a blank name reports E0001 and never reaches the
            // length rule. Whitespace-only text such as "  " counts as blank.
            if (string.IsNullOrWhiteSpace(cost_tab_name1))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            // Length rule: more than 20 characters gives E0047. The value tested is what the
            // getter returns.
            if (!string.IsNullOrWhiteSpace(cost_tab_name1) && cost_tab_name1.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            // An empty string, not null, signals success, which is what RegistValid's filter
            // removes.
            return string.Empty;
        }


        /// <summary>
        /// 原価タブ名称２
        /// </summary>
        /// <returns></returns>
        private string CostTabName2Validation()
        {
            //必須チェック
            string col_name = "原価タブ名称2";
            // Same two-step check as cost tab name 1: blank gives E0001, then length gives E0047.
            if (string.IsNullOrWhiteSpace(cost_tab_name2))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(cost_tab_name2) && cost_tab_name2.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //CostTabName3
        private string CostTabName3Validation()
        {
            //必須チェック
            string col_name = "原価タブ名称3";
            // Same two-step check, applied to the third cost tab name.
            if (string.IsNullOrWhiteSpace(cost_tab_name3))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(cost_tab_name3) && cost_tab_name3.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //SlipHeaderAggregateName1
        private string SlipHeaderAggregateName1Validation()
        {

            //必須チェック
            string col_name = "伝票ヘッダ集計区分名称1";
            // Slip header labels follow the same order: blank gives E0001, then more than 20
            // characters gives E0047. A label of exactly 20 characters passes.
            if (string.IsNullOrWhiteSpace(slip_header_aggregate_name1))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(slip_header_aggregate_name1) && slip_header_aggregate_name1.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //SlipHeaderAggregateName2
        private string SlipHeaderAggregateName2Validation()
        {

            //必須チェック
            string col_name = "伝票ヘッダ集計区分名称2";
            if (string.IsNullOrWhiteSpace(slip_header_aggregate_name2))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(slip_header_aggregate_name2) && slip_header_aggregate_name2.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //SlipHeaderAggregateName3
        private string SlipHeaderAggregateName3Validation()
        {

            //必須チェック
            string col_name = "伝票ヘッダ集計区分名称3";
            if (string.IsNullOrWhiteSpace(slip_header_aggregate_name3))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(slip_header_aggregate_name3) && slip_header_aggregate_name3.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //SlipHeaderAggregateName4
        private string SlipHeaderAggregateName4Validation()
        {

            //必須チェック
            string col_name = "伝票ヘッダ集計区分名称4";
            if (string.IsNullOrWhiteSpace(slip_header_aggregate_name4))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(slip_header_aggregate_name4) && slip_header_aggregate_name4.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ProductAggregateName1
        private string ProductAggregateName1Validation()
        {

            //必須チェック
            string col_name = "商品マスタ集計区分名称1";
            // Product labels use the same blank-then-length rule with their own column names in
            // the message.
            if (string.IsNullOrWhiteSpace(product_aggregate_name1))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(product_aggregate_name1) && product_aggregate_name1.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ProductAggregateName2
        private string ProductAggregateName2Validation()
        {
            //必須チェック
            string col_name = "商品マスタ集計区分名称2";
            if (string.IsNullOrWhiteSpace(product_aggregate_name2))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(product_aggregate_name2) && product_aggregate_name2.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ClientAggregateName1
        private string ClientAggregateName1Validation()
        {
            //必須チェック
            string col_name = "顧客マスタ集計区分名称1";
            // Client labels use the same blank-then-length rule. Their getters return stored text
            // as is, so the full length is measured.
            if (string.IsNullOrWhiteSpace(client_aggregate_name1))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(client_aggregate_name1) && client_aggregate_name1.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ClientAggregateName2
        private string ClientAggregateName2Validation()
        {
            //必須チェック
            string col_name = "顧客マスタ集計区分名称2";
            if (string.IsNullOrWhiteSpace(client_aggregate_name2))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(client_aggregate_name2) && client_aggregate_name2.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ClientAggregateName3
        private string ClientAggregateName3Validation()
        {
            //必須チェック
            string col_name = "顧客マスタ集計区分名称3";
            if (string.IsNullOrWhiteSpace(client_aggregate_name3))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(client_aggregate_name3) && client_aggregate_name3.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ClientAggregateName4
        private string ClientAggregateName4Validation()
        {
            //必須チェック
            string col_name = "顧客マスタ集計区分名称4";
            if (string.IsNullOrWhiteSpace(client_aggregate_name4))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(client_aggregate_name4) && client_aggregate_name4.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }
        //ClientAggregateName5
        private string ClientAggregateName5Validation()
        {
            //必須チェック
            string col_name = "顧客マスタ集計区分名称5";
            // Last client label, checked like the others.
            if (string.IsNullOrWhiteSpace(client_aggregate_name5))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);

            if (!string.IsNullOrWhiteSpace(client_aggregate_name5) && client_aggregate_name5.Length > 20)
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0047, col_name);
            return string.Empty;
        }

        /// <summary>
        /// 過剰発注警告日数
        /// </summary>
        /// <returns></returns>
        private string OverOrderAlertDaysValidation()
        {
            string col_name = "過剰発注警告日数";

            // ToString on a null int? yields an empty string, so this check fails only when the
            // value is null. A value of 0 prints as "0" and passes.
            if (string.IsNullOrWhiteSpace(over_order_alert_days.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);
            return string.Empty;
        }

        private string SupplierPriceRatesMaxCountValidation()
        {
            string col_name = "取引先最大件数";
            // Null prints as an empty string and gets E0001; any number, including 0 or a
            // negative, passes this step.
            if (string.IsNullOrWhiteSpace(supplier_price_rates_max_count.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);
            // The printed number goes to ChkLength with bounds 1 and 5. For example, 12345 is
            // passed as the five-character text "12345", and -12 as "-12" with its sign. A failing
            // result yields E0045, with the bounds shown as 1桁 and 5桁.
            if (!Helpers.ValidationString.ChkLength(supplier_price_rates_max_count.ToString(), 1, 5))   //長さチェック
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0045, col_name, "1桁", "5桁");
            }
            return string.Empty;
        }
        private string ProductPriceRatesMaxCountValidation()
        {
            string col_name = "商品最大件数";
            if (string.IsNullOrWhiteSpace(product_price_rates_max_count.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);
            // Same presence and length checks as the supplier count, using its own column name.
            if (!Helpers.ValidationString.ChkLength(product_price_rates_max_count.ToString(), 1, 5))   //長さチェック
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0045, col_name, "1桁", "5桁");
            }
            return string.Empty;
        }

        private string GoogleCalendarIdValidation()
        {
            // Any non-zero flag value turns the check on, not just 1.
            if (google_authentication_flag == 0)   //認証フラグが'0'の場合はチェックしない
                return string.Empty;

            string col_name = "GoogleカレンダーID";
            // Uses IsNullOrEmpty, so only a null or empty id returns E0001 here.
            if (string.IsNullOrEmpty(google_calendar_id))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);
            return string.Empty;
        }

        private string SearchCountLimitValidation()
        {
            //検索件数制限
            string col_name = "検索件数制限";
            // As with the other numeric checks, only null fails; there is no range or length rule
            // for this limit.
            if (string.IsNullOrWhiteSpace(search_count_limit.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, col_name);
            return string.Empty;
        }
        #endregion "Valid"
    }
}
