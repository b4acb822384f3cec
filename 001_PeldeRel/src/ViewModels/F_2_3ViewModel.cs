/*
 * Runs the 送付状 screen on top of F_2ViewModel, with the same pattern-based layout sizing as the
 * purchase slip screen but with an empty Initialize. Saving asks for confirmation, sets IsBusy and
 * posts the slip letter on a worker task. A continuation then handles the result: a fault or an
 * error status shows a message through the UI dispatcher, and a success stores the returned id,
 * clears the changed flag and refreshes the copy used for change detection.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public class F_2_3ViewModel : F_2ViewModel
    {
        public F_2_3ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            NameOfSelf = "送付状";
            NameOfSaveToSelf = this.NameOfSelf + NameOfSaveToSelf;

            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id <= 4 ? 428 : 268;
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id <= 4 ? 890 : 1060;
            IsBusy = false;
        }
        /// <summary>
        /// The empty override means the base class's Initialize logic does not run for this screen.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// 送付状を保存する
        /// </summary>
        protected override void SaveToLetter()
        {
            //保存前確認
            if (!ShowSaveMessage())
            {
                // If the user declines, nothing is sent and IsBusy is left as it was.
                return;
            }

            PurchaseDetailServices purchaseDetailServices = new PurchaseDetailServices();
            ApiResultModel apiResultModel = new ApiResultModel();
            List<string> errMsgList = new List<string>();

            this.IsBusy = true;

            var updateSlipLetterTask = Task.Run(async () =>
            {
                // The letter is linked to the current purchase before posting; if
                // PurchaseDetail.id is null, .Value throws and the task faults, which leads to the
                // E0070 branch below.
                PurchaseDetail.t_purchase_slip_letter.t_purchase_base_id = PurchaseDetail.id.Value;
                apiResultModel = await purchaseDetailServices.PostSlipLettersAsync(PurchaseDetail.t_purchase_slip_letter);
            });

            Task.WhenAll(updateSlipLetterTask).ContinueWith((Task resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // The continuation runs off the UI thread, so every message box is marshalled
                    // through CurrentDispatcher.Invoke.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // Cleared here explicitly because this branch returns before the shared
                        // reset at the end.
                        this.IsBusy = false;
                        return;
                    }
                    else if (apiResultModel.StatusCode >= 500)
                    {
                        // Order matters: 5xx is tested first, and 404 before the general 4xx
                        // branch. For example, 503 shows the server's message, 404 shows E0067,
                        // and 422 shows ErrorMessage, or E0070 when that is empty.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + apiResultModel.StatusCode);
                        errMsgList = new List<string> { apiResultModel.ErrorMessage };
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else if (apiResultModel.StatusCode == 404)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + apiResultModel.StatusCode);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0067);
                        });
                    }
                    else if (apiResultModel.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + apiResultModel.StatusCode);
                        errMsgList = new List<string>();
                        if (!string.IsNullOrEmpty(apiResultModel.ErrorMessage))
                        {
                            errMsgList.Add(apiResultModel.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else
                    {
                        // On success the response body is read as an int, the id of the saved
                        // letter.
                        int result = JsonConvert.DeserializeObject<int>(apiResultModel.ResponseBody);
                        PurchaseDetail.t_purchase_slip_letter.id = result;
                        SetIsChanged(PurchaseDetail.t_purchase_slip_letter, false);

                        //変更判定用にコピーを保持
                        _purchaseDetailCopy.t_purchase_slip_letter = PurchaseDetail.t_purchase_slip_letter.Clone();
                    }
                    // Reached by every non-faulted outcome, error or success, so the screen is
                    // released in each case.
                    this.IsBusy = false;
                }
            });
        }
    }
}
