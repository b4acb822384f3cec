/*
 * Wraps the accounts-payable summary endpoints of the REST API. It turns typed conditions and rows
 * into query parameters or JSON bodies and hands them to a new ExcuteHttpClient on each call.
 * Searches, the batch save and the batch delete all target the same "first" resource. Closing and
 * closing-cancel each pair a GET check with a POST that carries only a closing date string. Every
 * method logs a start line, logs and rethrows any exception, and logs an end line from finally, so
 * the end line is written even when the request fails; the static logger is the only shared state.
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
    public class AccountsPayableSummaryServices : NotificationObject
    {
        /// <summary>
        /// Static, so one logger serves every instance and every call of this class.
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
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/first";
                
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // An id of 0 means no supplier was chosen, so the supplier filter is left out and
                // the search is not narrowed by supplier.
                if (param.id != 0)
                {
                    //等価
                    sendParam["m_supplier_id"] = string.Format("eq:{0}",param.id);
                }

                // The date filter is honoured only while supplier_check is set, and a null or zero
                // s_closing_date counts as unset; with id 0 and no date the request goes out with
                // no filters at all.
                if (param.supplier_check)
                {
                    if (param.s_closing_date.GetValueOrDefault() != 0)
                    {
                        //日付の等価
                        sendParam["closing_date"] = string.Format("eq:{0}", param.s_closing_date);
                    }
                }

                // The null limit and empty string go straight to GetDataListAsync, and the result
                // model it builds is returned unchanged.
                return await Task.FromResult(await c.GetDataListAsync(url, sendParam, null, ""));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                // Rethrown after logging so the caller still sees the failure; the finally block
                // writes the end line either way.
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
        public async Task<ApiResultModel> GetSummariesAsync(t_accounts_payable_summaries param, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/first";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // A null supplier id sends no filter; otherwise the value is the display name of
                // ConditionTypes.Equal followed by the id, while the other overload writes its
                // "eq:" prefix literally.
                if (param.m_supplier_id != null)
                {
                    //等価
                    sendParam.Add("m_supplier_id", EnumDisplayName.GetName<ConditionTypes>(ConditionTypes.Equal) + param.m_supplier_id);
                }
                // Sort is always added, so rows come back ordered by supplier_cd even when no
                // supplier filter is set.
                sendParam.Add("sort", "supplier_cd");
                // limit is passed through as given; null leaves the row count to GetDataListAsync.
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

        public async Task<ApiResultModel> PostSummaries(List<t_accounts_payable_summaries> param)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/first";

                // Each row becomes its own dictionary so optional keys such as id and delete_flag
                // can appear on some objects of the posted JSON array and not on others.
                List<Dictionary<string, object>> insertData = new List<Dictionary<string, object>>();
                foreach (t_accounts_payable_summaries item in param)
                {
                    Dictionary<string, object> query = new Dictionary<string, object>();
                    // id is sent only for an existing row; a row without it goes to the server as
                    // a new record.
                    if (item.id != null)
                    {
                        query["id"] = item.id;
                    }
                    query["m_supplier_id"] = item.m_supplier_id;

                    // The four current-month totals are always sent as zero whatever the item
                    // holds; only supplier, balance and closing date come from the item.
                    query["current_month_withdrawal_amount"] = 0;
                    query["current_month_adjustment_amount"] = 0;
                    query["current_month_stocking_amount"] = 0;
                    query["current_month_tax"] = 0;

                    query["current_accounts_payable_amount"] = item.current_accounts_payable_amount;

                    // A missing date stays null here. In the custom format, "/" becomes the
                    // current culture's date separator.
                    query["current_closing_date"] = item.current_closing_date?.ToString("yyyy/MM/dd");
                   
                    // An existing row whose closing date was cleared is sent as a logical delete
                    // instead of being dropped. For example, id 7 with balance 500 and no date is
                    // posted with the placeholder date, balance 0 and delete_flag 1, which also
                    // lets it pass the null check below.
                    if (query.ContainsKey("id") && query["current_closing_date"] == null)
                    {
                        query["current_closing_date"] = "1900/01/01";
                        query["current_accounts_payable_amount"] = 0;
                        query["delete_flag"] = 1;
                    }
                    // NULLチェック
                    if (query["current_accounts_payable_amount"] != null && query["current_closing_date"] != null)
                    {
                        // Rows still missing a balance or a date are skipped without notice, such
                        // as a new row with no closing date or any row with a null balance; if
                        // every row is skipped, an empty array is posted.
                        insertData.Add(query);
                    }
                }

                // The whole batch is serialized as one JSON array and sent in a single POST.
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
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/first";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();

                // Each id becomes an object with one id property, so ids 3 and 8 give
                // [{"id":3},{"id":8}]; an empty list sends [].
                var p = JsonConvert.SerializeObject(param.Select(x => new { id = x }));

                // The array is the body of a delete request to the same "first" resource used for
                // searching and saving.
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
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/can_cancel_closing";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // The date string is sent exactly as given, with no parsing, so its format is up
                // to the caller.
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

        public async Task<ApiResultModel> CheckCancelClosing(DateTime closingDate)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/closing_cancel";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // ToShortDateString follows the current culture's short date pattern, so the text
                // sent as closing_date_ym depends on that culture and includes the day, not just
                // year and month.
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
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/closing_cancel";

                // The body is a JSON object with the single key current_closing_date holding the
                // caller's string unchanged.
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

        public async Task<ApiResultModel> CheckClosing(DateTime closingDate)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var c = new ExcuteHttpClient();

            try
            {
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/closing";
                Dictionary<string, string> sendParam = new Dictionary<string, string>();
                // Same culture-dependent conversion as the cancel check; only the endpoint
                // differs.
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
                string url = ApiSetting.BaseAddress + @"/api/v1/t_accounts_payable_summaries/closing";

                // Same one-key body as the closing-cancel POST, sent to the closing endpoint.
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
