/*
 * User control code-behind whose constructor only loads its XAML-defined layout and adds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// OUT_Q_6Window.xaml の相互作用ロジック
    /// </summary>
    public partial class OUT_Q_6Window: UserControl
    {
        public OUT_Q_6Window()
        {
            InitializeComponent();
        }
    }
}
