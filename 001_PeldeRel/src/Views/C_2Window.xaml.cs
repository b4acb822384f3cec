/*
 * Code-behind for the detail information user control; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2Window.xaml の相互作用ロジック（案件：明細情報）
    /// </summary>
    public partial class C_2Window : UserControl
    {
        public C_2Window()
        {
            InitializeComponent();
        }
    }
}
