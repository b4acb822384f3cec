/*
 * Code-behind for a WPF window whose constructor just loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Livet;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_2_12Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_12Window : Window
    {
        public Z_2_12Window()
        {
            InitializeComponent();
        }
    }
}
