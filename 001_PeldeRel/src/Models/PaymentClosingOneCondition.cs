/*
 * Adds IDataErrorInfo validation to the single-run payment-closing model. The only check is that
 * payment_closing_date lies after the latest confirmed closing date, which the caller stores
 * beforehand in a public JsonIgnore field that raises no notification when set.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>入金締め単発用条件モデル</summary>
    public class PaymentClosingOneCondition : PaymentClosingOne, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>最新の確定処理締日</summary>
        [JsonIgnore]
        public DateTime? LatestConfirmationProcessClosingDate = null;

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

        /// <summary>締日</summary>
        private string PaymentClosingDateValidation()
        {
            // There is no required-entry check: a null payment_closing_date makes the lifted <=
            // comparison false, so an empty date passes. A null cutoff skips the check entirely,
            // and a date equal to the cutoff is rejected with E0125.
            if (LatestConfirmationProcessClosingDate != null
                && this.payment_closing_date <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }
            // Returning the empty string rather than null lets RegistValid's filter drop a passing
            // result, so IsRegistValid sees a count of zero.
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
    }
}
