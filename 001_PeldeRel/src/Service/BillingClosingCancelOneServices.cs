/*
 * Supports undoing one billing closing. A search lists candidate rows from the m_suppliers
 * billing_closing_cancel_one endpoint. A post sends the chosen project, project-summary, payment
 * and payment-summary ids, with the closing date, to the t_billing_summaries closing_cancel_one
 * endpoint. The search turns a BillingClosingCancelOneCondition into filter strings, each prefixed
 * with a ConditionTypes operator name, and always sorts by project_code with a leading minus. Both
 * methods log start and end, and they log and then rethrow any exception raised inside their try
 * block.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using PeldeRel.Helpers;
using System.Threading.Tasks;
using Spire.Pdf;
using Google.Apis.Calendar.v3.Data;
using Livet;

namespace PeldeRel.Service
{
    /// <summary>
    ///一括締め解除テーブルのアクセスサービスクラスです
    /// </summary>
    public class BillingClosingCancelOneServices : NotificationObject
    {
        /// <summary>
        /// ログ情報
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();



        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="condition">条件クラス</param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingClosingCancelOneListAsync(BillingClosingCancelOneCondition Condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                //URL "api/v1/m_suppliers/billing_closing_cancel_one"
                var api = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_closing_cancel_one";

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The converter turns ConditionTypes members into the operator prefixes placed in
                // front of each filter value.
                var displayName = new EnumDisplayNameConverter(typeof(ConditionTypes));

                // ソートオーファー
                parameters.Add("sort", "-project_code");

                //締日
                if (Condition.billing_closing_date != null)
                {
                    // Only the date part is sent, formatted as yyyy-MM-dd, after the Equal
                    // operator text.
                    parameters.Add("billing_closing_date", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + Condition.billing_closing_date.Value.ToString("yyyy-MM-dd"));
                }

                //売上日
                string strDate = "";

                // GetValueOrDefault turns a null date into DateTime.MinValue, so an unset date and
                // MinValue itself are both skipped.
                if (Condition.sales_date_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    strDate += Condition.sales_date_from.Value.ToString("yyyy-MM-dd");
                }

                strDate += ",";

                if (Condition.sales_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    strDate += Condition.sales_date_to.Value.ToString("yyyy-MM-dd");
                }

                // The range text is from,to, and either side may be empty: a from date alone gives
                // "from," and a to date alone gives ",to". With neither date the text is a lone
                // comma and no sales_date filter is added.
                if (strDate != ",")
                {
                    parameters.Add("sales_date", string.Format(displayName.ConvertToString(ConditionTypes.Between)) + strDate);
                }

                //案件ID
                if (!string.IsNullOrEmpty(Condition.t_project_base_id.ToString()))
                {
                    // With the text check above, an id whose text is empty or whose value is 0
                    // adds no filter, so an unset id leaves the search open.
                    if (Condition.t_project_base_id != 0)
                    {
                        parameters.Add("t_project_base_id", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + Condition.t_project_base_id);
                    }
                }

                //取引先ID
                if (!string.IsNullOrEmpty(Condition.m_supplier_id.ToString()))
                {
                    if (Condition.m_supplier_id != 0)
                    {
                        parameters.Add("m_supplier_id", string.Format(displayName.ConvertToString(ConditionTypes.Equal)) + Condition.m_supplier_id);
                    }
                }

                //振込コード
                if (!string.IsNullOrWhiteSpace(Condition.deposit_code))
                {
                    // A blank or whitespace-only code adds nothing; otherwise the code is matched
                    // by prefix, with the operator name taken from GetName instead of the
                    // converter.
                    parameters.Add("deposit_code", ConditionTypes.PrefixSearch.GetName() + Condition.deposit_code.ToString());
                }

                //データリスト取得
                return await Task.FromResult(await excuteClient.GetDataListAsync(api, parameters, limit));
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
        /// 請求締キャンセル
        /// </summary>
        /// <param name="projectIdList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostBillingClosingCancelOneAsync(List<int> projectIdList,List<int> projectSummaryIdList, DateTime? bilingcloseTime,List<int> paymentIdList, List<int> paymentSummaryIdList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            //引数チェック
            if (projectIdList.Count == 0 && paymentIdList.Count == 0)
            {
                // The call is rejected when both the project list and the payment list are empty,
                // while the summary lists may be empty. A null projectIdList throws
                // NullReferenceException on this check. The throw happens before the try, so it is
                // not written to the error log and no end entry follows.
                throw new ArgumentException("実行処理：引数不正！");
            }

            var excuteClient = new ExcuteHttpClient();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/closing_cancel_one";
    
                // 2021/10/12 t_project_base_id対策ソース追加
                string data = "{\"t_project_base_id\":[";
                // The body is written as JSON text by hand, and each id list follows the same
                // pattern: every id is prefixed with a comma, then the first comma is cut off.
                string tmp = "";
                foreach (var projectIdData in projectIdList)
                {
                    tmp += "," + projectIdData.ToString();
                }
                if (tmp != "")
                {
                    // Example: ids 5 and 9 build ",5,9", Substring(1) leaves "5,9", and the result
                    // is "t_project_base_id":[5,9]; an empty list leaves tmp empty and gives [].
                    data += tmp.Substring(1);
                }
                data += "],";

                // 2021/10/12 project_summary_id対策ソース追加
                data += " \"project_summary_id\":[";
                tmp = "";
                foreach (var projectSummaryIdData in projectSummaryIdList)
                {
                    tmp += "," + projectSummaryIdData.ToString();
                }
                if (tmp != "")
                {
                    data += tmp.Substring(1);
                }
                data += "],";

                // 2021/10/12 payment_id対策ソース追加
                data += " \"payment_id\":[";
                tmp = "";
                foreach (var paymentIdData in paymentIdList)
                {
                    tmp += "," + paymentIdData.ToString();
                }
                if (tmp != "")
                {
                    data += tmp.Substring(1);
                }
                data += "],";

                // 2021/10/12 payment_summary_id対策ソース追加
                data += " \"payment_summary_id\":[";
                tmp = "";
                foreach (var paymentSummaryIdData in paymentSummaryIdList)
                {
                    tmp += "," + paymentSummaryIdData.ToString();
                }
                if (tmp != "")
                {
                    data += tmp.Substring(1);
                }
                // Every array ends with a comma because billing_closing_date is always appended as
                // the last member.
                data += "],";

                // The date is written as yyyy-MM-dd, and a null date gives "".
                data += " \"billing_closing_date\":\"" + bilingcloseTime?.ToString("yyyy-MM-dd") + "\"}";

                // The hand-built string is posted as the request body; the ids are ints, so their
                // text holds only digits and minus signs.
                var apiResult = await Task.FromResult(await excuteClient.PostDataListAsync(api, data));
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
    }
}
