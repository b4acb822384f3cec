/*
 * Sends closing-period requests for t_accounts_summaries to the Web API: one GET checks the last
 * closing date, and two POSTs confirm or cancel a closing. Each method reads the closing-date
 * category from the logged-in user's own company in PeldeRelWindow.CurrentProperties. It pairs
 * that category with the caller's year-month string and passes both as parameters to a new
 * ExcuteHttpClient. Start and end are logged around each request, and any exception raised inside
 * the try block is logged with its stack trace and rethrown to the caller.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Helpers;
using System.Windows;
using Livet;

namespace PeldeRel.Service
{
    /// <summary>
    ///t_accounts_summariesテーブルのアクセスサービスクラスです
    /// </summary>
    public class AccountsSummaryServices : NotificationObject
    {
        /// <summary>
        /// ログ情報
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();




        /// <summary>
        /// 支払処理：最終締日チェック
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> CheckLastClosingDateAsync(string param, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_accounts_summaries/check_last_closing_date";
                var parameters = new Dictionary<string, string>();
                // Needs "LoginInfo" in PeldeRelWindow.CurrentProperties to hold an m_login_users;
                // if the key is absent the lookup throws, and if the value is another type the
                // cast throws.
                var countClosingDateKubun = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                // .Value throws InvalidOperationException when the company's closing_date_kubun is
                // null, and a null m_own_company throws NullReferenceException; both reach the
                // catch below and are rethrown.
                int ClosingDateKubun = countClosingDateKubun.m_own_company.closing_date_kubun.Value;
                parameters["closing_date_kubun"] = ClosingDateKubun.ToString();
                // A null year-month is sent as an empty string instead of leaving the key out, so
                // the request carries both parameters.
                parameters["closing_date_ym"] = param ?? "";
                // limit is passed straight to the client, and awaiting Task.FromResult of the
                // already awaited result hands back the same ApiResultModel.
                return await Task.FromResult(await excuteClient.GetDataListAsync(api, parameters, limit));
            }
            catch (Exception e)
            {
                // The failure is logged here before it is rethrown, so it is recorded even if the
                // caller swallows it.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                // This runs whether the request returns or throws, so it pairs with the start
                // entry.
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 支払確定
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostConfirmedClosing(string param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_accounts_summaries/confirmed_closing";
                var parameters = new Dictionary<string, string>();
                // This is the same LoginInfo lookup and cast as in the check method, so a missing
                // or wrongly typed entry throws here too.
                var countClosingDateKubun = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                int ClosingDateKubun = countClosingDateKubun.m_own_company.closing_date_kubun.Value;
                parameters["closing_date_kubun"] = ClosingDateKubun.ToString();
                parameters["closing_date_ym"] = param ?? "";
                // Unlike the check method, no limit is passed; the same two parameters go in a
                // POST to the confirm endpoint.
                return await Task.FromResult(await excuteClient.PostDataListAsync(api, parameters));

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
        /// 支払キャンセル
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostConfirmedClosingCancel(string param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();

            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/t_accounts_summaries/confirmed_closing_cancel";
                var parameters = new Dictionary<string, string>();
                var countClosingDateKubun = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                int ClosingDateKubun = countClosingDateKubun.m_own_company.closing_date_kubun.Value;
                parameters["closing_date_kubun"] = ClosingDateKubun.ToString();
                parameters["closing_date_ym"] = param ?? "";
                // This differs from PostConfirmedClosing only in the endpoint path, so undoing a
                // closing takes the same year-month that was confirmed.
                return await Task.FromResult(await excuteClient.PostDataListAsync(api, parameters));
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
