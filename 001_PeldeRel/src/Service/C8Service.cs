/*
 * Searches the C8 report endpoint through ServiceBase.SearchRepostsAsync and returns its task
 * without awaiting it.
 */
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    public class C8Service : ServiceBase
    {
        /// <summary>
        /// C8帳票検索
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public Task<SearchApiResponse<C8>> SearchAsync(ConditionBase condition)
        {
            // This overwrites the caller's Limit, so the passed object still holds 0 afterwards. A
            // null condition throws here, synchronously.
            condition.Limit = 0;
            return this.SearchRepostsAsync<C8>("/api/v1/reports/C8", condition);
        }
    }
}
