/*
 * Code-behind for the bulk price input window; it only loads the XAML layout.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// BulkInputPriceWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BulkInputPriceWindow : Window
    {
        public BulkInputPriceWindow()
        {
            InitializeComponent();
        }
    }
}
