/*
 * WPF window code-behind that builds its XAML layout and closes on a routed event.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_8_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_8_1Window : Window
    {
        public Z_8_1Window()
        {
            InitializeComponent();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // With no arguments this calls the inherited Window.Close, not this handler again.
            this.Close();
        }
    }
}
