/*
 * Code-behind for a window that shrinks its XamDataGrid while an expander is open and restores the
 * taller height when it closes.
 */
namespace PeldeRel.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Z_3_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_3_1Window : Window
    {
        public Z_3_1Window()
        {
            InitializeComponent();
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // エクスパンダーが閉じられた時
            this.XamDataGrid.Height = 285;
        }

        /// <summary>
        /// Going from 285 collapsed to 105 expanded leaves 180 units for the expanded content.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // エクスパンダーが開かれた時
            this.XamDataGrid.Height = 105;
        }
    }
}
