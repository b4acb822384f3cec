/*
 * Pairs a receivable amount total with a nullable closing date. Each setter skips unchanged values
 * and otherwise stores the new one and raises PropertyChanged.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    public class DashboardCreditAccountsReceivable : NotificationObject
    {
        private decimal _current_accounts_receivable_amount_sum;
        private DateTime? _current_accounts_receivable_closing_date;

        public decimal current_accounts_receivable_amount_sum
        {
            get { return _current_accounts_receivable_amount_sum; }
            set
            {
                if (_current_accounts_receivable_amount_sum == value) return;
                _current_accounts_receivable_amount_sum = value;
                RaisePropertyChanged("current_accounts_receivable_amount_sum");
            }
        }

        public DateTime? current_accounts_receivable_closing_date
        {
            get { return _current_accounts_receivable_closing_date; }
            set
            {
                // DateTime equality compares ticks only. The same instant assigned with a
                // different Kind counts as unchanged and raises nothing, while null stays distinct
                // from every date.
                if (_current_accounts_receivable_closing_date == value) return;
                _current_accounts_receivable_closing_date = value;
                RaisePropertyChanged("current_accounts_receivable_closing_date");
            }
        }

    }
}
