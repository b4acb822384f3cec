using PeldeRel.Controls;
using PeldeRel.Helpers;
using System.Windows;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_1Window
    {
        /// <summary>
        /// C_1Windowクラスのコンストラクタ
        /// </summary>
        public C_1Window()
        {
            // Base class comes from the XAML; the six help handlers below need popups HelpPopup to
            // HelpPopup6 declared there.
            InitializeComponent();
        }

        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each handler opens exactly one popup, so adding a help image means adding a matching
            // handler and popup.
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

        private void HelpImage_MouseLeftButtonUp5(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup5.IsOpen = true;
        }

        private void HelpImage_MouseLeftButtonUp6(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpPopup6.IsOpen = true;
        }

        /// <summary>
        /// 都道府県（納品先）のコンボボックスソース
        /// </summary>
        private async void CbPrefectures_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model offers no prefecture list, so the combo reads it once here, as
            // Y_1_3_2 does. A failed read (already logged by the helper) leaves the combo empty.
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
