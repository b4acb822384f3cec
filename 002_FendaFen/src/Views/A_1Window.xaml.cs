/*
 * Window code-behind: a left-button press anywhere drags the window, and a button swaps a password
 * entry between a masked box and a plain text box.
 */
using System.Windows;

namespace FendaFen.Views
{
    /// <summary>
    /// A_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class A_1Window
    {
        public A_1Window()
        {
            InitializeComponent();

            MouseLeftButtonDown += (sender, e) => DragMove();
        }
        private void VisibleChange(object sender, RoutedEventArgs e)
        {
            // The masked box's state picks the direction; Hidden keeps layout space, and the
            // caption toggles with it.
            if (password.Visibility == Visibility.Visible)
            {
                password.Visibility = Visibility.Hidden;
                pass_text.Visibility = Visibility.Visible;
                visiblebutton.Content = "非表示";
            }
            else
            {
                password.Visibility = Visibility.Visible;
                pass_text.Visibility = Visibility.Hidden;
                visiblebutton.Content = "表示";
            }
        }
    }
}
