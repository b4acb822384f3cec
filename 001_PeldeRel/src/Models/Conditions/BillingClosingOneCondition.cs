/*
 * Validates the closing date of BillingClosingOne data against
 * LatestConfirmationProcessClosingDate only. The indexer and RegistValid share that check. Unlike
 * the other closing conditions there is no required-date step, so the result depends only on the
 * stored limit and the date.
 */
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 個別売掛締処理検索条件を管理します。
    /// </summary>
    public class BillingClosingOneCondition : BillingClosingOne, IDataErrorInfo
    {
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
            // The comparison is lifted to nullable. If either side is null it yields false and the
            // method returns empty, so a missing date passes. With a limit of day D, any date up
            // to and including D fails.
            if (LatestConfirmationProcessClosingDate.HasValue && billing_closing_date <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }

            return String.Empty;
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

            // The list ends up empty whenever the limit is unset or the date lies after it.
            list.RemoveAll(s => s == String.Empty);
            return list;
        }
    }
}
