/*
 * Builds the filter set for the R10 invoice summary report and sends it through
 * ExcuteHttpClient.GetDataListAsync, returning the ApiResultModel that call produces. Each filter
 * value starts with the text EnumDisplayName.GetName returns for a ConditionTypes member, so the
 * comparison operator travels inside the value string. The month range is optional, while the
 * unit, the customer flags, the aggregate type and the sort settings are always sent. Failures are
 * logged and rethrown, and start and end log lines bracket each call.
 */
using PeldeRel.Common;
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
    /// 請求集計表のサービス
    /// </summary>
    public class InvoiceSummaryReportService
    {
        private const string _URL = "/api/v1/reports/R10";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetInvoiceSummaryReportAllAsync(PeldeRel.Models.InvoiceSummaryReportCondition param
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
                    // The month is turned to text and parsed back. If parsing fails, tmp stays
                    // DateTime.MinValue and that year and month are sent instead.
                    DateTime.TryParse(param.target_ym_from.ToString(), out var tmp);
                    condition.Add("target_ym_from", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }

                if (param.target_ym_to != null) {
                    DateTime.TryParse(param.target_ym_to.ToString(),out var tmp);
                    condition.Add("target_ym_to", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + tmp.ToString("yyyy/MM"));
                }
                // The enum is sent as its integer value, not its name.
                condition.Add("aggregate_unit", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (int)param.aggregate_unit);
                // Both customer flags are encoded as 1 for true and 0 for false.
                condition.Add("regular_customer", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.regular_customer ? 1 : 0));
                condition.Add("customer", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.customer ? 1 : 0));
                condition.Add("aggregate_type", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.h_aggregate_type);
                condition.Add("sort_item", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + param.sort_item);
                // A true flag sends asc and a false flag always sends desc.
                condition.Add("sort_order", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.ascending ? "asc" : "desc"));

                // limit is passed through unchanged, and GetDataListAsync decides what a null
                // limit means.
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
