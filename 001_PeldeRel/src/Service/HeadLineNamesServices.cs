/*
 * Wraps the headline-name master endpoint of the web API in three calls: fetch records, optionally
 * filtered by name_type and sorted by order; post a list of records as a JSON body built by string
 * concatenation; and delete records by id. Each call builds its URL from ApiSetting.BaseAddress
 * and creates its own ExcuteHttpClient. Each call returns the client's ApiResultModel as it comes
 * back. The only shared state is the static NLog logger, which brackets each call with start and
 * end entries and records any exception before rethrowing it.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 見出名称マスタのサービス
    /// </summary>
    public class HeadLineNamesServices : NotificationObject
    {
        //ロガー
        static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 見出名称の取得(全件)
        /// </summary>
        /// <param name="name_type"></param>
        public async Task<ApiResultModel> GetHeadLineNamesAllAsync(int name_type, int? limit = null)
        {
            // The declaring type's full name is used as the tag for this call's start and end log
            // entries.
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            // A new client is created for every call, so no connection or state carries over
            // between calls.
            var httpClient = new ExcuteHttpClient();
            try
            {
                //見出名称取得
                string url = ApiSetting.BaseAddress + "/api/v1/m_headline_names";

                // ※ 呼び出すAPIにより、パラメータが異なるので注意すること
                Dictionary<string, string> condition = new Dictionary<string, string>();

                //EnumDisplayNameConverterのインスタンス化(Enum値と表示名を変換する)
                EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(ConditionTypes));

                //0以下の場合は全件取得のため、検索項目に加えない
                if (name_type > 0)
                {
                    // The value is the display-name text of ConditionTypes.Equal followed by the
                    // number. For example, name_type 3 sends that text plus "3". string.Format is
                    // given no arguments here, so it only passes the converted text through.
                    condition.Add("name_type", 
                        string.Format(converter.ConvertToString(ConditionTypes.Equal)) + name_type.ToString());
                }

                //orderでソートして返す
                condition.Add("sort", "order");
                // The client's result is awaited first and then wrapped in an already-completed
                // task, so the caller gets the client's ApiResultModel unchanged. A null limit is
                // passed straight through.
                return await Task.FromResult(await httpClient.GetDataListAsync(url, condition, limit));
            }
            catch (Exception e)
            {
                // The stack trace and message are logged, then the exception propagates to the
                // caller; the finally block still writes the end entry.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 見出名称マスタの追加・修正
        /// </summary>
        /// <param name="param"></param>
        public async Task<ApiResultModel> PostHeadLineNames(List<m_headline_names> param)
        {
            // The start entry is written before the null check. Because that check runs outside
            // the try, a null list logs an error and throws ArgumentException with no end entry.
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            //nullなら終了
            if (param == null)
            {
                Logger.Error("見出名称マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {
                // The body header takes name_type from param[0] only, so every item is posted
                // under the first item's type. An empty list fails at that index inside the try,
                // where the exception is logged and rethrown.
                string url = ApiSetting.BaseAddress + "/api/v1/m_headline_names";

                //送信データ
                JArray jarray = new JArray();

                //送信タグ
                string tags = "{\"name_type\":" + param[0].name_type + ",\"data\":[";
                string strValue;

                // 最後尾タグ
                string lastTag;

                //初期化
                strValue = "";
                // lastTag collects the finished item objects joined by commas, and strValue holds
                // the fields of the item being built.
                lastTag = "";

                // 初期値
                string tmpValue;
                long tmpId;
                int tmpOrder;
                // Each field is written only when set, and a comma is added only if strValue
                // already holds a field. For example, an item with null id, name_code "A", empty
                // name_value and order 2 becomes {"name_code":"A","order":2}. With name_type 1 the
                // whole body is {"name_type":1,"data":[{"name_code":"A","order":2}]}.
                foreach (m_headline_names obj in param)
                {
                    // The id key is left out when id is null or not positive.
                    if (obj.id != null && obj.id > 0)
                    {
                        if (strValue != "")
                        {
                            strValue += ",";
                        }
                        tmpId = obj.id.Value;
                        strValue += "\"id\":" + tmpId;
                    }
                    if (!string.IsNullOrEmpty(obj.name_code))
                    {
                        if (strValue != "")
                        {
                            strValue = strValue + ",";
                        }
                        strValue = strValue + "\"name_code\":\"" + obj.name_code + "\"";
                    }

                    if (!string.IsNullOrEmpty(obj.name_value))
                    {
                        if (strValue != "")
                        {
                            strValue = strValue + ",";
                        }
                        strValue = strValue + "\"name_value\":\"" + obj.name_value + "\"";
                    }

                    // An order of 0 is sent; only negative values are left out.
                    if (obj.order > -1)
                    {
                        if (strValue != "")
                        {
                            strValue += ",";
                        }
                        tmpOrder = obj.order;
                        strValue += "\"order\":" + tmpOrder;
                    }
                    //queryParamを書式にして返す
                    if (lastTag != "")
                    {
                        lastTag += ",";
                    }
                    // An item with no fields set still adds an empty object {} to the data array.
                    lastTag += "{" + strValue + "}";

                    //初期化
                    strValue = "";
                }
                //タグ生成
                tags = tags + lastTag + "]}";

                //見出名称更新
                return await Task.FromResult(await httpClient.PostDataListAsync(url, tags));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                // Rethrows the caught exception as is after logging it.
                throw;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 見出名称マスタの削除
        /// </summary>
        /// <param name="idList"></param>
        public async Task<ApiResultModel> DeleteHeadLineNames(List<int> idList)
        {
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            // A null or empty list is rejected before the try, so no request is made and no end
            // entry is logged.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                // The id list becomes a JSON array of single-key objects with numeric values, so
                // [1, 5] is sent as [{"id":1},{"id":5}] to the client's delete call.
                string url = ApiSetting.BaseAddress + "/api/v1/m_headline_names";

                //IDリストに変換
                string jsonData = JsonConvert.SerializeObject(idList.Select(x => 
                        new
                        {
                            id    = x
                        }
                    ));

                //見出名称更新
                return await Task.FromResult(await httpClient.DeleteDataListAsync(url, jsonData));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }
    }
}
