/*
 * Code-behind for a WPF user control whose constructor just loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_4_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class J_4_2_1Window : UserControl
    {
        public J_4_2_1Window()
        {
            InitializeComponent();
        }
    }
}
