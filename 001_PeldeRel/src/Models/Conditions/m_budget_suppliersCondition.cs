/*
 * Holds a nullable target year and a nullable supplier id for binding. Each setter raises
 * PropertyChanged through Livet's NotificationObject only on a real change, and both values start
 * as null with no validation here.
 */
using Livet;
using PeldeRel.ViewModels;

namespace PeldeRel.Models.Conditions
{
    public class m_budget_suppliersCondition : NotificationObject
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

        /// <summary>
        /// 仕入先ID
        /// </summary>
        private int? _m_supplier_id;
        public int? m_supplier_id
        {
            get { return this._m_supplier_id; }
            set
            {
                // Lifted int? comparison: only a different value, or a switch between null and a
                // value, raises a notice.
                if (this._m_supplier_id != value)
                {
                    this._m_supplier_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion
    }
}
