/*
 * Window code-behind whose constructor only loads the XAML-defined content.
 */
namespace PeldeRel.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using PeldeRel.ViewModels;

    /// <summary>
    /// Z_5_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_5_2Window : Window
    {
        public Z_5_2Window()
        {
            this.InitializeComponent();
        }
    }
}
