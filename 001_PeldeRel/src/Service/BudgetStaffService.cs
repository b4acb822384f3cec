/*
 * Fetches and creates staff budget records on the m_budget_staffs resource. GetAllAsync filters by
 * target_year, by m_own_company_staff_id, or by both, each as an equality condition. The two
 * public PostAsync overloads accept a typed record or a loose dictionary and share one private
 * generic sender. That sender serializes the payload to JSON and posts it through a new
 * ExcuteHttpClient. Every method logs entry and exit and rethrows after logging an error.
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
    public class BudgetStaffService: BaseService
    {
        /// <summary>
        /// 社員予算情報取得
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetAllAsync(m_budget_staffsCondition condition, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var http = new ExcuteHttpClient();
                var URL = URL_PREFIX + "m_budget_staffs?";
                var filters = new Dictionary<string, string>();
                // Each set field adds its own key, so passing both a year and a staff id sends two
                // filters in the same dictionary. Unset fields are skipped.
                if (condition.target_year != null)
                {
                    filters.Add("target_year", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.target_year);
                }
                if (condition.m_own_company_staff_id != null)
                {
                    // The value is the Equal operator's display text with the staff id appended.
                    filters.Add("m_own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_own_company_staff_id);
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
                // Placed in finally so the end log appears whether the request returns or throws.
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 社員予算情報
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> PostAsync(m_budget_staffs data)
        {
            // The explicit <m_budget_staffs> is what selects the private generic method. Without
            // it, the call binds to this overload itself and recurses.
            return await PostAsync<m_budget_staffs>(data);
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
                var URL = URL_PREFIX + "m_budget_staffs";
                // Serializing here keeps both overloads on one wire format. A dictionary's keys
                // become JSON property names.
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
