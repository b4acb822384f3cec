/*
 * Code-behind for a window with a routed-event handler that closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    public partial class G_1Window : Window
    {
        public G_1Window()
        {
            this.InitializeComponent();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // With no arguments, this resolves to Window.Close rather than recursing into this
            // handler.
            this.Close();
        }
    }
}
