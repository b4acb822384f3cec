/*
 * Code-behind for a WPF window; the constructor only builds the XAML-defined content.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_7_13Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_7_13Window : Window
    {
        public Z_7_13Window()
        {
            InitializeComponent();
        }
    }
}
