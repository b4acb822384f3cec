/*
 * Fetches the sidebar category master list with one GET to /api/v1/m_sidebar_categories and
 * returns the raw ApiResultModel without checking its status or parsing the body. Failures are
 * logged with their stack trace and rethrown.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Livet.Messaging;
using Newtonsoft.Json;
using NLog;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class SidebarCategoriesServices : NotificationObject
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// サイドバーマスタ取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSidebarCategoriesMasterInfoAsync()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            var detailDictionary = new ApiResultModel();

            try
            {

                var url = ApiSetting.BaseAddress + @"/api/v1/m_sidebar_categories";


                // No conditions are passed, so the whole master list is requested.
                var result = await apiClient.GetDataListAsync(url);

                return await Task.FromResult(result);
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
    }
}
