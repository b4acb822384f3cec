/*
 * Extends the t_purchase_bases record for one purchase with order and purchase slip totals, staff
 * and lock fields, and status-driven input state. Validation has two entry points over the same
 * private rule methods. The IDataErrorInfo indexer runs the one rule for a bound property name,
 * and RegistValid runs all thirteen in a fixed order. Each rule returns string.Empty on success.
 * The PurchaseStatus setter is the hub: it writes the base status byte, decides which date input
 * is enabled and fills that date when it is empty. The date rules then read the same status. The
 * three date enable flags are combined with the lock derived from p_lock_flag, and Clone returns a
 * shallow copy.
 */
using System;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// Adds IDataErrorInfo on top of the base record. status, the date fields, print_setting,
    /// IsChanged and the address, memo and code fields used here come from the base class.
    /// </summary>
    public class PurchaseBases : t_purchase_bases, IDataErrorInfo
    {
        #region メンバ変数

        /// <summary>
        /// 発注伝票更新
        /// </summary>
        private byte _slip_order_update;

        /// <summary>
        /// 仕入伝票更新
        /// </summary>
        private byte _slip_purchase_update;

        /// <summary>
        /// 発注日
        /// </summary>
        private DateTime? _o_slip_date;

        /// <summary>
        /// 発注合計
        /// </summary>
        private decimal? _o_total_amount;

        /// <summary>
        /// 発注消費税
        /// </summary>
        private decimal? _o_tax_amount;

        /// <summary>
        /// 仕入日
        /// </summary>
        private DateTime? _p_slip_date;

        /// <summary>
        /// 仕入合計
        /// </summary>
        private decimal? _p_total_amount;

        /// <summary>
        /// 仕入消費税
        /// </summary>
        private decimal? _p_tax_amount;

        /// <summary>
        /// These are public fields rather than properties, so assigning them raises no notification
        /// and they play no part in validation or in PurchaseStatus.
        /// </summary>
        public DateTime? initialOrderDate;

        public DateTime? initialOrderCancelDate;

        public DateTime? initialPurchaseDate;

        /// <summary>
        /// 税区分
        /// </summary>
        private byte? _tax_classification;
        #endregion

        #region LookUPId

        /// <summary>
        /// Always empty: no object-level error is reported, only per-property errors through the
        /// indexer. JsonIgnore keeps both Error and the indexer out of Json.NET serialization.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// プロパティチェック
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        /// <returns>チェック結果</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Starts as null, so a property name with no case returns null, which a binding
                // treats as no error.
                string result = null;
                switch (columnName)
                {
                    // Each case string must exactly match the bound property name. If a property
                    // is renamed without updating its case, its check stops running through the
                    // indexer.
                    case "purchase_name":
                        result = purchase_name_validation();
                        break;
                    case "PurchaseStatus":
                        result = purchase_status_validation();
                        break;
                    case "supplier_cd":
                        result = supplier_cd_validation();
                        break;
                    case "d_postal_code":
                        result = d_postal_code_validation();
                        break;
                    case "m_prefecture_id":
                        result = m_prefecture_id_validation();
                        break;
                    case "d_address_1":
                        result = d_addr_1_validation();
                        break;
                    case "d_address_2":
                        result = d_addr_2_validation();
                        break;
                    case "memo":
                        result = memo_validation();
                        break;
                    case "payment_expected_date":
                        result = payment_expected_date_validation();
                        break;
                    //仕入日
                    case "purchase_date":
                        result = purchase_date_validation();
                        break;
                    //発注破棄日
                    case "order_cancel_date":
                        result = order_cancel_date_validation();
                        break;
                    //発注日
                    case "order_date":
                        result = order_date_validation();
                        break;
                    case "purchase_manage_code":
                        result = purchase_manage_code_validation();
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 値チェック有効
        /// </summary>
        /// <returns>false:NG</returns>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 保守条件エラーチェック
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        public List<string> RegistValid()
        {
            // Runs every rule whatever the earlier results, so the list holds one message per
            // failing field in this order. For example, a record in Purchasing status with no
            // purchase name and no purchase date yields two messages, with the name message first.
            var validMessages = new List<string>()
            {
                purchase_name_validation(),
                purchase_status_validation(),
                supplier_cd_validation(),
                d_postal_code_validation(),
                m_prefecture_id_validation(),
                d_addr_1_validation(),
                d_addr_2_validation(),
                memo_validation(),
                payment_expected_date_validation(),
                //仕入日
                purchase_date_validation(),
                //発注破棄日
                order_cancel_date_validation(),
                //発注日
                order_date_validation(),
                purchase_manage_code_validation()
            };
            // Drops the rules that passed, since they return string.Empty; IsRegistValid is true
            // only when nothing is left.
            validMessages.RemoveAll(s => s == string.Empty);
            return validMessages;
        }
        
        private string purchase_name_validation()
        {
            string propName = "購買案件名";
            // IsNullOrWhiteSpace treats a name made only of spaces as missing, which gives the
            // E0001 message.
            if(string.IsNullOrWhiteSpace(purchase_name))
                return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
            return string.Empty;
        }
        
        private string purchase_status_validation()
        {
            string propName = "ステータス";
            // Fails only for the None status value; every other value passes, including one
            // outside the enum.
            if(status == (byte)PurchaseSlipEnum.Status.None)
                return ShowMessage.GetErrorMessage(MessageError.E0003, propName);
            return string.Empty;
        }

        private string supplier_cd_validation()
        {
            string propName = "仕入先";
            if (string.IsNullOrWhiteSpace(supplier_cd))
                return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
            return string.Empty;
        }

        private string d_postal_code_validation()
        {
            string propName = "郵便番号";
            
            // Null, empty or whitespace-only input passes, so the postal code is optional.
            if (!string.IsNullOrWhiteSpace(d_postal_code))
            {
                // Length is checked before format. A nine-character value therefore gets the E0047
                // length message and never reaches ValidationString.IsPostCode, while up to eight
                // characters go on to the format check.
                if (d_postal_code.Length > 8)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, propName);

                // 郵便番号チェック
                if (!ValidationString.IsPostCode(d_postal_code))
                    return ShowMessage.GetErrorMessage(MessageError.E0069, propName);
            }

            return string.Empty;
        }

        private string m_prefecture_id_validation()
        {
            return string.Empty;
        }

        private string d_addr_1_validation()
        {
            string propName = "住所1";
            // Whitespace-only text skips the length check. Otherwise 255 characters pass and 256
            // fail with E0047.
            if (!string.IsNullOrWhiteSpace(d_address_1) && d_address_1.Length > 255)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0047, propName);
            }
            return string.Empty;
        }

        private string d_addr_2_validation()
        {
            string propName = "住所2";
            if (!string.IsNullOrWhiteSpace(d_address_2) && d_address_2.Length > 255)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0047, propName);
            }
            return string.Empty;
        }

        private string memo_validation()
        {
            string propName = "メモ";
            // Same pattern as the address rules, with a limit of 4000 characters.
            if (!string.IsNullOrWhiteSpace(memo) && memo.Length > 4000)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0047, propName);
            }
            return string.Empty;
        }

        private string payment_expected_date_validation()
        {
            string propName = "支払予定日";
            // The payment expected date is required only while status is Purchasing. That is the
            // same status in which PurchaseStatus makes the payment expected date field visible.
            if (status == (int)PurchaseSlipEnum.Status.Purchasing)
            {
                // A date whose year is 1, such as default(DateTime) or DateTime.MinValue, counts
                // as missing just like null.
                if (payment_expected_date == null || ((DateTime)payment_expected_date).Year == 1)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 仕入日 チェック
        /// </summary>
        private string purchase_date_validation()
        {
            string propName = "仕入日";
            if (status == (int)PurchaseSlipEnum.Status.Purchasing)
            {
                // PurchaseStatus fills a null purchase_date when switching to Purchasing. This
                // rule therefore fires when the date is cleared later, or when status is assigned
                // without going through PurchaseStatus.
                if (purchase_date == null || ((DateTime)purchase_date).Year == 1)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 発注破棄日 チェック
        /// </summary>
        private string order_cancel_date_validation()
        {
            string propName = "発注破棄日";
            // Required only for Discard, matching the Discard case of PurchaseStatus.
            if (status == (int)PurchaseSlipEnum.Status.Discard)
            {
                if (order_cancel_date == null || ((DateTime)order_cancel_date).Year == 1)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 発注日 チェック
        /// </summary>
        private string order_date_validation()
        {
            string propName = "発注日";
            // Both Order and Ordered require order_date, matching the two statuses that enable the
            // order date input.
            if (status == (int)PurchaseSlipEnum.Status.Order || status == (int)PurchaseSlipEnum.Status.Ordered)
            {
                if (order_date == null || ((DateTime)order_date).Year == 1)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, propName);
                }
            }
            return string.Empty;
        }

        private string purchase_manage_code_validation()
        {
            string propName = "管理番号";
            // Uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a code made of spaces is still
            // scanned.
            if (!string.IsNullOrEmpty(purchase_manage_code))
            {
                // A non-null result from FindCantUseFolderPathChar fails the rule. The character
                // list is passed into the E0127 message as an argument.
                if (purchase_manage_code.FindCantUseFolderPathChar() != null)
                    return ShowMessage.GetErrorMessage(MessageError.E0127, propName, "\\/:*?\"<>|");
            }
            return string.Empty;
        }

        #endregion

        #region メンバ変数対応プロパティ

        /// <summary>
        /// 発注伝票更新
        /// </summary>
        public byte slip_order_update
        {
            get { return this._slip_order_update; }
            set
            {
                // Both byte update fields follow the plain compare, store and notify pattern and
                // affect no other property.
                if (this._slip_order_update == value)
                    return;

                this._slip_order_update = value;
                this.RaisePropertyChanged("slip_order_update");
            }
        }

        /// <summary>
        /// 仕入伝票更新
        /// </summary>
        public byte slip_purchase_update
        {
            get { return this._slip_purchase_update; }
            set
            {
                if (this._slip_purchase_update == value)
                    return;

                this._slip_purchase_update = value;
                this.RaisePropertyChanged("slip_purchase_update");
            }
        }

        /// <summary>
        /// 発注日
        /// </summary>
        public DateTime? o_slip_date
        {
            get
            {
                return this._o_slip_date;
            }

            set
            {
                if ((this._o_slip_date == value))
                {
                    return;
                }

                this._o_slip_date = value;
                this.RaisePropertyChanged("o_slip_date");
            }
        }

        /// <summary>
        /// 発注合計
        /// </summary>
        public decimal? o_total_amount
        {
            get
            {
                return this._o_total_amount;
            }

            set
            {
                if ((this._o_total_amount == value))
                {
                    return;
                }

                this._o_total_amount = value;
                this.RaisePropertyChanged("o_total_amount");
            }
        }

        /// <summary>
        /// 発注消費税
        /// </summary>
        public decimal? o_tax_amount
        {
            get
            {
                return this._o_tax_amount;
            }

            set
            {
                if ((this._o_tax_amount == value))
                {
                    return;
                }

                this._o_tax_amount = value;
                this.RaisePropertyChanged("o_tax_amount");
            }
        }

        /// <summary>
        /// 仕入日
        /// </summary>
        public DateTime? p_slip_date
        {
            get
            {
                return this._p_slip_date;
            }

            set
            {
                if ((this._p_slip_date == value))
                {
                    return;
                }

                this._p_slip_date = value;
                this.RaisePropertyChanged("p_slip_date");
            }
        }

        /// <summary>
        /// 仕入合計
        /// </summary>
        public decimal? p_total_amount
        {
            get
            {
                return this._p_total_amount;
            }

            set
            {
                if ((this._p_total_amount == value))
                {
                    return;
                }

                this._p_total_amount = value;
                this.RaisePropertyChanged("p_total_amount");
            }
        }

        /// <summary>
        /// 仕入消費税
        /// </summary>
        public decimal? p_tax_amount
        {
            get
            {
                return this._p_tax_amount;
            }

            set
            {
                if ((this._p_tax_amount == value))
                {
                    return;
                }

                this._p_tax_amount = value;
                this.RaisePropertyChanged("p_tax_amount");
            }
        }
        #endregion

        #region プロパティ

        /// <summary>物件コード</summary>
        private string _property_code;
        public string property_code
        {
            get
            {
                return this._property_code;
            }

            set
            {
                if ((this._property_code == value))
                {
                    return;
                }

                this._property_code = value;
                // This is the only setter in the class that also sets IsChanged. It does so before
                // notifying, so handlers already see IsChanged as true.
                this.IsChanged = true;
                this.RaisePropertyChanged("property_code");
            }
        }

        /// <summary>担当社員コード</summary>
        private string _c_staff_cd;
        public string c_staff_cd
        {
            get
            {
                return this._c_staff_cd;
            }

            set
            {
                if ((this._c_staff_cd == value))
                {
                    return;
                }

                this._c_staff_cd = value;
                this.RaisePropertyChanged("c_staff_cd");
            }
        }

        /// <summary>担当者名</summary>
        private string _c_staff_name;
        public string c_staff_name
        {
            get
            {
                return this._c_staff_name;
            }

            set
            {
                if ((this._c_staff_name == value))
                {
                    return;
                }

                this._c_staff_name = value;
                this.RaisePropertyChanged("c_staff_name");
            }
        }

        /// <summary>発注ロックフラグ</summary>
        private string _o_lock_flag;
        public string o_lock_flag
        {
            get
            {
                return this._o_lock_flag;
            }

            set
            {
                if ((this._o_lock_flag == value))
                {
                    return;
                }

                this._o_lock_flag = value;
                this.RaisePropertyChanged("o_lock_flag");
            }
        }

        /// <summary>仕入ロックフラグ</summary>
        private string _p_lock_flag;
        public string p_lock_flag
        {
            get
            {
                return this._p_lock_flag;
            }

            set
            {
                if ((this._p_lock_flag == value))
                {
                    return;
                }

                this._p_lock_flag = value;
                this.RaisePropertyChanged("p_lock_flag");
                // IsHeaderRecordLocked and IsEnabledEdit are read-only and derived from
                // p_lock_flag, so their notifications are raised here. o_lock_flag has no effect
                // on either of them.
                this.RaisePropertyChanged("IsHeaderRecordLocked");
                this.RaisePropertyChanged("IsEnabledEdit");
            }
        }

        //ステータス
        private PurchaseSlipEnum.Status _purchaseStatus;
        /// <summary>
        /// ステータス
        /// </summary> 
        public PurchaseSlipEnum.Status PurchaseStatus
        {
            get { return _purchaseStatus; }
            set
            {
                // Re-selecting the current status returns here, so the flags are not reset and no
                // default date is filled.
                if (_purchaseStatus == value)
                    return;

                _purchaseStatus = value;
                // Keeps the base status byte in step with the enum; the validators and
                // _status_date read that byte.
                status = (byte)value;

                //初期化
                this.IsEnableOrderDate = false;
                this.IsEnableOrderCancelDate = false;
                this.IsEnablePurchaseDate = false;
                this.IsPaymentExpectedDateVisible = false;

                // All four flags were cleared just above. After this switch, at most one date
                // input is enabled, and the payment expected date is visible only for Purchasing.
                // A status with no case here, such as None, leaves everything off.
                switch (value)
                {
                    //発注・発注済 発注日
                    case PurchaseSlipEnum.Status.Order:
                    case PurchaseSlipEnum.Status.Ordered:
                        // The date is filled only when it is null, using the current UTC time
                        // moved forward nine hours. An existing order_date is kept as it is, even
                        // one in year 1.
                        this.IsEnableOrderDate = true;
                        //初期化
                        this.order_date = order_date ?? DateTime.UtcNow.AddHours(9);
                        break;
                    //発注破棄 発注破棄日
                    case PurchaseSlipEnum.Status.Discard:
                        // Same fill-if-null rule, applied to order_cancel_date.
                        this.IsEnableOrderCancelDate = true;
                        //初期化
                        this.order_cancel_date = order_cancel_date ?? DateTime.UtcNow.AddHours(9);
                        break;
                    //仕入中 仕入日
                    case PurchaseSlipEnum.Status.Purchasing:
                        this.IsEnablePurchaseDate = true;
                        // Purchasing is the only case that shows the payment expected date, but
                        // only purchase_date gets a default; payment_expected_date is left
                        // unchanged.
                        this.IsPaymentExpectedDateVisible = true;
                        //初期化
                        this.purchase_date = purchase_date ?? DateTime.UtcNow.AddHours(9);
                        break;
                }

                // Raised last, after status, the flags and any defaulted date have been set, so
                // listeners see the finished state.
                this.RaisePropertyChanged("PurchaseStatus");
                
            }
        }

        /// <summary>発注日を入力可能とするか</summary>
        private bool _IsEnableOrderDate = default(bool);
        public bool IsEnableOrderDate
        {
            get
            {
                // The getter ANDs the stored flag with IsEnabledEdit, so while p_lock_flag is "1"
                // it reads false whatever the status chose. The setter stores only the raw flag.
                return this.IsEnabledEdit && this._IsEnableOrderDate;
            }

            set
            {
                if ((this._IsEnableOrderDate == value))
                {
                    return;
                }

                this._IsEnableOrderDate = value;
                this.RaisePropertyChanged("IsEnableOrderDate");
            }
        }

        /// <summary>発注破棄日を入力可能とするか</summary>
        private bool _IsEnableOrderCancelDate = default(bool);
        public bool IsEnableOrderCancelDate
        {
            get
            {
                return this.IsEnabledEdit && this._IsEnableOrderCancelDate;
            }

            set
            {
                if ((this._IsEnableOrderCancelDate == value))
                {
                    return;
                }

                this._IsEnableOrderCancelDate = value;
                this.RaisePropertyChanged("IsEnableOrderCancelDate");
            }
        }

        /// <summary>仕入日を入力可能とするか</summary>
        private bool _IsEnablePurchaseDate;
        public bool IsEnablePurchaseDate
        {
            get
            {
                return this.IsEnabledEdit && this._IsEnablePurchaseDate;
            }

            set
            {
                if ((this._IsEnablePurchaseDate == value))
                {
                    return;
                }

                this._IsEnablePurchaseDate = value;
                this.RaisePropertyChanged("IsEnablePurchaseDate");
            }
        }

        /// <summary>支払予定日を表示するか</summary>
        private bool _isPaymentExpectedDateVisible;
        public bool IsPaymentExpectedDateVisible
        {
            get
            {
                // Not combined with the lock: visibility depends only on the status.
                return this._isPaymentExpectedDateVisible;
            }

            set
            {
                if ((this._isPaymentExpectedDateVisible == value))
                {
                    return;
                }

                this._isPaymentExpectedDateVisible = value;
                this.RaisePropertyChanged("IsPaymentExpectedDateVisible");
            }
        }

        /// <summary>
        /// ステータスに応じた日付取得
        /// </summary>
        public DateTime? _status_date
        {
            get
            {
                // Only Order and Purchasing map to a date, o_slip_date and p_slip_date
                // respectively. Ordered, Discard, any other value and a null status all give null.
                if (status != null)
                {
                    switch (status)
                    {
                        //1-発注
                        case (byte)PurchaseSlipEnum.Status.Order:
                            return this.o_slip_date;
                        //4-仕入中
                        case (byte)PurchaseSlipEnum.Status.Purchasing:
                            return this.p_slip_date;
                    }
                }
                return null;
            }
        }

        /// <summary>注文書印刷のチェック状態</summary>
        private bool _isPrintSettingChecked = false;

        /// <summary>
        /// 注文書印刷のチェック状態
        /// </summary>
        public bool IsPrintSettingChecked
        {
            get
            {
                return _isPrintSettingChecked;
            }
            set
            {
                if (_isPrintSettingChecked == value)
                    return;
                _isPrintSettingChecked = value;
                // Mirrors the checkbox into the base print_setting byte as 1 or 0. Code in the
                // base class cannot reach the private _isPrintSettingChecked field, so setting
                // print_setting there does not update this flag.
                this.print_setting = (byte)(_isPrintSettingChecked ? 1 : 0);
                this.RaisePropertyChanged("IsPrintSettingChecked");

            }
        }

        /// <summary>
        /// 税区分
        /// </summary>
        public new byte? tax_classification
        {
            // Reads this class's own field. Code that holds the object as t_purchase_bases reads
            // the hidden base member instead, which this setter never writes.
            get
            {
                return this._tax_classification;
            }

            set
            {
                if ((this._tax_classification == value))
                {
                    return;
                }
                this._tax_classification = value;

                // Any value other than 2, including null, clears both tax amounts. For example,
                // changing from 2 to 1 sets p_tax_amount and o_tax_amount to null, and each raises
                // its own notification if it was not already null.
                if (this._tax_classification != 2)
                {
                    this.p_tax_amount = null;
                    this.o_tax_amount = null;
                }
                this.RaisePropertyChanged("tax_classification");
            }
        }

        /// このロックフラグは「仕入ロックフラグ」を参照するようにする。
        public bool IsHeaderRecordLocked
        {
            get
            {
                // Locked exactly when p_lock_flag is the string "1"; null, empty or any other text
                // means unlocked.
                return this.p_lock_flag == "1";
            }
        }

        public bool IsEnabledEdit
        {
            get
            {
                // Inverse of IsHeaderRecordLocked; the three date enable getters depend on it.
                return !this.IsHeaderRecordLocked;
            }
        }

#pragma warning restore 1591, 1573 // Ignore missing XML Document
        #endregion

        #region 値復元用
        /// <summary>
        /// 複製したデータを返す
        /// </summary>
        /// <returns>複製したデータ</returns>
        public PurchaseBases Clone()
        {
            // MemberwiseClone makes a shallow copy without running a constructor. Value-typed
            // fields are copied, while reference-typed fields, strings included, point to the same
            // objects as the original.
            return (PurchaseBases)MemberwiseClone();
        }
        #endregion
    }
}
