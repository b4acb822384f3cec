/*
 * Wraps the accounts-receivable summary endpoints of the REST API, with the same shape as the
 * payable service. Conditions and rows become query parameters or JSON bodies, and each call sends
 * them through a fresh ExcuteHttpClient. The "first" resource serves searching, batch saving and
 * batch deleting, while closing and closing-cancel each offer a GET check and a POST carrying a
 * closing date string. Each method logs start and end lines around its request and logs and
 * rethrows failures; the query keys m_supplier_id and supplier_cd are the same names the payable
 * side sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Livet;
using RestSharp;
using NLog;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    public class AccountsReceivableSummaryServices : NotificationObject
    {
        /// <summary>
        /// Static, so every instance and call writes through this one logger.
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 抽出検索
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSummariesAsync(m_suppliersCondition param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/first";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // A zero id leaves out the filter; a chosen id is sent under m_supplier_id with a
                // literal "eq:" prefix.
                if (param.id != 0)
                {
                    //等価
                    sendParam["m_supplier_id"] = string.Format("eq:{0}", param.id);
                }

                // The date filter depends on customer_check and c_closing_date, and a null or zero
                // date counts as unset, so an id of 0 with no date sends an unfiltered request.
                if (param.customer_check)
                {
                    if (param.c_closing_date.GetValueOrDefault() != 0)
                    {
                        //日付の等価
                        sendParam["closing_date"] = string.Format("eq:{0}", param.c_closing_date);
                    }
                }
                // No limit is passed, and the result model from GetDataListAsync is returned as it
                // comes.
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam, null, ""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                // Logged and rethrown so callers still see the error; the end line is still
                // written by finally.
                throw e;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 抽出取得
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSummariesAsync(t_accounts_receivable_summaries param, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/first";

                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // A null supplier id adds no filter; otherwise the value is the display name of
                // ConditionTypes.Equal joined with the id.
                if (param.m_supplier_id != null)
                {
                    //等価
                    sendParam.Add("m_supplier_id", EnumDisplayName.GetName<ConditionTypes>(ConditionTypes.Equal) + param.m_supplier_id);
                }
                // Sorting by supplier_cd is always requested, filtered or not.
                sendParam.Add("sort", "supplier_cd");

                // A null limit hands the row count over to GetDataListAsync.
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam,limit,""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> PostSummaries(List<t_accounts_receivable_summaries> param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/first";
                // One dictionary per row lets id and delete_flag be present only where they apply
                // in the posted JSON array.
                List<Dictionary<string, object>> insertData = new List<Dictionary<string, object>>();
                foreach (t_accounts_receivable_summaries item in param)
                {
                    Dictionary<string, object> query = new Dictionary<string, object>();
                    // Only existing rows carry id; rows without it are posted as new records.
                    if (item.id != null)
                    {
                        query["id"] = item.id;
                    }
                    query["m_supplier_id"] = item.m_supplier_id;

                    // The four current-month figures are always zero in the request, whatever the
                    // item holds; only supplier, balance and closing date are taken from the item.
                    query["current_month_payment_amount"] = 0;
                    query["current_month_adjustment_amount"] = 0;
                    query["current_month_sales_amount"] = 0;
                    query["current_month_tax"] = 0;

                    query["current_accounts_receivable_amount"] = item.current_accounts_receivable_amount;

                    // A null date stays null; in the format, "/" stands for the current culture's
                    // date separator.
                    query["current_closing_date"] = item.current_closing_date?.ToString("yyyy/MM/dd");
                   
                    // A saved row whose date was cleared becomes a logical delete. For example, id
                    // 12 with balance 300 and no date is sent with the placeholder date, balance 0
                    // and delete_flag 1, so it survives the null check below.
                    if (query.ContainsKey("id") && query["current_closing_date"] == null)
                    {
                        query["current_closing_date"] = "1900/01/01";
                        query["current_accounts_receivable_amount"] = 0;
                        query["delete_flag"] = 1;
                    }

                    // NULLチェック
                    if (query["current_accounts_receivable_amount"] != null && query["current_closing_date"] != null)
                    {
                        // Rows lacking a balance or date are dropped without notice, such as a new
                        // row with no date; if all rows are dropped, the POST carries an empty
                        // array.
                        insertData.Add(query);
                    }
                }
                // All kept rows go out together as one JSON array in a single POST.
                var param2 = JsonConvert.SerializeObject(insertData);
                return await Task.FromResult(await c.PostDataListAsync(url, param2));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> DeleteSummariesAsync(List<int> param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/first";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();

                // Each id is wrapped as an object with one id property, so ids 4 and 9 send
                // [{"id":4},{"id":9}], and an empty list sends [].
                var p = JsonConvert.SerializeObject(param.Select(x => new { id = x }));

                // The array is the body of a delete request to the same "first" resource used for
                // search and save.
                return await Task.FromResult(await c.DeleteDataListAsync(url, p));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> CanClosingCancel(string param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/can_cancel_closing";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // The caller's date string is forwarded untouched, so the caller owns its format.
                sendParam.Add("current_closing_date", param);
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam, null, ""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> CheckClosing(DateTime closingDate)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/closing";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // ToShortDateString uses the current culture's short date pattern, so the value
                // sent as closing_date_ym varies with culture and still includes the day.
                sendParam.Add("closing_date_ym", closingDate.ToShortDateString());
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam, null, ""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> PostClosingCancel(string param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/closing_cancel";

                // The body is a JSON object whose only key, current_closing_date, holds the
                // caller's string as given.
                var param2 = JsonConvert.SerializeObject(new Dictionary<string, string>()
                {
                    { "current_closing_date", param}
                });
                return await Task.FromResult(await c.PostDataListAsync(url, param2));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> CheckCancelClosing(DateTime closingDate)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/closing_cancel";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // Same culture-dependent date text as the closing check, sent to the
                // closing-cancel endpoint.
                sendParam.Add("closing_date_ym", closingDate.ToShortDateString());
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam, null, ""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        public async Task<ApiResultModel> PostClosing(string param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_receivable_summaries/closing";

                // Same one-key body as the cancel POST, sent to the closing endpoint.
                var param2 = JsonConvert.SerializeObject(new Dictionary<string, string>()
                {
                    { "current_closing_date", param}
                });
                return await Task.FromResult(await c.PostDataListAsync(url, param2));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {

                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

    }
}
