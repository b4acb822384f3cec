using System.Windows.Forms;


namespace PeldeRel.Models
{
    /// <summary>
    /// Carries message strings to a receiver and holds a DialogResult that it can set for the
    /// sender to read back.
    /// </summary>
    public class EventDeliveryModel
    {
        /// <summary>
        /// コンストラクタ（パラメータ付）
        /// </summary>
        /// <param name="sMsg">メッセージ</param>
        public EventDeliveryModel(string[] sMsg)
        {
            this.Messages = sMsg;
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string[] Messages { get; set; }

        public DialogResult DialogResult { get; set; }
    }
}
