/*
 * Code-behind for a window whose four help images each open their own popup, and which exposes the
 * application-wide property dictionary through a static member.
 */
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// F_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class F_1Window
    {
        public F_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so callers reach the shared dictionary without a window instance; entries set
        /// here are the same ones seen through Application.Current.Properties.
        /// </summary>
        public static System.Collections.IDictionary CurrentProperties { get {
            return Application.Current.Properties;
        } }

        /// <summary>
        /// Handler N opens HelpPopupN, so each image must be wired to the handler with its popup's
        /// number.
        /// </summary>
        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup2.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp3(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup3.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp4(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup4.IsOpen = true;
        }
    }
}
