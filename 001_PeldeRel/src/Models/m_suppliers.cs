/*
 * Holds one business partner's master record as a bindable object: contact and address text,
 * billing settings (the c_ members), purchase settings (the s_ members), role and stop flags,
 * rates, and last closing dates. Every property is built the same way: a private backing field, a
 * getter that returns it, and a setter that returns early when the new value equals the stored
 * one, otherwise stores it and calls RaisePropertyChanged from Livet's NotificationObject. No
 * setter reads or writes any other field, so nothing is derived or validated here, and properties
 * can be assigned in any order.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 取引先マスタ
    /// </summary>
    public class m_suppliers : NotificationObject
    {
        /// <summary>
        /// Nullable, so a freshly constructed instance has a null id; assigning null to it then
        /// raises nothing, because lifted == treats two nulls as equal.
        /// </summary>
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                // The early return limits notifications to real changes; without it every
                // assignment, including one that writes back the value already held, would raise
                // PropertyChanged to all listeners.
                if (_id == value) return;
                // The field is stored before the event is raised, so handlers that read id inside
                // PropertyChanged already see the new value.
                _id = value;
                // Livet fills the property name through CallerMemberName, so this reports "id";
                // moving the call into a shared helper method would make it report that helper's
                // name instead.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// String == compares content ordinally, so assigning a different string instance with the
        /// same characters is a no-op; null and "" are different values, so clearing from null to
        /// "" does raise a notification.
        /// </summary>
        private string _address_1;
        /// <summary>
        /// 住所1
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 == value) return;
                _address_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _address_2;
        /// <summary>
        /// 住所2
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 == value) return;
                _address_2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? holds null or 0 through 255; the setter performs no range check, so a value such
        /// as 45 is stored and notified like any other.
        /// </summary>
        private byte? _c_closing_date1;
        /// <summary>
        /// 請求：第1締日
        /// </summary>
        public byte? c_closing_date1
        {
            get { return _c_closing_date1; }
            set
            {
                if (_c_closing_date1 == value) return;
                _c_closing_date1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Independent of the first and third closing-date slots: setting all three raises three
        /// separate notifications, in the order the assignments run.
        /// </summary>
        private byte? _c_closing_date2;
        /// <summary>
        /// 請求：第2締日
        /// </summary>
        public byte? c_closing_date2
        {
            get { return _c_closing_date2; }
            set
            {
                if (_c_closing_date2 == value) return;
                _c_closing_date2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Third of the three billing closing-date slots; same byte? range and null default as the
        /// other two.
        /// </summary>
        private byte? _c_closing_date3;
        /// <summary>
        /// 請求：第3締日
        /// </summary>
        public byte? c_closing_date3
        {
            get { return _c_closing_date3; }
            set
            {
                if (_c_closing_date3 == value) return;
                _c_closing_date3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// int? rather than the byte? used by the closing-date slots, so it accepts values outside
        /// 0 to 255 without a cast.
        /// </summary>
        private int? _c_closing_date_flag;
        public int? c_closing_date_flag
        {
            get { return _c_closing_date_flag; }
            set
            {
                if (_c_closing_date_flag == value) return;
                _c_closing_date_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Whole numbers only as int?, while s_credit_limit is decimal?; copying s_credit_limit
        /// into this property needs an explicit conversion, which truncates any fraction, e.g.
        /// 1500.75m becomes 1500.
        /// </summary>
        private int? _c_credit_limit;
        /// <summary>
        /// 請求：与信限度額
        /// </summary>
        public int? c_credit_limit
        {
            get { return _c_credit_limit; }
            set
            {
                if (_c_credit_limit == value) return;
                _c_credit_limit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? here, whereas the purchase-side s_fractional_processing is short?; a byte? value
        /// converts implicitly to short?, but the reverse direction needs an explicit cast.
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
        /// Note the capital I: CallerMemberName reports "c_Invoice_flag" exactly, so bindings,
        /// reflection and anything matching on the property name must use that casing.
        /// </summary>
        private int? _c_Invoice_flag;
        public int? c_Invoice_flag
        {
            get { return _c_Invoice_flag; }
            set
            {
                if (_c_Invoice_flag == value) return;
                _c_Invoice_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The four category ids are separate properties rather than a collection, so each raises
        /// its own name and code that handles them must address each slot by name.
        /// </summary>
        private int? _c_m_category_name_id1;
        /// <summary>
        /// 請求：商品分類1
        /// </summary>
        public int? c_m_category_name_id1
        {
            get { return _c_m_category_name_id1; }
            set
            {
                if (_c_m_category_name_id1 == value) return;
                _c_m_category_name_id1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Second category slot; null means the slot is unset, and equality with null
        /// short-circuits just as for the other nullable ids.
        /// </summary>
        private int? _c_m_category_name_id2;
        /// <summary>
        /// 請求：商品分類2
        /// </summary>
        public int? c_m_category_name_id2
        {
            get { return _c_m_category_name_id2; }
            set
            {
                if (_c_m_category_name_id2 == value) return;
                _c_m_category_name_id2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Third category slot, same int? semantics as the other three.
        /// </summary>
        private int? _c_m_category_name_id3;
        /// <summary>
        /// 請求：商品分類3
        /// </summary>
        public int? c_m_category_name_id3
        {
            get { return _c_m_category_name_id3; }
            set
            {
                if (_c_m_category_name_id3 == value) return;
                _c_m_category_name_id3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Last of the four category slots; there is no fifth, unlike the five m_client_name_id
        /// slots.
        /// </summary>
        private int? _c_m_category_name_id4;
        /// <summary>
        /// 請求：商品分類4
        /// </summary>
        public int? c_m_category_name_id4
        {
            get { return _c_m_category_name_id4; }
            set
            {
                if (_c_m_category_name_id4 == value) return;
                _c_m_category_name_id4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Billing-side staff id; the purchase side has its own s_m_own_company_staff_id, and the
        /// two are not kept in sync by this class.
        /// </summary>
        private int? _c_m_own_company_staff_id;
        public int? c_m_own_company_staff_id
        {
            get { return _c_m_own_company_staff_id; }
            set
            {
                if (_c_m_own_company_staff_id == value) return;
                _c_m_own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain nullable id with the standard change-only notification.
        /// </summary>
        private int? _c_m_system_name_id;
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

        /// <summary>
        /// Billing memo, one of three memo strings alongside memo and s_memo; each is stored and
        /// notified independently.
        /// </summary>
        private string _c_memo;
        /// <summary>
        /// 請求：備考
        /// </summary>
        public string c_memo
        {
            get { return _c_memo; }
            set
            {
                if (_c_memo == value) return;
                _c_memo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Payment day and month exist as three numbered pairs; slot 1 day is not linked to slot 1
        /// month here, so setting a pair raises two notifications and either may be null while the
        /// other is set.
        /// </summary>
        private byte? _c_payment_day1;
        /// <summary>
        /// 請求：第1支払日
        /// </summary>
        public byte? c_payment_day1
        {
            get { return _c_payment_day1; }
            set
            {
                if (_c_payment_day1 == value) return;
                _c_payment_day1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Second payment-day slot, byte? with the same 0 to 255 range and no validation.
        /// </summary>
        private byte? _c_payment_day2;
        public byte? c_payment_day2
        {
            get { return _c_payment_day2; }
            set
            {
                if (_c_payment_day2 == value) return;
                _c_payment_day2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Third payment-day slot.
        /// </summary>
        private byte? _c_payment_day3;
        public byte? c_payment_day3
        {
            get { return _c_payment_day3; }
            set
            {
                if (_c_payment_day3 == value) return;
                _c_payment_day3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// First payment-month slot, paired by number with c_payment_day1 only by naming.
        /// </summary>
        private byte? _c_payment_month1;
        /// <summary>
        /// 請求：第1月
        /// </summary>
        public byte? c_payment_month1
        {
            get { return _c_payment_month1; }
            set
            {
                if (_c_payment_month1 == value) return;
                _c_payment_month1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Second payment-month slot.
        /// </summary>
        private byte? _c_payment_month2;
        public byte? c_payment_month2
        {
            get { return _c_payment_month2; }
            set
            {
                if (_c_payment_month2 == value) return;
                _c_payment_month2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Third payment-month slot.
        /// </summary>
        private byte? _c_payment_month3;
        public byte? c_payment_month3
        {
            get { return _c_payment_month3; }
            set
            {
                if (_c_payment_month3 == value) return;
                _c_payment_month3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Amount rounding setting as byte?; kept separate from c_fractional_processing and
        /// c_tax_fraction_processing, each with its own notification.
        /// </summary>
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
        /// Decimal equality ignores scale: if 10.0m is stored and 10.00m is assigned, == is true,
        /// the setter returns early and the stored value keeps scale 10.0, so formatting still
        /// shows "10.0".
        /// </summary>
        private decimal? _c_standard_sales_rate;
        /// <summary>
        /// 請求：掛け率(%)
        /// </summary>
        public decimal? c_standard_sales_rate
        {
            get { return _c_standard_sales_rate; }
            set
            {
                if (_c_standard_sales_rate == value) return;
                _c_standard_sales_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? classification; null and 0 are distinct states, since a nullable byte compares
        /// null unequal to 0.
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

        /// <summary>
        /// Tax fraction setting for billing, byte? like its purchase counterpart
        /// s_tax_fraction_processing.
        /// </summary>
        private byte? _c_tax_fraction_processing;
        /// <summary>
        /// 請求：消費税端数処理方法
        /// </summary>
        public byte? c_tax_fraction_processing
        {
            get { return _c_tax_fraction_processing; }
            set
            {
                if (_c_tax_fraction_processing == value) return;
                _c_tax_fraction_processing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? here, while the purchase-side s_taxable_unit is short?.
        /// </summary>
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
        /// Billing unit-price setting, byte?, matching the type of s_unit_price_determination.
        /// </summary>
        private byte? _c_unit_price_determination;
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

        /// <summary>
        /// Non-nullable, so a new instance reads 0 with no notification ever raised, and "unset"
        /// cannot be told apart from an explicit 0.
        /// </summary>
        private byte _customer_flag;
        /// <summary>
        /// 得意先フラグ
        /// </summary>
        public byte customer_flag
        {
            get { return _customer_flag; }
            set
            {
                if (_customer_flag == value) return;
                _customer_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain string with content-based equality; no format check is made.
        /// </summary>
        private string _email;
        /// <summary>
        /// メールアドレス
        /// </summary>
        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value) return;
                _email = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same string semantics as the other contact fields.
        /// </summary>
        private string _emergency_number;
        /// <summary>
        /// 緊急連絡先
        /// </summary>
        public string emergency_number
        {
            get { return _emergency_number; }
            set
            {
                if (_emergency_number == value) return;
                _emergency_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored as entered text, so separators and leading zeros are kept.
        /// </summary>
        private string _fax_number;
        /// <summary>
        /// FAX番号
        /// </summary>
        public string fax_number
        {
            get { return _fax_number; }
            set
            {
                if (_fax_number == value) return;
                _fax_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// bool fields start false; assigning false to a new instance raises nothing.
        /// </summary>
        private bool _is_initial_balance_customer;
        public bool is_initial_balance_customer
        {
            get { return _is_initial_balance_customer; }
            set
            {
                if (_is_initial_balance_customer == value) return;
                _is_initial_balance_customer = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Independent of is_initial_balance_customer: both can be true at once, since nothing here
        /// makes them exclusive.
        /// </summary>
        private bool _is_initial_balance_supplier;
        public bool is_initial_balance_supplier
        {
            get { return _is_initial_balance_supplier; }
            set
            {
                if (_is_initial_balance_supplier == value) return;
                _is_initial_balance_supplier = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain bool, default false, change-only notification.
        /// </summary>
        private bool _is_untightened;
        public bool is_untightened
        {
            get { return _is_untightened; }
            set
            {
                if (_is_untightened == value) return;
                _is_untightened = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// View selection state kept on the model itself, so it travels with the instance and
        /// raises PropertyChanged like the data properties.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// PascalCase name like IsChecked; CallerMemberName reports it as written, so bindings must
        /// match that casing.
        /// </summary>
        private bool _IsRequiredCustomerStandardSalesRate;
        public bool IsRequiredCustomerStandardSalesRate
        {
            get { return _IsRequiredCustomerStandardSalesRate; }
            set
            {
                if (_IsRequiredCustomerStandardSalesRate == value) return;
                _IsRequiredCustomerStandardSalesRate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Purchase-side counterpart of IsRequiredCustomerStandardSalesRate; each holds its own
        /// value and neither setter touches the other.
        /// </summary>
        private bool _IsRequiredSupplierStandardPurchaseRate;
        public bool IsRequiredSupplierStandardPurchaseRate
        {
            get { return _IsRequiredSupplierStandardPurchaseRate; }
            set
            {
                if (_IsRequiredSupplierStandardPurchaseRate == value) return;
                _IsRequiredSupplierStandardPurchaseRate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so assigning the same instant
        /// with a different Kind counts as unchanged and the stored value keeps its old Kind.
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
        /// Same DateTime? comparison rules as last_billing_closing_date; null until assigned.
        /// </summary>
        private DateTime? _last_payment_closing_date;
        /// <summary>
        /// 最終支払締日
        /// </summary>
        public DateTime? last_payment_closing_date
        {
            get { return _last_payment_closing_date; }
            set
            {
                if (_last_payment_closing_date == value) return;
                _last_payment_closing_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable date with the same tick-only equality.
        /// </summary>
        private DateTime? _last_project_slip_invoice_date;
        public DateTime? last_project_slip_invoice_date
        {
            get { return _last_project_slip_invoice_date; }
            set
            {
                if (_last_project_slip_invoice_date == value) return;
                _last_project_slip_invoice_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// First of five separately notified id slots; null marks an empty slot.
        /// </summary>
        private int? _m_client_name_id1;
        public int? m_client_name_id1
        {
            get { return _m_client_name_id1; }
            set
            {
                if (_m_client_name_id1 == value) return;
                _m_client_name_id1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Second id slot.
        /// </summary>
        private int? _m_client_name_id2;
        public int? m_client_name_id2
        {
            get { return _m_client_name_id2; }
            set
            {
                if (_m_client_name_id2 == value) return;
                _m_client_name_id2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Third id slot.
        /// </summary>
        private int? _m_client_name_id3;
        public int? m_client_name_id3
        {
            get { return _m_client_name_id3; }
            set
            {
                if (_m_client_name_id3 == value) return;
                _m_client_name_id3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Fourth id slot.
        /// </summary>
        private int? _m_client_name_id4;
        public int? m_client_name_id4
        {
            get { return _m_client_name_id4; }
            set
            {
                if (_m_client_name_id4 == value) return;
                _m_client_name_id4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Fifth and last id slot.
        /// </summary>
        private int? _m_client_name_id5;
        public int? m_client_name_id5
        {
            get { return _m_client_name_id5; }
            set
            {
                if (_m_client_name_id5 == value) return;
                _m_client_name_id5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Int? value with the standard pattern; its name is used as it stands.
        /// </summary>
        private int? _m_client_name_info;
        public int? m_client_name_info
        {
            get { return _m_client_name_info; }
            set
            {
                if (_m_client_name_info == value) return;
                _m_client_name_info = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Int? value with the standard pattern; the spelling of the name is what bindings must
        /// use.
        /// </summary>
        private int? _m_client_name_lank;
        public int? m_client_name_lank
        {
            get { return _m_client_name_lank; }
            set
            {
                if (_m_client_name_lank == value) return;
                _m_client_name_lank = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable id, null until set.
        /// </summary>
        private int? _m_prefecture_id;
        public int? m_prefecture_id
        {
            get { return _m_prefecture_id; }
            set
            {
                if (_m_prefecture_id == value) return;
                _m_prefecture_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// General memo, separate from c_memo and s_memo.
        /// </summary>
        private string _memo;
        /// <summary>
        /// メモ
        /// </summary>
        public string memo
        {
            get { return _memo; }
            set
            {
                if (_memo == value) return;
                _memo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept as a string, so any hyphen or leading zero entered is preserved exactly.
        /// </summary>
        private string _postal_code;
        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                if (_postal_code == value) return;
                _postal_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Non-nullable byte defaulting to 0, like customer_flag and supplier_flag; the three flags
        /// are set independently.
        /// </summary>
        private byte _prospect_flag;
        /// <summary>
        /// 見込客フラグ
        /// </summary>
        public byte prospect_flag
        {
            get { return _prospect_flag; }
            set
            {
                if (_prospect_flag == value) return;
                _prospect_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// decimal? rate with scale-insensitive equality: changing 5.0m to 5.00m raises no
        /// notification.
        /// </summary>
        private decimal? _purchase_social_insurance_charge_rate;
        /// <summary>
        /// 仕入時社会保険料率
        /// </summary>
        public decimal? purchase_social_insurance_charge_rate
        {
            get { return _purchase_social_insurance_charge_rate; }
            set
            {
                if (_purchase_social_insurance_charge_rate == value) return;
                _purchase_social_insurance_charge_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain string, change-only notification.
        /// </summary>
        private string _representative_name;
        /// <summary>
        /// 代表者
        /// </summary>
        public string representative_name
        {
            get { return _representative_name; }
            set
            {
                if (_representative_name == value) return;
                _representative_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Purchase side has a single closing date, whereas billing has three numbered slots.
        /// </summary>
        private byte? _s_closing_date;
        /// <summary>
        /// 仕入：締日
        /// </summary>
        public byte? s_closing_date
        {
            get { return _s_closing_date; }
            set
            {
                if (_s_closing_date == value) return;
                _s_closing_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// int? flag, the purchase counterpart of c_closing_date_flag.
        /// </summary>
        private int? _s_closing_date_flag;
        public int? s_closing_date_flag
        {
            get { return _s_closing_date_flag; }
            set
            {
                if (_s_closing_date_flag == value) return;
                _s_closing_date_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// decimal? here, so fractional limits such as 1500.75m are kept, unlike the int?
        /// c_credit_limit.
        /// </summary>
        private decimal? _s_credit_limit;
        /// <summary>
        /// 与信限度額
        /// </summary>
        public decimal? s_credit_limit
        {
            get { return _s_credit_limit; }
            set
            {
                if (_s_credit_limit == value) return;
                _s_credit_limit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// short? allows values beyond byte range, e.g. 300, which c_fractional_processing cannot
        /// hold.
        /// </summary>
        private short? _s_fractional_processing;
        /// <summary>
        /// 消費税計算-端数処理
        /// </summary>
        public short? s_fractional_processing
        {
            get { return _s_fractional_processing; }
            set
            {
                if (_s_fractional_processing == value) return;
                _s_fractional_processing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Purchase-side staff id, independent of c_m_own_company_staff_id.
        /// </summary>
        private int? _s_m_own_company_staff_id;
        /// <summary>
        /// 仕入：担当者
        /// </summary>
        public int? s_m_own_company_staff_id
        {
            get { return _s_m_own_company_staff_id; }
            set
            {
                if (_s_m_own_company_staff_id == value) return;
                _s_m_own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Purchase memo, stored independently of memo and c_memo.
        /// </summary>
        private string _s_memo;
        /// <summary>
        /// 仕入：備考
        /// </summary>
        public string s_memo
        {
            get { return _s_memo; }
            set
            {
                if (_s_memo == value) return;
                _s_memo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// One payment day on the purchase side, paired with s_payment_month by name only.
        /// </summary>
        private byte? _s_payment_day;
        /// <summary>
        /// 仕入：支払日
        /// </summary>
        public byte? s_payment_day
        {
            get { return _s_payment_day; }
            set
            {
                if (_s_payment_day == value) return;
                _s_payment_day = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? flag; null and 0 are different states under nullable equality.
        /// </summary>
        private byte? _s_payment_flag;
        /// <summary>
        /// 与信警告フラグ
        /// </summary>
        public byte? s_payment_flag
        {
            get { return _s_payment_flag; }
            set
            {
                if (_s_payment_flag == value) return;
                _s_payment_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Single purchase payment month, byte?, no range check.
        /// </summary>
        private byte? _s_payment_month;
        /// <summary>
        /// 仕入：支払月
        /// </summary>
        public byte? s_payment_month
        {
            get { return _s_payment_month; }
            set
            {
                if (_s_payment_month == value) return;
                _s_payment_month = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? category with the standard change-only setter.
        /// </summary>
        private byte? _s_purchase_category;
        /// <summary>
        /// 仕入：仕入区分
        /// </summary>
        public byte? s_purchase_category
        {
            get { return _s_purchase_category; }
            set
            {
                if (_s_purchase_category == value) return;
                _s_purchase_category = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// short? like s_fractional_processing, while billing's c_rounding_fractional is byte?.
        /// </summary>
        private short? _s_rounding_fractional;
        /// <summary>
        /// 消費税計算-端数丸め
        /// </summary>
        public short? s_rounding_fractional
        {
            get { return _s_rounding_fractional; }
            set
            {
                if (_s_rounding_fractional == value) return;
                _s_rounding_fractional = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// decimal? rate; equal values of different scale, such as 8.0m and 8.00m, compare equal
        /// and suppress notification.
        /// </summary>
        private decimal? _s_standard_purchase_rate;
        /// <summary>
        /// 仕入：原価掛け率(%)
        /// </summary>
        public decimal? s_standard_purchase_rate
        {
            get { return _s_standard_purchase_rate; }
            set
            {
                if (_s_standard_purchase_rate == value) return;
                _s_standard_purchase_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte? on the purchase side, the same type as c_tax_classification.
        /// </summary>
        private byte? _s_tax_classification;
        /// <summary>
        /// 消費税計算-請求単位
        /// </summary>
        public byte? s_tax_classification
        {
            get { return _s_tax_classification; }
            set
            {
                if (_s_tax_classification == value) return;
                _s_tax_classification = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte?, the same type as c_tax_fraction_processing.
        /// </summary>
        private byte? _s_tax_fraction_processing;
        /// <summary>
        /// 消費税計算-税額端数処理
        /// </summary>
        public byte? s_tax_fraction_processing
        {
            get { return _s_tax_fraction_processing; }
            set
            {
                if (_s_tax_fraction_processing == value) return;
                _s_tax_fraction_processing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// short?, so a byte? value from c_taxable_unit assigns implicitly, but copying this into
        /// c_taxable_unit needs a cast.
        /// </summary>
        private short? _s_taxable_unit;
        /// <summary>
        /// 消費税計算-税率端数処理
        /// </summary>
        public short? s_taxable_unit
        {
            get { return _s_taxable_unit; }
            set
            {
                if (_s_taxable_unit == value) return;
                _s_taxable_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// byte?, the same type as c_unit_price_determination.
        /// </summary>
        private byte? _s_unit_price_determination;
        /// <summary>
        /// 単価決定区分
        /// </summary>
        public byte? s_unit_price_determination
        {
            get { return _s_unit_price_determination; }
            set
            {
                if (_s_unit_price_determination == value) return;
                _s_unit_price_determination = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Non-nullable byte defaulting to 0; a new instance reads 0 without any notification.
        /// </summary>
        private byte _stop_flag;
        /// <summary>
        /// 取引停止フラグ
        /// </summary>
        public byte stop_flag
        {
            get { return _stop_flag; }
            set
            {
                if (_stop_flag == value) return;
                _stop_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Code kept as a string, so leading zeros and letters survive; equality is ordinal and
        /// case-sensitive.
        /// </summary>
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

        /// <summary>
        /// Non-nullable byte default 0, set independently of customer_flag and prospect_flag.
        /// </summary>
        private byte _supplier_flag;
        /// <summary>
        /// 仕入先フラグ
        /// </summary>
        public byte supplier_flag
        {
            get { return _supplier_flag; }
            set
            {
                if (_supplier_flag == value) return;
                _supplier_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain string with ordinal, case-sensitive equality.
        /// </summary>
        private string _supplier_kana;
        /// <summary>
        /// 名称（カナ）
        /// </summary>
        public string supplier_kana
        {
            get { return _supplier_kana; }
            set
            {
                if (_supplier_kana == value) return;
                _supplier_kana = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain string; equal content assigned again raises nothing.
        /// </summary>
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

        /// <summary>
        /// Plain string; its name is used as it stands.
        /// </summary>
        private string _supplier_ryaku;
        /// <summary>
        /// 名称（略称）
        /// </summary>
        public string supplier_ryaku
        {
            get { return _supplier_ryaku; }
            set
            {
                if (_supplier_ryaku == value) return;
                _supplier_ryaku = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// int? type value, null until assigned.
        /// </summary>
        private int? _supplier_type;
        /// <summary>
        /// 取引先種別
        /// </summary>
        public int? supplier_type
        {
            get { return _supplier_type; }
            set
            {
                if (_supplier_type == value) return;
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text field; no format check is made.
        /// </summary>
        private string _tell_number;
        /// <summary>
        /// 電話番号
        /// </summary>
        public string tell_number
        {
            get { return _tell_number; }
            set
            {
                if (_tell_number == value) return;
                _tell_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain string; no URL validation is done here.
        /// </summary>
        private string _url_address;
        /// <summary>
        /// URLアドレス
        /// </summary>
        public string url_address
        {
            get { return _url_address; }
            set
            {
                if (_url_address == value) return;
                _url_address = value;
                RaisePropertyChanged();
            }
        }
    }
}
