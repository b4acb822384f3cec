/*
 * Builds the query for the estimate (cost) summary report at the R2 endpoint and fetches it
 * through ExcuteHttpClient. The date bounds and the supplier and staff filters are added only when
 * set. The calculation method, aggregation unit, aggregation type and sort settings are always
 * sent. Every value is prefixed with the display name of ConditionTypes.Equal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;

namespace PeldeRel.Service
{
    public class SalesCostsSummaryReportServices
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        static string REQUEST_URL => ApiSetting.BaseAddress;
        const string _URL = "/api/v1/reports/R2";


    #region 帳票
    /// <summary>
    /// 見積（原価）集計表取得
    /// </summary>
    /// <param name="param"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    public async Task<ApiResultModel> GetSalesCostsSummaryReportAllAsync(
            SalesCostsSummaryReportCondition param,
            int? limit = null)
        {
            // The end log line is in finally, so it is written even when building the query or the
            // request throws.
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var _excuteHttpClient = new ExcuteHttpClient();
            var _apiResult = new ApiResultModel();

            try
            {
                string url = REQUEST_URL + _URL;
                var parameters = new Dictionary<string,string>();
                // 対象年月
                if (param.target_ym_from != null)
                {
                    // Only year and month are sent, so any day part of the condition is dropped. A
                    // value that fails to parse is sent as DateTime.MinValue's year and month.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime tempDate);
                    parameters.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + tempDate.ToString("yyyy/MM"));
                }
                if (param.target_ym_to != null)
                {
                    DateTime.TryParse(param.target_ym_to.ToString(), out DateTime tempDate);
                    parameters.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + tempDate.ToString("yyyy/MM"));
                }
                // 原価算出方法
                parameters.Add("gross_profit_calc", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.gross_profit_calc);
                // 集計単位
                parameters.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);
                // 取引業者
                if (param.m_suppliers.id != null)
                {
                    // Both m_suppliers and m_own_company_staffs are dereferenced unconditionally,
                    // so the condition must carry those objects even when their ids are null.
                    parameters.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.id);
                }
                // 自社担当者
                if (param.m_own_company_staffs.id != null)
                {
                    parameters.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_own_company_staffs.id);
                }



                // 集計単位
                parameters.Add("aggregate_type", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.h_aggregate_type);

                // sort_item is sent as its ToString text, unlike the enum fields above, which are
                // sent as their integer values.
                parameters.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + param.sort_item.ToString());
                // Only ascending equal to true gives asc; any other value gives desc.
                parameters.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.ascending==true ? "asc" : "desc"));


                // Every key added above is distinct, so Dictionary.Add cannot throw on a
                // duplicate. The client's result is returned unchanged.
                return await Task.FromResult( await _excuteHttpClient.GetDataListAsync(url,parameters,limit));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion
    }
}
