/*
 * User control code-behind whose constructor only loads its XAML-defined layout, with no other
 * logic.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_1_5Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_1_5Window : UserControl
    {
        public Z_1_5Window()
        {
            InitializeComponent();
        }
    }
}
