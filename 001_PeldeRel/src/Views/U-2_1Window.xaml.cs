/*
 * Code-behind for a user control that loads its XAML layout and opens a help popup when the help
 * image is left-clicked.
 */
using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// U_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class U_2_1Window : UserControl
    {
        public U_2_1Window()
        {
            InitializeComponent();
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This only opens the popup; nothing here closes it.
            HelpPopup.IsOpen = true;
        }
    }
}
