/*
 * Holds one news entry for binding, using Prism's BindableBase so that each setter notifies only
 * on an actual change. Building an entry also loads a brush dictionary from the application's
 * resources and stores the text form of one brush in AnlyzeColor.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Prism.Mvvm;

namespace PeldeRel.Models
{
    /// <summary>
    /// お知らせ内容格納クラス
    /// </summary>
    public class t_news : BindableBase
    {
        public t_news()
        {
            // Each construction re-reads and parses /Assets/IGBrushes.xaml, so creating many
            // entries repeats that work, and construction depends on that resource being reachable
            // through the WPF application.
            var s1 = Application.GetResourceStream(new Uri(@"/Assets/IGBrushes.xaml", UriKind.Relative));
            var xamlReader = new XamlReader();
            var res = xamlReader.LoadAsync(s1.Stream) as ResourceDictionary;
            var p1 = res["AnalyzeOnForegroundBrush"];
            // Stores the ToString of the looked-up object rather than the object itself; for a
            // SolidColorBrush, that text is its colour in #AARRGGBB form.
            AnlyzeColor = p1.ToString();
        }

        /// <summary>
        /// ニュース＋投稿日
        /// </summary>
        public string news_date_title
        {
            // Joins date and title with one space when news_date is non-null: "A" and "T" give "A
            // T", a null date gives just "T", and an empty date gives " T". No notification is
            // raised for this property, so changing news_date or news_title does not refresh a
            // bound news_date_title.
            get { return (news_date == null ? news_date : news_date + " ") + news_title; }
        }

        private string _news_date;
        /// <summary>
        /// ニュース投稿日
        /// </summary>
        public string news_date
        {
            get { return _news_date; }
            set
            {
                if (_news_date == value)
                    return;
                _news_date = value;
                RaisePropertyChanged(nameof(news_date));
            }
        }

        private string _news_title;
        /// <summary>
        /// ニュースタイトル
        /// </summary>
        public string news_title
        {
            get { return _news_title; }
            set
            {
                if (_news_title == value)
                    return;
                _news_title = value;
                RaisePropertyChanged(nameof(news_title));
            }
        }

        private string _news_link;
        /// <summary>
        /// URL
        /// </summary>
        public string news_link
        {
            get { return _news_link; }
            set
            {
                if (_news_link == value)
                    return;
                _news_link = value;
                RaisePropertyChanged(nameof(news_link));
            }
        }

        private bool _is_color;
        /// <summary>
        /// カラー
        /// </summary>
        public bool is_color
        {
            get { return _is_color; }
            set
            {
                if (_is_color == value)
                    return;
                _is_color = value;
                RaisePropertyChanged(nameof(is_color));
            }
        }

        private string _news_icon;
        /// <summary>
        /// アイコンマーク
        /// </summary>
        public string news_icon
        {
            get { return _news_icon; }
            set
            {
                if (_news_icon == value)
                    return;
                _news_icon = value;
                RaisePropertyChanged(nameof(news_icon));
            }
        }

        /// <summary>
        /// Set once in the constructor, but the public setter allows it to be replaced later, with
        /// notification.
        /// </summary>
        private string _AnlyzeColor;
        /// <summary>
        /// AnlyzeColor
        /// </summary>
        public string AnlyzeColor
        {
            get { return _AnlyzeColor; }
            set
            {
                if (_AnlyzeColor == value)
                    return;
                _AnlyzeColor = value;
                RaisePropertyChanged(nameof(AnlyzeColor));
            }
        }
    }
}
