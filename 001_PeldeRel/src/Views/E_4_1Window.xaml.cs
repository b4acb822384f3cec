/*
 * User-control code-behind with no logic of its own beyond loading the markup defined in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Infragistics.Windows.DataPresenter.Events;

namespace PeldeRel.Views
{
	/// <summary>
	/// E_4_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class E_4_1Window : UserControl
	{
		public E_4_1Window()
		{
			this.InitializeComponent();
		}
	}
}
