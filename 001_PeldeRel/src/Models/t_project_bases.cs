/*
 * Holds one project ledger row as a bindable object. Most values sit in a private field behind a
 * property whose setter returns early when the new value equals the current one, and otherwise
 * stores it and raises a change notification through the Livet base class. Setters for the
 * editable project fields also set IsChanged. The record and contract keys, looked-up codes and
 * names, audit columns, the invoice, estimate and sale amounts, and UI state leave it alone, so
 * IsChanged follows edits to the project's own data. Read-only display properties turn amounts,
 * status and lock or print state into list text, and lock_flag drives BackColor. Newtonsoft JSON
 * skips the three UI flags marked JsonIgnore and by default serializes every other public readable
 * property, including the display strings.
 */
namespace PeldeRel.Models
{
    using System;
    using Helpers;
    using Enums;
    using Newtonsoft.Json;

    /// <summary>
    ///    案件台帳
    /// </summary>
    public class t_project_bases : Livet.NotificationObject
    {
        /// <summary>
        /// ID
        /// </summary>
        private int? _id;
        /// <summary>
        /// Record key. Its setter never touches IsChanged, so filling in the key after a load or an
        /// insert does not mark the row as edited. The comparison is the lifted nullable ==, so
        /// null against null counts as equal and returns early, while null against 5 counts as a
        /// change.
        /// </summary>
        public int? id
        {
            get { return this._id; }
            set
            {
                // Every setter in this class opens with this guard. Assigning the value already
                // held raises no PropertyChanged and never sets IsChanged, so bindings that write
                // back an unchanged value leave the row clean.
                if (this._id == value)
                    return;

                this._id = value;
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// 工事伝票ID
        /// </summary>
        private int _m_contract_id;
        /// <summary>
        /// Like id, this link to the contract is stored and notified without setting IsChanged.
        /// </summary>
        public int m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                    return;

                this._m_contract_id = value;
                this.RaisePropertyChanged("m_contract_id");
            }
        }

        /// <summary>
        /// 案件CD
        /// </summary>
        private string _project_code;
        /// <summary>
        /// The first of the edited fields. IsChanged is set before the notification for this
        /// property goes out, so a handler listening for project_code already sees IsChanged as
        /// true.
        /// </summary>
        public string project_code
        {
            get { return this._project_code; }
            set
            {
                if (this._project_code == value)
                    return;

                this._project_code = value;
                // IsChanged is only ever set to true inside this class and nothing here resets it.
                // Once any edited field changes, the flag stays set until code elsewhere assigns
                // false.
                this.IsChanged = true;
                this.RaisePropertyChanged("project_code");
            }
        }

        /// <summary>
        /// 枝番
        /// </summary>
        private string _branch_number;
        /// <summary>
        /// Edited field. It marks IsChanged and then notifies, in the same order as project_code.
        /// </summary>
        public string branch_number
        {
            get { return this._branch_number; }
            set
            {
                if (this._branch_number == value)
                    return;

                this._branch_number = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("branch_number");
            }
        }

        /// <summary>
        /// 管理番号
        /// </summary>
        private string _project_manage_code;
        /// <summary>
        /// Edited field, stored as given, with no format or length check in this setter.
        /// </summary>
        public string project_manage_code
        {
            get { return this._project_manage_code; }
            set
            {
                if (this._project_manage_code == value)
                    return;

                this._project_manage_code = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("project_manage_code");
            }
        }

        /// <summary>
        /// 案件名
        /// </summary>
        private string _project_name;
        /// <summary>
        /// Edited field. Like the other string setters it uses ordinal string ==, so a value that
        /// differs only in letter case counts as a change.
        /// </summary>
        public string project_name
        {
            get { return this._project_name; }
            set
            {
                if (this._project_name == value)
                    return;

                this._project_name = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("project_name");
            }
        }

        /// <summary>
        /// 物件ID
        /// </summary>
        private int? _m_property_id;
        /// <summary>
        /// The property foreign key marks IsChanged, but the property_code and property_name shown
        /// next to it do not. Refreshing the looked-up code and name after a property is picked
        /// therefore leaves the dirty state driven by this id alone.
        /// </summary>
        public int? m_property_id
        {
            get { return this._m_property_id; }
            set
            {
                if (this._m_property_id == value)
                    return;

                this._m_property_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("m_property_id");
            }
        }

        /// <summary>
        /// 物件CD
        /// </summary>
        private string _property_code;
        /// <summary>
        /// A looked-up value shown beside m_property_id. Assigning it only notifies and does not
        /// mark the row as edited.
        /// </summary>
        public string property_code
        {
            get { return this._property_code; }
            set
            {
                if (this._property_code == value)
                    return;

                this._property_code = value;
                this.RaisePropertyChanged("property_code");
            }
        }

        /// <summary>
        /// 物件名
        /// </summary>
        private string _property_name;
        /// <summary>
        /// Display name paired with property_code. It notifies without setting IsChanged.
        /// </summary>
        public string property_name
        {
            get { return this._property_name; }
            set
            {
                if (this._property_name == value)
                    return;

                this._property_name = value;
                this.RaisePropertyChanged("property_name");
            }
        }

