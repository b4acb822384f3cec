/*
 * Code-behind for a WPF window with an Infragistics tree grid, where each data record is shown
 * expanded as the grid initializes it.
 */
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter;

namespace PeldeRel.Views
{
    public partial class X_2_1Window : Window
    {
        public X_2_1Window()
        {
            InitializeComponent();
        }

        private void xamTreeGrid1_InitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            // Records that are not DataRecords make the as-cast return null, and records with no
            // bound item are also left unchanged.
            var record = e.Record as DataRecord;
            if (record != null && record.DataItem != null)
            {
                record.IsExpanded = true;
            }
        }
    }
}
