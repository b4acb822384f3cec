/*
 * Code-behind for this window; it only loads the XAML layout.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// D_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class D_3Window : Window
    {
        public D_3Window()
        {
            InitializeComponent();
        }
    }
}
