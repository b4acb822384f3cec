/*
 * Retrieves the news list with one call to ExcuteHttpClient.GetDataListAsync that passes no
 * conditions. Entry and exit are logged through the Logger inherited from BaseService.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Reflection;

namespace PeldeRel.Service
{
    class NewsServices : BaseService 
    {
        public async System.Threading.Tasks.Task<ApiResultModel> GetNewsAsync()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();

            try
            {
                // The address is built from MHttpClient._apiHost, not from the
                // Const.KsUrl.BaseKsApiURL used by the report services.
                string url = MHttpClient._apiHost + "/api/v1/news";
                var stff = await System.Threading.Tasks.Task<ApiResultModel>.FromResult(await executeObj.GetDataListAsync(url, null));
                return stff;
            }
            catch (Exception ex)
            {
                // Both the stack trace and the message are logged, then the exception is rethrown
                // so the caller still sees the failure.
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
