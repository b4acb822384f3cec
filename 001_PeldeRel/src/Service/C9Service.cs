/*
 * Sends a search to the C9 report endpoint via ServiceBase.SearchRepostsAsync and hands back that
 * task directly.
 */
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    public class C9Service : ServiceBase
    {
        /// <summary>
        /// C9帳票検索
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public Task<SearchApiResponse<C9>> SearchAsync(ConditionBase condition)
        {
            // The caller's condition is changed in place, so its Limit reads 0 after the call. A
            // null condition throws before any task exists.
            condition.Limit = 0;
            return this.SearchRepostsAsync<C9>("/api/v1/reports/C9", condition);
        }
    }
}
