/*
 * Initializes the window's markup and lets a left-button press anywhere drag the window.
 */
namespace FendaFen.Views
{
    /// <summary>
    /// A_1_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class A_1_1Window
    {
        public A_1_1Window()
        {
            InitializeComponent();

            MouseLeftButtonDown += (sender, e) => DragMove();
        }
    }
}
