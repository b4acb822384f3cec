/*
 * User control that loads its XAML layout; the second constructor also stores the given
 * PeldeRelWindow in ks.
 */
using System.Windows.Controls;

namespace PeldeRel.Views {
	/// <summary>
	/// Y_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Y_1Window : UserControl {
		private PeldeRelWindow ks;
		public Y_1Window() {
			this.InitializeComponent();
		}

		public Y_1Window(PeldeRelWindow bw) {
			this.InitializeComponent();
			ks = bw;
		}
	}
}
