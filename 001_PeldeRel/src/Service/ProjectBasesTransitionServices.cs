/*
 * Requests the R3 transition report for project bases through ExcuteHttpClient.GetDataListAsync.
 * It sends an optional month range and the aggregation unit, then one id filter chosen by a switch
 * on that unit. All values carry the Equal prefix, and failures are logged and rethrown.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 案件拠点推移表サービス
    /// </summary>
    public class ProjectBasesTransitionServices
    {
        private const string _URL = "/api/v1/reports/R3";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetProjectBasesTransitionAllAsync(PeldeRel.Models.ProjectBasesTransitionCondition param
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
                    // The month is formatted, parsed back and reformatted to year and month. A
                    // failed parse sends the year and month of DateTime.MinValue.
                    DateTime.TryParse(param.target_ym_from.ToString(), out var tmp);
                    condition.Add("target_ym_from", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }

                if (param.target_ym_to != null) {
                    DateTime.TryParse(param.target_ym_to.ToString(), out var tmp);
                    condition.Add("target_ym_to", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }
                // The unit is sent as its integer value and is also what the switch below tests.
                condition.Add("aggregate_unit", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (int)param.aggregate_unit);
                // Only the customer, department and staff units add an id filter. Any other unit
                // matches no case and sends none.
                switch (param.aggregate_unit) { 
                    case PeldeRel.ViewModels.J_1_3ViewModel.enum_aggregate_unit.customer:
                        // The customer unit maps to the key supplier_id. The id is added even when
                        // null, which sends only the prefix.
                        condition.Add("supplier_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.customer_id);
                        break;
                    case PeldeRel.ViewModels.J_1_3ViewModel.enum_aggregate_unit.department:
                        // Department and staff ids are likewise sent unconditionally, under
                        // m_department_id and own_company_staff_id.
                        condition.Add("m_department_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.department_id);
                        break;
                    case PeldeRel.ViewModels.J_1_3ViewModel.enum_aggregate_unit.staff:
                        condition.Add("own_company_staff_id", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.own_company_staff_id);
                        break;
                }
                // limit is forwarded unchanged, and the awaited result is returned as is.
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
