/*
 * Code-behind for a WPF window that only loads its layout defined in XAML.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// F_1_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class F_1_2Window : Window
    {
        public F_1_2Window()
        {
            InitializeComponent();
        }
    }
}
