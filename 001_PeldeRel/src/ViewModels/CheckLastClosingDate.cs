/*
 * Carries the outcome of a closing-date check: the confirmed last closing date as a string, error
 * messages for the search start and end dates in that order, and a nullable lowest closing date
 * allowed by permissions.
 */
using System;

namespace PeldeRel.ViewModels
{
    public class CheckLastClosingDate
    {
        /// <summary>
        /// 確認済みの最終締日
        /// </summary>
        private string _last_closing_date_ok;

        public string last_closing_date_ok
        {
            get { return this._last_closing_date_ok; }
            set
            {
                if (this._last_closing_date_ok == value)
                    return;
                this._last_closing_date_ok = value;
            }
        }

        /// <summary>
        /// エラーメッセージ（検索開始日、検索終了日の順）
        /// </summary>
        public string[] error_message { get; set; }

        /// <summary>
        /// 権限締日最小値
        /// </summary>
        public DateTime? min_closing_date { get; set; }
    }
}
