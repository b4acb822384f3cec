/*
 * Code-behind for a window that hands its report viewer control to the view model once that viewer
 * has loaded.
 */
namespace PeldeRel.Views
{
    using PeldeRel.ViewModels;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Z_6_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_6_1Window : Window
    {
        public Z_6_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires the DataContext to already be a Z_6_1ViewModel and the sender to be the
        /// ViewerControl when Loaded is raised.
        /// </summary>
        private void Vbreport_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Z_6_1ViewModel).vbreport = (AdvanceSoftware.VBReport.Wpf.ViewerControl)sender;
        }
    }
}
