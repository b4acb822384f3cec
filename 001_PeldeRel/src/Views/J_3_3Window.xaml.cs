/*
 * User control code-behind whose constructor only loads its XAML-defined layout and adds no other
 * logic.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_3_3Window.xaml の相互作用ロジック
    /// 仕入ステータス別集計レポート
    /// </summary>
    public partial class J_3_3Window : UserControl
    {
        public J_3_3Window()
        {
            InitializeComponent();
        }
    }
}
