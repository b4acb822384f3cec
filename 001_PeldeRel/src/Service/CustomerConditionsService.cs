/*
 * Wraps the customer condition endpoints of the API. It lists conditions for a supplier, searches
 * and fetches t_customer_condition_bases records, creates them and deletes them. Each method
 * builds its URL from ApiSetting.BaseAddress, creates its own ExcuteHttpClient, and returns that
 * call's ApiResultModel without checking the status. Start and end markers are logged around the
 * calls, and exceptions are logged and then rethrown. Deleting a single item goes through the list
 * deletion, so both send the same JSON body shape.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Helpers;
using NLog;
using Livet;
using Newtonsoft.Json.Linq;

namespace PeldeRel.Service
{
    /// <summary>
    /// 得意先条件情報の登録/編集/削除を行うサービスクラスです。
    /// </summary>
    public class CustomerConditionsService : NotificationObject
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 指定仕入先の得意先条件情報を取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="limit">最大行数（nullは全行）</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSuppliersCustomerConditionAsync(
                                int? id,
                                int? limit = null)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var clienthelper = new ExcuteHttpClient();
            var result = new ApiResultModel();

            // A null id is interpolated as an empty string, so the request then goes to the path
            // ending in 'customer_condition/' with nothing after it. Results are requested sorted
            // by supplier_cd.
            try
            {

                // URLを作成する。
                string url = ApiSetting.BaseAddress + $"/api/v1/m_suppliers/customer_condition/{id}";

                // パラメータを作成する。
                var property = new Dictionary<string, string>() { { "sort", "supplier_cd" } };

                // リストを取得する。
                return await Task.FromResult(await clienthelper.GetDataListAsync(url, property, limit));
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
        /// 得意先条件情報を取得します。
        /// </summary>
        /// <param name="limit">最大行数（nullは全行）</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetCustomerConditionAllAsync(t_customer_condition_basesCondition condition,
                                int? limit = null)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var clienthelper = new ExcuteHttpClient();
            var result = new ApiResultModel();

            // Search results are always sorted by search_name. The filters below are added only
            // for fields the condition object actually fills in.
            try
            {
                // URLを作成する。
                string url = ApiSetting.BaseAddress + $"/api/v1/t_customer_condition_bases";

                // パラメータを作成する。
                var property = new Dictionary<string, string>() { { "sort", "search_name" } };

                // 得意先条件名が入力されている場合
                if (!string.IsNullOrEmpty(condition.search_name))
                {
                    // Text filters are sent only when non-empty, prefixed with the display name of
                    // ConditionTypes.Like. Entering 'abc' sends that name followed by 'abc'. Null
                    // and empty strings leave the parameter out entirely.
                    property.Add("search_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.search_name);
                }

                // 内容が入力されている場合
                if (!string.IsNullOrEmpty(condition.description))
                {
                    property.Add("description", EnumDisplayName.GetName(ConditionTypes.Like) + condition.description);
                }

                // 自社担当者が選択されている場合
                if (condition.m_own_company_staff_id > 0)
                {
                    // The staff filter is added only when the id is greater than zero, so a value
                    // of 0 means no staff is selected. This filter uses the ConditionTypes.Equal
                    // prefix instead of Like.
                    property.Add("m_own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_own_company_staff_id);
                }

                // リストを取得する。
                return await Task.FromResult(await clienthelper.GetDataListAsync(url, property, limit));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                // The end marker is logged here on both the success path and the rethrow path.
                Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 指定得意先条件情報を取得します。
        /// </summary>
        /// <param name="id">得意先条件ID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetCustomerConditionAllAsync(
                                int? id)
        {
            // This overload shares its name with the search method; a call with a single int?
            // argument binds here. The id goes into the path, rows are sorted by condition_number,
            // and no limit is passed, so GetDataListAsync falls back to its default.
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var clienthelper = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                // URLを作成する。
                string url = ApiSetting.BaseAddress + $"/api/v1/t_customer_condition_bases/{id}";

                // パラメータを作成する。
                var property = new Dictionary<string, string>() { { "sort", "condition_number" } };

                // リストを取得する。
                return await Task.FromResult(await clienthelper.GetDataListAsync(url, property));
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
        /// 得意先条件を新規登録する
        /// </summary>
        /// <param name="param">得意先条件情報</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostCustomerCondition(string param)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/t_customer_condition_bases";
                var property = new Dictionary<string,string>();
                var clienthelper = new ExcuteHttpClient();

                // param must already be the serialized request body; it is passed as-is to the
                // string overload of PostDataListAsync.
                return await Task.FromResult(await clienthelper.PostDataListAsync(url, param));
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
        /// 得意先条件を削除します。
        /// </summary>
        /// <param name="id">得意先条件ID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteCustomerConditionAsync(int? id)
        {
            // Wraps the id in a one-element list, so even a null id passes the emptiness check. A
            // null id is then sent with an empty id string, because a Nullable with no value turns
            // into "" through ToString.
            var idList = new List<int?>() { id };
            return await DeleteCustomerConditionListAsync(idList);
        }

        /// <summary>
        /// 得意先条件を複数件削除します。
        /// </summary>
        /// <param name="idList">得意先条件IDリスト</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteCustomerConditionListAsync(List<int?> idList)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // 引数チェック
            if (idList == null ||
                idList.Count == 0)
            {
                // This check runs before the try block. The exception is therefore neither logged
                // by the catch below nor followed by an end marker.
                throw new ArgumentException("削除処理: 引数不正！");
            }

            var clienthelper = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                // The URL ends with '?' but carries no query values; the ids are carried in the
                // JSON body instead.
                var url = ApiSetting.BaseAddress + "/api/v1/t_customer_condition_bases?";

                var list = new List<Dictionary<string, string>>();

                // Each id becomes its own object with an 'id' string. A list of 5 and 7 serializes
                // to [{"id":"5"},{"id":"7"}]. Duplicate ids are not removed and are sent twice.
                foreach (var id in idList)
                {
                    var param = new Dictionary<string, string>() {
                        { "id", id.ToString()},
                    };
                    list.Add(param);
                }

                string json = JsonConvert.SerializeObject(list);

                // All ids go in one DeleteDataListAsync call, and its ApiResultModel is handed
                // back without checking the status.
                return await Task.FromResult(await clienthelper.DeleteDataListAsync(url, json));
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
    }
}
