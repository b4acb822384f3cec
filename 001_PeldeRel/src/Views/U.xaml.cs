/*
 * Code-behind for the UWindow user control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// UWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class UWindow : UserControl
    {
        public UWindow()
        {
            InitializeComponent();
        }
    }
}
