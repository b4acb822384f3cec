/*
 * Forwards this UserControl's tree-selection and radio-button events to the view model held in
 * DataContext, so the handling logic lives there rather than in the view.
 */
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_4Window : UserControl
    {
        public Y_1_4Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs a ViewModelBase in DataContext; otherwise the as-cast yields null and this call
        /// throws NullReferenceException.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        /// <summary>
        /// Same forwarding, but DataContext must be a Y_1_4ViewModel.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Y_1_4ViewModel).RadioButton_Checked(sender, e);
        }
    }
}
