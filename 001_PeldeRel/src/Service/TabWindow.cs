/*
 * Holds one Infragistics TabItemEx in a Livet NotificationObject, so bindings are told when the
 * tab it refers to is replaced.
 */
using System.Net.Http;
using Infragistics.Windows.Controls;
using Livet;
using System.Windows;

namespace PeldeRel.Service
{
    public class TabWindow: NotificationObject
    {
        public TabWindow()
        {
        }

        private Infragistics.Windows.Controls.TabItemEx _tabwindow;
        /// <summary>タブウインドウ</summary>
        public TabItemEx tabwindow
        {
            get { return _tabwindow; }
            set
            {
                // Assigning the same reference again raises no change notification.
                if (_tabwindow == value)
                    return;

                _tabwindow = value;

                RaisePropertyChanged(nameof(tabwindow));

                return;
            }
        }
    }
}
