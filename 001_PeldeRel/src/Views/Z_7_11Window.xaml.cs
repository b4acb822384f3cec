/*
 * Window whose constructor only loads the layout declared in its XAML.
 */
using Infragistics.Windows.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views {
	/// <summary>
	/// Z_7_11Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_7_11Window : Window {
		public Z_7_11Window() {
			this.InitializeComponent();
		}
	}
}
