/*
 * Code-behind for a window that builds its XAML content and closes itself when the routed event
 * wired to the Close handler fires.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Microsoft.Win32;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_2Window : Window
    {
        public Y_2_2Window()
        {
            InitializeComponent();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // With no arguments this binds to Window.Close(), not to this two-parameter handler,
            // so it does not recurse.
            this.Close();
        }
    }
}
