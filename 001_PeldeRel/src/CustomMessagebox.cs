/*
 * Builds the text for a Windows Forms message box and then shows it. Each constructor takes a code
 * from one of three enums (MessageError, MessageInformation or MessageQuestion) and gets that
 * code's display text from EnumDisplayNameConverter. It optionally fills the text's placeholders
 * from one string or from an array of strings. A final constructor takes ready-made text instead.
 * The chosen text is fixed at construction, so callers create one instance per message and then
 * call one of the Show methods.
 */
using PeldeRel.Enums;
using System;
using Windows_Forms = System.Windows.Forms;

namespace PeldeRel
{
    class CustomMessagebox
    {
        /// <summary>
        /// Set once by a constructor and only read by the Show methods afterwards.
        /// </summary>
        private string dispMessage;
        #region 引数無し
        public CustomMessagebox(MessageError msgCode)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageError));
            // The code's own name is parsed back to the same enum type; for a named member this
            // gives the same value, which is then given to the converter to look up its display
            // text.
            MessageError code = (MessageError)Enum.Parse(typeof(MessageError), msgCode.ToString());
            // Even with no arguments, the text passes through string.Format, so "{{" becomes "{",
            // and a template containing {0} throws FormatException because no argument is
            // supplied.
            dispMessage = string.Format(converter.ConvertToString(code));
        }
        public CustomMessagebox(MessageError msgCode, string replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageError));
            MessageError code = (MessageError)Enum.Parse(typeof(MessageError), msgCode.ToString());
            // The single string fills {0}; for example, "{0} not found" with "Data" gives "Data
            // not found".
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        public CustomMessagebox(MessageError msgCode, string[] replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageError));
            MessageError code = (MessageError)Enum.Parse(typeof(MessageError), msgCode.ToString());
            // The string array is used as the params argument list, so element i fills {i}; for
            // example, {"A", "B"} into "{0} to {1}" gives "A to B". Fewer elements than
            // placeholders throws FormatException.
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        /// <summary>
        /// Same lookup and formatting as the MessageError overloads, but the display text is read
        /// from MessageInformation.
        /// </summary>
        public CustomMessagebox(MessageInformation msgCode)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageInformation));
            MessageInformation code = (MessageInformation)Enum.Parse(typeof(MessageInformation), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code));
        }
        public CustomMessagebox(MessageInformation msgCode, string replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageInformation));
            MessageInformation code = (MessageInformation)Enum.Parse(typeof(MessageInformation), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        public CustomMessagebox(MessageInformation msgCode, string[] replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageInformation));
            MessageInformation code = (MessageInformation)Enum.Parse(typeof(MessageInformation), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        /// <summary>
        /// Same lookup and formatting again, with the display text read from MessageQuestion.
        /// </summary>
        public CustomMessagebox(MessageQuestion msgCode)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageQuestion));
            MessageQuestion code = (MessageQuestion)Enum.Parse(typeof(MessageQuestion), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code));
        }
        public CustomMessagebox(MessageQuestion msgCode, string replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageQuestion));
            MessageQuestion code = (MessageQuestion)Enum.Parse(typeof(MessageQuestion), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        public CustomMessagebox(MessageQuestion msgCode, string[] replaceStr)
        {
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(MessageQuestion));
            MessageQuestion code = (MessageQuestion)Enum.Parse(typeof(MessageQuestion), msgCode.ToString());
            dispMessage = string.Format(converter.ConvertToString(code), replaceStr);
        }
        public CustomMessagebox(string strMsg)
        {
            // The text is stored as given, without string.Format, so any braces in it are shown
            // literally.
            dispMessage = strMsg;
        }
        #endregion
        #region ShowDialogセット
        /// <summary>
        /// Uses an empty caption and an OK button only; ShowError and ShowInformation differ from
        /// this one only by the icon they add.
        /// </summary>
        public Windows_Forms.DialogResult Show()
        {
            return Windows_Forms.MessageBox.Show(dispMessage, "", Windows_Forms.MessageBoxButtons.OK);
        }
        public Windows_Forms.DialogResult ShowError()
        {
            return Windows_Forms.MessageBox.Show(dispMessage, "", Windows_Forms.MessageBoxButtons.OK, Windows_Forms.MessageBoxIcon.Error);
        }
        public Windows_Forms.DialogResult ShowInformation()
        {
            return Windows_Forms.MessageBox.Show(dispMessage, "", Windows_Forms.MessageBoxButtons.OK, Windows_Forms.MessageBoxIcon.Information);
        }
        #endregion
    }
}
