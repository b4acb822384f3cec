/*
 * Code-behind for a view that loads its XAML, lets the export menu resolve this view's element
 * names, passes search-condition changes to the view model, and opens a help popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using Infragistics.Windows.Helpers;
using PeldeRel.ViewModels;
using PeldeRel.Infrastructures;
using Livet.Messaging;
using PeldeRel.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_1_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_1_1Window : UserControl
    {
        public Y_2_1_1Window()
        {
            InitializeComponent();
            // InitializeComponent must run first, because it assigns ExportMenu.
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }

        /// <summary>
        /// DataContext must be a ViewModelBase, or this call throws.
        /// </summary>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }
    }
}
