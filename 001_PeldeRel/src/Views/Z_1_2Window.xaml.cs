/*
 * Code-behind for a user control that filters typed text to digits, opens clicked hyperlinks
 * through Process.Start, and opens one of three help popups, each tied to its own handler.
 */
using PeldeRel.ViewModels;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_1_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_1_2Window : UserControl
    {
        public Z_1_2Window()
        {
            InitializeComponent();
        }

        private void NumberOnlyTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern is not anchored, so input passes if it contains any digit: "7" is
            // accepted, "x" sets Handled and is blocked, and "x7" would pass.
            Regex regex = new Regex("[0-9]");
            e.Handled = !regex.IsMatch(e.Text);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // An empty link text is never handed to Process.Start.
            if (!String.IsNullOrEmpty(e.Uri.ToString()))
            {
                System.Diagnostics.Process.Start(e.Uri.ToString());
            }
        }

        /// <summary>
        /// 力技で
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }

        /// <summary>
        /// 力技で
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            // Each help image has its own handler because each one opens a different popup.
            HelpPopup2.IsOpen = true;
        }

        /// <summary>
        /// 力技で
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp3(object sender, MouseButtonEventArgs e)
        {
            HelpPopup3.IsOpen = true;
        }

    }
}
