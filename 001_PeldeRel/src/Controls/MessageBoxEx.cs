/*
 * Builds and shows a modal Windows Forms dialog that imitates a message box but takes its button
 * captions from the ButtonText instance, so a caller can replace the OK, Cancel, Yes and No texts
 * before calling Show. Show lays out an optional system icon, a wrapping label and a right-to-left
 * row of buttons in a two-column table. GetResults picks the DialogResult values for the button
 * set, GetText maps each value to a caption, and GetIcon maps the icon kind. Each button carries
 * its DialogResult, so clicking one closes the form and ShowDialog returns that value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PeldeRel.Controls
{
    /// <summary>
    /// ボタンの表示文字を変更できるメッセージボックス
    /// </summary>
    public class MessageBoxEx
    {
        /// <summary>
        /// ボタンの表示文字
        /// </summary>
        public class ButtonTexts
        {
            /// <summary>
            /// These defaults stay in use until a caller assigns its own text; Retry, Abort and
            /// Ignore have no property here and show their enum names.
            /// </summary>
            public string OK { get; set; } = "OK";
            public string Cancel { get; set; } = "キャンセル";
            public string Yes { get; set; } = "はい";
            public string No { get; set; } = "いいえ";
        }

        /// <summary>
        /// ボタンの表示文字
        /// </summary>
        public ButtonTexts ButtonText { get; } = new ButtonTexts();

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <param name="text">メッセージ</param>
        /// <param name="caption">タイトル</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="icon">アイコン</param>
        /// <returns>押されたボタン</returns>
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The form is disposed when Show returns, after ShowDialog has already yielded the
            // result.
            using (var form = new Form())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                // GrowAndShrink lets the form fit the table, so the dialog size follows the
                // message length and the button count.
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
                // GetIcon returns null for None, so the null-conditional leaves the picture empty
                // instead of throwing.
                var picture = new PictureBox { Image = GetIcon(icon)?.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize };
                // A width limit of 600 with height 0 wraps long text at 600 pixels while the
                // height grows freely.
                var label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(600, 0), Margin = new Padding(8) };
                var buttonPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };

                // GetResults lists results from right to left, e.g. YesNoCancel gives Cancel, No,
                // Yes, so Cancel sits at the right edge and Yes at the left.
                foreach (var result in GetResults(buttons))
                {
                    var button = new Button { Text = GetText(result), DialogResult = result, AutoSize = true };
                    buttonPanel.Controls.Add(button);
                }
                // FlowDirection.RightToLeft の先頭が右端になるため、左端のボタンを既定にする
                form.AcceptButton = (IButtonControl)buttonPanel.Controls[buttonPanel.Controls.Count - 1];

                // Row 0 holds the icon in column 0 and the text in column 1; row 1 holds the
                // button row spanning both columns so it aligns across the full width.
                layout.Controls.Add(picture, 0, 0);
                layout.Controls.Add(label, 1, 0);
                layout.Controls.Add(buttonPanel, 0, 1);
                layout.SetColumnSpan(buttonPanel, 2);
                form.Controls.Add(layout);

                // Blocks until a button or the title-bar close ends the dialog; closing from the
                // title bar returns Cancel.
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Order is right edge first because the panel flows right to left; MessageBoxButtons.OK
        /// and any value without a case fall to a single OK button.
        /// </summary>
        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// Not static because it reads ButtonText; Retry, Abort and Ignore fall through to
        /// ToString, e.g. Retry shows "Retry".
        /// </summary>
        private string GetText(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return ButtonText.OK;
                case DialogResult.Cancel:
                    return ButtonText.Cancel;
                case DialogResult.Yes:
                    return ButtonText.Yes;
                case DialogResult.No:
                    return ButtonText.No;
                default:
                    return result.ToString();
            }
        }

        /// <summary>
        /// Error, Question, Warning and Information also cover their aliases (Hand, Stop,
        /// Exclamation, Asterisk) because those share the same numbers.
        /// </summary>
        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
