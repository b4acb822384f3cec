/*
 * User control code-behind whose constructor only loads its XAML-defined layout, with no other
 * logic.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_1_10Window.xaml の相互作用ロジック
    /// 売上レポート
    /// </summary>
    public partial class J_1_10Window : UserControl
    {
        public J_1_10Window()
        {
            InitializeComponent();
        }
    }
}
