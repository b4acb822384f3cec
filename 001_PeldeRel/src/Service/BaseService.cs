/*
 * Provides the base for the master-data services: API URL roots, a shared logger, helpers that
 * turn models into JSON request bodies, a dictionary merge and a generic search call. Both
 * JsonConvertRemoveItem overloads go through JsonConvertRetrunString. That method serializes a
 * model into a JObject, then strips an unset id, a fixed set of audit and UI fields, and any keys
 * the caller names. SearchRepostsAsync turns a ConditionBase into query parameters, a limit and a
 * sort order. It deserializes the response body into typed results and returns them with the total
 * count and the HTTP status.
 */
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PeldeRel.Helpers;
using System.Threading.Tasks;
using Livet;
using NLog;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;

namespace PeldeRel.Service
{
    using System.Net;
    using static PeldeRel.Models.Conditions.ConditionBase;

    /// <summary>
    ///マスタ系サービスの基底クラスです
    /// </summary>
    public class BaseService : NotificationObject
    {
        /// <summary>
        /// WebAPIのドメイン（末尾は /api）
        /// </summary>
        public static string API_DOMAIN => ApiSetting.BaseAddress;

        /// <summary>
        /// WebAPIのURL接頭辞（末尾は /api/v1/）
        /// </summary>
        public static string URL_PREFIX => API_DOMAIN + "/api/v1/";

        /// <summary>
        /// WebAPIのベースURL（末尾は /api/v1/）
        /// </summary>
        public static string BaseUrl => URL_PREFIX;

        /// <summary>
        /// ログ情報
        /// </summary>
        public static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Jsonに置き換える③特定Jsonを返す
        /// ListをJsonにしてString型を返す
        /// v1.6 add  2020/09/08 指定したオプション項目をjsonから外す機能を追加
        /// </summary>
        public string JsonConvertRemoveItem<T>(List<T> model, List<string> optionValue = null)
        {
            // The JSON array is built by hand, with a comma between element objects, so two models
            // give [{...},{...}] and an empty list gives [].
            StringBuilder jsonvalue = new StringBuilder();
            jsonvalue.Append(@"[");

            foreach (var item in model.Select((value, index) => new { value, index }))
            {
                // When no option list is given, it is replaced on the first element by a list
                // naming the keys "[" and "]", and that list is reused for each later element.
                if (optionValue == null)
                {
                    //オプション片付け例
                    optionValue = new List<string>();
                    optionValue.Add("[");
                    optionValue.Add("]");
                }

                var value = this.JsonConvertRetrunString<T>(item.value, optionValue);

                jsonvalue.Append(value);
                // No comma is appended after the element whose index is Count - 1, which is the
                // last one.
                if ((model.Count - 1) != item.index)
                {
                    jsonvalue.Append(@",");
                }
            }

            jsonvalue.Append(@"]");

            return jsonvalue.ToString();
        }
        /// <summary>
        /// Jsonに置き換え（特定の項目を省いた型にして返す）
        /// v.1.9 add  2020/10/12  モデルをList型だけじゃなく、T型でも対応できるようにオーバーロード
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <param name="optionValue"></param>
        /// <returns></returns>
        protected Dictionary<string, string> JsonConvertRemoveItem<T>(T model, List<string> optionValue = null)
        {
            // The stripped object text is read back as a dictionary of string keys and string
            // values.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(this.JsonConvertRetrunString(model, optionValue).ToString());
        }

        /// <summary>
        /// Jsonに置き換える②リストの抽出用
        /// </summary>
        private string JsonConvertRetrunString<T>(T model, List<string> optionValue = null)
        {
            // JObject.Parse needs the model to serialize to a JSON object; a model that serializes
            // to an array or to a plain value throws here.
            var baseJson = JObject.Parse(JsonConvert.SerializeObject(model));

            if (baseJson.GetValue("id") != null)
            {
                //最初登録はIDを削除
                if (string.IsNullOrEmpty(baseJson.GetValue("id").ToString()) || (string)baseJson.GetValue("id") == "0")
                {
                    // Example: an id of 0, or an id whose text is empty, is removed here, while id
                    // 15 stays in the JSON.
                    baseJson.Remove("id");
                }
            }

            //削除フィールド
            baseJson.Remove("m_contract_id");
            // JObject.Remove ignores absent keys, so a model without these fields passes through
            // unchanged.
            baseJson.Remove("created_user");
            baseJson.Remove("created_at");
            baseJson.Remove("updated_user");
            baseJson.Remove("update_at");
            baseJson.Remove("updated_at");
            baseJson.Remove("deleted_at");
            baseJson.Remove("IsChanged");
            baseJson.Remove("IsChecked");
            if (optionValue != null)
            {
                foreach (var option in optionValue)
                {
                    baseJson.Remove(option);
                }
            }

            return baseJson.ToString();
        }

        //ディクショナリー結合
        protected Dictionary<string, string> UnionDictinary(Dictionary<string, string> baseDic, Dictionary<string, string> addDic, Dictionary<string, string> changeKey = null)
        {
            // With a null base, the add dictionary itself is returned, and that is null when both
            // are null; otherwise baseDic is changed in place and returned.
            if (baseDic == null)
            {
                return addDic;
            }
            else if (addDic == null)
            {
                return baseDic;
            }

            foreach (var add in addDic)
            {
                // On a key clash the base value wins, and the added value is kept only when
                // changeKey maps that key to a new name. Example: base {a:1}, add {a:2,b:3} and
                // changeKey {a:a2} give {a:1,a2:2,b:3}; Add throws if a2 already exists.
                if (baseDic.ContainsKey(add.Key))
                {
                    if (changeKey != null && changeKey.ContainsKey(add.Key))
                    {
                        //既に存在する場合は、Dictionaryのキーを変換して追加
                        baseDic.Add(changeKey[add.Key], add.Value);
                    }
                }
                else
                {
                    //キーが存在しない
                    baseDic.Add(add.Key, add.Value);
                }
            }

            return baseDic;
        }
        /// <summary>
        /// 検索API実行
        /// </summary>
        public async Task<SearchApiResponse<T>> SearchRepostsAsync<T>(string url, ConditionBase condition)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} {url} start ");
            var excuteClient = new ExcuteHttpClient();
            try
            {
                var api = ApiSetting.BaseAddress + url;
                // url is a path appended to ApiSetting.BaseAddress, and the condition supplies the
                // query parameters, the limit and the sort order.
                var response = await excuteClient.GetDataListAsync(api, condition.ToDictionary(), condition.Limit, condition.SortOrder());

                // The response body must be a JSON array of T; the total count and the numeric
                // status code are copied from the client result.
                var results = JsonConvert.DeserializeObject<IEnumerable<T>>(response.ResponseBody);
                return new SearchApiResponse<T>()
                {
                    Results = results,
                    Total = response.TotalCount,
                    StatusCode = (HttpStatusCode)response.StatusCode,
                };
            }
            catch (System.Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                // A bare throw rethrows the caught exception with its stack trace intact.
                throw;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} {url} end ");
            }
        }
    }
}
