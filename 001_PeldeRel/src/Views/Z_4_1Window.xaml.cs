/*
 * Window code-behind with no logic of its own; its constructor only loads the XAML-defined
 * content.
 */
namespace PeldeRel.Views
{
    using System.Data.OleDb;
    using System.Windows;
    using System.Windows.Controls;
    using PeldeRel.ViewModels;
    using System.Data.SqlClient;

    /// <summary>
    /// Z_4_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_4_1Window : Window
    {
        public Z_4_1Window()
        {
            this.InitializeComponent();
        }
    }
}
