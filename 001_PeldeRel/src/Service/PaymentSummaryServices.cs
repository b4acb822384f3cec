/*
 * Wraps the WebAPI endpoints for payment summaries: a filtered search, a single read, a detail
 * display check, first-balance records under the first sub-path, and two report searches. Search
 * conditions become query strings whose values start with the display name of a ConditionTypes
 * member, followed by the operand. The first-balance methods share FirstAsync, which makes one
 * ExcuteHttpClient, logs start and end, and logs and rethrows failures. GetDetailDisplayCheck
 * differs: it logs a failure and returns an empty ApiResultModel instead of throwing. Logging uses
 * _logger from the base class.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    ///t_payment_summariesテーブルのアクセスサービスクラスです
    /// </summary>
    public class PaymentSummaryServices : ServiceBase
    {
        /// <summary>
        /// 検索
        /// </summary>
        public async Task<ApiResultModel> GetPaymentSummariesAsync(t_payment_summariesCondition Condition, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries";

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                var displayName = new EnumDisplayNameConverter(typeof(ConditionTypes));

                parameters.Add("sort", "-payment_no");

                //支払書番号
                if (!String.IsNullOrEmpty(Condition.payment_no))
                {
                    // Payment number uses the PrefixSearch operator; an empty or null number adds
                    // no filter.
                    parameters.Add("payment_no", displayName.ConvertToString(ConditionTypes.PrefixSearch) + Condition.payment_no);
                }

                //支払締日
                string strDate = "";
                if (Condition.payment_closing_date_from != null)
                {
                    strDate += Condition.payment_closing_date_from.Value.ToString("yyyy-MM-dd");
                }
                strDate += ",";
                if (Condition.payment_closing_date_to != null)
                {
                    strDate += Condition.payment_closing_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (strDate != ",")
                {
                    // The from/to range wins. payment_closing_date2 is used as an exact date only
                    // when both range ends are null, so filling either end ignores it.
                    parameters.Add("payment_closing_date", displayName.ConvertToString(ConditionTypes.Between) + strDate);
                }
                else if (Condition.payment_closing_date2 != null)
                {
                    parameters.Add("payment_closing_date", displayName.ConvertToString(ConditionTypes.Equal) + Condition.payment_closing_date2.Value.ToString("yyyy-MM-dd"));
                }

                //締め単位
                if ((Condition.closing_kubun_Bulk ?? 0) != 0 && (Condition.closing_kubun_Individual ?? 0) == 0)
                {
                    // Closing unit is filtered only when exactly one box is set, with null
                    // counting as 0. Bulk alone sends 1, Individual alone sends 2, and both or
                    // neither send no closing_kubun filter.
                    parameters.Add("closing_kubun", displayName.ConvertToString(ConditionTypes.Equal) + 1);
                }
                if ((Condition.closing_kubun_Bulk ?? 0) == 0 && (Condition.closing_kubun_Individual ?? 0) != 0)
                {
                    parameters.Add("closing_kubun", displayName.ConvertToString(ConditionTypes.Equal) + 2);
                }

                //タイプ
                if ((Condition.is_supplier_type_Continuation ?? 0) != 0 && (Condition.is_supplier_type_Glimpse ?? 0) == 0)
                {
                    // Supplier type uses the same one-of-two rule: Continuation alone sends 1,
                    // Glimpse alone sends 2, and both or neither send nothing.
                    parameters.Add("supplier_type", displayName.ConvertToString(ConditionTypes.Equal) + 1);
                }
                if ((Condition.is_supplier_type_Continuation ?? 0) == 0 && (Condition.is_supplier_type_Glimpse ?? 0) != 0)
                {
                    parameters.Add("supplier_type", displayName.ConvertToString(ConditionTypes.Equal) + 2);
                }

                //取引先ID
                if ((Condition.m_supplier_id ?? 0) != 0)
                {
                    // Null and 0 both skip the supplier filter.
                    parameters.Add("m_supplier_id", displayName.ConvertToString(ConditionTypes.Equal) + Condition.m_supplier_id);
                }

                if (Condition.not_print)
                {
                    // When not_print is true, an equality filter with 0 is added; false adds
                    // nothing at all, not a filter with 1.
                    parameters.Add("not_print", displayName.ConvertToString(ConditionTypes.Equal) + 0);
                }

                return await excuteClient.GetDataListAsync(api, parameters, limit);
            }
            catch (Exception e)
            {
                _logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// IDで1件取得
        /// </summary>
        public async Task<ApiResultModel> GetPaymentSummariesByIdAsync(int? id)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                // A null id concatenates as an empty string, so the request then goes to the path
                // ending in a bare slash.
                var api = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/" + id;
                return await excuteClient.GetDataListAsync(api, new Dictionary<string, string>());
            }
            catch (Exception e)
            {
                _logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 明細表示可否チェック（200 のとき表示可）
        /// </summary>
        public async Task<ApiResultModel> GetDetailDisplayCheck(List<int> idList)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            // Created before the try so a non-null result is always returned. Because the catch
            // does not rethrow, callers get this empty model when the request fails.
            var result = new ApiResultModel();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/detail_display_check?";
                var parameters = new Dictionary<string, string>();
                // All ids go as one value, so [2, 8] becomes in:2,8, and an empty list sends in:
                // with nothing after it.
                parameters.Add("id", string.Format("in:{0}", string.Join(",", idList)));

                result = await excuteClient.GetDataListAsync(api, parameters, 0);
            }
            catch (Exception e)
            {
                _logger.Error(e.StackTrace + ":" + e.Message);
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
            return result;
        }

        /// <summary>
        /// 初回残高リスト取得
        /// </summary>
        public Task<ApiResultModel> GetSummariesAsync(t_payment_summaries_first param, int? limit = null)
        {
            var parameters = new Dictionary<string, string>();
            if (param.m_supplier_id != null)
            {
                parameters.Add("m_supplier_id", ConditionTypes.Equal.GetName() + param.m_supplier_id);
            }
            if (param.closing_kubun != null)
            {
                // closing_kubun is sent under the query name c_closing_date.
                parameters.Add("c_closing_date", ConditionTypes.Equal.GetName() + param.closing_kubun);
            }
            parameters.Add("sort", "supplier_cd");
            return FirstAsync(client => client.GetDataListAsync(FirstApi, parameters, limit));
        }

        /// <summary>
        /// 初回残高登録（idの無い行は新規、ある行は更新）
        /// </summary>
        public Task<ApiResultModel> PostSummaries(List<t_payment_summaries_first> param)
        {
            var parameterList = param.Select(p =>
            {
                var dic = new Dictionary<string, object>();
                // Rows without an id carry no id key at all. The other four keys are always
                // written, with null values included.
                if (p.id != null)
                {
                    dic["id"] = p.id;
                }
                dic["m_supplier_id"] = p.m_supplier_id;
                dic["closing_kubun"] = p.closing_kubun;
                dic["payment_amount"] = p.payment_amount;
                // Formatted yyyy/MM/dd with slashes, unlike the yyyy-MM-dd used in query strings;
                // a null date stays null in the JSON.
                dic["payment_closing_date"] = p.payment_closing_date == null ? null : p.payment_closing_date.Value.ToString("yyyy/MM/dd");
                return dic;
            }).ToList();
            return FirstAsync(client => client.PostDataListAsync(FirstApi, JsonConvert.SerializeObject(parameterList)));
        }

        /// <summary>
        /// 初回残高削除
        /// </summary>
        public Task<ApiResultModel> DeleteSummariesAsync(List<int> param)
        {
            // Each int becomes an anonymous object, so [3, 5] is serialized as
            // [{"id":3},{"id":5}], with numeric ids rather than strings.
            return FirstAsync(client => client.DeleteDataListAsync(FirstApi, JsonConvert.SerializeObject(param.Select(x => new { id = x }))));
        }

        /// <summary>
        /// Recomputed from ApiSetting.BaseAddress on each access.
        /// </summary>
        private static string FirstApi => ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/first";

        /// <summary>
        /// 初回残高APIの呼び出し（開始・終了・エラーをログに残す）
        /// </summary>
        private async Task<ApiResultModel> FirstAsync(Func<ExcuteHttpClient, Task<ApiResultModel>> call)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                // The client is created inside the try, only when the call runs, so a failure
                // while creating it or sending the request is logged and rethrown.
                return await call(new ExcuteHttpClient());
            }
            catch (Exception e)
            {
                _logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// L3帳票検索
        /// </summary>
        public Task<SearchApiResponse<PaymentL3>> SearchPaymentL3Async(ConditionBase condition)
        {
            // Only the path is passed, without ApiSetting.BaseAddress, and the PaymentL3 type
            // argument fixes the type of the rows returned.
            return this.SearchRepostsAsync<PaymentL3>("/api/v1/reports/L3", condition);
        }

        /// <summary>
        /// L4帳票検索
        /// </summary>
        public Task<SearchApiResponse<PaymentL4>> SearchPaymentL4Async(ConditionBase condition)
        {
            return this.SearchRepostsAsync<PaymentL4>("/api/v1/reports/L4", condition);
        }
    }
}
