using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 受信したHTTPレスポンス情報モデルクラス
    /// </summary>
    public class ApiResultModel :ErrorResultModel
    {
        /// <summary>
        /// HTTPレスポンスのStatusCode
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// HTTPレスポンスのHeader情報
        /// </summary>
        public HttpHeaders ResponseHeaders { get; set; }

        /// <summary>
        /// HTTPレスポンスのBody情報
        /// </summary>
        public string ResponseBody { get; set; }

        /// <summary>
        /// These are distinct from the inherited lowercase code and message. Nothing here copies
        /// one pair into the other.
        /// </summary>
        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// 総件数
        /// </summary>
        public int TotalCount { get; set; }
    }
}
