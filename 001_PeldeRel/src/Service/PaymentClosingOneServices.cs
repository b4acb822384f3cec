/*
 * Reads and runs per-purchase payment closing through the REST API. The GET method builds a filter
 * dictionary from a PaymentClosingOneCondition, including a purchase-date range and a
 * withdrawal-number prefix. The two POST overloads send hand-built JSON to the same closing
 * endpoint: one sends purchase ids, payment ids and a closing date, and the other sends purchase
 * ids only. Every call makes its own ExcuteHttpClient and returns its ApiResultModel, and only the
 * static logger is shared. Exceptions are logged and rethrown, and start and end entries bracket
 * each call.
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

namespace PeldeRel.Service
{
    public class PaymentClosingOneServices : NotificationObject
    {
        /// <summary>
        /// ロガーの取得
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 支払締Get
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPaymentClosingOneListAsync(PaymentClosingOneCondition Condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {

                //url
                string url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_closing_one";

                Dictionary<string, string> conditions = new Dictionary<string, string>();
                EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                conditions.Add("sort", "-purchase_code");
                // The closing date is sent as yyyy-MM-dd after the Equal operator name. A null
                // date adds no filter.
                if (Condition.payment_closing_date != null)
                {
                    conditions.Add("payment_closing_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.payment_closing_date.Value.ToString(@"yyyy-MM-dd"));
                }
                // purchase_date is sent as "from,to" under the Between operator. A null or
                // MinValue bound stays empty, so a from date alone gives "<from>,". With no bounds
                // the bare "," is dropped rather than sent.
                string tmpStr = "";
                if(Condition.purchase_date_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += Condition.purchase_date_from.Value.ToString(@"yyyy-MM-dd");
                }
                tmpStr += ",";
                if (Condition.purchase_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += Condition.purchase_date_to.Value.ToString(@"yyyy-MM-dd");
                }
                if(tmpStr != ",")
                {
                    conditions.Add("purchase_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Between)) + tmpStr);
                }
                // The purchase base id and supplier id each add a filter only when their text is
                // non-empty and their value is non-zero.
                if (!string.IsNullOrEmpty(Condition.t_purchase_base_id.ToString()) && Condition.t_purchase_base_id != 0)
                {
                    conditions.Add("t_purchase_base_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.t_purchase_base_id);
                }
                if (!string.IsNullOrEmpty(Condition.m_supplier_id.ToString()) && Condition.m_supplier_id != 0)
                {
                    conditions.Add("m_supplier_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.m_supplier_id);
                }
                // A whitespace-only withdrawal number is ignored. Any other value is sent after
                // the PrefixSearch name from EnumDisplayName.GetName, so it is matched by prefix.
                if (!string.IsNullOrWhiteSpace(Condition.withdrawal_no))
                {
                    conditions.Add("withdrawal_no", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + Condition.withdrawal_no.ToString());

                }
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(url, conditions, limit));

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

        /// <summary>
        /// 支払締Post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPaymentClosingOneAsync(List<int> purchaseIdList, DateTime? paymentcloseTime, List<int> paymentIdList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Neither list may be null, and the call is refused only when both are empty. The
            // check sits outside the try block, so the catch block and the end log do not run for
            // a refusal.
            if (purchaseIdList.Count == 0 && paymentIdList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/closing_one";
                // Two arrays are built with the same comma join, and idStr is reset between them.
                // For example, purchases 4 and 6 with payment 9 give {"t_purchase_base_id":[4,6],
                // "payment_id":[9], "payment_closing_date":"..."}. An empty list yields [].
                var json = "{\"t_purchase_base_id\":[" ;
                var idStr = "";
                foreach (var id in purchaseIdList)
                {
                    idStr += "," + id.ToString();
                }
                if (idStr != "") json += idStr.Substring(1);
                json += "],";
                json += " \"payment_id\":[" ;
                idStr = "";
                foreach (var id in paymentIdList)
                {
                    idStr += "," + id.ToString();
                }
                if (idStr != "") json += idStr.Substring(1);
                json += "],";
                // The closing date is sent as yyyy-MM-dd, and a null
                // date gives "".
                json += " \"payment_closing_date\":\"" + paymentcloseTime?.ToString(@"yyyy-MM-dd") + "\"}";

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(url, json));

            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace and rethrown, and the finally block
                // still writes the end entry.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 支払締Post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPaymentClosingOneAsync(List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // This overload posts to the same closing_one endpoint but sends purchase ids alone,
            // with no payment_id array and no closing date. Null or empty input is rejected before
            // the try block.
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
                string url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/closing_one";
                // For example, ids 2 and 3 produce the body {"t_purchase_base_id":[2,3]}.
                var json = "{\"t_purchase_base_id\":[";
                var idStr = "";
                foreach (var id in idList)
                {
                    idStr += "," + id.ToString();
                }
                if (idStr != "") json += idStr.Substring(1);

                json += "]}";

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
