/*
 * User control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace PeldeRel.Views {
	/// <summary>
	/// Z_1_4Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_1_4Window : UserControl {
		public Z_1_4Window() {
			this.InitializeComponent();
		}
	}
}
