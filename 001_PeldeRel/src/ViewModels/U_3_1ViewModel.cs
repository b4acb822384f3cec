/*
 * Runs accounts-payable closing for a selected closing date and catches up on any closing periods
 * between the most recent closed one and that date. On load, two confirmation-process queries run
 * in parallel, and their replies set the displayed closing date and the own-company closing
 * records; the date is normalized to the company's closing-day division. A separate query fills
 * the most recent closing date, which is used both for validation and as the start of the
 * catch-up. The execute command asks for confirmation and closes each intermediate period through
 * the returning ExecuteClosing overload. It then checks the target date and, if the check reports
 * nothing, posts it through the parameterless overload, which shows the result and reloads.
 * Service calls run on pool threads, and their continuations show message boxes through the
 * dispatcher captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model for the closing screen. It implements IDataErrorInfo so the view can show the
    /// closing-date validation message next to the picker.
    /// </summary>
    public class U_3_1ViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The getter creates a CommonPageDataCollection the first time it is read, so code going
        /// through this property never sees a null ReturnModel. The setter writes straight through
        /// to ReturnModel.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }
        /// <summary>
        /// Backing field for the selected closing date. It always holds a normalized date: the load
        /// path writes it directly after normalizing, and the property setter normalizes user input
        /// before storing it.
        /// </summary>
        private DateTime? _dispClosingDate;
        /// <summary>
        /// Starts true and is set true again by Initialize. IsEnableExecuteButton reads it, so
        /// changing it must raise both names.
        /// </summary>
        private bool _isEnabledExecute = true;
        /// <summary>
        /// The latest accounts-payable confirmation record parsed on load. When the reply is an
        /// array, this is the entry with the highest id.
        /// </summary>
        private t_confirmation_processes _confirmationProcesses;
        /// <summary>
        /// Stays false, keeping the picker disabled, until GetConfirmationProcesses gets a
        /// non-error status and has set the displayed date.
        /// </summary>
        private bool _isEnabledPicker;

        /// <summary>
        /// Result of the last post made by the parameterless ExecuteClosing. setClosing fills it
        /// and dispKekkaDialog reads it.
        /// </summary>
        private ClosingReleaseResult _closingResult;
        /// <summary>
        /// 自社締め対象一覧
        /// </summary>
        private List<t_confirmation_processes> _ownCompanyClosingConfirmationProcesses;
        /// <summary>
        /// The most recent closing date from the service, filled asynchronously by Initialize and
        /// refreshed by exu. While it is null, the date validation passes and exu processes only
        /// the displayed date.
        /// </summary>
        private DateTime? RecentAccountClosingDate;
        /// <summary>
        /// When true, check errors that mention payment closing make the code run the bulk and
        /// individual payment closings before retrying. exu passes this value into ExecuteClosing
        /// for each intermediate period.
        /// </summary>
        private bool isContinuationProcessing;

        /// <summary>
        /// Runs Initialize again when the view invokes it. The load sequence then runs once from
        /// the constructor and once more for each invocation of this command.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(()=>Initialize());
                }

                return _loadedCommand;
            }
        }

        /// <summary>
        /// The dispatcher of the creating thread is captured before Initialize runs, because the
        /// load continuation uses it to show message boxes from a pool thread.
        /// </summary>
        public U_3_1ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// Resets the screen and starts loading. IsBusy stays true until the continuation in
        /// GetConfirmationProcesses clears it.
        /// </summary>
        public override void Initialize()
        {
            IsEnabledExecute = true;
            IsBusy = true;
            // Replaces the return model with a fresh one flagged as loading. This assignment goes
            // through the lazy property, which forwards it to ReturnModel.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = 9,
                ProcessingFlag = (int)Commons.ProcessingType.Loading
            };
            // Fire-and-forget: the task is not awaited. Until its reply stores a date,
            // DispClosingDateValidation finds no recent closing and lets any date through.
            Task.Run(async () =>
            {
                ConfirmationProcessesServices confirmationProcesses = new ConfirmationProcessesServices();
                RecentAccountClosingDate = await confirmationProcesses.GetRecentAccountPayableDate();
            });
 
           // Re-queries ExecuteCommand whenever DispClosingDate raises a change, so the execute
           // button follows the validation of a newly picked or newly loaded date.
           new PropertyChangedEventListener(this)
            {
                {() => DispClosingDate, (s, e) => ExecuteCommand?.RaiseCanExecuteChanged()}
            };
            // Runs after the listener is registered. Its continuation raises DispClosingDate, so
            // the command state is refreshed once the loaded date arrives.
            GetConfirmationProcesses();
        }

        #region コマンド

        private ViewModelCommand _closeCommand;

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(CloseClick);
                return _closeCommand;
            }
        }

        private ViewModelCommand _executeCommand;

        /// <summary>
        /// Runs exu, and is enabled only while IsCanExecuteExcution returns true. The listener
        /// registered in Initialize re-queries it through RaiseCanExecuteChanged when
        /// DispClosingDate changes.
        /// </summary>
        public ViewModelCommand ExecuteCommand
        {
            get
            {
                if (_executeCommand == null)
                    _executeCommand = new ViewModelCommand(exu, IsCanExecuteExcution);
                return _executeCommand;
            }
        }
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 買掛締めの実行
        /// </summary>
        public List<string> ExecuteClosing(DateTime? closingDate,bool _isContinuationProcessing = false)
        {
            // Closes one period and returns its messages instead of showing them. An empty list
            // means the check passed and the post reported no errors. exu calls this for every
            // period before the target, and it also calls itself once as a retry.
            List<string> errMsgList = new List<string>();
            Task task = null;
            var BCservices = new AccountsPayableSummaryServices();
            ApiResultModel result = new ApiResultModel();
            // ビジー状態
            try
            {
                // Set here and cleared in finally on every exit path, including the early return
                // after a check timeout.
                IsBusy = true;

                // The check runs on a pool thread while this thread blocks on it. The lambda
                // assigns the captured result variable, which is read after the wait.
                task = Task.Run(async () =>
                {
                    // 買掛締め事前チェックAPI呼び出し
                    result = await BCservices.CheckClosing((DateTime)closingDate);
                });

                // If the check does not finish within 20 seconds, a timeout message for that month
                // is returned and nothing is posted.
                if (!Task.WaitAll(new[] {task}, 20000))
                {
                    // The timeout message names the year and the two-digit month of the date being
                    // closed.
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E9999, new[]{closingDate.Value.Year+"年"+closingDate.Value.ToString("MM")+"月の買掛締めはタイムアウトしました。"}));
                    return errMsgList;
                }
                // The default response has a null errorMessage. A null body, a null ResponseBody
                // or a body of "[]" is therefore treated as a check with no errors.
                var response = new CheckResponse();
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                }

                // No prerequisite errors, so the closing is posted. A 200 or 201 reply is read for
                // per-item errors; other status codes add an error message.
                if (response.errorMessage == null || !response.errorMessage.Any())
                {
                    // The post gets up to 600 seconds, thirty times the 20-second limit given to
                    // the check.
                    task = Task.Run(async () =>
                    {
                        result = await BCservices.PostClosing(closingDate?.ToShortDateString());
                    });

                    if (Task.WaitAll(new[] {task}, 600000))
                    {
                        var closingReleaseResult = new ClosingReleaseResult();
                        // ステータスコードにより処理を変更
                        if (result.StatusCode == 200 || result.StatusCode == 201)
                        {
                            // A 200 or 201 body is read as a single ClosingReleaseResult holding
                            // the counts and an array of error messages.
                            closingReleaseResult =
                                JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                            var successCount = closingReleaseResult.success_count.ToString();
                            var errorCount = closingReleaseResult.error_count.ToString();
                            // 取消発動失敗 > 0件の場合
                            if (closingReleaseResult.error_count > 0)
                            {
                                
                                // Each message is added once. The cap test runs before adding, so
                                // a list holding 50 entries still takes one more (51), and the
                                // next message ends the loop. The same rule is applied wherever
                                // messages are merged in this class.
                                foreach (var ermsg in closingReleaseResult.error_message)
                                {
                                    if (errMsgList.Contains(ermsg))
                                        continue;
                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                    if (errMsgList.Count() > 50)
                                        break;
                                    errMsgList.Add(ermsg);
                                }
                            }
                            
                        }
                        else
                        {
                            // E0033 carries the numeric status code. The service's own error text
                            // follows it when present.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { result.StatusCode.ToString() }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                                errMsgList.Add(result.ErrorMessage);
                        }
                    }
                    else
                    {
                        // Same timeout text as the check uses, added only if it is not already in
                        // the list.
                        string errMsg = ShowMessage.GetErrorMessage(MessageError.E9999, new[]{closingDate.Value.Year+"年"+closingDate.Value.ToString("MM")+"月の買掛締めはタイムアウトしました。"});
                        if (!errMsgList.Contains(errMsg))
                            errMsgList.Add(errMsg);
                    }
                }//一括で締める
                else
                {
                    // Set when a check message mentions payment closing. Only that condition sends
                    // this period through the bulk and individual payment closings.
                    bool isError = false;
                    //反対支払条件で取引先別締めをしている場合、一括支払締めをまず実行
                    if (_isContinuationProcessing)
                    {
                        // Scans every check message. In this branch the check messages themselves
                        // are not added to the returned list.
                        foreach (var tmp in response.errorMessage)
                        {
                            if (tmp.Contains("支払締め"))
                            {
                                isError = true;
                            }
                        }
                        if (isError)
                        {
                            // Bulk payment closing comes first. Its errors go under a title naming
                            // the month's bulk payment closing, followed by the individual
                            // messages under the shared 51-entry cap.
                            List<string> errList = G_2_1(closingDate);
                            if (errList.Count > 0)
                            {
                                //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                string titleError = ShowMessage.GetErrorMessage(MessageError.E0033,new[]{closingDate.Value.Year+"年"+closingDate.Value.ToString("MM")+"月の支払締め（一括）"}); ;
                                if (!errMsgList.Contains(titleError))
                                {
                                    errMsgList.Add(titleError);
                                }
                                foreach (var err in errList)
                                {
                                    if (errMsgList.Contains(err))
                                        continue;
                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                    if (errMsgList.Count() > 50)
                                        break;
                                    errMsgList.Add(err);
                                }
                            }

                            // The individual payment closing runs whatever the bulk result was.
                            // errList is reused, so the retry test below sees only this second
                            // list.
                            errList = G_2_2(closingDate);
                            if (errList.Count > 0)
                            {
                                //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                string titleError = ShowMessage.GetErrorMessage(MessageError.E0033,new[]{closingDate.Value.Year+"年"+closingDate.Value.ToString("MM")+"月の支払締め（個別）"}); ;
                                if (!errMsgList.Contains(titleError))
                                {
                                    errMsgList.Add(titleError);
                                }
                                foreach (var err in errList)
                                {
                                    if (errMsgList.Contains(err))
                                        continue;
                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                    if (errMsgList.Count() > 50)
                                        break;
                                    errMsgList.Add(err);
                                }
                            }
                            
                            // If the individual closing returned nothing, the code waits 10
                            // seconds and retries this period with the flag false. The retry
                            // cannot enter this branch again, so the recursion is at most one
                            // level deep.
                            if (errList.Count == 0)
                            {
                                isError = false;
                                System.Threading.Thread.Sleep(10000);
                                errList = ExecuteClosing(closingDate,false);
                                if (errList.Count > 0)
                                {
                                    foreach (var err in errList)
                                    {
                                        if (errMsgList.Contains(err))
                                            continue;
                                        //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                        if (errMsgList.Count() > 50)
                                            break;
                                        errMsgList.Add(err);
                                    }
                                }
                            }
                        }
                    }else if (response.errorMessage != null)
                    {
                        //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                        //エラーがあった場合のタイトルを追加
                        string titleError = ShowMessage.GetErrorMessage(MessageError.E0033,new[]{closingDate.Value.Year+"年"+closingDate.Value.ToString("MM")+"月の買掛締め"}); ;
                        // A title naming the month is added once, ahead of the check's own
                        // messages.
                        if (!errMsgList.Contains(titleError))
                        {
                            errMsgList.Add(titleError);
                        }
                        foreach (var tmp in response.errorMessage)
                        {
                            if (errMsgList.Contains(tmp))
                                continue;
                            //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                            if (errMsgList.Count() > 50)
                                break;
                            errMsgList.Add(tmp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                
                
                // Any failure is logged and an error message is added to the messages collected so
                // far, so a caller never sees an empty list for a failed closing.
                Logger.Error(e.StackTrace + ":" + e.Message);
                // E0070 is appended to whatever was collected before the failure.
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
            }
            finally
            {
                IsBusy = false;
            }

            return errMsgList;
        }

        /// <summary>
        /// Creates a G_2_1ViewModel, passes the closing date to RegistExeSuppliers and returns that
        /// list. The view model is disposed before returning. Its errors are reported under the
        /// bulk payment-closing title.
        /// </summary>
        private List<string> G_2_1(DateTime? closingDate)
        {
            List<string> errMsgList = new List<string>();
            using (var bill = new G_2_1ViewModel())
            {
                errMsgList = bill.RegistExeSuppliers(closingDate);
            }

            return errMsgList;
        }
        /// <summary>
        /// Same pattern as G_2_1 but with G_2_2ViewModel. Its errors are reported under the
        /// individual payment-closing title.
        /// </summary>
        private List<string> G_2_2(DateTime? closingDate)
        {
            List<string> errMsgList = new List<string>();
            using (var bill = new G_2_2ViewModel())
            {
                errMsgList = bill.RegistExeSuppliers(closingDate);
            }

            return errMsgList;
        }
        /// <summary>
        /// 実行ボタンの有効状態
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteExcution()
        {
            // Both checks must pass. Failing validation disables the button when the picked date
            // is on or before the most recent closing.
            if (!IsCanControlCheck())
                return false;
            if (!IsRegistValid())
                return false;

            return true;
        }
        #endregion


        #region プロパティ

        public DateTime? DispClosingDate
        {
            get
            {
                return _dispClosingDate;
            }
            set
            {
                // Equality is tested on the raw value before normalization. A picked date that
                // normalizes to the current value is therefore still stored and still raises a
                // change.
                if (_dispClosingDate == value)
                    return;

                // Moves the picked date to the closing date of its period, using the same rule as
                // the load path.
                value = setDispClosingDate(value);

                _dispClosingDate = value;

                // Raising this triggers the listener from Initialize, which re-queries
                // ExecuteCommand.
                RaisePropertyChanged(nameof(DispClosingDate));
            }
        }

        /// <summary>
        /// 実行ボタン
        /// </summary>
        public bool IsEnabledExecute
        {
            get { return _isEnabledExecute; }
            set
            {
                if (_isEnabledExecute != value)
                {
                    // IsEnableExecuteButton is derived from this field, so both names are raised.
                    _isEnabledExecute = value;
                    RaisePropertyChanged(nameof(IsEnabledExecute));
                    RaisePropertyChanged(nameof(IsEnableExecuteButton));
                }
            }
        }
        /// <summary>
        /// 締日
        /// </summary>
        public bool IsEnabledPicker
        {
            get { return _isEnabledPicker; }
            set
            {
                if (_isEnabledPicker != value)
                {
                    _isEnabledPicker = value;
                    RaisePropertyChanged(nameof(IsEnabledPicker));
                }
            }
        }
        /// <summary>
        /// Set from the own-company reply on each load. The comparison is by reference, so every
        /// newly deserialized list raises a change.
        /// </summary>
        public List<t_confirmation_processes> OwnCompanyClosingConfirmationProcesses
        {
            get => _ownCompanyClosingConfirmationProcesses;
            set
            {
                if (_ownCompanyClosingConfirmationProcesses == value) return;
                _ownCompanyClosingConfirmationProcesses = value;
                RaisePropertyChanged(nameof(OwnCompanyClosingConfirmationProcesses));
                RaisePropertyChanged(nameof(IsEnableExecuteButton));
            }
        }
        /// <summary>
        /// 実行ボタンの有効状態
        /// </summary>
        public bool IsEnableExecuteButton => IsEnabledExecute;

        /// <summary>
        /// Queries the accounts-payable and own-company confirmation processes at the same time and
        /// handles both replies in one continuation. On success it sets the displayed date and the
        /// own-company list; on failure it shows messages. Initialize calls it, and so does the
        /// parameterless ExecuteClosing after a successful post.
        /// </summary>
        public void GetConfirmationProcesses()
        {
            ConfirmationProcessesServices CPservices = new ConfirmationProcessesServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // WhenAll is not awaited. The method returns at once, and the continuation runs on a
            // pool thread after both calls finish.
            Task.WhenAll( Task.Run(async () =>
                {
                    // 今回締め情報取得
                    result =
                        await CPservices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 0,
                            false);
                }), Task.Run(async () =>
                {
                    // 今回締め情報取得
                    result2 =
                        await CPservices.GetConfirmationProcessesAsync(ClosingEnum.Process.OwnCompanyClosing, 0,
                            false);
                })
            ).ContinueWith((taskResult) =>
            {
                // A ContinueWith continuation without options runs only after its antecedent has
                // completed, so IsCompleted is true here in every case, faulted ones included.
                if (taskResult.IsCompleted)
                {
                    // A fault in either call shows the generic E0070 through the dispatcher.
                    // Neither reply is examined in that case.
                    if (taskResult.IsFaulted)
                    {
                        // 各処理の結果を表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else
                    {
                        // The accounts-payable reply decides unless its status is not 200; then
                        // the own-company reply's status and message are used instead. For
                        // example, statuses 200 and 500 lead to the success branch, while 500 and
                        // 200 lead to the success branch with the own-company status 200.
                        int statusCode = result.StatusCode;
                        string errMessage = result.ErrorMessage;
                        if (statusCode != 200)
                        {
                            statusCode = result2.StatusCode;
                            errMessage = result2.ErrorMessage;
                        }

                        //500 API内の処理で何かしらのエラーが発生したと想定
                        if (statusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + statusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                            errMsgList.Add(errMessage);
                             CurrentDispatcher.Invoke(() =>
                             {
                                 ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                             });
                        }
                        else if (statusCode >= 400)
                        {
                            // Statuses from 400 to 499 show the code in the title, then the
                            // service message, or E0070 when that message is empty.
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + statusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] {statusCode.ToString()}));
                            if (!string.IsNullOrEmpty(errMessage))
                            {
                                errMsgList.Add(errMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                 ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            // Any status below 400 is treated as success here, not only 200.
                            setDispClosingDate(result.ResponseBody, result2.ResponseBody);

                            IsEnabledPicker = true;
                        }
                    }

                    // Cleared on every branch, ending the busy state set by Initialize.
                    IsBusy = false;
                }
            });
        }
        #endregion

        /// <summary>
        /// 締日の値を設定
        /// </summary>
        /// <param name="body">ResponceBody</param>
        /// <param name="body2">ResponceBody</param>
        private void setDispClosingDate(string body, string body2)
        {
            // Reads the company's closing-day division from the login info stored on the main
            // window. This cast runs before the null test on login info further down.
            var closingDayKubun = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"]))
                .m_own_company.closing_date_kubun;
            DateTime? confirmationClosingDate = null;
            // An empty array means no accounts-payable confirmation exists yet, so the company's
            // operation start date becomes the starting point.
            if ("[]".Equals(body))
            {
                var getLoginInfo = (m_login_users) PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (getLoginInfo != null)
                {
                    confirmationClosingDate = getLoginInfo.m_own_company.operation_date_start;
                }
            }
            else
            {
                // The body may be a single object or an array. The single form is tried first, and
                // a failed parse falls back to the list form.
                try
                {
                    _confirmationProcesses =
                        JsonConvert.DeserializeObject<t_confirmation_processes>(body);
                    // The next period begins the day after the last confirmed closing date.
                    confirmationClosingDate = _confirmationProcesses.closing_date.AddDays(1);
                }
                catch
                {
                    List<t_confirmation_processes> lConfirmationProcesses =
                        JsonConvert.DeserializeObject<
                            List<t_confirmation_processes>>(body);
                    if (lConfirmationProcesses != null && lConfirmationProcesses.Count > 0)
                    {
                        // Takes the record with the highest id when there are several.
                        _confirmationProcesses = lConfirmationProcesses.OrderByDescending(x => x.id)
                            .FirstOrDefault();
                        confirmationClosingDate = _confirmationProcesses.closing_date.AddDays(1);
                    }
                }
            }

            // With no start date, for example missing login info or an empty parsed list, today is
            // stored without normalization.
            if (!confirmationClosingDate.HasValue)
            {
                _dispClosingDate = DateTime.Today;
            }
            else
            {
                var date = confirmationClosingDate.Value;
                // A division of 30, or a start day on or before the division, keeps the date in
                // its month; otherwise it moves a month ahead. With a division of 20, a start on
                // day 21 goes to the helper one month later, while day 15 goes unchanged.
                if (closingDayKubun == 30 || date.Day <= closingDayKubun)
                    _dispClosingDate = CommonUtility.GetDateConsideredClosingDayKubun(date, closingDayKubun);
                else
                    _dispClosingDate =
                        CommonUtility.GetDateConsideredClosingDayKubun(date.AddMonths(1), closingDayKubun);
            }

            // The own-company reply is always read as an array.
            OwnCompanyClosingConfirmationProcesses =
                JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body2);

            // The field was written directly, skipping the property setter and its second
            // normalization, so the change is raised here to update the view and the command
            // state.
            RaisePropertyChanged(nameof(DispClosingDate));
        }

        /// <summary>
        /// Normalizes a single date by the same month rule as the load path. Reading .Value means
        /// the caller must pass a date. exu uses this to step from one closing date to the next.
        /// </summary>
        private DateTime? setDispClosingDate(DateTime? closingDate)
        {
            var date = closingDate;
            var closingDayKubun = ((m_login_users)(PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"]))
                .m_own_company.closing_date_kubun;
            var waday = closingDate.Value;
            if (closingDayKubun == 30 || waday.Day <= closingDayKubun)
                date = CommonUtility.GetDateConsideredClosingDayKubun(waday, closingDayKubun);
            else
                date = CommonUtility.GetDateConsideredClosingDayKubun(waday.AddMonths(1), closingDayKubun);
            return date;
        }

        /// <summary>
        /// 買掛締めの実行
        /// </summary>
        public void ExecuteClosing()
        {
            // Posts the closing for the displayed date and reports the outcome asynchronously. The
            // method returns before the post finishes. exu calls it on the dispatcher once the
            // target's check is clean.
            var BCservices = new AccountsPayableSummaryServices();
            ApiResultModel result = new ApiResultModel();
            // 買掛締め処理結果
            Task task;
            // IsBusy is set inside the pool task, so it turns on only once the task has started.
            task = Task.Run(async () =>
            {
                // ビジー状態
                IsBusy = true;

                // 買掛締めAPI呼び出し
                result = await BCservices.PostClosing(_dispClosingDate?.ToShortDateString());
               
            });

            // Wrapping the single task in WhenAll provides a continuation that runs after the post
            // completes, on success or fault.
            Task.WhenAll(new[] { task }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    // A faulted post shows E0070, and the reply is not read.
                    if (taskResult.IsFaulted)
                    {
                        // 各処理の結果を表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }else if (result.StatusCode >= 500)
                    {
                        // Server errors show a title naming the execute action, followed by the
                        // service message.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "実行" }));
                        errMsgList.Add(result.ErrorMessage);
                         CurrentDispatcher.Invoke(() =>
                         {
                             ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                         });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // Client errors show the status code, then the service message, or E0070
                        // when that message is empty.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { result.StatusCode.ToString() }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                             ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        // A success shows the result first. GetConfirmationProcesses then reloads,
                        // so the displayed date is recomputed from the updated confirmation
                        // records.
                        setClosing(result.ResponseBody);
                        GetConfirmationProcesses();
                    }

                    // ビジー状態
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 買掛締め結果の値を設定
        /// </summary>
        /// <param name="body">ResponceBody</param>
        private void setClosing(string body)
        {
            // An empty-array body shows no dialog at all.
            if ("[]".Equals(body))
            {
                return;
            }

            try
            {
                // The single-object form is tried first. If this parse throws, the catch below
                // reads the body as an array instead.
                _closingResult =
                    (ClosingReleaseResult)JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                dispKekkaDialog();
                    
            }
            catch
            {
                // For an array body, only the first result is shown.
                List<ClosingReleaseResult> lClosingResult =
                    JsonConvert.DeserializeObject<
                        List<ClosingReleaseResult>>(body);
                if (lClosingResult != null && lClosingResult.Count > 0)
                {
                    _closingResult = lClosingResult.FirstOrDefault();
                    dispKekkaDialog();
                }
            }
        }


        /// <summary>
        /// 結果ダイアログの表示
        /// </summary>
        private void dispKekkaDialog()
        {
            // Any nonzero error count shows the failure dialog instead of the completion notice.
            if (_closingResult.error_count > 0)
            {
                //エラー結果のダイアログ表示
                using (Z_9_3ViewModel z93ViewModel = new Z_9_3ViewModel())
                {
                    z93ViewModel.ErrorLabel = "買掛締め処理が失敗しました。";
                    if (_closingResult.error_message != null)
                        z93ViewModel.ErrorMessage = string.Join("\n", _closingResult.error_message);
                    // Raised through the Livet messenger with the ResultCommand key. The dialog's
                    // view model is disposed as soon as Raise returns.
                    Messenger.Raise(new TransitionMessage(z93ViewModel, "ResultCommand"));
                }
                
            }
            else
            {
                //成功になったら、メッセージを出して、画面を再描写
                CurrentDispatcher.Invoke(() =>
                {
                    // The completion notice goes through the dispatcher because this runs in a
                    // pool continuation.
                    ShowMessage.ShowInfoMessages(MessageInformation.I0015, new[] { "買掛締め処理" }, MessageBoxDefaultButton.Button1);
                });
            }
        }

        /*---------------------ここからIDataErrorInfo-----------------------*/

        [JsonIgnore]
        public string Error
        {
            // The object-level error is always null. Only DispClosingDate is validated, through
            // the indexer.
            get { return null; }
        }

        /// <summary>
        /// 各プロパティのエラーチェック用インデクサ
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Columns other than DispClosingDate return null. A valid date returns an empty
                // string from the validation method.
                string result = null;
                if (columnName == nameof(DispClosingDate))
                {
                    result = DispClosingDateValidation();
                }

                return result;
            }
        }

        public bool IsRegistValid()
        {
            // True when RegistValid finds no failing rule.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録処理時のチェック
        /// </summary>
        public List<string> RegistValid()
        {
            // Collects each rule's result and removes the empty ones, so the remaining count is
            // the number of failing rules. The date check is the only entry.
            List<string> keys = new List<string>
            {
                DispClosingDateValidation()
            };
            keys.RemoveAll(s => s == string.Empty);

            return keys;
        }

        #region バリデーションエラー

        /// <summary>
        /// Rejects a displayed date on or before the most recent closing. For example, with the
        /// most recent closing on day 20 of a month, that day and any earlier date fail, and day 21
        /// passes. While no recent date is known, every date passes.
        /// </summary>
        private string DispClosingDateValidation()
        {
            if (RecentAccountClosingDate.HasValue)
            {
                if (DispClosingDate.HasValue && DispClosingDate <= RecentAccountClosingDate)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E9999,new[]{"買掛締めされている月は指定できません。"});
                }
            }
            return string.Empty;
        }
        
        #endregion
        private void exu()
        {
            // The log entry is written before the busy test, so a click ignored while busy is
            // still recorded.
            AddOperationLog("U_3_1","Search",FormTitle + "実行");
            if (IsBusy)
                return;
            var sp = new AccountsPayableSummaryServices();
            ApiResultModel result = new ApiResultModel();
            var response = new CheckResponse();
           
            Task task = null;
            var errMsgList = new List<string>();
            try
            {
                
                IsBusy = true;
                // A No answer returns through finally, which clears busy.
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003,
                        new[] {"買掛締め処理", "実行"}) == DialogResult.No)
                {
                    return;
                }
                
                // Refreshes the most recent closing date, so the catch-up starts from the latest
                // value the service has.
                task = Task.Run(async () =>
                {
                    ConfirmationProcessesServices confirmationProcesses = new ConfirmationProcessesServices();
                    RecentAccountClosingDate = await confirmationProcesses.GetRecentAccountPayableDate();
                });

                // Waits at most 20 seconds and ignores the wait's result. After a timeout,
                // whatever value the field holds at that moment is used.
                Task.WaitAll(new[] {task},20000);
                // Requires a selected date. With no recent closing, this is also the only date
                // processed.
                DateTime _closingDate = DispClosingDate.Value; 
                bool isError = false;
                if (RecentAccountClosingDate.HasValue)
                {
                    // The catch-up starts from the most recent closed date, not from the displayed
                    // one.
                    _closingDate = RecentAccountClosingDate.Value;
                    //最終締日に1日足して、指定締日と一致させる
                    while (_closingDate <= DispClosingDate.Value)
                    {
                        // Each pass moves one day past the last closing date and normalizes again,
                        // which steps to the following period's closing date.
                        _closingDate = _closingDate.AddDays(1);
                        _closingDate = setDispClosingDate(_closingDate).Value;
                        // Dates before the target are closed here. For example, if the steps give
                        // periods 2, 3 and 4 and period 4 equals the target, periods 2 and 3 are
                        // closed and the loop leaves at period 4.
                        if (_closingDate < DispClosingDate)
                        {
                            var errList = ExecuteClosing(_closingDate,isContinuationProcessing);
                            if (errList.Count > 0)
                            {
                                foreach (var err in errList)
                                {
                                    if (errMsgList.Contains(err))
                                        continue;
                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                    if (errMsgList.Count() > 50)
                                        break;
                                    errMsgList.Add(err);
                                }

                                // The first failing period shows its messages and ends the
                                // catch-up. Later periods and the target are then not processed.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1);
                                });
                                isError = true;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if (!isError)
                {
                    // Reached when the loop landed exactly on the target or no recent date was
                    // known. If the stepping passed the target instead, nothing more runs.
                    if (_closingDate == DispClosingDate)
                    {
                        _closingDate = DispClosingDate.Value;
                        // Check and parse run together in one task with a 600-second limit, unlike
                        // the 20-second check in the returning overload.
                        task = Task.Run(async() =>
                        {
                            result = await sp.CheckClosing(_closingDate);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                            }
                        });
                    
                        if (Task.WaitAll(new[] {task}, 600000))
                        {
                            if (response.errorMessage == null || !response.errorMessage.Any())
                            {
                                // A clean check posts through the parameterless overload on the UI
                                // thread. That overload returns at once and reports through its
                                // own continuation.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ExecuteClosing();
                                });
                            }//一括で締める
                            else
                            {
                                // Mirrors the payment-closing path of the returning overload, but
                                // collects its messages into this method's own list.
                                bool isError2 = false;
                                //反対支払条件で取引先別締めをしている場合、一括支払締めをまず実行
                                if (isContinuationProcessing)
                                {
                                    foreach (var tmp in response.errorMessage)
                                    {
                                        if (tmp.Contains("支払締め"))
                                        {
                                            isError2 = true;
                                        }
                                    }

                                    if (isError2)
                                    {
                                        // Bulk payment closing for the target month. Its errors go
                                        // under the bulk title.
                                        List<string> lErrList = G_2_1(_closingDate);
                                        if (lErrList.Count > 0)
                                        {
                                            //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                            string titleError = ShowMessage.GetErrorMessage(MessageError.E0033,
                                                new[]
                                                {
                                                    _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の支払締め（一括）"
                                                });
                                            if (!errMsgList.Contains(titleError))
                                            {
                                                errMsgList.Add(titleError);
                                            }

                                            foreach (var err in lErrList)
                                            {
                                                if (errMsgList.Contains(err))
                                                    continue;
                                                //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                                if (errMsgList.Count() > 50)
                                                    break;
                                                errMsgList.Add(err);
                                            }
                                        }

                                        // Individual payment closing runs next. lErrList is
                                        // reused, so the retry test below sees only this list.
                                        lErrList = G_2_2(_closingDate);
                                        if (lErrList.Count > 0)
                                        {
                                            //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                            string titleError = ShowMessage.GetErrorMessage(MessageError.E0033,
                                                new[]
                                                {
                                                    _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の支払締め（個別）"
                                                });
                                            if (!errMsgList.Contains(titleError))
                                            {
                                                errMsgList.Add(titleError);
                                            }

                                            foreach (var err in lErrList)
                                            {
                                                if (errMsgList.Contains(err))
                                                    continue;
                                                //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                                if (errMsgList.Count() > 50)
                                                    break;
                                                errMsgList.Add(err);
                                            }
                                        }

                                        // With no individual errors, the code waits 10 seconds and
                                        // closes the target through the returning overload, with
                                        // the flag false.
                                        if (lErrList.Count == 0)
                                        {
                                            isError2 = false;
                                            System.Threading.Thread.Sleep(10000);
                                            lErrList = ExecuteClosing(_closingDate,false);
                                            if (lErrList.Count > 0)
                                            {
                                                foreach (var err in lErrList)
                                                {
                                                    if (errMsgList.Contains(err))
                                                        continue;
                                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                                    if (errMsgList.Count() > 50)
                                                        break;
                                                    errMsgList.Add(err);
                                                }
                                            }
                                        }
                                    }
                                    else if (response.errorMessage != null)
                                    {
                                        //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                            new[]
                                            {
                                                _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の買掛締め"
                                            }));
                                        if (response.errorMessage != null)
                                        {
                                            foreach (var tmp in response.errorMessage)
                                            {
                                                if (errMsgList.Contains(tmp))
                                                    continue;
                                                //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                                if (errMsgList.Count() > 50)
                                                    break;
                                                errMsgList.Add(tmp);
                                            }
                                        }
                                    }
                                }
                                else if (response.errorMessage != null)
                                {
                                    //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                        new[]
                                        {
                                            _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の買掛締め"
                                        }));
                                    if (response.errorMessage != null)
                                    {
                                        foreach (var tmp in response.errorMessage)
                                        {
                                            if (errMsgList.Contains(tmp))
                                                continue;
                                            //メッセージ表示上限制御、追加するとすでに50件表示してる場合は表示を終了
                                            if (errMsgList.Count() > 50)
                                                break;
                                            errMsgList.Add(tmp);
                                        }
                                    }
                                }

                                // Any collected message is shown as an error list. With none, the
                                // completion notice is shown instead.
                                if (errMsgList.Count > 0)
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                            MessageBoxIcon.Hand,
                                            MessageBoxDefaultButton.Button1);
                                    });
                                }
                                else
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowInfoMessages(MessageInformation.I0015, new[] {"買掛締め処理"});
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Timeout message for the target month, shown on its own.
                            var errMsg = ShowMessage.GetErrorMessage(MessageError.E9999,
                                new[]
                                {
                                    _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の買掛締めはタイムアウトしました。"
                                });
                            if (!errMsgList.Contains(errMsg))
                                errMsgList.Add(errMsg);

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1);
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                
                // The exception is logged and then rethrown so it leaves the command. IsBusy is
                // still cleared by finally.
                Logger.Error(e.StackTrace + ":" + e.Message);

                throw e;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Shape of the pre-check reply. This class reads only errorMessage, and a non-empty array
        /// keeps the post from running.
        /// </summary>
        private class CheckResponse
        {
            public int[] m_supplier_id { get; set; }
            public string[] c_closing_date1{ get; set; }
            public string[] billing_closing_date{ get; set; }
            public string[] errorMessage { get; set; }
        }
        
    }
}
