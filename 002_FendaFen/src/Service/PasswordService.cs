/*
 * Calls the password_reminder endpoint under ApiSetting.BaseAddress in two steps: GetAllAsync
 * sends a login ID and returns the API result holding that account's secret questions, and
 * PostAllAsync posts the login ID with the answers as JSON so the server can check them and send
 * the reissue mail. Each call builds its own ExcuteHttpClient, logs a start and end entry in
 * finally, and logs and rethrows any exception, so callers must handle failures themselves.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace FendaFen.Service
{
    /// <summary>
    /// パスワード再発行（秘密の質問の取得、再発行メールの送付）
    /// </summary>
    public class PasswordService
    {
        /// <summary>
        /// Read on every access rather than cached, so a change to ApiSetting.BaseAddress applies
        /// to the next request.
        /// </summary>
        private static string URLRoot => ApiSetting.BaseAddress;

        //アプリケーションログの出力
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ログインIDの秘密の質問 取得
        /// </summary>
        /// <param name="loginId">ログインID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetAllAsync(string loginId)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var xecuteHttpClient = new ExcuteHttpClient();
            try
            {
                // GetAllAsync and PostAllAsync use the same path; only the HTTP method differs.
                var urlGet = URLRoot + @"/api/v1/password_reminder";

                var requestModel = new Dictionary<string, string>();
                // The dictionary holds one entry, keyed "login_id", which is the only filter sent
                // with the request.
                requestModel.Add("login_id", loginId);

                // 1人分の取得のため件数の上限は付けない
                return await xecuteHttpClient.GetDataListAsync(urlGet, requestModel, 0);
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
        /// パスワードの再発行（秘密の質問へのお答えを照合し、再発行メールを送付）
        /// </summary>
        /// <param name="loginUsers">ログインID、秘密の質問へのお答え</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostAllAsync(m_login_users loginUsers)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var url = URLRoot + @"/api/v1/password_reminder";

                var xecuteHttpClient = new ExcuteHttpClient();

                // The model is turned into a JObject so properties can be dropped by name before
                // sending; a null loginUsers would already fail at the property checks that
                // follow.
                var model = JObject.Parse(JsonConvert.SerializeObject(loginUsers));

                // 入力のないお答えは送らない
                if (string.IsNullOrEmpty(loginUsers.secret_answer_1))
                {
                    // With answers only in slots 1 and 3, for example, secret_answer_2 is removed
                    // and the JSON carries just the two filled answers.
                    model.Remove("secret_answer_1");
                }
                if (string.IsNullOrEmpty(loginUsers.secret_answer_2))
                {
                    model.Remove("secret_answer_2");
                }
                if (string.IsNullOrEmpty(loginUsers.secret_answer_3))
                {
                    model.Remove("secret_answer_3");
                }

                // The edited JObject is sent as its JSON text, so any other properties of the
                // model go out unchanged.
                return await xecuteHttpClient.PostDataListAsync(url, model.ToString());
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