        /// <summary>
        /// 引渡日
        /// </summary>
        private DateTime? _delivery_date;
        /// <summary>
        /// DateTime? equality compares the full tick value. The same calendar day with a different
        /// time of day counts as a change and sets IsChanged, while a difference only in
        /// DateTime.Kind does not.
        /// </summary>
        public DateTime? delivery_date
        {
            get { return this._delivery_date; }
            set
            {
                if (this._delivery_date == value)
                    return;

                this._delivery_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("delivery_date");
            }
        }

        /// <summary>
        /// 予定工期（開始日）
        /// </summary>
        private DateTime? _plan_construction_period_from;
        /// <summary>
        /// The start and end of the planned period are independent properties. Each setter stores
        /// whatever it receives without comparing it to the other date.
        /// </summary>
        public DateTime? plan_construction_period_from
        {
            get { return this._plan_construction_period_from; }
            set
            {
                if (this._plan_construction_period_from == value)
                    return;

                this._plan_construction_period_from = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("plan_construction_period_from");
            }
        }

        /// <summary>
        /// 予定工期（終了日）
        /// </summary>
        private DateTime? _plan_construction_period_to;
        /// <summary>
        /// End of the planned period. Like the start date, it sets IsChanged and notifies only
        /// under its own name.
        /// </summary>
        public DateTime? plan_construction_period_to
        {
            get { return this._plan_construction_period_to; }
            set
            {
                if (this._plan_construction_period_to == value)
                    return;

                this._plan_construction_period_to = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("plan_construction_period_to");
            }
        }

        /// <summary>
        /// 発注先ID
        /// </summary>
        private int? _m_supplier_id;
        /// <summary>
        /// The supplier foreign key sets IsChanged, while supplier_code and supplier_name below
        /// only notify, mirroring the property id and its looked-up fields.
        /// </summary>
        public int? m_supplier_id
        {
            get { return this._m_supplier_id; }
            set
            {
                if (this._m_supplier_id == value)
                    return;

                this._m_supplier_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("m_supplier_id");
            }
        }

        /// <summary>
        /// 発注先CD
        /// </summary>
        private string _supplier_code;
        /// <summary>
        /// A looked-up supplier value. It notifies without setting IsChanged.
        /// </summary>
        public string supplier_code
        {
            get { return this._supplier_code; }
            set
            {
                if (this._supplier_code == value)
                    return;

                this._supplier_code = value;
                this.RaisePropertyChanged("supplier_code");
            }
        }

        /// <summary>
        /// 発注先名
        /// </summary>
        private string _supplier_name;
        /// <summary>
        /// Looked-up supplier name. It notifies without setting IsChanged.
        /// </summary>
        public string supplier_name
        {
            get { return this._supplier_name; }
            set
            {
                if (this._supplier_name == value)
                    return;

                this._supplier_name = value;
                this.RaisePropertyChanged("supplier_name");
            }
        }

        /// <summary>
        /// 発注先担当者ID
        /// </summary>
        private int? _m_supplier_staff_id;
        /// <summary>
        /// The supplier staff key is an edited field and marks IsChanged. No name property for this
        /// staff member is held in this class.
        /// </summary>
        public int? m_supplier_staff_id
        {
            get { return this._m_supplier_staff_id; }
            set
            {
                if (this._m_supplier_staff_id == value)
                    return;

                this._m_supplier_staff_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("m_supplier_staff_id");
            }
        }

        /// <summary>
        /// 施主名
        /// </summary>
        private string _owner_name;
        /// <summary>
        /// Free text, stored as given, that marks IsChanged.
        /// </summary>
        public string owner_name
        {
            get { return this._owner_name; }
            set
            {
                if (this._owner_name == value)
                    return;

                this._owner_name = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("owner_name");
            }
        }

        /// <summary>
        /// 納品先ID
        /// </summary>
        private int? _d_target_id;
        /// <summary>
        /// Delivery target key. It is stored and marked as an edit independently of d_target_type
        /// below, and neither setter checks the other.
        /// </summary>
        public int? d_target_id
        {
            get { return this._d_target_id; }
            set
            {
                if (this._d_target_id == value)
                    return;

                this._d_target_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_target_id");
            }
        }

        /// <summary>
        /// 納品先区分
        /// </summary>
        private byte? _d_target_type;
        /// <summary>
        /// Nullable byte with no default, unlike the other byte? fields here that start at 0, so a
        /// new object holds null until this is assigned.
        /// </summary>
        public byte? d_target_type
        {
            get { return this._d_target_type; }
            set
            {
                if (this._d_target_type == value)
                    return;

                this._d_target_type = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_target_type");
            }
        }

        /// <summary>
        /// 郵便番号（納品先）
        /// </summary>
        private string _d_postal_code;
        /// <summary>
        /// Delivery postal code. The setter may store a reformatted value in place of the one it
        /// was given, as described below.
        /// </summary>
        public string d_postal_code
        {
            get { return this._d_postal_code; }
            set
            {
                if (this._d_postal_code == value)
                    return;

                this._d_postal_code = value;
                // The raw value is stored first, then replaced when the validator accepts it, it
                // is exactly seven characters long and it has no hyphen. Because &&
                // short-circuits, Length is read only after IsPostCode has returned true.
                if (ValidationString.IsPostCode(value) && value.Length == 7 && !value.Contains("-"))
                {
                    // A hyphen goes in after the third character. For example, "1234567" becomes
                    // "123" + "-" + "4567" = "123-4567". A value that already has a hyphen, or is
                    // not seven characters long, is kept exactly as given.
                    this._d_postal_code = value.Substring(0, 3) + "-" + value.Substring(3);
                }
                // IsChanged and the notification run whether or not the value was reformatted, so
                // bound views read back the stored, possibly hyphenated text.
                this.IsChanged = true;
                this.RaisePropertyChanged("d_postal_code");
            }
        }

