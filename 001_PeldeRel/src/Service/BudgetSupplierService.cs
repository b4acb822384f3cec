/*
 * Retrieves and stores supplier budget records on the m_budget_suppliers resource. GetAllAsync
 * builds equality filters from target_year and m_supplier_id, adding each only when it is set, and
 * lets GetDataListAsync apply the optional limit. Both public PostAsync overloads share a private
 * generic method that turns the payload into JSON and posts it. Each method creates its own HTTP
 * client and logs around its work. Failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    public class BudgetSupplierService: BaseService
    {
        /// <summary>
        /// 取引先予算情報取得
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetAllAsync(m_budget_suppliersCondition condition, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var http = new ExcuteHttpClient();
                var URL = URL_PREFIX + "m_budget_suppliers?";
                var filters = new Dictionary<string, string>();
                // Null fields are left out rather than sent as empty conditions, so an all-null
                // condition produces no filters. Reading a field of a null condition throws and
                // reaches the catch.
                if (condition.target_year != null)
                {
                    filters.Add("target_year", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.target_year);
                }
                if (condition.m_supplier_id != null)
                {
                    // The filter value is the Equal operator's display text with the supplier id
                    // appended.
                    filters.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_supplier_id);
                }
                return await http.GetDataListAsync(URL, filters, limit);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                // The end log runs from finally, so it appears after a rethrow as well.
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 取引先予算情報
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> PostAsync(m_budget_suppliers data)
        {
            // The explicit type argument forces the call to the private generic method. Otherwise
            // it would resolve to this overload and call itself.
            return await PostAsync<m_budget_suppliers>(data);
        }
        public async System.Threading.Tasks.Task<ApiResultModel> PostAsync(Dictionary<string, object> data)
        {
            return await PostAsync<Dictionary<string, object>>(data);
        }
        private async System.Threading.Tasks.Task<ApiResultModel> PostAsync<T>(T data)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var http = new ExcuteHttpClient();
                var URL = URL_PREFIX + "m_budget_suppliers";
                // A typed record and a dictionary both become one JSON string here, so the
                // endpoint sees the same content shape from both overloads.
                var content = JsonConvert.SerializeObject(data);
                return await http.PostDataListAsync(URL, content);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}
