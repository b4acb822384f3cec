/*
 * Validates the closing date of a closing-process condition and adds two nullable supplier type
 * values with change notification. Unlike the cancel conditions, the date check compares against a
 * single limit, LatestConfirmationProcessClosingDate, which the caller stores before validating.
 * The supplier type properties take no part in validation. They only keep their value and raise
 * PropertyChanged through the inherited RaisePropertyChanged when it changes.
 */
using PeldeRel.Helpers;
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 売掛締処理検索条件を管理します。
    /// </summary>
    public class BillingClosingCondition : BillingClosing, IDataErrorInfo
    {
        /// <summary>
        /// 取引先区分1のデータ保持用
        /// </summary>
        private int? _supplier_type1;
        
        /// <summary>
        /// 取引先区分2のデータ保持用
        /// </summary>
        private int? _supplier_type2;

        /// <summary>
        /// 直近の処理済の売掛締処理日の最大日付を取得/設定します。
        /// </summary>
        public DateTime? LatestConfirmationProcessClosingDate;

        /// <summary>
        /// 入力エラーメッセージを取得します。
        /// </summary>
        public string Error { get => string.Empty; }

        /// <summary>
        /// 入力チェックロジックを実装します。
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns>入力エラーメッセージ</returns>
        public string this[string columnName]
        {
            get
            {
                string error = null;

                switch (columnName)
                {
                    // The supplier types have no case here, so their columns get null from the
                    // indexer and never show an error.
                    case "billing_closing_date": error = BillingClosingDateValidation(); break;
                    default: break;
                }

                return error;
            }
        }

        /// <summary>
        /// 締日の入力チェックロジックを実装します。
        /// </summary>
        /// <returns>入力エラーメッセージ</returns>
        private string BillingClosingDateValidation()
        {
            string value = "請求締日";

            if (!billing_closing_date.HasValue)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, value);
            }
            else if (LatestConfirmationProcessClosingDate.HasValue && billing_closing_date.Value <= LatestConfirmationProcessClosingDate)
            {
                // A date equal to the limit is refused. When the limit is null this branch is
                // skipped, and any non-null date passes.
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }

            return String.Empty;
        }

        /// <summary>
        /// 取引先区分1のプロパティ
        /// </summary>
        public int? supplier_type1
        {
            get { return this._supplier_type1; }
            set
            {
                // The lifted int? comparison treats two nulls as equal, so setting null again
                // raises nothing, while null to 0 or 0 to null raises PropertyChanged.
                if (this._supplier_type1 == value)
                    return;

                this._supplier_type1 = value;
                // The event name is a literal and must match the property name, or bindings to
                // supplier_type1 miss the change; supplier_type2 follows the same rule.
                RaisePropertyChanged("supplier_type1");
            }
        }

        /// <summary>
        /// 取引先区分2のプロパティ
        /// </summary>
        public int? supplier_type2
        {
            get { return this._supplier_type2; }
            set
            {
                if (this._supplier_type2 == value)
                    return;

                this._supplier_type2 = value;
                RaisePropertyChanged("supplier_type2");
            }
        }

        /// <summary>
        /// 入力検証の結果を取得します。
        /// </summary>
        /// <returns>入力検証の結果を返します(true のとき成功)</returns>
        public bool IsRegistValid()
        {
            var list = RegistValid();
            return list.Count == 0;
        }

        /// <summary>
        /// 入力検証を行います。
        /// </summary>
        /// <returns>入力検証結果のメッセージリスト</returns>
        public List<string> RegistValid()
        {
            List<string> list = new List<string>
            {
                BillingClosingDateValidation()
            };

            // Only the empty string of a passing check is removed, leaving at most the one date
            // message.
            list.RemoveAll(s => s == String.Empty);
            return list;
        }
    }
}
