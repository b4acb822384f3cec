/*
 * A user control that flips the colour of its listed news items every second and hands link
 * requests to the default browser. The constructor starts a one-second dispatcher timer. Each tick
 * loads the brush dictionary again and swaps each item's AnlyzeColor between the two brush
 * strings, which makes the entries blink. Hyperlink clicks and new-window requests both go through
 * OpenInBrowser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#pragma warning disable CS0219 // 変数は割り当てられていますが、その値が使用されることはありません
namespace PeldeRel.Views
{
    using System.Windows.Markup;
    /// <summary>BWindow.xaml の相互作用ロジック</summary>
    public partial class BWindow : UserControl, IComponentConnector, IStyleConnector
	{
		public bool firstNavi = true; // 初回ナビゲーションの判定フラグ
		public BWindow()
		{
			InitializeComponent();
			SetupTimer();
		}

		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Uri.ToString()))
			{
				OpenInBrowser(e.Uri.ToString());
			}
		}

		// http/https の URL のみ既定のブラウザで開く
		private static void OpenInBrowser(string url)
		{
			Uri uri;
			// A relative string fails TryCreate, and an absolute URI with another scheme (such as
			// file or mailto) fails the scheme check, so in both cases nothing is launched.
			if (Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				System.Diagnostics.Process.Start(uri.AbsoluteUri);
			}
		}

		private void MyTimerMethod(object sender, EventArgs e)
        {
			// ResourceDictionaryの色情報

			var xamlStream = System.Windows.Application.GetResourceStream(new Uri("/Assets/IGBrushes.xaml", UriKind.Relative));
			var brushesReader = new System.Windows.Markup.XamlReader();
			var brushesDictionary = brushesReader.LoadAsync(xamlStream.Stream) as ResourceDictionary;
			// The brushes are compared by their ToString text, so AnlyzeColor holds a string form
			// of the brush rather than the brush object itself.
			Object onTextColor = brushesDictionary["AnalyzeOnForegroundBrush"];
			Object offTextColor = brushesDictionary["AnalyzeOffForegroundBrush"];

			var item = AnlyzeStylelistBox.ItemsSource;
			foreach (Models.t_news news in item)
            {
				// Any value other than the on colour counts as off. For example, an item holding
				// an unrelated colour becomes on at the first tick, then alternates off, on, off.
				if(news.AnlyzeColor == onTextColor.ToString())
                {
					news.AnlyzeColor = offTextColor.ToString();
				}
				else
                {
					news.AnlyzeColor = onTextColor.ToString();
				}
				
			}
		}

		// ポップアップウィンドウを表示せず、外部ブラウザで開くように設定
		private void OnNewWindow(string URL, int Flags, string TargetFrameName, ref object PostData,
						string Headers, ref bool Processed)
		{
			// 親ブラウザにウィンドウを作らせないため
			Processed = true;
			// URLは取得できる。
			if (!string.IsNullOrEmpty(URL))
			{
				OpenInBrowser(URL);
			}
		}

		private void SetupTimer()
    	{
			// DispatcherTimer を作成して設定
			var myTimer = new System.Windows.Threading.DispatcherTimer(
				System.Windows.Threading.DispatcherPriority.Normal)
			{
				// Interval   タイマー間隔
				// TimeSpan   経過した時間を表す
				// FromSeconds(double value)   指定した秒数を表す時間間隔を返す
				Interval = TimeSpan.FromSeconds(1),
			};
	
			// The tick runs on the UI thread, so the handler can change items bound to the list
			// box.
			myTimer.Tick += (s, e) => MyTimerMethod(s, e); // イベントハンドラを追加
			myTimer.Start(); // タイマー カウントを開始する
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
#pragma warning restore CS0219 // 変数は割り当てられていますが、その値が使用されることはありません
