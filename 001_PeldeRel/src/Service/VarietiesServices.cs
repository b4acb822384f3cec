/*
 * Calls the m_varieties REST endpoint through ExcuteHttpClient: a filtered list, lookups by code
 * and by id, a batch delete and a batch post. Each method logs start and end, logs any exception
 * and rethrows it. Before posting, it rewrites each item's variety type display text into a
 * numeric variety_type, using a lookup dictionary the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace PeldeRel.Service
{
    public class VarietiesServices : BaseService
    {
        /// <summary>API URL</summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_varieties";

        #region <<GET>>

        /// <summary>
        /// 品種マスタ一覧
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetVarietiesListAsync(m_varietiesCondition condition = null, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = URL;

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // variety_code is the default sort. It is added first so a condition's own sort
                // can replace it through the indexer; a second Add of the same key would throw.
                parameters.Add("sort", "variety_code");

                // 条件がある場合
                if (condition != null)
                {
                    // Numeric filters are sent only for positive values, so 0 means no filter on
                    // that field.
                    if (condition.id > 0)
                    {
                        parameters.Add("id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.id);
                    }

                    if (condition.variety_type > 0)
                    {
                        parameters.Add("variety_type", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.variety_type);
                    }

                    if (!string.IsNullOrEmpty(condition.variety_name))
                    {
                        // The name uses the Like condition prefix, not Equal, so it matches
                        // partial names.
                        parameters.Add("variety_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.variety_name);
                    }

                    if( !string.IsNullOrEmpty( condition.sort))
                    {
                        parameters[ "sort"] = condition.sort;
                    }
                }

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters, limit ));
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
        /// 品種のコード番号から、内容をだす
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetVarietiesByCodeAsync(string code)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = URL + "?";

                Dictionary<string, string> parameters = new Dictionary<string, string>();

                if (string.IsNullOrEmpty(code))
                {
                    // This check sits inside the try block, so the exception is logged by the
                    // catch below before it is rethrown.
                    throw new ArgumentNullException("引数が無効です。");
                }

                // Exact match on the code, using the Equal condition prefix.
                parameters.Add("variety_code", EnumDisplayName.GetName(ConditionTypes.Equal) + code);

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters));

            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;

            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 品種マスタ.詳細
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetVarietiesDetailAsync(int id)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                // No check is made on the id; it becomes the last path segment as it is.
                string url = URL + "/" + id;

                Dictionary<string, string> parameters = new Dictionary<string, string>();

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters));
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

        #region <<DELETE>>
        /// <summary>
        /// 品種マスタ.削除
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteVarietiesList(List<int> idList)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Null and empty lists are both rejected before any request.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = URL;

                // Each id becomes an object with one id property, so [1, 5] is sent as
                // [{"id":1},{"id":5}].
                var models = from x in idList select new { id = x };

                Dictionary<string, string> parameters = new Dictionary<string, string>();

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

        #region <<POST>>

        /// <summary>
        /// 品種マスタ
        /// </summary>
        /// <param name="param">POST引数</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostVarietiesAsync(List<m_varieties> param, object VarietyTypeDetailList, List<string> DeleteOptionValue)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                Logger.Error("引数：品種マスタの登録項目未設定");
                throw new System.ArgumentException("引数が未設定です！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                string url = URL;
                string Los_List = "";

                #region 項目確認と登録データ作成
                // The items are changed in place, so the caller's list also holds the rewritten
                // names and variety_type values after the call.
                if (param.Count > 0)
                {

                    foreach (var item in param)
                    {
                        if (item.variety_type_name != null)
                        {

                            // Drops everything up to and including the first space, then trims ']'
                            // from both ends. For example "[01 Rice]" becomes "Rice]" and then
                            // "Rice"; text with no space loses nothing at this step, because
                            // IndexOf returns -1.
                            item.variety_type_name = item.variety_type_name.Remove(0, item.variety_type_name.IndexOf(" ") + 1);
                            item.variety_type_name = item.variety_type_name.Trim(']');
                            if (!string.IsNullOrEmpty(item.variety_type_name))
                            {
                                // IDに変換
                                var Workitem = ((IDictionary<string, string>)VarietyTypeDetailList).Where(x => x.Value.Equals(item.variety_type_name));
                                if (Workitem != null)
                                {
                                    System.Collections.Generic.KeyValuePair<string, string> item1 = Workitem.FirstOrDefault();
                                    // With no match FirstOrDefault returns a pair with a null key,
                                    // which becomes 0; a key that is not numeric makes int.Parse
                                    // throw.
                                    item.variety_type = int.Parse(string.IsNullOrEmpty(item1.Key) ? "0" : item1.Key);
                                }
                            }
                            else
                            {
                                // An empty name after trimming, like a null name below, sets
                                // variety_type to 0.
                                item.variety_type = 0;
                            }
                        }
                        else
                        {
                            item.variety_type = 0;
                        }
                        if (item.order > -1)
                        {
                            if (Los_List != "")
                            {
                                Los_List = Los_List + ",";
                            }

                            Los_List = Los_List + "\"order\":" + item.order.ToString();
                        }
                    }
                }
                #endregion
                // The posted text is built from the updated list and DeleteOptionValue by the
                // base-class helper JsonConvertRemoveItem.
                string aa = this.JsonConvertRemoveItem<PeldeRel.Models.m_varieties>(param, DeleteOptionValue);
                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(url, aa));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion <<POST>>
    }
}
