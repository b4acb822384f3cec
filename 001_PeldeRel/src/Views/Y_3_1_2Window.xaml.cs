/*
 * User control that fills the kana box from the reading captured by the property-name box whenever
 * that box raises its yomigana change. The static CurrentProperties returns the application-wide
 * Properties dictionary.
 */
namespace PeldeRel.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Y_3_1_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_3_1_2Window : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// プロパティ一覧
        /// </summary>
        public static IDictionary CurrentProperties
        {
            get
            {
                return System.Windows.Application.Current.Properties;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_3_1_2Window()
        {
            this.InitializeComponent();
        }

        #region -- TxtPropertyName_YomiganaChanged --
        /// <summary>
        /// Null, empty or whitespace-only captured text changes nothing, so the kana box keeps its
        /// earlier value. Otherwise line breaks are removed and full-width spaces (U+3000) become
        /// ASCII spaces. StrConv with Narrow then converts full-width characters to half-width, for
        /// example full-width katakana to half-width katakana.
        /// </summary>
        private void TxtPropertyName_YomiganaChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // 物件名振り仮名変更
            if (!string.IsNullOrWhiteSpace(TxtPropertyName.TextCaptured))
            {
                // 物件名振り仮名記憶
                this.TxtPropertyKana.Text = Microsoft.VisualBasic.Strings.StrConv(TxtPropertyName.TextCaptured.Replace("\n", "").Replace("\r", "").Replace("\r\n", "").Replace("\u3000", " "),
                    Microsoft.VisualBasic.VbStrConv.Narrow, 0);
            }
        }
        #endregion
    }
}
