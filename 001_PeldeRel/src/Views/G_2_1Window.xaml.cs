/*
 * User-control code-behind that loads its markup and opens the help popup whenever the help image
 * is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
	/// <summary>
	/// G_2_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class G_2_1Window : UserControl
	{
		public G_2_1Window()
		{
			this.InitializeComponent();
		}

		private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.HelpPopup.IsOpen = true;
		}
	}
}
