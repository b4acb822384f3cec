/*
 * Sends requests to the m_system_names REST endpoint through ExcuteHttpClient and returns its
 * ApiResultModel: a read by id, a filtered and sorted list, a batch post and a batch delete. Each
 * method logs start and end, logs any exception with its stack trace, and then rethrows it. The
 * URL is rebuilt from ApiSetting.BaseAddress on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace PeldeRel.Service
{
    public class SystemNamesServices : BaseService
    {
        /// <summary>API URL</summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_system_names";

        #region <<GET>>

        /// <summary>
        /// システム関連名称IDを元に取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns>ApiResultModel</returns>
        public async Task<ApiResultModel> GetSystemNamesByIdAsync(int id)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Zero is accepted; only negative ids are rejected, before any request is made.
            if (id < 0)
            {
                throw new ArgumentException("引数未設定！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                // The id becomes a path segment, for example id 5 gives BaseAddress +
                // "/api/v1/m_system_names/5".
                var url = URL + "/" + id;

                // Task.FromResult wraps a result that is already complete, so the outer await just
                // hands back the client's result.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 取得：システム関連名称.一覧
        /// </summary>
        /// <param name="name_type">名称コード</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSystemNamesAllAsync(int name_type = 0, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                string url = URL;

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(ConditionTypes));

                // A name_type of 0 or less sends no filter, so every type is listed.
                if (name_type > 0)
                {
                    // The filter value is the Equal condition's display text followed by the
                    // number, e.g. that text + "3" for name_type 3.
                    parameters.Add("name_type", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + name_type.ToString());
                }

                // The sort key is always sent, with or without a filter, so results come back
                // ordered by the order field.
                parameters.Add("sort", "order");

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters, limit));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion <<GET>>

        #region <<POST>>

        /// <summary>
        /// システム関連名称マスタ
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSystemNames(List<m_system_names> param)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only null is rejected here; an empty list fails at param[0] below, and that error
            // goes through the catch block.
            if (param == null)
            {
                Logger.Error("システム関連名称マスタ未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                string url = URL;

                var jArray = new Newtonsoft.Json.Linq.JArray();

                // The name_type of the first element is sent once for the whole batch, so every
                // element is posted under that type.
                string Los_List = "{\"name_type\":" + param[0].name_type.ToString() + ",\"data\":[";
                string Temp_Los = "";
                string Total_Payment = "";

                foreach (var m in param)
                {
                    #region

                    // id is written only when positive, so elements with id 0 are sent without an
                    // id.
                    if (m.id > 0)
                    {
                        if (Temp_Los != "")
                        {
                            Temp_Los = Temp_Los + ",";
                        }

                        Temp_Los = Temp_Los + "\"id\":" + m.id.ToString();
                    }

                    // name_value is left out when it is null or empty.
                    if (!string.IsNullOrEmpty(m.name_value))
                    {
                        if (Temp_Los != "")
                        {
                            Temp_Los = Temp_Los + ",";
                        }

                        Temp_Los = Temp_Los + "\"name_value\":\"" + m.name_value + "\"";
                    }

                    // order is sent for 0 and above; -1 or lower leaves it out.
                    if (m.order > -1)
                    {
                        if (Temp_Los != "")
                        {
                            Temp_Los = Temp_Los + ",";
                        }

                        Temp_Los = Temp_Los + "\"order\":" + m.order.ToString();
                    }

                    if (Total_Payment != "")
                    {
                        Total_Payment += ",";
                    }

                    // Each element is wrapped in braces and elements are comma-separated. For {id
                    // 3, name_value "A", order 1} and {id 0, name_value "B", order -1} the data
                    // part becomes [{"id":3,"name_value":"A","order":1},{"name_value":"B"}]; an
                    // element with no fields set becomes {}.
                    Total_Payment = Total_Payment + "{" + Temp_Los + "}";

                    // Cleared so the next element's fields start without a leading comma.
                    Temp_Los = "";
                    #endregion
                }

                Los_List = Los_List + Total_Payment + "]}";

                // The hand-built JSON text is posted as the request body.
                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(url, Los_List));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                // A bare throw keeps the original stack trace.
                throw;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        #endregion <<POST>>

        #region <<DELETE>>
        /// <summary>
        /// システム関連名称マスタ
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteSystemNames(List<int> idList)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Null and empty lists are both rejected, so no DELETE is sent without ids.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = URL;

                // Each id becomes an object with one id property, so [4, 7] is sent as the body
                // [{"id":4},{"id":7}].
                var models = from x in idList select new { id = x };
                string body = JsonConvert.SerializeObject(models);

                return await Task.FromResult(await excuteHttpClient.DeleteDataListAsync(url, body));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion <<DELETE>>
    }
}