        /// <summary>
        /// 都道府県（納品先）
        /// </summary>
        private int? _d_m_prefecture_id;
        /// <summary>
        /// The prefecture key is stored as a nullable int with no lookup here. Any name for it is
        /// resolved outside this class.
        /// </summary>
        public int? d_m_prefecture_id
        {
            get { return this._d_m_prefecture_id; }
            set
            {
                if (this._d_m_prefecture_id == value)
                    return;

                this._d_m_prefecture_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_m_prefecture_id");
            }
        }
        
        /// <summary>
        /// 納品先住所1
        /// </summary>
        private string _d_address_1;
        /// <summary>
        /// First address line of the delivery target. It marks IsChanged and is not combined with
        /// d_address_2 here.
        /// </summary>
        public string d_address_1
        {
            get { return this._d_address_1; }
            set
            {
                if (this._d_address_1 == value)
                    return;

                this._d_address_1 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_address_1");
            }
        }

        /// <summary>
        /// 納品先住所2
        /// </summary>
        private string _d_address_2;
        /// <summary>
        /// Second address line, stored independently of the first.
        /// </summary>
        public string d_address_2
        {
            get { return this._d_address_2; }
            set
            {
                if (this._d_address_2 == value)
                    return;

                this._d_address_2 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_address_2");
            }
        }

        /// <summary>
        /// フリガナ（納品先）
        /// </summary>
        private string _d_search_address;
        /// <summary>
        /// The reading text for the delivery address is an ordinary edited field. Nothing in this
        /// class derives it from the address lines.
        /// </summary>
        public string d_search_address
        {
            get { return this._d_search_address; }
            set
            {
                if (this._d_search_address == value)
                    return;

                this._d_search_address = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("d_search_address");
            }
        }

        /// <summary>
        /// 部門ID
        /// </summary>
        private int? _m_department_id;
        /// <summary>
        /// The department key marks IsChanged, while department_cd and department_name below only
        /// notify.
        /// </summary>
        public int? m_department_id
        {
            get { return this._m_department_id; }
            set
            {
                if (this._m_department_id == value)
                    return;

                this._m_department_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("m_department_id");
            }
        }

        /// <summary>
        /// 部門CD
        /// </summary>
        private string _department_cd;
        /// <summary>
        /// Looked-up department code. It notifies without setting IsChanged.
        /// </summary>
        public string department_cd
        {
            get { return this._department_cd; }
            set
            {
                if (this._department_cd == value)
                    return;

                this._department_cd = value;
                this.RaisePropertyChanged("department_cd");
            }
        }

        /// <summary>
        /// 部門
        /// </summary>
        private string _department_name;
        /// <summary>
        /// Looked-up department name. It notifies without setting IsChanged.
        /// </summary>
        public string department_name
        {
            get { return this._department_name; }
            set
            {
                if (this._department_name == value)
                    return;

                this._department_name = value;
                this.RaisePropertyChanged("department_name");
            }
        }

        /// <summary>
        /// 自社担当者ID
        /// </summary>
        private int? _m_own_company_staff_id;
        /// <summary>
        /// The own-company staff key marks IsChanged. The matching code and name below do not.
        /// </summary>
        public int? m_own_company_staff_id
        {
            get { return this._m_own_company_staff_id; }
            set
            {
                if (this._m_own_company_staff_id == value)
                    return;

                this._m_own_company_staff_id = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("m_own_company_staff_id");
            }
        }

        /// <summary>
        /// 自社担当者CD
        /// </summary>
        private string _own_staff_cd;
        /// <summary>
        /// Looked-up staff code. It notifies without setting IsChanged.
        /// </summary>
        public string own_staff_cd
        {
            get { return this._own_staff_cd; }
            set
            {
                if (this._own_staff_cd == value)
                    return;

                this._own_staff_cd = value;
                this.RaisePropertyChanged("own_staff_cd");
            }
        }

        /// <summary>
        /// 担当者名
        /// </summary>
        private string _own_staff_name;
        /// <summary>
        /// Looked-up staff name. It notifies without setting IsChanged.
        /// </summary>
        public string own_staff_name
        {
            get { return this._own_staff_name; }
            set
            {
                if (this._own_staff_name == value)
                    return;

                this._own_staff_name = value;
                this.RaisePropertyChanged("own_staff_name");
            }
        }

        /// <summary>
        /// 見積有効期限
        /// </summary>
        private DateTime? _expiration_date;
        /// <summary>
        /// Besides its own setter, this property is re-notified whenever status changes, so
        /// bindings on it are re-read after a status switch even when the date itself is unchanged.
        /// </summary>
        public DateTime? expiration_date
        {
            get { return this._expiration_date; }
            set
            {
                if (this._expiration_date == value)
                    return;

                this._expiration_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("expiration_date");
            }
        }

