/*
 * Fetches the list used for per-project invoice issuing from the REST API. It translates a
 * BillingIssuingOneCondition into a filter dictionary and passes it, with the optional limit, to a
 * fresh ExcuteHttpClient. The filters cover closing date, a sales-date range, project base id,
 * supplier id and a project-code prefix, and the sort order is fixed. Errors are logged and
 * rethrown, and start and end entries frame the call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Livet;
using NLog;

namespace PeldeRel.Service
{
    public class BillingIssuingOneServices : NotificationObject
    {
        /// <summary>
        /// ロガーの取得
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 請求書発行Get
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetBillingIssuingOneListAsync(BillingIssuingOneCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            // 戻り値用配列宣言
            ApiResultModel ReturnList = new ApiResultModel();

            try
            {
                //url
                string url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/billing_issuing_one";
                Dictionary<string, string> conditions = new Dictionary<string, string>();
                EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                conditions.Add("sort", "-project_code");
                // The closing date is sent as yyyy-MM-dd after the Equal operator name. A null
                // date adds no filter.
                if (condition.billing_closing_date != null)
                {
                    conditions.Add("billing_closing_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.billing_closing_date.Value.ToString(@"yyyy-MM-dd"));
                }
                // The sales range becomes "from,to". A null or MinValue bound is left blank, so a
                // to date alone yields ",<to>". When neither bound is set, the bare comma adds no
                // filter.
                string tmpStr = "";
                if(condition.sales_date_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += condition.sales_date_from.Value.ToString(@"yyyy-MM-dd");
                }
                tmpStr += ",";
                if (condition.sales_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    tmpStr += condition.sales_date_to.Value.ToString(@"yyyy-MM-dd");
                }
                if(tmpStr != ",")
                {
                    conditions.Add("sales_date", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Between)) + tmpStr);
                }
                // GetValueOrDefault turns a null id into 0, so null and zero both mean no project
                // filter. The supplier id below follows the same rule.
                if (condition.t_project_base_id.GetValueOrDefault() != 0)
                {
                    conditions.Add("t_project_base_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.t_project_base_id);
                }
                if (condition.m_supplier_id.GetValueOrDefault() != 0)
                {
                    conditions.Add("m_supplier_id", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.Equal)) + condition.m_supplier_id);
                }
                //案件No.（前方一致）
                if (!string.IsNullOrEmpty(condition.project_code))
                {
                    conditions.Add("project_code", string.Format(enumDisplayNameConverter.ConvertToString(ConditionTypes.PrefixSearch)) + condition.project_code);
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
    }
}
