using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Reflection;
using System.Windows;

namespace PeldeRel.Service
{
    class NewsServices : BaseService 
    {
        /// <summary>
        /// Read once when the type is first used, so this static field keeps a null value if the
        /// resource is missing at that moment.
        /// </summary>
        private static readonly string URL = (string)Application.Current.TryFindResource("NewsHttp");

        public async System.Threading.Tasks.Task<ApiResultModel> GetNewsAsync()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();

            try
            {
                // The URL is looked up again on every call and is used as given, without the base
                // API address added by other services.
                string url = (string)Application.Current.TryFindResource("NewsHttp");
                // No query conditions are passed for news.
                var stff = await System.Threading.Tasks.Task<ApiResultModel>.FromResult(await executeObj.GetDataListAsync(url, null));
                return stff;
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
