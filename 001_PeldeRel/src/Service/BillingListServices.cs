/*
 * Fetches the billing list report by setting Limit to zero on the caller's condition and passing
 * it with a fixed report path to the ServiceBase search helper.
 */
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class BillingListServices : ServiceBase
    {
        /// <summary>
        /// 請求一覧情報を取得する
        /// </summary>
        public Task<SearchApiResponse<BillingList>> SearchBillingListAsync(ConditionBase condition)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            return this.SearchRepostsAsync<BillingList>("/api/v1/reports/F3", condition);
        }
    }
}
