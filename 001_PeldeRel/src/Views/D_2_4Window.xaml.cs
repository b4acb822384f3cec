/*
 * User-control code-behind with no logic beyond loading the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// D_2_4Window.xaml の相互作用ロジック
	/// </summary>
	public partial class D_2_4Window : UserControl
	{
		public D_2_4Window()
		{
			this.InitializeComponent();
		}
	}
}
