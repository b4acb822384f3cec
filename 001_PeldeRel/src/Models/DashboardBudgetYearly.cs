/*
 * Holds three lists for a yearly budget view. Replacing any one of them raises a change notice
 * through Livet's NotificationObject.
 */
using Livet;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class DashboardBudgetYearly: NotificationObject
    {
        private List<string> _years;
        private List<decimal?> _budgets;
        private List<decimal?> _results;

        public List<string> years
        {
            get { return _years; }
            set
            {
                // The check is by reference. Assigning a new list with the same contents still
                // notifies, but adding to or clearing the current list raises nothing. A view only
                // refreshes when a fresh list is assigned.
                if (_years == value) return;
                _years = value;
                RaisePropertyChanged("years");
            }
        }

        public List<decimal?> budgets
        {
            get { return _budgets; }
            set
            {
                if (_budgets == value) return;
                _budgets = value;
                RaisePropertyChanged("budgets");
            }
        }

        public List<decimal?> results
        {
            get { return _results; }
            set
            {
                if (_results == value) return;
                _results = value;
                RaisePropertyChanged("results");
            }
        }

    }
}
