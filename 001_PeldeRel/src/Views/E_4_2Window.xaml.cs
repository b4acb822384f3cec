/*
 * User-control code-behind with no logic beyond loading the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// E_4_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class E_4_2Window : UserControl
	{
		public E_4_2Window()
		{
			this.InitializeComponent();
		}
	}
}
