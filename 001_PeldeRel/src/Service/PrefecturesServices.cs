/*
 * Fetches the prefecture master list from the web API in one GET request, logging start and end
 * and rethrowing any error after logging it.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reflection;

namespace PeldeRel.Service
{
    #region 都道府県マスタのサービスクラス
    /// <summary>
    /// Unlike the static event methods, this is called on an instance, yet its only state is the
    /// static logger.
    /// </summary>
    public class PrefecturesServices
    {
        /// <summary>
        /// 削除フラグ
        /// </summary>
        private enum DeleteFlgKind
        {
            OFF = 0,
            ON = 1,
        }

        private static Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 都道府県マスタを検索します
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPrefecturesAllAsync()
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + "/api/v1/m_prefectures";
                Dictionary<string, string> queryParam = new Dictionary<string, string>
                {
                };
                // Passes an empty query plus 0 (DeleteFlgKind.OFF) and an empty string as the
                // client's further arguments, and returns the client's result unchanged.
                return await Task.FromResult(await client.GetDataListAsync(url, queryParam, ((int)DeleteFlgKind.OFF), ""));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally { Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end "); }
        }
    }
    #endregion

}
