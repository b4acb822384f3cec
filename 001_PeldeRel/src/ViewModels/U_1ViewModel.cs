/*
 * Drives a screen that runs the confirmed closing for months up to a chosen closing date, or
 * cancels confirmed months back down to it, through remote services. Changing the combo box
 * between the two modes reloads the confirmation records through getConfirmationProcesses.
 * setDispClosingDate then turns those records into the proposed closing date, which validation and
 * the Execute button's enabled state depend on. ExecuteCommand first walks the months in between,
 * one at a time, through ExecuteClosing or ExecuteClosingCancel and stops at the first month that
 * reports errors. It then hands the chosen month to ExecuteClosingClosingCancel, which shows the
 * result and reloads the screen. Network calls run on thread-pool tasks, some bounded by 20-second
 * waits and others finished in continuations that show their message boxes through
 * CurrentDispatcher, while IsBusy, RecentAccountClosingDate and the cached confirmation records
 * are shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeldeRel;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using Livet.EventListeners;
using Newtonsoft.Json;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using static PeldeRel.Helpers.ShowMessage;
using System.ComponentModel;
using Livet.Commands;
using Livet.Messaging;
using PeldeRel.Helpers;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 確定締めViewModel
    /// </summary>
    public class U_1ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region constructor

        public U_1ViewModel()
        {
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, and
            // background continuations later show message boxes through it, so the view model has
            // to be created on the thread that owns the window.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Initialize runs inside the constructor, so construction waits up to 20 seconds for
            // the lookup of the latest closing date.
            Initialize();
         }
        #endregion


        #region public methods
        /// <summary>
        /// 画面初期化
        /// </summary>
        public override void Initialize()
        {
            // IsBusy stays set until the asynchronous reload, started by the
            // SelectedClosingProcess assignment at the end of this method, clears it in its
            // continuation.
            IsBusy = true;
            // Replaces the base ReturnModel with a fresh collection that carries these codes
            // before any lookup runs.
            _returnModel = new PeldeRel.Models.Common.CommonPageDataCollection()
            { ReturnCode = 9, ProcessingFlag = 2 };

            // The latest confirmed closing date feeds both DispClosingDateValidation and the month
            // walk in ExecuteCommand. Wait(20000) blocks for at most 20 seconds. On timeout the
            // task keeps running and may assign RecentAccountClosingDate later, and an exception
            // from the lookup is rethrown from Wait wrapped in an AggregateException.
            Task.Run(async () =>
            {
                // 直近の締め日を取得する
                var BCservices = new ConfirmationProcessesServices();
                RecentAccountClosingDate = await BCservices.GetLatestConfirmationProcessClosingDate();
            }).Wait(20000);



            // 締め日が変更された時
            new PropertyChangedEventListener(this)
            {
                {
                    () => DispClosingDate,
                    (s, e) =>
                    {
                        // 確定をする条件になったか
                        ExecuteCommand.RaiseCanExecuteChanged();
                    }
                }
            };

            // Clearing first keeps the combo list at exactly two entries if Initialize runs again.
            _closingProcess.Clear();

            // Splitting ClosingProcessString puts the confirm entry first and the cancel entry
            // second, and the first entry equals ClosingProcessInitString, which every mode check
            // compares against.
            _closingProcess.AddRange(ClosingProcessString.Split(',').ToList());
            // The list is changed in place, so the ClosingProcess setter's reference check would
            // see no change, and the notification is raised by hand instead.
            RaisePropertyChanged("ClosingProcess");

            // The field starts as an empty string, so on the first run this assignment passes the
            // setter's equality check and triggers getConfirmationProcesses, which loads the
            // records and proposes the closing date.
            SelectedClosingProcess = ClosingProcessInitString;
        }


        #region ClosePopupCommand(「閉じる」ボタンアクション)

        /// <summary>
        /// 「閉じる」ボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // The command is created on first access and reused, so the view always binds to
                // the same instance.
                return _closeCommand ??
                       (_closeCommand = new ViewModelCommand(CloseClick));
            }
        }
        private ViewModelCommand _closeCommand;

        #endregion


        #region 「実行」ボタン押下

        /// <summary>
        /// 「実行」ボタン押下
        /// </summary>
        public ViewModelCommand ExecuteCommand
        {
            get
            {
                if (_executeCommand == null)
                {
                    // The action runs when the button is pressed. The second argument,
                    // IsCanExecuteExcution, decides whether the button is enabled and is queried
                    // again whenever DispClosingDate changes.
                    _executeCommand = new ViewModelCommand(() =>
                    {
                        // The press is logged before the busy check, so a press that IsBusy causes
                        // to be ignored is still logged.
                        AddOperationLog("U_1", "Exec", FormTitle + "実行");

                        // 連続で数字の上下を押下し続けてボタン活性制御がされない時のチェックとして排他される
                        if (!IsBusy)
                        {

                            var BCservices = new AccountsSummaryServices();
                            var result = new ApiResultModel();
                            var CheckLastClosingDateResult = new CheckLastClosingDate();
                            Task _task = null;
                            List<string> errMsgList = new List<string>();

                            // 処理名
                            string Process = SelectedClosingProcess == ClosingProcessInitString ? ConfirmedClosing : ConfirmedClosingCancel;

                            // 処理を開始しますか
                            if (ShowQuestionMessages(MessageQuestion.Q0003, new string[] { Process, "実行" }, MessageBoxDefaultButton.Button1) ==
                                       System.Windows.Forms.DialogResult.No)
                            {
                                // Answering No leaves the screen unchanged, because nothing has
                                // been sent yet.
                                return;
                            }

                            // RecentAccountClosingDate is refreshed right before the walk, so the
                            // walk starts from the server's current latest confirmed date rather
                            // than the one loaded at start-up.
                            _task = Task.Run(async () =>
                            {
                                var BCservicesConfirmationProcesses = new ConfirmationProcessesServices();
                                RecentAccountClosingDate = await BCservicesConfirmationProcesses.GetLatestConfirmationProcessClosingDate();
                            });

                            try
                            {
                                // Waits at most 20 seconds. On timeout the walk goes on with
                                // whatever RecentAccountClosingDate holds at that moment, and a
                                // failed lookup surfaces as an AggregateException that is only
                                // logged.
                                _task.Wait(20000);
                            }
                            catch (AggregateException ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }

                            // Casting the nullable throws InvalidOperationException when no
                            // closing date is shown. Otherwise this value is the target month, and
                            // it is also the walk's result when no confirmed date exists.
                            DateTime _closingDate = (DateTime)DispClosingDate;

                            // Set when a month reports errors, which skips the final step for the
                            // chosen date.
                            bool blnError = false;

                            // With no confirmed month at all, _closingDate stays equal to
                            // DispClosingDate and control goes straight to the final step below.
                            if (RecentAccountClosingDate != null)
                            {
                                // 直近の確定済みの締め日から処理する
                                _closingDate = (DateTime)RecentAccountClosingDate;

                                #region 自社締め処理の場合
                                // Confirm mode walks forward. Each pass moves one day past the
                                // previous closing date and snaps the result to that period's
                                // closing date, so consecutive passes visit consecutive closing
                                // periods.
                                if (SelectedClosingProcess == ClosingProcessInitString)
                                {
                                    // 選択した指定日～直近の確定済みの締め日までループさせる
                                    while (_closingDate <= DispClosingDate)
                                    {
                                        _closingDate = _closingDate.AddDays(1);
                                        // setDispClosingDate picks the month whose closing day
                                        // follows the given day. For example, with
                                        // closing_date_kubun 20, a date on day 21 is moved into
                                        // the next month before the closing day is applied.
                                        _closingDate = (DateTime)setDispClosingDate(_closingDate);
                                        // The chosen month is never closed inside this loop.
                                        // Reaching or passing DispClosingDate ends the walk and
                                        // leaves that month to the final step, which runs only on
                                        // an exact match.
                                        if (_closingDate >= DispClosingDate)
                                        {
                                            break;
                                        }

                                                                  // Each month in between is confirmed synchronously
                                                                  // on the button's thread, and ExecuteClosing can
                                                                  // block there for several 20-second waits.
                                                                  List<string> resultErrMsgList = ExecuteClosing(_closingDate, isContinuationProcessing);
                                        if (resultErrMsgList.Count > 0)
                                        {
                                            
                                            foreach (var message in resultErrMsgList)
                                            {
                                                // Messages are de-duplicated and are appended only
                                                // while the list holds 50 or fewer, so this loop
                                                // stops adding once the list holds 51.
                                                if (!errMsgList.Contains(message) && errMsgList.Count() <= 50)
                                                {
                                                    errMsgList.Add(message);
                                                }
                                            }

                                            // Invoke on the captured dispatcher shows the box on
                                            // the UI thread. Breaking here leaves every later
                                            // month, including the chosen one, unconfirmed.
                                            CurrentDispatcher.Invoke(() => { ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                                            blnError = true;
                                            break;
                                        }
                                    }
                                }
                                #endregion
                                #region 確定処理解除処理の場合 
                                else
                                {
									// Cancel mode walks backward while the current closing date is
									// later than DispClosingDate. Each pass cancels the current
									// month, then steps back one month and snaps again, and a
									// month that lands exactly on DispClosingDate is left to the
									// final step.
									while (_closingDate > DispClosingDate)
									{
										// Each month is cancelled synchronously and may wait up to
										// 20 seconds.
										List<string> ResultErrMsgList = ExecuteClosingCancel(_closingDate, false);
										if (ResultErrMsgList.Count > 0)
										{
											// A header naming the failing year and month comes
											// before the service's own messages, and it is added
											// without the 50-entry cap.
											string Message = ShowMessage.GetErrorMessage(MessageError.E0033, new[] { _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の確定解除" });
											if (!errMsgList.Contains(Message))
											{
												errMsgList.Add(Message);
											}

											foreach (var ErrMessage in ResultErrMsgList)
											{
												if (!errMsgList.Contains(ErrMessage) && errMsgList.Count() <= 50)
												{
													errMsgList.Add(ErrMessage);
												}
											}

											CurrentDispatcher.Invoke(() => { PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
											blnError = true;
											break;
										}

										// 確定された月から選択した期日に向かって1か月ずつ戻していく
										_closingDate = new DateTime(_closingDate.Year, _closingDate.Month, _closingDate.Day);
										// AddMonths clamps the day to the length of the shorter
										// month, and setDispClosingDate then moves the result to
										// that month's closing date.
										_closingDate = _closingDate.AddMonths(-1);

										_closingDate = (DateTime)setDispClosingDate(_closingDate);
									}
								}
									#endregion
							}

							// The final step needs both an error-free walk and an exact landing on
							// the chosen date. Otherwise nothing more is sent.
							if (!blnError)
							{
								if (_closingDate == DispClosingDate)
								{
									// In confirm mode the server's last-closing-date pre-check
									// runs first, and the chosen month is sent only if it passes.
									if (SelectedClosingProcess == ClosingProcessInitString && DispClosingDate != null)
									{
										// Runs on a worker so the button handler returns at once,
										// and IsBusy makes further presses do nothing until the
										// worker clears it.
										Task.Run(async () =>
										{
											IsBusy = true;
											// CheckLastClosingDate shows its own error box or
											// details dialog and returns false when the month
											// cannot be confirmed.
											if (await CheckLastClosingDate())
											{
												CurrentDispatcher.Invoke(delegate
												{
													// ExecuteClosingClosingCancel is called on the UI
													// thread and runs its own post asynchronously.
													ExecuteClosingClosingCancel();
												});
											}
											else if (isContinuationProcessing)
											{
												// In continuation mode a failed pre-check is handled
												// through ExecuteClosing, which closes receivables
												// and payables first and then tries the confirm
												// again.
												List<string> lastErrMsgList = ExecuteClosing(_closingDate, isContinuationProcessing);
												if (lastErrMsgList.Count > 0)
												{
													foreach (var message in lastErrMsgList)
													{
														if (!errMsgList.Contains(message) && errMsgList.Count() <= 50)
														{
															errMsgList.Add(message);
														}
													}

													CurrentDispatcher.Invoke(() => { ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
												}
												else
												{
													// On success in this path the completion message is
													// shown directly instead of the result dialog.
													CurrentDispatcher.Invoke(() => { ShowInfoMessages(MessageInformation.I0015, new string[] { "確定処理" + _selectedClosingProcess + "処理" }, MessageBoxDefaultButton.Button1); });
												}
											}
											// Cleared when the worker finishes its checks. A post
											// started through ExecuteClosingClosingCancel is not
											// awaited here.
											IsBusy = false;
										});
									}
									else
									{
										// Cancel mode sends the chosen month's cancel straight
										// away. The command was only enabled if the month is not
										// later than the latest confirmed one.
										ExecuteClosingClosingCancel();
									}
                                }
                            }
                        }
                    }, IsCanExecuteExcution);
                }

                return _executeCommand;
            }
        }
        private ViewModelCommand _executeCommand;

        #endregion

        #region 締め処理

        /// <summary>
        /// 締め処理
        /// </summary>
        /// <param name="closingDate">締め日</param>
        /// <param name="_isContinuationProcessing">連続処理中か</param>
        public List<string> ExecuteClosing(DateTime? closingDate, bool _isContinuationProcessing = false)
        {
            // Returns the collected messages. An empty list means the month was confirmed, or the
            // confirmation timed out without reporting errors. Exceptions are logged and
            // reported as an error message.
            List<string> ErrMessageList = new List<string>();
            Task _task = null;
            var BCservices = new AccountsSummaryServices();
            var result = new ApiResultModel();

            try
            {

                // IsBusy is set for the whole call, and the finally block clears it even when this
                // method is called from inside the command's walk or from itself.
                IsBusy = true;

                {
                    _task = Task.Run(async () =>
                    {
                        // The pre-check is keyed by year and month only, formatted as yyyyMM.
                        result = await BCservices.CheckLastClosingDateAsync(closingDate?.ToString("yyyyMM"));
                    });

                    _task.Wait(20000);
                }

                CheckLastClosingDate CheckLastClosingDateResult = new CheckLastClosingDate();
                // A null or "[]" body keeps the freshly constructed result, and the check below
                // treats that result as passing unless its error_message has entries.
                if (result != null && result.ResponseBody != null && "[]".Equals(result.ResponseBody) == false)
                {
                    CheckLastClosingDateResult = JsonConvert.DeserializeObject<CheckLastClosingDate>(result.ResponseBody);
                }

                // 直前に締められていない売上、請求がない場合は締め処理を実行する。
                if (CheckLastClosingDateResult.error_message == null || CheckLastClosingDateResult.error_message.Any() == false)
                {
                    _task = Task.Run(async () =>
                    {
                        // The post sends the date in the current culture's short date format,
                        // unlike the yyyyMM pre-check.
                        result = await BCservices.PostConfirmedClosing(closingDate?.ToShortDateString());
                    });

                    // Wait returns false after 20 seconds without cancelling the task, which keeps
                    // running in the background.
                    if (_task.Wait(20000))
                    {
                        var ClosingResult = new ClosingReleaseResult();

                        // Any status other than 200 or 201 adds an error message for the month, so
                        // the caller stops at it.
                        if (result.StatusCode == 200 || result.StatusCode == 201)
                        {
                            ClosingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);

                            int successCount = ClosingResult.success_count;
                            string strStockSuccessCount = successCount.ToString(); //処理成功件数 
                            int errorCount = ClosingResult.error_count;
                            string strStockErrorCount = errorCount.ToString(); //処理失敗件数 

                            if (ClosingResult.error_count > 0)
                            {
                                // Messages from the reply are de-duplicated and capped in the same
                                // way as in the command's walk.
                                foreach (string ClosingResultErrMessage in ClosingResult.error_message)
                                {
                                    if (ErrMessageList.Contains(ClosingResultErrMessage) == false && ErrMessageList.Count() <= 50)
                                    {
                                        ErrMessageList.Add(ClosingResultErrMessage);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The header names the month that failed, and the transport's own
                            // error text follows it when there is any.
                            ErrMessageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の確定締め" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                ErrMessageList.Add(result.ErrorMessage);
                            }
                        }

                    }
                    else
                    {
                        // タイムアウトの場合
                        string ErrMessage = ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の確定締めはタイムアウトしました。" });
                        if(ErrMessageList.Contains(ErrMessage) == false)
                        {
                            ErrMessageList.Add(ErrMessage);
                        }
                    }
                }
                // 直前に締められていない売上、請求がある場合
                else
                {
                    // ・売掛の場合は売掛締め処理
                    // ・買掛の場合は買掛締め処理
                    // を行う。
                    bool BoolSalesError = false;
                    bool BoolPurchaseError = false;
                    // Only continuation mode tries to clear the blockers itself. Otherwise the
                    // pre-check's messages are returned as the reason the month was not confirmed.
                    if (_isContinuationProcessing)
                    {
                        // Each pre-check message is matched by substring. A message containing 売掛
                        // flags receivables, a message containing 買掛 flags payables, and one
                        // message may set both flags.
                        foreach (string err in CheckLastClosingDateResult.error_message)
                        {
                            if (err.Contains("売掛"))
                            {
                                BoolSalesError = true;
                            }

                            if (err.Contains("買掛"))
                            {
                                BoolPurchaseError = true;
                            }
                        }

                        if (BoolSalesError)
                        {
                            // Closes receivables for the month through U_2_1. A clean run resets
                            // the flag so that the retry below can happen.
                            List<string> U_2_1_ErrMessageList = U_2_1(closingDate, _isContinuationProcessing);
                            if (U_2_1_ErrMessageList.Count > 0)
                            {
                                string Message = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め" });
                                if (ErrMessageList.Contains(Message) == false)
                                {
                                    ErrMessageList.Add(Message);
                                }

                                foreach (string ErrMessage in U_2_1_ErrMessageList)
                                {
                                    if (ErrMessageList.Contains(ErrMessage) == false && ErrMessageList.Count() <= 50)
                                    {
                                        ErrMessageList.Add(ErrMessage);
                                    }
                                }
                            }
                            else
                            {
                                // A sub-close that reports no errors clears its flag, so only a
                                // failed sub-close blocks the retry.
                                BoolSalesError = false;
                            }
                        }



                        if (BoolPurchaseError)
                        {
                            // Closes payables for the month through U_3_1, under the same flag
                            // rule as the receivables close above.
                            List<string> U_3_1_ErrMessageList = U_3_1(closingDate, _isContinuationProcessing);
                            if (U_3_1_ErrMessageList.Count > 0)
                            {
                                string Message = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め" });
                                if (ErrMessageList.Contains(Message) == false && ErrMessageList.Count() <= 50)
                                {
                                    ErrMessageList.Add(Message);
                                }

                                foreach (string ErrMessage in U_3_1_ErrMessageList)
                                {
                                    if (ErrMessageList.Contains(ErrMessage) == false && ErrMessageList.Count() <= 50)
                                    {
                                        ErrMessageList.Add(ErrMessage);
                                    }
                                }
                            }
                            else
                            {
                                BoolPurchaseError = false;
                            }
                        }

                        // Both flags being false means either that every sub-close that was needed
                        // succeeded or that no message matched either word. In both cases the
                        // confirm is tried again.
                        if (BoolSalesError == false && BoolPurchaseError == false)
                        {
                            // 売掛締め、買掛締めが失敗していない場合
                            // もう一度確定締めを実行する
                            System.Threading.Thread.Sleep(10000); // 10秒待機
                            // The retry follows a fixed 10-second sleep on the calling thread and
                            // passes false. A pre-check that still fails therefore comes back as
                            // messages instead of recursing again, so the recursion is at most one
                            // level deep.
                            List<string> ResultErrMessageList = ExecuteClosing(closingDate, false);
                            if (ResultErrMessageList.Count > 0)
                            {
                                foreach (var message in ResultErrMessageList)
                                {
                                    if (ErrMessageList.Contains(message) == false && ErrMessageList.Count() <= 50)
                                    {
                                        ErrMessageList.Add(message);
                                    }
                                }
                            }
                        }


                    }
                    else
                    {
                        // 確定締めが実行できない理由をエラーとして返す
                        string Message = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の確定締め" });
                        if (ErrMessageList.Contains(Message) == false)
                        {
                            ErrMessageList.Add(Message);
                        }

                        // The pre-check's messages follow the header, so the caller can show why
                        // the month could not be confirmed.
                        if (CheckLastClosingDateResult.error_message != null)
                        {
                            foreach (string ErrMessage in CheckLastClosingDateResult.error_message)
                            {
                                if (ErrMessageList.Contains(ErrMessage) == false && ErrMessageList.Count() <= 50)
                                {
                                    ErrMessageList.Add(ErrMessage);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by a Wait, is logged and turned into the
                // single generic E0070 message, which the caller treats as a failed month.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ErrMessageList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
            }
            finally
            {
                // IsBusy is cleared here even when the caller still has months left to process.
                IsBusy = false;
            }

            return ErrMessageList;
        }

        #endregion

        #region 締め解除

        /// <summary>
        /// 締め処理解除
        /// </summary>
        /// <param name="closingDate">締め日</param>
        public List<string> ExecuteClosingCancel(DateTime? closingDate, bool _isContinuationProcessing = false)
        {
            // The cancel mirrors the confirm flow without the pre-check. Any status other than 200
            // or 201, a timeout and an exception each add an error message, which stops the loop
            // above.
            List<string> ErrMessageList = new List<string>();
            Task _task = null;
            var BCservices = new AccountsSummaryServices();
            var result = new ApiResultModel();
            try
            {
                IsBusy = true;

                {
                    _task = Task.Run(async () =>
                    {
                        // In cancel mode, the receivable and payable cancels are sent before the
                        // company cancel. Only records found for the month being cancelled are
                        // cancelled, and the replies to these two
                        // calls are not read.
                        if (SelectedClosingProcess == ClosingProcessInitString)
                        {
                            // This branch is taken only in confirm mode, while ExecuteCommand
                            // calls this method only in cancel mode.
                            result = await BCservices.PostConfirmedClosing(closingDate?.ToShortDateString());
                        }
                        else
                        {
                            // The receivable and payable records are matched against the month
                            // this loop is cancelling.
                            var CPservices = new ConfirmationProcessesServices();
                            // Both lists are fetched with the same arguments that
                            // getConfirmationProcesses uses.
                            var arResult = await CPservices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountClosing, 0, false);
                            var apResult = await CPservices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 0, false);
                            // Find compares closing_date with the loop's date exactly, so a record
                            // whose date differs in any way is not cancelled.
                            var arProcess = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(arResult.ResponseBody).Find(v => v.closing_date == closingDate);
                            var apProcess = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(apResult.ResponseBody).Find(v => v.closing_date == closingDate);
                            if (arProcess != null)
                            {
                                var BCServices_ar = new AccountsReceivableSummaryServices();
                                await BCServices_ar.PostClosingCancel(closingDate?.ToShortDateString());
                            }

                            if (apProcess != null)
                            {
                                var BCServices_ap = new AccountsPayableSummaryServices();
                                await BCServices_ap.PostClosingCancel(closingDate?.ToShortDateString());
                            }

                            result = await BCservices.PostConfirmedClosingCancel(closingDate?.ToShortDateString());
                        }
                    });

                    // Waits at most 20 seconds for the whole chain of calls. A fault inside that
                    // window is rethrown here and reaches the catch.
                    _task.Wait(20000);
                }

                // IsCompleted is false only while the task is still running, so this branch means
                // a timeout. A task that faulted within the wait has already thrown from Wait.
                if (_task.IsCompleted == false)
                {
                    // タイムアウトの場合
                    ErrMessageList.Add(ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の確定解除はタイムアウトしました。" }));
                }
                else if (result.StatusCode == 200 || result.StatusCode == 201)
                {
                    var ClosingResult = new ClosingReleaseResult();

                    ClosingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);

                    int successCount = ClosingResult.success_count;
                    string strStockSuccessCount = successCount.ToString(); //処理成功件数 
                    int errorCount = ClosingResult.error_count;
                    string strStockErrorCount = errorCount.ToString(); //処理失敗件数 

                    if (ClosingResult.error_count > 0)
                    {
                        foreach (string ClosingResultErrMessage in ClosingResult.error_message)
                        {
                            if (ErrMessageList.Contains(ClosingResultErrMessage) == false && ErrMessageList.Count() <= 50)
                            {
                                ErrMessageList.Add(ClosingResultErrMessage);
                            }
                        }
                    }

                }
                else
                {
                    // Unlike ExecuteClosing, the header here carries the HTTP status code instead
                    // of the month.
                    ErrMessageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        ErrMessageList.Add(result.ErrorMessage);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ErrMessageList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
            }
            finally
            {
                IsBusy = false;
            }

            return ErrMessageList;
        }

        /// <summary>
        /// 売掛締め処理状況画面呼び出し(連続処理用)
        /// </summary>
        private List<string> U_2_1(DateTime? closingDate, bool _isContinuationProcessing = false)
        {
            List<string> err = new List<string>();

            // A fresh U_2_1ViewModel is created for each call and disposed when its ExecuteClosing
            // returns, and only its message list is used.
            using (U_2_1ViewModel vm = new U_2_1ViewModel())
            {
                err = vm.ExecuteClosing(closingDate, _isContinuationProcessing);
            }

            return err;
        }

        /// <summary>
        /// 買掛締め処理状況画面呼び出し(連続処理用)
        /// </summary>
        /// <param name="closingDate"></param>
        private List<string> U_3_1(DateTime? closingDate, bool _isContinuationProcessing = false)
        {

            List<string> err = new List<string>();
            // A fresh U_3_1ViewModel is created for each call and disposed after use, the same way
            // as in U_2_1.
            using (U_3_1ViewModel vm = new U_3_1ViewModel())
            {
                err = vm.ExecuteClosing(closingDate, _isContinuationProcessing);
            }

            return err;
        }

        #endregion

        #region 実行ボタンの制御

        /// <summary>
        /// 実行ボタンの制御変更
        /// </summary>
        private bool IsCanExecuteExcution()
        {
            // ボタンアクセス権限
            if (IsCanControlCheck() == false)
            {
                // Without the button permission the command stays disabled, whatever the date.
                return false;
            }

            // 登録時バリデーションチェック
            if (IsRegistValid() == false)
            {
                // In cancel mode a date later than the latest confirmed one disables the command.
                // In confirm mode validation adds no rule.
                return false;
            }
            return true;
        }

        #endregion

        #region 画面項目

        #region public フィールド

        /// <summary>
        /// 締め日
        /// </summary>
        public DateTime? DispClosingDate
        {
            get { return _dispClosingDate; }
            set
            {
                // The equality test runs before snapping, so setting a different date that snaps
                // to the current value still raises a change.
                if (_dispClosingDate == value)
                {
                    return;
                }
                // Each assigned date is moved to its closing date. Assigning null throws, because
                // setDispClosingDate casts its argument to DateTime.
                value = setDispClosingDate(value);
                _dispClosingDate = value;
                // Raising the change triggers the listener set up in Initialize, which queries
                // ExecuteCommand again.
                RaisePropertyChanged("DispClosingDate");
            }
        }

        #region 全コントロールの活性フラグ

        /// <summary>
        /// 全コントロールの活性フラグ
        /// </summary>
        public bool IsEnabledExecute
        {
            get { return _isEnabledExecute; }
            set
            {
                if (_isEnabledExecute != value)
                {
                    _isEnabledExecute = value;
                    RaisePropertyChanged("IsEnabledExecute");
                    // IsEnableExecuteButton is computed from this flag, so its binding is
                    // refreshed as well.
                    RaisePropertyChanged("IsEnableExecuteButton");
                }
            }
        }

        #endregion

        #region 実行ボタンの活性フラグ

        /// <summary>
        /// 実行ボタンの活性フラグ
        /// </summary>
        public bool IsEnableExecuteButton
        {
            get
            {
                // 自社締め処理の場合は実行できる
                if (SelectedClosingProcess == ClosingProcessInitString)
                {
                    return IsEnabledExecute;
                }
                else
                {
                    // 締め解除操作の場合、締められていない場合は解除できない様にする
                    if (_confirmationProcesses == null)
                    {
                        // In cancel mode the button stays disabled until setDispClosingDate has
                        // found a confirmed record to cancel.
                        return false;
                    }
                    else
                    {
                        return IsEnabledExecute;
                    }
                }
            }
        }

        #endregion

        #region 締め日選択可能フラグ

        /// <summary>
        /// 締め日選択可能フラグ
        /// </summary>
        public bool IsEnabledPicker
        {
            get { return _isEnabledPicker; }
            set
            {
                if (_isEnabledPicker != value)
                {
                    _isEnabledPicker = value;
                    RaisePropertyChanged("IsEnabledPicker");
                }
            }
        }

        #endregion

        #region 締め処理コンボボックスリスト

        /// <summary>
        /// 締め処理コンボボックスリスト
        /// </summary>
        public List<string> ClosingProcess
        {
            get { return _closingProcess; }
            set
            {
                if (_closingProcess == value)
                {
                    return;
                }

                _closingProcess = value;
                RaisePropertyChanged("ClosingProcess");
            }
        }

        /// <summary>
        /// 締め処理コンボボックスで選択している締め処理
        /// </summary>
        public string SelectedClosingProcess
        {
            get { return _selectedClosingProcess; }
            set
            {
                if (_selectedClosingProcess == value)
                {
                    return;
                }

                _selectedClosingProcess = value;
                RaisePropertyChanged("SelectedClosingProcess");

                // Each mode change reloads the records and recomputes the proposed date, because
                // the two modes propose different dates from the same data.
                getConfirmationProcesses();
            }
        }

        #endregion

        #endregion

        #region 締め日の設定

        /// <summary>
        /// 締め日の設定
        /// </summary>
        private void getConfirmationProcesses()
        {
            // IsBusy is set now and cleared in the continuation once all three lookups have
            // finished.
            IsBusy = true;
            var BCservices = new ConfirmationProcessesServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            var result3 = new ApiResultModel();

            // The company closing, receivable closing and payable closing lookups run in parallel.
            // Each lambda assigns its own captured variable, and the continuation reads those
            // variables after WhenAll.
            Task.WhenAll(
                Task.Run(async () =>
                {
                    result = await BCservices.GetConfirmationProcessesAsync(ClosingEnum.Process.OwnCompanyClosing, 0, false);
                }),
                Task.Run(async () =>
                {
                    result2 = await BCservices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountClosing, 0, false);
                })
                ,
                Task.Run(async () =>
                {
                    result3 = await BCservices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 0, false);
                })
            ).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // If any lookup throws, WhenAll faults and only the generic E0070 box is
                    // shown.
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Only the company lookup's status is checked. The receivable and payable
                        // replies are parsed below as they are.
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        // A 4xx reply shows the status code together with the service's message,
                        // or the generic E0070 text when the service sent none.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                    }
                    else
                    {
                        // 締め日の設定
                        setDispClosingDate(result.ResponseBody);

                        // setDispClosingDate writes _dispClosingDate directly, bypassing the
                        // property setter. In cancel mode it leaves the field null when the
                        // company has no operation start date.
                        if(_dispClosingDate != null)
                        {
                        // The receivable and payable records whose closing_date equals the
                        // proposed date are kept for ExecuteClosingClosingCancel, which cancels
                        // them before the company cancel. A null value means no such record
                        // exists.
                        _accountsClosingConfirmationProcesses = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(result2.ResponseBody).Find(v=>v.closing_date == _dispClosingDate);
                        _accountsPayableConfirmationProcesses = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(result3.ResponseBody).Find(v => v.closing_date == _dispClosingDate);

                        IsBusy = false;
                        IsEnabledPicker = true;
                        }
                        else
                        {
                            // Without a proposed date the date picker is disabled.
                            IsEnabledPicker = false;
                        }

                    }
                    // Cleared after the error boxes as well as after a successful load.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 締め日の設定
        /// </summary>
        /// <param name="body"></param>
        private void setDispClosingDate(string body)
        {
            // Reads the login record stored on the window. Its company row supplies the operation
            // start date and closing_date_kubun.
            var login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // Cleared first, so IsEnableExecuteButton reports false unless a confirmed record is
            // parsed below.
            _confirmationProcesses = null;

            // 締め解除の場合
            if (SelectedClosingProcess != ClosingProcessInitString)
            {
                // 開始日を設定
                _dispClosingDate = login.m_own_company.operation_date_start;
                // In cancel mode the proposal is the latest confirmed closing date itself. It
                // falls back to the operation start date when the body is "[]".
                if (body.Equals("[]") == false)
                {
                    // The body may be a single object or a list. The single-object parse is tried
                    // first, and a failure falls through to the list form.
                    try
                    {
                        _confirmationProcesses = JsonConvert.DeserializeObject<t_confirmation_processes>(body);
                        _dispClosingDate = _confirmationProcesses.closing_date;
                    }
                    catch
                    {
                        List<t_confirmation_processes> confirmationProcesses =
                            JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body);
                        if (confirmationProcesses != null && confirmationProcesses.Count > 0)
                        {
                            // From a list, the entry with the highest id is taken as the latest
                            // confirmation.
                            _confirmationProcesses = confirmationProcesses.OrderByDescending(x => x.id)
                                .FirstOrDefault();
                            _dispClosingDate = _confirmationProcesses.closing_date;
                        }
                    }
                }
                // Both notifications are raised by hand because the field was written directly.
                RaisePropertyChanged("DispClosingDate");
                RaisePropertyChanged("IsEnableExecuteButton");
            }
            else
            {
                // closing_date_kubun is the closing day used below. A null value makes the Day
                // comparison false, so the next month is used.
                byte? closingDateKubun =
                      ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;

                // Confirm mode proposes the period after the latest confirmation. That is the
                // confirmation's closing date plus one day, or the operation start date when
                // nothing is confirmed yet.
                DateTime? temp_dispClosingDate = login.m_own_company.operation_date_start;
                if (body.Equals("[]") == false)
                {
                    try
                    {
                        _confirmationProcesses = JsonConvert.DeserializeObject<t_confirmation_processes>(body);
                        temp_dispClosingDate =
                            _confirmationProcesses.closing_date.AddDays(1);
                    }
                    catch
                    {
                        List<t_confirmation_processes> confirmationProcesses =
                            JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body);
                        if (confirmationProcesses != null && confirmationProcesses.Count > 0)
                        {
                            _confirmationProcesses = confirmationProcesses.OrderByDescending(x => x.id)
                                .FirstOrDefault();

                            temp_dispClosingDate =
                                _confirmationProcesses.closing_date.AddDays(1);
                        }
                    }
                }

                // With neither a confirmation nor a start date, today's date is proposed without
                // snapping.
                if (temp_dispClosingDate == null)
                {
                    _dispClosingDate = DateTime.Today;
                }
                else
                {
                    var operationDateStart = (DateTime)temp_dispClosingDate;

                    // 締め日区分30の場合は月末日を設定する
                    if (closingDateKubun == 30 ||
                        operationDateStart.Day <= closingDateKubun)
                    {
                        // Kubun 30, or a day on or before the kubun, keeps the same month. For
                        // example, with kubun 20 a start on day 15 stays in its month, while a
                        // start on day 25 moves to the next month.
                        _dispClosingDate =
                            CommonUtility.GetDateConsideredClosingDayKubun(operationDateStart,
                                (byte?)closingDateKubun);
                    }
                    else
                    {
                        _dispClosingDate =
                            CommonUtility.GetDateConsideredClosingDayKubun(operationDateStart.AddMonths(1),
                                (byte?)closingDateKubun);
                    }
                }

                RaisePropertyChanged("DispClosingDate");
                RaisePropertyChanged("IsEnableExecuteButton");
            }
        }

        /// <summary>
        /// Snaps a date to its closing date with the same month rule as the confirm branch above,
        /// but without the plus-one-day step. ExecuteCommand and the DispClosingDate setter both
        /// rely on it, and the cast below means callers must not pass null.
        /// </summary>
        private DateTime? setDispClosingDate(DateTime? closingDate)
        {
            var result = closingDate;

            byte? closingDateKubun =
                ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;

            DateTime? temp_dispClosingDate = ((DateTime)closingDate);

            var operationDateStart = (DateTime)temp_dispClosingDate;

            // 締め日区分30の場合は月末日を設定する
            if (closingDateKubun == 30 ||
                operationDateStart.Day <= closingDateKubun)
            {
                result =
                    CommonUtility.GetDateConsideredClosingDayKubun(operationDateStart,
                        (byte?)closingDateKubun);
            }
            else
            {
                result =
                    CommonUtility.GetDateConsideredClosingDayKubun(operationDateStart.AddMonths(1),
                        (byte?)closingDateKubun);
            }

            return result;
        }

        #endregion

        #region 締め日判定

        /// <summary>
        /// 締め日判定
        /// </summary>
        /// <returns>true：締めの実行可能、false:締めの実行不可能</returns>
        public async Task<bool> CheckLastClosingDate()
        {
            var BCservices = new AccountsSummaryServices();
            // Reads _dispClosingDate.Value, so a proposed date must exist. The pre-check is keyed
            // by that month as yyyyMM.
            var result = await BCservices.CheckLastClosingDateAsync(_dispClosingDate.Value.ToString("yyyyMM"));

            // サーバエラー
            if (result.StatusCode >= 500)
            {
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                errMsgList.Add(result.ErrorMessage);
                CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                // Each error path clears IsBusy itself before returning false.
                IsBusy = false;
                return false;
            }
            // クライアントエラー
            else if (result.StatusCode >= 400)
            {
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    errMsgList.Add(result.ErrorMessage);
                }
                else
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }

                CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                IsBusy = false;
                return false;
            }
            else
            {
                // 後処理
                setLastClosingDate(result.ResponseBody);

                // 直前に締められていない売上、請求がある場合、処理を抜ける
                //対象月を締められない場合
                if (_checkLastClosingDateOk.error_message != null && _checkLastClosingDateOk.error_message.Any())
                {
                    // 連続処理中ではない場合
                    if (isContinuationProcessing == false)
                    {
                        // The details dialog shows the blocked range, from the pre-check's
                        // min_closing_date to the chosen date, with one message per line. In
                        // continuation mode no dialog is shown and ExecuteClosing takes over.
                        using (var z93 = new Z_9_3ViewModel())
                        {
                            z93.ErrorLabel = "確定処理が実行できません。";
                            z93.DescriptionLabel = "対象期間：" + _checkLastClosingDateOk.min_closing_date?.ToString("yyyy/MM/dd") + " ～ " +
                                                   DispClosingDate?.ToString("yyyy/MM/dd");
                            if (_checkLastClosingDateOk.error_message != null)
                            {
                                z93.ErrorMessage = string.Join("\n", _checkLastClosingDateOk.error_message);
                            }

                            // Messenger.Raise sends a TransitionMessage that asks the view to open
                            // the dialog under the ResultCommand key, and the dialog's view model
                            // is disposed when the using block ends.
                            Messenger.Raise(new TransitionMessage(z93, "ResultCommand"));
                        }
                    }

                    // Returning false stops the confirm in ExecuteCommand unless continuation
                    // processing handles the month instead.
                    IsBusy = false;
                    return false;
                }
            }

            // A 4xx or 5xx reply shows its error and returns false before this point.
            IsBusy = false;
            return true;
        }

        /// <summary>
        ///  後処理
        /// </summary>
        /// <param name="body"></param>
        private void setLastClosingDate(string body)
        {
            // A "[]" body means there are no blockers, and it resets the stored result to an empty
            // one.
            if (body.Equals("[]"))
            {
                _checkLastClosingDateOk = new CheckLastClosingDate();
                return;
            }

            // A single object is tried first, then a list whose first entry is used. If the list
            // is empty, the previous result stays in _checkLastClosingDateOk.
            try
            {
                _checkLastClosingDateOk = JsonConvert.DeserializeObject<CheckLastClosingDate>(body);
            }
            catch
            {
                List<CheckLastClosingDate> confirmationProcesses =
                    JsonConvert.DeserializeObject<List<CheckLastClosingDate>>(body);
                if (confirmationProcesses != null && confirmationProcesses.Count > 0)
                {
                    _checkLastClosingDateOk = (confirmationProcesses.FirstOrDefault());
                }
            }
        }

        #endregion

        #region 締め解除

        /// <summary>
        /// 締め処理・締め解除
        /// </summary>
        public void ExecuteClosingClosingCancel()
        {
            var BCservices = new AccountsSummaryServices();
            var result = new ApiResultModel();

            // Reads _dispClosingDate.Value before starting, so a proposed date must exist. The
            // company-level posts use yyyyMMdd, while the receivable and payable cancels use the
            // short date format.
            string strDispClosingDate = _dispClosingDate.Value.ToString("yyyyMMdd");

            // The whole exchange runs on the thread pool and is not awaited, and the continuation
            // below reports the outcome.
            Task task = Task.Run(async () =>
            {
                if (SelectedClosingProcess == ClosingProcessInitString)
                {
                    result = await BCservices.PostConfirmedClosing(strDispClosingDate);
                }
                else
                {
                    // The receivable and payable cancels use the records that
                    // getConfirmationProcesses cached for the proposed date, and their replies are
                    // not checked.
                    if (_accountsClosingConfirmationProcesses != null)
                    {
                        var BCServices_ar = new AccountsReceivableSummaryServices();
                        await BCServices_ar.PostClosingCancel(_dispClosingDate?.ToShortDateString());
                    }

                    if (_accountsPayableConfirmationProcesses != null)
                    {
                        var BCServices_ap = new AccountsPayableSummaryServices();
                        await BCServices_ap.PostClosingCancel(_dispClosingDate?.ToShortDateString());
                    }

                    result = await BCservices.PostConfirmedClosingCancel(strDispClosingDate);
                }
            });

            // WhenAll over a single task only wraps that task. The continuation runs on a pool
            // thread, so its message boxes go through CurrentDispatcher.
            Task.WhenAll(
                task
            ).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // A 5xx reply logs the status and shows the execute-failure header
                        // together with the service's message.
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                    }
                    else if ("[]".Equals(result.ResponseBody) == true)
                    {
                        // An empty "[]" reply counts as a failure to show the result.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "結果表示" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                    }
                    else
                    {
                        // 処理結果を表示する
                        if (result != null && result.ResponseBody != null && "[]".Equals(result.ResponseBody) == false)
                        {
                            try
                            {
                                _closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                                CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0070) }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); });
                            }

                            // dispKekkaDialog chooses between the failure dialog and the
                            // completion message based on the reply's error_count.
                            dispKekkaDialog();
                        }

                        // The latest confirmed date is refreshed in the background without
                        // waiting, so RecentAccountClosingDate may change after the reload below
                        // has started.
                        Task.Run(async () =>
                        {
                            // 直近の締め日を取得する
                            var BCservicesConfirmationProcesses = new ConfirmationProcessesServices();
                            RecentAccountClosingDate = await BCservicesConfirmationProcesses.GetLatestConfirmationProcessClosingDate();

                        });

                        // After a cancel the screen returns to confirm mode, and that mode's
                        // setter reloads the records. After a confirm the records are reloaded
                        // directly.
                        if (SelectedClosingProcess != ClosingProcessInitString)
                        {
                            SelectedClosingProcess = ClosingProcessInitString;
                        }
                        else
                        {
                            getConfirmationProcesses();
                        }
                        // Returning skips the IsBusy reset below, because the reload started above
                        // clears IsBusy when it finishes.
                        return;
                    }

                    // Reached after the error branches, which leave the proposed date and records
                    // as they were.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 結果画面表示
        /// </summary>
        private void dispKekkaDialog()
        {
            // 処理結果のエラー件数が存在する場合
            if (_closingResult.error_count > 0)
            {
                // Any failed item in the reply opens the details dialog with the service's
                // messages, one per line.
                using (var z93 = new Z_9_3ViewModel())
                {
                    z93.ErrorLabel = "確定処理" + _selectedClosingProcess + "処理が失敗しました。";

                    if (_closingResult.error_message != null)
                    {
                        z93.ErrorMessage = string.Join("\n", _closingResult.error_message);
                    }

                    Messenger.Raise(new TransitionMessage(z93, "ResultCommand"));
                }
            }
            else
            {
                // The info box goes through the dispatcher because this method runs in a
                // pool-thread continuation.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowInfoMessages(MessageInformation.I0015, new string[] { "確定処理" + _selectedClosingProcess + "処理" }, MessageBoxDefaultButton.Button1);
                });
            }
        }

        #endregion

        #region IDataErrorInfoインターフェース追加

        [JsonIgnore]
        public string Error
        {
            // No object-level error is reported. Only the per-property indexer below returns
            // messages.
            get { return null; }
        }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Only DispClosingDate is validated. Any other column name returns null, which
                // IDataErrorInfo consumers treat as no error.
                if (columnName == "DispClosingDate")
                {
                    result = DispClosingDateValidation();
                }

                return result;
            }
        }

        /// <summary>
        /// 検索・明細登録・行削除・明細解除ボタン押下時に必須入力チェックする。
        /// </summary>
        /// <returns>IsRegistValid</returns>
        public bool IsRegistValid()
        {
            // Valid when RegistValid returns no messages, and IsCanExecuteExcution uses this to
            // enable the command.
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 登録時データバリデーションあり項目エラーチェック
        /// </summary>
        /// <returns>ExceptionList</returns>
        public List<string> RegistValid()
        {
            // Each validator returns string.Empty when its field is fine. Those entries are
            // removed, so only real messages count.
            var messages = new List<string>()
            {
                DispClosingDateValidation()
            };

            // メッセージなし以外の項目を削除
            messages.RemoveAll(s => s == string.Empty);

            return messages;
        }
        #endregion

        /// <summary>
        /// 締対象日に対しては確定処理されていない月を登録しようとした場合。
        /// </summary>
        /// <returns>IsTermRegistValid</returns>
        private string DispClosingDateValidation()
        {
            // Only cancel mode restricts the date, so in confirm mode any date passes.
            if (_selectedClosingProcess != ClosingProcessInitString)
            {
                // 確定処理をしていない、または直近の確定済みの締め日より後の月は指定できない
                if (RecentAccountClosingDate == null || DispClosingDate > RecentAccountClosingDate)
                {
                    // Fails when nothing is confirmed yet or when the date is later than the
                    // latest confirmed one. A null DispClosingDate makes the comparison false, so
                    // it passes.
                    return (ShowMessage.GetErrorMessage(
                        MessageError.E9999,
                        new string[] {
                    "確定締めされていない月は指定できません。",
                        }));
                }
            }

            return string.Empty;
        }

        private void ShowCompletedMessage()
        {
            ShowInfoMessages(MessageInformation.I0015, new string[] { "確定処理" + _selectedClosingProcess + "処理" }, MessageBoxDefaultButton.Button1);
        }

        #endregion

        #region Application Const
        /// <summary>
        /// ログインチェック結果
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        #endregion

        #endregion

        #region private フィールド

        /// <summary>
        /// 締め日
        /// </summary>
        private DateTime? _dispClosingDate;

        /// <summary>
        /// 確定処理テーブルモデル
        /// </summary>
        private t_confirmation_processes _confirmationProcesses;

        /// <summary>
        /// The receivable closing record whose closing_date equals the proposed date, or null.
        /// ExecuteClosingClosingCancel cancels it before the company cancel.
        /// </summary>
        private t_confirmation_processes _accountsClosingConfirmationProcesses;
        /// <summary>
        /// The payable closing record matched the same way, and it is cancelled before the company
        /// cancel in the same way.
        /// </summary>
        private t_confirmation_processes _accountsPayableConfirmationProcesses;

        /// <summary>
        /// 最終締め日判定
        /// </summary>
        private CheckLastClosingDate _checkLastClosingDateOk;

        #region 全コントロールの活性フラグ

        /// <summary>
        /// 全コントロールの活性フラグ
        /// </summary>
        private bool _isEnabledExecute = true;

        #endregion

        #region 締め日選択可能フラグ

        /// <summary>
        /// 締め日選択可能フラグ
        /// </summary>
        private bool _isEnabledPicker;

        #endregion

        #region 締め処理コンボボックスリスト

        /// <summary>
        /// 締め処理コンボボックスリスト
        /// </summary>
        private List<string> _closingProcess = new List<string>();

        /// <summary>
        /// 締め処理コンボボックスで選択している締め処理
        /// </summary>
        private string _selectedClosingProcess = "";

        #endregion

        /// <summary>
        /// 確定処理結果
        /// </summary>
        private ClosingReleaseResult _closingResult;

        /// <summary>
        /// 直近の確定済みの締め日
        /// </summary>
        private DateTime? RecentAccountClosingDate = null;

        private bool isContinuationProcessing = false;

        #endregion

        #region 画面定義の定数

        // 締め処理するかのコンボボックスの項目
        private const string ClosingProcessString = "締め,締め解除";
        /// <summary>
        /// Each mode check compares the selected entry with this string, so it has to match the
        /// first entry of ClosingProcessString.
        /// </summary>
        private const string ClosingProcessInitString = "締め";
        // 締め解除するか判定の返却値(OK)
        private const string LastClosingDateOk = "1:OK";
        // 締め解除するか判定の返却値(NG)
        private const string LastClosingDateNg = "0:NG";

        /// <summary>
        /// 確定締め処理名
        /// </summary>
        private const string ConfirmedClosing = "自社締（確定）処理";

        /// <summary>
        /// 確定締め解除処理名
        /// </summary>
        private const string ConfirmedClosingCancel = "自社締（確定）解除処理";
        #endregion

    }
}
