/*
 * Code-behind for a window whose only handler closes the window.
 */
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_2Window : Window
    {
        public Y_4_2Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless this.Close() call resolves to Window.Close, not back to this
        /// two-argument handler.
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


    }

}
