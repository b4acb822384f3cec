/*
 * Initializes the progress dialog's markup and lets a left-button press anywhere on it drag the
 * dialog.
 */
namespace FendaFen.Views
{
    /// <summary>
    /// ProgressBarDialogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressBarDialogWindow
    {
        public ProgressBarDialogWindow()
        {
            InitializeComponent();

            MouseLeftButtonDown += (sender, e) => DragMove();
        }

    }
}
