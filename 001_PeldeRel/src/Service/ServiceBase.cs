/*
 * Runs a generic report search. It turns a ConditionBase into query parameters, a limit and a sort
 * order, and requests the given path relative to the API base address. The JSON body is then
 * deserialized into a typed SearchApiResponse carrying the total count, status and error details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Helpers;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using NLog;

namespace PeldeRel.Service
{
    public class ServiceBase
    {
        /// <summary>
        /// Protected and static, so every derived service writes through this single logger.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        private static string REQUEST_URL => ApiSetting.BaseAddress;

        #region 汎用
        /// <summary>
        /// 帳票検索
        /// </summary>
        /// <param name="url">リクエストURL</param>
        /// <param name="condition">検索条件</param>
        /// <returns></returns>
        public async Task<SearchApiResponse<T>> SearchRepostsAsync<T>(string url, ConditionBase condition)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " " + url + " start ");
            var excuteHttpClient = new ExcuteHttpClient();
            try
            {
                // The url argument is a path that is appended directly to the base address.
                var __url = REQUEST_URL + url;

                var apiResult = await excuteHttpClient.GetDataListAsync(__url, condition.ToDictionary(), condition.Limit, condition.SortOrder());
                // An empty, whitespace or {} body is replaced with an empty JSON array, so
                // deserializing as IEnumerable<T> yields an empty sequence rather than failing or
                // giving null.
                if (string.IsNullOrWhiteSpace(apiResult.ResponseBody) || apiResult.ResponseBody == "{}")
                {
                    apiResult.ResponseBody = "[]";
                }
                var data = JsonConvert.DeserializeObject<IEnumerable<T>>(apiResult.ResponseBody);
                // When the API reports an error code, the status is forced to 200, so callers must
                // check ErrorCode, not StatusCode, to detect such errors.
                if (apiResult.ErrorCode != null) {
                    apiResult.StatusCode = 200;
                }

                return new SearchApiResponse<T>()
                {
                    Results = data,
                    Total = apiResult.TotalCount,
                    StatusCode = (System.Net.HttpStatusCode)apiResult.StatusCode,
                    ErrorCode = apiResult.ErrorCode,
                    ErrorMessage = apiResult.ErrorMessage
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // A bare throw keeps the original stack trace, and the finally block still writes
                // the end log line with the url.
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " " + url + " end ");
            }
        }
        #endregion
    }
}
