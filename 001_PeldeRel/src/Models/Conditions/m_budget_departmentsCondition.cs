/*
 * Holds a nullable target year and a nullable department id for binding. Each setter raises
 * PropertyChanged through Livet's NotificationObject only on a real change, so both values start
 * as null and nothing checks them.
 */
using Livet;
using PeldeRel.ViewModels;

namespace PeldeRel.Models.Conditions
{
    public class m_budget_departmentsCondition : NotificationObject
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
                // Lifted comparison: null to 5 counts as a change, while null to null does not and
                // stays silent.
                if (this._target_year != value)
                {
                    this._target_year = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 部門ID
        /// </summary>
        private int? _m_department_id;
        public int? m_department_id
        {
            get { return this._m_department_id; }
            set
            {
                if (this._m_department_id != value)
                {
                    this._m_department_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion
    }
}