        /// <summary>
        /// 請求予定日
        /// </summary>
        private DateTime? _billing_expected_date;
        /// <summary>
        /// Also re-notified by the status setter. Its stored value never changes as a result of a
        /// status change.
        /// </summary>
        public DateTime? billing_expected_date
        {
            get { return this._billing_expected_date; }
            set
            {
                if (this._billing_expected_date == value)
                    return;

                this._billing_expected_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("billing_expected_date");
            }
        }

        /// <summary>
        /// 課税区分 0:外税 1：内税 2：非課税 3：免税
        /// </summary>
        private byte? _tax_classification = 0;
        /// <summary>
        /// Starts at 0 rather than null, so a new object already carries a classification. The
        /// setter accepts any byte or null and does no range check against the values listed in its
        /// comment.
        /// </summary>
        public byte? tax_classification
        {
            get { return this._tax_classification; }
            set
            {
                if (this._tax_classification == value)
                    return;

                this._tax_classification = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("tax_classification");
            }
        }

        /// <summary>
        /// 税端数処理 0:切捨て 1：四捨五入 2：切上げ
        /// </summary>
        private byte? _tax_fraction_processing = 0;
        /// <summary>
        /// Defaults to 0 like tax_classification. Nothing in this class applies the rounding rule;
        /// it is only stored and notified.
        /// </summary>
        public byte? tax_fraction_processing
        {
            get { return this._tax_fraction_processing; }
            set
            {
                if (this._tax_fraction_processing == value)
                    return;

                this._tax_fraction_processing = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("tax_fraction_processing");
            }
        }

        /// <summary>
        /// 集計区分１
        /// </summary>
        private int? _aggregate_type_1 = 0;
        /// <summary>
        /// Defaults to 0, while the matching name stays null until assigned. A new object can
        /// therefore show type 0 with no name.
        /// </summary>
        public int? aggregate_type_1
        {
            get { return this._aggregate_type_1; }
            set
            {
                if (this._aggregate_type_1 == value)
                    return;

                this._aggregate_type_1 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("aggregate_type_1");
            }
        }

        /// <summary>
        /// 集計区分名１
        /// </summary>
        private string _aggregate_type_name_1;
        /// <summary>
        /// Name paired with aggregate_type_1. It notifies without setting IsChanged, so refreshing
        /// the name after a lookup does not mark the row as edited.
        /// </summary>
        public string aggregate_type_name_1
        {
            get { return this._aggregate_type_name_1; }
            set
            {
                if (this._aggregate_type_name_1 == value)
                    return;

                this._aggregate_type_name_1 = value;
                this.RaisePropertyChanged("aggregate_type_name_1");
            }
        }

        /// <summary>
        /// 集計区分２
        /// </summary>
        private int? _aggregate_type_2 = 0;
        /// <summary>
        /// Second aggregate type. It starts at 0 and marks IsChanged like the first.
        /// </summary>
        public int? aggregate_type_2
        {
            get { return this._aggregate_type_2; }
            set
            {
                if (this._aggregate_type_2 == value)
                    return;

                this._aggregate_type_2 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("aggregate_type_2");
            }
        }

        /// <summary>
        /// 集計区分名２
        /// </summary>
        private string _aggregate_type_name_2;
        /// <summary>
        /// Looked-up name for the second type. It notifies only.
        /// </summary>
        public string aggregate_type_name_2
        {
            get { return this._aggregate_type_name_2; }
            set
            {
                if (this._aggregate_type_name_2 == value)
                    return;

                this._aggregate_type_name_2 = value;
                this.RaisePropertyChanged("aggregate_type_name_2");
            }
        }

        /// <summary>
        /// 集計区分３
        /// </summary>
        private int? _aggregate_type_3 = 0;
        /// <summary>
        /// Third aggregate type. It starts at 0 and marks IsChanged.
        /// </summary>
        public int? aggregate_type_3
        {
            get { return this._aggregate_type_3; }
            set
            {
                if (this._aggregate_type_3 == value)
                    return;

                this._aggregate_type_3 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("aggregate_type_3");
            }
        }

        /// <summary>
        /// 集計区分名３
        /// </summary>
        private string _aggregate_type_name_3;
        /// <summary>
        /// Looked-up name for the third type. It notifies only.
        /// </summary>
        public string aggregate_type_name_3
        {
            get { return this._aggregate_type_name_3; }
            set
            {
                if (this._aggregate_type_name_3 == value)
                    return;

                this._aggregate_type_name_3 = value;
                this.RaisePropertyChanged("aggregate_type_name_3");
            }
        }

        /// <summary>
        /// 集計区分４
        /// </summary>
        private int? _aggregate_type_4 = 0;
        /// <summary>
        /// Fourth aggregate type. It starts at 0 and marks IsChanged.
        /// </summary>
        public int? aggregate_type_4
        {
            get { return this._aggregate_type_4; }
            set
            {
                if (this._aggregate_type_4 == value)
                    return;

                this._aggregate_type_4 = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("aggregate_type_4");
            }
        }

        /// <summary>
        /// 集計区分名４
        /// </summary>
        private string _aggregate_type_name_4;
        /// <summary>
        /// Looked-up name for the fourth type. It notifies only.
        /// </summary>
        public string aggregate_type_name_4
        {
            get { return this._aggregate_type_name_4; }
            set
            {
                if (this._aggregate_type_name_4 == value)
                    return;

                this._aggregate_type_name_4 = value;
                this.RaisePropertyChanged("aggregate_type_name_4");
            }
        }

