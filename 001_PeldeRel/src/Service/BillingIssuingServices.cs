/*
 * Looks up suppliers due for bill issuing and posts the billing summaries whose issue flag is to
 * be set. The GET builds equality filters from a BillingIssuingCondition and sorts by supplier
 * code. The POST sends the given list serialized to JSON without changes. Each call creates its
 * own ExcuteHttpClient, logs a start and an end line, and logs then rethrows errors.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    //請求発行Services
    public class BillingIssuingServices:NotificationObject
    {

        #region メンバー変数
        /// <summary>
        /// A single static NLog logger is shared by all instances of this service.
        /// </summary>
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
        #region 参照API取得データ
        /// <summary>
        /// 請求発行の検索条件により、発行の対象を参照する(API参照)
        /// </summary>
        /// <param name="condition">締日締処理条件</param>
        /// <param name="limit">参照ページ数</param>
        /// <returns>仕入先データ</returns>
        public async Task<ApiResultModel> GetBillingIssuingListAsync(Models.BillingIssuingCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                //締日API
                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_issuing";
                var queryStrings = new Dictionary<string, string>();
                // Supplies the operator text that prefixes every filter value sent below.
                var dicConditionTypes = new EnumDisplayNameConverter(typeof(ConditionTypes));
                //検索条件に追加
                queryStrings.Add("sort", "supplier_cd");
                // The filter is added only when a date is set, and it is sent as yyyy-MM-dd after
                // the Equal prefix.
                if (condition.billing_closing_date != null)
                {
                    queryStrings.Add("billing_closing_date", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.billing_closing_date.Value.ToString("yyyy-MM-dd"));
                }

                // Only null skips it; 0 is still sent.
                if (condition.m_supplier_id != null)
                {
                    queryStrings.Add("m_supplier_id", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }

                // Here there is one supplier type filter instead of two. Like the supplier id, it
                // is sent whenever it is not null.
                if (condition.supplier_type != null)
                {
                    queryStrings.Add("supplier_type", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type);
                }

                // The filters and limit go to the same GET helper that the closing lookup uses.
                return await Task.FromResult(await httpClient.GetDataListAsync(url, queryStrings, limit));
            }
            catch (Exception e)
            {
                // The error is logged with its stack trace and rethrown, and the finally block
                // still writes the end line.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion
        #region POSTデータ
        /// <summary>
        /// 請求発行フラグ(API登録)
        /// </summary>
        /// <param name="billingSummaries">対象リスト</param>
        /// <returns>仕入先データ</returns>
        public async Task<ApiResultModel> PostBillingIssueFlagAsync(List<t_billing_summaries> billingSummaries)
        {
            // Unlike the closing POST, this method does no argument check, so an empty list is
            // posted as [].
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/billing_issue_flag";
                // Newtonsoft serializes the list with default settings, giving a JSON array of
                // each summary's public members. A null list becomes the literal null.
                var jsonData = JsonConvert.SerializeObject(billingSummaries);
                return await Task.FromResult(await httpClient.PostDataListAsync(url, jsonData));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                // Writes the end line whether the post succeeded or threw.
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion
    }
}
