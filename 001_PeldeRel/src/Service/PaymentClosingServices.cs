/*
 * Lists suppliers for payment closing, sorted by supplier_cd, and posts a closing request for a
 * set of supplier ids and a closing date. The list method maps the optional fields of a condition
 * object to query parameters, each prefixed with a condition-type display name. The post method
 * writes a small JSON body by hand. Both methods log start and end through the static logger, and
 * log then rethrow any failure inside their try block.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class PaymentClosingServices : NotificationObject
    {
        #region インスタンス
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// 締め処理　リスト取得実行
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPaymentClosingListAsync(PaymentClosingCondition condition, int? limit = null)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_closing";
                var param = new Dictionary<string, string>();
                var enumCon = new EnumDisplayNameConverter(typeof(ConditionTypes));
                param.Add("sort", "supplier_cd");
                if (condition.payment_closing_date != null)
                {
                    // Only the date part is sent, so the time of day held in the condition does
                    // not affect the filter.
                    param.Add("payment_closing_date", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.payment_closing_date.Value.ToString("yyyy-MM-dd"));
                }

                // This field is checked only for null, so a supplier id of 0 is still sent as a
                // filter, unlike the supplier type fields below.
                if (condition.m_supplier_id != null)
                {

                    param.Add("m_supplier_id", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }
                // Empty text and zero both count as unset for the two supplier type filters, so
                // only nonzero types are sent.
                if (!string.IsNullOrEmpty(condition.supplier_type1.ToString()) && condition.supplier_type1 != 0)
                {
                    param.Add("supplier_type1", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type1);

                }
                if (!string.IsNullOrEmpty(condition.supplier_type2.ToString()) && condition.supplier_type2 != 0)
                {
                    param.Add("supplier_type2", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type2);

                }
                // The fetched result is returned unchanged, and limit is forwarded as given.
                return await Task.FromResult(await http.GetDataListAsync(url, param, limit));

            }
            catch (Exception ex)
            {

                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 締め処理　post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPaymentClosingAsync(List<int?> idList, string paymentCloseDateTime)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Rejected before the try block, so this exception is not logged by the catch and no
            // end line is written.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }

            var http = new ExcuteHttpClient();

            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/payment_closing";

                Newtonsoft.Json.Linq.JArray ja = new Newtonsoft.Json.Linq.JArray();

                var param = "{\"m_supplier_id\":[";
                string masterIdStr = "";
                // Ids are joined with a leading comma and the first character is dropped
                // afterwards, so ids 3 and 8 become [3,8].
                foreach (var id in idList)
                {
                    masterIdStr = masterIdStr + "," + id.ToString();
                }
                if (masterIdStr != "")
                {
                    param += masterIdStr.Substring(1);
                }

                // The closing date string is inserted verbatim between quotes and is not formatted
                // here, so the caller supplies it in the form the API expects.
                param += "], \"payment_closing_date\":\"" + paymentCloseDateTime + "\"}";


                return await Task.FromResult(await http.PostDataListAsync(url, param));

            }
            catch (Exception ex)
            {

                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

    }
}
