/*
 * Sends GET, POST and DELETE requests to the web API through the shared WebApi.client with a
 * bearer token from WebApi.Token, and turns each response into an ApiResultModel through
 * StoreApiResult. The dictionary overloads serialize to JSON and hand off to the string overloads.
 * On a 401, GET and POST fetch a new token with the stored user id and password and send again,
 * each with its own limit, while DELETE sends once. The token and the client's default
 * Authorization header are static shared state, so setting them here affects every other caller of
 * that client.
 */
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using System.Net.Http;
using System.Diagnostics;
using System.Security.Policy;
using System.Windows.Forms;
using PeldeRel.Enums;
using Newtonsoft.Json;

/// <summary>
/// httpクライアント操作
/// </summary>
namespace PeldeRel.Helpers
{
    public class ExcuteHttpClient : Livet.NotificationObject
    {
        /// <summary>ログ</summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #region Http

        /// <summary>
        /// データ一覧取得
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="parameters">検索条件</param>
        /// <param name="limit">取得件数</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDataListAsync(string endpoint, Dictionary<string, string> parameters = null, int? limit = null, string sort="")
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A caller's dictionary is not copied: limit and sort are added into that same
            // instance, so the caller sees those keys afterwards; only a null argument gets a new
            // dictionary.
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }

            HttpResponseMessage response = null;
            try
            {
                var client = WebApi.client;
                // The header goes on the shared client's defaults, not on this request, so it
                // stays for later calls.
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);

                // An existing limit key always wins. With no limit argument the
                // CommonUtility.GetSearchCountLimit() value is added; with limit 20 the key is
                // "20"; with 0 or a negative number no limit key is added.
                if (!limit.HasValue)
                {
                    if (!parameters.ContainsKey("limit"))
                    {
                        parameters.Add("limit", CommonUtility.GetSearchCountLimit().ToString());
                    }
                }
                else
                {
                    if (limit > 0 && !parameters.ContainsKey("limit"))
                    {
                        parameters.Add("limit", limit.ToString());
                    }
                }

                // An explicit sort entry already in parameters takes precedence over the sort
                // argument.
                if (sort != "")
                {
                    if (parameters == null)
                    {
                        parameters = new Dictionary<string, string>();
                        parameters.Add("sort", sort);
                    }
                    else
                    {
                        if (!parameters.ContainsKey("sort"))
                        {
                            parameters.Add("sort", sort);
                        }
                    }
                }

                // Prepares the endpoint so the encoded pairs can be appended directly: "items"
                // becomes "items?", "items?a=1" becomes "items?a=1&" when there are parameters,
                // and an endpoint ending in "?" or "&" is left alone.
                if (endpoint.LastIndexOf("?") < 0)
                {
                    endpoint += "?";
                }
                else if (parameters.Count > 0 && !endpoint.EndsWith("?") && !endpoint.EndsWith("&"))
                {
                    endpoint += "&";
                }
                Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [endpoint] " + endpoint);
                Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [parameters] " + JsonConvert.SerializeObject(parameters));

                // リトライ回数
                int MAX_RETRY_COUNT = 3;

