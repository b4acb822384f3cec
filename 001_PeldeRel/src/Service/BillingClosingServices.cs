/*
 * Looks up suppliers due for billing closing, then posts a closing request for chosen supplier ids
 * to the t_billing_summaries endpoint. Both methods build their address from
 * ApiSetting.BaseAddress and create a fresh ExcuteHttpClient for each call. Both log a start and
 * an end line through one shared static logger, and log then rethrow any failure. The list lookup
 * is a GET with equality filters, while the closing request sends a JSON body assembled by hand.
 * The two methods share no state beyond the logger, so they can be called in any order.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Livet;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// Holds no state of its own. It derives from the Livet NotificationObject but raises no change
    /// notifications in the shown code.
    /// </summary>
    public class BillingClosingServices:NotificationObject
    {
        #region メンバー変数
        /// <summary>
        /// A single instance is shared by every instance of this service, and NLog names it after
        /// this class.
        /// </summary>
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region 参照API取得データ
        /// <summary>
        /// 締日締処理の検索条件により、締実行の対象を参照する。(API参照)
        /// </summary>
        /// <param name="condition">締日締処理条件</param>
        /// <param name="limit">参照ページ数</param>
        /// <returns>締日データ</returns>
        public async Task<ApiResultModel> GetBillingClosingListAsync(BillingClosingCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_closing";
                var queryStrings = new Dictionary<string, string>();
                // Turns ConditionTypes members into their display names, and each filter value
                // below is prefixed with the Equal one.
                var dicConditionTypes = new EnumDisplayNameConverter(typeof(ConditionTypes));
                // Results are sorted by supplier code whatever filters are set.
                queryStrings.Add("sort", "supplier_cd");
                if (condition.billing_closing_date != null)
                {
                    // Only the day part of the date is sent, formatted yyyy-MM-dd, after the Equal
                    // prefix.
                    queryStrings.Add("billing_closing_date", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.billing_closing_date.Value.ToString("yyyy-MM-dd"));
                }
                // An id whose text form is blank, as a null nullable value gives, is skipped. The
                // inner check also skips 0, so only a set, non-zero id becomes a filter.
                if (!string.IsNullOrWhiteSpace(condition.m_supplier_id.ToString()))
                {
                    if (condition.m_supplier_id != 0)
                        queryStrings.Add("m_supplier_id", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }
                // Both supplier type filters follow the same rule as the supplier id: a blank
                // value or 0 adds no filter.
                if (!string.IsNullOrEmpty(condition.supplier_type1.ToString()))
                {
                    if (condition.supplier_type1 != 0)
                        queryStrings.Add("supplier_type1", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type1);
                }
                if (!string.IsNullOrEmpty(condition.supplier_type2.ToString()))
                {
                    if (condition.supplier_type2 != 0)
                        queryStrings.Add("supplier_type2", string.Format(dicConditionTypes.ConvertToString(ConditionTypes.Equal)) + condition.supplier_type2);
                }
                // limit is passed through unchanged, and a null limit is left to ExcuteHttpClient
                // to handle.
                return await Task.FromResult(await httpClient.GetDataListAsync(url, queryStrings, limit));
            }
            catch (Exception e)
            {
                // The failure is logged with its stack trace and message, then rethrown so the
                // caller still sees it.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion

        #region 更新POSTデータ
        /// <summary>
        /// 請求締日を更新データを登録する。POST
        /// </summary>
        /// <param name="idList">仕入先IDリスト</param>
        /// <param name="bilingcloseTime">請求締日</param>
        /// <returns>データ</returns>
        public async Task<ApiResultModel> PostBillingClosingAsync(List<int> idList, DateTime? bilingcloseTime)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // This check runs before the try block. A null or empty list therefore throws
            // ArgumentException after the start line is logged, and no end line is written.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }
            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/billing_closing";
                /*****<param>作成*****/
                JArray jarray = new JArray();
                // The body is built as text. For example, ids 3 and 7 give tmpCondition ",3,7",
                // and Substring(1) removes the leading comma. The body then begins
                // {"m_supplier_id":[3,7], followed by the closing date field.
                string listCondition = "{\"m_supplier_id\":[";
                string tmpCondition = "";
                foreach (int id in idList)
                {
                    tmpCondition += "," + id;
                }
                if(tmpCondition !="")
                {
                    listCondition+= tmpCondition.Substring(1);
                }
                // The closing date is written as yyyy-MM-dd. A null date yields an empty string.
                listCondition += "], \"billing_closing_date\":\"" + bilingcloseTime?.ToString("yyyy-MM-dd") + "\"}";
                /*****</param>作成*****/
                return await Task.FromResult(await httpClient.PostDataListAsync(url, listCondition));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                // The finally block runs on success and on failure, so every call that passed the
                // argument check logs an end line.
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion 
    }
}
