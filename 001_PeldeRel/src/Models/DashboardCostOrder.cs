/*
 * Groups six decimal amounts as bindable properties: an order amount and a purchase amount for
 * each of last, this and next month. Each setter stores the value and raises PropertyChanged with
 * the property's name, unless the new value equals the old one. No amount is computed here.
 * Whatever fills the object sets each property in turn, and each set that changes a value raises
 * its own notice.
 */
using Livet;

namespace PeldeRel.Models
{
    public class DashboardCostOrder : NotificationObject
    {
        private decimal _this_month_order_amount;
        private decimal _this_month_purchase_amount;
        private decimal _next_month_order_amount;
        private decimal _next_month_purchase_amount;
        private decimal _last_month_order_amount;
        private decimal _last_month_purchase_amount;

        public decimal this_month_order_amount
        {
            get { return _this_month_order_amount; }
            set
            {
                // Decimal equality ignores trailing zeros. With 1.0 stored, assigning 1.00 returns
                // here without notifying, even though the two format differently.
                if (_this_month_order_amount == value) return;
                _this_month_order_amount = value;
                // The string must match the property name exactly. If the property is renamed and
                // this literal is not, bound views stop refreshing for it.
                RaisePropertyChanged("this_month_order_amount");
            }
        }
        public decimal this_month_purchase_amount
        {
            get { return _this_month_purchase_amount; }
            set
            {
                if (_this_month_purchase_amount == value) return;
                _this_month_purchase_amount = value;
                RaisePropertyChanged("this_month_purchase_amount");
            }
        }
        public decimal next_month_order_amount
        {
            get { return _next_month_order_amount; }
            set
            {
                if (_next_month_order_amount == value) return;
                _next_month_order_amount = value;
                RaisePropertyChanged("next_month_order_amount");
            }
        }
        public decimal next_month_purchase_amount
        {
            get { return _next_month_purchase_amount; }
            set
            {
                if (_next_month_purchase_amount == value) return;
                _next_month_purchase_amount = value;
                RaisePropertyChanged("next_month_purchase_amount");
            }
        }
        public decimal last_month_order_amount
        {
            get { return _last_month_order_amount; }
            set
            {
                if (_last_month_order_amount == value) return;
                _last_month_order_amount = value;
                RaisePropertyChanged("last_month_order_amount");
            }
        }
        public decimal last_month_purchase_amount
        {
            get { return _last_month_purchase_amount; }
            set
            {
                if (_last_month_purchase_amount == value) return;
                _last_month_purchase_amount = value;
                RaisePropertyChanged("last_month_purchase_amount");
            }
        }

    }
}
