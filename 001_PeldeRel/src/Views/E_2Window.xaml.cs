using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// E_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class E_2Window : Window
    {
        /// <summary>
        /// Set only by the second constructor; stays null when the XAML constructor is used.
        /// </summary>
        PeldeRelWindow ks;

        /// <summary>
        /// XAML用コンストラクタ
        /// </summary>
        public E_2Window()
        {
            // Parameterless form needed so the XAML designer and loader can create the window.
            InitializeComponent();
        }

        /// <summary>
        /// E_2Windowクラスのコンストラクタ
        /// </summary>
        /// <param name="bw"></param>
        public E_2Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            ks = bw;
        }

        /// <summary>
        /// 戻るｘClickイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close(object sender, RoutedEventArgs e)
        {
            // Closes this dialog only; the window held in ks is left open.
            this.Close();
        }
    }
}
