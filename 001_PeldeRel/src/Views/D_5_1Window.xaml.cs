/*
 * User-control code-behind with no logic beyond loading the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// D_5_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class D_5_1Window : UserControl
	{
		public D_5_1Window()
		{
			this.InitializeComponent();
		}
	}
}
