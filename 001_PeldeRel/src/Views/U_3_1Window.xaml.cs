/*
 * Code-behind for a view that builds its layout from XAML and shows a help popup when the help
 * image is clicked.
 */
using PeldeRel.Controls;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
	/// <summary>
	/// U_3_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class U_3_1Window : UserControl
	{
		public U_3_1Window()
		{
			this.InitializeComponent();
		}

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Setting IsOpen shows the popup, and clicking again while it is open changes nothing.
            HelpPopup.IsOpen = true;
        }
    }
}
