/*
 * Calls the m_taxs REST endpoint through ExcuteHttpClient: two list queries, a read by id, a
 * single or batch delete, and a post of one tax record. The class derives from NotificationObject,
 * not BaseService, and keeps its own static NLog logger. Each method logs start and end, logs any
 * exception with its stack trace, and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using Livet;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace PeldeRel.Service
{
    public class TaxServices: NotificationObject
    {
        #region プロパティ
        /// <summary>アクセスURL</summary>
        private const string url = "/api/v1/m_taxs";

        // Loggerインスタンスを取得
        private static NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region <<取得系共通メゾット>>

        /// <summary>
        /// 基本消費税マスタ取得
        /// </summary>
        /// <param name="limit">条件</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTaxsListAsync(int? limit = null, string sort = "")
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = ApiSetting.BaseAddress + TaxServices.url;
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters, limit, sort));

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
        /// 基本消費税マスタ取得
        /// </summary>
        /// <param name="limit">条件</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTaxsListAsync(string operation_date_or, string transitional_date_or, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                string url = ApiSetting.BaseAddress + TaxServices.url;
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                // Each date filter is added only when given, as the Equal condition's display text
                // followed by the date string; with both empty the query is unfiltered.
                if (!string.IsNullOrEmpty(operation_date_or))
                {
                    parameters.Add("operation_date_or", EnumDisplayName.GetName(ConditionTypes.Equal) + operation_date_or);
                }

                if (!string.IsNullOrEmpty(transitional_date_or))
                {
                    parameters.Add("transitional_date_or", EnumDisplayName.GetName(ConditionTypes.Equal) + transitional_date_or);
                }

                // This overload sends its own fixed sort on operation_date_start and then
                // operation_date_end instead of a caller-supplied one.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, parameters, limit, "-operation_date_start,-operation_date_end"));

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
        #endregion <<取得系共通メゾット>>

        #region <<Delete処理>>
        /// <summary>
        /// 基本消費税マスタ.行削除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteTaxsAsync(int id)
        {
            // The single id is wrapped in a one-item list so both delete methods share one request
            // path.
            var idList = new List<int>();
            idList.Add(id);

            return await DeleteTaxsListAsync(idList);
        }

        /// <summary>
        /// 基本消費税マスタ.行削除
        /// </summary>
        /// <param name="param">削除対象ID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteTaxsListAsync(List<int> param)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only null is rejected; an empty list still sends a DELETE whose body is [].
            if (param == null)
            {
                Logger.Error("消費税マスタ.削除対象ID未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + TaxServices.url;
                // Each id becomes {"id":x}, so [2, 9] is serialized as [{"id":2},{"id":9}].
                var models = from x in param select new { id = x };
                string body = JsonConvert.SerializeObject(models);

                return await Task.FromResult(await excuteHttpClient.DeleteDataListAsync(url, body));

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

        #endregion <<Delete処理>>

        #region <<GET処理>>

        /// <summary>        
        /// 取得：消費税マスタ.ID=?のみ
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTaxDetailByIdAsync(int id)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only 0 is rejected; negative ids are sent as they are.
            if (id == 0)
            {
                Logger.Error("検索対象ID未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();

            try
            {
                // Builds the same /api/v1/m_taxs path as the constant, with the id as the last
                // segment, e.g. id 12 gives BaseAddress + "/api/v1/m_taxs/12".
                var url = ApiSetting.BaseAddress + string.Format("/api/v1/m_taxs/{0}", id);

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

        #endregion <<GET処理>>

        #region <<POST処理>>
        /// <summary>
        /// 消費税マスタ.データPOST処理
        /// </summary>
        /// <param name="param">POST引数</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostTaxs(m_taxs param)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                Logger.Error("消費税マスタ未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_taxs";

                // A positive id sends the post to the record's own URL, "/api/v1/m_taxs/{id}";
                // otherwise it goes to the collection URL.
                if (param.id > 0)
                {
                    url += string.Format("/{0}", param.id);
                }

                // Every field is turned into text with ToString, so what is sent is whatever
                // ToString gives for each field's type, for a DateTime the current culture's
                // default format.
                var dictionary = new Dictionary<string, string>();
                dictionary["tax_name"] = param.tax_name;
                dictionary["operation_date_start"] = param.operation_date_start.ToString();
                dictionary["operation_date_end"] = param.operation_date_end.ToString();
                dictionary["tax_rate"] = param.tax_rate.ToString();
                dictionary["transitional_date_start"] = param.transitional_date_start.ToString();
                dictionary["transitional_date_end"] = param.transitional_date_end.ToString();
                dictionary["default_flag"] = param.default_flag.ToString();
                dictionary["ks_flag"] = param.ks_flag.ToString();
                dictionary["transitional_measures_applying_id"] = param.transitional_measures_applying_id.ToString();

                // This overload of PostDataListAsync takes the key/value dictionary, not a
                // prebuilt JSON string.
                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(url, dictionary));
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
        #endregion <<POST処理>>
    }
}
