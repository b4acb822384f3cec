using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
	/// <summary>
	/// M_2Window.xaml の相互作用ロジック
	/// </summary>
	public partial class M_2Window : Window
	{
		/// <summary>
		/// InitializeComponent loads the XAML markup; named elements are null before it runs.
		/// </summary>
		public M_2Window()
		{
			InitializeComponent();
		}
	}
}
