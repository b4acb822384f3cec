/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// U_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class U_3Window : Window
    {
        public U_3Window()
        {
            InitializeComponent();
        }
    }
}
