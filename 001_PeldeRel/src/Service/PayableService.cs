/*
 * Fetches the latest confirmed payables list from the WebAPI's v_payable_latest endpoint with a
 * fresh ExcuteHttpClient and no query dictionary. Start and end are logged, and any exception is
 * logged and rethrown to the caller.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 買掛の直近確定（v_payable_latest）のアクセスサービスクラスです
    /// </summary>
    public class PayableService
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 買掛の直近確定を取得
        /// </summary>
        public async Task<ApiResultModel> GetPayableLatestListAsync(v_payable_latestCondition condition)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                // Built per call from ApiSetting.BaseAddress, so a change to it applies to the
                // next request.
                var url = ApiSetting.BaseAddress + "/api/v1/v_payable_latest";
                return await httpClient.GetDataListAsync(url, null, 0);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}
