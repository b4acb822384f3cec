/*
 * Window code-behind with no logic beyond loading the window's markup from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// F_1_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class F_1_1Window : Window
	{
		public F_1_1Window()
		{
			this.InitializeComponent();
		}
	}
}
