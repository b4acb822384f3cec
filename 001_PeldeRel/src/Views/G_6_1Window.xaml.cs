/*
 * Code-behind for a user control that hands search-condition selection changes to its view model
 * and opens a help popup when the help image is clicked.
 */
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// G_6_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class G_6_1Window : UserControl
    {
        public G_6_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the event unchanged to the view model, so DataContext must be a ViewModelBase;
        /// otherwise the as-cast gives null and the call throws.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }


        /// <summary>
        /// 力技で
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }

    }
}