        /// <summary>
        /// 摘要備考
        /// </summary>
        private string _memo;
        /// <summary>
        /// Free text that marks IsChanged. There is no length limit in the setter.
        /// </summary>
        public string memo
        {
            get { return this._memo; }
            set
            {
                if (this._memo == value)
                    return;

                this._memo = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("memo");
            }
        }

        /// <summary>
        /// 表題
        /// </summary>
        private string _summary;
        /// <summary>
        /// Free text that marks IsChanged.
        /// </summary>
        public string summary
        {
            get { return this._summary; }
            set
            {
                if (this._summary == value)
                    return;

                this._summary = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("summary");
            }
        }

        /// <summary>
        /// 失注理由
        /// </summary>
        private string _failure_cause;
        /// <summary>
        /// Free text that marks IsChanged. Nothing here ties it to failure_date or to status.
        /// </summary>
        public string failure_cause
        {
            get { return this._failure_cause; }
            set
            {
                if (this._failure_cause == value)
                    return;

                this._failure_cause = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("failure_cause");
            }
        }

        /// <summary>
        /// 着手金
        /// </summary>
        private int? _advance_payment;
        /// <summary>
        /// Held as a nullable int, so only whole amounts fit, unlike the decimal totals below.
        /// </summary>
        public int? advance_payment
        {
            get { return this._advance_payment; }
            set
            {
                if (this._advance_payment == value)
                    return;

                this._advance_payment = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("advance_payment");
            }
        }

        /// <summary>
        /// 仮売上額
        /// </summary>
        private int? _temporary_sales_money;
        /// <summary>
        /// Nullable int like advance_payment. It is set independently of temporary_sales_date.
        /// </summary>
        public int? temporary_sales_money
        {
            get { return this._temporary_sales_money; }
            set
            {
                if (this._temporary_sales_money == value)
                    return;

                this._temporary_sales_money = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("temporary_sales_money");
            }
        }

        /// <summary>
        /// 総合計
        /// </summary>
        private decimal _total_amount;
        /// <summary>
        /// Non-nullable decimal that starts at 0. Decimal == compares numeric value, so 100 and
        /// 100.00 count as equal and return early.
        /// </summary>
        public decimal total_amount
        {
            get { return this._total_amount; }
            set
            {
                if (this._total_amount == value)
                    return;

                this._total_amount = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("total_amount");
            }
        }

        /// <summary>
        /// 総消費税額
        /// </summary>
        private decimal _tax_amount;
        /// <summary>
        /// Stored independently. Nothing in this class computes the tax from total_amount or keeps
        /// the three totals consistent with one another.
        /// </summary>
        public decimal tax_amount
        {
            get { return this._tax_amount; }
            set
            {
                if (this._tax_amount == value)
                    return;

                this._tax_amount = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("tax_amount");
            }
        }

        // 表示用の計としては、税込の計を使ってください。

        /// <summary>
        /// 総合計(税込)
        /// </summary>
        private decimal _total_amount_tax_included;
        /// <summary>
        /// Set from outside like the other totals. It is not derived here from total_amount plus
        /// tax_amount.
        /// </summary>
        public decimal total_amount_tax_included
        {
            get { return this._total_amount_tax_included; }
            set
            {
                if (this._total_amount_tax_included == value)
                    return;

                this._total_amount_tax_included = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("total_amount_tax_included");
            }
        }

        /// <summary>
        /// 請求金額(税込)
        /// </summary>
        private decimal? _invoice_total_amount_tax_included;
        /// <summary>
        /// Nullable, so "no invoice amount" is kept apart from zero. The setter does not set
        /// IsChanged.
        /// </summary>
        public decimal? invoice_total_amount_tax_included
        {
            get { return this._invoice_total_amount_tax_included; }
            set
            {
                if (this._invoice_total_amount_tax_included == value)
                    return;

                this._invoice_total_amount_tax_included = value;
                // Only the base name is raised. The _disp property below gets no notification of
                // its own when this value changes.
                this.RaisePropertyChanged("invoice_total_amount_tax_included");
            }
        }

        /// <summary>
        /// 請求金額(税込)表示用
        /// </summary>
        public string invoice_total_amount_tax_included_disp
        {
            // Computed on every read from the backing field. It has no setter, so JSON
            // deserialization cannot assign it.
            get
            {
                // Null shows as "-", while an actual zero is formatted as "0".
                if (!this._invoice_total_amount_tax_included.HasValue)
                {
                    return "-";
                }

                // Formats with group separators and no decimal places, using the current culture.
                // For example, 1234567 gives "1,234,567" with comma grouping, and a fractional
                // value is rounded to a whole number.
                return string.Format("{0:#,0}", this._invoice_total_amount_tax_included);
            }
        }

        /// <summary>
        /// 見積金額(税込)
        /// </summary>
        private decimal? _estimate_total_amount_tax_included;
        /// <summary>
        /// Estimated amount. The operands of the guard are swapped compared with the other setters,
        /// but the check is the same lifted equality. The setter does not set IsChanged.
        /// </summary>
        public decimal? estimate_total_amount_tax_included
        {
            get { return this._estimate_total_amount_tax_included; }
            set
            {
                if (value == this._estimate_total_amount_tax_included)
                    return;

                this._estimate_total_amount_tax_included = value;
                // Raises only this name, so estimate_total_amount_tax_included_disp is not
                // notified here.
                this.RaisePropertyChanged("estimate_total_amount_tax_included");
            }
        }

