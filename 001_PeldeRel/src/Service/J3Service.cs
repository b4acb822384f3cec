/*
 * Fetches the J3 report through the inherited ServiceBase search helper, with the condition's
 * limit set to zero.
 */
using PeldeRel.Models.Common;

namespace PeldeRel.Service
{
    using System.Threading.Tasks;
    using PeldeRel.Models;
    using PeldeRel.Models.Conditions;

    /// <summary>
    /// 残高一覧のサービス
    /// </summary>
    public class J3Service : ServiceBase
    {
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="condition">検索条件</param>
        public Task<SearchApiResponse<J3>> SearchAsync(ConditionBase condition)
        {
            // This changes the caller's own condition object, and a null condition fails here
            // before any request is made.
            condition.Limit = 0;
            return this.SearchRepostsAsync<J3>("/api/v1/reports/J3", condition);
        }
    }
}
