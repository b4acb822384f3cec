using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_3_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_3_2Window : UserControl
    {
        public Y_1_3_2Window()
        {
            InitializeComponent();
        }

        private void NumberOnlyTextInput(object sender, TextCompositionEventArgs e)
        {
            // The input is rejected only when the typed text contains no digit at all, so "a1"
            // still gets through.
            e.Handled = !new Regex("[0-9]").IsMatch(e.Text);
        }
    }
}
