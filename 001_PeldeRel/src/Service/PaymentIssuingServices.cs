/*
 * Queries the WebAPI for payment statement issue targets, either grouped per supplier or as
 * individual purchases, and posts back which statements were issued. The two query methods turn a
 * condition object into a dictionary of query strings. Each value is the display name of a
 * ConditionTypes member followed by the operand, and the dictionary goes with the optional limit
 * to GetDataListAsync. Filters whose input is absent are left out entirely. Every method uses its
 * own client, logs start and end, and logs and rethrows errors.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 支払明細書発行（取引先単位・個別）のアクセスサービスクラスです
    /// </summary>
    public class PaymentIssuingServices : NotificationObject
    {
        #region メンバー変数
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region 参照API取得データ
        /// <summary>
        /// 支払明細書発行対象（取引先単位）を取得
        /// </summary>
        public async Task<ApiResultModel> GetPaymentIssuingAsync(PaymentIssuingCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_issuing";
                var queryStrings = new Dictionary<string, string>();
                var dicConditionTypes = new EnumDisplayNameConverter(typeof(ConditionTypes));
                // The sort key is always sent and fixed to supplier code; each filter below is
                // added only when its value is present.
                queryStrings.Add("sort", "supplier_cd");
                if (condition.payment_closing_date != null)
                {
                    // Sent as the Equal prefix plus the date in yyyy-MM-dd form, which drops any
                    // time of day.
                    queryStrings.Add("payment_closing_date", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.payment_closing_date.Value.ToString("yyyy-MM-dd"));
                }

                if (condition.m_supplier_id != null)
                {
                    // Only null is excluded here, so a supplier id of 0 is still sent, unlike in
                    // the individual query below.
                    queryStrings.Add("m_supplier_id", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }

                if (!string.IsNullOrEmpty(condition.supplier_type))
                {
                    // An empty supplier_type string is treated like null and omitted.
                    queryStrings.Add("supplier_type", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type);
                }

                return await httpClient.GetDataListAsync(url, queryStrings, limit);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 支払明細書発行対象（個別）を取得
        /// </summary>
        public async Task<ApiResultModel> GetPaymentIssuingoneAsync(PaymentIssuingOneCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/payment_issuing_one";
                var queryStrings = new Dictionary<string, string>();
                var dicConditionTypes = new EnumDisplayNameConverter(typeof(ConditionTypes));
                queryStrings.Add("sort", "-purchase_code");
                if (condition.payment_closing_date != null)
                {
                    queryStrings.Add("payment_closing_date", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.payment_closing_date.Value.ToString("yyyy-MM-dd"));
                }
                // Builds the purchase_date range as from,to. With only the start set it becomes
                // yyyy-MM-dd followed by a comma, and with only the end set it becomes a comma
                // followed by yyyy-MM-dd. With neither set, the string is just a comma and the
                // filter is skipped.
                string tmpStr = "";
                if (condition.purchase_date_from.HasValue)
                {
                    tmpStr += condition.purchase_date_from.Value.ToString("yyyy-MM-dd");
                }
                tmpStr += ",";
                if (condition.purchase_date_to.HasValue)
                {
                    tmpStr += condition.purchase_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (tmpStr != ",")
                {
                    queryStrings.Add("purchase_date", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Between)) + tmpStr);
                }
                // GetValueOrDefault turns null into 0, so both null and 0 leave this filter out;
                // the same holds for m_supplier_id below.
                if (condition.t_purchase_base_id.GetValueOrDefault() != 0)
                {
                    queryStrings.Add("t_purchase_base_id", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.t_purchase_base_id);
                }
                if (condition.m_supplier_id.GetValueOrDefault() != 0)
                {
                    queryStrings.Add("m_supplier_id", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }

                return await httpClient.GetDataListAsync(url, queryStrings, limit);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion

        #region POSTデータ
        /// <summary>
        /// 支払明細書の発行日を登録
        /// </summary>
        public async Task<ApiResultModel> PostPaymentIssueFlagAsync(List<t_payment_summaries> paymentSummaries)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/payment_issue_flag";
                // The whole list is serialized as one JSON array and posted in a single request;
                // an empty list posts [].
                var jsonData = JsonConvert.SerializeObject(paymentSummaries);
                return await httpClient.PostDataListAsync(url, jsonData);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion
    }
}
