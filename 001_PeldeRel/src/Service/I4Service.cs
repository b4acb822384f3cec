/*
 * Fetches the I4 report through the ServiceBase search helper, after setting the condition's limit
 * to zero.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using NLog.Fluent;
namespace PeldeRel.Service
{
    /// <summary>
    /// 残高一覧のサービス
    /// </summary>
    public class I4Service : ServiceBase
    {
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="condition">検索条件</param>
        public Task<SearchApiResponse<I4>> SearchAsync(ConditionBase condition)
        {
            // Any Limit the caller set is overwritten, and the change stays on the passed object.
            // A null condition throws here before any request is made.
            condition.Limit = 0;
            return SearchRepostsAsync<I4>("/api/v1/reports/I4", condition);
        }
    }
}
