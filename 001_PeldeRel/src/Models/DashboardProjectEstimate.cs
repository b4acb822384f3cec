/*
 * Holds two parallel sets of estimate figures, a current set and an expired set. Each set has a
 * tax sum, a tax-included sum and an estimate-header count. All six properties share one pattern:
 * compare with the backing field, return if equal, otherwise store and raise PropertyChanged under
 * the property's name. The sets are independent, so setting a current figure never touches its
 * expired counterpart.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardProjectEstimate : NotificationObject
    {
        private decimal _total_amount_tax_sum;
        private decimal _total_amount_tax_included_sum;
        private int _t_project_slip_estimate_headers_count;

        /// <summary>
        /// The expired fields repeat the decimal, decimal, int layout of the current fields above,
        /// each prefixed with expired.
        /// </summary>
        private decimal _expired_total_amount_tax_sum;
        private decimal _expired_total_amount_tax_included_sum;
        private int _expired_t_project_slip_estimate_headers_count;

        public decimal total_amount_tax_sum
        {
            get { return _total_amount_tax_sum; }
            set
            {
                // An early return on equality keeps a refresh with unchanged data silent. For
                // example, with 5000 stored, assigning 5000 raises nothing, while 5001 raises one
                // notice.
                if (_total_amount_tax_sum == value) return;
                _total_amount_tax_sum = value;
                RaisePropertyChanged("total_amount_tax_sum");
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

        public int t_project_slip_estimate_headers_count
        {
            get { return _t_project_slip_estimate_headers_count; }
            set
            {
                if (_t_project_slip_estimate_headers_count == value) return;
                _t_project_slip_estimate_headers_count = value;
                RaisePropertyChanged("t_project_slip_estimate_headers_count");
            }
        }

        public decimal expired_total_amount_tax_sum
        {
            get { return _expired_total_amount_tax_sum; }
            set
            {
                if (_expired_total_amount_tax_sum == value) return;
                _expired_total_amount_tax_sum = value;
                RaisePropertyChanged("expired_total_amount_tax_sum");
            }
        }

        public decimal expired_total_amount_tax_included_sum
        {
            get { return _expired_total_amount_tax_included_sum; }
            set
            {
                if (_expired_total_amount_tax_included_sum == value) return;
                _expired_total_amount_tax_included_sum = value;
                RaisePropertyChanged("expired_total_amount_tax_included_sum");
            }
        }

        public int expired_t_project_slip_estimate_headers_count
        {
            get { return _expired_t_project_slip_estimate_headers_count; }
            set
            {
                if (_expired_t_project_slip_estimate_headers_count == value) return;
                _expired_t_project_slip_estimate_headers_count = value;
                // This literal must stay identical to the property name, or bound views never
                // learn that the count changed.
                RaisePropertyChanged("expired_t_project_slip_estimate_headers_count");
            }
        }

    }
}
