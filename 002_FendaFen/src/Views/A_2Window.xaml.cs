/*
 * Loads the window's markup, then lets a left-button press anywhere move the window.
 */
namespace FendaFen.Views
{
    /// <summary>
    /// A_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class A_2Window
    {
        public A_2Window()
        {
            InitializeComponent();

            MouseLeftButtonDown += (sender, e) => DragMove();
        }
    }
}
