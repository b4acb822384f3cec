/*
 * Window code-behind whose constructor only loads the XAML-defined layout, with no other logic.
 */
namespace PeldeRel.Views
{
    using System.Windows;

    /// <summary>
    /// Z_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_2_2Window : Window
    {
        public Z_2_2Window()
        {
            this.InitializeComponent();
        }
    }
}
