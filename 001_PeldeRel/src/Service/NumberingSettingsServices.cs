/*
 * Reads and writes numbering settings through the m_numbering_settings endpoint. It extends
 * Livet.NotificationObject and keeps its own static NLog logger. Each call makes a fresh
 * ExcuteHttpClient, logs start and end, and logs then rethrows exceptions. The list fetch sends no
 * filters, and the register call posts the whole list serialized by Json.NET.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    ///  採番設定サービスクラスです。
    /// </summary>
    public class NumberingSettingsServices : Livet.NotificationObject
    {
        /// <summary>
        /// Named after this class by NLog and shared by all instances.
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 採番情報の一覧取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetNumberingSettings()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_numbering_settings";
                var snd = new Dictionary<string, string>();
                // No filter pairs are sent, and the limit is passed as 0 rather than null.
                var response = await Task.FromResult(await httpClient.GetDataListAsync(apiurl, snd, 0));
                return response;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 採番情報の一覧登録
        /// </summary>
        /// <param name="m_Numbering_Settings"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostNumberingSettings(List<m_numbering_settings> m_Numbering_Settings)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_numbering_settings";
                var snd = new Dictionary<string, string>();
                // Json.NET writes the list as an array of objects keyed by the model's property
                // names.
                var response = JsonConvert.SerializeObject(m_Numbering_Settings);
                var result = await Task.FromResult(await httpClient.PostDataListAsync(apiurl, response));
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // throw without an operand rethrows the same exception after logging.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}
