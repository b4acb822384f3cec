/*
 * Holds a list of month labels and a list of nullable decimal results. A change notice is raised
 * when either list reference is replaced.
 */
using Livet;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class DashboardSalesTotal : NotificationObject
    {
        private List<string> _months;
        private List<decimal?> _results;

        public List<string> months
        {
            get { return _months; }
            set
            {
                if (_months == value) return;
                _months = value;
                RaisePropertyChanged("months");
            }
        }

        public List<decimal?> results
        {
            get { return _results; }
            set
            {
                // Only a new list reference notifies. Adding to the current list raises nothing.
                if (_results == value) return;
                _results = value;
                RaisePropertyChanged("results");
            }
        }

    }
}
