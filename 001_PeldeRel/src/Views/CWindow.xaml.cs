/*
 * User control whose code-behind only loads its XAML-defined layout.
 */
using System.Windows.Controls;
namespace PeldeRel.Views {
	// CWindow.xaml の相互作用ロジック
	public partial class CWindow : UserControl {
		public CWindow() {
			this.InitializeComponent();
		}

	}
}
