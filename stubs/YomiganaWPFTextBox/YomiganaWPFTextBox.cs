// Stand-in for YomiganaWPFTextBox (Microsoft.International.Windows.Controls.YomiganaWPFTextBox,
// assembly YomiganaWPFTextBox). Not the real library: a WPF TextBox that keeps the reading of what
// is typed. While the IME composes, its text is the reading (kana) until the user converts it;
// the last all-kana composition text is taken as the reading of the text committed after it.
// Text committed without a composition (direct input) is its own reading.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.International.Windows.Controls
{
    /// <summary>Text box that captures the reading (yomigana) of the text typed into it.</summary>
    public class YomiganaWPFTextBox : TextBox
    {
        /// <summary>Raised when <see cref="TextCaptured"/> changes.</summary>
        public static readonly RoutedEvent YomiganaChangedEvent = EventManager.RegisterRoutedEvent(
            "YomiganaChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(YomiganaWPFTextBox));

        private string _reading = string.Empty;

        public YomiganaWPFTextBox()
        {
            TextCompositionManager.AddPreviewTextInputUpdateHandler(this, OnCompositionUpdate);
        }

        public event RoutedEventHandler YomiganaChanged
        {
            add { AddHandler(YomiganaChangedEvent, value); }
            remove { RemoveHandler(YomiganaChangedEvent, value); }
        }

        /// <summary>The reading captured since the box was last empty.</summary>
        public string TextCaptured { get; private set; } = string.Empty;

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (string.IsNullOrEmpty(e.Text))
            {
                return;
            }
            TextCaptured += IsReading(e.Text) || _reading.Length == 0 ? e.Text : _reading;
            _reading = string.Empty;
            RaiseEvent(new RoutedEventArgs(YomiganaChangedEvent, this));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (Text.Length == 0 && TextCaptured.Length > 0)
            {
                TextCaptured = string.Empty;
                RaiseEvent(new RoutedEventArgs(YomiganaChangedEvent, this));
            }
        }

        private void OnCompositionUpdate(object sender, TextCompositionEventArgs e)
        {
            string text = e.TextComposition.CompositionText;
            if (!string.IsNullOrEmpty(text) && IsReading(text))
            {
                _reading = text;
            }
        }

        /// <summary>Kana, prolonged sound mark, spaces and ASCII only.</summary>
        private static bool IsReading(string text)
        {
            return text.All(c => (c >= '\u3040' && c <= '\u30FF') || (c >= '\uFF65' && c <= '\uFF9F') || c == '\u3000' || c < '\u0080');
        }
    }
}
