/*
 * Window code-behind whose constructor only loads its XAML-defined layout, with no other logic.
 */
namespace PeldeRel.Views
{
    using System.Windows;

    /// <summary>
    /// Z_2_10Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_10Window : Window
    {
        public Z_2_10Window()
        {
            this.InitializeComponent();
        }
    }
}
