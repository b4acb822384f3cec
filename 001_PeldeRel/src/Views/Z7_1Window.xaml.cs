/*
 * Code-behind for a window whose constructor only loads its XAML-defined content.
 */
namespace PeldeRel.Views
{
    using System.Windows;

    /// <summary>
    /// Z7_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_7_1Window : Window
    {
        public Z_7_1Window()
        {
            this.InitializeComponent();
        }
    }
}
