/*
 * Window code-behind whose constructor only loads its XAML-defined layout, with no other logic.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_1_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_1_2_1Window : Window
    {
        public Y_4_1_2_1Window()
        {
            InitializeComponent();
        }
    }
}
