/*
 * Drives the screen that reverses accounts-receivable month closings. Loading reads the most
 * recent closed date, fetches the latest confirmation-process record, normalizes its closing date
 * with the company's closing-day setting, and asks the server whether that date can be cancelled.
 * Executing works backward one month at a time from the most recent closed date, checking and
 * posting a cancel for each date later than the chosen one. If that walk reaches the chosen date,
 * it checks that date, posts its cancel, shows the result and reloads. IsBusy blocks a second run,
 * and validation rejects a chosen date later than the most recent closed date.
 */
namespace PeldeRel.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using Infragistics.Windows.Controls;
    using PeldeRel.Enums;
    using PeldeRel.Models;
    using PeldeRel.Service;
    using Livet.EventListeners;
    using Livet.Messaging;
    using Newtonsoft.Json;
    using PeldeRel.Models.Common;
    using PeldeRel.Infrastructures;
    using PeldeRel.Helpers;

    /// <summary>
    /// Implements IDataErrorInfo so a bound view can show the DispClosingDate message from the
    /// indexer. The same check also gates ExecuteCommand through IsCanExecuteExcution.
    /// </summary>
    internal class U_2_2ViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// 締日
        /// </summary>
        private DateTime? _dispClosingDate;

        /// <summary>
        /// Lazily creates the base ReturnModel on first read, so callers here never see it as null.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }
        
        #region 締日
        /// <summary>
        /// 締日
        /// </summary>
        public DateTime? DispClosingDate
        {
            get { return _dispClosingDate; }
            set
            {
                // The comparison uses the incoming value before normalization, so setting a raw
                // date that normalizes to the stored one still stores it again and raises the
                // notification.
                if (_dispClosingDate == value)
                    return;
                // Every assignment passes through the closing-day normalization, including the
                // ones made by setDispClosingDate(string) and setDispClosingDateSub, so the stored
                // date always follows the company's closing-day setting.
                value = setDispClosingDate(value);
                _dispClosingDate = value;
                RaisePropertyChanged("DispClosingDate");
            }
        }
        #endregion

        private bool _isEnabledExecute = true;
        
        /// <summary>
        /// 実行ボタン使用可否
        /// </summary>
        public bool IsEnabledExecute
        {
            get
            {
                return _isEnabledExecute;
            }
            set
            {
                if (_isEnabledExecute == value)
                    return;
                _isEnabledExecute = value;
                RaisePropertyChanged("IsEnabledExecute");
            }
        }

        /// <summary>
        /// Set to true only after a successful confirmation-process load. Its setter also raises
        /// the IsEnableExecuteButton notification.
        /// </summary>
        public bool IsEnabledPicker
        {
            get => _isEnabledPicker;
            set
            {
                if (this._isEnabledPicker == value)
                    return;
                _isEnabledPicker = value;
                RaisePropertyChanged("IsEnabledPicker");
                RaisePropertyChanged("IsEnableExecuteButton");
            }
        }

        public bool HasCancelRecords
        {
            get => _hasCancelRecords;
            set
            {
                if (_hasCancelRecords == value)
                    return;
                _hasCancelRecords = value;
                RaisePropertyChanged("HasCancelRecords");
                RaisePropertyChanged("IsEnableExecuteButton");
            }
        }

        /// <summary>
        /// Mirrors IsEnabledExecute. Its change notification is raised by the IsEnabledPicker and
        /// HasCancelRecords setters, not by the IsEnabledExecute setter.
        /// </summary>
        public bool IsEnableExecuteButton
        {
            get => IsEnabledExecute;
        }

        /// <summary>
        /// Holds the confirmation-process record picked by setDispClosingDate(string), which is
        /// either the single returned object or the list entry with the highest id.
        /// </summary>
        private t_confirmation_processes _confirmationProcesses;
        private bool _isEnabledPicker;

        public U_2_2ViewModel()
        {
            // Captures the dispatcher of the constructing thread. The task continuations below use
            // it to show message boxes and to run ExecuteClosingCancel.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //処理開始前に画面情報を初期化
            Initialize();
        }

        /// <summary>
        /// Holds the last cancel result parsed by setClosingCancel. dispKekkaDialog reads it to
        /// choose between the failure dialog and the success message.
        /// </summary>
        private ClosingReleaseResult _closingResult;

        #region 前回締解除した売掛日付 RecentAccountClosingDate
        /// <summary>
        /// 前回締解除した売掛日付
        /// </summary>
        private bool _hasCancelRecords;
        /// <summary>
        /// The upper bound for the chosen date in DispClosingDateValidation and the starting point
        /// of the backward walk in ExecuteClosingCancelBatch. Both Initialize and the batch re-read
        /// it from the server.
        /// </summary>
        private DateTime? RecentAccountClosingDate;
        #endregion

        #region 画面ロード LoadedCommand
        /// <summary>
        /// 画面ロード用Command
        /// </summary>
        Livet.Commands.ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード用Command実装
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs Initialize again when the view loads, after the constructor has already run
                // it once, so the reads and the listener registration are repeated.
                return this._loadedCommand ?? (this._loadedCommand
                    = new Livet.Commands.ViewModelCommand(Initialize));
            }
        }
        #endregion

        /// <summary>
        /// 画面情報を初期化する
        /// </summary>
        public override void Initialize()
        {
            // The execute flag is re-enabled first and IsBusy stays true until the asynchronous
            // continuation in GetConfirmationProcesses clears it.
            IsEnabledExecute = true;
            IsBusy = true;
            _returnModel = new CommonPageDataCollection() { ReturnCode = 9, ProcessingFlag = 2 };

            //前回締解除した売掛日付を取得する
            var task = Task.Run(async () =>
            {
                var cps = new ConfirmationProcessesServices();
                this.RecentAccountClosingDate = await cps.GetRecentAccountClosingDate();
            });

            // Blocks the caller for up to 20 seconds. The return value is ignored, so after a
            // timeout or a failed read the date may still be null or hold its previous value.
            try
            {
                // A failure inside the task surfaces here as an AggregateException and is only
                // logged, so initialization goes on to load the confirmation processes.
                Task.WaitAll(new Task[] { task }, 20000);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

            // Each change of DispClosingDate makes the command re-query IsCanExecuteExcution, so
            // the execute button follows the validation result.
            new PropertyChangedEventListener(this).RegisterHandler(() => DispClosingDate, (s, e) =>
            {
                ExecuteCommand?.RaiseCanExecuteChanged();
            });

            // Returns immediately; the date, the flags and IsBusy are set later on a thread-pool
            // continuation.
            GetConfirmationProcesses();
        }

        public void GetConfirmationProcesses()
        {
            var confirmationProcessesServices = new ConfirmationProcessesServices();
            var response = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                response = await confirmationProcessesServices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountClosing);
            });

            // The continuation runs however the task ends. IsCompleted is true for faulted tasks
            // too, so the faulted branch below is reachable and IsBusy is always reset at the end.
            Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else
                    {
                        // Statuses of 500 and above show a search-failure message plus the server
                        // text. Statuses from 400 to 499 show the status code with the server
                        // text, or a general message when that text is empty. Anything lower
                        // counts as success.
                        if (response.StatusCode >= 500)
                        {
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(response.ErrorMessage);
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            });
                        }
                        else if (response.StatusCode >= 400)
                        {
                            //◆クライアントエラー
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, response.StatusCode.ToString()));

                            if (!string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                errMsgList.Add(response.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            });
                        }
                        else
                        {
                            // On success, execute is enabled before the body is parsed, because an
                            // empty result ("[]") disables it again.
                            this.IsEnabledExecute = true;
                            setDispClosingDate(response.ResponseBody);
                            this.IsEnabledPicker = true;
                        }
                    }
                }
                IsBusy = false;
            });
        }

        private void setDispClosingDate(string body)
        {
            // An empty JSON array means no confirmation process exists: the date is cleared and
            // execute is disabled, so there is nothing to cancel.
            if ("[]".Equals(body))
            {
                //データが無ければ、
                this.DispClosingDate = null;
                this.IsEnabledExecute = false;
                return;
            }

            // A single JSON object deserializes here. An array body makes this deserialization
            // throw, which sends control to the list branch.
            try
            {
                //1件返却される場合は、締日を設定してパラメータ作成成功
                _confirmationProcesses = JsonConvert.DeserializeObject<t_confirmation_processes>(body);
                setDispClosingDateSub();
            }
            catch
            {
                //2件以上返却された場合は、最後の1件を取り、締日を設定してパラメータ作成成功
                var confirmationProcessesList = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body);
                // For a list, the entry with the highest id wins. For example, ids 3, 7 and 5
                // select 7. An empty or null list leaves the previous record and date unchanged.
                if (confirmationProcessesList != null && confirmationProcessesList.Count > 0)
                {
                    _confirmationProcesses = confirmationProcessesList.OrderByDescending(x => x.id).FirstOrDefault();
                    setDispClosingDateSub();
                }
            }
        }
        /// <summary>
        /// Turns a date into the closing date it falls under, using the company's
        /// closing_date_kubun. A null input is returned unchanged, so a null date stays null.
        /// </summary>
        public DateTime? setDispClosingDate(DateTime? closingDate)
        {
            DateTime? result = closingDate;
            if (!closingDate.HasValue)
                return result;
            // Requires the login info to hold an m_login_users object under "LoginInfo"; a missing
            // or different entry throws here.
            byte? closingDayKubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;
            DateTime selectedDate = closingDate.Value;

            int? temp = closingDayKubun;
            // With kubun 20, the 15th is passed to the helper in its own month, while the 25th is
            // passed one month later. With kubun 30, the same month is always used. With a null
            // kubun, both lifted comparisons are false, so the next month is used.
            if (temp == 30
                || selectedDate.Day <= temp)
            {
                result = CommonUtility.GetDateConsideredClosingDayKubun(selectedDate, closingDayKubun);
            }
            else
            {
                result = CommonUtility.GetDateConsideredClosingDayKubun(selectedDate.AddMonths(1), closingDayKubun);
            }

            return result;
        }
        private void setDispClosingDateSub()
        {
            // A record without closing_date falls back to today, and the setter then normalizes it
            // like any other date.
            this.DispClosingDate = _confirmationProcesses.closing_date;
            if (!this.DispClosingDate.HasValue)
            {
                this.DispClosingDate = DateTime.Today;
            }

            AccountsReceivableSummaryServices cps = new AccountsReceivableSummaryServices();

            var response = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                // Sends the already normalized date, read from the backing field, as a short date
                // string in the current culture.
                response = await cps.CanClosingCancel(this._dispClosingDate?.ToShortDateString());
            });

            Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else
                    {
                        if (response.StatusCode >= 500)
                        {
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(response.ErrorMessage);
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            });
                        }
                        else if (response.StatusCode >= 400)
                        {
                            //◆クライアントエラー
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, response.StatusCode.ToString()));

                            if (!string.IsNullOrEmpty(response.ErrorMessage))
                            {
                                errMsgList.Add(response.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }

                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            });
                        }
                        else
                        {
                            bool canClosingCancel = false;
                            try
                            {
                                // A body other than "true" or "false" (ignoring case) leaves
                                // canClosingCancel false, so HasCancelRecords turns off.
                                bool.TryParse(response.ResponseBody, out canClosingCancel);
                            }
                            catch
                            {
                            }
                            
                            HasCancelRecords = canClosingCancel;
                        }
                    }
                }
            });
        }

        #region 「閉じる」ボタン CloseCommand
        /// <summary>
        /// 「閉じる」ボタン用Command
        /// </summary>
        Livet.Commands.ViewModelCommand _closeCommand;
        /// <summary>
        /// 「閉じる」ボタン用Command実装
        /// </summary>
        public Livet.Commands.ViewModelCommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand
                    = new Livet.Commands.ViewModelCommand(CloseClick));
            }
        }
        #endregion

        #region 「実行」ボタン ExecuteCommand
        /// <summary>
        /// 「実行」ボタン用Command
        /// </summary>
        Livet.Commands.ViewModelCommand _executeCommand;
        /// <summary>
        /// 「実行」ボタン用Command実装
        /// </summary>
        public Livet.Commands.ViewModelCommand ExecuteCommand
        {
            get
            {
                // The lambda runs the whole cancel synchronously: it confirms with the user, walks
                // back through the later months, then checks and posts the chosen date.
                // IsCanExecuteExcution gates it.
                return this._executeCommand ?? (this._executeCommand
                    = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // The operation is logged before the busy check, so a click while busy is
                        // still recorded.
                        AddOperationLog("U_2_2", "Exec", FormTitle + "実行");

                        if (IsBusy)
                            return;

                        List<string> errMsgList = new List<string>();

                        try
                        {
                            DateTime closingDate;
                            //処理中
                            IsBusy = true;
                            // IsBusy is already true here, and answering No returns through the
                            // finally block, which clears it.
                            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "売掛締め解除処理", "実行" }, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                            closingDate = new DateTime();
                            bool ret = false;
                            // The batch cancels every closed date later than the chosen one. It
                            // reports the last date it reached through closingDate, or the date
                            // that failed.
                            List<string> errMsg = ExecuteClosingCancelBatch(ref closingDate, _dispClosingDate);
                            if (errMsg.Count > 0)
                            {
                                foreach (string msg in errMsg)
                                {
                                    // Duplicates are skipped and the list is capped by a check
                                    // made before each add, so it can grow to 51 entries: at 50
                                    // entries one more is still added.
                                    if (!errMsgList.Contains(msg) && errMsgList.Count() <= 50)
                                        errMsgList.Add(msg);
                                }
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList);
                                });

                                ret = true;
                            }

                            if (!ret)
                            {
                                // Only when the walk stopped exactly on the chosen date is that
                                // date itself handled. A null chosen date never matches, so
                                // nothing runs.
                                if (closingDate == _dispClosingDate)
                                {
                                    AccountsReceivableSummaryServices cps = new AccountsReceivableSummaryServices();

                                    ApiResultModel result = new ApiResultModel();

                                    var errRecords = new CheckResponse();
                                    Task taskGetEigyoCheck = null;
                                    closingDate = _dispClosingDate.Value;
                                    // Re-checks the chosen date before posting. A non-empty body
                                    // other than "[]" is read as a CheckResponse whose
                                    // errorMessage lists why the cancel is refused.
                                    taskGetEigyoCheck = Task.Run(async () =>
                                    {
                                        result = await cps.CheckCancelClosing(closingDate);
                                        if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                                        {
                                            errRecords = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                                        }
                                    });
                                    // If the check does not finish within 20 seconds, this block
                                    // is skipped and nothing further is shown or posted.
                                    if (Task.WaitAll(new Task[] { taskGetEigyoCheck }, 20000))
                                    {
                                        if (errRecords.errorMessage == null || !errRecords.errorMessage.Any())
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // Starts the asynchronous post for the chosen date
                                                // on the UI thread and returns at once; the result
                                                // dialog and the reload follow in that method's
                                                // continuation.
                                                ExecuteClosingCancel();
                                            });
                                        }
                                        else
                                        {
                                            //締解除処理できなかった請求締日付件数が入力された締日が含まれるかどうかチェック
                                            String message = ShowMessage.GetErrorMessage(MessageError.E0033, closingDate.Year + "年" + closingDate.ToString("MM") + "月の売掛締め解除");
                                            // For a chosen date in month 3 of year Y, the heading
                                            // names "Y年03月の売掛締め解除" and is followed by the server's
                                            // reasons.
                                            if (!errMsgList.Contains(message))
                                                errMsgList.Add(message);

                                            if (errRecords.errorMessage != null)
                                            {
                                                foreach (string msg in errRecords.errorMessage)
                                                {
                                                    if (!errMsgList.Contains(msg) && errMsgList.Count() <= 50)
                                                        errMsgList.Add(msg);
                                                }
                                            }

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList);
                                            });
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            this.Logger.Error(ex.StackTrace + ":" + ex.Message);

                            throw ex;
                        }
                        finally
                        {
                            // Clears IsBusy on every exit, including the No answer and a rethrown
                            // exception.
                            IsBusy = false;
                        }
                    }, IsCanExecuteExcution));
            }
        }

        /// <summary>
        /// 売掛締め解除個別処理（過去遡って締解除可能な月の解除済み間）
        /// </summary>
        /// <param name="closingDate">解除した締日を返す</param>
        /// <param name="_DispClosingDate">画面で指定した締日</param>
        /// <returns>エラーメッセージ一覧</returns>
        public List<string> ExecuteClosingCancelBatch(ref DateTime closingDate, DateTime? _DispClosingDate)
        {
            // Refreshes RecentAccountClosingDate first, so the walk starts from the server's
            // current value rather than the one read at load.
            Task task = null;
            List<string> ret = new List<string>();
            //前回締解除した売掛日付を取得する
            task = Task.Run(async () =>
            {
                var cps = new ConfirmationProcessesServices();
                this.RecentAccountClosingDate = await cps.GetRecentAccountClosingDate();
            });

            // The return value is ignored, so after a timeout the walk starts from whatever value
            // the field already held.
            Task.WaitAll(new Task[] { task }, 20000);

            // With no recent closed date, no messages are returned and closingDate keeps its
            // default value, so the caller does nothing further.
            if (!RecentAccountClosingDate.HasValue)
                return ret;
            DateTime orgDate = RecentAccountClosingDate.Value;
            // Cancels each closing date strictly later than the chosen one, newest first. The
            // first date that produces messages stops the walk, and closingDate then reports that
            // date.
            while (orgDate > _DispClosingDate)
            {
                List<string> errmsg = ExecuteClosingCancel(orgDate);
                if (errmsg.Count > 0)
                {
                    foreach (string msg in errmsg)
                    {
                        if (!ret.Contains(msg) && ret.Count() <= 50)
                            ret.Add(msg);
                    }
                    break;
                }
                // Rebuilds the date from year, month and day only, so any time of day is dropped
                // before the month is subtracted.
                orgDate = new DateTime(orgDate.Year, orgDate.Month, orgDate.Day);
                orgDate = orgDate.AddMonths(-1);

                // Steps back one month and re-normalizes. With kubun 20 and a date on the 20th,
                // the earlier month keeps day 20 and is passed to the helper in that same month.
                orgDate = setDispClosingDate(orgDate).Value;
            }

            closingDate = orgDate;

            return ret;
        }

        /// <summary>
        /// Checks and then posts a cancel for one closing date, blocking the calling thread. It
        /// returns the error messages, and an empty list means the date was released.
        /// </summary>
        public List<string> ExecuteClosingCancel(DateTime? closingDate)
        {
            List<string> ret = new List<string>();

            AccountsReceivableSummaryServices cps = new AccountsReceivableSummaryServices();

            var response = new ApiResultModel();

            try
            {
                // IsBusy is set for this date and cleared in finally, so during the batch it is
                // cleared after each month while the command is still running.
                IsBusy = true;
                var task = Task.Run(async () =>
                {
                    response = await cps.CheckCancelClosing(closingDate.Value);
                });

                // The check waits up to 20 seconds. A timeout is reported as an error and the
                // cancel is not posted.
                if (!Task.WaitAll(new Task[] { task }, 20000))
                {
                    ret.Add(ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除はタイムアウトしました。" }));
                    return ret;
                }

                var errRecords = new CheckResponse();
                // A null response, a null body or "[]" leaves an empty CheckResponse, which counts
                // as no blocking errors.
                if (response != null && response.ResponseBody != null && !"[]".Equals(response.ResponseBody))
                {
                    errRecords = JsonConvert.DeserializeObject<CheckResponse>(response.ResponseBody);
                }

                if (errRecords.errorMessage == null || !errRecords.errorMessage.Any())
                {
                    task = Task.Run(async () =>
                    {
                        response = await cps.PostClosingCancel(closingDate?.ToShortDateString());
                    });

                    //10分待つ。
                    if (Task.WaitAll(new Task[] { task }, 600000))
                    {
                        // The post may wait up to ten minutes. The result object is filled only
                        // from a 200 or 201 body.
                        ClosingReleaseResult result = new ClosingReleaseResult();

                        // Only 200 and 201 bodies are read. A 4xx or 5xx status adds an error
                        // message, so the caller stops.
                        if (response.StatusCode == 200 || response.StatusCode == 201)
                        {
                            result = JsonConvert.DeserializeObject<ClosingReleaseResult>(response.ResponseBody);
                            // A positive error_count turns the posted result into errors, either
                            // the general failure message or up to 51 server messages with
                            // duplicates removed.
                            if (result.error_count > 0)
                            {
                                // With no error_message, a general failure message is added
                                // instead.
                                if (result.error_message == null)
                                {
                                    ret.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除" }));
                                }
                                else
                                {
                                    foreach (string msg in result.error_message)
                                    {
                                        if (!ret.Contains(msg) && ret.Count() <= 50)
                                            ret.Add(msg);
                                    }
                                }
                            }
                        }
                        else if (response.StatusCode >= 400)
                        {
                            // Statuses other than 200 or 201 that are below 400 add nothing, so
                            // the caller treats the date as released.
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                            ret.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除" }));
                            if (!string.IsNullOrEmpty(response.ErrorMessage))
                                ret.Add(response.ErrorMessage);
                        }
                    }
                    else
                    {
                        //{0}年{1}月の売掛締め解除はタイムアウトしました。
                        string errmsg = ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除はタイムアウトしました。" });
                        if (!ret.Contains(errmsg))
                            ret.Add(errmsg);
                    }
                }
                else
                {
                    // Blocking check errors produce the month heading followed by the server
                    // reasons, and the post is skipped.
                    if (ret.Count == 0)
                    {
                        String message = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除" });
                        if (!ret.Contains(message))
                            ret.Add(message);

                        if (errRecords.errorMessage != null)
                        {
                            foreach (string msg in errRecords.errorMessage)
                            {
                                if (!ret.Contains(msg) && ret.Count() <= 50)
                                    ret.Add(msg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and an error message is added, so the batch stops.
                this.Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                // Covers exceptions from the tasks surfaced by WaitAll or from deserialization,
                // and a null closingDate, which throws inside the task.
                string exMessage = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の売掛締め解除" });
                if (!ret.Contains(exMessage))
                    ret.Add(exMessage);
            }
            finally
            {
                IsBusy = false;
            }

            return ret;
        }

        /// <summary>
        /// 画面で指定した締日の売掛締め解除を実行する
        /// </summary>
        public void ExecuteClosingCancel()
        {
            // Posts the cancel for the chosen date without waiting; the continuation reports
            // errors, or shows the result and reloads the screen state.
            AccountsReceivableSummaryServices cps = new AccountsReceivableSummaryServices();

            var response = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                // IsBusy is set from the worker thread once the task starts, not at the call.
                IsBusy = true;
                response = await cps.PostClosingCancel(this._dispClosingDate?.ToShortDateString());
            });

            Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else if (response.StatusCode >= 500)
                    {
                        this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "実行"));
                        errMsgList.Add(response.ErrorMessage);
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else if (response.StatusCode >= 400)
                    {
                        //◆クライアントエラー
                        this.Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + response.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, response.StatusCode.ToString()));

                        if (!string.IsNullOrEmpty(response.ErrorMessage))
                        {
                            errMsgList.Add(response.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else
                    {
                        // On success, execute is disabled, the result is shown, and the
                        // confirmation processes are reloaded, which re-enables execute and resets
                        // the date from the server.
                        this.IsEnabledExecute = false;
                        setClosingCancel(response.ResponseBody);
                        GetConfirmationProcesses();
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 締解除結果を設定して結果を表示する
        /// </summary>
        private void setClosingCancel(string body)
        {
            // An empty array body shows no dialog or message at all.
            if ("[]".Equals(body))
            {
                return;
            }

            try
            {
                // Same object-then-list parsing as setDispClosingDate(string), except a list uses
                // its first element rather than the highest id.
                _closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                dispKekkaDialog();
            }
            catch
            {
                var closingResultList = JsonConvert.DeserializeObject<List<ClosingReleaseResult>>(body);
                if (closingResultList != null && closingResultList.Count > 0)
                {
                    _closingResult = closingResultList.FirstOrDefault();
                    dispKekkaDialog();
                }
            }
        }

        /// <summary>
        /// The JSON shape returned by CheckCancelClosing. Only errorMessage is read here; an empty
        /// or null array means the date may be released.
        /// </summary>
        private class CheckResponse
        {
            /// <summary>
            /// 締解除できなかった得意先ID
            /// </summary>
            public int[] m_supplier_id { get; set; }

            /// <summary>
            /// 締解除できなかった得意先_請求締日_請求締日1
            /// </summary>
            public string[] c_closing_date1 { get; set; }

            /// <summary>
            /// 締解除できなかった売掛締め情報(月別)_請求締日
            /// </summary>
            public string[] billing_closing_date { get; set; }

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            public string[] errorMessage { get; set; }
        }
        #endregion

        /// <summary>
        /// 実行ボタンが有効かどうかを返す
        /// </summary>
        /// <returns>true：有効,false：無効</returns>
        private bool IsCanExecuteExcution()
        {
            // The base-class IsCanControlCheck must pass first, and then RegistValid must return
            // no messages.
            if (!IsCanControlCheck())
            {
                return false;
            }

            if (!IsRegistValid())
            {
                return false;
            }

            return true;
        }
        #region 入力チェック IsRegistValid
        /// <summary>
        /// 入力チェック判定
        /// </summary>

        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 入力チェックを行い、エラー文言一覧を返す。
        /// </summary>
        /// <returns>エラー文言一覧</returns>
        public List<string> RegistValid()
        {
            List<string> ret = new List<string>();
            ret.Add(DispClosingDateValidation());
            // Validators return string.Empty when they pass, so removing empty strings leaves only
            // real errors.
            ret.RemoveAll(s => s == string.Empty);
            return ret;
        }
        private string DispClosingDateValidation()
        {
            // A missing recent closed date, or a chosen date later than it, is rejected. A null
            // chosen date with a known recent date passes, because the lifted comparison is false.
            if (!RecentAccountClosingDate.HasValue
                || (RecentAccountClosingDate.HasValue && DispClosingDate > RecentAccountClosingDate))
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "売掛締めされていない月は指定できません。" });
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// 結果ダイアログ表示
        /// </summary>
        private void dispKekkaDialog()
        {
            // A positive error_count opens the result dialog with the server messages joined by
            // newlines. Otherwise an information message reports success.
            if (_closingResult.error_count > 0)
            {
                using (var vm = new Z_9_3ViewModel())
                {
                    vm.ErrorLabel = "売掛締め解除処理が失敗しました。";
                    if (_closingResult.error_message != null)
                    {
                        vm.ErrorMessage = string.Join("\n", _closingResult.error_message);
                    }
                    // The dialog view model is disposed once Raise returns.
                    Messenger.Raise(new TransitionMessage(vm, "ResultCommand"));
                }
            }
            else
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0015, "売掛締め解除処理");
                });
            }
        }

        #region インターフェイス実装

        /// <summary>
        /// エラー文言
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Error
        {
            // Returns null, so no object-level error is reported and only the indexer supplies
            // messages.
            get { return null; }
        }

        /// <summary>
        /// 項目別エラー文言
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string ret = null;
                // Only DispClosingDate is validated. Other property names get null, which
                // IDataErrorInfo treats as no error.
                switch (columnName)
                {
                    case "DispClosingDate":
                        ret = DispClosingDateValidation();
                        break;
                    default:
                        break;
                }
                return ret;
            }
        }

        #endregion
    }
}
