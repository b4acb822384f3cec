/*
 * Builds the requests that release billing closings through the REST API. The GET method turns a
 * search condition into a filter dictionary for listing suppliers. The POST method turns supplier
 * ids and a closing date into a JSON body. Each call creates its own ExcuteHttpClient and returns
 * that client's ApiResultModel unchanged. The static logger is the only shared state: it writes
 * start and end entries around each call and logs any exception with its stack trace before
 * rethrowing it.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Livet;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class BillingClosingCancelServices : NotificationObject
    {

        /// <summary>
        /// ロガーの取得
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 請求締解除Get
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingClosingCancelListAsync(BillingClosingCancelCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_closing_cancel";
                Dictionary<string, string> conditions = new Dictionary<string, string>();
                EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                // The sort key is sent on every request. Each filter below is added only when its
                // condition field is set, and its value is prefixed with the display name of the
                // ConditionTypes operator.
                conditions.Add("sort", "supplier_cd");
                if (condition.billing_closing_date != null)
                {
                    conditions.Add("billing_closing_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.billing_closing_date);
                }
                // An id whose text form is blank or whose value is zero adds no filter, so zero
                // behaves as "any supplier". The supplier_type check below works the same way.
                if (!string.IsNullOrWhiteSpace(condition.m_supplier_id.ToString()) && condition.m_supplier_id != 0)
                {
                    conditions.Add("m_supplier_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }
                if (!string.IsNullOrEmpty(condition.supplier_type.ToString()) && condition.supplier_type != 0)
                {
                    conditions.Add("supplier_type", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type);
                }
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, conditions, limit));

            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so callers still receive the failure, and
                // the finally block still writes the end entry.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }



        /// <summary>
        /// 請求締解除Post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostBillingClosingCancelAsync(List<int> idList, DateTime? bilingcloseTime)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // This check runs before the try block. A null or empty list therefore throws
            // ArgumentException with only the start entry logged: the error log and the end log do
            // not run.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/closing_cancel";
                // The body is built by concatenation. Each id gets a leading comma, and
                // Substring(1) drops the first comma. For example, ids 3, 7 and 9 give ",3,7,9",
                // then "3,7,9", and the body becomes {"m_supplier_id":[3,7,9],
                // "billing_closing_date":"..."}. The ids are ints, so they need no quoting.
                var json = "{\"m_supplier_id\":[";
                var idStr = "";
                foreach (var id in idList)
                {
                    idStr += "," + id.ToString();
                }
                if (idStr != "") json += idStr.Substring(1);

                // The closing date is written as yyyy-MM-dd, and null gives "".
                json += "], \"billing_closing_date\":\"" + bilingcloseTime?.ToString(@"yyyy-MM-dd") + "\"}";

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(url, json));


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
    }
}
