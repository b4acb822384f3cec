/*
 * Adds validation to payment-closing models: two condition classes put IDataErrorInfo checks on
 * payment_closing_date, and PaymentClosingCancel extends PaymentClosing with a supplier id. Both
 * condition classes apply the same rule chain. The date is required, must fall after the latest
 * confirmed closing, and must fall after the latest accounts-payable closing. The classes differ
 * only in their base type and in the label used in the required-entry message. The two cutoff
 * dates are public fields that the caller fills before validating; a cutoff left null disables its
 * check.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入先締日クラス
    /// </summary>
    public class PaymentClosingCancelCondition : PaymentClosingCancel, System.ComponentModel.IDataErrorInfo
    {
        #region バリデーション

        /// <summary>Gets the error.</summary>
        public string Error { get { return string.Empty; } }

        /// <summary>RaisePropertyChangedを発行したプロパティ名を引数にする(エラーメッセージ生成用)</summary>
        /// <param name="columnName">The column name.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Null for any column other than payment_closing_date, so other fields never show
                // an error.
                string errmsg = null;

                switch (columnName)
                {
                    case nameof(payment_closing_date):
                        // チェック内容；必須入力チェック
                        errmsg = PaymentClosingDateValidation();
                        break;
                    default:
                        break;
                }
                return errmsg;
            }
        }

        /// <summary>支払確認日付バリデーション</summary>
        /// <returns></returns>
        private string PaymentClosingDateValidation()
        {
            var title = "支払締日";

            // The checks run in order and the first failure wins, so a date that breaks both
            // cutoffs reports only the confirmation-closing message.
            if (this.payment_closing_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, title);
            }

            // Uses <=, so a date equal to the latest confirmed closing is also rejected: with the
            // cutoff on the 10th, the 10th gives E0125 and the 11th passes this step. The cutoff
            // is a plain JsonIgnore field, so assigning it raises no notification, and a bound
            // view checks again only when payment_closing_date next changes.
            if (LatestConfirmationProcessClosingDate != null
                && this.payment_closing_date <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }

            // Makes the same inclusive comparison against the latest accounts-payable closing and
            // passes a fixed message text as the extra argument with E9999.
            if (RecentAccountPayableDate != null
                && this.payment_closing_date <= RecentAccountPayableDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, "買掛締めされている日は指定できません。");
            }

            return string.Empty;
        }

        /// <summary>登録バリデーションが成功かどうか</summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Recomputes from the current date and cutoffs, so a cutoff assigned after the user
            // entered the date is still applied here.
            return RegistValid().Count == 0;
        }

        /// <summary>登録バリデーションリストを返す</summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // 行エラーとして列エラーメッセージを1つのリストで返す
            var rowValidate = new List<string>()
            {
                PaymentClosingDateValidation()
            };

            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion

        /// <summary>最新の確定処理締日</summary>
        [JsonIgnore]
        public DateTime? LatestConfirmationProcessClosingDate = null;

        /// <summary>最新の買掛締</summary>
        [JsonIgnore]
        public DateTime? RecentAccountPayableDate = null;
    }
    /// <summary>
    /// 仕入先締日（単発）クラス
    /// </summary>
    public class PaymentClosingCancelOneCondition : PaymentClosingCancelOne, System.ComponentModel.IDataErrorInfo
    {
        #region バリデーション

        /// <summary>Gets the error.</summary>
        public string Error { get { return string.Empty; } }

        /// <summary>RaisePropertyChangedを発行したプロパティ名を引数にする(エラーメッセージ生成用)</summary>
        /// <param name="columnName">The column name.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string errmsg = null;

                switch (columnName)
                {
                    case nameof(payment_closing_date):
                        // チェック内容；必須入力チェック
                        errmsg = PaymentClosingDateValidation();
                        break;
                    default:
                        break;
                }
                return errmsg;
            }
        }

        /// <summary>支払確認日付バリデーション</summary>
        /// <returns></returns>
        private string PaymentClosingDateValidation()
        {
            // Same rule chain as PaymentClosingCancelCondition; only the label in the
            // required-entry message differs.
            var title = "締日";

            if (this.payment_closing_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, title);
            }

            // Reads this class's own cutoff fields, which are separate from the fields of the same
            // name on PaymentClosingCancelCondition, so each instance needs its own values set.
            if (LatestConfirmationProcessClosingDate != null
                && this.payment_closing_date <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }

            if (RecentAccountPayableDate != null
                && this.payment_closing_date <= RecentAccountPayableDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, "買掛締めされている日は指定できません。");
            }

            return string.Empty;
        }

        /// <summary>登録バリデーションが成功かどうか</summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>登録バリデーションリストを返す</summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // 行エラーとして列エラーメッセージを1つのリストで返す
            var rowValidate = new List<string>()
            {
                PaymentClosingDateValidation()
            };

            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion

        /// <summary>最新の確定処理締日</summary>
        [JsonIgnore]
        public DateTime? LatestConfirmationProcessClosingDate = null;

        /// <summary>最新の買掛締</summary>
        [JsonIgnore]
        public DateTime? RecentAccountPayableDate = null;
    }

    /// <summary>
    /// 支払締消し対象（取引先単位）
    /// </summary>
    public class PaymentClosingCancel : PaymentClosing
    {
        private int? _m_supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                // Returns early on an unchanged id, so no redundant notification is raised.
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }
    }
}
