/*
 * Applies the same three-step date validation to BillingClosingCancelOne data. The inherited
 * billing_closing_date must be set and must lie after both LatestConfirmationProcessClosingDate
 * and RecentAccountClosingDate. The two limits are plain public fields, so assigning them raises
 * no change notification and does not by itself refresh bound error text. Both the indexer and
 * RegistValid reach the same private check, so binding and the explicit check always agree.
 */
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 個別売掛締消し検索条件を管理します。
    /// </summary>
    public class BillingClosingCancelOneCondition : BillingClosingCancelOne, IDataErrorInfo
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

                switch (columnName)
                {
                    case "billing_closing_date": error = BillingClosingDateValidation(); break;
                    default: break;
                }

                // Returns null for unhandled columns and an empty string for a valid date; WPF
                // treats both as no error.
                return error;
            }
        }

        /// <summary>
        /// 締日の入力チェックロジックを実装します。
        /// </summary>
        /// <returns>入力エラーメッセージ</returns>
        private string BillingClosingDateValidation()
        {
            string value = "締日";

            if (!billing_closing_date.HasValue)
            {
                // The label passed with E0001 names the field in the message; this class passes a
                // shorter label than the general cancel condition.
                return ShowMessage.GetErrorMessage(MessageError.E0001, value);
            }
            else if (LatestConfirmationProcessClosingDate.HasValue && billing_closing_date.Value <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }
            else if (RecentAccountClosingDate.HasValue && billing_closing_date.Value <= RecentAccountClosingDate)
            {
                // A date equal to RecentAccountClosingDate is refused as well. This check is
                // reached only after the date has passed the LatestConfirmationProcessClosingDate
                // check, so its message never replaces E0125.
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
            // The list holds one entry per field check; only the date check exists, so the result
            // has zero or one message.
            List<string> list = new List<string>
            {
                BillingClosingDateValidation()
            };

            list.RemoveAll(s => s == String.Empty);
            return list;
        }
    }
}
