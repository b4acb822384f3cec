using System.Collections.Generic;
using System.Net;

namespace PeldeRel.Models.Common
{
    /// <summary>
    /// 検索APIの結果
    /// </summary>
    /// <typeparam name="T">結果行の型</typeparam>
    public class SearchApiResponse<T>
    {
        /// <summary>
        /// 結果状態
        /// </summary>
        public enum ResponseStatus
        {
            /// <summary>
            /// 正常
            /// </summary>
            Ok = 0,
            /// <summary>
            /// エラーなし
            /// </summary>
            NONE = 0,
        }

        /// <summary>
        /// 結果行
        /// </summary>
        public IEnumerable<T> Results { get; set; }

        /// <summary>
        /// 総件数（x-total）
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// HTTPステータス
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 結果状態
        /// </summary>
        public ResponseStatus Status { get; set; }
    }
}
