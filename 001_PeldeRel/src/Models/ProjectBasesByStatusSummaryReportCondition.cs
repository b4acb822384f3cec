/*
 * Collects the criteria for a summary report of projects by status: a month range, an aggregation
 * unit, up to four aggregation item ids, a budget flag, and customer, department and staff
 * selections. The range and the unit notify bound views when they change. The remaining values are
 * plain auto properties and raise no notification. The three selections start as new, non-null
 * instances.
 */
using System;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 案件状況別集計表の検索条件
    /// </summary>
    public class ProjectBasesByStatusSummaryReportCondition : NotificationObject
    {
        #region 照会条件

        /// <summary>
        /// 期間(From)
        /// </summary>
        public DateTime? target_ym_from
        {
            get { return _target_ym_from; }
            set
            {
                // Setting an equal date, including null over null, returns without notifying.
                if (_target_ym_from == value)
                    return;
                _target_ym_from = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The backing field follows its property; the getter and setter above read and write it.
        /// </summary>
        private DateTime? _target_ym_from;

        /// <summary>
        /// 期間(To)
        /// </summary>
        public DateTime? target_ym_to
        {
            get { return _target_ym_to; }
            set
            {
                if (_target_ym_to == value)
                    return;
                _target_ym_to = value;
                this.RaisePropertyChanged();
            }
        }
        private DateTime? _target_ym_to;

        /// <summary>
        /// 集計単位
        /// </summary>
        public ViewModels.J_1_4ViewModel.enum_aggregate_unit aggregate_unit
        {
            get { return _aggregate_unit; }
            set
            {
                if (_aggregate_unit == value)
                    return;
                _aggregate_unit = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Until it is set, the unit holds the enum's default, its zero value.
        /// </summary>
        private ViewModels.J_1_4ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 集計項目区分１～４
        /// </summary>
        public int? aggregate_type1_id { get; set; }
        /// <summary>
        /// These ids and show_buget raise no PropertyChanged, so assigning them in code does not
        /// refresh a bound view. Unset ids stay null.
        /// </summary>
        public int? aggregate_type2_id { get; set; }
        public int? aggregate_type3_id { get; set; }
        public int? aggregate_type4_id { get; set; }

        /// <summary>
        /// 予算表示
        /// </summary>
        public bool show_buget { get; set; }

        #endregion
        #region NewLine
        /// <summary>
        /// 得意先
        /// </summary>
        public m_suppliers m_suppliers { get; set; } = new m_suppliers();
        /// <summary>
        /// 部門
        /// </summary>
        public m_departments m_departments { get; set; } = new m_departments();
        /// <summary>
        /// 自社担当者
        /// </summary>
        public m_own_company_staffs m_own_company_staffs { get; set; } = new m_own_company_staffs();
        #endregion
    }
}
