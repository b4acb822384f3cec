/*
 * Code-behind for a WPF window that just loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// M_5Window.xaml の相互作用ロジック
	/// </summary>
	public partial class M_5Window : Window
	{
		public M_5Window()
		{
			InitializeComponent();
		}
	}
}
