/*
 * Pairs a payable amount total with a nullable closing date. Each property raises a change notice
 * through Livet when its value changes.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    public class DashboardCreditAccountsPayable : NotificationObject
    {
        private decimal _current_accounts_payable_amount_sum;
        private DateTime? _current_accounts_payable_closing_date;

        public decimal current_accounts_payable_amount_sum
        {
            get { return _current_accounts_payable_amount_sum; }
            set
            {
                if (_current_accounts_payable_amount_sum == value) return;
                _current_accounts_payable_amount_sum = value;
                RaisePropertyChanged("current_accounts_payable_amount_sum");
            }
        }

        public DateTime? current_accounts_payable_closing_date
        {
            get { return _current_accounts_payable_closing_date; }
            set
            {
                // Nullable comparison treats two nulls as equal and null against any date as
                // different. Clearing a set date therefore notifies, while clearing an already
                // null date does not.
                if (_current_accounts_payable_closing_date == value) return;
                _current_accounts_payable_closing_date = value;
                RaisePropertyChanged("current_accounts_payable_closing_date");
            }
        }

    }
}
