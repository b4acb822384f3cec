/*
 * Registers WPF class handlers that change input behaviour in every window. A TextBox selects all
 * its text when it gains keyboard focus. The first click on an unfocused TextBox only gives it
 * focus, so that selection is kept. Enter moves focus to the next control and Shift+Enter to the
 * previous one, with some controls left out. The handlers are registered from a background task
 * started by InitializeApplication.
 */
using Infragistics.Windows.Input.Events;
using Livet;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeldeRel.Models
{
    /// <summary>
    /// アプリケーションに適用する機能の初期化処理を管理するインスタンス
    /// </summary>
    public class ApplicationInitializer : NotificationObject
    {
        /// <summary>
        /// アプリケーションの初期化処理を行います。
        /// </summary>
        public void InitializeApplication()
        {
            // The returned task is dropped, so the method returns without waiting for the handlers
            // to be registered.
            InitializeControls();
        }
    
        /// <summary>
        /// 各コントロールの初期化処理を行います。
        /// </summary>
        private Task InitializeControls()
        {
            // StartNew runs the registration on a thread-pool thread, not on the calling thread.
            return Task.Factory.StartNew(() =>
            {
                AddEvents();
            });
        }

        /// <summary>
        /// 各コントロールにイベントを追加にします。
        /// </summary>
        private void AddEvents()
        {
            // テキストボックスは、テキストボックスにカーソルが合った時に、全選択となるようにする。
            EventManager.RegisterClassHandler(
                typeof(TextBox),
                UIElement.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(
                    (s, e) =>
                    {
                        var textbox = s as TextBox;
                        // Only clicks on a TextBox that does not yet hold keyboard focus are
                        // intercepted; once it is focused, clicks pass on normally and the user
                        // can place the caret.
                        if (textbox != null)
                        {
                            if (!textbox.IsKeyboardFocusWithin)
                            {
                                // Marking the click handled stops the TextBox's own mouse-down
                                // handling, so the click does not put a caret over the selection
                                // that the focus handler makes.
                                e.Handled = true;
                                textbox.Focus();
                            }
                        }
                    }));

            EventManager.RegisterClassHandler(
                typeof(TextBox),
                UIElement.GotKeyboardFocusEvent,
                new RoutedEventHandler(
                    (s, e) =>
                    {
                        var textbox = s as TextBox;
                        if (textbox != null)
                        {
                            // Focus from a click, Tab or the Enter handler below all raise
                            // GotKeyboardFocus, so every route into a TextBox selects its whole
                            // text.
                            textbox.SelectAll();
                        }
                    }));

                // Registered for Control, so it runs for every control the KeyDown event bubbles
                // through; setting Handled after moving focus keeps parent controls from running
                // it again and moving focus a second time.
                EventManager.RegisterClassHandler(
                    typeof(Control),
                    UIElement.KeyDownEvent,
                    new KeyEventHandler(
                        (s, e) =>
                        {
                            // ボタン, RZ用のSpreadGridのFieldsはやらんでええ。
                            if ( s.GetType() == typeof( Button ))
                            {
                                // The check compares the exact type, so classes derived from
                                // Button still get the Enter handling.
                                return;
                            }

                            // The control is matched by its full type name as a string, so this
                            // file needs no reference to that grid library.
                            if (s.GetType().FullName == "GrapeCity.Windows.SpreadGrid.Editors.FieldsInputContainer")
                            {
                                return;
                            }

                            if (e.Key == Key.Return)
                            {
                                var control = s as Control;
                                if (control != null)
                                {
                                    // A TextBox is not checked for Focusable here; only other
                                    // controls are.
                                    if (s is TextBox)
                                    {
                                        var tb = s as TextBox;
                                        // 改行ありのやつや、モーダルRZで連続入力してるのはスルー
                                        if (tb.AcceptsReturn || new[] { "SerialInput" }.Contains(tb.Name))
                                        {
                                            return;
                                        }
                                    }
                                    // FocusできないやつはNextとか無理
                                    else if (control.Focusable == false)
                                    {
                                        return;
                                    }
                                // Shift ＋ Enter なら、前のコントロールへFocusの移動
                                // それ以外は、次のコントロールへFocusの移動
                                if (Keyboard.Modifiers == ModifierKeys.Shift)
                                    {
                                        control.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous));
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        control.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                                        e.Handled = true;
                                    }
                                }
                            }
                        }));
            }
    }
}
