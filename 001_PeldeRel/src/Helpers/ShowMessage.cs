/*
 * Builds user messages from the MessageError, MessageInformation and MessageQuestion enums, whose
 * EnumDisplayNameConverter strings serve as string.Format templates, and shows them in message
 * boxes. The Get methods produce the text. The Show overloads wrap one or two values into a string
 * array, fetch the text and hand a list of lines to ShowMessages, which joins the lines and
 * applies the buttons and icon. ShowErrorMessage turns a server result into a box according to its
 * HTTP status. The dialog helpers set the question and default button for delete and reset
 * confirmations.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PeldeRel.Controls;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// メッセージボックス表示用クラス
    /// </summary>
    public static class ShowMessage
    {
        #region メッセージ取得
        /// <summary>
        /// E00xx用エラーメッセージを取得します。
        /// </summary>
        /// <param name="code">エラーメッセージCode</param>
        /// <returns>エラーメッセージ</returns>
        public static string GetErrorMessage(MessageError code, params string[] value)
        {
            // The converter string for the code is used as a composite format template, so "{0}"
            // in it is replaced by value[0].
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageError));
            // Parsing the member name back yields the same enum value, so messageError equals
            // code.
            MessageError messageError = (MessageError)Enum.Parse(typeof(MessageError), code.ToString());

            // value is null only when a caller passes a null array explicitly; calling with no
            // extra arguments gives an empty array and takes the else branch.
            if (value == null)
            {
                // With no arguments, a template containing a placeholder such as {0} makes
                // string.Format throw FormatException.
                return string.Format(converter.ConvertToString(messageError));
            }
            else
            {
                // A string[] passes directly as the object[] argument list, so {"A","B"} fills {0}
                // with A and {1} with B. A null element is formatted as empty text, and a template
                // index beyond the array throws FormatException.
                return string.Format(converter.ConvertToString(messageError), value);
            }
        }
        /// <summary>
        /// I00xx用通知メッセージを取得します。
        /// </summary>
        /// <param name="code">通知メッセージCode</param>
        /// <returns>通知メッセージ</returns>
        public static string GetInfoMessage(MessageInformation code, params string[] value)
        {
            // Same lookup and formatting as GetErrorMessage, applied to the information enum.
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageInformation));
            MessageInformation messageError = (MessageInformation)Enum.Parse(typeof(MessageInformation), code.ToString());

            if (value == null)
            {
                return string.Format(converter.ConvertToString(messageError));
            }
            else
            {
                return string.Format(converter.ConvertToString(messageError), value);
            }
        }
        /// <summary>
        /// Q00xx用確認メッセージを取得します。
        /// </summary>
        /// <param name="code">確認メッセージCode</param>
        /// <returns>確認メッセージ</returns>
        public static string GetQuestionMessage(MessageQuestion code, params string[] value)
        {
            // Same lookup and formatting again, applied to the question enum.
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageQuestion));
            MessageQuestion messageError = (MessageQuestion)Enum.Parse(typeof(MessageQuestion), code.ToString());

            if (value == null)
            {
                return string.Format(converter.ConvertToString(messageError));
            }
            else
            {
                return string.Format(converter.ConvertToString(messageError), value);
            }
        }
        #endregion

        #region エラーメッセージ

        /// <summary>
        /// エラーメッセージを表示します。
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowErrorMessages(MessageError message, string[] value = null, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            // Each Show overload wraps its single text in a list, so every box goes through
            // ShowMessages.
            lst.Add(GetErrorMessage(message, value));

            return ShowMessages(lst, MessageBoxButtons.OK, MessageBoxIcon.Error, defaultButton);
        }
        /// <summary>
        /// 通知メッセージを表示します。
        /// </summary>
        /// <param name="message">通知メッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowInfoMessages(MessageInformation message, string[] value = null, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            lst.Add(GetInfoMessage(message, value));

            return ShowMessages(lst, MessageBoxButtons.OK, MessageBoxIcon.Information, defaultButton);
        }
        /// <summary>
        /// 確認メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowQuestionMessages(MessageQuestion message, string[] value = null, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            lst.Add(GetQuestionMessage(message, value));

            // Questions get Yes and No buttons, so the result is DialogResult.Yes or
            // DialogResult.No.
            return ShowMessages(lst, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }
        /// <summary>
        /// 警告メッセージを表示します。
        /// </summary>
        /// <param name="message">警告メッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowWarnMessages(MessageError message, string[] value = null, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            // Warnings reuse the error enum and its texts and differ only in the warning icon.
            lst.Add(GetErrorMessage(message, value));

            return ShowMessages(lst, MessageBoxButtons.OK, MessageBoxIcon.Warning, defaultButton);
        }
        /// <summary>
        /// 埋め込み値1つでメッセージを表示します。（値はnullを配列版に渡せるようobjectで受けます）
        /// </summary>
        public static DialogResult ShowErrorMessages(MessageError message, object value, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            // A null value becomes a one-element array holding null, so {0} is filled with empty
            // text rather than the template being formatted without arguments.
            return ShowErrorMessages(message, new string[] { value?.ToString() }, defaultButton);
        }
        /// <summary>
        /// 埋め込み値なしでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowErrorMessages(MessageError message, MessageBoxDefaultButton defaultButton)
        {
            // The cast selects the string[] overload, so the null reaches GetErrorMessage and the
            // template is formatted with no arguments.
            return ShowErrorMessages(message, (string[])null, defaultButton);
        }
        /// <summary>
        /// 埋め込み値1つでメッセージを表示します。（値はnullを配列版に渡せるようobjectで受けます）
        /// </summary>
        public static DialogResult ShowInfoMessages(MessageInformation message, object value, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return ShowInfoMessages(message, new string[] { value?.ToString() }, defaultButton);
        }
        /// <summary>
        /// 埋め込み値なしでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowInfoMessages(MessageInformation message, MessageBoxDefaultButton defaultButton)
        {
            return ShowInfoMessages(message, (string[])null, defaultButton);
        }
        /// <summary>
        /// 埋め込み値1つでメッセージを表示します。（値はnullを配列版に渡せるようobjectで受けます）
        /// </summary>
        public static DialogResult ShowQuestionMessages(MessageQuestion message, object value, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return ShowQuestionMessages(message, new string[] { value?.ToString() }, defaultButton);
        }
        /// <summary>
        /// 埋め込み値なしでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowQuestionMessages(MessageQuestion message, MessageBoxDefaultButton defaultButton)
        {
            return ShowQuestionMessages(message, (string[])null, defaultButton);
        }
        /// <summary>
        /// 埋め込み値1つでメッセージを表示します。（値はnullを配列版に渡せるようobjectで受けます）
        /// </summary>
        public static DialogResult ShowWarnMessages(MessageError message, object value, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return ShowWarnMessages(message, new string[] { value?.ToString() }, defaultButton);
        }
        /// <summary>
        /// 埋め込み値なしでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowWarnMessages(MessageError message, MessageBoxDefaultButton defaultButton)
        {
            return ShowWarnMessages(message, (string[])null, defaultButton);
        }
        /// <summary>
        /// 埋め込み値2つでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowErrorMessages(MessageError message, string value1, string value2)
        {
            // Two values fill {0} and {1}; the default button stays Button1.
            return ShowErrorMessages(message, new string[] { value1, value2 });
        }
        /// <summary>
        /// 埋め込み値2つでメッセージを表示します。
        /// </summary>
        public static DialogResult ShowQuestionMessages(MessageQuestion message, string value1, string value2)
        {
            return ShowQuestionMessages(message, new string[] { value1, value2 });
        }
        /// <summary>
        /// エラーメッセージを表示します。
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowErrorMessages(string message, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            lst.Add(message);

            // A plain string is shown as given, without template formatting, so braces in it are
            // left alone.
            return ShowMessages(lst, MessageBoxButtons.OK, MessageBoxIcon.Error, defaultButton);
        }

        /// <summary>
        /// サーバーから返却されるエラー情報をもとにメッセージを表示します。
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public static void ShowErrorMessage(ApiResultModel result, string Process = "", MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, bool hasErrorHeader = true)
        {
            //そもそも通常の動作をしていない場合
            if (result.StatusCode >= 500)
            {
                // Status 500 or above always shows the E0033 header with Process filling its
                // placeholder, followed by the server's ErrorMessage line even when that message
                // is empty. A status below 400 matches neither branch and shows nothing.
                var list = new List<string>();
                list.Add(GetErrorMessage(MessageError.E0033, new[] { Process }));
                list.Add(result.ErrorMessage);

                ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, defaultButton);
            }
            //正常な処理にならなかった
            else if (result.StatusCode >= 400)
            {
                var list = new List<string>();
                // For 400 to 499 the header is optional, and an empty ErrorMessage is replaced by
                // the E0070 text, so the box always has at least one line of text.
                if (hasErrorHeader)
                {
                    list.Add(GetErrorMessage(MessageError.E0033, new[] { Process }));
                }
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    list.Add(result.ErrorMessage);
                }
                else
                {
                    list.Add(GetErrorMessage(MessageError.E0070));
                }

                ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, defaultButton);
            }
        }

        /// <summary>
        /// 通知メッセージを表示します。
        /// </summary>
        /// <param name="message">通知メッセージ</param>
        public static DialogResult ShowInfoMessages(string message, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            lst.Add(message);

            return ShowMessages(lst, MessageBoxButtons.OK, MessageBoxIcon.Information, defaultButton);
        }
        /// <summary>
        /// 確認メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowQuestionMessages(string message, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var lst = new List<string>();
            lst.Add(message);

            return ShowMessages(lst, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }

        /// <summary>
        /// メッセージを表示します。
        /// </summary>
        /// <param name="sMsgs">メッセージのリスト</param>
        /// <param name="buttons">MessageBoxButtons</param>
        /// <param name="icon">MessageBoxIcon</param>
        /// <param name="defaultButton">MessageBoxDefaultButton</param>
        /// <returns>戻り値用のDialogResult</returns>
        public static DialogResult ShowMessages(List<string> sMsgs, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Error, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            if (sMsgs == null)
            {
                // ArgumentNullException(string) treats its text as the parameter name, not as the
                // message.
                throw new ArgumentNullException("メッセージリストなし");
            }

            StringBuilder sb = new StringBuilder();
            foreach (var s in sMsgs)
            {
                // AppendLine puts each entry on its own line, so a null entry gives an empty line,
                // and a line break follows the last entry.
                sb.AppendLine(s);
            }

            // The caption is empty; only the icon and buttons show the kind of message.
            return System.Windows.Forms.MessageBox.Show(sb.ToString(), "", buttons, icon, defaultButton);
        }

        public static DialogResult ShowMessagesNoYes(List<string> sMsgs, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var s in sMsgs)
            {
                sb.AppendLine(s);
            }

            MessageBoxEx msg = new MessageBoxEx();
            // The Yes button gets the text いいえ and the No button gets はい, so the result below is
            // inverted: any result other than Yes, including No from the button reading はい, is
            // returned as Yes, and Yes is returned as No.
            msg.ButtonText.Yes = "いいえ";
            msg.ButtonText.No = "はい";

            // はいをクリックした場合、Yesを返す
            if (msg.Show(sb.ToString(), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return DialogResult.Yes;
            else
                return DialogResult.No;

        }

        public static DialogResult OpenDeleteConfirmDialg(string deleteObjectName, bool hasCheckList = false)
        {

            if (hasCheckList == true)
            {
                // With a check list, Q0004 gets only the object name; otherwise Q0003 gets the
                // name and the word 削除 for its second placeholder. Both default to Button2, the No
                // button, so pressing Enter does not confirm.
                return ShowMessage.ShowQuestionMessages(MessageQuestion.Q0004,
                    new[] {
                        deleteObjectName
                    },
                MessageBoxDefaultButton.Button2);
            }
            else
            {
                return ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003,
                    new[] {
                        deleteObjectName,
                        "削除"
                    },
                MessageBoxDefaultButton.Button2);
            }



        }

        public static DialogResult OpenEditDateResetConfirmDialog(MessageQuestion messageQuestion, string name = null)
        {

            if (string.IsNullOrEmpty(name) == true)
            {
                // The null binds to the string[] overload rather than the object one, so the
                // template is formatted with no arguments; the default button is again Button2.
                return ShowMessage.ShowQuestionMessages(messageQuestion,
                    null,
                    MessageBoxDefaultButton.Button2);
            }
            else
            {
                return ShowMessage.ShowQuestionMessages(messageQuestion,
                    new[] {
                        name
                    },
                MessageBoxDefaultButton.Button2);
            }
        }

        #endregion
    }
}
