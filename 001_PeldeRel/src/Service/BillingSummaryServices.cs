/*
 * Reads and writes billing summaries through the t_billing_summaries Web API. The search method
 * maps a t_billing_summaries object, used as a condition, into operator-prefixed filters sorted by
 * billing_no with a leading minus; another method fetches one record by id. Three methods share
 * the /first endpoint: it is read with supplier and closing filters, posted a list of rows whose
 * extra amounts are set to zero, and sent id lists for deletion. A detail-display check queries by
 * an in-list of ids and, unlike the others, returns an empty result instead of throwing when
 * anything fails.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PeldeRel.Helpers;
using System.Threading.Tasks;
using Livet;

namespace PeldeRel.Service
{
    /// <summary>
    ///t_billing_summariesテーブルのアクセスサービスクラスです
    /// </summary>
    public class BillingSummaryServices : NotificationObject
    {
        /// <summary>
        /// ログ情報
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// 検索
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingSummariesAsync(t_billing_summaries Condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                //URL "api/v1/t_billing_summaries"
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries";

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // Operator prefixes for every filter below come from this converter over
                // ConditionTypes.
                var displayName = new EnumDisplayNameConverter(typeof(ConditionTypes));

                parameters.Add("sort", "-billing_no");

                //請求書番号
                if (!String.IsNullOrEmpty(Condition.billing_no))
                {
                    // A null or empty billing number adds nothing; otherwise the number is matched
                    // by prefix.
                    parameters.Add("billing_no", string.Format(displayName.ConvertToString(ConditionTypes.PrefixSearch)) + Condition.billing_no);
                }

                //請求日
                string strDate = "";

                //日付From
                if (Condition.billing_closing_date_from != null)
                {
                    // The from side is tested only for null, while the to side below also skips
                    // DateTime.MinValue, so an explicit MinValue from date is still written.
                    strDate += Condition.billing_closing_date_from.Value.ToString("yyyy-MM-dd");
                }
                strDate += ",";

                //日付To
                if (Condition.billing_closing_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    strDate += Condition.billing_closing_date_to.Value.ToString("yyyy-MM-dd");
                }
                // A range filter is sent when either end is set. The single billing_closing_date2
                // date is used only when both range ends are absent and is ignored otherwise.
                if (strDate != ",")
                {
                    parameters.Add("billing_closing_date", string.Format(displayName.ConvertToString(ConditionTypes.Between)) + strDate);
                }
                else if (Condition.billing_closing_date2 != null) //所定の期間内になければ、一か月条件
                {
                    parameters.Add("billing_closing_date", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + Condition.billing_closing_date2.Value.ToString("yyyy-MM-dd"));
                }

                //締め単位
                if ((Condition.closing_kubun_Bulk ?? 0) != 0)
                {
                    // The two closing flags combine this way: Bulk alone sends closing_kubun 1 and
                    // Individual alone sends 2. Both set, or both unset, send no closing_kubun
                    // filter, and a null flag counts as 0.
                    if ((Condition.closing_kubun_Individual ?? 0) == 0)
                    {
                        parameters.Add("closing_kubun", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + 1);
                    }
                }
                if ((Condition.closing_kubun_Bulk ?? 0) == 0)
                {
                    if ((Condition.closing_kubun_Individual ?? 0) != 0)
                    {
                        parameters.Add("closing_kubun", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + 2);
                    }
                }

                //タイプ
                if ((Condition.is_supplier_type_Continuation ?? 0) != 0)
                {
                    // Supplier type follows the same scheme: Continuation alone gives 1, Glimpse
                    // alone gives 2, and both or neither add no filter.
                    if ((Condition.is_supplier_type_Glimpse ?? 0) == 0)
                    {
                        parameters.Add("supplier_type", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + 1);
                    }
                }
                if ((Condition.is_supplier_type_Continuation ?? 0) == 0)
                {
                    if ((Condition.is_supplier_type_Glimpse ?? 0) != 0)
                    {
                        parameters.Add("supplier_type", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + 2);
                    }
                }

                //取引先ID
                if ((Condition.m_supplier_id ?? 0) != 0)
                {
                    // A null or 0 supplier id is treated as unset.
                    parameters.Add("m_supplier_id", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + Condition.m_supplier_id);
                }

                if (Condition.not_print)
                {
                    // When not_print is true, the filter asks for rows whose not_print equals 0;
                    // when it is false, no not_print filter is sent.
                    parameters.Add("not_print", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + 0);
                }

                //データリスト取得
                return await Task.FromResult(await excuteClient.GetDataListAsync(api, parameters, limit));
            }
            catch (Exception e)
            {
                // A null Condition fails on its first property read inside the try, and that
                // exception is logged here and rethrown.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// サマリーリスト取得
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSummariesAsync(t_billing_summaries param, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/first";
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                // Only non-null values become filters, so with both values null just the sort is
                // sent.
                if (param.m_supplier_id != null)
                {
                    parameters.Add("m_supplier_id", ConditionTypes.Equal.GetName() + param.m_supplier_id);
                }

                if (param.closing_kubun != null)
                {
                    // closing_kubun is sent under the key c_closing_date, not under closing_kubun.
                    parameters.Add("c_closing_date", ConditionTypes.Equal.GetName() + param.closing_kubun);
                }

                // This sort value has no leading minus, unlike the search method's -billing_no.
                parameters.Add("sort", "supplier_cd");

                result = await Task.FromResult(await excuteClient.GetDataListAsync(api, parameters, limit));
                return result;
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// サマリー新規登録
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSummaries(List<t_billing_summaries> param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/first";
                List<Dictionary<string, object>> parameterList = new List<Dictionary<string, object>>();

                foreach (t_billing_summaries p in param)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // A null id leaves the key out entirely, so rows without an id are posted with
                    // no id member, while rows with one carry it.
                    if (p.id != null)
                    {
                        dic["id"] = p.id;
                    }
                    dic["m_supplier_id"] = p.m_supplier_id;
                    dic["closing_kubun"] = p.closing_kubun;
                    dic["billing_amount"] = p.billing_amount;
                    // This date uses slashes, yyyy/MM/dd, unlike the yyyy-MM-dd used in the query
                    // filters, and a null date stays null.
                    dic["billing_closing_date"] = p.billing_closing_date==null? null: p.billing_closing_date.Value.ToString("yyyy/MM/dd");
                    // Only the supplier, closing unit, billing amount and closing date come from
                    // the model; the project id is sent as null and each amount below as 0,
                    // whatever the model holds.
                    dic["t_project_base_id"] = null;
                    dic["last_billing_amount"] = 0;
                    dic["payment_amount"] = 0;
                    dic["brought_forward_amount"] = 0;
                    dic["total_amount"] = 0;
                    dic["tax_amount"] = 0;
                    dic["total_amount_tax_included"] = 0;
                    parameterList.Add(dic);
                }

                // The list becomes a JSON array of objects, and an empty input list gives [].
                var parameters = JsonConvert.SerializeObject(parameterList);

                //データリスト更新
                var apiResult = await Task.FromResult(await excuteClient.PostDataListAsync(api, parameters));
                return apiResult;
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }


        /// <summary>
        /// サマリー削除
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteSummariesAsync(List<int> param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/first";

                // Each int becomes an object with one id member, so ids 3 and 7 give
                // [{"id":3},{"id":7}], which is passed to DeleteDataListAsync.
                var idList = JsonConvert.SerializeObject(param.Select(x => new { id = x }));
                //データリスト更新
                var apiResult = await Task.FromResult(await excuteClient.DeleteDataListAsync(api, idList));
                return apiResult;
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }


        /// <summary>
        /// IDで絞る
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingSummariesByIdAsync(int? id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                //URL "api/v1/t_billing_summaries"
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/" + id;

                // The id is concatenated into the path, and a null id appends nothing, leaving the
                // path ending in a slash; no query parameters are added.
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                //データリスト取得
                return await Task.FromResult(await excuteClient.GetDataListAsync(api, parameters));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 明細表示状態取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDetailDisplayCheck( List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            // The result is created up front so it can be returned unchanged when the request
            // fails.
            var result = new ApiResultModel();

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                //URL "api/v1/t_billing_summaries"
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/detail_display_check?";

                //サマリーId
                parameters.Add("id", string.Format("in:{0}", string.Join(",", idList)));

                //データリスト取得
                result = await excuteClient.GetDataListAsync(api, parameters, 0);
            }
            catch (Exception e)
            {
                // The exception is not rethrown: any failure, a null idList included, ends with
                // the empty ApiResultModel created above being returned.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
            return await Task.FromResult(result);
        }
    }
}
