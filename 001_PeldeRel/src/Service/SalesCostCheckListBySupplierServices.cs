/*
 * Fetches the supplier-wise sales cost check list from the S1 report endpoint. Each optional
 * condition field that is set becomes one query parameter, whose value is the display name of
 * ConditionTypes.Equal followed by the field's value. The list is then requested through
 * ExcuteHttpClient with the caller's limit.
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
    public class SalesCostCheckListBySupplierServices
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        static string REQUEST_URL => ApiSetting.BaseAddress;
        const string _URL = "/api/v1/reports/S1";


    #region 帳票
    /// <summary>
    /// 原価チェック表取得
    /// </summary>
    /// <param name="param"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    public async Task<ApiResultModel> GetSalesCostCheckListBySupplierAllAsync(
            SalesCostCheckListBySupplierCondition param,
            int? limit = null)
        {
            // Start and end log lines bracket every call, failed ones included, because the end
            // line sits in finally.
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var _excuteHttpClient = new ExcuteHttpClient();
            var _apiResult = new ApiResultModel();

            try
            {
                string url = REQUEST_URL + _URL;
                var parameters = new Dictionary<string, string>();

                // 対象年月
                if (param.target_ym_from != null)
                {
                    // The value is round-tripped through its string form. If it does not parse,
                    // tempDate stays DateTime.MinValue and that date is sent. Dates go as
                    // year/month/day, with '/' replaced by the current culture's date separator.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime tempDate);
                    parameters.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + tempDate.ToString("yyyy/MM/dd"));
                }
                if (param.target_ym_to != null)
                {
                    DateTime.TryParse(param.target_ym_to.ToString(), out DateTime tempDate);
                    parameters.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + tempDate.ToString("yyyy/MM/dd"));
                }
                // 業者
                if (param.m_suppliers.id != null)
                {
                    // The supplier filter reads id through m_suppliers, so m_suppliers must be set
                    // even when no supplier is chosen.
                    parameters.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.id);
                }
                // 品種
                if (param.m_varieties_id != null)
                {
                    // The variety filter is added only when an id is present; without it the query
                    // covers all varieties the endpoint returns.
                    parameters.Add("variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_varieties_id);
                }

                // Task.FromResult wraps a result that has already been awaited, so the caller
                // receives exactly the client's result.
                return await Task.FromResult(await _excuteHttpClient.GetDataListAsync(url, parameters, limit));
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
