/*
 * Fetches the purchase result report from BaseService.API_DOMAIN plus /api/v1/reports/T4. The
 * condition object is turned into five query parameters, each value prefixed with the display name
 * of ConditionTypes.Equal. These parameters and the optional limit are passed to
 * ExcuteHttpClient.GetDataListAsync. Start and end are logged, and errors are logged by stack
 * trace and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using NLog;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Service
{
    /// <summary>
    /// Services-買掛元帳集計表(仕入実績一覧表)クラス
    /// </summary>
    public class PurchaseBasePurchaseResultServices 
    {
        /// <summary>
        /// The report path is appended to BaseService.API_DOMAIN; the class does not derive from
        /// BaseService, so it reads the domain through the type name.
        /// </summary>
        const string _urlDeposits = @"/api/v1/reports/T4";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 取得処理
        /// </summary>
        /// <param name="param"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPurchaseResultAllAsync(PurchaseBasesPurchaseResult param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();
            try
            {
                //URLの生成
                string url = BaseService.API_DOMAIN + _urlDeposits;

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Missing month bounds fall back to DateTime.Today, so both keys are always sent;
                // a null bound sends the current month as yyyy/MM.
                dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.target_ym_from ?? DateTime.Today).ToString("yyyy/MM"));
                dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.target_ym_to ?? DateTime.Today).ToString("yyyy/MM"));
                // aggregate_amount is sent as its integer cast, while the two aggregate items
                // below are sent as their ToString text.
                dic.Add("aggregate_amount", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_amount);
                dic.Add("aggregate_item_ver", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_item_ver.ToString());
                dic.Add("aggregate_item_hor", EnumDisplayName.GetName(ConditionTypes.Equal) + param.aggregate_item_hor.ToString());

                // The client's result is returned as is to the caller.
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
