/*
 * Holds application-wide numbers: lower bounds of HTTP status categories and the close codes of a
 * search screen.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// アプリケーション共通の値
    /// </summary>
    public static class AppConstant
    {
        /// <summary>
        /// HTTPステータスの区分（この値以上がその区分）
        /// </summary>
        public enum StatusCodeCategory
        {
            /// <summary>
            /// Read as lower bounds: 400 to 499 is a client error, 500 and up a server error.
            /// </summary>
            ClientError = 400,
            ServerError = 500,
        }

        /// <summary>
        /// 検索画面の戻り値（SystemSettingEnum.ReturnTypeと同じ数値）
        /// </summary>
        public enum BrowserReturnValue
        {
            /// <summary>選択して閉じた</summary>
            Enter = 0,
            /// <summary>それ以外で閉じた</summary>
            Other = 9,
        }
    }
}
