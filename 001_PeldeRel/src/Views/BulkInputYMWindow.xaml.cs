/*
 * Code-behind for the bulk year-month input window; it only loads the XAML layout.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// BulkInputYMWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BulkInputYMWindow : Window
    {
        public BulkInputYMWindow()
        {
            InitializeComponent();
        }
    }
}
