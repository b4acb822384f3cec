/*
 * Code-behind for a window whose constructor does nothing but load its XAML-defined content.
 */
namespace PeldeRel.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Z2_6Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_6Window : Window
    {
        public Z_2_6Window()
        {
            this.InitializeComponent();
        }
    }
}
