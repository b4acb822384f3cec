/*
 * Requests the R6 item summary report for project bases through ExcuteHttpClient.GetDataListAsync.
 * It sends an optional month range, then always the amount type, the aggregation item and the
 * graph type, each with the Equal prefix. The two boolean options are encoded as 1 or 2, not as 1
 * or 0 like the flags elsewhere. Failures are logged and rethrown.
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
    /// 案件拠点別項目集計表サービス
    /// </summary>
    public class ProjectBasesByItemSummaryReportService
    {
        private const string _URL = "/api/v1/reports/R6";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetProjectBasesByItemSummaryReportAllAsync(PeldeRel.Models.ProjectBasesByItemSummaryReportCondition param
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
                    // If the month text does not parse back, tmp stays DateTime.MinValue and that
                    // year and month are sent.
                    DateTime.TryParse(param.target_ym_from.ToString(), out var tmp);
                    condition.Add("target_ym_from", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }

                if (param.target_ym_to != null) {
                    DateTime.TryParse(param.target_ym_to.ToString(), out var tmp);
                    condition.Add("target_ym_to", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }

                // Sales selected sends 1 and anything else sends 2. The key is aggregate_amount
                // even though the flag is aggregate_unit_sales.
                condition.Add("aggregate_amount", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.aggregate_unit_sales ? 1 : 2));
                // A null h_aggregate_item is joined as an empty string, which leaves only the
                // prefix.
                condition.Add("aggregate_item", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.h_aggregate_item);
                // A circle graph sends 1, and any other choice sends 2.
                condition.Add("graph_type", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.graph_type_circle ? 1 : 2));
                // limit is passed through unchanged to GetDataListAsync.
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
