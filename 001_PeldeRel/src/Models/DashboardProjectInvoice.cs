/*
 * Carries billing figures split into a last set and a this set, plus a last current-billing sum
 * and a last unissued count. Each set has a tax sum, a tax-included sum and a billing-summary
 * count. All eight properties use the same guarded setter from Livet's NotificationObject: equal
 * values return early, and others are stored and announced under the property's name. No property
 * is computed from another, so each must be assigned on its own.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardProjectInvoice : NotificationObject
    {
        private decimal _last_total_amount_tax_sum;
        private decimal _last_total_amount_tax_included_sum;
        /// <summary>
        /// Counts are plain ints starting at 0. There is no null state to mark a count as not yet
        /// loaded.
        /// </summary>
        private int _last_t_billing_summaries_count;
        private decimal _this_total_amount_tax_sum;
        private decimal _this_total_amount_tax_included_sum;
        private int _this_t_billing_summaries_count;
        /// <summary>
        /// These two trailing fields exist only in a last form, with no this-prefixed twin.
        /// </summary>
        private decimal _last_total_current_billing_amount_sum;
        private int _last_unissued_billing_count;
        public decimal last_total_amount_tax_sum
        {
            get { return _last_total_amount_tax_sum; }
            set
            {
                // Decimal equality is by value. 100 and 100.00 count as equal, so assigning the
                // second after the first raises no notice.
                if (_last_total_amount_tax_sum == value) return;
                _last_total_amount_tax_sum = value;
                RaisePropertyChanged("last_total_amount_tax_sum");
            }
        }

        public decimal last_total_amount_tax_included_sum
        {
            get { return _last_total_amount_tax_included_sum; }
            set
            {
                if (_last_total_amount_tax_included_sum == value) return;
                _last_total_amount_tax_included_sum = value;
                RaisePropertyChanged("last_total_amount_tax_included_sum");
            }
        }

        public int last_t_billing_summaries_count
        {
            get { return _last_t_billing_summaries_count; }
            set
            {
                if (_last_t_billing_summaries_count == value) return;
                _last_t_billing_summaries_count = value;
                RaisePropertyChanged("last_t_billing_summaries_count");
            }
        }

        public decimal this_total_amount_tax_sum
        {
            get { return _this_total_amount_tax_sum; }
            set
            {
                if (_this_total_amount_tax_sum == value) return;
                _this_total_amount_tax_sum = value;
                RaisePropertyChanged("this_total_amount_tax_sum");
            }
        }

        public decimal this_total_amount_tax_included_sum
        {
            get { return _this_total_amount_tax_included_sum; }
            set
            {
                if (_this_total_amount_tax_included_sum == value) return;
                _this_total_amount_tax_included_sum = value;
                RaisePropertyChanged("this_total_amount_tax_included_sum");
            }
        }

        public int this_t_billing_summaries_count
        {
            get { return _this_t_billing_summaries_count; }
            set
            {
                if (_this_t_billing_summaries_count == value) return;
                _this_t_billing_summaries_count = value;
                RaisePropertyChanged("this_t_billing_summaries_count");
            }
        }
        public decimal last_total_current_billing_amount_sum
        {
            get { return _last_total_current_billing_amount_sum; }
            set
            {
                if (_last_total_current_billing_amount_sum == value) return;
                _last_total_current_billing_amount_sum = value;
                // The string names the public property, which is what a binding listens for. The
                // field name would not be matched.
                RaisePropertyChanged("last_total_current_billing_amount_sum");
            }
        }
        public int last_unissued_billing_count
        {
            get { return _last_unissued_billing_count; }
            set
            {
                if (_last_unissued_billing_count == value) return;
                _last_unissued_billing_count = value;
                // An unchanged count, such as 2 reassigned as 2, returns before this line, so only
                // real changes reach the view.
                RaisePropertyChanged("last_unissued_billing_count");
            }
        }

    }
}