        /// <summary>
        /// 見積金額(税込)表示用
        /// </summary>
        public string estimate_total_amount_tax_included_disp
        {
            // Same rule as the invoice display: null shows "-" and any value, zero included, is
            // formatted with grouping and no decimals.
            get
            {
                if (!this._estimate_total_amount_tax_included.HasValue)
                {
                    return "-";
                }

                return string.Format("{0:#,0}", this._estimate_total_amount_tax_included);
            }
        }
        
        /// <summary>
        /// 販売金額(税込)
        /// </summary>
        private decimal? _sale_total_amount_tax_included;
        /// <summary>
        /// Sale amount, nullable. It is stored and notified without setting IsChanged.
        /// </summary>
        public decimal? sale_total_amount_tax_included
        {
            get { return this._sale_total_amount_tax_included; }
            set
            {
                if (value == this._sale_total_amount_tax_included)
                    return;

                this._sale_total_amount_tax_included = value;
                // Raises only this name, not sale_total_amount_tax_included_disp.
                this.RaisePropertyChanged("sale_total_amount_tax_included");
            }
        }

        /// <summary>
        /// 販売金額(税込)表示用
        /// </summary>
        public string sale_total_amount_tax_included_disp
        {
            // Null shows "-", otherwise the value is formatted with grouping and no decimals, e.g.
            // 98000 gives "98,000" with comma grouping.
            get
            {
                if (!this._sale_total_amount_tax_included.HasValue)
                {
                    return "-";
                }

                return string.Format("{0:#,0}", this._sale_total_amount_tax_included);
            }
        }

        /// <summary>
        /// 代金収納額表示用
        /// </summary>
        public string payment_total_amount_disp
        {
            // Reads _total_allocations_amount, which is non-nullable. Here "-" stands for exactly
            // zero rather than null, and a negative amount is still formatted, with its sign.
            get
            {
                if (_total_allocations_amount == 0)
                {
                    return "-";
                }

                // Same format as the other display amounts. The total_allocations_amount setter
                // raises no notification for this property.
                return string.Format("{0:#,0}", this._total_allocations_amount);
            }
        }

        /// <summary>
        /// 総充当額
        /// </summary>
        private decimal _total_allocations_amount;
        /// <summary>
        /// Unlike the invoice, estimate and sale amounts, this allocation total marks IsChanged.
        /// </summary>
        public decimal total_allocations_amount
        {
            get { return this._total_allocations_amount; }
            set
            {
                if (this._total_allocations_amount == value)
                    return;

                this._total_allocations_amount = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("total_allocations_amount");
            }
        }

        /// <summary>
        /// 充当残額
        /// </summary>
        private decimal _allocation_remains;
        /// <summary>
        /// Stored independently. It is not computed here from total_allocations_amount or from any
        /// of the totals.
        /// </summary>
        public decimal allocation_remains
        {
            get { return this._allocation_remains; }
            set
            {
                if (this._allocation_remains == value)
                    return;

                this._allocation_remains = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("allocation_remains");
            }
        }

        /// <summary>
        /// 印刷設定
        /// </summary>
        private byte? _print_setting = 0;
        /// <summary>
        /// Defaults to 0. The setter stores any byte or null and marks IsChanged.
        /// </summary>
        public byte? print_setting
        {
            get { return this._print_setting; }
            set
            {
                if (this._print_setting == value)
                    return;

                this._print_setting = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("print_setting");
            }
        }

        /// <summary>
        /// 確定日
        /// </summary>
        private DateTime? _confirmed_date;
        /// <summary>
        /// Stored as given. Nothing in this class sets it from status.
        /// </summary>
        public DateTime? confirmed_date
        {
            get { return this._confirmed_date; }
            set
            {
                if (this._confirmed_date == value)
                    return;

                this._confirmed_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("confirmed_date");
            }
        }

        /// <summary>
        /// ステータス
        /// </summary>
        private byte? _status = 0;
        /// <summary>
        /// Defaults to 0. A status change marks IsChanged and then re-notifies a fixed set of date
        /// properties, as listed below.
        /// </summary>
        public byte? status
        {
            get { return this._status; }
            set
            {
                if (this._status == value)
                    return;

                this._status = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("status");
                // Raises change notifications for eight date properties whose values this setter
                // leaves untouched, so views bound to them re-read them after a status switch.
                // disp_status and status_date are not in this list.
                this.RaisePropertyChanged("billing_expected_date");
                this.RaisePropertyChanged("sales_date");
                this.RaisePropertyChanged("expiration_date");
                this.RaisePropertyChanged("quote_date");
                this.RaisePropertyChanged("quotation_discard_date");
                this.RaisePropertyChanged("order_date");
                this.RaisePropertyChanged("failure_date");
                this.RaisePropertyChanged("temporary_sales_date");
            }
        }

