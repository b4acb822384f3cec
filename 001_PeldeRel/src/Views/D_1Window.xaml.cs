/*
 * Code-behind for a window: one click handler closes the window and the other has no body.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// D_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class D_1Window : Window
    {
        public D_1Window()
        {
            InitializeComponent();
        }

        private void CloseCommand(object sender, RoutedEventArgs e)
        {
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // The zero-argument call resolves to the inherited Window.Close, not this handler, so
            // there is no recursion.
            this.Close();
        }
    }
}
