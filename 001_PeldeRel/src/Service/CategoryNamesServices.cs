/*
 * Wraps the m_category_names resource of the web API in three async calls: a list fetch filtered
 * by name type and sorted by order, a bulk register whose JSON body is built by string
 * concatenation, and a bulk delete by id. Every call builds its own ExcuteHttpClient and logs
 * start and end through the inherited Logger. On an exception it logs the stack trace and message,
 * then rethrows, so the caller gets either the helper's ApiResultModel or the exception. The only
 * shared piece is the endpoint derived from ApiSetting.BaseAddress.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 集計区分名称マスターサービスクラスです。
    /// </summary>
    public class CategoryNamesServices : BaseService
    {
        // urlの定義
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_category_names";

        /// <summary>
        /// Returns the helper's result as is; limit goes to GetDataListAsync unchanged, so a null
        /// limit leaves any row cap to that helper.
        /// </summary>
        public async Task<ApiResultModel> GetCategoryNamesAllAsync(int name_type = 0, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            // 戻り値
            var result = new ApiResultModel();

            try
            {
                // Written out with a trailing question mark rather than taken from URL; the query
                // pairs are passed separately in snd.
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_category_names?";

                var snd = new Dictionary<string, string>();
                // Turns ConditionTypes members into their display names, which prefix each filter
                // value as its comparison operator.
                var converter = new Enums.EnumDisplayNameConverter(typeof(ConditionTypes));

                // 0, the default, fetches every name type; any other value, negative ones
                // included, becomes a filter.
                if (name_type != 0)
                {
                    // For name_type 3 the value is the display name of Equal followed by "3".
                    snd.Add("name_type", $"{converter.ConvertToString(ConditionTypes.Equal)}" + name_type.ToString());
                }

                // 並び順の指定
                snd.Add("sort", "order");

                var response = await Task.FromResult(await httpClient.GetDataListAsync(apiurl, snd, limit));

                return response;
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
        /// Sends all rows in one POST, and the top-level name_type comes from the first element
        /// only. An empty list passes the null check but fails at param[0] inside the try, where it
        /// is logged and rethrown.
        /// </summary>
        public async Task<ApiResultModel> PostCategoryNames(List<m_category_names> param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // 引数なしは異常
            if (param == null)
            {
                Logger.Error("集計区分名称マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {
                // url
                var url = URL;

                // 送信データ
                JArray snd = new JArray();
                // Result for two rows:
                // {"name_type":2,"data":[{"id":5,"name_code":"A","name_value":"x","order":0},{"name_code":"B","order":1}]}.
                string json = "{\"name_type\":" + param[0].name_type.ToString() + ",\"data\":[";
                // wkstr collects the fields of the current row and strj the finished row objects
                // joined by commas.
                string wkstr = "";
                string strj = "";

                foreach (var item in param)
                {
                    // id:あり
                    if (item.id > 0)
                    {
                        // A comma goes in only after an earlier field, so skipped fields leave no
                        // empty slots.
                        if (wkstr != "")
                        {
                            wkstr += ",";
                        }
                        wkstr += "\"id\":" + item.id.ToString();
                    }

                    if (!string.IsNullOrEmpty(item.name_code))
                    {
                        if (wkstr != "")
                        {
                            wkstr += ",";
                        }
                        wkstr += "\"name_code\":\"" + item.name_code + "\"";
                    }

                    if (!string.IsNullOrEmpty(item.name_value))
                    {
                        if (wkstr != "")
                        {
                            wkstr += ",";
                        }
                        wkstr += "\"name_value\":\"" + item.name_value + "\"";
                    }

                    // Orders of -1 or below are omitted, while 0 is sent.
                    if (item.order > -1)
                    {
                        if (wkstr != "")
                        {
                            wkstr += ",";
                        }
                        wkstr += "\"order\":" + item.order.ToString();
                    }

                    if (strj != "")
                    {
                        strj += ",";
                    }
                    // A row with no qualifying field still adds an empty object {}.
                    strj += "{" + wkstr + "}";
                    wkstr = "";
                }

                json = json + strj + "]}";

                var response = await Task.FromResult(await httpClient.PostDataListAsync(url, json));

                return response;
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

        public async Task<ApiResultModel> DeleteCategoryNames(List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // Null or empty input is rejected before any client is created or request sent.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            var httpClient = new ExcuteHttpClient();

            var result = new ApiResultModel();

            try
            {
                var apiurl = URL;

                // idList [3, 7] becomes [{"id":3},{"id":7}].
                string json = JsonConvert.SerializeObject(idList.Select(x => new { id = x }));

                var response = await Task.FromResult(await httpClient.DeleteDataListAsync(apiurl, json));

                return response;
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
