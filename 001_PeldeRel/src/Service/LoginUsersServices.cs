/*
 * Reads and updates login-user records over the web API. The read fetches one record by staff id.
 * Both updates serialize an m_login_users model to JSON, strip properties whose values are blank
 * so they are left out of the body, and post the text to the same endpoint. The general update can
 * strip the staff id, both password fields and all three secret answers; the Z-1-3 variant strips
 * only the two password fields. Each call logs start and end, and on failure it logs the stack
 * trace and message before rethrowing.
 */
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using Livet;
using PeldeRel.Helpers;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace PeldeRel.Service
{
    public class LoginUsersServices 　: NotificationObject
    {
        /// <summary>
        /// A property, so each access reads the current ApiSetting.BaseAddress.
        /// </summary>
        private static string URLRoot => ApiSetting.BaseAddress;

        //アプリケーションログの出力
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 社員ID
        /// /// ログインユーザーテーブル 取得
        /// </summary>
        /// <param name="id">社員ID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetLoginUsersAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");


            var xecuteHttpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // For id 5 this gives BaseAddress + "/api/v1/m_login_users/5". The id is not
                // checked, so 0 or a negative number is sent as it is.
                var urlGet = string.Concat(URLRoot + @"/api/v1/m_login_users" + @"/", id);

                var requestModel = new Dictionary<string, string>();

                return await Task.FromResult(await xecuteHttpClient.GetDataListAsync(urlGet, requestModel));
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
        /// ログインユーザーテーブルの更新
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostLoginUsersAsync(m_login_users loginUsers)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {

                var url = URLRoot + @"/api/v1/m_login_users";
                var header = new Dictionary<string, string>();

                var xecuteHttpClient = new ExcuteHttpClient();

                // Going through a JObject lets whole properties be removed, so a blank value is
                // dropped from the body instead of being sent as an empty string or null.
                var model = JObject.Parse(JsonConvert.SerializeObject(loginUsers));



                // If the staff id is a nullable number with no value, it prints as an empty string
                // and the property is removed.
                if (loginUsers.own_company_staff_id.ToString() == "" || loginUsers.own_company_staff_id.ToString() == null)
                {
                    model.Remove("own_company_staff_id");
                }

                // Each check treats null and empty alike. A value made only of spaces is not blank
                // here and is sent.
                if (loginUsers.password == "" || loginUsers.password == null)
                {
                    model.Remove("password");
                }

                if (loginUsers.password_old == "" || loginUsers.password_old == null)
                {
                    model.Remove("password_old");
                }
                if (loginUsers.secret_answer_1 == "" || loginUsers.secret_answer_1 == null)
                {
                    model.Remove("secret_answer_1");
                }
                if (loginUsers.secret_answer_2 == "" || loginUsers.secret_answer_2 == null)
                {
                    model.Remove("secret_answer_2");
                }
                if (loginUsers.secret_answer_3 == "" || loginUsers.secret_answer_3 == null)
                {
                    model.Remove("secret_answer_3");
                }



                // JObject.ToString gives indented JSON text, and that text is the POST body.
                var loginUserValue = model.ToString();



                return await Task.FromResult(await xecuteHttpClient.PostDataListAsync(url, loginUserValue));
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
        /// Z-1-3ログインユーザーテーブルの更新
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostLoginUsersAsyncForZ_1_3(m_login_users loginUsers)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {

                var url = URLRoot + @"/api/v1/m_login_users";
                var header = new Dictionary<string, string>();

                var xecuteHttpClient = new ExcuteHttpClient();

                // Only the two password fields are stripped here, so the staff id and the secret
                // answers are always sent as the model holds them.
                var model = JObject.Parse(JsonConvert.SerializeObject(loginUsers));

                if (loginUsers.password == "" || loginUsers.password == null)
                {
                    model.Remove("password");
                }

                if (loginUsers.password_old == "" || loginUsers.password_old == null)
                {
                    model.Remove("password_old");
                }

                var loginUserValue = model.ToString();

                return await Task.FromResult(await xecuteHttpClient.PostDataListAsync(url, loginUserValue));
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
