/*
 * Code-behind for a user control whose only job is loading its XAML layout.
 */
using System.Windows.Controls;
using PeldeRel.Infrastructures;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_2_2Window : UserControl
    {
        public Y_1_2_2Window()
        {
            InitializeComponent();
        }
    }
}
