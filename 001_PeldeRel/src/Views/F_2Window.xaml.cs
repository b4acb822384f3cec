/*
 * Code-behind for the purchasing detail user control; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// F_2Window.xaml の相互作用ロジック（購買：明細情報）
    /// </summary>
    public partial class F_2Window : UserControl
    {
        public F_2Window()
        {
            InitializeComponent();
        }
    }
}
