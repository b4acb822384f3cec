/*
 * Requests the R4 status summary report for project bases through
 * ExcuteHttpClient.GetDataListAsync. Besides the optional month range and the aggregation unit, it
 * adds one id filter chosen by that unit, up to four aggregate type filters, and a budget flag.
 * Every value carries the Equal prefix. Failures are logged and rethrown, with start and end logs
 * around the call.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 案件拠点別状況集計表サービス
    /// </summary>
    public class ProjectBasesByStatusSummaryReportService
    {
        private const string _URL = "/api/v1/reports/R4";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetProjectBasesByStatusSummaryReportAllAsync(PeldeRel.Models.ProjectBasesByStatusSummaryReportCondition param
                                                                        , int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();
            string api_url = Const.KsUrl.BaseKsApiURL + _URL;
            var condition = new Dictionary<string, string>();
            try
            {
                if (param.target_ym_from != null) {
                    // A month that fails to parse back leaves tmp at DateTime.MinValue, and that
                    // year and month are then sent.
                    DateTime.TryParse(param.target_ym_from.ToString(), out var tmp);
                    condition.Add("target_ym_from", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }

                if (param.target_ym_to != null) {
                    DateTime.TryParse(param.target_ym_to.ToString(),out var tmp);
                    condition.Add("target_ym_to", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }
                // The unit is sent as its integer value, and it also decides which id filter
                // follows.
                condition.Add("aggregate_unit", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (int)param.aggregate_unit);
                // All three unit checks test the same value, so at most one of supplier_id,
                // m_department_id or own_company_staff_id is added. Any other unit adds none of
                // them.
                if (param.aggregate_unit == PeldeRel.ViewModels.J_1_4ViewModel.enum_aggregate_unit.Customer) {
                    // For customers, the supplier filter is optional and is skipped when no
                    // supplier id is set. m_suppliers itself must not be null.
                    if (param.m_suppliers.id != null) { 
                        condition.Add("supplier_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.m_suppliers.id);
                    }
                }

                // Department and staff ids are added without a null check, so a null id still
                // sends the bare prefix. The related object must not be null.
                if (param.aggregate_unit == PeldeRel.ViewModels.J_1_4ViewModel.enum_aggregate_unit.Department) {
                    condition.Add("m_department_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.m_departments.id);
                }

                if (param.aggregate_unit == PeldeRel.ViewModels.J_1_4ViewModel.enum_aggregate_unit.Staff) {
                    condition.Add("own_company_staff_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.m_own_company_staffs.id);
                }

                // Each of the four aggregate type filters is independent and is added only when
                // its id is set.
                if (param.aggregate_type1_id != null) {
                    condition.Add("aggregate_type1", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.aggregate_type1_id);
                }
                if (param.aggregate_type2_id != null) {
                    condition.Add("aggregate_type2", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.aggregate_type2_id);
                }
                if (param.aggregate_type3_id != null) {
                    condition.Add("aggregate_type3", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.aggregate_type3_id);
                }
                if (param.aggregate_type4_id != null) {
                    condition.Add("aggregate_type4", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.aggregate_type4_id);
                }
                // The budget flag is sent as 1 or 0 under the key show_buget.
                condition.Add("show_buget", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.show_buget ? 1 : 0));
                var stff = await Task<ApiResultModel>.FromResult(await executeObj.GetDataListAsync(api_url, condition, limit));
                return stff;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}
