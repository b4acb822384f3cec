/*
 * Holds this term's amount sum, its tax sum and a nullable achievement rate as bindable
 * properties. Each notifies Livet listeners only on change.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardSalesSalesTotal : NotificationObject
    {
        private decimal _this_term_total_amount_sum;
        private decimal _this_term_total_amount_tax_sum;
        /// <summary>
        /// Defaults to 0, not null. The first null assigned is therefore a change and notifies, and
        /// later nulls return early as equal.
        /// </summary>
        private float? _this_term_achievement_rate = 0;

        public decimal this_term_total_amount_sum
        {
            get { return _this_term_total_amount_sum; }
            set
            {
                if (_this_term_total_amount_sum == value) return;
                _this_term_total_amount_sum = value;
                RaisePropertyChanged("this_term_total_amount_sum");
            }
        }

        public decimal this_term_total_amount_tax_sum
        {
            get { return _this_term_total_amount_tax_sum; }
            set
            {
                if (_this_term_total_amount_tax_sum == value) return;
                _this_term_total_amount_tax_sum = value;
                RaisePropertyChanged("this_term_total_amount_tax_sum");
            }
        }

        public float? this_term_achievement_rate
        {
            get { return _this_term_achievement_rate; }
            set
            {
                // Nullable float equality is lifted: two nulls are equal, null differs from 0, and
                // NaN never equals NaN.
                if (_this_term_achievement_rate == value) return;
                _this_term_achievement_rate = value;
                RaisePropertyChanged("this_term_achievement_rate");
            }
        }

    }
}
