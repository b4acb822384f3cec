/*
 * Lists purchase rows that can have their payment closing cancelled, and posts a cancel request
 * for chosen purchase, payment and summary ids with a closing date. The list method turns a
 * condition object into a dictionary of query parameters. Each filter value is prefixed with the
 * display name of a condition type, and a filter is added only when its value counts as set. The
 * post method builds a JSON body by hand from four id lists and a date. Both methods share only
 * the static logger: they log start and end, and log then rethrow any error raised inside their
 * try block.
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
    public class PaymentClosingCancelOneServices : NotificationObject
    {
        #region インスタンス
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// 締解除 リスト取得実行
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPaymentClosingCancelOneListAsync(PaymentClosingCancelOneCondition condition, int? limit = null)
        {
            // The finally block writes the matching end line even when an exception is rethrown,
            // so each call leaves a start and end pair in the log.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_closing_cancel_one";
                var param = new Dictionary<string, string>();
                var enumCon = new EnumDisplayNameConverter(typeof(ConditionTypes));

                param.Add("sort", "-purchase_code");

                // The date is sent as the date part alone, so any time of day held in the
                // condition is dropped.
                if (condition.payment_closing_date != null)
                {
                    param.Add("payment_closing_date", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.payment_closing_date.Value.ToString("yyyy-MM-dd"));
                }

                // Builds a "from,to" range in which DateTime.MinValue counts as unset, like null.
                // With only a start date the text is that date and a trailing comma. With only an
                // end date it is a leading comma and that date.
                var dateRangeStr = "";
                if (condition.purchase_date_from != null && condition.purchase_date_from != DateTime.MinValue)
                {
                    dateRangeStr += condition.purchase_date_from.Value.ToString("yyyy-MM-dd");
                }

                dateRangeStr += ",";
                if (condition.purchase_date_to != null && condition.purchase_date_to != DateTime.MinValue)
                {
                    dateRangeStr += condition.purchase_date_to.Value.ToString("yyyy-MM-dd");
                }
                // A lone comma means neither end was set, so the purchase_date filter is left out
                // altogether.
                if (dateRangeStr != ",")
                {
                    param.Add("purchase_date", string.Format(enumCon.ConvertToString(ConditionTypes.Between)) + dateRangeStr);
                }

                // The string check skips a value whose text is empty, as a null nullable value's
                // is. The zero check skips 0, so only nonzero ids become filters.
                if (!string.IsNullOrEmpty(condition.m_supplier_id.ToString()) && condition.m_supplier_id != 0)
                {
                    param.Add("m_supplier_id", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }
                if (!string.IsNullOrEmpty(condition.t_purchase_base_id.ToString()) && condition.t_purchase_base_id != 0)
                {
                    param.Add("t_purchase_base_id", string.Format(enumCon.ConvertToString(ConditionTypes.Equal)) + condition.t_purchase_base_id);
                }
                // Whitespace-only text counts as absent, and the withdrawal number is sent with
                // the prefix-search condition rather than equality.
                if (!string.IsNullOrWhiteSpace(condition.withdrawal_no))
                {
                    param.Add("withdrawal_no", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.withdrawal_no);
                }



                // The result of GetDataListAsync is returned as is. Wrapping it in Task.FromResult
                // and awaiting it again does not change it, and limit is passed through untouched.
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
        /// 締解除 post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPaymentClosingCancelOneAsync(List<int> purchaseIdList, List<int> purchaseSummaryIdList, DateTime? paymentCloseDateTime, List<int> paymentIdList, List<int> paymentSummaryIdList)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // This check runs before the try block, so an ArgumentException here is neither logged
            // by the catch nor followed by an end log line. The two summary id lists may both be
            // empty.
            if (purchaseIdList.Count == 0 && paymentIdList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/closing_cancel_one";

                // Each array is built by putting a comma before every id, then dropping the first
                // character. Ids 5 and 7 give ",5,7", which becomes [5,7]. An empty list leaves
                // idstr empty, so the array is written as [].
                var param = "{\"t_purchase_base_id\":[";
                string idstr = "";
                foreach (var id in purchaseIdList)
                {
                    idstr = idstr + "," + id.ToString();
                }
                if (idstr != "")
                {
                    param += idstr.Substring(1);
                }

                param += "],";
                param += " \"purchase_summary_id\":[";
                idstr = "";
                foreach (var id in purchaseSummaryIdList)
                {
                    idstr = idstr + "," + id.ToString();
                }
                if (idstr != "")
                {
                    param += idstr.Substring(1);
                }
                param += "],";
                param += " \"payment_id\":[";
                idstr = "";
                foreach (var id in paymentIdList)
                {
                    idstr = idstr + "," + id.ToString();
                }
                if (idstr != "")
                {
                    param += idstr.Substring(1);
                }
                param += "],";

                param += " \"payment_summary_id\":[";
                idstr = "";
                foreach (var id in paymentSummaryIdList)
                {
                    idstr = idstr + "," + id.ToString();

                }
                if (idstr != "")
                {
                    param += idstr.Substring(1);
                }
                // The full body looks like {"t_purchase_base_id":[1,2], "purchase_summary_id":[],
                // "payment_id":[3], "payment_summary_id":[], "payment_closing_date":"..."}, with
                // the keys in this fixed order.
                param += "],";
                // The date is written as yyyy-MM-dd. A null date gives an empty string.
                param += " \"payment_closing_date\":\"" + paymentCloseDateTime?.ToString("yyyy-MM-dd") + "\"}";




                // The body is passed as a raw JSON string, so the text built above is exactly what
                // PostDataListAsync receives.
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
