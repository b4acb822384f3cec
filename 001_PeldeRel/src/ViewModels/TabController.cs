/*
 * Appends tab items, each pairing a header with a view, to the collection handed in at
 * construction.
 */
using Infragistics.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    public class TabController : ITabController
    {
        ObservableCollection<TabItemEx> source;

        public TabController(ObservableCollection<TabItemEx> s)
        {
            this.source = s;
        }

        public void Open(string header, UserControl content)
        {
            // Open does nothing when the constructor got a null collection; a null header becomes
            // an empty string.
            if (source != null)
            {
                source.Add(new TabItemEx()
                {
                    Header = header ?? "",
                    Content = content
                });
            }
        }
    }
}