        /// <summary>
        /// ステータス表示用
        /// </summary>
        public string disp_status
        {
            // Computed on every read from status and lock_flag. Nothing raises a notification for
            // this name, so changing status or lock_flag does not by itself tell bindings to
            // re-read it.
            get
            {
                //ステータスが待機中なら空にする
                if (this.status == (int)ProjectSlipEnum.Status.Waitting)
                {
                    // The status is compared as a byte? with the enum cast to int. A null status
                    // never equals Waitting and falls through to the converter.
                    return string.Empty;
                }

                //文字変換
                EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof (ProjectSlipEnum.Status));
                // A new converter is built on every read, and it runs even when the lock check
                // below then replaces its text.
                string statusStr = converter.ConvertToString(this.status);

                //案件のロックフラグがオンかつ案件ステータスが売上なら
                if (this.lock_flag == 1 && this.status == (int)ProjectSlipEnum.Status.Ceeds)
                {
                    // A locked project whose status is Ceeds shows fixed text in place of the
                    // converter's name. The check uses the literal 1 rather than
                    // ProjectSlipEnum.LockFlag.Yes, which lock_flag and invoice_print_disp use.
                    return "請求済";
                }

                // Any status other than Waitting, including a locked one that is not Ceeds, shows
                // the converter's name for the status.
                return statusStr;
            }
        }

        /// <summary>
        /// ステータス変更日
        /// </summary>
        private DateTime? _status_date;
        /// <summary>
        /// A separate field. The status setter neither fills it nor re-notifies it.
        /// </summary>
        public DateTime? status_date
        {
            get { return this._status_date; }
            set
            {
                if (this._status_date == value)
                    return;

                this._status_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("status_date");
            }
        }

        /// <summary>
        /// 見積日
        /// </summary>
        private DateTime? _quote_date;
        /// <summary>
        /// Re-notified by the status setter as well as by its own setter.
        /// </summary>
        public DateTime? quote_date
        {
            get { return this._quote_date; }
            set
            {
                if (this._quote_date == value)
                    return;

                this._quote_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("quote_date");
            }
        }

        /// <summary>
        /// 見積破棄日
        /// </summary>
        private DateTime? _quotation_discard_date;
        /// <summary>
        /// Re-notified on status changes. It marks IsChanged when assigned.
        /// </summary>
        public DateTime? quotation_discard_date
        {
            get { return this._quotation_discard_date; }
            set
            {
                if (this._quotation_discard_date == value)
                    return;

                this._quotation_discard_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("quotation_discard_date");
            }
        }

        /// <summary>
        /// 受注日
        /// </summary>
        private DateTime? _order_date;
        /// <summary>
        /// Re-notified on status changes. It marks IsChanged when assigned.
        /// </summary>
        public DateTime? order_date
        {
            get { return this._order_date; }
            set
            {
                if (this._order_date == value)
                    return;

                this._order_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("order_date");
            }
        }

        /// <summary>
        /// 失注日
        /// </summary>
        private DateTime? _failure_date;
        /// <summary>
        /// Re-notified on status changes. Its setter does not look at failure_cause.
        /// </summary>
        public DateTime? failure_date
        {
            get { return this._failure_date; }
            set
            {
                if (this._failure_date == value)
                    return;

                this._failure_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("failure_date");
            }
        }
        
        /// <summary>
        /// 仮売上日
        /// </summary>
        private DateTime? _temporary_sales_date;
        /// <summary>
        /// Re-notified on status changes. It is independent of temporary_sales_money.
        /// </summary>
        public DateTime? temporary_sales_date
        {
            get { return this._temporary_sales_date; }
            set
            {
                if (this._temporary_sales_date == value)
                    return;

                this._temporary_sales_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("temporary_sales_date");
            }
        }

        /// <summary>
        /// 売上日
        /// </summary>
        private DateTime? _sales_date;
        /// <summary>
        /// Re-notified on status changes. It marks IsChanged when assigned.
        /// </summary>
        public DateTime? sales_date
        {
            get { return this._sales_date; }
            set
            {
                if (this._sales_date == value)
                    return;

                this._sales_date = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("sales_date");
            }
        }

        /// <summary>
        /// 登録者
        /// </summary>
        private int? _created_user;
        /// <summary>
        /// The audit columns from here to deleted_at notify but never set IsChanged, so stamping
        /// them after a save does not mark the row as edited again.
        /// </summary>
        public int? created_user
        {
            get { return this._created_user; }
            set
            {
                if (this._created_user == value)
                    return;

                this._created_user = value;
                this.RaisePropertyChanged("created_user");
            }
        }

        /// <summary>
        /// 登録日時
        /// </summary>
        private DateTime? _created_at;
        /// <summary>
        /// Audit timestamp. It notifies without setting IsChanged.
        /// </summary>
        public DateTime? created_at
        {
            get { return this._created_at; }
            set
            {
                if (this._created_at == value)
                    return;

                this._created_at = value;
                this.RaisePropertyChanged("created_at");
            }
        }

