/*
 * Code-behind for a user control that passes search-condition selection changes on to its view
 * model.
 */
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_2_1Window : UserControl
    {
        public Y_1_2_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the selection change to the view model. DataContext must be a ViewModelBase, or
        /// the as-cast yields null and the call throws.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender,
                                                           SelectedItemChangedExEventArgs e)
        {
            (DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }
    }
}
