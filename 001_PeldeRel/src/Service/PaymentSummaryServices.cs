using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System;
using System.Collections.Generic;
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
                    parameters.Add("payment_closing_date", displayName.ConvertToString(ConditionTypes.Between) + strDate);
                }
                else if (Condition.payment_closing_date2 != null)
                {
                    parameters.Add("payment_closing_date", displayName.ConvertToString(ConditionTypes.Equal) + Condition.payment_closing_date2.Value.ToString("yyyy-MM-dd"));
                }

                //締め単位
                if ((Condition.closing_kubun_Bulk ?? 0) != 0 && (Condition.closing_kubun_Individual ?? 0) == 0)
                {
                    parameters.Add("closing_kubun", displayName.ConvertToString(ConditionTypes.Equal) + 1);
                }
                if ((Condition.closing_kubun_Bulk ?? 0) == 0 && (Condition.closing_kubun_Individual ?? 0) != 0)
                {
                    parameters.Add("closing_kubun", displayName.ConvertToString(ConditionTypes.Equal) + 2);
                }

                //タイプ
                if ((Condition.is_supplier_type_Continuation ?? 0) != 0 && (Condition.is_supplier_type_Glimpse ?? 0) == 0)
                {
                    parameters.Add("supplier_type", displayName.ConvertToString(ConditionTypes.Equal) + 1);
                }
                if ((Condition.is_supplier_type_Continuation ?? 0) == 0 && (Condition.is_supplier_type_Glimpse ?? 0) != 0)
                {
                    parameters.Add("supplier_type", displayName.ConvertToString(ConditionTypes.Equal) + 2);
                }

                //取引先ID
                if ((Condition.m_supplier_id ?? 0) != 0)
                {
                    parameters.Add("m_supplier_id", displayName.ConvertToString(ConditionTypes.Equal) + Condition.m_supplier_id);
                }

                if (Condition.not_print)
                {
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
            var result = new ApiResultModel();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/detail_display_check?";
                var parameters = new Dictionary<string, string>();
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
        /// L3帳票検索
        /// </summary>
        public Task<SearchApiResponse<PaymentL3>> SearchPaymentL3Async(ConditionBase condition)
        {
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
