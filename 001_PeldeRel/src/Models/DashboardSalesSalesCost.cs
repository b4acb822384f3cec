/*
 * Holds fifteen bindable properties of sales and gross-profit figures. Each figure group has a
 * decimal actual, a decimal budget and a float achievement rate: sales for last, this and next
 * month, and gross profit for this and next month. Every setter follows the same guard: compare
 * with the backing field, return if equal, otherwise store and raise PropertyChanged under the
 * property's name through Livet. Rates are stored as given, and nothing here divides an actual by
 * a budget. A rate therefore stays whatever was last assigned, even when its actual or budget
 * changes.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardSalesSalesCost : NotificationObject
    {
        private decimal _this_month_sales_cost;
        private decimal _this_month_sales_budget;
        /// <summary>
        /// Rates are non-nullable floats starting at 0, so a month with no rate shows 0 rather than
        /// a blank.
        /// </summary>
        private float _this_month_achievement_rate;
        private decimal _next_month_sales_cost;
        private decimal _next_month_sales_budget;
        private float _next_month_achievement_rate;
        private decimal _this_month_gross_profit;
        private decimal _this_month_gross_profit_budget;
        private float _this_month_gross_profit_achievement_rate;
        private decimal _next_month_gross_profit;
        /// <summary>
        /// This field backs next_month_gross_profit_budget. Its name differs from the property's,
        /// so search by the property name when tracing the value.
        /// </summary>
        private decimal _next_month_gross_profit_budgett;
        private float _next_month_gross_profit_achievement_rate;
        private decimal _last_month_sales_cost;
        private decimal _last_month_sales_budget;
        private float _last_month_achievement_rate;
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

        public decimal this_month_sales_budget
        {
            get { return _this_month_sales_budget; }
            set
            {
                if (_this_month_sales_budget == value) return;
                _this_month_sales_budget = value;
                RaisePropertyChanged("this_month_sales_budget");
            }
        }

        public float this_month_achievement_rate
        {
            get { return _this_month_achievement_rate; }
            set
            {
                // Float comparison is exact. NaN never equals itself, so assigning NaN notifies on
                // every set, while 0.1f stored and then 0.1f assigned returns early.
                if (_this_month_achievement_rate == value) return;
                _this_month_achievement_rate = value;
                RaisePropertyChanged("this_month_achievement_rate");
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

        public decimal next_month_sales_budget
        {
            get { return _next_month_sales_budget; }
            set
            {
                // Equal budgets return early. With 200000 stored, assigning 200000 again raises
                // nothing.
                if (_next_month_sales_budget == value) return;
                _next_month_sales_budget = value;
                RaisePropertyChanged("next_month_sales_budget");
            }
        }

        public float next_month_achievement_rate
        {
            get { return _next_month_achievement_rate; }
            set
            {
                if (_next_month_achievement_rate == value) return;
                _next_month_achievement_rate = value;
                RaisePropertyChanged("next_month_achievement_rate");
            }
        }

        public decimal this_month_gross_profit
        {
            get { return _this_month_gross_profit; }
            set
            {
                // Gross profit is assigned directly rather than computed from sales cost. Changing
                // this month's sales cost leaves gross profit and its notice untouched.
                if (_this_month_gross_profit == value) return;
                _this_month_gross_profit = value;
                RaisePropertyChanged("this_month_gross_profit");
            }
        }

        public decimal this_month_gross_profit_budget
        {
            get { return _this_month_gross_profit_budget; }
            set
            {
                if (_this_month_gross_profit_budget == value) return;
                _this_month_gross_profit_budget = value;
                RaisePropertyChanged("this_month_gross_profit_budget");
            }
        }

        public float this_month_gross_profit_achievement_rate
        {
            get { return _this_month_gross_profit_achievement_rate; }
            set
            {
                if (_this_month_gross_profit_achievement_rate == value) return;
                _this_month_gross_profit_achievement_rate = value;
                RaisePropertyChanged("this_month_gross_profit_achievement_rate");
            }
        }

        public decimal next_month_gross_profit
        {
            get { return _next_month_gross_profit; }
            set
            {
                if (_next_month_gross_profit == value) return;
                _next_month_gross_profit = value;
                RaisePropertyChanged("next_month_gross_profit");
            }
        }

        public decimal next_month_gross_profit_budget
        {
            // The getter and the setter both use the double-t field, so reads and writes stay on
            // the same storage.
            get { return _next_month_gross_profit_budgett; }
            set
            {
                if (_next_month_gross_profit_budgett == value) return;
                _next_month_gross_profit_budgett = value;
                // The notice carries the property name, not the field's, so bindings to
                // next_month_gross_profit_budget refresh.
                RaisePropertyChanged("next_month_gross_profit_budget");
            }
        }

        public float next_month_gross_profit_achievement_rate
        {
            get { return _next_month_gross_profit_achievement_rate; }
            set
            {
                if (_next_month_gross_profit_achievement_rate == value) return;
                _next_month_gross_profit_achievement_rate = value;
                RaisePropertyChanged("next_month_gross_profit_achievement_rate");
            }
        }

        public decimal last_month_sales_cost
        {
            get { return _last_month_sales_cost; }
            set
            {
                // The last-month trio mirrors the this-month sales trio. Setting
                // last_month_sales_cost does not touch the last-month rate.
                if (_last_month_sales_cost == value) return;
                _last_month_sales_cost = value;
                RaisePropertyChanged("last_month_sales_cost");
            }
        }

        public decimal last_month_sales_budget
        {
            get { return _last_month_sales_budget; }
            set
            {
                if (_last_month_sales_budget == value) return;
                _last_month_sales_budget = value;
                RaisePropertyChanged("last_month_sales_budget");
            }
        }

        public float last_month_achievement_rate
        {
            get { return _last_month_achievement_rate; }
            set
            {
                if (_last_month_achievement_rate == value) return;
                _last_month_achievement_rate = value;
                // Setting a budget and its rate together raises up to two notices, one per changed
                // property, in the order the caller sets them.
                RaisePropertyChanged("last_month_achievement_rate");
            }
        }

    }
}
