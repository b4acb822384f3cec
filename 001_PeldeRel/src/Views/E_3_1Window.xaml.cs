/*
 * User-control code-behind with no logic beyond loading the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// E_3_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class E_3_1Window : UserControl
	{
		public E_3_1Window()
		{
			this.InitializeComponent();
		}
	}
}
