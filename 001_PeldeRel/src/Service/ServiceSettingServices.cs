/*
 * Fetches the service usage settings list with one unfiltered GET to the REST API and returns the
 * ApiResultModel from ExcuteHttpClient. The Logger it writes to comes from BaseService. Failures
 * are logged and rethrown.
 */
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
    /// サービス利用設定一覧　GetAPI
    /// </summary>
    public class ServiceSettingServices : BaseService
    {
        /// <summary>
        /// This property is expression-bodied, so the address is rebuilt from
        /// ApiSetting.BaseAddress on every access and follows any change to it.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_service_settings";

        /// <summary>
        /// サービス利用設定一覧　GetAPI
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetServiceSettingAsync()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = URL;

                // The empty dictionary sends no filter and no sort key, and no limit argument is
                // passed.
                Dictionary<string, string> conditions = new Dictionary<string, string>();

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, conditions));

            }
            catch (Exception ex)
            {
                // The error is logged and rethrown to the caller, and the finally block writes the
                // end entry in both outcomes.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

    }
}
