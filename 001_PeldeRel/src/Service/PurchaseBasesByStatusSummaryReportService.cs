/*
 * Fetches the by-status purchase summary report at /api/v1/reports/T3 under
 * BaseService.API_DOMAIN. After the optional month range and the aggregation unit, it adds one ID
 * filter chosen by that unit: supplier, department or staff. It then adds up to four optional
 * aggregation type filters. Each value is prefixed with the display name of ConditionTypes.Equal.
 * The dictionary and the optional limit go to ExcuteHttpClient.GetDataListAsync; start and end are
 * logged, and failures are logged and rethrown.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// Services-買掛元帳 ステータス別集計表クラス
    /// </summary>
    public class PurchaseBasesByStatusSummaryReportService
    {
        //URL part
        const string _URL = @"/api/v1/reports/T3";

        //ログ
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public async Task<ApiResultModel> GetPurchaseBasesByStatusSummaryReportAllAsync(PurchaseBasesByStatusSummaryReportCondition param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();

            try
            {
                // URLの生成
                string url = BaseService.API_DOMAIN + _URL;

                var dic = new Dictionary<string, string>();

                //  対象日From
                if (param.target_ym_from.HasValue)
                {
                    // Round-trips the value through text; a failed parse leaves DateTime.MinValue,
                    // and only year and month are sent.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime t1);
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + t1.ToString("yyyy/MM"));
                }
                // 対象日To
                if (param.target_ym_to.HasValue)
                {
                    DateTime.TryParse(param.target_ym_to.ToString(), out DateTime t2);
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + t2.ToString("yyyy/MM"));
                }
                
                // Sent as the enum's integer value; the checks below then pick which ID key goes
                // with it.
                dic.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);

                // Only the branch for the chosen unit reads its related object, so m_suppliers,
                // m_departments or m_own_company_staffs must be non-null when their unit is
                // selected. A unit matching none of the three sends no ID key, and a null id sends
                // the prefix alone.
                if (param.aggregate_unit == J_3_3ViewModel.enum_aggregate_unit.Supplier)
                {
                    dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.id);
                }
                if (param.aggregate_unit == J_3_3ViewModel.enum_aggregate_unit.Department)
                {
                    dic.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_departments.id);
                }
                if (param.aggregate_unit == J_3_3ViewModel.enum_aggregate_unit.Staff)
                {
                    dic.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_own_company_staffs.id);
                }
                // Each of the four types is sent only when its id is non-null, e.g. setting only
                // aggregate_type2_id adds just aggregate_type2.
                if (param.aggregate_type1_id != null)
                {
                    dic.Add("aggregate_type1", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_type1_id);
                }
                if (param.aggregate_type2_id != null)
                {
                    dic.Add("aggregate_type2", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_type2_id);
                }
                if (param.aggregate_type3_id != null)
                {
                    dic.Add("aggregate_type3", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_type3_id);
                }
                if (param.aggregate_type4_id != null)
                {
                    dic.Add("aggregate_type4", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_type4_id);
                }

                // The dictionary is passed with limit to the client, and the client's result is
                // returned.
                return await Task.FromResult(await http.GetDataListAsync(url, dic,limit));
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
