/*
 * Wraps two authentication endpoints under the configured server address: one reads the signed-in
 * user's details and returns the raw result, the other requests a refreshed token and extracts it
 * from the JSON response. Each call creates a new ExcuteHttpClient and logs start and end entries
 * with the declaring type's full name. The refresh call reports failures to the user in a message
 * box and returns null rather than throwing, while the details call logs the failure and rethrows.
 */
using PeldeRel.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Helpers
{
    public class LoninInfoService
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ログイン情報取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetLoginfo()
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var dExcu = new ExcuteHttpClient();
            var returnResult = new ApiResultModel();
            try
            {

                //結果取得
                string url = WebApi.server + "/api/v1/auth/me";
                // The URL is built from WebApi.server at call time, so a changed base address is
                // used on the next call, and no parameters are passed.
                returnResult = await dExcu.GetDataListAsync(url, null);
                return await Task.FromResult(returnResult);
            }
            catch (Exception ex)
            {
                // Failures are logged with stack trace and message and then passed on to the
                // caller, unlike PostRefreshAsync, which turns them into null.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        public async Task<string> PostRefreshAsync(string hostname)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var dExcu = new ExcuteHttpClient();
            var returnResult = new ApiResultModel();
            try
            {

                //結果取得
                string url = WebApi.server + "/api/v1/auth/refresh";

                // host_name is added only for a non-empty host name; otherwise an empty parameter
                // dictionary is posted.
                var paramDic = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(hostname))
                {
                    paramDic.Add("host_name", hostname ?? "");
                }

                returnResult = await dExcu.PostDataListAsync(url, paramDic);
                await Task.FromResult(returnResult);
                // Any status of 400 or above counts as failure: the user sees a general message
                // plus either the server's error text or a fallback message, and null is returned.
                if (returnResult.StatusCode >= 400)
                {
                    var masgList = new List<string>();
                    masgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                    if (!string.IsNullOrEmpty(returnResult.ErrorMessage))
                    {
                        masgList.Add(returnResult.ErrorMessage);
                        Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + returnResult.ErrorMessage);
                    }
                    else
                    {
                        masgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070, null));
                        Logger.Error(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(masgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return null;
                }
                if (returnResult != null && returnResult.ResponseBody != null)
                {
                    // The body is expected to be a JSON object carrying a token field, e.g.
                    // {"token":"abc"} yields "abc"; a parse error or a missing field ends in the
                    // catch below and yields null.
                    dynamic jsonobj = JObject.Parse(returnResult.ResponseBody);
                    return await Task.FromResult(jsonobj["token"].Value);
                }
                return null;

            }
            catch (Exception ex)
            {
                // Exceptions stop here: they are logged and the caller gets null, the same as for
                // a failed status.
                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.Message);
                return null;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");

            }
        }
    }

}
