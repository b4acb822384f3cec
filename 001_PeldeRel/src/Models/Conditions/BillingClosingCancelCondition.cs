/*
 * Validates the closing date of a cancel condition, both for WPF binding through IDataErrorInfo
 * and for an explicit check before the caller goes on. The indexer and RegistValid share one date
 * check. That check compares the inherited billing_closing_date with two limit dates, which the
 * caller has to store in the public fields first; a limit left null skips its comparison. A
 * passing check returns an empty string and a failing one returns a message built by ShowMessage.
 */
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 売掛締日取消し検索条件を管理します。
    /// </summary>
    public class BillingClosingCancelCondition : BillingClosingCancel, IDataErrorInfo
    {
        /// <summary>
        /// 直近の処理済の売掛締処理日の最大日付を取得/設定します。
        /// </summary>
        public DateTime? LatestConfirmationProcessClosingDate;

        /// <summary>
        /// 締日に入力した日付以降の直近の売掛締日の日付を取得/設定します。
        /// </summary>
        public DateTime? RecentAccountClosingDate;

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

                // Only billing_closing_date is validated; for any other column name the indexer
                // returns null, which WPF binding reads as no error.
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
            string value = "請求締日";

            // The checks run in order and stop at the first failure, so at most one message comes
            // back: missing date first, then the latest processed limit, then the recent limit.
            if (!billing_closing_date.HasValue)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, value);
            }
            else if (LatestConfirmationProcessClosingDate.HasValue && billing_closing_date.Value <= LatestConfirmationProcessClosingDate)
            {
                // Equality fails too: with LatestConfirmationProcessClosingDate at day D, entering
                // D gives this error and D+1 goes on to the next check. The DateTime comparison
                // includes the time of day.
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }
            else if (RecentAccountClosingDate.HasValue && billing_closing_date.Value <= RecentAccountClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, "売掛締めされている日は指定できません。");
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

            // Removes the empty string of a passing check, so an empty list means valid, which
            // IsRegistValid relies on.
            list.RemoveAll(s => s == String.Empty);
            return list;
        }
    }
}
