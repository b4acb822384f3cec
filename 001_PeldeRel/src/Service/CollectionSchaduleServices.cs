/*
 * Requests the collection schedule report through the ServiceBase search helper, first setting
 * Limit to zero on the caller's condition object, which stays changed after the call returns.
 */
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class CollectionSchaduleServices : ServiceBase
    {
        /// <summary>
        /// 回収予定表情報を取得する
        /// </summary>
        public Task<SearchApiResponse<CollectionSchaduleList>> SearchCollectionSchaduleAsync(ConditionBase condition)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            return this.SearchRepostsAsync<CollectionSchaduleList>("/api/v1/reports/F4", condition);
        }
    }
}
