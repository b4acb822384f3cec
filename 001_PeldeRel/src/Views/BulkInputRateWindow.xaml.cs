/*
 * Code-behind for the bulk rate input window; it only loads the XAML layout.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// BulkInputRateWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BulkInputRateWindow : Window
    {
        public BulkInputRateWindow()
        {
            InitializeComponent();
        }
    }
}
