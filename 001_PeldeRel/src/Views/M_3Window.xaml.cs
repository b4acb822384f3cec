/*
 * Code-behind for a WPF window that loads its XAML layout and opens a help popup when its help
 * image is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
	/// <summary>
	/// M_3Window.xaml の相互作用ロジック
	/// </summary>
	public partial class M_3Window : Window
	{
		public M_3Window()
		{
			InitializeComponent();
		}

        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The handler only opens the popup and never sets IsOpen back to false.
            this.HelpPopup.IsOpen = true;
        }
    }
}
