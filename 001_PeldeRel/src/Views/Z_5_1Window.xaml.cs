/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_5_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_5_1Window : Window
    {
        public Z_5_1Window()
        {
            InitializeComponent();
        }
    }
}
