/*
 * Queries closing records from the t_confirmation_processes API and reduces them to one latest
 * closing date. GetConfirmationProcessesAsync builds an equality filter on the process type, can
 * add a sort key, and returns the raw ApiResultModel from ExcuteHttpClient. The three date methods
 * each call it on a fresh instance. On status 200 they deserialize the response body into
 * t_confirmation_processes rows and return the greatest closing_date. Any other status, or an
 * empty list, gives null. Only the own-company method shows error dialogs, for responses of 400 or
 * above.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.Service
{
    /// <summary>
    /// 締め情報をサービスクラスです。
    /// </summary>
    public class ConfirmationProcessesServices : NotificationObject
    {
        /// <summary>
        /// API定義
        /// </summary>
        private static class ApiDefinition
        {
            /// <summary>
            /// HTTPステータス
            /// </summary>
            public enum StatusCode
            {
                /// <summary>
                /// Only these three codes are compared. 200 is the success test, and 400 and 500
                /// act as lower bounds for the error branches in
                /// GetLatestConfirmationProcessClosingDate.
                /// </summary>
                OK = 200,
                BadRequest = 400,
                InternalServerError = 500,
            }
        }

        #region プロパティ

        /// <summary>
        /// ロガー
        /// </summary>
        private static Logger Logger { get; } = LogManager.GetCurrentClassLogger();

        #endregion

        #region 定数

        /// <summary>
        /// Relative path appended to ApiSetting.BaseAddress to form the request URL for every query
        /// in this class.
        /// </summary>
        private const string urldeposits = "/api/v1/t_confirmation_processes";
        private const string dbnullstring = "";
        private const string dbnullnumber = "0";
        private const string dbnulldate = "";

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 締め情報取得
        /// </summary>
        /// <param name="limit">最大行数（nullは全行)</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetConfirmationProcessesAsync(ClosingEnum.Process param, int? limit = null, bool sort = false)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var clienthelper = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                // URLを作成する。
                string url = ApiSetting.BaseAddress + urldeposits;

                // パラメータを作成する。
                var property = new Dictionary<string, string>() { { "confirmation_processes_type", "eq:" + ((int)param).ToString() } };

                // The process type is sent as its integer value after an 'eq:' prefix, so an enum
                // value of 2 would give 'eq:2'. Only when sort is true is '-closing_date' added as
                // the sort parameter; otherwise no sort key is sent at all.
                if (sort)
                {
                    property.Add("sort", "-closing_date");
                }

                // リストを取得する。
                return await Task.FromResult(await clienthelper.GetDataListAsync(url, property, limit));
            }
            catch (Exception e)
            {
                // The stack trace and message are logged before the exception goes back to the
                // caller. The finally block writes the end marker both on success and on failure.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 自社締め情報取得最新締め日
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLatestConfirmationProcessClosingDate()
        {
            var servise = new ConfirmationProcessesServices();
            // No limit and no sort are passed, so every own-company closing row is requested and
            // the latest one is chosen locally below.
            var result = await servise.GetConfirmationProcessesAsync(ClosingEnum.Process.OwnCompanyClosing);

            if (result.StatusCode == (int)ApiDefinition.StatusCode.OK)
            {
                // The body is deserialized only on 200. A null or empty list falls through to the
                // final return null without any message.
                var closinglist = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(result.ResponseBody);
                if (closinglist != null &&
                    closinglist.Count > 0)
                {
                    // OrderByDescending followed by First takes the row with the greatest
                    // closing_date, whatever order the response listed the rows in.
                    return closinglist.OrderByDescending(v => v.closing_date).First().closing_date;
                }
            }
            else if (result.StatusCode >= (int)ApiDefinition.StatusCode.InternalServerError)
            {
                // サーバーエラー
                // E0033	内部サーバエラー - {0}
                var errorlist = new List<string>();
                // The 500 test has to come before the 400 test, because any code of 500 or more
                // also satisfies >= 400. A 503 lands here and a 404 in the next branch. The dialog
                // pairs the E0033 text with the result's ErrorMessage.
                errorlist.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "自社締め情報" }));
                errorlist.Add(result.ErrorMessage);
                ShowMessage.ShowMessages(errorlist, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else if (result.StatusCode >= (int)ApiDefinition.StatusCode.BadRequest)
            {
                //通信異常
                //E0070	不正なエラー - 詳細はネットワーク管理者に問い合わせてください
                var errorlist = new List<string>();
                // Any status from 400 to 499 reaches this branch. Here the status code itself is
                // the argument to the E0033 message, and E0070 is added only when the result
                // carries no error text.
                errorlist.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    errorlist.Add(result.ErrorMessage);
                }
                else
                {
                    errorlist.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }
                ShowMessage.ShowMessages(errorlist, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            // Reached after an empty 200 result and after any status below 400 other than 200,
            // such as 0 or 302, in which case no dialog is shown.
            return null;
        }

        /// <summary>
        /// 売掛締め情報の最新の締日を取得
        /// </summary>
        /// <returns>最新の締日</returns>
        public async Task<DateTime?> GetRecentAccountClosingDate()
        {
            var servise = new ConfirmationProcessesServices();
            // With limit 1 and sort, a single row is requested with the '-closing_date' sort key.
            // The local ordering below still picks the greatest date among whatever rows come
            // back.
            var result = await servise.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountClosing, 1, true);
            if (result.StatusCode == (int)ApiDefinition.StatusCode.OK)
            {
                var closinglist = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(result.ResponseBody);
                if (closinglist != null &&
                    closinglist.Count > 0)
                {
                    return closinglist.OrderByDescending(v => v.closing_date).First().closing_date;
                }
            }
            // Unlike the own-company method, this one shows no error dialog, so every non-200
            // status just yields null.
            return null;
        }

        /// <summary>
        /// 買掛締め情報の最新の締日を取得
        /// </summary>
        /// <returns>最新の締日</returns>
        public async Task<DateTime?> GetRecentAccountPayableDate()
        {
            var servise = new ConfirmationProcessesServices();
            // Same flow as GetRecentAccountClosingDate; only the process type changes, to
            // AccountsPayable.
            var result = await servise.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 1, true);
            if (result.StatusCode == (int)ApiDefinition.StatusCode.OK)
            {
                var closinglist = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(result.ResponseBody);
                if (closinglist != null &&
                    closinglist.Count > 0)
                {
                    return closinglist.OrderByDescending(v => v.closing_date).First().closing_date;
                }
            }
            return null;
        }

        #endregion
    }
}
