/*
 * Three report searches share one pattern: each sets Limit to zero on the passed condition and
 * hands it, with a path built from the caller's module_id, to the ServiceBase search helper. They
 * differ only in the row type the response is read as, so the caller must pair each method with
 * the module_id whose report matches that type.
 */
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class PlanResultServices : ServiceBase
    {
        /// <summary>
        /// 案件別実績表の取得
        /// </summary>
        public Task<SearchApiResponse<PlanResultProjectList>> SearchPlanResultProjectAsync(ConditionBase condition, string module_id)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            // module_id is concatenated as given, with no check, so it alone picks the report that
            // is requested.
            return this.SearchRepostsAsync<PlanResultProjectList>("/api/v1/reports/" + module_id, condition);
        }
        /// <summary>
        /// 案件内訳別実績表の取得
        /// </summary>
        public Task<SearchApiResponse<PlanResultManageNoList>> SearchPlanResultManageNoAsync(ConditionBase condition, string module_id)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            return this.SearchRepostsAsync<PlanResultManageNoList>("/api/v1/reports/" + module_id, condition);
        }
        /// <summary>
        /// 図面別実績表の取得
        /// </summary>
        public Task<SearchApiResponse<PlanResultPropertyList>> SearchPlanResultPropertyAsync(ConditionBase condition, string module_id)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            return this.SearchRepostsAsync<PlanResultPropertyList>("/api/v1/reports/" + module_id, condition);
        }
    }
}
