/*
 * Holds a single nullable target year for binding. The setter raises PropertyChanged through
 * Livet's NotificationObject only when the value actually changes, and the year starts as null.
 */
using Livet;
using PeldeRel.ViewModels;

namespace PeldeRel.Models.Conditions
{
    public class m_budget_own_companiesCondition : NotificationObject
    {
        #region プロパティ

        /// <summary>
        /// 対象年度
        /// </summary>
        private int? _target_year;
        public int? target_year
        {
            get { return this._target_year; }
            set
            {
                if (this._target_year != value)
                {
                    this._target_year = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion
    }
}
