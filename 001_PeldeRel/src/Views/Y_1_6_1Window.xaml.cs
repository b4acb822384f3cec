/*
 * User control code-behind whose constructor only loads its XAML-defined layout, with no other
 * logic.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_6_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_6_1Window : UserControl
    {
        public Y_1_6_1Window()
        {
            InitializeComponent();
        }
    }
}
