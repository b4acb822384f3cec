/*
 * Code-behind for the Y_2Window user control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2Window : UserControl
    {
        public Y_2Window()
        {
            InitializeComponent();
        }
    }
}
