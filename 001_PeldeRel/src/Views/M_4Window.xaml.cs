/*
 * Code-behind for a WPF user control that just loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// M_4Window.xaml の相互作用ロジック
	/// </summary>
	public partial class M_4Window : UserControl
	{
		public M_4Window()
		{
			InitializeComponent();
		}
	}
}
