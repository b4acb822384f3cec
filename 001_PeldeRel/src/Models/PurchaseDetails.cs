/*
 * Extends t_purchase_bases with supplier, tax-calculation, staff and slip-document state for
 * purchase orders and purchase slips. Each value sits behind a property whose setter calls
 * RaisePropertyChanged only when the value differs. The header and letter setters write this
 * record's id, or 0 when id is null, into an incoming object whose t_purchase_base_id is still 0.
 * Display-only getters derive postal, address and visibility values from the same backing fields.
 * DeepCopy creates a fresh instance and fills only the order and purchase headers and detail
 * lists, through SetCopy's reflection, plus a cloned letter.
 */
using Livet;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using PeldeRel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入発注書、仕入書
    /// </summary>
    public class PurchaseDetails : t_purchase_bases
    {
        /// <summary> 取引先種別 </summary>
        private byte? _supplier_type;

        /// <summary> 郵便番号 </summary>
        private string _postal_code;

        /// <summary> 都道府県 </summary>
        private string _prefectures_name;

        /// <summary> 住所1 </summary>
        private string _address_1;

        /// <summary> 住所2 </summary>
        private string _address_2;

        /// <summary> 単価決定区分 </summary>
        private byte? _unit_price_determination;

        /// <summary> 締日1 </summary>
        private byte? _closing_date1;

        /// <summary> 与信限度額 </summary>
        private decimal? _credit_limit;

        /// <summary> 与信警告フラグ </summary>
        private byte? _payment_flag;

        /// <summary> 消費税計算-請求単位 </summary>
        private byte? _tax_classification = 0;

        /// <summary> 消費税計算-税額端数処理 </summary>
        private byte? _tax_fraction_processing = 0;

        /// <summary> 消費税計算-税率端数処理 </summary>
        private short? _taxable_unit;

        /// <summary> 消費税計算-端数丸め </summary>
        private short? _rounding_fractional;

        /// <summary> 消費税計算-端数処理 </summary>
        private short? _fractional_processing;

        /// <summary> 最終締日 </summary>
        private DateTime? _last_closing_date;

        /// <summary> 納品先電話番号 </summary>
        private string _d_tell_number;

        /// <summary> 発注者-事業所長 </summary>
        private string _d_representative_name;

        /// <summary> 弊社担当者コード </summary>
        private string _c_staff_cd;

        /// <summary> 弊社担当名 </summary>
        private string _c_staff_name;

        /// <summary> 弊社担当番号 </summary>
        private string _c_tell_number;

        /// <summary> 弊社FAX番号 </summary>
        private string _c_fax_number;

        /// <summary> 伝票用筆記パターンリスト </summary>
        private List<m_slip_item_patterns> _m_slip_item_patterns;

        /// <summary> 伝票筆記パターン </summary>
        private m_slip_item_patterns _m_slip_item_pattern;

        /// <summary> 発注・仕入ヘッダ情報 </summary>
        private t_project_slip_headers _t_purchase_slip_order_headers = new t_project_slip_headers();

        /// <summary> 発注・仕入明細情報 </summary>
        private List<t_project_slip_details> _t_purchase_slip_order_details = new List<t_project_slip_details>();

        /// <summary> 仕入ヘッダ情報 </summary>
        private t_project_slip_headers _t_purchase_slip_purchase_headers = new t_project_slip_headers();

        /// <summary> 仕入明細情報 </summary>
        private List<t_project_slip_details> _t_purchase_slip_purchase_details = new List<t_project_slip_details>();

        /// <summary> 仕入文書情報 </summary>
        private t_purchase_slip_letters _t_purchase_slip_letter = new t_purchase_slip_letters();
        
        /// <summary> 敬称 </summary>
        private string _honorific_title = "様";

        /// <summary> 仕入文書印刷画面 印刷保存ダイアログ表示フラグ</summary>
        private bool _dispSaveDialogFlag;

        /// <summary> エラー状態フラグ </summary>
        private bool _isError;

        /// <summary> タイトル </summary>
        private string _dTargetDisp;

        /// <summary>
        /// 取引先種別 (get/set)
        /// </summary>
        public byte? supplier_type
        {
            get { return _supplier_type; }
            set
            {
                // Nullable comparison treats null as equal to null and a value as never equal to
                // null. Assigning null over null, or the same byte again, therefore returns before
                // any notification. Every setter here uses this guard, so bindings are told only
                // of real changes.
                if (_supplier_type == value)
                {
                    return;
                }
                _supplier_type = value;
                // The name raised must be the property's name, not the field's, for bindings on
                // supplier_type to refresh; nameof keeps the two in step if the property is
                // renamed.
                RaisePropertyChanged(nameof(supplier_type));
            }
        }
        /// <summary>
        /// 郵便番号 (get/set)
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                // String == compares contents, so assigning an equal but separate string does not
                // notify. An empty string and null count as different, so switching between them
                // does notify.
                if (_postal_code == value)
                {
                    return;
                }
                _postal_code = value;
                RaisePropertyChanged(nameof(postal_code));
            }
        }
        /// <summary>
        /// 都道府県 (get/set)
        /// </summary>
        public string prefectures_name
        {
            get { return _prefectures_name; }
            set
            {
                if (_prefectures_name == value)
                {
                    return;
                }
                _prefectures_name = value;
                RaisePropertyChanged(nameof(prefectures_name));
            }
        }

        /// <summary>
        /// 住所1 (get/set)
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 == value)
                {
                    return;
                }
                _address_1 = value;
                RaisePropertyChanged(nameof(address_1));
            }
        }
        /// <summary>
        /// 住所2 (get/set)
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 == value)
                {
                    return;
                }
                _address_2 = value;
                RaisePropertyChanged(nameof(address_2));
            }
        }
        /// <summary>
        /// 単価決定区分 (get/set)
        /// </summary>
        public byte? s_unit_price_determination
        {
            // The property carries an s_ prefix that its field lacks, and both bindings and the
            // notification use the prefixed name.
            get { return _unit_price_determination; }
            set
            {
                if (_unit_price_determination == value)
                {
                    return;
                }
                _unit_price_determination = value;
                RaisePropertyChanged(nameof(s_unit_price_determination));
            }
        }
        /// <summary>
        /// 締日1 (get/set)
        /// </summary>
        public byte? s_closing_date1
        {
            get { return _closing_date1; }
            set
            {
                if (_closing_date1 == value)
                {
                    return;
                }
                _closing_date1 = value;
                RaisePropertyChanged(nameof(s_closing_date1));
            }
        }
        /// <summary>
        /// 与信限度額 (get/set)
        /// </summary>
        public decimal? s_credit_limit
        {
            get { return _credit_limit; }
            set
            {
                // Decimal equality ignores scale. Assigning 100.00 while 100.0 is held counts as
                // no change, so the stored value keeps its old scale and no notification is
                // raised.
                if (_credit_limit == value)
                {
                    return;
                }
                _credit_limit = value;
                RaisePropertyChanged(nameof(s_credit_limit));
            }
        }
        /// <summary>
        /// 与信警告フラグ (get/set)
        /// </summary>
        public byte? s_payment_flag
        {
            get { return _payment_flag; }
            set
            {
                if (_payment_flag == value)
                {
                    return;
                }
                _payment_flag = value;
                RaisePropertyChanged(nameof(s_payment_flag));
            }
        }

        /// <summary>
        /// 消費税計算-請求単位 (get/set)
        /// </summary>
        public byte? s_tax_classification
        {
            // The field is initialised to 0, not null, so a read before any assignment yields 0
            // and a first assignment of 0 is ignored.
            get { return _tax_classification; }
            set
            {
                if (_tax_classification == value)
                    return;

                _tax_classification = value;

                // Unlike most setters here, this one also sets IsChanged. For example, setting 1
                // over the initial 0 sets IsChanged and notifies, while a second 1 changes
                // nothing. Setting 0 again leaves IsChanged true, since this setter never clears
                // it.
                IsChanged = true;

                RaisePropertyChanged(nameof(s_tax_classification));
            }
        }

        /// <summary>
        /// 消費税計算-税率端数処理 (get/set)
        /// </summary>
        public short? s_taxable_unit
        {
            get { return _taxable_unit; }
            set
            {
                if (_taxable_unit == value)
                {
                    return;
                }
                _taxable_unit = value;
                RaisePropertyChanged(nameof(s_taxable_unit));
            }
        }

        /// <summary>
        /// 消費税計算-税額端数処理 (get/set)
        /// </summary>
        public byte? s_tax_fraction_processing
        {
            get { return _tax_fraction_processing; }
            set
            {
                if (_tax_fraction_processing == value)
                    return;

                _tax_fraction_processing = value;

                // This setter marks IsChanged the same way as s_tax_classification.
                // s_taxable_unit, s_rounding_fractional and s_fractional_processing do not set
                // IsChanged, so changing only those leaves IsChanged as it was.
                IsChanged = true;

                RaisePropertyChanged(nameof(s_tax_fraction_processing));
            }
        }

        /// <summary>
        /// 消費税計算-端数丸め (get/set)
        /// </summary>
        public short? s_rounding_fractional
        {
            get { return _rounding_fractional; }
            set
            {
                if (_rounding_fractional == value)
                {
                    return;
                }
                _rounding_fractional = value;
                RaisePropertyChanged(nameof(s_rounding_fractional));
            }
        }
        /// <summary>
        /// 消費税計算-端数処理 (get/set)
        /// </summary>
        public short? s_fractional_processing
        {
            get { return _fractional_processing; }
            set
            {
                if (_fractional_processing == value)
                {
                    return;
                }
                _fractional_processing = value;
                RaisePropertyChanged(nameof(s_fractional_processing));
            }
        }
        /// <summary>
        /// 前回締日(get/set)
        /// </summary>
        public DateTime? last_payment_closing_date
        {
            get { return _last_closing_date; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. The same ticks marked
                // Local and then Utc count as equal, so the second assignment is dropped.
                if (_last_closing_date == value)
                {
                    return;
                }
                _last_closing_date = value;
                RaisePropertyChanged(nameof(last_payment_closing_date));
            }
        }

        /// <summary>
        /// 納品先電話番号 (get/set)
        /// </summary>
        public string d_tell_number
        {
            get { return _d_tell_number; }
            set
            {
                if (_d_tell_number == value)
                {
                    return;
                }
                _d_tell_number = value;
                RaisePropertyChanged(nameof(d_tell_number));
            }
        }
        /// <summary>
        /// 発注者-事業所長 (get/set)
        /// </summary>
        public string d_representative_name
        {
            get { return _d_representative_name; }
            set
            {
                if (_d_representative_name == value)
                {
                    return;
                }
                _d_representative_name = value;
                RaisePropertyChanged(nameof(d_representative_name));
            }
        }
        /// <summary>
        /// 弊社担当者コード (get/set)
        /// </summary>
        public string c_staff_cd
        {
            get { return _c_staff_cd; }
            set
            {
                if (_c_staff_cd == value)
                {
                    return;
                }
                _c_staff_cd = value;
                RaisePropertyChanged(nameof(c_staff_cd));
            }
        }
        /// <summary>
        /// 弊社担当者名 (get/set)
        /// </summary>
        public string c_staff_name
        {
            get { return _c_staff_name; }
            set
            {
                if (_c_staff_name == value)
                {
                    return;
                }
                _c_staff_name = value;
                RaisePropertyChanged(nameof(c_staff_name));
            }
        }

        /// <summary>
        /// 担当者の表示
        /// </summary>
        public bool IsDispStaff
        {
            get
            {
                // A whitespace-only name counts as absent, so "  " gives false. The value is
                // computed on each read, and c_staff_name's setter raises a notification only for
                // c_staff_name, not for IsDispStaff.
                if (!string.IsNullOrWhiteSpace(_c_staff_name))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// 弊社担当番号(get/set)
        /// </summary>
        public string c_tell_number
        {
            get { return _c_tell_number; }
            set
            {
                if (_c_tell_number == value)
                {
                    return;
                }
                _c_tell_number = value;
                RaisePropertyChanged(nameof(c_tell_number));
            }
        }

        /// <summary>
        /// 担当者番号の表示
        /// </summary>
        public bool IsDispTell
        {
            get
            {
                // Same rule as IsDispStaff, applied to c_tell_number.
                if (!string.IsNullOrWhiteSpace(_c_tell_number))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// 弊社FAX番号(get/set)
        /// </summary>
        public string c_fax_number
        {
            get { return _c_fax_number; }
            set
            {
                if (_c_fax_number == value)
                {
                    return;
                }
                _c_fax_number = value;
                RaisePropertyChanged(nameof(c_fax_number));
            }
        }

        /// <summary>
        /// 担当者Faxの表示
        /// </summary>
        public bool IsDispFax
        {
            get
            {
                // Same rule as IsDispStaff, applied to c_fax_number.
                if (!string.IsNullOrWhiteSpace(_c_fax_number))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// 発注・仕入ヘッダ情報 (get/set)
        /// </summary>
        public t_project_slip_headers t_purchase_slip_order_header
        {
            get { return _t_purchase_slip_order_headers; }
            set
            {
                // The guard runs before stamping, so assigning the header already held neither
                // stamps it again nor notifies.
                if (_t_purchase_slip_order_headers == value)
                {
                    return;
                }
                // A null header is stored as is. Otherwise a header whose t_purchase_base_id is 0
                // takes this record's id: with id 15, base id 0 becomes 15, while base id 7 stays
                // 7. The incoming object itself is changed, so the caller's reference sees the new
                // id.
                if (value!=null)
                {
                    if (value.t_purchase_base_id == 0)
                    {
                        value.t_purchase_base_id = id ?? 0;
                    }
                }

                _t_purchase_slip_order_headers = value;
                RaisePropertyChanged(nameof(t_purchase_slip_order_header));
            }
        }

        /// <summary>
        /// 発注・仕入明細情報 (get/set)
        /// </summary>
        public List<t_project_slip_details> t_purchase_slip_order_details
        {
            get { return _t_purchase_slip_order_details; }
            set
            {
                // Detail lists get no id stamping, unlike the headers. The list is stored by
                // reference, so later edits through the caller's reference show here without a
                // notification.
                if (_t_purchase_slip_order_details == value)
                {
                    return;
                }
                _t_purchase_slip_order_details = value;
                RaisePropertyChanged(nameof(t_purchase_slip_order_details));
            }
        }

        /// <summary>
        /// 仕入発注書ヘッダー情報 (get/set)
        /// </summary>
        public t_project_slip_headers t_purchase_slip_purchase_header
        {
            get { return _t_purchase_slip_purchase_headers; }
            set
            {
                if (_t_purchase_slip_purchase_headers == value)
                {
                    return;
                }

                // Same stamping as t_purchase_slip_order_header, applied to the purchase-slip
                // header. The header created by the field initializer never passed through a
                // setter, so it was never stamped.
                if (value!=null)
                {
                    if (value.t_purchase_base_id == 0)
                    {
                        value.t_purchase_base_id = id??0;
                    }
                }

                _t_purchase_slip_purchase_headers = value;
                RaisePropertyChanged(nameof(t_purchase_slip_purchase_header));
            }
        }
        /// <summary>
        /// 仕入発注書明細情報 (get/set)
        /// </summary>
        public List<t_project_slip_details> t_purchase_slip_purchase_details
        {
            get { return _t_purchase_slip_purchase_details; }
            set
            {
                if (_t_purchase_slip_purchase_details == value)
                {
                    return;
                }
                _t_purchase_slip_purchase_details = value;
                RaisePropertyChanged(nameof(t_purchase_slip_purchase_details));
            }
        }

        /// <summary>
        /// 伝票文書情報 (get/set)
        /// </summary>
        public t_purchase_slip_letters t_purchase_slip_letter
        {
            get { return _t_purchase_slip_letter; }
            set
            {
                // Same stamping rule with the guard inverted, so assigning the letter already held
                // does nothing.
                if (_t_purchase_slip_letter != value)
                {
                    if (value != null)
                    {
                        if (value.t_purchase_base_id == 0)
                        {
                            value.t_purchase_base_id = id ?? 0;
                        }
                    }

                    _t_purchase_slip_letter = value;
                    RaisePropertyChanged(nameof(t_purchase_slip_letter));
                }
            }
        }

        /// <summary>
        /// 伝票用筆記パターン (get/set)
        /// </summary>
        public List<m_slip_item_patterns> m_slip_item_patterns
        {
            get { return _m_slip_item_patterns; }
            set
            {
                // Unlike the header and detail fields, this list has no initializer and is null
                // until assigned.
                if (_m_slip_item_patterns != value)
                {
                    _m_slip_item_patterns = value;
                    RaisePropertyChanged(nameof(m_slip_item_patterns));
                }
            }
        }

        /// <summary>
        /// 伝票筆記パターン (get/set)
        /// </summary>
        public m_slip_item_patterns m_slip_item_pattern
        {
            get { return _m_slip_item_pattern; }

            set
            {
                if (_m_slip_item_pattern == value)
                {
                    return;
                }
                _m_slip_item_pattern = value;

                RaisePropertyChanged(nameof(m_slip_item_pattern));
            }
        }

        /// <summary>
        /// 敬称 (get/set)
        /// </summary>
        public string honorific_title
        {
            get { return _honorific_title; }
            set
            {
                // The field defaults to 様, which the title shows until a caller assigns another
                // value, null or empty included.
                if (_honorific_title != value)
                {
                    _honorific_title = value;
                    RaisePropertyChanged(nameof(honorific_title));
                }
            }
        }

        /// <summary>
        /// 仕入文書印刷画面 印刷保存ダイアログ表示フラグ(get/set)
        /// </summary>
        public bool DispSaveDialogFlag
        {
            get { return _dispSaveDialogFlag; }
            set
            {
                if(_dispSaveDialogFlag != value)
                {
                    _dispSaveDialogFlag = value;
                    RaisePropertyChanged(nameof(DispSaveDialogFlag));
                }
            }
        }
        /// <summary>
        /// エラー状態フラグ (get/set)
        /// </summary>
        public bool IsError
        {
            get { return _isError; }
            set
            {
                if (_isError != value)
                {
                    _isError = value;
                    RaisePropertyChanged(nameof(IsError));
                }
            }
        }

        //-----------------------------------------------------
        // 表示項目用プロパティ
        //-----------------------------------------------------

        /// <summary>
        /// 郵便番号（〒付き）(get)
        /// </summary>
        public string dispPostcode
        {
            get
            {
                // Only null and empty count as missing. "123-4567" gives "〒123-4567", while a
                // whitespace-only code still gets the mark.
                if (!String.IsNullOrEmpty(postal_code))
                {
                    return "〒" + postal_code;
                }
                return "";
            }
        }
        /// <summary>
        /// 住所
        /// </summary>
        public string dispAddress => prefectures_name + address_1 + address_2;

        /// <summary>
        /// タイトル (get/set)
        /// </summary>
        public string DTargetDisp
        {
            get { return _dTargetDisp; }
            set
            {
                if (_dTargetDisp != value)
                {
                    _dTargetDisp = value;
                    RaisePropertyChanged(nameof(DTargetDisp));
                }
            }
        }

        /// <summary>
        /// 仕入Modelのクローン作成
        /// </summary>
        /// <returns></returns>
        public PurchaseDetails Clone()
        {
            // MemberwiseClone makes a shallow copy. The clone holds the same header, letter and
            // list objects as this instance, so editing them through either one affects both.
            return (PurchaseDetails)this.MemberwiseClone();
        }

        /// <summary>
        /// 仕入Modelのディープコピーを返します。
        /// </summary>
        /// <returns>コピーされたPurchaseDetails</returns>
        public object DeepCopy()
        {
            // The result starts as a new instance, so only what is assigned below is copied.
            // Supplier, tax, staff and inherited values keep whatever a new instance has.
            var resultModel = new PurchaseDetails();

            // A shallow clone refers to the same objects as this instance, so the sources read
            // below are this instance's own header, lists and letter.
            var baseModel = Clone();

            if (baseModel != null)
            {
                //発注書
                SetCopy(SlipEnum.Type.BuyPurchaseOrder, baseModel, resultModel);
                //仕入書
                SetCopy(SlipEnum.Type.BuyStockingDoc, baseModel, resultModel);

                //文書情報
                resultModel.t_purchase_slip_letter = baseModel.t_purchase_slip_letter.Clone();
            }

            return resultModel;
        }

        /// <summary>
        /// 値の複製してセットします
        /// </summary>
        /// <param name="setEnum">判別区分</param>
        /// <param name="purchaseDetails">全体ベースのPurchaseDetails</param>
        /// <param name="purchaseDetail">コピー先のPurchaseDetails</param>
        public void SetCopy(
            SlipEnum.Type setEnum,
            PurchaseDetails purchaseDetails,
            PurchaseDetails purchaseDetail)
        {
            var codeDetails = new List<t_project_slip_details>();

            codeDetails = new List<t_project_slip_details>();

            var str = string.Empty;
            // The slip type picks the infix of the property names. Any type other than the two
            // shown returns with the target unchanged.
            switch (setEnum)
            {
                case SlipEnum.Type.BuyPurchaseOrder: //発注書
                    str = "order";
                    break;
                case SlipEnum.Type.BuyStockingDoc://仕入書
                    str = "purchase";
                    break;
                default:
                    return;
            }

            // GetProperty returns null for a name that does not exist, and the GetValue that
            // follows then throws. Renaming any of the four t_purchase_slip_ properties therefore
            // stops copying with no visible error, because the catch below swallows the exception.
            try
            {

                // With str set to "order", this reads t_purchase_slip_order_details and, next,
                // t_purchase_slip_order_header from the source.
                var det = (List<t_project_slip_details>)purchaseDetails.GetType().GetProperty("t_purchase_slip_" + str + "_details").GetValue(purchaseDetails);

                var hea = (t_project_slip_headers)purchaseDetails.GetType().GetProperty("t_purchase_slip_"+ str + "_header").GetValue(purchaseDetails);

                // Each detail is replaced by its own Clone result in a new list, so the target
                // never shares the source's list object. A null list or a null item throws before
                // anything is set, leaving the target's details and header as they were.
                foreach (var detail in det)
                {
                    codeDetails.Add(detail.Clone());
                }

                // SetValue goes through the public setters, so the equality guards run,
                // notifications are raised and the header setter stamps the target's id into a
                // cloned header whose t_purchase_base_id is 0. The details are set first: if the
                // header is null, hea.Clone() throws after the details are replaced, and the
                // target keeps its old header.
                purchaseDetail.GetType().GetProperty("t_purchase_slip_" + str + "_details").SetValue(purchaseDetail, codeDetails);
                purchaseDetail.GetType().GetProperty("t_purchase_slip_" + str + "_header").SetValue(purchaseDetail, hea.Clone());

            }
            catch { }
        }
    }
}
