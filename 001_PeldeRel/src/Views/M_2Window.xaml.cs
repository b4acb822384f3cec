using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// M_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class M_2Window : Window
	{
	}
}
