/*
 * User control whose code-behind does nothing beyond loading the layout declared in its XAML.
 */
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeldeRel.Views {
	// Z_1_3Window.xaml の相互作用ロジック
	public partial class Z_1_3Window : UserControl {
		public Z_1_3Window() {
			this.InitializeComponent();
		}
	}
}
