/*
 * Code-behind for a supplier form: it fills the kana field from the name box's captured text,
 * scrolls the form to the top on load, and opens three help popups.
 */
using PeldeRel.Controls;
using Microsoft.International.Windows.Controls;
using Microsoft.VisualBasic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_1_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_1_2Window : UserControl
    {
        public Y_2_1_2Window()
        {
            this.InitializeComponent();
        }

        private void TxtSupplierName_YomiganaChanged(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only captured text leaves the kana field as it was.
            if (!string.IsNullOrWhiteSpace(TxtSupplierName.TextCaptured))
            {
                TxtSupplierKana.Text = Strings.StrConv(TxtSupplierName.TextCaptured.Replace("\n", "").Replace("\r", "").Replace("\r\n", "").Replace("\u3000", " "), Microsoft.VisualBasic.VbStrConv.Narrow, 0);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ビュー初期化時に取引先情報枠内をスクロールバーを上部にスクロールする
            scrollViewer.ScrollToTop();
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }

        /// <summary>
        /// Each help image opens only its own popup.
        /// </summary>
        private void HelpImage_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            HelpPopup2.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp3(object sender, MouseButtonEventArgs e)
        {
            HelpPopup3.IsOpen = true;
        }
    }
}
