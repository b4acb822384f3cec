/*
 * User control code-behind whose constructor only loads the XAML-defined layout, with no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// U_2_3Window.xaml の相互作用ロジック
	/// </summary>
	public partial class U_2_3Window : UserControl
	{
		public U_2_3Window()
		{
			this.InitializeComponent();
		}
	}
}
