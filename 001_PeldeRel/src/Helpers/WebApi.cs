/*
 * Holds the shared HTTP setup and login state for calls to the web API. The base address is read
 * from ApiSetting on every access, and one static HttpClient with a 15-minute timeout, a
 * text/plain Accept header and no-cache is created once per process. GetToken posts the login
 * credentials as a form body to the login endpoint through RestSharp and turns the response into a
 * token_ret, flagging network failures and specific expiry codes. The static fields keep the
 * token, credentials and status flags as process-wide values that any code may read or set.
 */
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace PeldeRel.Helpers
{
    public class WebApi : Livet.NotificationObject
    {
        /// <summary>
        /// Expression-bodied, so a changed BaseAddress is picked up on the next access.
        /// </summary>
        public static string server => PeldeRel.Service.ApiSetting.BaseAddress;
        /// <summary>
        /// Initialised once when the class is first used, so every user of WebApi.client shares its
        /// timeout and default headers.
        /// </summary>
        public static HttpClient client = CreateHttpClient();
        private static HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.Timeout = TimeSpan.FromMinutes(15);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));
            client.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
            return client;
        }

        public static async Task<token_ret> GetToken(string userId, string password, string serverUrl, bool outputLoginLog = false)
        {
            try
            {
                // A null or empty serverUrl falls back to the configured base address, e.g.
                // passing "" targets server + /api/v1/auth/login.
                var client = new RestSharp.RestClient((string.IsNullOrEmpty(serverUrl) ? WebApi.server : serverUrl) + "/api/v1/auth/login");
                RestSharp.IRestResponse response;
                var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                //ログインログ出力
                string logFlag;
                // log_flag is sent as "1" when login logging is requested and as an empty value
                // otherwise.
                if (outputLoginLog)
                {
                    logFlag = "1";
                }
                else
                {
                    logFlag = "";
                }
                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("Accept-Language", "ja-JP");
                request.AddHeader("content-type", "application/x-www-form-urlencoded");
                // Login id and password are percent-escaped so characters such as & or = cannot
                // split the form fields, and null values become empty strings.
                request.AddParameter("application/x-www-form-urlencoded", "grant_type=client_credentials&scope=all&login_id=" + Uri.EscapeDataString(userId ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&log_flag=" + logFlag, RestSharp.ParameterType.RequestBody);
                // Execute runs synchronously, so the await at the end does not make the request
                // itself asynchronous.
                response = client.Execute(request);
                token_ret result = JsonConvert.DeserializeObject<token_ret>(response.Content);
                // A status code of 0 means no HTTP response arrived, so the parsed result is
                // discarded and replaced by a fresh object marked as a network error.
                if (response.StatusCode == 0)
                {
                    result = new token_ret();
                    result.isNetworkError = true;
                }
                else if (result.access_token == null)
                {
                    // Without an access token, the body is read again as an error model, and its
                    // code is compared with the names of three MessageError members to set the
                    // matching expiry flags.
                    var apiResut = JsonConvert.DeserializeObject<ApiResultModel>(response.Content);
                    // 契約期限切れをチェック
                    if (apiResut.code == Enums.MessageError.E0137.ToString())
                    {
                        result.isContractExpired = true;
                    }

                    // ライセンス期限切れをチェック
                    if (apiResut.code == Enums.MessageError.E0011.ToString())
                    {
                        result.isLicenseExpired = true;
                    }

                    // WRKパスワード期限切れをチェック
                    if (apiResut.code == Enums.MessageError.E0021.ToString())
                    {
                        result.isWrkPasswordLimit = true;
                    }
                }
                return await Task.FromResult(result);
            }
            catch (Exception)
            {
                // Any exception returns null, so callers must tell null apart from a token_ret
                // carrying failure flags.
                return null;
            }
        }
        /// <summary>
        /// GetToken never writes these static flags; it reports the same conditions only through
        /// the token_ret it returns.
        /// </summary>
        public static bool IsContractExpired = false;

        public static bool IsLicenseExpired = false;

        public static bool IsNetworkError = false;

        public static bool IsWrkPasswordLimit = false;

        public static string Token;

        public static string UserId;

        public static string PassWord;

        /// <summary> 労働時間外登録か時のログインフラグ</summary>
        public static int IsWorkLogin;

        private static Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
