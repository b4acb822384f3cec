/*
 * User control code-behind that opens a help popup when its help image gets a left-button release
 * and exposes the application-wide property dictionary through a static property.
 */
using PeldeRel.ViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// 装置管理
    /// </summary>
    public partial class Y_5_3Window : UserControl
    {

        private PeldeRelWindow ks;

        public Y_5_3Window()
        {
            InitializeComponent();

        }

        /// <summary>
        /// 装置管理
        /// </summary>
        /// <param name="bw"></param>
        public Y_5_3Window(PeldeRelWindow bw)
        {
            InitializeComponent();

            // Keeps the passed main window; with the parameterless constructor this field remains
            // null.
            ks = bw;
        }


        /// <summary>
        /// Static, so every caller gets the one Application.Current.Properties dictionary the
        /// application shares.
        /// </summary>
        public static IDictionary CurrentProperties
        {
            get { return Application.Current.Properties; }
        }
       
        /// <summary>
        /// 力技で
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only opens the popup; repeating this while it is open has no effect.
            HelpPopup.IsOpen = true;
        }
    }
}
