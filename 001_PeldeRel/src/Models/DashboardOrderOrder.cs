/*
 * Exposes two decimal sums and an integer slip-header count as bindable properties. Each notifies
 * Livet listeners only on an actual change.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardOrderOrder : NotificationObject
    {
        private decimal _month_total_amount_tax_sum;
        private decimal _total_amount_tax_included_sum;
        /// <summary>
        /// A plain int that defaults to 0. A bound view cannot tell a zero count from one that was
        /// never set.
        /// </summary>
        private int _t_purchase_slip_purchase_headers_count;

        public decimal month_total_amount_tax_sum
        {
            get { return _month_total_amount_tax_sum; }
            set
            {
                if (_month_total_amount_tax_sum == value) return;
                _month_total_amount_tax_sum = value;
                RaisePropertyChanged("month_total_amount_tax_sum");
            }
        }

        public decimal total_amount_tax_included_sum
        {
            get { return _total_amount_tax_included_sum; }
            set
            {
                if (_total_amount_tax_included_sum == value) return;
                _total_amount_tax_included_sum = value;
                RaisePropertyChanged("total_amount_tax_included_sum");
            }
        }

        public int t_purchase_slip_purchase_headers_count
        {
            get { return _t_purchase_slip_purchase_headers_count; }
            set
            {
                if (_t_purchase_slip_purchase_headers_count == value) return;
                _t_purchase_slip_purchase_headers_count = value;
                // The name passed here is the property name, not the field's, because bindings
                // match on the public property. A mismatch would leave the count stale on screen.
                RaisePropertyChanged("t_purchase_slip_purchase_headers_count");
            }
        }

    }
}
