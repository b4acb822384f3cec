/*
 * Carries a set of message strings and a WinForms DialogResult. ReturnCodeKind gives the OK and
 * Preview members of SystemSettingEnum.ReturnType their own named values.
 */
using System.Windows.Forms;


namespace PeldeRel.Models
{
    public class EventDeliveryModel
    {
        /// <summary>
        /// ダイアログの戻り値（DialogClose に渡した SystemSettingEnum.ReturnType の値）
        /// </summary>
        public enum ReturnCodeKind
        {
            /// <summary>OK</summary>
            OK = (int)Enums.SystemSettingEnum.ReturnType.OK,
            /// <summary>帳票を表示できる（プレビュー）</summary>
            ReportCanLoad = (int)Enums.SystemSettingEnum.ReturnType.Preview,
        }

        /// <summary>
        /// コンストラクタ（パラメータ付）
        /// </summary>
        /// <param name="sMsg">メッセージ</param>
        public EventDeliveryModel(params string[] sMsg)
        {
            // Because of params, a call with no arguments stores an empty array, while passing an
            // explicit null stores null.
            this.Messages = sMsg;
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string[] Messages { get; set; }

        public DialogResult DialogResult { get; set; }
    }
}
