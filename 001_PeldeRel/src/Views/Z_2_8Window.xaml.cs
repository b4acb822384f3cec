/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
namespace PeldeRel.Views
{
    using System.Windows;

    /// <summary>
    /// Z_2_8Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_8Window : Window
    {
        public Z_2_8Window()
        {
            this.InitializeComponent();
        }
    }
}