        /// <summary>
        /// 更新者
        /// </summary>
        private int? _updated_user;
        /// <summary>
        /// Audit user key. It notifies without setting IsChanged.
        /// </summary>
        public int? updated_user
        {
            get { return this._updated_user; }
            set
            {
                if (this._updated_user == value)
                    return;

                this._updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }

        /// <summary>
        /// 更新日時
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// Audit timestamp. It notifies without setting IsChanged.
        /// </summary>
        public DateTime? updated_at
        {
            get { return this._updated_at; }
            set
            {
                if (this._updated_at == value)
                    return;

                this._updated_at = value;
                this.RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// 削除日時
        /// </summary>
        private DateTime? _deleted_at;
        /// <summary>
        /// Stored like the other audit columns. Nothing in this class reads it to hide or lock the
        /// row.
        /// </summary>
        public DateTime? deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }

        /// <summary>
        /// チェックボックス
        /// </summary>
        private bool _IsChecked = false;
        /// <summary>
        /// List selection state. JsonIgnore keeps it out of Newtonsoft serialization in both
        /// directions, and it does not set IsChanged.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get { return this._IsChecked; }
            set
            {
                if (this._IsChecked == value)
                    return;

                this._IsChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 見積書リンク
        /// </summary>
        public string OpenDetail { set; get; } = "開く";

        /// <summary>
        /// チェックボックス表示状態
        /// </summary>
        private bool _IsCheckVisible = true;
        /// <summary>
        /// Starts true, so a new row's checkbox is visible until this is set false. It is excluded
        /// from JSON like IsChecked.
        /// </summary>
        [JsonIgnore]
        public bool IsCheckVisible
        {
            get { return this._IsCheckVisible; }
            set
            {
                if (this._IsCheckVisible == value)
                    return;

                this._IsCheckVisible = value;
                this.RaisePropertyChanged("IsCheckVisible");
            }
        }

        /// <summary>
        /// 変更フラグ
        /// </summary>
        private bool _IsChanged;
        /// <summary>
        /// Excluded from JSON, so a deserialized object starts with false. Deserialization assigns
        /// through the setters, so every edited field that receives a value different from its
        /// default sets this flag again during the load.
        /// </summary>
        [JsonIgnore]
        public bool IsChanged
        {
            get { return this._IsChanged; }
            set
            {
                if (this._IsChanged == value)
                    return;

                this._IsChanged = value;
                this.RaisePropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// 案件ロックフラグ
        /// </summary>
        private int _lock_flag = 0;
        /// <summary>
        /// The lock flag. Its setter does not set IsChanged.
        /// </summary>
        public int lock_flag
        {
            get { return this._lock_flag; }
            set
            {
                if (this._lock_flag == value)
                    return;

                //ロックしていた場合は背景色を変える
                this._lock_flag = value;
                // Only the exact value LockFlag.Yes gives the locked color. Any other number, not
                // just 0, resets it to transparent.
                if (this._lock_flag == (int)ProjectSlipEnum.LockFlag.Yes)
                {
                    // Going through the BackColor property, not its field, raises BackColor's own
                    // notification before lock_flag's.
                    this.BackColor = "#A6A6A6";
                }
                else
                {
                    // The same string as the BackColor field's initializer, so unlocking gives the
                    // same color a row has before lock_flag is first assigned.
                    this.BackColor = "transparent";
                }
                // Raised after BackColor has already changed. disp_status and invoice_print_disp,
                // which both read lock_flag, are not notified here.
                this.RaisePropertyChanged("lock_flag");
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        private string _backColor = "transparent";
        /// <summary>
        /// Held as a color string, either the literal assigned by lock_flag or whatever else is set
        /// directly. There is no validation.
        /// </summary>
        public string BackColor
        {
            get { return this._backColor; }
            set
            {
                if (this._backColor == value)
                    return;

                this._backColor = value;
                this.RaisePropertyChanged("BackColor");
            }
        }

        /// <summary>
        /// 電子ファイルリンク
        /// </summary>
        public string OpenElectronic { set; get; } = "開く";

        /// <summary>
        /// 請求書最終印刷時間
        /// </summary>
        private DateTime? _print_time;
        /// <summary>
        /// The setter only stores the value. It raises no notification and does not set IsChanged,
        /// so invoice_print_disp is not refreshed when this changes.
        /// </summary>
        public DateTime? print_time
        {
            get { return this._print_time; }
            set
            {
                if (this._print_time == value)
                    return;

                this._print_time = value;
            }
        }

        /// <summary>
        /// 請求書の変更に保存する項目が更新された時刻
        /// </summary>
        private DateTime? _invoice_updated_at;
        /// <summary>
        /// Like print_time, this setter stores silently, with no notification and no dirty flag.
        /// </summary>
        public DateTime? invoice_updated_at
        {
            get { return this._invoice_updated_at; }
            set
            {
                if (this._invoice_updated_at == value)
                    return;

                this._invoice_updated_at = value;
            }
        }

        /// <summary>
        /// 印刷済表示用
        /// </summary>
        public string invoice_print_disp
        {
            // Decides the print mark in order: lock first, then missing timestamps, then a
            // comparison of the two times. It is recomputed on every read.
            get
            {
                if (this.lock_flag == (int)ProjectSlipEnum.LockFlag.Yes)
                {
                    // A locked project always shows the done mark, whatever the timestamps say.
                    return "〇";
                }

                if (!this._invoice_updated_at.HasValue)
                {
                    // With no invoice update time the mark is blank, even if a print time exists.
                    return "";
                }

                if (!this._print_time.HasValue)
                {
                    // Never printed shows blank, the same as having no update time.
                    return "";
                }

                // Strictly later only: an update stamped after the last print, e.g. 10:05 against
                // 10:00, shows the partial mark, meaning the printed copy is older than the data.
                if (this._invoice_updated_at > this._print_time)
                {
                    return "△";
                }
                else
                {
                    // Equal times, or a print after the last update, count as printed and current.
                    return "〇";
                }
            }
        }
    }
}
