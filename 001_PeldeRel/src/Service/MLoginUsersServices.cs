/*
 * Loads one login-user record with RestSharp instead of ExcuteHttpClient. It asks WebApi for a
 * token with the stored user id and password, sends a GET carrying that bearer token and a
 * no-cache header, and deserializes the response body into m_login_users.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.Service
{
    /// <summary>
    /// m_login_users Login user　ログインユーザーテーブル
    /// </summary>
    public class MLoginUsersServices
    {
        private static string URLRoot => ApiSetting.BaseAddress;

        /// <summary>
        /// ログインユーザー 取得
        /// </summary>
        /// <param name="id">社員ID</param>
        /// <returns></returns>
        public static async Task<m_login_users> GetMLoginUsers(int id)
        {
            try
            {
                // A token is requested on every call; nothing is cached in this class.
                var tokenObj = await WebApi.GetToken(WebApi.UserId, WebApi.PassWord, URLRoot, false);
                Task.WaitAll();

                RestClient getClient = new RestClient(URLRoot + @"/api/v1/m_login_users" + @"/" + id);
                RestRequest getRequest = new RestRequest(Method.GET);
                // The token goes in the authorization header after "Bearer ".
                getRequest.AddHeader("authorization", "Bearer " + tokenObj.access_token);
                getRequest.AddHeader("cache-control", "no-cache");

                getClient.Execute(getRequest);

                return await Task.FromResult(JsonConvert.DeserializeObject<m_login_users>(getClient.Execute(getRequest).Content));
            }
            catch (Exception)
            {
                // Rethrows as it is; this class does no logging.
                throw;
            }
        }
    }
}
