using Livet;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// Import payload carrying supplier rows and supplier staff rows as two separate lists. Staff
    /// rows name their supplier through supplier_cd, not by position in the list.
    /// </summary>
    public class m_suppliers_imports
    {
        public List<m_suppliers_import> suppliers { get; set; }
        public List<m_supplier_staffs_import> supplier_staffs { get; set; }
    }

    /// <summary>
    /// One supplier row for import. mode selects registration (1), update (2) or deletion (3). Flag
    /// fields are non-nullable bytes, so an omitted flag becomes 0.
    /// </summary>
    public class m_suppliers_import
    {
        /// <summary>
        /// 処理モード  1:登録、2：更新、3：削除
        /// </summary>
        public int mode { get; set; }
        /// <summary>
        /// 仕入先コード
        /// </summary>
        public string supplier_cd { get; set; }
        /// <summary>
        /// 名称（漢字）
        /// </summary>
        public string supplier_name { get; set; }
        /// <summary>
        /// 名称（カナ）
        /// </summary>
        public string supplier_kana { get; set; }
        /// <summary>
        /// 名称（略称）
        /// </summary>
        public string supplier_ryaku { get; set; }
        /// <summary>
        /// 得意先フラグ
        /// </summary>
        public byte customer_flag { get; set; }
        /// <summary>
        /// 仕入先フラグ
        /// </summary>
        public byte supplier_flag { get; set; }
        /// <summary>
        /// 仕入先区分
        /// </summary>
        public Byte? supplier_type { get; set; }
        /// <summary>
        /// 見込客フラグ
        /// </summary>
        public byte prospect_flag { get; set; }
        /// <summary>
        /// 取引停止フラグ
        /// </summary>
        public byte stop_flag { get; set; }

        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code { get; set; }
        /// <summary>
        /// 都道府県
        /// </summary>
        public string m_prefecture { get; set; }
        /// <summary>
        /// 住所（市区町村郡）
        /// </summary>
        public string address_1 { get; set; }
        /// <summary>
        /// 住所（番地以降）
        /// </summary>
        public string address_2 { get; set; }
        /// <summary>
        /// 電話番号
        /// </summary>
        public string tell_number { get; set; }
        /// <summary>
        /// FAX番号
        /// </summary>
        public string fax_number { get; set; }
        /// <summary>
        /// 緊急連絡先
        /// </summary>
        public string emergency_number { get; set; }
        /// <summary>
        /// 代表者
        /// </summary>
        public string representative_name { get; set; }
        /// <summary>
        /// メールアドレス
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// URLアドレス
        /// </summary>
        public string url_address { get; set; }

        /// <summary>
        /// お客様名項目　情報
        /// </summary>
        public string m_client_name_info { get; set; }
        /// <summary>
        /// お客様名項目　評価
        /// </summary>
        public string m_client_name_lank { get; set; }
        /// <summary>
        /// お客様名項目1
        /// </summary>
        public string m_client_name_id1 { get; set; }
        /// <summary>
        /// お客様名項目2
        /// </summary>
        public string m_client_name_id2 { get; set; }
        /// <summary>
        /// お客様名項目3
        /// </summary>
        public string m_client_name_id3 { get; set; }
        /// <summary>
        /// お客様名項目4
        /// </summary>
        public string m_client_name_id4 { get; set; }
        /// <summary>
        /// お客様名項目5
        /// </summary>
        public string m_client_name_id5 { get; set; }
        /// <summary>
        /// メモ
        /// </summary>
        public string memo { get; set; }
        
        /// <summary>
        /// 請求：単価決定方法
        /// </summary>
        Byte? _c_unit_price_determination;
        /// <summary>
        /// A zero is stored as null, so 0 and "unset" are the same here. Reading back after setting
        /// 0 returns null, not 0.
        /// </summary>
        public Byte? c_unit_price_determination
        {
            get { return _c_unit_price_determination; }
            set
            {
                // value is compared as byte? against 0. A null value fails the comparison and
                // stays null.
                if ((byte?)value == 0) value = null;
                _c_unit_price_determination = value;
            }
        }

        /// <summary>
        /// 請求：掛け率(%)
        /// </summary>
        public Decimal? c_standard_sales_rate { get; set; }
        /// <summary>
        /// 請求：第1締日
        /// </summary>
        public Byte? c_closing_date1 { get; set; }
        /// <summary>
        /// 請求：第1月
        /// </summary>
        public Byte? c_payment_month1 { get; set; }
        /// <summary>
        /// 請求：第1支払日
        /// </summary>
        public Byte? c_payment_day1 { get; set; }
        /// <summary>
        /// 請求：第2締日
        /// </summary>
        public Byte? c_closing_date2 { get; set; }
        /// <summary>
        /// 請求：第2月
        /// </summary>
        Byte? _c_payment_month2;
        /// <summary>
        /// Zero is stored as null, as for the other zero-cleared fields. A month of 0 reads back as
        /// null.
        /// </summary>
        public Byte? c_payment_month2
        {
            get { return _c_payment_month2; }
            set
            {
                if ((byte?)value == 0) value = null;
                _c_payment_month2 = value;
            }
        }

        /// <summary>
        /// 請求：第2支払日
        /// </summary>
        Byte? _c_payment_day2;
        /// <summary>
        /// A payment day of 0 is stored and returned as null.
        /// </summary>
        public Byte? c_payment_day2
        {
            get { return _c_payment_day2; }
            set
            {
                if ((byte?)value == 0) value = null;
                _c_payment_day2 = value;
            }
        }

        /// <summary>
        /// 請求：第3締日
        /// </summary>
        public Byte? c_closing_date3 { get; set; }
        /// <summary>
        /// 請求：第3月
        /// </summary>
        Byte? _c_payment_month3;
        /// <summary>
        /// Zero becomes null, the same as c_payment_month2.
        /// </summary>
        public Byte? c_payment_month3
        {
            get { return _c_payment_month3; }
            set
            {
                if ((byte?)value == 0) value = null;
                _c_payment_month3 = value;
            }
        }

        /// <summary>
        /// 請求：第3支払日
        /// </summary>
        Byte? _c_payment_day3;
        /// <summary>
        /// Zero becomes null, the same as c_payment_day2.
        /// </summary>
        public Byte? c_payment_day3
        {
            get { return _c_payment_day3; }
            set
            {
                if ((byte?)value == 0) value = null;
                _c_payment_day3 = value;
            }
        }
        /// <summary>
        /// 請求：与信限度額
        /// </summary>
        public int? c_credit_limit { get; set; }
        /// <summary>
        /// 請求：担当者
        /// </summary>
        public string c_m_own_company_staff_id { get; set; }
        /// <summary>
        /// 請求：社内区分1
        /// </summary>
        public string c_m_system_name_id { get; set; }
        /// <summary>
        /// 請求：適格請求書発行事業者
        /// </summary>
        public byte? c_invoice_flag { get; set; }
        /// <summary>
        /// 請求：消費税区分
        /// </summary>
        public byte? c_tax_classification { get; set; }
        /// <summary>
        /// 請求：消費税対象単位
        /// </summary>
        public byte? c_taxable_unit { get; set; }
        /// <summary>
        /// 請求：消費税端数処理方法
        /// </summary>
        public byte? c_tax_fraction_processing { get; set; }
        /// <summary>
        /// 請求：金額端数処理方法
        /// </summary>
        public byte? c_rounding_fractional { get; set; }
        /// <summary>
        /// 請求：数量端数処理方法
        /// </summary>
        public byte? c_fractional_processing { get; set; }
        /// <summary>
        /// 請求：商品分類1
        /// </summary>
        public string c_m_category_name_id1 { get; set; }
        /// <summary>
        /// 請求：商品分類2
        /// </summary>
        public string c_m_category_name_id2 { get; set; }
        /// <summary>
        /// 請求：商品分類3
        /// </summary>
        public string c_m_category_name_id3 { get; set; }
        /// <summary>
        /// 請求：商品分類4
        /// </summary>
        public string c_m_category_name_id4 { get; set; }
        /// <summary>
        /// 請求：備考
        /// </summary>
        public string c_memo { get; set; }

        /// <summary>
        /// 仕入：単価決定方法
        /// </summary>
        Byte? _s_unit_price_determination;
        /// <summary>
        /// Zero becomes null, so 0 cannot be stored as a distinct purchase unit-price method.
        /// Fields declared with plain { get; set; }, such as s_closing_date, keep a 0 as 0.
        /// </summary>
        public Byte? s_unit_price_determination
        {
            get { return _s_unit_price_determination; }
            set
            {
                if ((byte?)value == 0) value = null;
                _s_unit_price_determination = value;
            }
        }
        /// <summary>
        /// 仕入：原価掛け率(%)
        /// </summary>
        public Decimal? s_standard_purchase_rate { get; set; }
        /// <summary>
        /// 仕入：社会保険料掛け率（％）
        /// </summary>
        public Decimal? purchase_social_insurance_charge_rate { get; set; }
        /// <summary>
        /// 仕入：締日
        /// </summary>
        public Byte? s_closing_date { get; set; }
        /// <summary>
        /// 仕入：支払月
        /// </summary>
        public Byte? s_payment_month { get; set; }
        /// <summary>
        /// 仕入：支払日
        /// </summary>
        public Byte? s_payment_day { get; set; }
        /// <summary>
        /// 仕入：与信限度額
        /// </summary>
        public int? s_credit_limit { get; set; }
        /// <summary>
        /// 仕入：担当者
        /// </summary>
        public string s_m_own_company_staff_id { get; set; }
        /// <summary>
        /// 仕入：仕入区分
        /// </summary>
        public byte? s_purchase_category { get; set; }
        /// <summary>
        /// 仕入：支払いサイト
        /// </summary>
        public byte? s_payment_flag { get; set; }
        /// <summary>
        /// 仕入：消費税区分
        /// </summary>
        public byte? s_tax_classification { get; set; }
        /// <summary>
        /// 仕入：消費税対象単位
        /// </summary>
        public byte? s_taxable_unit { get; set; }
        /// <summary>
        /// 仕入：消費税端数処理方法
        /// </summary>
        public byte? s_tax_fraction_processing { get; set; }
        /// <summary>
        /// 仕入：金額端数処理方法
        /// </summary>
        public byte? s_rounding_fractional { get; set; }
        /// <summary>
        /// 仕入：数量端数処理方法
        /// </summary>
        public byte? s_fractional_processing { get; set; }
        /// <summary>
        /// 仕入：備考
        /// </summary>
        public string s_memo { get; set; }

        /// <summary>
        /// 最終請求締日
        /// </summary>
        public DateTime? last_billing_closing_date { get; set; }
        /// <summary>
        /// 最終支払締日
        /// </summary>
        public DateTime? last_payment_closing_date { get; set; }
        /// <summary>
        /// 最終案件締日
        /// </summary>
        public DateTime? last_project_slip_invoice_date { get; set; }

        

    }

    /// <summary>
    /// One supplier staff row for import. It is linked to its supplier by supplier_cd and
    /// identified within that supplier by staff_cd. mode uses the same 1/2/3 codes as the supplier
    /// row. invalid_flag is a non-nullable byte and defaults to 0 when omitted.
    /// </summary>
    public class m_supplier_staffs_import
    {
        /// <summary>
        /// 処理モード  1:登録、2：更新、3：削除
        /// </summary>
        public int mode { get; set; }

        /// <summary>
        /// 仕入先コード
        /// </summary>
        public string supplier_cd { get; set; }
        /// <summary>
        /// 仕入先担当者コード
        /// </summary>
        public string staff_cd { get; set; }
        /// <summary>
        /// 仕入先担当者名
        /// </summary>
        public string staff_name { get; set; }
        /// <summary>
        /// 役職名
        /// </summary>
        public string position { get; set; }
        /// <summary>
        /// 連絡先電話番号
        /// </summary>
        public string contact_number { get; set; }
        /// <summary>
        /// 携帯番号
        /// </summary>
        public string mobile_number { get; set; }
        /// <summary>
        /// E-mail
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 備考
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 無効フラグ
        /// </summary>
        public byte invalid_flag { get; set; }
        
        }
}
