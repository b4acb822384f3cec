/*
 * Code-behind for a view that loads its XAML and opens a help popup when the help image is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
	/// <summary>
	/// Z_1_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_1_1Window : UserControl
	{
		public Z_1_1Window()
		{
			this.InitializeComponent();
		}

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only opens the popup.
            HelpPopup.IsOpen = true;
        }
    }
}
