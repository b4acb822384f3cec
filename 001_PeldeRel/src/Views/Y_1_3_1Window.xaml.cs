/*
 * User control that loads its XAML layout and hands the search condition control's
 * selection-change event over to its data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PeldeRel.Infrastructures;
using PeldeRel.Controls;
using Infragistics.Windows.DataPresenter;


namespace PeldeRel.Views {
	// Y_1_3_1Window.xaml の相互作用ロジック
	public partial class Y_1_3_1Window : UserControl {
		public Y_1_3_1Window() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Passes sender and arguments unchanged to the ViewModelBase data context, so the
		/// selection logic runs in the view model, not here.
		/// </summary>
		void searchCondition_SelectedItemChangedEx( object sender , SelectedItemChangedExEventArgs e ) {
			(this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx( sender , e );
		}
	}
}
