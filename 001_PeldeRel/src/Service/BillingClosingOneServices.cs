/*
 * Lists projects for per-project billing closing and posts the closing itself to the REST API. The
 * GET method maps a BillingClosingOneCondition to filter key/value pairs, including a
 * between-range on sales date and a deposit-code prefix. The POST method sends project base ids,
 * payment ids and a closing date as a hand-built JSON body. Each call uses a new ExcuteHttpClient
 * and returns its ApiResultModel, and the static logger is the only shared state. Failures are
 * logged and rethrown, and start and end entries frame every call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models.Conditions;
using Livet;
using NLog;
using PeldeRel.Models;

namespace PeldeRel.Service
{
    public class BillingClosingOneServices : NotificationObject
    {
        /// <summary>
        /// ロガーの取得
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 請求締Get
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingClosingOneListAsync(BillingClosingOneCondition Condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {

                //url
                string url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_closing_one";
                Dictionary<string, string> conditions = new Dictionary<string, string>();
                EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                conditions.Add("sort", "-project_code");
                // The closing date is sent as yyyy-MM-dd after the Equal operator name, so the
                // filter carries no time part. A null date adds no filter.
                if (Condition.billing_closing_date != null)
                {
                    conditions.Add("billing_closing_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.billing_closing_date.Value.ToString(@"yyyy-MM-dd"));
                }
                // The sales range is encoded as "from,to", and either side may be empty. A from
                // date alone gives "<from>,", a to date alone gives ",<to>", and both give
                // "<from>,<to>". A bound counts as unset when it is null or DateTime.MinValue,
                // because GetValueOrDefault maps null to MinValue.
                string tmpStr = "";
                if(Condition.sales_date_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += Condition.sales_date_from.Value.ToString(@"yyyy-MM-dd");
                }
                tmpStr += ",";
                if (Condition.sales_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += Condition.sales_date_to.Value.ToString(@"yyyy-MM-dd");
                }
                // A lone comma means neither bound is set, so no sales_date filter is added.
                // Otherwise the range is sent after the Between operator name.
                if(tmpStr != ",")
                {
                    conditions.Add("sales_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Between)) + tmpStr);
                }
                // The project base id and supplier id each add a filter only when their text is
                // non-empty and their value is non-zero, so zero means no filter.
                if (!string.IsNullOrEmpty(Condition.t_project_base_id.ToString()) && Condition.t_project_base_id != 0)
                {
                    conditions.Add("t_project_base_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.t_project_base_id);
                }
                if (!string.IsNullOrEmpty(Condition.m_supplier_id.ToString()) && Condition.m_supplier_id != 0)
                {
                    conditions.Add("m_supplier_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + Condition.m_supplier_id);
                }
                // A whitespace-only deposit code counts as absent. Otherwise the code is matched
                // by prefix, with the operator name taken from EnumDisplayName.GetName rather than
                // from the converter used above.
                if (!string.IsNullOrWhiteSpace(Condition.deposit_code))
                {
                    conditions.Add("deposit_code", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + Condition.deposit_code.ToString());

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
        /// 請求締Post
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostBillingClosingOneAsync(List<int> projectIdList, DateTime? bilingcloseTime, List<int> paymentIdList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // Both lists must be non-null. The call is rejected only when both are empty, so one
            // of the two arrays may be sent as []. Because the check sits before the try block, a
            // rejection skips the error log and the end log.
            if (projectIdList.Count == 0 && paymentIdList.Count == 0)
            {
                throw new ArgumentException("実行処理：引数不正！");
            }
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/closing_one";
                // Both arrays use the same leading-comma join, and idStr is reset between them so
                // the payment ids do not pick up the project ids. For example, projects 1 and 2
                // with no payments give {"t_project_base_id":[1,2], "payment_id":[],
                // "billing_closing_date":"..."}.
                var json = "{\"t_project_base_id\":[";
                var idStr = "";
                foreach (var id in projectIdList)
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
                // The billing closing date is sent as yyyy-MM-dd, and null gives "".
                json += " \"billing_closing_date\":\"" + bilingcloseTime?.ToString(@"yyyy-MM-dd") + "\"}";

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
