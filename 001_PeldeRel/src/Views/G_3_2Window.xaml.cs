/*
 * User-control code-behind with no logic beyond loading the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// G_3_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class G_3_2Window : UserControl
	{
		public G_3_2Window()
		{
			this.InitializeComponent();
		}
	}
}
