/*
 * Holds the lump payment check list condition and its rows. A supplier category is picked by two
 * radio-style flags, a target month is validated, and each row carries display fields such as the
 * payee name, expected and paid amounts, unpaid balance, note and a text check mark.
 * IsContinuation and IsGlimpse write into supplier_type, which carries the chosen category.
 * target_ym is the only validated field, reached through the IDataErrorInfo indexer during binding
 * and through RegistValid before registration. Setters raise Livet change notices so bound screens
 * refresh, and JsonIgnore keeps the error members out of Newtonsoft.Json output.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払一括明細Model
    /// </summary>
    public class PaymentLumpsCheckListCondition : NotificationObject, IDataErrorInfo, ICheckListCondition
    {
        /// <summary>
        /// 外注工程/下請け区分
        /// </summary>
        private SupplierRelatedEnum.Type _supplier_type;
        /// <summary>
        /// 外注工程
        /// </summary>
        private bool _isContinuation;
        /// <summary>
        /// 下請け
        /// </summary>
        private bool _isGlimpse;
        /// <summary>
        /// 対象年月
        /// </summary>
        private DateTime? _target_ym;

        /// <summary>
        /// 支払予定
        /// </summary>
        private string _checkbox = "□";

        /// <summary>
        /// 出金日
        /// </summary>
        private DateTime? _withdrawal_date;
        /// <summary>
        /// 支払先名
        /// </summary>
        private string _m_supplier_name;
        /// <summary>
        /// 外注工程/下請け区分
        /// </summary>
        private string _kubun;
        /// <summary>
        /// 支払予定額
        /// </summary>
        private decimal? _payment_expected_amount;
        /// <summary>
        /// 支払額
        /// </summary>
        private decimal? _payment_amount;
        /// <summary>
        /// 支払残
        /// </summary>
        private decimal? _unpaid_amount;
        /// <summary>
        /// 摘要
        /// </summary>
        private string _note;

        /// <summary>
        /// The object-level error stays empty; messages are given per property.
        /// </summary>
        [JsonIgnore]
        public string Error { get { return string.Empty; } }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Names other than target_ym return null, which binding reads as no error.
                string result = null;
                {
                    switch (columnName)
                    {
                        case "target_ym": // プロパティ名
                            // The same check backs RegistValid, so the screen and registration
                            // agree.
                            result = TargetYmValidation();   // 入力チェック
                            break;
                    }

                    return result;
                }
            }
        }
        /// <summary>
        /// 外注工程/下請け区分
        /// </summary>
        public SupplierRelatedEnum.Type supplier_type
        {
            // Holds the enum's default value until one of the two flags is set true.
            get { return _supplier_type; }
            set
            {
                if (_supplier_type == value) { return; }
                _supplier_type = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("supplier_type");
            }
        }
        /// <summary>
        /// 外注工程
        /// </summary>
        public bool IsContinuation
        {
            // The flag is stored separately from supplier_type, so both flags can read true at
            // once if both are assigned true.
            get { return _isContinuation; }
            set
            {
                // There is no equality guard, so assigning the same value still raises a notice.
                _isContinuation = value;
                // Only true changes supplier_type; setting false leaves the last chosen category,
                // so the newly checked flag wins, as with radio buttons.
                if (value)
                {
                    supplier_type = SupplierRelatedEnum.Type.Continuation;
                }

                // 画面にリアルタイム反映
                this.RaisePropertyChanged("IsContinuation");
            }
        }
        /// <summary>
        /// 下請け
        /// </summary>
        public bool IsGlimpse
        {
            get { return _isGlimpse; }
            set
            {
                _isGlimpse = value;
                // Mirrors IsContinuation: true selects Glimpse, and false changes nothing.
                if (value)
                {
                    supplier_type = SupplierRelatedEnum.Type.Glimpse;
                }
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("IsGlimpse");
            }
        }
        /// <summary>
        /// 対象年月
        /// </summary>
        public DateTime? target_ym
        {
            get { return _target_ym; }
            set
            {
                // Only its own name is raised, since no other field's validation depends on the
                // month.
                if (_target_ym == value) { return; }
                _target_ym = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("target_ym");
            }
        }
        /// <summary>
        /// 支払予定
        /// </summary>
        public string checkbox
        {
            // The mark is plain text that starts as an empty box character, not a bool.
            get { return _checkbox; }
            set
            {
                if (_checkbox == value) { return; }
                _checkbox = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("checkbox");
            }
        }

        /// <summary>
        /// 出金日
        /// </summary>
        public DateTime? withdrawal_date
        {
            get { return _withdrawal_date; }
            set
            {
                if (_withdrawal_date == value) { return; }
                _withdrawal_date = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("withdrawal_date");
            }
        }
        /// <summary>
        /// 支払先名
        /// </summary>
        public string m_supplier_name
        {
            get { return _m_supplier_name; }
            set
            {
                if (_m_supplier_name == value) { return; }
                _m_supplier_name = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("m_supplier_name");
            }
        }
        /// <summary>
        /// 外注工程/下請け区分
        /// </summary>
        public string kubun
        {
            // A text label for the category, set on its own and never derived here from
            // supplier_type.
            get { return _kubun; }
            set
            {
                if (_kubun == value) { return; }
                _kubun = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("kubun");
            }
        }
        /// <summary>
        /// 支払予定額
        /// </summary>
        public decimal? payment_expected_amount
        {
            get { return _payment_expected_amount; }
            set
            {
                if (_payment_expected_amount == value) { return; }
                _payment_expected_amount = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("payment_expected_amount");
            }
        }
        /// <summary>
        /// 支払額
        /// </summary>
        public decimal? payment_amount
        {
            get { return _payment_amount; }
            set
            {
                if (_payment_amount == value) { return; }
                _payment_amount = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("payment_amount");
            }
        }
        /// <summary>
        /// 支払残
        /// </summary>
        public decimal? unpaid_amount
        {
            get { return _unpaid_amount; }
            set
            {
                // The value is stored as given; nothing here derives it from the expected and paid
                // amounts.
                if (_unpaid_amount == value) { return; }
                _unpaid_amount = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("unpaid_amount");
            }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public string note
        {
            get { return _note; }
            set
            {
                if (_note == value) { return; }
                _note = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("note");
            }
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public bool IsRegistValid()
        {
            // True only when RegistValid leaves no message.
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public List<string> RegistValid()
        {
            // 対象年月
            List<string> validlist = new List<string>();
            // string.Empty means valid and is removed next, so one failing month gives a one-item
            // list.
            validlist.Add(TargetYmValidation());

            //  空行を削除
            validlist.RemoveAll(s => s == string.Empty);

            return validlist;
        }

        /// <summary>
        /// 対象年月　入力チェック
        /// </summary>
        /// <returns></returns>
        private string TargetYmValidation()
        {
            string errorMessagePrm = "対象年月"; //メッセージ出力用引数を代入
            // A null DateTime? prints as an empty string, so this branch catches a missing month
            // and reports it as required.
            if (string.IsNullOrWhiteSpace(target_ym.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, errorMessagePrm); //「5.メッセージ出力メソッド」を参照
            }
            else if (!DateTime.TryParse(target_ym.ToString(), out DateTime result))
            {
                // Reached only when the value's own text fails to parse back as a date under the
                // current culture.
                return ShowMessage.GetErrorMessage(MessageError.E0038, errorMessagePrm, "日付"); //「5.メッセージ出力メソッド」を参照
            }

            // An empty string, not null, is the success value that RegistValid filters out.
            return string.Empty;
        }

    }
}
