/*
 * User control that shows report documents pushed to it by a Z_6_2ViewModel. Each time the data
 * context changes, the view detaches its two load callbacks from the old view model and attaches
 * them to the new one. The view model can then show an ActiveReports section document or a
 * VBReport document without holding the controls.
 */
using AdvanceSoftware.VBReport;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views {
	/// <summary>
	/// Z_6_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class Z_6_2Window : UserControl {
		public Z_6_2Window() {
			this.InitializeComponent();

			this.DataContextChanged += (s, e) => {
				if (e.OldValue is ViewModels.Z_6_2ViewModel oldvm) {
					// Cleared so the previous view model can no longer load documents into this
					// view.
					oldvm.LoadDocumentAction = null;
					oldvm.LoadVBDocumentAction = null;
				}
				if (e.NewValue is ViewModels.Z_6_2ViewModel newvm) {
					newvm.LoadDocumentAction = LoadDocument;
					newvm.LoadVBDocumentAction = LoadVBDocument;
				}
			};
		}

		public void LoadDocument(GrapeCity.ActiveReports.Document.SectionDocument document) {
			this.ReportViewer.LoadDocument(document);
		}

		public void LoadVBDocument(Document document) {
			this.vbreport.Clear();
			this.vbreport.Document = document;
		}
	}
}
