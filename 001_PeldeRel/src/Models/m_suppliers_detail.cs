/*
 * Extends the base supplier record with display strings, name fields filled from outside and
 * validation for a business partner that can be a customer, a supplier or both. Display getters
 * turn stored codes into names through EnumDisplayName, and return an empty string when a code is
 * null and, for many of them, when it is zero. Validation runs two ways over the same checks: the
 * IDataErrorInfo indexer checks one column when a binding asks for it, and RegistValid runs every
 * check at once and collects the messages. Customer checks apply only while customer_flag is
 * nonzero and supplier checks only while supplier_flag is nonzero. Both sides use
 * PaymentDateValidation to compare closing days with payment days inside the current month.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace PeldeRel.Models
{
    /// <summary>
    /// 取引先の基本モデル
    /// </summary>
    public class m_suppliers_detail : m_suppliers, IDataErrorInfo
    {
        /// <summary>
        /// Backing store for Error. No validation code in this class writes it, so it holds only
        /// what a caller assigns.
        /// </summary>
        private string _errors = string.Empty;

        /// <summary>
        /// Object-level message required by IDataErrorInfo. Unlike the other settable properties
        /// here, the setter stores a new value without calling RaisePropertyChanged.
        /// </summary>
        public string Error
        {
            get { return _errors; }
            set
            {
                if (_errors != value)
                {
                    _errors = value;
                }
            }
        }

        /// <summary>
        /// DBのいずれかのカラムのバインドがエラーになったら呼ばれる
        /// エラーの場合、戻り値にエラーメッセージの返却が必要
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            // Routes a bound column name to its check. A column name with no case leaves result at
            // null, while every check returns string.Empty when the value passes. Customer and
            // supplier columns pass their own name on, so CustomerValidation and
            // SupplierValidation decide per name. Names they have no case for, such as
            // c_m_system_name_id or s_payment_flag, come back empty.
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "supplier_cd":
                        result = SupplierCdValidation();
                        break;
                    case "supplier_name":
                        result = SupplierNameValidation();
                        break;
                    case "supplier_kana":
                        result = SupplierKanaValidation();
                        break;
                    case "supplier_ryaku":
                        result = SupplierRyakuValidation();
                        break;
                    case "customer_flag":
                        result = CustomerFlagValidation();
                        break;
                    case "supplier_flag":
                        result = SupplierFlagValidation();
                        break;
                    case "supplier_type":
                        result = SupplierTypeValidation();
                        break;
                    case "postal_code":
                        result = PostalCodeValidation();
                        break;
                    case "m_prefecture_id":
                        result = PrefectureIdValidation();
                        break;
                    case "address_1":
                        result = Address1Validation();
                        break;
                    case "address_2":
                        result = Address2Validation();
                        break;
                    case "tell_number":
                        result = TelNumberValidation();
                        break;
                    case "fax_number":
                        result = FaxNumberValidation();
                        break;
                    case "emergency_number":
                        result = EmargencyNumberValidation();
                        break;
                    case "representative_name":
                        result = RepresentativeNameValidation();
                        break;
                    case "email":
                        result = EmailValidation();
                        break;
                    case "url_address":
                        result = UrlValidation();
                        break;
                    // The general memo is checked directly. c_memo and s_memo reach the same
                    // MemoValidation only through CustomerValidation and SupplierValidation, so
                    // they are skipped while the matching flag is zero.
                    case "memo":
                        result = MemoValidation(columnName);
                        break;

                    // All of these customer columns are answered by CustomerValidation, which
                    // returns empty at once while customer_flag is zero.
                    case "c_unit_price_determination":
                    case "c_standard_sales_rate":
                    case "c_closing_date1":
                    case "c_closing_date2":
                    case "c_closing_date3":
                    case "c_payment_month1":
                    case "c_payment_month2":
                    case "c_payment_month3":
                    case "c_payment_day1":
                    case "c_payment_day2":
                    case "c_payment_day3":
                    case "c_credit_limit":
                        result = CustomerValidation(columnName);
                        break;
                    #region 得意先系
                    case "c_m_own_company_staff_id":
                    case "c_m_system_name_id":
                    case "c_Invoice_flag":
                    case "c_tax_classification":
                    case "c_taxable_unit":
                    case "c_tax_fraction_processing":
                    case "c_rounding_fractional":
                    case "c_fractional_processing":
                    case "c_m_category_name_id1":
                    case "c_m_category_name_id2":
                    case "c_m_category_name_id3":
                    case "c_m_category_name_id4":
                    case "c_memo":
                        result = CustomerValidation(columnName);
                        break;
                    #endregion

                    #region 仕入先系
                    // All of these supplier columns are answered by SupplierValidation, which
                    // returns empty at once while supplier_flag is zero.
                    case "s_unit_price_determination":
                    case "s_standard_purchase_rate":
                    case "purchase_social_insurance_charge_rate":
                    case "s_closing_date":
                    case "s_payment_month":
                    case "s_payment_day":
                    case "s_credit_limit":
                        result = SupplierValidation(columnName);
                        break;
                    case "s_m_own_company_staff_id":
                    case "s_purchase_category":
                    case "s_payment_flag":
                    case "s_tax_classification":
                    case "s_taxable_unit":
                    case "s_tax_fraction_processing":
                    case "s_rounding_fractional":
                    case "s_fractional_processing":
                    case "s_memo":
                        result = SupplierValidation(columnName);
                        break;
                    #endregion
                }

                return result;
            }
        }

        #region D4 取引先一覧で必要なプロパティ
        /// <summary>
        /// 取引先種別
        /// uiでの表示用
        /// </summary>
        public string DispSupplierType
        {
            get
            {
                // Only a supplier_type of 1 maps to Continuation. Every other value, including 0
                // or an out-of-range number, displays as Glimpse.
                if (this.supplier_type == 1)
                {
                    return EnumDisplayName.GetName<SupplierRelatedEnum.Type>(SupplierRelatedEnum.Type.Continuation);
                }
                else
                {
                    return EnumDisplayName.GetName<SupplierRelatedEnum.Type>(SupplierRelatedEnum.Type.Glimpse);
                }
            }
        }

        /// <summary>
        /// 見込みフラグ
        /// uiでの表示用
        /// </summary>
        public string DispProspectFlag
        {
            get
            {
                // BitConverter.GetBytes turns the flag into bytes, and ToBoolean reads only byte
                // 0, which counts as true when nonzero. On a little-endian machine that byte is
                // the low-order one, so a flag of 1 shows the check mark 'レ' and a flag of 0 shows
                // an empty cell.
                var mark = BitConverter.ToBoolean(BitConverter.GetBytes(this.prospect_flag), 0);
                return mark ? "レ" : "";
            }
        }

        /// <summary>
        /// 停止フラグ
        /// uiでの表示用
        /// </summary>
        public string DispStopFlag
        {
            get
            {
                // Uses the same first-byte test as DispProspectFlag, applied to stop_flag.
                var mark = BitConverter.ToBoolean(BitConverter.GetBytes(this.stop_flag), 0);
                return mark ? "レ" : "";
            }
        }

        /// <summary>
        /// Holds a prefecture name assigned from outside. Nothing in this class derives it from
        /// m_prefecture_id.
        /// </summary>
        private string _prefectureName;
        /// <summary>
        /// 県コード
        /// uiでの表示用
        /// </summary>
        public string PrefectureName
        {
            get { return _prefectureName; }
            // Settable properties in this class share one pattern. They assign the value and call
            // RaisePropertyChanged with the property's own name only when the value differs, so
            // assigning an equal value sends no notification.
            set
            {
                if (_prefectureName != value)
                {
                    _prefectureName = value;
                    RaisePropertyChanged("PrefectureName");
                }
            }
        }

        /// <summary>
        /// The field name and the property name differ. The string passed to RaisePropertyChanged
        /// must stay equal to the public property name m_client_name_info_name, not to the field.
        /// </summary>
        private string _infoSource;
        /// <summary>
        /// 情報入手
        /// uiでの表示用
        /// </summary>
        public string m_client_name_info_name
        {
            get { return _infoSource; }
            set
            {
                if (_infoSource != value)
                {
                    _infoSource = value;
                    RaisePropertyChanged("m_client_name_info_name");
                }
            }
        }

        private string _supplierRank;
        /// <summary>
        /// 取引先ランク
        /// uiでの表示用
        /// </summary>
        public string m_client_name_lank_name
        {
            get { return _supplierRank; }
            set
            {
                if (_supplierRank != value)
                {
                    _supplierRank = value;
                    RaisePropertyChanged("m_client_name_lank_name");
                }
            }
        }

        /// <summary>
        /// 単価 or 掛率名
        /// uiでの表示用
        /// </summary>
        public string UnitPriceDecisionName
        {
            get
            {
                string name = string.Empty;
                // Null yields an empty string. A value of 1 yields the UnitPrice name, and any
                // other value, 0 included, yields the MarkupRate name.
                if (c_unit_price_determination != null)
                {
                    if (c_unit_price_determination == 1)
                        name = EnumDisplayName.GetName<SupplierRelatedEnum.UnitPriceDecisionKbn>(SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice);
                    else
                        name = EnumDisplayName.GetName<SupplierRelatedEnum.UnitPriceDecisionKbn>(SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate);
                }

                return name;
            }
        }

        /// <summary>
        /// 締日名１
        /// uiでの表示用
        /// </summary>
        public string CustomerClosingDate1
        {
            get
            {
                string name = string.Empty;
                // Only null is skipped here, so a stored 0 is still cast to
                // ClosingEnum.ClosingDate and looked up. CustomerClosingDate2 and 3 skip 0 as
                // well.
                if (c_closing_date1 != null)
                    name = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date1);

                return name;
            }
        }

        /// <summary>
        /// 入金月１
        /// uiでの表示用
        /// </summary>
        public string CPaymentMonth1
        {
            get
            {
                string month = string.Empty;
                // As with closing date 1, only null is filtered out, and a month of 0 is still
                // passed to EnumDisplayName.
                if (c_payment_month1 != null)
                    month = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentMonth>((SupplierRelatedEnum.PaymentMonth)c_payment_month1);

                return month;
            }
        }

        /// <summary>
        /// 入金日１
        /// uiでの表示用
        /// </summary>
        public string CPaymentDay1
        {
            get
            {
                string day = string.Empty;
                // Null and values of 0 or below both give an empty string, so a day of 0 displays
                // as blank.
                if (c_payment_day1 != null)
                {
                    if (c_payment_day1 > 0)
                        day = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentDate>((SupplierRelatedEnum.PaymentDate)c_payment_day1);
                }

                return day;
            }
        }

        /// <summary>
        /// 締日名２
        /// uiでの表示用
        /// </summary>
        public string CustomerClosingDate2
        {
            get
            {
                string name = string.Empty;
                // Closing date 2 displays as blank for both null and 0. Only positive codes are
                // looked up.
                if (c_closing_date2 != null)
                {
                    if(c_closing_date2 > 0)
                        name = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date2);
                }

                return name;
            }
        }

        /// <summary>
        /// 入金月２
        /// uiでの表示用
        /// </summary>
        public string CPaymentMonth2
        {
            get
            {
                string month = string.Empty;
                if (c_payment_month2 != null)
                {
                    if (c_payment_month2 > 0)
                        month = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentMonth>((SupplierRelatedEnum.PaymentMonth)c_payment_month2);
                }

                return month;
            }
        }

        /// <summary>
        /// 入金日２
        /// uiでの表示用
        /// </summary>
        public string CPaymentDay2
        {
            get
            {
                string day = string.Empty;
                // Follows the same blank-for-null-or-nonpositive rule as the other second-set and
                // third-set payment fields.
                if (c_payment_day2 != null)
                {
                    if (c_payment_day2 > 0)
                        day = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentDate>((SupplierRelatedEnum.PaymentDate)c_payment_day2);
                }

                return day;
            }
        }

        /// <summary>
        /// 締日名３
        /// uiでの表示用
        /// </summary>
        public string CustomerClosingDate3
        {
            get
            {
                string name = string.Empty;
                if (c_closing_date3 != null)
                {
                    if (c_closing_date3 > 0)
                        name = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date3);
                }

                return name;
            }
        }

        /// <summary>
        /// 入金月３
        /// uiでの表示用
        /// </summary>
        public string CPaymentMonth3
        {
            get
            {
                string month = string.Empty;
                if (c_payment_month3 != null)
                {
                    if (c_payment_month3 > 0)
                        month = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentMonth>((SupplierRelatedEnum.PaymentMonth)c_payment_month3);
                }

                return month;
            }
        }

        /// <summary>
        /// 入金日３
        /// uiでの表示用
        /// </summary>
        public string CPaymentDay3
        {
            get
            {
                string day = string.Empty;
                if (c_payment_day3 != null)
                {
                    if (c_payment_day3 > 0)
                        day = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentDate>((SupplierRelatedEnum.PaymentDate)c_payment_day3);
                }

                return day;
            }
        }
        #endregion

        /// <summary>
        /// Plain text values set from outside. No getter here derives them from
        /// c_m_own_company_staff_id or from the c_m_own_company_staff object.
        /// </summary>
        private string _ownCompanyStaffCd;
        /// <summary>
        /// 部門コード
        /// </summary>
        public string OwnCompanyStaffCd
        {
            get { return _ownCompanyStaffCd; }
            set
            {
                if (_ownCompanyStaffCd != value)
                {
                    _ownCompanyStaffCd = value;
                    RaisePropertyChanged("OwnCompanyStaffCd");
                }
            }
        }

        private string _ownCompanyStaffName;
        /// <summary>
        /// 部門名称
        /// </summary>
        public string OwnCompanyStaffName
        {
            get { return _ownCompanyStaffName; }
            set
            {
                if (_ownCompanyStaffName != value)
                {
                    _ownCompanyStaffName = value;
                    RaisePropertyChanged("OwnCompanyStaffName");
                }
            }
        }

        /// <summary>
        /// Free text with no validation and no derivation in this class.
        /// </summary>
        private string _tradeCondition;
        public string TradeCondition
        {
            get { return _tradeCondition; }
            set
            {
                if (_tradeCondition != value)
                {
                    _tradeCondition = value;
                    RaisePropertyChanged("TradeCondition");
                }
            }
        }

        /// <summary>
        /// Attribute names 1 to 5 are plain text slots set from outside. Each setter notifies under
        /// the public name m_client_name_idN_name rather than under the field name.
        /// </summary>
        private string _cCAttributeItem1;
        /// <summary>
        /// 属性項目１
        /// uiでの表示用
        /// </summary>
        public string m_client_name_id1_name
        {
            get { return _cCAttributeItem1; }
            set
            {
                if (_cCAttributeItem1 != value)
                {
                    _cCAttributeItem1 = value;
                    RaisePropertyChanged("m_client_name_id1_name");
                }
            }
        }

        private string _cCAttributeItem2;
        /// <summary>
        /// 属性項目２
        /// uiでの表示用
        /// </summary>
        public string m_client_name_id2_name
        {
            get { return _cCAttributeItem2; }
            set
            {
                if (_cCAttributeItem2 != value)
                {
                    _cCAttributeItem2 = value;
                    RaisePropertyChanged("m_client_name_id2_name");
                }
            }
        }

        private string _cCAttributeItem3;
        /// <summary>
        /// 属性項目３
        /// uiでの表示用
        /// </summary>
        public string m_client_name_id3_name
        {
            get { return _cCAttributeItem3; }
            set
            {
                if (_cCAttributeItem3 != value)
                {
                    _cCAttributeItem3 = value;
                    RaisePropertyChanged("m_client_name_id3_name");
                }
            }
        }

        private string _cCAttributeItem4;
        /// <summary>
        /// 属性項目４
        /// uiでの表示用
        /// </summary>
        public string m_client_name_id4_name
        {
            get { return _cCAttributeItem4; }
            set
            {
                if (_cCAttributeItem4 != value)
                {
                    _cCAttributeItem4 = value;
                    RaisePropertyChanged("m_client_name_id4_name");
                }
            }
        }

        private string _cCAttributeItem5;
        /// <summary>
        /// 属性項目５
        /// uiでの表示用
        /// </summary>
        public string m_client_name_id5_name
        {
            get { return _cCAttributeItem5; }
            set
            {
                if (_cCAttributeItem5 != value)
                {
                    _cCAttributeItem5 = value;
                    RaisePropertyChanged("m_client_name_id5_name");
                }
            }
        }

        /// <summary>
        /// インボイス登録
        /// uiでの表示用
        /// </summary>
        public string DispInvoiceFlag
        {
            get
            {
                // Starts at the unissued label and switches to the issued label only for exactly
                // 1. Null, 0 and any other number stay unissued.
                string strInvoiceFlag = "未発行";
                if (this.c_Invoice_flag != null)
                {
                    if (this.c_Invoice_flag == 1)
                    {
                        strInvoiceFlag = "発行済";
                    }
                }

                return strInvoiceFlag;

            }
        }

        /// <summary>
        /// 課税区分(名称)
        /// uiで表示用
        /// </summary>
        public string CTaxClassificationName
        {
            get
            {
                string strTaxClassificationName = string.Empty;
                // The customer tax name getters share one rule. Null and values of 0 or below give
                // an empty string, and a positive value is cast to its enum and looked up; for
                // example, a c_tax_classification of 1 becomes the display name of TaxKbn value 1.
                if (this.c_tax_classification != null && this.c_tax_classification > 0)
                {
                    strTaxClassificationName = EnumDisplayName.GetName<TaxRelatedEnum.TaxKbn>((TaxRelatedEnum.TaxKbn)this.c_tax_classification);
                }

                return strTaxClassificationName;

            }
        }

        /// <summary>
        /// 課税単位(名称)
        /// uiで表示用
        /// </summary>
        public string CTaxableUnitName
        {
            get
            {
                string strTaxableUnitName = string.Empty;
                if (this.c_taxable_unit != null && this.c_taxable_unit > 0)
                {
                    strTaxableUnitName = EnumDisplayName.GetName<TaxRelatedEnum.TaxationUnit>((TaxRelatedEnum.TaxationUnit)this.c_taxable_unit);
                }

                return strTaxableUnitName;

            }
        }

        /// <summary>
        /// 税端数処理(名称)
        /// uiで表示用
        /// </summary>
        public string CTaxFractionProcessing
        {
            get
            {
                string strTaxFractionProcessing = string.Empty;
                if (this.c_tax_fraction_processing != null && this.c_tax_fraction_processing > 0)
                {
                    strTaxFractionProcessing = EnumDisplayName.GetName<TaxRelatedEnum.TaxRounding>((TaxRelatedEnum.TaxRounding)this.c_tax_fraction_processing);
                }

                return strTaxFractionProcessing;

            }
        }

        /// <summary>
        /// 金額丸め桁(名称)
        /// uiで表示用
        /// </summary>
        public string CRoundingFractional
        {
            get
            {
                string strRoundingFractional = string.Empty;
                if (this.c_rounding_fractional != null && this.c_rounding_fractional > 0)
                {
                    strRoundingFractional = EnumDisplayName.GetName<TaxRelatedEnum.AmountRoundDigits>((TaxRelatedEnum.AmountRoundDigits)this.c_rounding_fractional);
                }

                return strRoundingFractional;

            }
        }

        /// <summary>
        /// 金額端数処理(名称)
        /// uiで表示用
        /// </summary>
        public string CFractionalProcessing
        {
            get
            {
                string strFractionalProcessing = string.Empty;
                if (this.c_fractional_processing != null && this.c_fractional_processing > 0)
                {
                    // The fraction processing code is looked up through AmountRoundDigits, the
                    // same enum that CRoundingFractional uses.
                    strFractionalProcessing = EnumDisplayName.GetName<TaxRelatedEnum.AmountRoundDigits>((TaxRelatedEnum.AmountRoundDigits)this.c_fractional_processing);
                }

                return strFractionalProcessing;

            }
        }

        /// <summary>
        /// Customer category names 1 to 4 are set from outside. Nothing here derives them from
        /// c_m_category_name_id1 to 4.
        /// </summary>
        private string _cCategoryName1;
        /// <summary>
        /// 分類１
        /// uiで表示用
        /// </summary>
        public string c_m_category_name_id1_name
        {
            get { return _cCategoryName1; }
            set
            {
                if (_cCategoryName1 != value)
                {
                    _cCategoryName1 = value;
                    RaisePropertyChanged("c_m_category_name_id1_name");
                }
            }
        }

        private string _cCategoryName2;
        /// <summary>
        /// 分類２
        /// uiで表示用
        /// </summary>
        public string c_m_category_name_id2_name
        {
            get { return _cCategoryName2; }
            set
            {
                if (_cCategoryName2 != value)
                {
                    _cCategoryName2 = value;
                    RaisePropertyChanged("c_m_category_name_id2_name");
                }
            }
        }

        private string _cCategoryName3;
        /// <summary>
        /// 分類３
        /// uiで表示用
        /// </summary>
        public string c_m_category_name_id3_name
        {
            get { return _cCategoryName3; }
            set
            {
                if (_cCategoryName3 != value)
                {
                    _cCategoryName3 = value;
                    RaisePropertyChanged("c_m_category_name_id3_name");
                }
            }
        }

        private string _cCategoryName4;
        /// <summary>
        /// 分類４
        /// uiで表示用
        /// </summary>
        public string c_m_category_name_id4_name
        {
            get { return _cCategoryName4; }
            set
            {
                if (_cCategoryName4 != value)
                {
                    _cCategoryName4 = value;
                    RaisePropertyChanged("c_m_category_name_id4_name");
                }
            }
        }

        /// <summary>
        /// 単価 or 掛率名
        /// uiでの表示用
        /// </summary>
        public string SUnitPriceDecisionName
        {
            get
            {
                // Uses the same mapping as UnitPriceDecisionName, but for the supplier column and
                // with early returns. Null gives empty, 1 gives the UnitPrice name, and anything
                // else gives the MarkupRate name.
                if (s_unit_price_determination == null)
                    return string.Empty;

                if (s_unit_price_determination == 1)
                    return EnumDisplayName.GetName<SupplierRelatedEnum.UnitPriceDecisionKbn>(SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice);

                return EnumDisplayName.GetName<SupplierRelatedEnum.UnitPriceDecisionKbn>(SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate);
            }
        }

        /// <summary>
        /// 締日名
        /// uiでの表示用
        /// </summary>
        public string SpplierClosingDate1
        {
            get
            {
                string name = string.Empty;
                // Only null is filtered out, so an s_closing_date of 0 is still looked up.
                // SupplierClosingDate1 and SupplierClosingDate build the same string.
                if (s_closing_date != null)
                    name = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)s_closing_date);

                return name;
            }
        }

        /// <summary>
        /// 入金月１
        /// uiでの表示用
        /// </summary>
        public string SPaymentMonth
        {
            get
            {
                string month = string.Empty;
                if (s_payment_month != null)
                {
                    // Null and values of 0 or below display as blank. Only positive month codes
                    // are looked up.
                    if (s_payment_month > 0)
                        month = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentMonth>((SupplierRelatedEnum.PaymentMonth)s_payment_month);
                }

                return month;
            }
        }

        /// <summary>
        /// 入金日１
        /// uiでの表示用
        /// </summary>
        public string SPaymentDay
        {
            get
            {
                string day = string.Empty;
                if (s_payment_day != null)
                {
                    // Follows the same blank-for-null-or-nonpositive rule as SPaymentMonth.
                    if (s_payment_day > 0)
                        day = EnumDisplayName.GetName<SupplierRelatedEnum.PaymentDate>((SupplierRelatedEnum.PaymentDate)s_payment_day);
                }

                return day;
            }
        }

        /// <summary>
        /// Supplier-side counterparts of OwnCompanyStaffCd and OwnCompanyStaffName. They are kept
        /// in separate fields, so the customer side and the supplier side can hold different
        /// values.
        /// </summary>
        private string _sOwnCompanyStaffCd;
        /// <summary>
        /// 部門コード(仕入先用)
        /// </summary>
        public string SOwnCompanyStaffCd
        {
            get { return _sOwnCompanyStaffCd; }
            set
            {
                if (_sOwnCompanyStaffCd != value)
                {
                    _sOwnCompanyStaffCd = value;
                    RaisePropertyChanged("SOwnCompanyStaffCd");
                }
            }
        }

        private string _sOwnCompanyStaffName;
        /// <summary>
        /// 部門名称(仕入先用)
        /// </summary>
        public string SOwnCompanyStaffName
        {
            get { return _sOwnCompanyStaffName; }
            set
            {
                if (_sOwnCompanyStaffName != value)
                {
                    _sOwnCompanyStaffName = value;
                    RaisePropertyChanged("SOwnCompanyStaffName");
                }
            }
        }

        /// <summary>
        /// 仕入区分
        /// uiで表示用
        /// </summary>
        public string PurchaseCategory
        {
            get
            {
                // Null or a nonpositive value shows nothing. A value of 1 shows the Cash name, and
                // every other positive value shows the Credit name.
                if (s_purchase_category != null && s_purchase_category > 0)
                {
                    if (s_purchase_category == 1)
                        return EnumDisplayName.GetName<SupplierRelatedEnum.PaymentKbn>(SupplierRelatedEnum.PaymentKbn.Cash);

                    return EnumDisplayName.GetName<SupplierRelatedEnum.PaymentKbn>(SupplierRelatedEnum.PaymentKbn.Credit);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 支払フラグ
        /// uiで表示用
        /// </summary>
        public string DispPaymentFlag
        {
            get
            {
                // Works like DispInvoiceFlag: only exactly 1 reads as issued, and everything else,
                // null included, reads as unissued.
                string strPaymentFlag = "未発行";
                if (this.s_payment_flag != null)
                {
                    if (this.s_payment_flag == 1)
                    {
                        strPaymentFlag = "発行済";
                    }
                }

                return strPaymentFlag;

            }
        }

        /// <summary>
        /// 課税区分(名称)
        /// uiで表示用
        /// </summary>
        public string STaxClassificationName
        {
            get
            {
                string strTaxClassificationName = string.Empty;
                // Applies the same null-or-nonpositive rule as the customer tax names, this time
                // to the s_ columns.
                if (this.s_tax_classification != null && this.s_tax_classification > 0)
                {
                    strTaxClassificationName = EnumDisplayName.GetName<TaxRelatedEnum.TaxKbn>((TaxRelatedEnum.TaxKbn)this.s_tax_classification);
                }

                return strTaxClassificationName;

            }
        }

        /// <summary>
        /// 課税単位(名称)
        /// uiで表示用
        /// </summary>
        public string STaxableUnitName
        {
            get
            {
                string strTaxableUnitName = string.Empty;
                if (this.s_taxable_unit != null && this.s_taxable_unit > 0)
                {
                    strTaxableUnitName = EnumDisplayName.GetName<TaxRelatedEnum.TaxationUnit>((TaxRelatedEnum.TaxationUnit)this.s_taxable_unit);
                }

                return strTaxableUnitName;

            }
        }

        /// <summary>
        /// 税端数処理(名称)
        /// uiで表示用
        /// </summary>
        public string STaxFractionProcessing
        {
            get
            {
                string strTaxFractionProcessing = string.Empty;
                if (this.s_tax_fraction_processing != null && this.s_tax_fraction_processing > 0)
                {
                    strTaxFractionProcessing = EnumDisplayName.GetName<TaxRelatedEnum.TaxRounding>((TaxRelatedEnum.TaxRounding)this.s_tax_fraction_processing);
                }

                return strTaxFractionProcessing;

            }
        }

        /// <summary>
        /// 金額丸め桁(名称)
        /// uiで表示用
        /// </summary>
        public string SRoundingFractional
        {
            get
            {
                string strRoundingFractional = string.Empty;
                if (this.s_rounding_fractional != null && this.s_rounding_fractional > 0)
                {
                    strRoundingFractional = EnumDisplayName.GetName<TaxRelatedEnum.AmountRoundDigits>((TaxRelatedEnum.AmountRoundDigits)this.s_rounding_fractional);
                }

                return strRoundingFractional;

            }
        }

        /// <summary>
        /// 金額端数処理(名称)
        /// uiで表示用
        /// </summary>
        public string SFractionalProcessing
        {
            get
            {
                string strFractionalProcessing = string.Empty;
                if (this.s_fractional_processing != null && this.s_fractional_processing > 0)
                {
                    strFractionalProcessing = EnumDisplayName.GetName<TaxRelatedEnum.AmountRoundDigits>((TaxRelatedEnum.AmountRoundDigits)this.s_fractional_processing);
                }

                return strFractionalProcessing;

            }
        }

        #region D09 仕入先システムで必要なプロパティ
        /// <summary>
        /// 締日名１
        /// uiでの表示用
        /// </summary>
        public string SupplierClosingDate1
        {
            // Returns the same string as SpplierClosingDate1 and SupplierClosingDate, built from
            // s_closing_date.
            get
            {
                string name = string.Empty;
                if (s_closing_date != null)
                    name = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)s_closing_date);

                return name;
            }
        }
        #endregion

        /// <summary>
        /// 得意先締日
        /// </summary>
        public string CustomerClosingDate
        {
            get
            {
                // Joins the name of each non-null customer closing date with commas, adding a
                // separator only when something is already written, so a missing date leaves no
                // stray comma. For example, date1 set, date2 null and date3 set give
                // 'name1,name3'. Unlike CustomerClosingDate2 and 3, this getter includes zero
                // values.
                StringBuilder sb = new StringBuilder();
                if (c_closing_date1 != null)
                    sb.Append(EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date1));

                if (c_closing_date2 != null)
                {
                    if (sb.Length > 0) sb.Append(",");
                    sb.Append(EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date2));
                }

                if (c_closing_date3 != null)
                {
                    if (sb.Length > 0) sb.Append(",");
                    sb.Append(EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)c_closing_date3));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// 仕入先締日
        /// </summary>
        public string SupplierClosingDate
        {
            get
            {
                // Null gives an empty string. Any other value, 0 included, is looked up in
                // ClosingEnum.ClosingDate.
                var price = string.Empty;
                if (s_closing_date != null)
                    price = EnumDisplayName.GetName<ClosingEnum.ClosingDate>((ClosingEnum.ClosingDate)s_closing_date);

                return price;
            }
        }

        #region D08_得意先系
        /// <summary>
        /// 得意先担当者
        /// </summary>
        public m_own_company_staffs c_m_own_company_staff
        {
            // Customer-side staff object. The setter's != comparison decides whether the new value
            // counts as a change that needs notifying.
            get { return _c_m_own_company_staff; }
            set
            {
                if (_c_m_own_company_staff != value)
                {
                    _c_m_own_company_staff = value;
                    RaisePropertyChanged("c_m_own_company_staff");
                }
            }
        }
        /// <summary>
        /// Created up front, so c_m_own_company_staff is not null unless null is assigned.
        /// </summary>
        private m_own_company_staffs _c_m_own_company_staff = new m_own_company_staffs();

        /// <summary>
        /// 仕入先担当者
        /// </summary>
        public m_own_company_staffs s_m_own_company_staff
        {
            get { return _s_own_company_staff; }
            set
            {
                if (_s_own_company_staff != value)
                {
                    _s_own_company_staff = value;
                    RaisePropertyChanged("s_m_own_company_staff");
                }
            }
        }
        /// <summary>
        /// Created up front for the supplier side in the same way as the customer staff object.
        /// </summary>
        private m_own_company_staffs _s_own_company_staff = new m_own_company_staffs();

        /// <summary>
        /// 取引先担当者
        /// </summary>
        public List<m_supplier_staffs> m_supplier_staffs
        {
            get { return _m_supplier_staffs; }
            set
            {
                if (_m_supplier_staffs != value)
                {
                    _m_supplier_staffs = value;
                    RaisePropertyChanged("m_supplier_staffs");
                }
            }
        }
        /// <summary>
        /// Starts as null, unlike the two staff objects above, so code that reads m_supplier_staffs
        /// has to handle a missing list.
        /// </summary>
        private List<m_supplier_staffs> _m_supplier_staffs = null;
        #endregion

        /// <summary>
        /// 仕入・売上取引伝票の件数
        /// </summary>
        public int t_project_bases_count
        {
            // Set from outside. It notifies only when the count actually changes.
            get { return _t_project_bases_count; }
            set
            {
                if (_t_project_bases_count != value)
                {
                    _t_project_bases_count = value;
                    RaisePropertyChanged("t_project_bases_count");
                }
            }
        }
        private int _t_project_bases_count;

        /// <summary>
        /// 仕入取引伝票の件数
        /// </summary>
        public int t_purchase_bases_count
        {
            get { return _t_purchase_bases_count; }
            set
            {
                if (_t_purchase_bases_count != value)
                {
                    _t_purchase_bases_count = value;
                    RaisePropertyChanged("t_purchase_bases_count");
                }
            }
        }
        private int _t_purchase_bases_count;

        /// <summary>
        /// 住所
        /// </summary>
        public string address
        {
            get
            {
                // Uses IsNullOrEmpty, so a part that holds only whitespace still counts as
                // present. When both parts are present they are joined with one space, so 'A' and
                // 'B' become 'A B'. When one is present, that part is returned alone, and when
                // neither is present the result is an empty string.
                string _address = "";
                if (!String.IsNullOrEmpty(this.address_1) && !String.IsNullOrEmpty(this.address_2))
                {
                    _address = this.address_1 + " " + this.address_2;
                }
                else if (!String.IsNullOrEmpty(this.address_1) && String.IsNullOrEmpty(this.address_2))
                {
                    _address = this.address_1;
                }
                else if (String.IsNullOrEmpty(this.address_1) && !String.IsNullOrEmpty(this.address_2))
                {
                    _address = this.address_2;
                }
                return _address;
            }
        }

        /// <summary>
        /// 登録時にバリデーション処理を呼ぶ場合
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Returns true only when RegistValid finds no messages. It runs every check each time,
            // so a caller that also needs the message texts can call RegistValid once instead of
            // calling both.
            var errors = this.RegistValid();
            if (errors.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// 登録時にバリデーション処理を呼ぶ場合
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Every check runs unconditionally, in the listed order, which becomes the order of
            // the returned messages. CustomerValidation and SupplierValidation return empty while
            // their side's flag is zero, so a supplier-only record yields no customer messages.
            // When both flags are zero, CustomerFlagValidation and SupplierFlagValidation each add
            // a message.
            List<string> errors = new List<string>
            {
                SupplierCdValidation(),
                SupplierNameValidation(),
                SupplierKanaValidation(),
                SupplierRyakuValidation(),
                CustomerFlagValidation(),
                SupplierFlagValidation(),
                SupplierTypeValidation(),
                PostalCodeValidation(),
                PrefectureIdValidation(),
                Address1Validation(),
                Address2Validation(),
                TelNumberValidation(),
                FaxNumberValidation(),
                EmargencyNumberValidation(),
                RepresentativeNameValidation(),
                EmailValidation(),
                UrlValidation(),
                MemoValidation("memo"),

                #region 得意先
                CustomerValidation("c_unit_price_determination"),
                CustomerValidation("c_standard_sales_rate"),
                CustomerValidation("c_closing_date1"),
                CustomerValidation("c_closing_date2"),
                CustomerValidation("c_closing_date3"),
                CustomerValidation("c_payment_month1"),
                CustomerValidation("c_payment_day1"),
                CustomerValidation("c_payment_month2"),
                CustomerValidation("c_payment_day2"),
                CustomerValidation("c_payment_month3"),
                CustomerValidation("c_payment_day3"),
                CustomerValidation("c_credit_limit"),
                CustomerValidation("c_m_own_company_staff_id"),
                CustomerValidation("c_m_system_name_id"),
                CustomerValidation("c_Invoice_flag"),
                CustomerValidation("c_tax_classification"),
                CustomerValidation("c_taxable_unit"),
                CustomerValidation("c_tax_fraction_processing"),
                CustomerValidation("c_rounding_fractional"),
                CustomerValidation("c_fractional_processing"),
                CustomerValidation("c_m_category_name_id1"),
                CustomerValidation("c_m_category_name_id2"),
                CustomerValidation("c_m_category_name_id3"),
                CustomerValidation("c_m_category_name_id4"),
                CustomerValidation("c_memo"),
                #endregion

                #region 仕入先
                SupplierValidation("s_unit_price_determination"),
                SupplierValidation("s_standard_purchase_rate"),
                SupplierValidation("purchase_social_insurance_charge_rate"),
                SupplierValidation("s_closing_date"),
                SupplierValidation("s_payment_month"),
                SupplierValidation("s_payment_day"),
                SupplierValidation("s_credit_limit"),
                SupplierValidation("s_m_own_company_staff_id"),
                SupplierValidation("s_purchase_category"),
                SupplierValidation("s_payment_flag"),
                SupplierValidation("s_tax_classification"),
                SupplierValidation("s_taxable_unit"),
                SupplierValidation("s_tax_fraction_processing"),
                SupplierValidation("s_rounding_fractional"),
                SupplierValidation("s_fractional_processing"),
                SupplierValidation("s_memo")
                #endregion
            };
            
            // エラーなしのものは削除
            errors.RemoveAll(s => s == string.Empty);
            return errors;
        }

        #region 必須項目チェック
        /// <summary>
        /// 取引先コード
        /// </summary>
        /// <returns></returns>
        public string SupplierCdValidation()
        {
            // The code is optional, and a blank value passes. A present code is checked first for
            // length, where more than 12 characters gives E0047, and only then for its characters
            // through IsAlphaNumChar. A 13-character code with symbols therefore reports only the
            // length error.
            string item_name = "取引先コード";
            string supplierCd = this.supplier_cd;
            if (!String.IsNullOrWhiteSpace(supplierCd))
            {
                if (supplierCd.Length > 12)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsAlphaNumChar(supplierCd))
                    return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { item_name, "半角英数字" });
            }

            return string.Empty;
        }

        private string SupplierNameValidation()
        {
            string item_name = "取引先名";
            string supplierName = this.supplier_name;
            int max = 80;
            // This is the only mandatory text field here. Null or whitespace gives E0001, and more
            // than 80 characters gives E0025 with 80 as its second argument.
            if (String.IsNullOrWhiteSpace(supplierName))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { item_name });
            }
            if (supplierName.Length > max)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0025, new[] { item_name, max.ToString() });
            }
            return string.Empty;
        }
        /// <summary>
        /// カナ
        /// </summary>
        /// <returns></returns>
        private string SupplierKanaValidation()
        {
            string item_name = "取引先カナ";
            string supplierKana = this.supplier_kana;
            int max = 80;

            // The kana is optional. If a value is given, its length is checked before
            // IsHalfWidthChar runs, so an 81-character value reports only the length error.
            if (!String.IsNullOrWhiteSpace(supplierKana))
            {
                if (supplierKana.Length > max)
                    return ShowMessage.GetErrorMessage(MessageError.E0025, new[] { item_name, max.ToString() });

                if (!ValidationString.IsHalfWidthChar(supplierKana))
                    return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { item_name, "半角文字" });
            }

            return string.Empty;
        }
        /// <summary>
        /// 取引先略
        /// </summary>
        /// <returns></returns>
        private string SupplierRyakuValidation()
        {
            string item_name = "取引先略";
            string supplierRyaku = this.supplier_ryaku;
            int max = 80;

            // Only the length is limited, and any characters are accepted.
            if (!String.IsNullOrWhiteSpace(supplierRyaku))
                if (supplierRyaku.Length > max)
                    return ShowMessage.GetErrorMessage(MessageError.E0025, new[] { item_name, max.ToString() });

            return string.Empty;
        }
        /// <summary>
        /// 得意先区分
        /// </summary>
        /// <returns></returns>
        private string CustomerFlagValidation()
        {
            string item_name = "取引先区分";
            // A partner must be a customer, a supplier or both. The error appears only when both
            // flags are zero.
            if (this.customer_flag == 0 && this.supplier_flag == 0)
                    return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { item_name });
            return string.Empty;
        }
        /// <summary>
        /// 仕入先区分
        /// </summary>
        /// <returns></returns>
        private string SupplierFlagValidation()
        {
            string item_name = "取引先区分";
            // Uses the same condition as CustomerFlagValidation, but this message is prefixed with
            // the item name.
            if (this.customer_flag == 0 && this.supplier_flag == 0)
                    return item_name + ShowMessage.GetErrorMessage(MessageError.E0001, new[] { item_name });

            return string.Empty;
        }
        /// <summary>
        /// 取引先種別
        /// </summary>
        /// <returns></returns>
        private string SupplierTypeValidation()
        {
            string item_name = "取引先種別";
            // Values 1 and 2 pass. A value of 0 or anything above 2 gives E0003.
            if(this.supplier_type == 0 || this.supplier_type > 2)
                return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { item_name });

            return string.Empty;
        }
        #endregion

        #region 書式チェック
        /// <summary>
        /// 郵便番号
        /// </summary>
        /// <returns></returns>
        private string PostalCodeValidation()
        {
            string item_name = "郵便番号";
            string postalCode = this.postal_code;
            // The postal code is optional. More than 8 characters gives E0047 before the format
            // check with IsPostCode can give E0069.
            if (!String.IsNullOrWhiteSpace(postalCode))
            {
                if (postalCode.Length > 8)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsPostCode(postalCode))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }
        /// <summary>
        /// 県コード
        /// </summary>
        /// <returns></returns>
        private string PrefectureIdValidation()
        {
            // Always passes, because the prefecture id is not checked.
            return string.Empty;
        }
        /// <summary>
        /// 住所1
        /// </summary>
        /// <returns></returns>
        private string Address1Validation()
        {
            string item_name = "住所1";
            // A blank value passes. Otherwise, more than 255 characters gives E0047;
            // Address2Validation applies the same limit to address_2.
            if (!String.IsNullOrWhiteSpace(address_1))
                if (address_1.Length > 255)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

            return string.Empty;
        }
        
        /// <summary>
        /// 住所2
        /// </summary>
        /// <returns></returns>
        private string Address2Validation()
        {
            string item_name = "住所2";
            if (!String.IsNullOrWhiteSpace(address_2))
                if (address_2.Length > 255)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

            return string.Empty;
        }
        /// <summary>
        /// TEL
        /// </summary>
        /// <returns></returns>
        private string TelNumberValidation()
        {
            string item_name = "TEL";
            string telNumber = this.tell_number;
            // TEL, FAX and the emergency number share one rule. A blank value passes, more than 16
            // characters gives E0047, and a value that fails IsPhoneNumber gives E0069.
            if (!String.IsNullOrWhiteSpace(telNumber))
            {
                if (telNumber.Length > 16)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsPhoneNumber(telNumber))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }
        /// <summary>
        /// FAX
        /// </summary>
        /// <returns></returns>
        private string FaxNumberValidation()
        {
            string item_name = "FAX";
            string faxNumber = this.fax_number;
            if (!String.IsNullOrWhiteSpace(faxNumber))
            {
                if (faxNumber.Length > 16)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsPhoneNumber(faxNumber))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }
        
        /// <summary>
        /// 緊急連絡先
        /// </summary>
        /// <returns></returns>
        private string EmargencyNumberValidation()
        {
            string item_name = "緊急連絡先";
            string emergencyNumber = this.emergency_number;
            if (!String.IsNullOrWhiteSpace(emergencyNumber))
            {
                if (emergencyNumber.Length > 16)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsPhoneNumber(emergencyNumber))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }

        /// <summary>
        /// 代表者名
        /// </summary>
        /// <returns></returns>
        private string RepresentativeNameValidation()
        {
            string item_name = "代表者名";
            string representativeName = this.representative_name;
            // Checks only the length, with a limit of 40 characters.
            if (!String.IsNullOrWhiteSpace(representativeName))
            {
                if (representativeName.Length > 40)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });
            }

            return string.Empty;
        }
        /// <summary>
        /// Email
        /// </summary>
        /// <returns></returns>
        private string EmailValidation()
        {
            string item_name = "Email";
            string email = this.email;
            // Email and URL both have a 256-character limit that is checked before their format
            // helpers, IsMail and IsURL, run.
            if (!String.IsNullOrWhiteSpace(email))
            {
                if (email.Length > 256)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsMail(email))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }

        /// <summary>
        /// URL
        /// </summary>
        /// <returns></returns>
        private string UrlValidation()
        {
            string item_name = "URL";
            if (!String.IsNullOrWhiteSpace(url_address))
            {
                if (url_address.Length > 256)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

                if (!ValidationString.IsURL(url_address))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, new[] { item_name });
            }

            return string.Empty;
        }

        /// <summary>
        /// メモ
        /// </summary>
        /// <param name="colname"></param>
        /// <returns></returns>
        private string MemoValidation(string colname)
        {
            // Maps a column name to its label and its value. Any name other than memo, c_memo or
            // s_memo leaves indata empty, so the method returns no error.
            string item_name = string.Empty;
            string indata = string.Empty;
            switch (colname)
            {
                case "memo":
                    item_name = "メモ";
                    indata = this.memo;
                    break;
                case "c_memo":
                    item_name = "得意先：メモ";
                    indata = this.c_memo;
                    break;
                case "s_memo":
                    item_name = "仕入先：メモ";
                    indata = this.s_memo;
                    break;
            }

            // All three memos share the 4000-character limit.
            if (!String.IsNullOrWhiteSpace(indata))
                if (indata.Length > 4000)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new[] { item_name });

            return string.Empty;
        }
        #endregion

        #region D08 得意先系
        /// <summary>
        /// Validates one customer column by name for both the indexer and RegistValid. It returns
        /// string.Empty when the column passes or has no case, and a message from ShowMessage
        /// otherwise. Several cases read neighbouring fields, so editing one column can change the
        /// result for another.
        /// </summary>
        public string CustomerValidation(string colname)
        {
            string sErrMsg = string.Empty;
            // Customer fields are not validated at all while customer_flag is zero, so clearing
            // the flag removes every customer message on the next check.
            if (this.customer_flag == 0)
                return sErrMsg;

            switch (colname)
            {
                #region 得意先
                case "c_unit_price_determination":
                    // A unit price decision must be chosen, and both null and 0 fail.
                    if (this.c_unit_price_determination == null || this.c_unit_price_determination == 0)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：単価決定区分" });
                    break;
                case "c_standard_sales_rate":
                    // A null rate fails only when IsRequiredCustomerStandardSalesRate is true. A
                    // positive rate is split at '.' in its ToString text and may have at most 3
                    // integer digits and 2 fraction digits. For example, 123.45 passes, 1234.5
                    // fails on the integer part and 12.345 fails on the fraction. Zero or negative
                    // rates skip the digit check.
                    if (this.c_standard_sales_rate == null && this.IsRequiredCustomerStandardSalesRate == true)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0001, new[] { "標準販売掛率" });
                    else if (this.c_standard_sales_rate > 0)
                    {
                        string sSetUriRitsu = this.c_standard_sales_rate.ToString();
                        string sSetUriRitsuSei = string.Empty;
                        string sSetUriRitsuSyo = string.Empty;

                        // Without a '.', the value is a whole number, so the fraction part stays
                        // empty and only the integer length matters: 100 passes and 1000 fails.
                        int wArrayNum = sSetUriRitsu.IndexOf(".");
                        if (wArrayNum > -1)
                        {
                            sSetUriRitsuSei = sSetUriRitsu.Substring(0, wArrayNum);
                            sSetUriRitsuSyo = sSetUriRitsu.Substring(wArrayNum + 1);
                        }
                        else
                        {
                            sSetUriRitsuSei = sSetUriRitsu;
                        }

                        if (sSetUriRitsuSei.Length > 3 || sSetUriRitsuSyo.Length > 2)
                            sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0040, new[] { "得意先：標準販売掛率は「整数3桁、小数2桁」" });
                    }
                    break;
                case "c_closing_date1":
                    // Only null fails. A first closing date of 0 is accepted, and the payment
                    // checks below treat a closing date of 0 as allowing an empty month and day.
                    if (this.c_closing_date1 == null)
                    {
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：締日１" });
                    }
                    break;
                case "c_payment_month1":
                    // When closing date 1 is 0, the month may be empty; otherwise the month must
                    // be nonzero, so closing 20 with no month gives the '請求条件1：入金月' error. A null
                    // closing date never equals 0, so a null closing date with no month also
                    // fails. When a month is present and closing date 1 is set,
                    // PaymentDateValidation compares the dates.
                    if (this.c_closing_date1 == 0 || (this.c_payment_month1 != null && this.c_payment_month1 != 0))
                    {
                        if (this.c_closing_date1 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date1.Value, this.c_payment_month1, this.c_payment_day1);

                    }
                    else
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件1：入金月" });
                    break;
                case "c_payment_day1":
                    // Mirrors the month rule for the payment day and ends in the same
                    // PaymentDateValidation call. A date conflict therefore shows under both the
                    // month column and the day column.
                    if (this.c_closing_date1 == 0 || (this.c_payment_day1 != null && this.c_payment_day1 != 0))
                    {
                        if (this.c_closing_date1 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date1.Value, this.c_payment_month1, this.c_payment_day1);

                    }
                    else
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件1：入金日" });
                    break;
                case "c_closing_date2": //締日１が指定なしの場合にも、締日２は必須エラーチェックが必要
                    // If nothing after closing date 2 is filled in (month 2, day 2 and all of set
                    // 3 are null or 0), closing date 2 may stay null, but a value of 0 still
                    // fails. Once any later field has a value, closing date 2 must be nonzero. For
                    // example, a day 3 of 10 with closing date 2 null gives the '得意先：締日２' error.
                    if((this.c_payment_month2 == null || this.c_payment_month2 == 0) && (this.c_payment_day2 == null || this.c_payment_day2 == 0) && (this.c_closing_date3 == null || this.c_closing_date3 == 0) && (this.c_payment_month3 == null || this.c_payment_month3 == 0) && (this.c_payment_day3 == null || this.c_payment_day3 == 0))
                    {
                        if (this.c_closing_date2 != null)
                        {
                            //締日２のみ必須チェック
                            if (this.c_closing_date2 == 0)
                                sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：締日２" });
                        }

                    }
                    else if(this.c_closing_date2 == null || this.c_closing_date2 == 0)
                    {
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：締日２" });
                    }

                    // The ordering check runs only after the required checks pass and only when
                    // both dates exist. IsDiffClosingDate needs closing date 1 to be strictly
                    // smaller, so 20 then 10, or 15 then 15, gives E0081.
                    if (sErrMsg == string.Empty && this.c_closing_date1 != null && this.c_closing_date2 != null)
                        sErrMsg = IsDiffClosingDate(this.c_closing_date1, this.c_closing_date2, "得意先：締日１", "得意先：締日２");
                    break;
                case "c_payment_month2":
                    // Skips the whole check when set 2 and set 3 carry no values. The expression
                    // !(x > 0) is true for null as well as 0, because a lifted comparison with
                    // null is false. The closing dates are tested only against null, so a closing
                    // date 2 of 0 still brings this column into scope, and an empty month then
                    // fails.
                    if (this.c_closing_date2 == null && !(this.c_payment_day2 > 0) && this.c_closing_date3 == null && !(this.c_payment_month3 > 0) && !(this.c_payment_day3 > 0))
                        break;

                    if (this.c_payment_month2 != null && this.c_payment_month2 != 0)
                    {
                        if (this.c_closing_date2 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date2.Value, this.c_payment_month2, this.c_payment_day2);

                    }
                    else
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件2：入金月" });
                    break;
                case "c_payment_day2":
                    // Uses the same scope rule as the month. The missing-day error is returned at
                    // once instead of through sErrMsg, which gives the same result.
                    if (this.c_closing_date2 == null && !(this.c_payment_month2 > 0) && this.c_closing_date3 == null && !(this.c_payment_month3 > 0) && !(this.c_payment_day3 > 0))
                        break;

                    if(this.c_payment_day2 != null && this.c_payment_day2 != 0)
                    {
                        if (this.c_closing_date2 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date2.Value, this.c_payment_month2, this.c_payment_day2);
                    }
                    else
                        return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件2：入金日" });
                    break;
                case "c_closing_date3": //締日２が指定なしの場合にも、締日３は必須エラーチェックが必要
                    // The first test can set E0003 for closing date 3. The second test compares
                    // closing dates 2 and 3 through IsDiffClosingDate whenever both are non-null,
                    // and in that case its result is what the method returns.
                    if ((this.c_closing_date3 == null && this.c_payment_month3 > 0) || this.c_payment_day3 > 0)
                    {
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：締日３" });
                    }

                    if (this.c_closing_date2 != null && this.c_closing_date3 != null)
                        sErrMsg = IsDiffClosingDate(this.c_closing_date2, this.c_closing_date3, "得意先：締日２", "得意先：締日３");
                    break;
                case "c_payment_month3":
                    // Set 3 is checked only when closing date 3 exists or day 3 is positive. After
                    // that, an empty month fails, and a present month is compared with closing
                    // date 3.
                    if (this.c_closing_date3 == null && !(this.c_payment_day3 > 0))
                        break;

                    if (this.c_payment_month3 != null && this.c_payment_month3 != 0)
                    {
                        if (this.c_closing_date3 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date3.Value, this.c_payment_month3, this.c_payment_day3);

                    }
                    else
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件3：入金月" });
                    break;
                case "c_payment_day3":
                    if (this.c_closing_date3 == null && !(this.c_payment_month3 > 0))
                        break;

                    // Same as the month 3 case, but the missing-day error is returned directly.
                    if (this.c_payment_day3 != null && this.c_payment_day3 != 0)
                    {
                        if (this.c_closing_date3 != null)
                            sErrMsg = PaymentDateValidation(this.c_closing_date3.Value, this.c_payment_month3, this.c_payment_day3);
                    }
                    else
                        return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "請求条件3：入金日" });
                    break;
                case "c_credit_limit":
                    {
                        // Rejects limits above int.MaxValue (2147483647) and passes that maximum
                        // as the message argument.
                        if (this.c_credit_limit > System.Int32.MaxValue)
                            sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0040,
                                    new string[] { System.Int32.MaxValue.ToString() });
                    }
                    break;

                case "c_tax_fraction_processing":
                    // Tax fraction processing is required on the customer side, so null and 0
                    // fail. The other tax and category columns routed here have no case and pass.
                    if (this.c_tax_fraction_processing == null || this.c_tax_fraction_processing == 0)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "得意先：税端数処理" });
                    break;
                case "c_memo":
                    sErrMsg = MemoValidation(colname);
                    break;
                #endregion
            }

            return sErrMsg;
        }
        #endregion

        #region D09 仕入先系
        /// <summary>
        /// The supplier counterpart of CustomerValidation. It uses the same name-based dispatch,
        /// but the date comparisons pass isSupplier as true.
        /// </summary>
        public string SupplierValidation(string colname)
        {
            string sErrMsg = string.Empty;
            // Supplier fields are skipped entirely while supplier_flag is zero, which matches the
            // customer gate.
            if (this.supplier_flag == 0)
                return sErrMsg;

            switch (colname)
            {
                #region 仕入先
                case "s_unit_price_determination":
                    if (this.s_unit_price_determination == null || this.s_unit_price_determination == 0)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "仕入先：単価決定区分" });
                    break;
                case "s_standard_purchase_rate":
                    // Applies the same 3-integer, 2-fraction digit rule as the customer sales
                    // rate. A null rate fails only when IsRequiredSupplierStandardPurchaseRate is
                    // true.
                    if (this.s_standard_purchase_rate == null && this.IsRequiredSupplierStandardPurchaseRate == true)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0001, new[] { "標準仕入掛率" });
                    else if (this.s_standard_purchase_rate > 0)
                    {
                        string sSetUriRitsu = this.s_standard_purchase_rate.ToString();
                        string sSetUriRitsuSei = string.Empty;
                        string sSetUriRitsuSyo = string.Empty;

                        int wArrayNum = sSetUriRitsu.IndexOf(".");
                        if (wArrayNum > -1)
                        {
                            sSetUriRitsuSei = sSetUriRitsu.Substring(0, wArrayNum);
                            sSetUriRitsuSyo = sSetUriRitsu.Substring(wArrayNum + 1);
                        }
                        else
                        {
                            sSetUriRitsuSei = sSetUriRitsu;
                        }

                        if (sSetUriRitsuSei.Length > 3 || sSetUriRitsuSyo.Length > 2)
                            sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0040, new[] { "仕入先：標準販売掛率は「整数3桁、小数2桁」" });
                    }
                    break;
                case "purchase_social_insurance_charge_rate":
                    // The social insurance rate is never required. Only positive values get the
                    // digit-count check, so 15.25 passes and 15.255 fails.
                    if (this.purchase_social_insurance_charge_rate > 0)
                    {
                        string sSetUriRitsu = this.purchase_social_insurance_charge_rate.ToString();
                        string sSetUriRitsuSei = string.Empty;
                        string sSetUriRitsuSyo = string.Empty;

                        int wArrayNum = sSetUriRitsu.IndexOf(".");
                        if (wArrayNum > -1)
                        {
                            sSetUriRitsuSei = sSetUriRitsu.Substring(0, wArrayNum);
                            sSetUriRitsuSyo = sSetUriRitsu.Substring(wArrayNum + 1);
                        }
                        else
                        {
                            sSetUriRitsuSei = sSetUriRitsu;
                        }

                        if (sSetUriRitsuSei.Length > 3 || sSetUriRitsuSyo.Length > 2)
                            sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0040, new[] { "仕入先：社会保険料率は「整数3桁、小数2桁」" });
                    }
                    break;
                case "s_closing_date":
                    // A null closing date fails. When the closing date, month and day are all
                    // present, the date comparison runs with isSupplier set to true. The two
                    // branches cannot both apply, because the second one needs a non-null closing
                    // date.
                    if (this.s_closing_date == null)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "支払先：締日" });

                    if (this.s_closing_date != null && this.s_payment_day != null && this.s_payment_month != null)
                        sErrMsg = PaymentDateValidation(this.s_closing_date.Value, this.s_payment_month, this.s_payment_day, true);

                    break;
                case "s_payment_month":
                    // Uses the same rule as the customer month: a closing date of 0 lets the month
                    // stay empty, and any other closing date needs a nonzero month.
                    if (this.s_closing_date == 0 || (this.s_payment_month != null && this.s_payment_month != 0))
                    {
                        if (this.s_closing_date != null)
                            sErrMsg = PaymentDateValidation(this.s_closing_date.Value, this.s_payment_month, this.s_payment_day, true);

                    }
                    else
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "支払条件：支払月" });
                    break;
                case "s_payment_day":
                    if (this.s_closing_date == 0 || (this.s_payment_day != null && this.s_payment_day != 0))
                    {
                        // These extra guards skip the comparison when the closing date is 0 or the
                        // month is missing. PaymentDateValidation would return empty in both of
                        // those cases anyway, so the result is the same.
                        if (this.s_closing_date != null && this.s_closing_date != 0 && this.s_payment_month != null)
                            sErrMsg = PaymentDateValidation(this.s_closing_date.Value, this.s_payment_month, this.s_payment_day, true);
                    }
                    else
                        return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "支払条件：支払日" });
                    break;
                case "s_credit_limit":
                    {
                        // Uses the same int.MaxValue ceiling as c_credit_limit.
                        if (this.s_credit_limit > System.Int32.MaxValue)
                            sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0040,
                                    new string[] { System.Int32.MaxValue.ToString() });
                    }
                    break;
                case "s_tax_fraction_processing":
                    if (this.s_tax_fraction_processing == null || this.s_tax_fraction_processing == 0)
                        sErrMsg = ShowMessage.GetErrorMessage(MessageError.E0003, new[] { "仕入先：税端数処理" });
                    break;
                case "s_memo":
                    sErrMsg = MemoValidation(colname);
                    break;
                #endregion
            }

            return sErrMsg;
        }

        /// <summary>
        /// 締日が同じ、または小さい場合のチェック
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="name1"></param>
        /// <param name="name2"></param>
        /// <returns></returns>
        private string IsDiffClosingDate(byte? date1, byte? date2, string name1, string name2)
        {
            // Both callers check the two dates for null before calling, which .Value needs. Equal
            // or descending dates, such as 10 and 10, give E0081 without arguments.
            if (date1.Value >= date2.Value)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0081);
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks that the payment date implied by a closing day, a payment month code and a
        /// payment day does not fall before the closing date. The isSupplier flag changes only the
        /// wording of the third message argument.
        /// </summary>
        private string PaymentDateValidation(byte closingDate, byte? month, byte? day, bool isSupplier = false)
        {
            // There is nothing to compare unless the month, the day and the closing date are all
            // nonzero. Incomplete input is left to the required-field checks in the callers.
            if (month == null || month == 0 || day == null || day == 0)
                return string.Empty;

            if (closingDate == 0)
                return string.Empty;

            // The current date is taken as UTC plus nine hours, and only its year and month are
            // used. The comparison is anchored to the current month, so the same input can give a
            // different result in a month of a different length.
            DateTime now = DateTime.UtcNow.AddHours(9);
            int year = now.Year;
            int nowMonth = now.Month;

            DateTime close = new DateTime();
            DateTime date = new DateTime();

            // A closing day of 30 stands for month-end: the first of the month plus one month
            // minus one day, such as 30 April or 28/29 February. Any other value is used directly
            // as the day number. It must exist in the current month, or the DateTime constructor
            // throws ArgumentOutOfRangeException, as 29 does in a February without a leap day.
            if (closingDate == 30)//末日
            {
                close = new DateTime(year, nowMonth, 1);
                close = close.AddMonths(1).AddDays(-1);
            }
            else
            {
                close = new DateTime(year, nowMonth, closingDate);
            }

            // The payment day follows the same rule, where 30 means the last day of the current
            // month.
            if (day == 30)//末日
            {
                date = new DateTime(year, nowMonth, 1);
                date = date.AddMonths(1).AddDays(-1);
            }
            else
            {
                date = new DateTime(year, nowMonth, day.Value);
            }

            // Month 2 moves the payment date one month later, and month 3 moves it two months
            // later; 1 or any other value keeps it in the closing month. AddMonths clamps to the
            // last valid day, so a month-end payment in January moved by one month lands on the
            // last day of February.
            switch (month)
            {
                case 2: date = date.AddMonths(1); break;
                case 3: date = date.AddMonths(2); break;
            }

            // Only a closing date strictly after the payment date fails. In a 30-day month,
            // closing 25 with month 1 and day 10 gives 25th > 10th and so E0059. With month 2 the
            // payment date becomes the 10th of next month and passes. Closing 30 with day 30 in
            // the same month gives equal dates and passes.
            if (close > date)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0059, new string[] { "締日", "以降の日付", isSupplier ? "支払日" : "入金日" });
            }

            return string.Empty;
        }
        #endregion
    }
}
