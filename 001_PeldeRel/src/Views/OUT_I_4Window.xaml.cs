/*
 * User control code-behind whose constructor only loads its XAML-defined layout and adds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// OUT_I_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class OUT_I_4Window: UserControl
    {
        public OUT_I_4Window()
        {
            InitializeComponent();
        }
    }
}
