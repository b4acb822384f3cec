/*
 * Queries and creates own-company budget records on the m_budget_own_companies resource.
 * GetAllAsync supports a single optional filter, target_year. Both public PostAsync overloads
 * forward to a private generic that JSON-serializes the payload and posts it. Each request uses a
 * fresh ExcuteHttpClient, and each method brackets its work with start and end log entries.
 * Exceptions are logged with stack trace and message, then rethrown to the caller.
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
    public class BudgetOwnCompanyService : BaseService
    {
        /// <summary>
        /// 自社部門予算情報取得
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetAllAsync(m_budget_own_companiesCondition condition, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var http = new ExcuteHttpClient();
                var URL = URL_PREFIX + "m_budget_own_companies?";
                var filters = new Dictionary<string, string>();
                // A null target_year leaves the dictionary empty, so only the limit narrows the
                // result. The value is the Equal operator's display text followed by the year.
                if (condition.target_year != null)
                {
                    filters.Add("target_year", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.target_year);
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
                // The finally block writes the end entry on every exit path, including a rethrown
                // exception.
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 自社部門予算情報
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> PostAsync(m_budget_own_companies data)
        {
            // Supplying the type argument explicitly routes to the generic overload; a plain
            // PostAsync(data) would resolve back to this method.
            return await PostAsync<m_budget_own_companies>(data);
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
                var URL = URL_PREFIX + "m_budget_own_companies";
                // Newtonsoft writes a Dictionary as a JSON object with one property per key, and a
                // typed model as its serialized properties.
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
