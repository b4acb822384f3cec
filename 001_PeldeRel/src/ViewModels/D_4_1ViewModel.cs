/*
 * Lists billing summaries for issuing. For the checked ones it has the user pick a report form,
 * shows a preview, and when output is chosen opens the output tab and stamps today's issue date on
 * those summaries. Search and SaveBillingIssue each run their API call on a worker thread, with
 * IsBusy bracketing the work. Both send results and error dialogs back through CurrentDispatcher.
 * ExecuteTargets runs on the caller's thread and chains the form-selection dialog, the preview
 * dialog and the output tab in that order. Issue dates are saved only after the preview reports
 * its output button.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.ViewModels.D_5_1ViewModel;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_4_1 請求書発行（一括）のViewModelクラス
    /// </summary>
    public class D_4_1ViewModel : BillingCheckListViewModelBase<BillingIssuingCondition, t_billing_summaries>
    {
        /// <summary>
        /// 画面名
        /// </summary>
        protected override string WindowName => "D_4_1";

        #region メソッド
        /// <summary>
        /// 検索処理
        /// </summary>
        protected override void Search()
        {
            var service = new BillingIssuingServices();
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    // _condition is the inherited search condition and is read when the worker
                    // runs.
                    ApiResultModel result = await service.GetBillingIssuingListAsync(_condition);
                    // On a status of 400 or above, E0033 for "検索" and the server message are shown
                    // in one error dialog. SetDspList is not called, so the current rows remain.
                    if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        // A literal "[]" yields an empty list without deserializing; any other
                        // body is deserialized as it is.
                        var list = "[]".Equals(result.ResponseBody) ? new List<t_billing_summaries>() : JsonConvert.DeserializeObject<List<t_billing_summaries>>(result.ResponseBody);
                        CurrentDispatcher.Invoke(() =>
                        {
                            SetDspList(list);
                        });
                    }
                }
                catch (Exception e)
                {
                    // Exceptions show E0070 on the UI thread first, then are logged.
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                    });
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// 行がチェックされているか
        /// </summary>
        protected override bool IsRowChecked(t_billing_summaries row) => row.IsChecked;

        /// <summary>
        /// 行のチェックを設定します
        /// </summary>
        protected override void SetRowChecked(t_billing_summaries row, bool isChecked) => row.IsChecked = isChecked;

        /// <summary>
        /// チェックした請求書のIDを取得します
        /// </summary>
        protected override List<int> GetTargetIdList()
        {
            // Unlike the one-off closing list, no null filter or Distinct is applied: each checked
            // row contributes its own id, in display order.
            return DspList.Where(x => x.IsChecked).Select(x => x.id.Value).ToList();
        }

        /// <summary>
        /// 帳票を選択してプレビューを起動し、出力したら発行日を更新します（発行）
        /// </summary>
        protected override void ExecuteTargets(List<int> idList)
        {
            using (var vm = new Z_9_2ViewModel())
            {
                // The form tabs come from the PrintForm enum, and key "1" with the standard
                // total-billing name is preselected.
                vm.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                vm.SelectedForm = new KeyValuePair<string, string>("1", EnumDisplayName.GetName(PrintForm.TotalBillingStandard));
                this.Messenger.Raise(new TransitionMessage(vm, "SelectCommand"));
                // A nonzero return code or a cleared selection ends issuing with nothing printed
                // or saved.
                if (vm.ReturnModel.ReturnCode != 0 || vm.SelectedForm == null)
                    return;

                // The selected key string is parsed back into PrintForm. The detail form maps to
                // the F_2 report, and any other form maps to the F_1 standard report.
                PrintForm selectedForm = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)vm.SelectedForm).Key);
                ReportTypes reportType = selectedForm == PrintForm.TotalBillingDetail
                    ? ReportTypes.F_2TotalBillingSlipDetailReport
                    : ReportTypes.F_1TotalBillingSlipStandardReport;

                // The preview receives the chosen report type, the summary IDs and this view
                // model.
                var previewVm = new Z_6_1ViewModel(reportType, idList, this, null);
                this.Messenger.Raise(new TransitionMessage(previewVm, "PreviewCommand"));
                // Any code other than 5 leaves the issue dates unchanged.
                if (previewVm.ReturnModel.ReturnCode == 5)      //5:プレビュー画面の「出力ボタン」押下
                {
                    var window = new Z_6_2Window()
                    {
                        DataContext = new Z_6_2ViewModel(previewVm)
                    };
                    // The output tab opens before the save starts. Because the save runs
                    // asynchronously, the tab stays open whatever the save's outcome.
                    this.OpenTabWithParam("Z_6_2", window, false, null, "");
                    SaveBillingIssue(idList);
                }
            }
        }

        /// <summary>
        /// 請求書の発行日を更新します
        /// </summary>
        private void SaveBillingIssue(List<int> idList)
        {
            var services = new BillingIssuingServices();
            // DateTime.Today is taken once, so every summary gets the same date-only issue date.
            DateTime today = DateTime.Today;
            // Each posted summary carries only its id and billing_issue_date.
            var billingSummaries = idList.Select(id => new t_billing_summaries { id = id, billing_issue_date = today }).ToList();
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    ApiResultModel result = await services.PostBillingIssueFlagAsync(billingSummaries);
                    if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        // The status code is prefixed to the placeholder text. For example, status
                        // 500 gives "500登録".
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + "登録" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                }
                catch (Exception e)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                }
                // Cleared after success, API error or exception alike.
                IsBusy = false;
            });
        }
        #endregion
    }
}
