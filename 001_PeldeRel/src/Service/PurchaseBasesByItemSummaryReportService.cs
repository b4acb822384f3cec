/*
 * Fetches the by-item purchase summary report at /api/v1/reports/T5 under BaseService.API_DOMAIN.
 * The month range, aggregation unit, aggregation item and graph type become query values prefixed
 * with the display name of ConditionTypes.Equal. These values are sent with the optional limit
 * through ExcuteHttpClient. Start and end are logged, and failures are logged and rethrown.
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
    /// Services-買掛元帳 品目別集計表クラス
    /// </summary>
    public class PurchaseBasesByItemSummaryReportService
    {
        //URL part
        const string _URL = @"/api/v1/reports/T5";

        //ログ
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public async Task<ApiResultModel> GetPurchaseBasesByItemSummaryReportAllAsync(PurchaseBasesByItemSummaryReportCondition param, int? limit = null)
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
                    // The nullable value is turned to text and parsed back; if parsing fails, t1
                    // stays DateTime.MinValue and that year and month are sent. Only year and
                    // month are kept, so the day is dropped.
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
                dic.Add("aggregate_amount", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.aggregate_unit_purchase ? 1 : 2));
                // 集計項目
                dic.Add("aggregate_item", EnumDisplayName.GetName(ConditionTypes.Equal) + param.h_aggregate_item);

                // graph_type_circle true sends 1, otherwise 2.
                dic.Add("graph_type", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.graph_type_circle ? 1 : 2));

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
