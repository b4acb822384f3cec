/*
 * Code-behind for a view defined wholly in XAML; the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// U_3_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class U_3_2Window : UserControl
	{
		public U_3_2Window()
		{
			this.InitializeComponent();
		}
	}
}
