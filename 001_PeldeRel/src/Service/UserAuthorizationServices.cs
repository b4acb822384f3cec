/*
 * Checks who is logged in: it can first fetch a token with the stored credentials, then it calls
 * the login-user endpoint. UserAuthorizationAsync stores the parsed user under the LoginInfo key
 * of the window's shared properties, shows a message box when a call fails, and ends the process
 * when the user's status is 1. getServiceKubun follows the same path but stores nothing; it
 * returns the user's status and contract service_kubun, with zeros as the fallback. Token, network
 * and license flags live in WebApi statics, so the token step comes before the login-info call.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Reflection;
using Newtonsoft.Json;


namespace PeldeRel.Service
{
    public class UserAuthorizationServices : NotificationObject
    {
        public static string error_code { get; set; }

        public static string message { get; set; }

        public LoginInfo LoginInfo { get; private set; }

        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// With IsLogin false, no token is fetched and the login-info call runs on whatever WebApi
        /// already holds. Error responses show a message box and return, and exceptions inside the
        /// try are shown as E0070 and not rethrown.
        /// </summary>
        public async Task UserAuthorizationAsync(bool IsLogin = false, bool IsForcedLogin = false, bool outputLoginLog = false)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            var machine_name = System.Environment.MachineName;
            LoninInfoService loninInfoService = new LoninInfoService();

            try
            {
                if (IsLogin)
                {
                    //トークン取得
                    var result = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, ApiSetting.BaseAddress, outputLoginLog);

                    if (result.Result == null)
                    {
                        //トークンの取得に失敗したら終了
                        return;
                    }

                    // A network error is recorded on WebApi, and the login-info call is skipped.
                    if (result.Result.isNetworkError)
                    {
                        WebApi.IsNetworkError = result.Result.isNetworkError;
                        return;
                    }

                    // Only a successful token call overwrites these statics, so a failed call
                    // leaves the earlier token in place.
                    WebApi.Token = result.Result.access_token;
                    WebApi.IsWorkLogin = result.Result.is_work_login;
                    WebApi.IsLicenseExpired = result.Result.isLicenseExpired;
                    WebApi.IsContractExpired = result.Result.isContractExpired;
                    WebApi.IsWrkPasswordLimit = result.Result.isWrkPasswordLimit;
                }

                //ログインユーザ情報取得API
                var result2 = await loninInfoService.GetLoginfo();
                // Status codes are checked from the top down. 500 and above shows the E0033 text
                // with the server message, 400 to 499 takes the next branch, and any lower code,
                // 200 included, is treated as success and parsed.
                if (result2.StatusCode >= 500)
                {
                    Logger.Error($"{(MethodBase.GetCurrentMethod()).Name} StatusCode:{result2.StatusCode}");
                    //エラー内容表示
                    List<string> message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    message.Add(result2.ErrorMessage);
                    ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (result2.StatusCode >= 400)
                {
                    Logger.Error($"{(MethodBase.GetCurrentMethod()).Name} StatusCode:{result2.StatusCode}");
                    // An empty error code together with this exact message text is shown as E0111.
                    // Every other 4xx response gets the combined message below.
                    if (string.IsNullOrEmpty(result2.ErrorCode) && result2.ErrorMessage == "トークンが無効です")
                    {
                        //「トークンが無効です」場合他で作業登録しているかも
                        ShowMessage.ShowErrorMessages(MessageError.E0111);
                        return;
                    }
                    else
                    {
                        // With no token set, the 4xx error shows nothing, and the method ends
                        // without changing the stored LoginInfo.
                        if (WebApi.Token != null)
                        {
                            List<string> message = new List<string>();
                            message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result2.StatusCode.ToString()));
                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                            {
                                message.Add(result2.ErrorMessage);
                                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + result2.ErrorMessage);
                            }
                            else
                            {
                                message.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }
                else
                {
                    // A status of 1 shows the InvalidId resource text and exits the process with
                    // code 0, so nothing is stored.
                    m_login_users m_Login_Users = JsonConvert.DeserializeObject<m_login_users>(result2.ResponseBody);
                    //直接ページにログインされているかどうか判定
                    if (m_Login_Users.status == 1)
                    {
                        //入力IDがありません
                        var invalidId = (string)System.Windows.Application.Current.TryFindResource("InvalidId"); //InvalidId
                        ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { invalidId });
                        Environment.Exit(0);
                        return;
                    }
                    // Removing the key before adding it replaces any entry left by an earlier call
                    // instead of adding a second one.
                    PeldeRelWindow.CurrentProperties.Remove("LoginInfo");
                    PeldeRelWindow.CurrentProperties.Add("LoginInfo", m_Login_Users);
                }
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.Message);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// Mirrors UserAuthorizationAsync step by step, but error responses do not return early;
        /// every branch falls through to the final return. The caller therefore gets (0, 0) unless
        /// the login info parses: a 401 with the invalid-token message shows E0111 and yields (0,
        /// 0). Nothing is stored, and status 1 does not end the process.
        /// </summary>
        public async Task<(int? service_kubun, byte? status)> getServiceKubun(bool IsLogin = false, bool IsForcedLogin = false, bool outputLoginLog = false)
        {
            int? service_kubun = 0;
            byte? status = 0;
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            var machine_name = System.Environment.MachineName;
            LoninInfoService loninInfoService = new LoninInfoService();

            try
            {
                if (IsLogin)
                {
                    //トークン取得
                    var result = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, ApiSetting.BaseAddress, outputLoginLog);

                    if (result.Result == null)
                    {
                        //トークンの取得に失敗したら終了
                        return (service_kubun: service_kubun, status: status);
                    }

                    if (result.Result.isNetworkError)
                    {
                        WebApi.IsNetworkError = result.Result.isNetworkError;
                        return (service_kubun: service_kubun, status: status);
                    }

                    WebApi.Token = result.Result.access_token;
                    WebApi.IsWorkLogin = result.Result.is_work_login;
                    WebApi.IsLicenseExpired = result.Result.isLicenseExpired;
                    WebApi.IsContractExpired = result.Result.isContractExpired;
                    WebApi.IsWrkPasswordLimit = result.Result.isWrkPasswordLimit;
                }

                //ログインユーザ情報取得API
                var result2 = await loninInfoService.GetLoginfo();
                if (result2.StatusCode >= 500)
                {
                    Logger.Error($"{(MethodBase.GetCurrentMethod()).Name} StatusCode:{result2.StatusCode}");
                    //エラー内容表示
                    List<string> message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    message.Add(result2.ErrorMessage);
                    ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else if (result2.StatusCode >= 400)
                {
                    Logger.Error($"{(MethodBase.GetCurrentMethod()).Name} StatusCode:{result2.StatusCode}");
                    if (string.IsNullOrEmpty(result2.ErrorCode) && result2.ErrorMessage == "トークンが無効です")
                    {
                        //「トークンが無効です」場合他で作業登録しているかも
                        ShowMessage.ShowErrorMessages(MessageError.E0111);
                    }
                    else
                    {
                        if (WebApi.Token != null)
                        {
                            List<string> message = new List<string>();
                            message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result2.StatusCode.ToString()));
                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                            {
                                message.Add(result2.ErrorMessage);
                                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + result2.ErrorMessage);
                            }
                            else
                            {
                                message.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                else
                {
                    m_login_users m_Login_Users = JsonConvert.DeserializeObject<m_login_users>(result2.ResponseBody);
                    status = m_Login_Users.status;
                    // status is set before service_kubun, so if reading m_contract throws, the
                    // catch runs and the tuple carries the real status with service_kubun still 0.
                    service_kubun = m_Login_Users.m_contract.service_kubun;
                }
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.Message);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            return (service_kubun: service_kubun, status: status);
        }
    }
}
