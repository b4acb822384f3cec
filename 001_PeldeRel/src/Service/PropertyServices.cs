/*
 * Calls the property master endpoint under ApiSetting.BaseAddress for filtered list search, lookup
 * by code or id, create-or-update, and single or bulk delete. It also offers a report search that
 * is handed to the base class. Filter and save data are collected in string dictionaries keyed by
 * API field name and passed to a new ExcuteHttpClient on each call, while delete ids are
 * serialized to a JSON array. The HTTP-calling methods log start and end around a try/finally, log
 * any exception and rethrow it, and return the helper's ApiResultModel as received.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using static PeldeRel.Enums.EnumDisplayName;

namespace PeldeRel.Service
{
    public class PropertyServices : BaseService
    {
        /// <summary>
        /// Re-evaluated on each access. It is used by the list search, the save and the deletes,
        /// while the lookups build their own URLs.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_properties";

        /// <summary>
        /// API: 物件マスタ取得 m_propertiesApi/api/api/v1/m_properties
        /// </summary>
        /// <param name="param"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPropertyAllAsync(m_propertiesCondition param,
            int? limit = null)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                #region Key
                string str_url = URL;

                // Starts with a sort on property_code. The filters below write literal condition
                // prefixes (ps:, like:, eq:) before the user's text; for example, an owner name of
                // "Tan" is sent as owner_name with the value like:Tan.
                var dicParam = new Dictionary<string, string>();

                //並べ替え:
                //property_code(物件コード)
                dicParam.Add("sort", "property_code");

                //物件コード
                if (!string.IsNullOrEmpty(param.property_code))
                {
                    // An empty property_code adds no key, so no code filter is applied.
                    dicParam.Add(nameof(param.property_code), $"ps:{param.property_code}");
                }

                //物件名
                if (!string.IsNullOrEmpty(param.property_name))
                {
                    dicParam.Add(nameof(param.property_name), $"like:{param.property_name}");
                }

                //オーナー名
                if (!string.IsNullOrEmpty(param.owner_name))
                {
                    dicParam.Add(nameof(param.owner_name), $"like:{param.owner_name}");
                }

                //都道府県：
                //m_prefecture_id
                if (param.m_prefecture_id != null && param.m_prefecture_id > 0)
                {
                    // The prefecture filter is added only when the id is set and above 0, so null
                    // or 0 means no prefecture filter. For example, 13 is sent as eq:13.
                    dicParam.Add(nameof(param.m_prefecture_id), $"eq:{param.m_prefecture_id}");
                }

                //住所検索用
                if (!string.IsNullOrEmpty(param.search_address))
                {
                    dicParam.Add(nameof(param.search_address), $"like:{param.search_address}");
                }

                if (!string.IsNullOrEmpty(param.sort))
                {
                    // Overrides the default sort through the indexer, because Add would throw on
                    // the existing sort key.
                    dicParam["sort"] = param.sort;
                }

                // limit is passed through unchanged, and null leaves the row count to the helper.
                result = await Task.FromResult(await helper.GetDataListAsync(str_url, dicParam, limit));
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一取得 物件マスタ
        /// </summary>
        /// <param name="property_code"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPropertiesByCodeAsync(string property_code)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {

                string str_url = ApiSetting.BaseAddress + "/api/v1/m_properties?";
                var dicParam = new Dictionary<string, string>();

                if (!string.IsNullOrEmpty(property_code))
                {
                    // An empty code adds no filter, so the request is sent without any condition.
                    // Otherwise the code is matched with the Equal prefix.
                    dicParam.Add(nameof(property_code), $"{ConditionTypes.Equal.GetName()}{property_code}");
                }

                result = await Task.FromResult(await helper.GetDataListAsync(str_url, dicParam));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一取得 物件マスタ
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPropertyByIdAsync(int id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // The id is appended to the path as is, including 0 or negative values, and no
                // query parameters are sent.
                string str_url = ApiSetting.BaseAddress + "/api/v1/m_properties/" + id.ToString();
                result = await Task.FromResult(await helper.GetDataListAsync(str_url, null));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 物件マスタ　追加と修正
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostProperties(m_properties param)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            // Checked before the try block, so a null model logs an error and throws
            // ArgumentException with no HTTP call and no end log entry.
            if (param == null)
            {
                Logger.Error("物件マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                string str_url = URL;
                // HasValue and the comparison mean only an id of 1 or more goes into the path. For
                // example, id 42 gives /api/v1/m_properties/42, while a null, zero or negative id
                // posts to the collection URL.
                if (param.id.HasValue && param.id > 0)
                {
                    str_url += "/";
                    str_url = $"{str_url}{param.id}";
                }

                // Every key is always present. Blank or whitespace-only optional text is sent as
                // null instead of the raw text, while property_code and property_name are passed
                // exactly as given.
                var dicParam = new Dictionary<string, string>();
                dicParam.Add("property_code", param.property_code);
                dicParam.Add("property_name", param.property_name);

                dicParam.Add("property_kana", !string.IsNullOrWhiteSpace(param.property_kana) ? param.property_kana : null);
                dicParam.Add("owner_name", !string.IsNullOrWhiteSpace(param.owner_name) ? param.owner_name : null);
                dicParam.Add("postal_code", !string.IsNullOrWhiteSpace(param.postal_code) ? param.postal_code : null);
                // String interpolation turns a null prefecture id into an empty string rather than
                // null.
                dicParam.Add("m_prefecture_id", $"{param.m_prefecture_id}");
                dicParam.Add("address_1", !string.IsNullOrWhiteSpace(param.address_1) ? param.address_1 : null);
                dicParam.Add("address_2", !string.IsNullOrWhiteSpace(param.address_2) ? param.address_2 : null);
                dicParam.Add("tell_number", !string.IsNullOrWhiteSpace(param.tell_number) ? param.tell_number : null);
                dicParam.Add("fax_number", !string.IsNullOrWhiteSpace(param.fax_number) ? param.fax_number : null);
                dicParam.Add("map_url", !string.IsNullOrWhiteSpace(param.map_url) ? param.map_url : null);
                dicParam.Add("remark", !string.IsNullOrWhiteSpace(param.remark) ? param.remark : null);

                result = await Task.FromResult(await helper.PostDataListAsync(str_url, dicParam));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一削除 物件マスタ
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeletePropertiesAsync(int id)
        {
            var idList = new List<int>();
            idList.Add(id);
            // Wraps the id in a one-element list, so single and bulk deletes share the same
            // validation and JSON body.
            return await DeletePropertiesListAsync(idList);
        }

        /// <summary>
        /// リスト削除 物件マスタ
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeletePropertiesListAsync(List<int> idList)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            // Runs before the try block. A null or empty list logs an error and throws before any
            // request is made.
            if (idList == null || idList.Count == 0)
            {
                Logger.Error("物件マスタ.削除対象ID未設定");
                throw new ArgumentException("削除処理: 引数不正！");
            }
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                string str_url = URL;
                var lstid = new List<Dictionary<string, string>>();
                foreach (var element in idList)
                {
                    // One object per id with a string value. For ids 5 and 9 the body becomes
                    // [{"id":"5"},{"id":"9"}], and repeated ids are kept.
                    Dictionary<string, string> p = new Dictionary<string, string>();
                    p.Add("id", element.ToString());
                    lstid.Add(p);
                }

                var strIds = Newtonsoft.Json.JsonConvert.SerializeObject(lstid);
                // The collection URL is used, and the ids are carried only in the serialized text.
                result = await Task.FromResult(await helper.DeleteDataListAsync(str_url, strIds));
            }
            catch (Exception ex)
            {
                Logger.Error($"" + $"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        public Task<SearchApiResponse<PropertyO2>> SearchPropertyO2Async(ConditionBase condition)
        {
            // Passes a relative report path and the condition straight to the base class search.
            // There is no logging or catch here, so any failure reaches the caller through the
            // returned task or the call itself.
            return base.SearchRepostsAsync<PropertyO2>("/api/v1/reports/O2", condition);
        }
    }
}
