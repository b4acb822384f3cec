/*
 * Window that resizes its XamDataGrid when an expander opens or closes, so the grid and the
 * expander share the available height.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Internal;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views {
	/// <summary>
	/// Z_3_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_3_2Window : Window {

		public Z_3_2Window() {
			this.InitializeComponent();
		}

		private void Expander_Collapsed(object sender, RoutedEventArgs e) {
			// Collapsed expander: the grid takes the taller height, 330.
			XamDataGrid.Height = 330;
		}

		private void Expander_Expanded(object sender, RoutedEventArgs e) {
			// Expanded expander: the grid drops to 105.
			XamDataGrid.Height = 105;
		}
	}
}
