/*
 * Reads one version record by id: it gets a fresh bearer token first, then calls the m_versions
 * endpoint with RestSharp.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class VersionServices
    {
        /// <summary>
        /// Each call logs in again with the stored credentials. The response body is deserialized
        /// whatever the status code, and any exception is rethrown unchanged.
        /// </summary>
        public static async Task<m_versions> GetVersion(int id)
        {
            try
            {
                var LogInToken = await WebApi.GetToken(WebApi.UserId, WebApi.PassWord, ApiSetting.BaseAddress, false);
                Task.WaitAll();

                var client = new RestClient(ApiSetting.BaseAddress + "/api/v1/m_versions" + "/" + id);
                var request = new RestRequest(Method.GET);
                request.AddHeader("authorization", "Bearer " + LogInToken.access_token);
                request.AddHeader("cache-control", "no-cache");
                client.Execute(request);

                var response = client.Execute(request);
                return await Task.FromResult(JsonConvert.DeserializeObject<m_versions>(response.Content));
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
