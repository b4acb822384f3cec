/*
 * User-control code-behind that loads its markup and launches followed hyperlink targets outside
 * this control.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace PeldeRel.Views
{
	/// <summary>
	/// D_4_1Window.xaml の相互作用ロジック
	/// </summary>
	public partial class D_4_1Window : UserControl
	{
		public D_4_1Window()
		{
			this.InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{

            // An empty URI string is skipped; otherwise its text goes to Process.Start, which
            // opens it outside the application.
            if (!string.IsNullOrEmpty(e.Uri.ToString()))
            {
                Process.Start(e.Uri.ToString());
            }


        }
    }
}
