/*
 * User control code-behind whose constructor only loads its XAML-defined layout and adds no other
 * logic.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_3_5Window.xaml の相互作用ロジック
    /// 仕入項目別集計レポート
    /// </summary>
    public partial class J_3_5Window : UserControl
    {
        public J_3_5Window()
        {
            InitializeComponent();
        }
    }
}
