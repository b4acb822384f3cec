/*
 * Holds two sets of figures, one prefixed last and one prefixed this. Each set has a month sum, a
 * tax-included sum and a slip-header count, and two extras sit alongside: a last payment sum and a
 * last unissued count. Every property is backed by a field, and its setter returns early on
 * equality, otherwise storing the value and raising PropertyChanged with its own name via Livet's
 * NotificationObject. Nothing links the two sets, so each figure is set and notified
 * independently.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardOrderPayment : NotificationObject
    {
        private decimal _last_month_total_amount_tax_sum;
        private decimal _last_total_amount_tax_included_sum;
        private int _last_t_purchase_slip_purchase_headers_count;
        /// <summary>
        /// The this-prefixed fields follow the same three types, in the same order, as the
        /// last-prefixed fields above.
        /// </summary>
        private decimal _this_month_total_amount_tax_sum;
        private decimal _this_total_amount_tax_included_sum;
        private int _this_t_purchase_slip_purchase_headers_count;
        private decimal _last_total_current_payment_amount_sum;
        /// <summary>
        /// The int fields start at 0, so before assignment a bound view shows zero rather than a
        /// blank.
        /// </summary>
        private int _last_unissued_payment_count;

        public decimal last_month_total_amount_tax_sum
        {
            get { return _last_month_total_amount_tax_sum; }
            set
            {
                if (_last_month_total_amount_tax_sum == value) return;
                _last_month_total_amount_tax_sum = value;
                RaisePropertyChanged("last_month_total_amount_tax_sum");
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

        public int last_t_purchase_slip_purchase_headers_count
        {
            get { return _last_t_purchase_slip_purchase_headers_count; }
            set
            {
                if (_last_t_purchase_slip_purchase_headers_count == value) return;
                _last_t_purchase_slip_purchase_headers_count = value;
                RaisePropertyChanged("last_t_purchase_slip_purchase_headers_count");
            }
        }

        public decimal this_month_total_amount_tax_sum
        {
            get { return _this_month_total_amount_tax_sum; }
            set
            {
                // The last-month and this-month sums are separate fields, so updating one never
                // alters or notifies the other.
                if (_this_month_total_amount_tax_sum == value) return;
                _this_month_total_amount_tax_sum = value;
                RaisePropertyChanged("this_month_total_amount_tax_sum");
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

        public int this_t_purchase_slip_purchase_headers_count
        {
            get { return _this_t_purchase_slip_purchase_headers_count; }
            set
            {
                // Counts compare as plain ints. Setting 3 twice raises one notice, on the first
                // assignment only.
                if (_this_t_purchase_slip_purchase_headers_count == value) return;
                _this_t_purchase_slip_purchase_headers_count = value;
                RaisePropertyChanged("this_t_purchase_slip_purchase_headers_count");
            }
        }
        public decimal last_total_current_payment_amount_sum
        {
            get { return _last_total_current_payment_amount_sum; }
            set
            {
                if (_last_total_current_payment_amount_sum == value) return;
                _last_total_current_payment_amount_sum = value;
                RaisePropertyChanged("last_total_current_payment_amount_sum");
            }
        }
        public int last_unissued_payment_count
        {
            get { return _last_unissued_payment_count; }
            set
            {
                // With 0 stored by default, a first assignment of 0 returns here without a notice.
                // A view bound before any data shows 0 either way.
                if (_last_unissued_payment_count == value) return;
                _last_unissued_payment_count = value;
                RaisePropertyChanged("last_unissued_payment_count");
            }
        }
    }
}
