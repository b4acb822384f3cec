/*
 * Runs the J1 report search through SearchRepostsAsync after setting the condition's Limit to 0,
 * so condition must be non-null.
 */
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class J1Service : ServiceBase
    {
        /// <summary>
        /// API実行
        /// </summary>
        /// <returns></returns>
        public Task<SearchApiResponse<J1>> SearchAsync(ConditionBase condition)
        {
            // 件数は指定しない
            condition.Limit = 0;

            return SearchRepostsAsync<J1>("/api/v1/reports/J1", condition);
        }
    }
}
