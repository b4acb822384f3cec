/*
 * Code-behind for the order history user control; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_9Window.xaml の相互作用ロジック（発注履歴）
    /// </summary>
    public partial class C_2_9Window : UserControl
    {
        public C_2_9Window()
        {
            InitializeComponent();
        }
    }
}
