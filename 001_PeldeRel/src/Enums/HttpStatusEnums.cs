/*
 * Several enums give HTTP status codes under different names, all using the standard numbers, plus
 * a single success code for logging.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// HTTPステータス（画面ごとの呼び名。この値以上がその区分）
    /// </summary>
    public enum HttpStatus
    {
        BadRequest = 400,
        NotFound = 404,
        InternalServerError = 500,
    }

    /// <summary>
    /// HTTPステータス
    /// </summary>
    public enum HTTP_STATUS_CODE
    {
        CLIENT_ERROR = 400,
        NOT_FOUND = 404,
        SERVER_ERROR = 500,
    }

    /// <summary>
    /// WebAPIの応答ステータス
    /// </summary>
    public enum WEB_API_RESPONSE_STATUS_CODE
    {
        /// <summary>
        /// Both 200 and 201 count as success; in HTTP 201 is Created.
        /// </summary>
        success = 200,
        success2 = 201,
        ClientError = 400,
        ServerError = 500,
    }

    /// <summary>
    /// WebAPIの応答ステータスの区分（この値以上がその区分）
    /// </summary>
    public enum ApiStatusCodeEnum
    {
        /// <summary>
        /// As lower bounds, BadRequest covers 400 to 499 and InternalServerError 500 and up.
        /// </summary>
        BadRequest = 400,
        InternalServerError = 500,
    }

    /// <summary>
    /// ログ出力で使う値
    /// </summary>
    public static class LogEnum
    {
        /// <summary>HTTPステータス</summary>
        public enum StatusCode
        {
            S200_OK = 200,
        }
    }
}
