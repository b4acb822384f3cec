/*
 * Window code-behind; the constructor only loads the XAML-defined layout.
 */
using System.Windows;

namespace PeldeRel.Views {
	/// <summary>
	/// Z_7_5Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_7_5Window : Window {
		public Z_7_5Window() {
			this.InitializeComponent();
		}
	}
}
