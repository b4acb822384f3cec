/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// U_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class U_2Window : Window
    {
        public U_2Window()
        {
            InitializeComponent();
        }
    }
}
