/*
 * WPF user control code-behind whose only work is loading its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// TEST.xaml の相互作用ロジック
    /// </summary>
    public partial class TESTWindow : UserControl
    {
        public TESTWindow()
        {
            // Builds the XAML-declared child elements before they can be used.
            InitializeComponent();
        }
    }
}
