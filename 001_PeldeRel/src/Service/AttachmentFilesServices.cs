/*
 * Builds requests for the t_attachment_files endpoint under API_DOMAIN and sends them through
 * ExcuteHttpClient. It supports a filtered, sorted list fetch, a bulk registration and a bulk
 * deletion. Each method turns its model objects into string-keyed dictionaries: query parameters
 * for the fetch, and JSON-serialized lists of dictionaries for post and delete. Each method also
 * logs its start and end through the inherited Logger, and logs and rethrows any exception. The
 * methods share no state beyond the URL property, and each creates its own client.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using PeldeRel.Models;
using PeldeRel.Helpers;

namespace PeldeRel.Service
{
    /// <summary>
    /// Services-添付ファイルクラス
    /// </summary>
    public class AttachmentFilesServices : BaseService
    {
        /// <summary>
        /// Evaluated on every read from the API_DOMAIN inherited from BaseService, so all three
        /// methods target the same path.
        /// </summary>
        static string URL => API_DOMAIN + @"/api/v1/t_attachment_files";
        /// <summary>
        /// Returns the client's result for a GET carrying a sort key and optional filters; limit is
        /// passed through unchanged.
        /// </summary>
        public async Task<ApiResultModel> GetAttachmentFilesAllAsync( AttachmentFiles param, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient http = new ExcuteHttpClient();

            ApiResultModel r = new ApiResultModel();

            try
            {
                //URLの生成
                string url = URL;

                Dictionary<string, string> dic = new Dictionary<string, string>();

                // The default sort is added first so that the later override can use indexer
                // assignment; a second Add on the same key would throw.
                dic.Add("sort", "attachment_file_name");

                //イベントID
                if (param.t_event_id.HasValue)
                {
                    // Event ID is an exact match sent as eq:{id}, e.g. id 12 becomes eq:12; a null
                    // id adds no key.
                    dic.Add("t_event_id", string.Format("eq:{0}", param.t_event_id));
                }

                //添付ファイル名
                if (!string.IsNullOrEmpty(param.attachment_file_name))
                {
                    // Name, path and URL filters are sent as like: followed by the raw text; null
                    // or empty strings add no filter.
                    dic.Add("attachment_file_name", "like:" + param.attachment_file_name);
                }

                //添付ファイルパス
                if (!string.IsNullOrEmpty(param.attachment_file_path))
                {
                    dic.Add("attachment_file_path", "like:" + param.attachment_file_path);
                }
                //添付ファイルURL
                if (!string.IsNullOrEmpty(param.attachment_file_url))
                {
                    dic.Add("attachment_file_url", "like:" + param.attachment_file_url);
                }

                //sort
                if (!string.IsNullOrEmpty(param.sort))
                {
                    // Replaces the default sort, e.g. "id" sends sort=id instead of
                    // attachment_file_name.
                    dic["sort"] = param.sort;
                }

                return await Task.FromResult(await http.GetDataListAsync(url, dic,limit));
            }
            catch (Exception ex)
            {
                //エラー出力
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // The caller still receives the exception after it has been logged.
                throw ex;
            }
            finally
            {
                // Runs on success and failure alike, so every start log has a matching end log.
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 添付ファイル情報の登録処理実行
        /// </summary>
        /// <param name="attachmentFiles"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostProperties(List<t_attachment_files> attachmentFiles)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A null list is rejected before any client is created; an empty list is not, and
            // posts an empty JSON array.
            if (attachmentFiles == null)
            {
                Logger.Error("添付ファイル未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();

            try
            {
                //URLの生成
                string url = URL;
                // One dictionary per file; Json.NET serializes the list into an array of objects,
                // e.g. [{"t_event_id":"5","attachment_file_name":"a.pdf",...}].
                List<Dictionary<string, string>> property = new List<Dictionary<string, string>>();

                foreach (var _props in attachmentFiles)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // All values are sent as strings; t_event_id goes through ToString, and name
                    // and path are added even when null.
                    dic.Add("t_event_id", _props.t_event_id.ToString());
                    dic.Add("attachment_file_name", _props.attachment_file_name);
                    dic.Add("attachment_file_path", _props.attachment_file_path);
                    // attachment_file_url is left out of the object when null, rather than sent as
                    // null.
                    if (_props.attachment_file_url != null)
                    {
                        dic.Add("attachment_file_url", _props.attachment_file_url);
                    }
                    
                    property.Add(dic);
                }

                return await Task.FromResult(await http.PostDataListAsync(url, JsonConvert.SerializeObject(property)));
            }
            catch (Exception ex)
            {
                //エラー出力
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 添付ファイル情報の削除処理実行
        /// </summary>
        /// <param name="attachmentFiles"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeletePropertiesListAsync(List<AttachmentFiles> attachmentFiles)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Unlike registration, deletion rejects an empty list as well as a null one.
            if (attachmentFiles == null || attachmentFiles.Count == 0)
            {
                Logger.Error("添付ファイル.削除対象ID未設定");
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();

            try
            {
                string url = URL;

                // パラメータセット
                List<Dictionary<string, int>> property = new List<Dictionary<string, int>>();

                foreach (var item in attachmentFiles)
                {
                    // Items without an id are skipped, so a non-empty list of id-less items still
                    // sends an empty array.
                    if (item.id.HasValue)
                    {
                        // Each id becomes its own object, e.g. ids 3 and 7 give
                        // [{"id":3},{"id":7}].
                        property.Add(new Dictionary<string, int>() { { "id", item.id.Value } });
                    }
                }

                string postData = JsonConvert.SerializeObject(property);

                // The serialized array is sent as the payload of the client's delete call, and its
                // result is returned.
                return await Task.FromResult(await http.DeleteDataListAsync(url, postData));
            }
            catch (Exception ex)
            {
                //エラー出力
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
