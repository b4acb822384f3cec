/*
 * Reads and creates department budget records on the m_budget_departments resource under
 * URL_PREFIX. GetAllAsync turns the condition's set fields into an operator-prefixed filter
 * dictionary and passes it, with the optional limit, to ExcuteHttpClient.GetDataListAsync. Both
 * public PostAsync overloads lead into one private generic method that serializes the payload with
 * Newtonsoft and posts it. Every call builds its own client and logs start and end markers around
 * the request.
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
    public class BudgetDepartmentService: BaseService
    {
        /// <summary>
        /// 部門予算情報取得
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetAllAsync(m_budget_departmentsCondition condition, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var http = new ExcuteHttpClient();
                // The query URL ends in '?', unlike the POST URL; the filters travel separately in
                // the dictionary.
                var URL = URL_PREFIX + "m_budget_departments?";
                var filters = new Dictionary<string, string>();
                // A field becomes a filter only when it is non-null, so an all-null condition
                // sends an empty dictionary. A null condition throws here, and the catch logs and
                // rethrows.
                if (condition.target_year != null)
                {
                    filters.Add("target_year", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.target_year);
                }
                if (condition.m_department_id != null)
                {
                    filters.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_department_id);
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
                // Runs on both success and failure, so an end entry is written even when the
                // exception is rethrown.
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 部門予算情報
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> PostAsync(m_budget_departments data)
        {
            // The explicit type argument binds this call to the private generic overload. Without
            // it, overload resolution picks this method again and it recurses without end.
            return await PostAsync<m_budget_departments>(data);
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
                var URL = URL_PREFIX + "m_budget_departments";
                // A Dictionary payload serializes as a JSON object keyed by its entries, which
                // lets callers post a partial record.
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