                // Up to three attempts. A 2xx response ends the loop; any other response, 404 or
                // 500 included, is sent again until attempts run out, and the last response is the
                // one stored.
                for (int retryCount = 1; retryCount <= MAX_RETRY_COUNT; retryCount++)
                {

                    try
                    {
                        if (parameters != null && parameters.Count>0)
                        {
                            // FormUrlEncodedContent percent-encodes and joins the pairs, so
                            // limit=100 and sort=id are appended as "limit=100&sort=id".
                            response = await client.GetAsync(endpoint + await new FormUrlEncodedContent(parameters).ReadAsStringAsync());
                        }
                        else
                        {
                            response = await client.GetAsync(endpoint);
                        }              
                    }
                    catch (HttpRequestException httpex)
                    {
                        Logger.Error(httpex.StackTrace + ":" + httpex.Message);
                        // A network failure on the first or second attempt is only logged and the
                        // loop tries again; on the third, the exception leaves through the outer
                        // catch.
                        if (retryCount == MAX_RETRY_COUNT)
                        {
                            Logger.Error("上限までリトライエラー：" + httpex.StackTrace + "：" + httpex.Message);
                            throw httpex;
                        };
                    }

                    // A 401 gets a new token, fetched by blocking on the task's Result, before the
                    // next attempt; if the third attempt returns 401, that response is stored. A
                    // null task or result leaves WebApi.Token null.
                    if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + "：認証トークンが無効です。トークン再設定");
                        WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);
                    }

                    if(response != null && response.IsSuccessStatusCode)
                    {
                        break;
                    }
                };

                return await Task.FromResult(await StoreApiResult(response)) ;
            }
            catch (Exception ex)
            {
                // Every exception, the rethrown network error included, is logged and passed on;
                // the finally block still logs the end.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// データ登録
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="parameters">登録データ</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostDataListAsync(string endpoint, Dictionary<string, string> parameters)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("URL未設定！");
            }

            if (parameters == null || parameters.Count == 0)
            {
                throw new ArgumentException("登録対象データなし！");
            }

            // The dictionary becomes a flat JSON object such as {"name":"abc"}, posted by the
            // string overload.
            var json = JsonConvert.SerializeObject(parameters);
            return await PostDataListAsync(endpoint, json);

        }

        /// <summary>
        /// データ登録
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="json">JSON形式データ</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostDataListAsync(string endpoint, string json)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("URL未設定！");
            }

            if (string.IsNullOrEmpty(json))
            {
                throw new ArgumentException("登録対象データなし！");
            }

            try
            {
                var client = WebApi.client;

                // A token is fetched up front only when none is cached; an expired one shows up as
                // a 401 below.
                if (string.IsNullOrEmpty(WebApi.Token))
                {
                    WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                }

                int retryCount = 0;
                HttpResponseMessage response;

                // Each pass sets the header again and builds a new StringContent, so a resend uses
                // the latest token and a fresh content object.
                while (true)
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);

                    var content = new StringContent(json, Encoding.UTF8, @"application/json");
                    response = await client.PostAsync(endpoint, content);

                    // Only 401 leads to a resend; any other status, success or failure, ends the
                    // loop and is stored as is.
                    if (response.StatusCode != HttpStatusCode.Unauthorized)
                    {
                        break;
                    }

                    // At most four POSTs are sent: the first plus three resends, each after a
                    // token refresh. On the fourth 401 the counter reaches 4, E0111 is logged, and
                    // that 401 response is stored.
                    retryCount++;
                    if (retryCount > 3)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "：" + ShowMessage.GetErrorMessage(MessageError.E0111));
                        break;
                    }

                    Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + "：認証トークンが無効です。トークン再設定");
                    WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                };

                var ret = await Task.FromResult(await StoreApiResult(response));
                return ret;
            }
            catch (HttpRequestException networkex)
            {
                // A network failure raises the shared WebApi.IsNetworkError flag; this method only
                // sets it to true.
                WebApi.IsNetworkError = true;
                Logger.Error(networkex.StackTrace + ":" + networkex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// ファイルアップロード
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="parameters">アップロードデータ</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostDataListAsync(string endpoint, MultipartFormDataContent parameters)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("URL未設定！");
            }

            if (parameters == null)
            {
                throw new ArgumentException("登録対象データなし！");
            }

            try
            {
                var client = WebApi.client;

                if (string.IsNullOrEmpty(WebApi.Token))
                {
                    WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                }

                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);

                HttpResponseMessage response;
                // The body is kept before sending, because the content is disposed after the send.
                var body = await parameters.ReadAsByteArrayAsync();
                // The content type, including the multipart boundary, is kept so the resend can
                // carry the same header as the buffered bytes.
                var contentType = parameters.Headers.ContentType;
                response = await client.PostAsync(endpoint, parameters);

                // Unlike the JSON POST, a 401 here leads to just one resend; a second 401 is
                // stored as the result.
                if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + "：認証トークンが無効です。トークン再設定");
                    WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);

                    // The resend posts the raw multipart bytes captured above, so the boundary and
                    // part headers inside the body match the copied Content-Type.
                    var retryContent = new ByteArrayContent(body);
                    retryContent.Headers.ContentType = contentType;
                    response = await client.PostAsync(endpoint, retryContent);
                }
                return await Task.FromResult(await StoreApiResult(response));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// データ削除
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="parameters">削除条件</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteDataListAsync(string endpoint, Dictionary<string, string> parameters)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("URL未設定！");
            }

            if (parameters == null || parameters.Count == 0)
            {
                throw new ArgumentException("登録対象データなし！");
            }

            var json = JsonConvert.SerializeObject(parameters);
            return await DeleteDataListAsync(endpoint, json);

        }

        /// <summary>
        /// データ削除
        /// </summary>
        /// <param name="endpoint">URI</param>
        /// <param name="json">JSON形式データ</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteDataListAsync(string endpoint, string json)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var client = WebApi.client;

                // A token is fetched only if none is cached; no resend follows, so a rejected
                // token comes back as StatusCode 401 in the result.
                if (string.IsNullOrEmpty(WebApi.Token))
                {
                    WebApi.Token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, PeldeRel.Service.ApiSetting.BaseAddress, false)?.Result?.access_token;
                }

                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", WebApi.Token);

                // HttpRequestMessage is used because HttpClient.DeleteAsync takes no content, and
                // this DELETE carries its conditions as a JSON body.
                var request = new HttpRequestMessage(HttpMethod.Delete, endpoint);
                request.Content = new StringContent(json, Encoding.UTF8,@"application/json");
                var response = await client.SendAsync(request);

                return await Task.FromResult(await StoreApiResult(response));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// レスポンス結果を格納
        /// </summary>
        /// <param name="response">レスポンス</param>
        /// <returns></returns>
        private async Task<ApiResultModel> StoreApiResult(HttpResponseMessage response)
        {
            // Fills the ApiResultModel in stages: status code, headers, the x-total count, then
            // either the error fields or the raw ResponseBody. Later stages can overwrite error
            // fields set by earlier ones.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var retModel = new ApiResultModel();
                Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [StatusCode] (" + (int)response.StatusCode + ") " + response.StatusCode);
                retModel.StatusCode = (int)response.StatusCode;
                // 401 and 404 are only logged; 500 and above set E0070 as code and message, which
                // the body checks below may still replace.
                if (!response.IsSuccessStatusCode)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [StatusCode] " + retModel.StatusCode + " [ErrorMessage] 認証トークンが無効です。");
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [StatusCode] " + retModel.StatusCode + " [ErrorMessage] " + retModel.ErrorMessage);
                    }
                    else if ((int)response.StatusCode >= 500)
                    {
                        Logger.Fatal(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [StatusCode] " + retModel.StatusCode + " [ErrorMessage] " + retModel.ErrorMessage);
                        retModel.ErrorMessage = ShowMessage.GetErrorMessage(MessageError.E0070);
                        retModel.ErrorCode = "E0070";
                    }
                }

                var headers = response.Headers;
                retModel.ResponseHeaders = headers;

                // Each x-total value is parsed in turn, so the last one wins; "x-total: 42" gives
                // TotalCount 42 and an empty value gives 0. A non-numeric value makes int.Parse
                // throw, which the outer catch logs and rethrows.
                if (headers.Contains("x-total"))
                {
                    foreach (var value in headers.GetValues("x-total"))
                    {
                        retModel.TotalCount = int.Parse(string.IsNullOrEmpty(value) ? "0" : value);
                    }
                }

                string responseBody = await response.Content.ReadAsStringAsync();

                if (responseBody.Length >= 500)
                {
                    Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [responseBody] " + responseBody.Substring(0,500));
                }
                else
                {
                    Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [responseBody] " + responseBody);
                }

                // An HTML body, at any status, becomes an error built from the status line: a 502
                // with reason "Bad Gateway" gives ErrorCode "502" and ErrorMessage "502：Bad
                // Gateway", and ResponseBody stays unset.
                if (responseBody.Contains("<!DOCTYPE html>"))
                {
                    retModel.ErrorCode = retModel.StatusCode.ToString();
                    retModel.ErrorMessage = retModel.ErrorCode + "：" + response.ReasonPhrase;
                    Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + " [StatusCode] (" + retModel.StatusCode + ") " + response.ReasonPhrase);
                }
                else
                {
                    // A body holding both a "code" and a "message" key is read as an
                    // ErrorResultModel whatever the status, and ResponseBody is then left unset,
                    // so callers get only the error fields.
                    if (responseBody.Contains("\"code\"") && responseBody.Contains("\"message\""))
                    {
                        try
                        {
                            var errModel = JsonConvert.DeserializeObject<ErrorResultModel>(responseBody);
                            if (errModel != null)
                            {
                                retModel.ErrorCode = errModel.code;
                                retModel.ErrorMessage = errModel.message;
                                // Messages containing "ErrorException" or "SQLSTATE" are logged
                                // and then emptied, so the caller keeps the code but no text. A
                                // null message throws here and ends in the catch below.
                                if (retModel.ErrorMessage.Contains("ErrorException") || retModel.ErrorMessage.Contains("SQLSTATE"))
                                {
                                    Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + " code:" + retModel.ErrorCode + " message:" + retModel.ErrorMessage );
                                    retModel.ErrorMessage = string.Empty;
                                }
                            }                                
                        }
                        catch (Exception ex)
                        {
                            // A body that fails to deserialize is reported as E0070, the code
                            // being the enum member's name.
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                            retModel.ErrorCode = MessageError.E0070.ToString();
                            retModel.ErrorMessage = ShowMessage.GetErrorMessage(MessageError.E0070);
                        }
                        finally
                        {
                            Logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " code:" + retModel.ErrorCode + " message:" + retModel.ErrorMessage );
                        }
                    }
                    else
                    {
                        // ResponseBody is filled only when the body is neither HTML nor error
                        // JSON.
                        retModel.ResponseBody = responseBody;
                    }
                }

                return retModel;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message + " Inner: " + ex.InnerException?.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        #endregion

    }

}
