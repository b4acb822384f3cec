/*
 * Dialog window code-behind that lets its view model veto closing and passes each edited
 * dsp_allocations_amount value, with the row's id, to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.ComponentModel;
using Infragistics.Windows.DataPresenter.Events;

namespace PeldeRel.Views
{
	/// <summary>
	/// E_3_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class E_3_2Window : Window
	{
		public E_3_2Window()
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// Dynamic, so SetAssignmentRemain is bound only at run time against whatever the
		/// DataContext is.
		/// </summary>
		private dynamic vm
		{
			get { return this.DataContext; }
		}
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// A false result from DialogClosing keeps the window open; a DataContext not derived
			// from DialogViewModelBase makes the cast throw.
			e.Cancel = !((DialogViewModelBase)vm).DialogClosing();
		}

		private void XamDataGrid_CellChanged(object sender, CellChangedEventArgs e)
		{
			// 今回割振額の列だけを扱う（選択列のチェックは割振額ではない）
			if (e.Cell.Field.Name != "dsp_allocations_amount")
			{
				return;
			}

			// A cleared cell yields a null editor value, which is sent as zero.
			var amount = new decimal();
			if (e.Editor.Value != null)
			{
				amount = (decimal)e.Editor.Value;
			}

			int id = ((t_project_slip_invoice_headersCondition)e.Cell.Record.DataItem).id;
			vm.SetAssignmentRemain(id, amount);
		}
	}
}
