/*
 * Code-behind for a user control with two help images, each opening its own popup, plus static
 * access to application-wide properties.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_1Window : UserControl
    {
        public Y_1_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the live Application.Current.Properties dictionary, so every reader and writer
        /// shares one store for the application's lifetime.
        /// </summary>
        public static IDictionary CurrentProperties
        {
            get { return Application.Current.Properties; }
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            HelpPopup2.IsOpen = true;
        }
    }
}
