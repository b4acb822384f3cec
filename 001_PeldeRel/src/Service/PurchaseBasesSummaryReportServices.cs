/*
 * Fetches the purchase ledger summary report at /api/v1/reports/T6 under BaseService.API_DOMAIN.
 * Only the month range is optional. Unit, customer filters, aggregation type and sort settings are
 * always added as query values prefixed with the display name of ConditionTypes.Equal. The
 * dictionary and the optional limit are sent through ExcuteHttpClient, start and end are logged,
 * and failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using NLog;

using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models.Conditions;

namespace PeldeRel.Service
{
    /// <summary>
    /// Services-買掛元帳 集計表クラス
    /// </summary>
    public class PurchaseBasesSummaryReportServices
    {
        //URL part
        const string _URL = @"/api/v1/reports/T6";
        //ログ
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public async Task<ApiResultModel> GetPurchaseBasesSummaryReportAllAsync(PurchaseBasesSummaryReportCondition param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();

            try
            {
                //URLの生成
                string url = BaseService.API_DOMAIN + _URL;
                Dictionary<string, string> dic = new Dictionary<string, string>();

                //  対象日From
                if (param.target_ym_from.HasValue)
                {
                    // Parsed back from text; a failed parse sends DateTime.MinValue's year and
                    // month, and the day is dropped.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime t1);
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + t1.ToString("yyyy/MM"));
                }
                // 対象日To
                if (param.target_ym_to.HasValue)
                {
                    DateTime.TryParse(param.target_ym_to.ToString(), out DateTime t2);
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + t2.ToString("yyyy/MM"));
                }
                // 集計単位
                dic.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);
                // 要注意取引先に絞う
                dic.Add("regular_customer", EnumDisplayName.GetName(ConditionTypes.Equal) + param.regular_customer);
                //取引先絞り込み
                dic.Add("customer", EnumDisplayName.GetName(ConditionTypes.Equal) + param.customer);
                // 単位
                dic.Add("aggregate_type", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.h_aggregate_type);
                // ソート項目
                dic.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + param.sort_item);
                // ソート
                dic.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.sort_order);

                // The client's result is returned to the caller unchanged.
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
