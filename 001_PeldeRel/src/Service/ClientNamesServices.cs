/*
 * Lists, registers and deletes client-related names at m_client_names. It fetches names filtered
 * by name type and sorted by order, posts a batch assembled as a JSON string, and deletes a batch
 * by id. Each method creates its own ExcuteHttpClient, writes start and end lines to the inherited
 * Logger, and logs then rethrows any exception, so failures reach the caller rather than an error
 * result. Nothing is kept between calls.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 顧客関連名称マスターサービスクラスです。
    /// </summary>
    public class ClientNamesServices : BaseService
    {
        // apiURLの定義
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_client_names";

        #region GetClientNamesAllAsync(name_type = 0,limit = default(int?))：顧客関連名称マスタ情報取得(非同期実行)                
        /// <summary>
        /// 顧客関連名称マスタ情報取得
        /// </summary>       
        public async Task<ApiResultModel> GetClientNamesAllAsync(int name_type = 0, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            // 戻り値
            var result = new ApiResultModel();
            try
            {

                // Carries a trailing question mark and is built separately from URL; the filter
                // and sort pairs travel in snd.
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_client_names?";

                var snd = new Dictionary<string, string>();
                // Supplies the display name of a ConditionTypes member, which is put in front of a
                // filter value as its operator.
                var converter = new Enums.EnumDisplayNameConverter(typeof(ConditionTypes));

                //nane_type指定あり
                if (name_type > 0)
                {
                    // Only a positive name_type adds this filter; 0 and negative values both fetch
                    // every type.
                    snd.Add("name_type", $"{converter.ConvertToString(ConditionTypes.Equal)}" + name_type.ToString());
                }

                // 並び順の指定
                snd.Add("sort", "order");

                // limit is passed through untouched, null included; the inner await already yields
                // the result, so Task.FromResult just rewraps it.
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
        #endregion

        #region PostClientNames(List<m_client_names> param)：顧客関連名称マスタ情報登録                
        /// <summary>
        ///顧客関連名称マスタ情報登録
        /// </summary>       
        public async Task<ApiResultModel> PostClientNames(List<m_client_names> param)
        {
            // Every row goes out in a single POST under the first row's name_type. An empty list
            // passes the null check and then throws at param[0] within the try, which logs and
            // rethrows it.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // 引数なしは異常
            if (param == null)
            {
                Logger.Error("顧客関連名称マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {

                //呼ぶ先
                var url = URL;

                //送る設定。
                string json = "{\"name_type\":" + param[0].name_type.ToString() + ",\"data\":[";
                // wkstr holds the comma-joined fields of the row in progress; strj holds the
                // finished row objects.
                string wkstr = "";
                string strj = "";

                foreach (var item in param)
                {
                    //id:あり
                    if (item.id > 0)
                    {
                        // The separator is added only when a field is already present, so any mix
                        // of omitted fields stays well formed.
                        if (wkstr != "")
                        {
                            wkstr = wkstr + ",";
                        }
                        // A row whose id is 0 or less carries no id key.
                        wkstr = wkstr + "\"id\":" + item.id.ToString();

                    }

                    if (!string.IsNullOrEmpty(item.name_code))
                    {
                        if (wkstr != "")
                        {
                            wkstr = wkstr + ",";
                        }
                        // name_code and name_value are placed inside quotes as given; null or
                        // empty ones are left out.
                        wkstr = wkstr + "\"name_code\":\"" + item.name_code + "\"";

                    }

                    if (!string.IsNullOrEmpty(item.name_value))
                    {
                        if (wkstr != "")
                        {
                            wkstr = wkstr + ",";
                        }
                        wkstr = wkstr + "\"name_value\":\"" + item.name_value + "\"";
                    }

                    // An order of -1 or lower is dropped; 0 is kept.
                    if (item.order > -1)
                    {
                        if (wkstr != "")
                        {
                            wkstr = wkstr + ",";
                        }
                        wkstr = wkstr + "\"order\":" + item.order.ToString();
                    }

                    if (strj != "")
                    {
                        strj = strj + ",";
                    }
                    strj = strj + "{" + wkstr + "}";
                    // Cleared so the next row starts without fields.
                    wkstr = "";
                }
                // ]}
                json = json + strj + "]}";


                //送信。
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
        #endregion

        #region DeleteClientNames(List<int> param)：顧客関連名称マスタ情報削除                
        /// <summary>
        ///顧客関連名称マスタ情報削除
        /// </summary>       
        public async Task<ApiResultModel> DeleteClientNames(List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // This throw comes before the try, so neither the error log nor the end log is written
            // for it.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            var httpClient = new ExcuteHttpClient();

            var result = new ApiResultModel();

            try
            {

                // For ids [4, 9] the body below is [{"id":4},{"id":9}].
                var apiurl = URL;

                //送る設定
                string json = JsonConvert.SerializeObject(idList.Select(x => new { id = x }));


                //送信。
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
        #endregion
    }
}
