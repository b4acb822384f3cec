/*
 * Lists suppliers whose payment closing can be released and posts the release for a chosen set of
 * them. The GET method maps a PaymentClosingCancelCondition to filter key/value pairs. The POST
 * method builds a JSON body from supplier ids and an optional closing date. Both hand the HTTP
 * exchange to a new ExcuteHttpClient and return its ApiResultModel as it is. The static logger is
 * the only shared state: it records the start and end of each call and any exception before
 * rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using NLog;
using RestSharp;

namespace PeldeRel.Service
{
    public class PaymentClosingCancelServices : NotificationObject
    {

        /// <summary>
        /// ロガーの取得
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 支払締解除Get
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPaymentClosingCancelListAsync(PaymentClosingCancelCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_closing_cancel";

                Dictionary<string, string> conditions = new Dictionary<string, string>();
                EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                // The sort key is sent on every request. The other keys appear only when set, each
                // value prefixed with the display name of its ConditionTypes operator.
                conditions.Add("sort", "supplier_cd");
                // The closing date is formatted as yyyy-MM-dd, so the filter carries no time part.
                // A null date adds no filter.
                if (condition.payment_closing_date != null)
                {
                    conditions.Add("payment_closing_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.payment_closing_date.Value.ToString(@"yyyy-MM-dd"));
                }
                // For both the supplier id and the supplier type, blank text or a value of zero
                // means no filter.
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
                // The error is logged and rethrown, so callers still see it. The finally block
                // writes the end entry whether the call succeeds or fails.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }


        /// <summary>
        /// 支払締解除Post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPaymentClosingCancelAsync(List<int> idList, DateTime? paymentcloseTime)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Validation runs before the try block. A null or empty list therefore raises
            // ArgumentException with only the start entry logged.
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
                string url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/closing_cancel";
                // The ids are joined by prefixing each one with a comma and then dropping the
                // first character. For example, ids 5 and 8 give ",5,8", then "5,8", so the body
                // reads {"m_supplier_id":[5,8], "payment_closing_date":"..."}.
                var json = "{\"m_supplier_id\":[";
                var idStr = "";
                foreach (var id in idList)
                {
                    idStr += "," + id.ToString();
                }
                if (idStr != "") json += idStr.Substring(1);

                // The date is put in as yyyy-MM-dd, and a null date gives an empty string.
                json += "], \"payment_closing_date\":\"" + paymentcloseTime?.ToString(@"yyyy-MM-dd") + "\"}";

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
