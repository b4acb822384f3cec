/*
 * Requests the R5 sales result report for project bases through ExcuteHttpClient.GetDataListAsync.
 * It always sends a month range, an amount unit, and the vertical and horizontal aggregation
 * items. Every value carries the Equal prefix, and failures are logged before being rethrown.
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
    /// 案件拠点売上実績一覧表サービス
    /// </summary>
    public class ProjectBaseSalesResultServices
    {
        /// <summary>
        /// Despite its name, this holds the R5 report path.
        /// </summary>
        private const string _urlDeposits = "/api/v1/reports/R5";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 案件拠点売上実績一覧表サービス データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetSalesResultAllAsync(ProjectBasesSalesResult param
                                                                        , int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();
            string api_url = Const.KsUrl.BaseKsApiURL + _urlDeposits;
            var condition = new Dictionary<string, string>();
            try
            {
                // Either end of the range falls back to the current month when null, so with both
                // unset the report covers only this month.
                condition.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.target_ym_from ?? DateTime.Today).ToString("yyyy/MM"));
                condition.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.target_ym_to ?? DateTime.Today).ToString("yyyy/MM"));
                // aggregate_amount is sent as its integer value.
                condition.Add("aggregate_amount", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_amount);
                // The two aggregation items are sent as whatever their ToString returns. For an
                // enum, that would be its name rather than its number.
                condition.Add("aggregate_item_ver", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_item_ver.ToString());
                condition.Add("aggregate_item_hor", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_item_hor.ToString());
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
