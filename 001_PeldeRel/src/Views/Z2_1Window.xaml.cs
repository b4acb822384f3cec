/*
 * Code-behind for a window that resizes its XamDataGrid when an expander opens or closes, so the
 * grid is shorter while the expander is open.
 */
namespace PeldeRel.Views
{
    using System.Windows;

    /// <summary>
    /// Z2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_1Window : Window
    {
        public Z_2_1Window()
        {
            this.InitializeComponent();
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // エクスパンダーが閉じられた時
            this.XamDataGrid.Height = 344;
        }

        /// <summary>
        /// Going from 344 collapsed to 266 expanded gives 78 units of height to the opened
        /// expander.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // エクスパンダーが開かれた時
            this.XamDataGrid.Height = 266;
        }
    }
}
