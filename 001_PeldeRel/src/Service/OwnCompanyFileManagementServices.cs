/*
 * Reads, saves and deletes own-company file management records through one WebAPI path, which is
 * built from ApiSetting.BaseAddress at each call, so a changed base address takes effect on the
 * next request. Each method creates its own ExcuteHttpClient, logs start and end, logs and
 * rethrows any exception, and returns the client's ApiResultModel unchanged. Saving sends
 * multipart form data so a file can travel with the name value. Deleting sends a JSON array of id
 * objects.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 自社ファイル管理（m_own_company_file_management）のアクセスサービスクラスです
    /// </summary>
    public class OwnCompanyFileManagementServices
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_own_company_file_management";

        /// <summary>
        /// 取得（id が 0 のときは一覧）
        /// </summary>
        public async Task<ApiResultModel> GetOwnCompanyFileManagementAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                // An id of 0 or below, negative included, requests the bare path. Id 7 requests
                // m_own_company_file_management/7.
                var url = id > 0 ? URL + "/" + id : URL;
                return await httpClient.GetDataListAsync(url, null, 0);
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
        /// 登録・更新（Upload_file_path があればそのファイルも送ります）
        /// </summary>
        public async Task<ApiResultModel> PostOwnCompanyFileManagement(m_own_company_file_management param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                //マスタキーが存在する場合はURL後ろにキーを付与する
                var url = param.id > 0 ? URL + "/" + param.id : URL;

                var content = new MultipartFormDataContent();
                // A null name_value is sent as an empty string, so the name_value part is always
                // present in the form.
                content.Add(new StringContent(param.name_value ?? String.Empty), "name_value");
                if (!string.IsNullOrEmpty(param.Upload_file_path))
                {
                    var fileName = System.IO.Path.GetFileName(param.Upload_file_path);
                    // The whole file is read into memory before sending. A missing or unreadable
                    // path throws here and goes to the catch, which logs and rethrows. The part is
                    // named upload_file and carries the file's own name.
                    content.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(param.Upload_file_path)), "upload_file", fileName);
                }

                return await httpClient.PostDataListAsync(url, content);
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
        /// 削除
        /// </summary>
        public async Task<ApiResultModel> DeleteOwnCompanyFileManagement(List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var ids = new List<Dictionary<string, string>>();
                foreach (var id in idList)
                {
                    // For idList [3, 5] the body is [{"id":"3"},{"id":"5"}], with each id written
                    // as a string. An empty list sends [].
                    ids.Add(new Dictionary<string, string>() { { "id", id.ToString() } });
                }
                return await httpClient.DeleteDataListAsync(URL, JsonConvert.SerializeObject(ids));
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
    }
}
