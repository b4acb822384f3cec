using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeldeRel.Helpers;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_1_3_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_1_3_2Window : UserControl
    {
        public Y_1_3_2Window()
        {
            InitializeComponent();
        }

        private void NumberOnlyTextInput(object sender, TextCompositionEventArgs e)
        {
            // The input is rejected only when the typed text contains no digit at all, so "a1"
            // still gets through.
            e.Handled = !new Regex("[0-9]").IsMatch(e.Text);
        }

        /// <summary>
        /// 都道府県のコンボボックスソース
        /// </summary>
        private async void CbPrefectures_Loaded(object sender, RoutedEventArgs e)
        {
            // The department view model offers no prefecture list, so the combo reads it once
            // here. A failed read (already logged by the helper) leaves the combo empty.
            if (CbPrefectures.ItemsSource != null)
            {
                return;
            }
            try
            {
                CbPrefectures.ItemsSource = await new CommonUtility().GetMPrefectureListAsync(true);
            }
            catch
            {
            }
        }
    }
}
