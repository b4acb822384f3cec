/*
 * Payee data output screen code-behind: it loads its XAML, hands search-condition selection
 * changes to the view model in DataContext, and opens a help popup when the help image is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// 支払先データ出力画面のXAMLビハインド
    /// </summary>
    public partial class D_6_1Window : UserControl
    {
        public D_6_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes sender and arguments unchanged, so the DataContext must derive from ViewModelBase
        /// for the call to reach a handler.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only opens the popup; nothing in this class closes it.
            HelpPopup.IsOpen = true;
        }
    }
}
