namespace PeldeRel.Models.Common
{
    /// <summary>
    /// 画面間（ダイアログから呼出元へ）の戻り値
    /// </summary>
    public class CommonPageDataCollection
    {
        /// <summary>
        /// 戻り値コード
        /// </summary>
        public enum ReturnCodeClass
        {
            /// <summary>
            /// OK
            /// </summary>
            OK,
            /// <summary>
            /// キャンセル
            /// </summary>
            Cancel,
        }

        /// <summary>
        /// 戻り値コード
        /// </summary>
        public int? ReturnCode { get; set; }

        /// <summary>
        /// 処理フラグ
        /// </summary>
        public int? ProcessingFlag { get; set; }

        /// <summary>
        /// 戻りデータ
        /// </summary>
        public object DataClass { get; set; }
    }
}
