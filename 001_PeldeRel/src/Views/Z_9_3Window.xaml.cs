/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_9_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_9_3Window : Window
    {
        public Z_9_3Window()
        {
            InitializeComponent();
        }
    }
}
