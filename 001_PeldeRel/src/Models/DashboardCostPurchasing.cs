/*
 * Holds order, sales and purchasing costs for this month and next month as six bindable decimal
 * properties. Every setter compares, then stores, then notifies, so a listener reading the
 * property inside its PropertyChanged handler already sees the new value. All six start at 0 until
 * set.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardCostPurchasing : NotificationObject
    {
        private decimal _this_month_order_cost;
        private decimal _this_month_sales_cost;
        private decimal _this_month_purchasing_cost;
        private decimal _next_month_order_cost;
        private decimal _next_month_sales_cost;
        private decimal _next_month_purchasing_cost;

        public decimal this_month_order_cost
        {
            get { return _this_month_order_cost; }
            set
            {
                // An unchanged value returns early, so repeated refreshes with identical data
                // raise no notices and cause no extra view updates.
                if (_this_month_order_cost == value) return;
                // The store comes before the notice. If the two were swapped, handlers reading
                // this property during the notice would get the old cost.
                _this_month_order_cost = value;
                RaisePropertyChanged("this_month_order_cost");
            }
        }
        public decimal this_month_sales_cost
        {
            get { return _this_month_sales_cost; }
            set
            {
                if (_this_month_sales_cost == value) return;
                _this_month_sales_cost = value;
                RaisePropertyChanged("this_month_sales_cost");
            }
        }
        public decimal this_month_purchasing_cost
        {
            get { return _this_month_purchasing_cost; }
            set
            {
                if (_this_month_purchasing_cost == value) return;
                _this_month_purchasing_cost = value;
                RaisePropertyChanged("this_month_purchasing_cost");
            }
        }
        public decimal next_month_order_cost
        {
            get { return _next_month_order_cost; }
            set
            {
                if (_next_month_order_cost == value) return;
                _next_month_order_cost = value;
                RaisePropertyChanged("next_month_order_cost");
            }
        }
        public decimal next_month_sales_cost
        {
            get { return _next_month_sales_cost; }
            set
            {
                if (_next_month_sales_cost == value) return;
                _next_month_sales_cost = value;
                RaisePropertyChanged("next_month_sales_cost");
            }
        }
        public decimal next_month_purchasing_cost
        {
            get { return _next_month_purchasing_cost; }
            set
            {
                if (_next_month_purchasing_cost == value) return;
                _next_month_purchasing_cost = value;
                // Each property notifies only under its own name. Nothing here recomputes or
                // re-notifies a related figure when one cost changes.
                RaisePropertyChanged("next_month_purchasing_cost");
            }
        }

    }
}
