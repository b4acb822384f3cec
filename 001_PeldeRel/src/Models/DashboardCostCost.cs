/*
 * Carries a term cost total and a nullable gross-profit rate. Each raises a property-change notice
 * only when its value actually changes.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardCostCost : NotificationObject
    {
        private decimal _this_term_total_cost_sum;
        /// <summary>
        /// Starts at 0 rather than null, so a bound view shows zero until something is assigned.
        /// Assigning null then counts as a change and notifies.
        /// </summary>
        private float? _this_term_gross_profit_achievement_rate = 0;

        public decimal this_term_total_cost_sum
        {
            get { return _this_term_total_cost_sum; }
            set
            {
                if (_this_term_total_cost_sum == value) return;
                _this_term_total_cost_sum = value;
                RaisePropertyChanged("this_term_total_cost_sum");
            }
        }
        public float? this_term_gross_profit_achievement_rate
        {
            get { return _this_term_gross_profit_achievement_rate; }
            set
            {
                if (_this_term_gross_profit_achievement_rate == value) return;
                _this_term_gross_profit_achievement_rate = value;
                RaisePropertyChanged("this_term_gross_profit_achievement_rate");
            }
        }

    }
}
