/*
 * Holds the month labels, the monthly target amounts and the monthly sales amounts as three
 * separate lists for a monthly progress display. It raises a Livet change notification only when a
 * whole list is replaced, so changing a list in place does not refresh bound views. Nullable
 * entries let a month have no amount.
 */
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// ダッシュボード　月別進捗情報クラス
    /// </summary>
    public class DashboardBudgetMonthly:NotificationObject
    {
        #region プロパティ
        private List<string> _months = new List<string>();

        /// <summary>
        /// 月リスト
        /// </summary>
        public List<string> months
        {
            get { return _months; }
            set
            {
                if (_months == value) return;
                _months = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Target amounts per month; a null entry is a month without a target value.
        /// </summary>
        private List<decimal?> _budgets = new List<decimal?>();

        /// <summary>
        /// 月別目標金額(プロット)
        /// </summary>
        public List<decimal?> budgets
        {
            get { return _budgets; }
            set
            {
                if (_budgets == value) return;
                _budgets = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Sales amounts per month; a null entry is a month without a sales value.
        /// </summary>
        private List<decimal?> _results = new List<decimal?>();

        /// <summary>
        /// 月別売上金額(プロット)
        /// </summary>
        public List<decimal?> results
        {
            get { return _results; }
            set
            {
                if (_results == value) return;
                _results = value;
                RaisePropertyChanged();
            }
        }
        #endregion プロパティ
    }
}
