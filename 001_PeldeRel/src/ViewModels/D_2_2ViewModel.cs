/*
 * Lists unclosed one-off transactions for the inherited billing-closing condition and closes the
 * projects behind them through BillingClosingOneServices. Closing can start from the screen, for
 * the checked rows, or from RegistExeSuppliers, for every listed project up to a closing date.
 * Search fetches on a worker thread and passes the rows to SetDspList on the dispatcher. The
 * row-check, target-ID and execute overrides plug this screen into the generic check-list base.
 * Both closing paths share GetClosingOneListAsync and PostClosingOneAsync, so they interpret API
 * status and empty bodies the same way.
 */
using System;
using System.Linq;
using Livet.Commands;
using Livet.Messaging;
using System.Collections.Generic;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Enums;
using System.Threading.Tasks;
using PeldeRel.Service;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_2_2 請求締切（一見）のViewModelクラス
    /// </summary>
    public class D_2_2ViewModel : BillingCheckListViewModelBase<BillingClosingOneCondition, BillingClosingCancelOne>
    {
        /// <summary>
        /// 画面名
        /// </summary>
        protected override string WindowName => "D_2_2";

        #region メソッド
        /// <summary>
        /// 検索処理
        /// </summary>
        protected override void Search()
        {
            // IsBusy is set before the worker starts. Both the success path and the catch path
            // fall through to the final reset, so the flag is cleared either way.
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    // _condition is inherited and is read when the worker runs, not when Search
                    // was called.
                    var list = await GetClosingOneListAsync(_condition);
                    // The list feeds the view, so it is applied on the dispatcher rather than on
                    // this thread-pool thread.
                    CurrentDispatcher.Invoke(() =>
                    {
                        SetDspList(list);
                    });
                }
                catch (Exception e)
                {
                    // Every failure ends here, including the InvalidOperationException thrown for
                    // a status of 400 or above. Each one is logged and reported as the generic
                    // E0070 message.
                    Logger.Error(MethodBase.GetCurrentMethod().Name + e.Message);
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// 行がチェックされているか
        /// </summary>
        protected override bool IsRowChecked(BillingClosingCancelOne row) => row.IsChecked;

        /// <summary>
        /// 行のチェックを設定します
        /// </summary>
        protected override void SetRowChecked(BillingClosingCancelOne row, bool isChecked) => row.IsChecked = isChecked;

        /// <summary>
        /// チェックした一見取引の案件IDを取得します
        /// </summary>
        protected override List<int> GetTargetIdList()
        {
            // Only checked rows that have a project ID count, and Distinct merges rows that share
            // a project. For example, checked rows for projects 5, 5 and 7 give [5, 7].
            return DspList.Where(x => x.IsChecked && x.t_project_base_id != null)
                .Select(x => x.t_project_base_id.Value).Distinct().ToList();
        }

        /// <summary>
        /// 請求締めを実行し、結果を表示します（締め）
        /// </summary>
        protected override void ExecuteTargets(List<int> projectIdList)
        {
            // Answering No returns before any busy state or API call.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "請求締め", "実行" }) == DialogResult.No)
            {
                return;
            }
            IsBusy = true;
            ClosingReleaseResult closingResult = null;
            try
            {
                // Task.Run runs the async post off the caller's context, and .Result blocks until
                // it finishes. Any exception arrives as an AggregateException and is caught below.
                closingResult = Task.Run(() => PostClosingOneAsync(projectIdList, _condition.billing_closing_date)).Result;
            }
            catch (Exception e)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + e.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
            }
            IsBusy = false;
            // closingResult stays null only when the call threw. An HTTP error still produces a
            // result object, so its counts reach the dialog.
            if (closingResult == null)
                return;
            using (Z_9_1ViewModel modal = new Z_9_1ViewModel())
            {
                modal.IsPrintCloseFlag = false;
                modal.SuccessCount = closingResult.success_count.ToString();
                modal.ErrorCount = closingResult.error_count.ToString();
                // error_message can be null when the server body omitted it. Otherwise its lines
                // are joined with newlines.
                if (closingResult.error_message != null)
                {
                    modal.ErrorMessage = string.Join("\n", closingResult.error_message);
                }
                Messenger.Raise(new TransitionMessage(modal, "ResultCommand"));
            }
            // Searching again makes the list reflect the closing just run.
            SearchCommand.Execute();
        }

        /// <summary>
        /// 締日までの未締めの一見取引をすべて締めます（売掛締めから呼ばれる）
        /// </summary>
        /// <param name="closingDate">締日</param>
        /// <returns>エラーメッセージ</returns>
        public List<string> RegistExeSuppliers(DateTime? closingDate)
        {
            var msgList = new List<string>();
            // Only sales_date_to is set, so this search is bounded by the closing date and by no
            // other condition field.
            var condition = new BillingClosingOneCondition() { sales_date_to = closingDate };
            // Unlike Search, this fetch is not wrapped in try/catch. An API error propagates to
            // the caller as an AggregateException.
            var list = Task.Run(() => GetClosingOneListAsync(condition)).Result;
            List<int> projectIdList = list.Where(x => x.t_project_base_id != null)
                .Select(x => x.t_project_base_id.Value).Distinct().ToList();
            // With no project IDs, no post is sent and an empty message list is returned.
            if (projectIdList.Count == 0)
            {
                return msgList;
            }
            var closingResult = Task.Run(() => PostClosingOneAsync(projectIdList, closingDate)).Result;
            // Only error messages are handed back; success and error counts are dropped.
            if (closingResult?.error_message != null)
            {
                msgList.AddRange(closingResult.error_message);
            }
            return msgList;
        }

        /// <summary>
        /// 一見取引の締め対象を取得します
        /// </summary>
        private async Task<List<BillingClosingCancelOne>> GetClosingOneListAsync(BillingClosingOneCondition condition)
        {
            var service = new BillingClosingOneServices();
            ApiResultModel result = await service.GetBillingClosingOneListAsync(condition);
            // A status of 400 or above becomes an exception carrying the server message. Each
            // caller then decides whether to show a dialog or let it propagate.
            if (result.StatusCode >= 400)
            {
                throw new InvalidOperationException(result.ErrorMessage);
            }
            // An empty body or a literal "[]" returns an empty list without deserializing.
            if (string.IsNullOrEmpty(result.ResponseBody) || "[]".Equals(result.ResponseBody))
            {
                return new List<BillingClosingCancelOne>();
            }
            return JsonConvert.DeserializeObject<List<BillingClosingCancelOne>>(result.ResponseBody);
        }

        /// <summary>
        /// 一見取引の締めを実行します
        /// </summary>
        private async Task<ClosingReleaseResult> PostClosingOneAsync(List<int> projectIdList, DateTime? closingDate)
        {
            var service = new BillingClosingOneServices();
            // The third argument is always a new, empty list.
            ApiResultModel result = await service.PostBillingClosingOneAsync(projectIdList, closingDate, new List<int>());
            // An HTTP error is returned as a result, not thrown, and every requested project
            // counts as an error. For example, 4 IDs give error_count 4, with the E0033 text and
            // the server message as its two lines.
            if (result.StatusCode >= 400)
            {
                return new ClosingReleaseResult()
                {
                    error_count = projectIdList.Count,
                    error_message = new List<string>() { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }), result.ErrorMessage },
                };
            }
            if (string.IsNullOrEmpty(result.ResponseBody) || "[]".Equals(result.ResponseBody))
            {
                // An empty body gives default counts and an empty message list, which callers
                // treat as no errors.
                return new ClosingReleaseResult() { error_message = new List<string>() };
            }
            return JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
        }
        #endregion
    }
}
