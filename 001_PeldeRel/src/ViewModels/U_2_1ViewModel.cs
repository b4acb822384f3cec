/*
 * Drives the accounts-receivable closing screen. It works out which closing date to offer, checks
 * the chosen date against the most recent closing, and posts the closing through
 * AccountsReceivableSummaryServices. Initialize resets the page result, loads the latest closing
 * date in the background and calls GetConfirmationProcesses, whose results pass through
 * setDispClosingDate to fill DispClosingDate and unlock the date picker. Execute asks for
 * confirmation, then closes each period between the latest closing and DispClosingDate one at a
 * time through ExecuteClosing(DateTime?, bool), stopping at the first period that returns
 * messages, and finally checks and closes the target period itself. Both setDispClosingDate
 * overloads snap dates to the company's closing day, and CurrentDispatcher carries message boxes
 * back from background continuations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Implements IDataErrorInfo so that a binding on DispClosingDate gets the message from
    /// DispClosingDateValidation, the same rule that ExecuteCommand's can-execute check applies.
    /// </summary>
    class U_2_1ViewModel : ViewModelBase,IDataErrorInfo
    {
        /// <summary>
        /// Reads fall back to a new CommonPageDataCollection when ReturnModel is null, so code in
        /// this class can use it without a null check; writes go straight to ReturnModel.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        /// <summary>
        /// Passed as the continuation flag to ExecuteClosing(DateTime?, bool) and tested in
        /// Execute; when true, a pre-check message containing 請求締め starts the billing-closing path
        /// instead of being reported directly.
        /// </summary>
        private bool isContinuationProcessing;

        /// <summary>
        /// The dispatcher is captured on the thread that creates the view model, because the
        /// continuations in GetConfirmationProcesses and ExecuteClosing() are started without a
        /// scheduler and use it to show message boxes.
        /// </summary>
        public U_2_1ViewModel()
        {
            //CurrentDispatcher
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Running Initialize here starts the defaults, the date lookup and the
            // confirmation-process load as soon as the view model exists; LoadedCommand runs it
            // again when the view loads.
            Initialize();
        }

        public override void Initialize()
        {
            IsEnabledExecute = true;
            // IsBusy stays true until the continuation in GetConfirmationProcesses clears it,
            // which happens on every path including a faulted request.
            IsBusy = true;

            // Each load starts from ReturnCode.結果なし with a failed ExecutionResult, so a caller
            // reading ReturnModel sees failure unless later code replaces it.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = (int)ReturnCode.結果なし,
                ProcessingFlag = (int)ExecutionResult.失敗
            };

            //直近の売上締日を取得
            Task.Run(async () =>
            {
                // The task is not awaited, so Initialize returns before this value arrives; until
                // then DispClosingDateValidation sees null and lets any date pass.
                RecentAccountClosingDate = await new ConfirmationProcessesServices().GetRecentAccountClosingDate();
            });

            //締処理表示日
            var p1 = new PropertyChangedEventListener(this);
            // Whenever DispClosingDate changes, ExecuteCommand re-queries IsCanExecuteExcution, so
            // the execute button follows the date validation.
            p1.RegisterHandler(() => DispClosingDate,
                (s, e) =>
                {
                    ExecuteCommand?.RaiseCanExecuteChanged();
                });
            // Called after IsBusy has been set, so the continuation that clears it always comes
            // after the set.
            GetConfirmationProcesses();
        }

        #region LoadedCommand
        /// <summary>
        /// ロード時
        /// </summary>
        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Created once and cached; each execution reruns the whole Initialize sequence,
                // including another background load.
                return _loadedCommand ?? (_loadedCommand =
                           new ViewModelCommand(() => { Initialize(); }));
            }
        }
        #endregion

        #region CloseCommand

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
            => _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick()));

        #endregion

        #region ExecuteCommand

        /// <summary>
        /// 実行ボタン
        /// </summary>
        private ViewModelCommand _executeCommand;
        /// <summary>
        /// 実行ボタンクリック
        /// </summary>
        public ViewModelCommand ExecuteCommand
            => _executeCommand ?? (_executeCommand = new ViewModelCommand(() => Execute(), IsCanExecuteExcution));
        /// <summary>
        /// 売掛締め処理API実行
        /// </summary>
        /// <param name="closingDate"></param>
        /// <returns></returns>
        public List<string> ExecuteClosing(DateTime? closingDate , bool _isContinuationProcessing = false)
        {
            // Closes one period and returns the messages to show; an empty list means the
            // pre-check passed and the post reported no errors. CheckClosing runs first, and
            // PostClosing runs only when the check returned no error messages. Messages are
            // de-duplicated. Detail lines are appended only while the list holds 50 or fewer
            // entries, and headline messages are not capped. Example: with 50 entries one more
            // detail line is added, giving 51, and every later detail line is skipped.
            var msgList = new List<string>();
            Task task = null;
            int _updcount = 0;

            // One service instance serves both the check and the post for this period.
            var services = new AccountsReceivableSummaryServices();

            ApiResultModel result = new ApiResultModel();

            try
            {
                IsBusy = true;
                task = Task.Run(async () =>
                {
                    // The pre-check gets a 20-second wait. If it does not finish in time, only a
                    // timeout message is returned for this month.
                    result = await services.CheckClosing(closingDate.Value);
                });
                // A null closingDate throws inside the task on .Value; WaitAll rethrows that as an
                // AggregateException, and the catch below turns it into the generic failure
                // message. After a timeout the check task is not cancelled; only the wait ends.
                if (!Task.WaitAll(new Task[] { task }, 20000))
                {
                    var timeoutMsg = ShowMessage.GetErrorMessage(MessageError.E9999, $"{closingDate?.Year}年{closingDate?.ToString("MM")}月の売掛締めはタイムアウトしました。");
                    msgList.Add(timeoutMsg);
                    return msgList;
                }

                // Starts as an empty response with a null errorMessage, so a null body or a body
                // of "[]" counts as a passed check.
                CheckResponse response = new CheckResponse();

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                }

                // A null errorMessage array and an empty one both mean the pre-check passed.
                if (response.errorMessage == null || !(response.errorMessage.Any()))
                {
                    //売掛締め処理
                    task = Task.Run(async () =>
                    {
                        // The date reaches the API as text in the current culture's short date
                        // format.
                        result = await services.PostClosing(closingDate?.ToShortDateString());
                    });

                    // The post gets 600000 ms, ten minutes, compared with the 20 seconds given to
                    // the check.
                    if (Task.WaitAll(new Task[] { task }, 600000))
                    {
                        ClosingReleaseResult _result = new ClosingReleaseResult();
                        // Both success codes count as success. Any other status adds an error
                        // message for this month.
                        if (result.StatusCode == (int)WEB_API_RESPONSE_STATUS_CODE.success || result.StatusCode == (int)WEB_API_RESPONSE_STATUS_CODE.success2)
                        {
                            // success_count and error_count come from the post's response body;
                            // only a positive error_count adds messages for this period.
                            _result = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                            _updcount = _result.success_count;
                            _updcount.ToString();
                            _updcount = _result.error_count;
                            _updcount.ToString();
                            if (_result.error_count > 0)
                            {
                                // The E0033 headline naming the year and month is added once,
                                // before the detail lines.
                                var errMsg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate.Value.Year}年{closingDate?.ToString("MM")}月の売掛締め");
                                if (!msgList.Contains(errMsg))
                                {
                                    msgList.Add(errMsg);
                                }
                                // A null error_message array is treated as empty.
                                foreach (var r in _result.error_message ?? Enumerable.Empty<string>())
                                {
                                    if (!msgList.Contains(r) && msgList.Count() <= 50)
                                    {
                                        msgList.Add(r);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any non-success status adds the headline, followed by the API's own
                            // error text when there is one that is not already listed.
                            var errMsg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate?.Year}年{closingDate?.ToString("MM")}月の売掛締め");
                            msgList.Add(errMsg);
                            if (!string.IsNullOrEmpty(result.ErrorMessage) && !msgList.Contains(result.ErrorMessage))
                            {
                                msgList.Add(result.ErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the post does not finish within ten minutes; the post task
                        // itself keeps running.
                        var msg = ShowMessage.GetErrorMessage(MessageError.E9999, $"{closingDate?.Year}年{closingDate?.ToString("MM")}月の売掛締めはタイムアウトしました。");
                        if (!msgList.Contains(msg))
                        {
                            msgList.Add(msg);
                        }
                    }
                }
                else
                {
                    // Handles a pre-check that reported errors. chk becomes true when any message
                    // contains 請求締め, and it is only evaluated when the continuation flag is set.
                    bool chk = false;
                    if (_isContinuationProcessing)
                    {
                        foreach (var ch in response.errorMessage){
                            if (ch.Contains("請求締め")){
                                chk = true;
                            }
                        }

                        // With a billing-closing message present, the batch closing (D_2_1) and
                        // then the individual closing (D_2_2) run for the same date, each adding
                        // its own E0033 headline before its capped detail lines.
                        if (chk){
                            //請求締め（一括）
                            var datalist = D_2_1(closingDate);
                            if (datalist.Count > 0){
                                var msg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate.Value.Year}年{closingDate?.ToString("MM")}月の請求締め（一括）");
                                if (!msgList.Contains(msg))
                                {
                                    msgList.Add(msg);
                                }
                                foreach (var d in datalist)
                                {
                                    if (!msgList.Contains(d) && msgList.Count() <= 50)
                                    {
                                        msgList.Add(d);
                                    }
                                }
                            }

                            //請求締め（個別）
                            datalist = D_2_2(closingDate);
                            if (datalist.Count > 0){
                                var msg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate.Value.Year}年{closingDate?.ToString("MM")}月の請求締め（個別）");
                                if (!msgList.Contains(msg))
                                {
                                    msgList.Add(msg);
                                }
                                foreach (var d in datalist)
                                {
                                    if (!msgList.Contains(d) && msgList.Count() <= 50)
                                    {
                                        msgList.Add(d);
                                    }
                                }
                            }

                            //売掛締め処理中にエラー（過去に一度登録している取引先）の為、登録しなくてもOK（離島系）
                            if (datalist.Count == 0){
                                chk = false;
                                // datalist now holds only the D_2_2 result, so this retry runs
                                // whenever the individual closing returned nothing, after a fixed
                                // 10-second pause that blocks the calling thread. The recursive
                                // call passes false, so it cannot reach this branch again and the
                                // recursion goes at most one level deep. Its messages are merged
                                // under the same de-duplication and cap.
                                Thread.Sleep(10000);
                                datalist = ExecuteClosing(closingDate, false);
                                if (datalist.Count > 0){
                                    foreach (var d in datalist)
                                    {
                                        if (!msgList.Contains(d) && msgList.Count() <= 50)
                                        {
                                            msgList.Add(d);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the continuation flag, the check messages are reported: first
                        // the E0033 headline, then the messages themselves under the cap.
                        if (response.errorMessage != null)
                        {
                            var msg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate.Value.Year}年{closingDate?.ToString("MM")}月の売掛締め");
                            if (!msgList.Contains(msg))
                            {
                                msgList.Add(msg);
                            }

                            foreach (var e in response.errorMessage)
                            {
                                if (!msgList.Contains(e) && msgList.Count() <= 50)
                                {
                                    msgList.Add(e);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a wait that rethrows a faulted task, is logged with its
                // stack trace and reduced to the single E0033 headline for the period.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                var errMsg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{closingDate?.Year}年{closingDate?.ToString("MM")}月の売掛締め");
                if (!msgList.Contains(errMsg))
                {
                    msgList.Add(errMsg);
                }
            }
            finally
            {
                // IsBusy is cleared on every exit, including the early timeout return.
                IsBusy = false;
            }
            return msgList;
        }

        /// <summary>
        /// D_2_1請求締め（一括）
        /// </summary>
        /// <param name="closingDate">締日</param>
        /// <returns>メッセージ</returns>
        private List<string> D_2_1(DateTime? closingDate)
        {
            var msgList = new List<string>();
            // The view model exists only for this call and is disposed when the using block ends;
            // the list from RegistExeSuppliers replaces the empty one created above.
            using (D_2_1ViewModel _D_2_1ViewModel = new D_2_1ViewModel())
            {
                msgList = _D_2_1ViewModel.RegistExeSuppliers(closingDate);
            }
            return msgList;
        }

        /// <summary>
        /// D_2_2請求締め（個別）
        /// </summary>
        /// <param name="closingDate">締日</param>
        /// <returns>メッセージ</returns>
        private List<string> D_2_2(DateTime? closingDate)
        {
            var msgList = new List<string>();
            // Follows the same pattern as D_2_1, with D_2_2ViewModel.
            using (D_2_2ViewModel _D_2_2ViewModel = new D_2_2ViewModel())
            {
                msgList = _D_2_2ViewModel.RegistExeSuppliers(closingDate);
            }
            return msgList;
        }


        /// <summary>
        /// 実行ボタン活性チェック
        /// </summary>
        private bool IsCanExecuteExcution()
        {
            //制御系チェック
            if (!IsCanControlCheck())
                return false;

            //入力チェック
            if (!IsRegistValid())
                return false;

            // This is the CanExecute predicate for ExecuteCommand. IsCanControlCheck runs first,
            // and validation runs only when that check passes.
            return true;
        }

        #endregion

        #region EntityProperties

        #region DispClosingDate

        /// <summary>
        /// Backing field; apart from the setter, only setDispClosingDate(string, string) writes it
        /// directly.
        /// </summary>
        private DateTime? _dispClosingDate;
        /// <summary>
        /// 締処理表示日
        /// </summary>
		public DateTime? DispClosingDate
        {
            get { return _dispClosingDate; }
            set
            {
                // The equality test uses the value as given, before snapping, so a new value that
                // snaps to the current one is still stored and announced.
                if (_dispClosingDate == value)
                    return;
                // A value set here is moved to the company's closing day before it is stored and
                // announced.
                value = setDispClosingDate(value);
                _dispClosingDate = value;
                RaisePropertyChanged(() => DispClosingDate);
            }
        }
        #endregion

        #region IsEnabledExecute
        /// <summary>
        /// Starts true, and Initialize sets it to true again.
        /// </summary>
        private bool _isEnabledExecute = true;
        /// <summary>
        /// 実行ボタンの有効無効設定
        /// </summary>
        public bool IsEnabledExecute
        {
            get { return _isEnabledExecute; }
            set
            {
                // IsEnableExecuteButton mirrors this value, so both notifications are raised
                // together.
                if (_isEnabledExecute != value)
                {
                    _isEnabledExecute = value;
                    RaisePropertyChanged(() => IsEnabledExecute);
                    RaisePropertyChanged(() => IsEnableExecuteButton);
                }
            }
        }
        #endregion

        #region IsEnabledPicker
        /// <summary>
        /// Stays false until GetConfirmationProcesses finishes without a 4xx or 5xx status.
        /// </summary>
        private bool _isEnabledPicker;
        /// <summary>
        /// 日付入力欄の有効無効設定
        /// </summary>
        public bool IsEnabledPicker
        {
            get { return _isEnabledPicker; }
            set
            {
                if (_isEnabledPicker != value)
                {
                    _isEnabledPicker = value;
                    RaisePropertyChanged(() => IsEnabledPicker);
                }
            }
        }
        #endregion

        #region ConfirmationProcesses
        /// <summary>
        /// Holds the latest closing-confirmation record parsed in setDispClosingDate(string,
        /// string); its closing_date plus one day is where the next period starts.
        /// </summary>
        private t_confirmation_processes _confirmationProcesses;
        #endregion

        /// <summary>
        /// 締め結果
        /// </summary>
        private ClosingReleaseResult _closingResult;

        #region OwnCompanyClosingConfirmationProcesses

        /// <summary>
        /// Filled from the second response in GetConfirmationProcesses.
        /// </summary>
        private List<t_confirmation_processes> _ownCompanyClosingConfirmationProcesses;
        /// <summary>
        /// 自社月次締め処理確認テーブル
        /// </summary>
        public List<t_confirmation_processes> OwnCompanyClosingConfirmationProcesses
        {
            get { return _ownCompanyClosingConfirmationProcesses; }
            set
            {
                // Compares references, so assigning a newly deserialized list always raises both
                // notifications.
                if (_ownCompanyClosingConfirmationProcesses == value)
                    return;
                _ownCompanyClosingConfirmationProcesses = value;
                RaisePropertyChanged(() => OwnCompanyClosingConfirmationProcesses);
                RaisePropertyChanged(() => IsEnableExecuteButton);
            }
        }
        #endregion

        #region IsEnableExecuteButton

        /// <summary>
        /// Reads IsEnabledExecute directly; the IsEnabledExecute and
        /// OwnCompanyClosingConfirmationProcesses setters raise its change notification.
        /// </summary>
        public bool IsEnableExecuteButton => IsEnabledExecute;

        #endregion

        #region RecentAccountClosingDate

        /// <summary>
        /// 直近の売上締日
        /// </summary>
        private DateTime? RecentAccountClosingDate;

        #endregion

        #endregion

        /// <summary>
        /// GetConfirmationProcesses
        /// </summary>
        public void GetConfirmationProcesses()
        {
            // Loads the account-closing and own-company-closing confirmation data in parallel,
            // then handles both results in one continuation that either reports errors or sets the
            // displayed date.
            var services = new ConfirmationProcessesServices();

            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // WhenAll finishes only after both requests end; if either throws, the combined task
            // is faulted and only the generic E0070 error is shown.
            Task.WhenAll(
                Task.Run(async () =>
                {
                    //自社月次締め処理API
                    result = await services.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountClosing, 0, false);
                }),
                Task.Run(async () =>
                {
                    //自社月次締め処理確認API
                    result2 = await services.GetConfirmationProcessesAsync(ClosingEnum.Process.OwnCompanyClosing, 0, false);
                })
            ).ContinueWith((taskResult) =>
            {
                // A continuation runs only after the antecedent finishes, so IsCompleted holds for
                // faulted and successful runs alike.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {   //FAULT
                        CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                }
                        );
                    }
                    else
                    {
                        // The second status is used only when the first is success. Errors
                        // from the first call take priority.
                        int statusCode = result.StatusCode;
                        string errorMessage = result.ErrorMessage;
                        if (statusCode == (int)WEB_API_RESPONSE_STATUS_CODE.success)
                        {
                            statusCode = result2.StatusCode;
                            errorMessage = result2.ErrorMessage;
                        }

                        // ServerError is tested before ClientError because both are lower bounds
                        // on the same status; anything below ClientError counts as success.
                        if (statusCode >= (int)WEB_API_RESPONSE_STATUS_CODE.ServerError)
                        {   //500
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name}" + " StatusCode:" + statusCode);
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"検索"));
                            errMsgList.Add(errorMessage);

                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            );
                        }
                        else if (statusCode >= (int)WEB_API_RESPONSE_STATUS_CODE.ClientError)
                        {   //400
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name}" + " StatusCode:" + statusCode);
                            var errMsgList = new List<string>();
                            // For a client error, the status code itself fills the E0033 message,
                            // followed by the API text or, when there is none, the generic E0070
                            // text.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"{statusCode.ToString()}"));
                            if (!string.IsNullOrEmpty(errorMessage))
                            {   //エラーメッセージからのメッセージ
                                errMsgList.Add(errorMessage);
                            }
                            else
                            {   //予期しないエラーメッセージ
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            );
                        }
                        else
                        {
                            //日付セット
                            setDispClosingDate(result.ResponseBody, result2.ResponseBody);
                            // The picker unlocks only on this success path; after an error it
                            // keeps its previous state.
                            IsEnabledPicker = true;
                        }
                    }
                    // Cleared on every branch, which ends the busy state set in Initialize.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 締日指定の作成
        /// </summary>
        /// <param name="body"></param>
        /// <param name="body2"></param>
        private void setDispClosingDate(string body, string body2)
        {
            // Computes the start of the next period from the first response and snaps it to the
            // closing day. The closing-day setting comes from the logged-in user's company in
            // PeldeRelWindow.CurrentProperties["LoginInfo"].
            var closingDateKubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])
                .m_own_company.closing_date_kubun;
            DateTime? _dateTime = null;
            // A body of "[]" means no closing record exists yet, so the company's operation start
            // date is used as the first period's start.
            if ("[]".Equals(body))
            {
                var currentUserEntity = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (currentUserEntity != null)
                {
                    _dateTime = currentUserEntity.m_own_company.operation_date_start;
                }
            }
            else
            {
                try
                {
                    // The body may be a single object or an array. A single-object parse is tried
                    // first; if it fails, the array form is parsed and the record with the highest
                    // id is taken.
                    _confirmationProcesses = JsonConvert
                        .DeserializeObject<t_confirmation_processes>(body);
                    // One day after the last closing date is the first day of the next period.
                    _dateTime = _confirmationProcesses.closing_date.AddDays(1);
                }
                catch
                {
                    //IDが一番大きいものを取得
                    var datetime = JsonConvert.DeserializeObject<IList<t_confirmation_processes>>(body);
                    if (datetime != null && datetime.Count > 0)
                    {
                        _confirmationProcesses = datetime.OrderByDescending(x => x.id).FirstOrDefault();
                        _dateTime = _confirmationProcesses.closing_date.AddDays(1);
                    }
                }
            }
            // With no start date at all, today's date is stored as is, without snapping.
            if (!_dateTime.HasValue)
            {
                //設定がなかったときは今日をセットする
                _dispClosingDate = DateTime.Today;
            }
            else
            {
                var planDate = _dateTime.Value;
                // Worked example with closing_date_kubun 20: a start on day 15 is passed to
                // GetDateConsideredClosingDayKubun within its own month. A start on day 21, right
                // after a closing on day 20, is moved one month forward first. With the
                // end-of-month setting the month is not moved.
                if ((closingDateKubun == (byte)ClosingEnum.ModifyClosingDate.EndOfMonth) ||
                    (planDate.Day <= closingDateKubun))
                {
                    _dispClosingDate = CommonUtility.GetDateConsideredClosingDayKubun(planDate, closingDateKubun);
                }
                else
                {
                    //末日指定ではない場合、かつ、
                    //締め日より後の日付の場合は、api実行時は翌月締め
                    _dispClosingDate =
                        CommonUtility.GetDateConsideredClosingDayKubun(planDate.AddMonths(1), closingDateKubun);
                }
            }
            // The second body is always parsed as a list; a body of "[]" gives an empty list.
            OwnCompanyClosingConfirmationProcesses =
                JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body2);
            // The field was written directly, bypassing the setter's snapping and equality test,
            // so the change is announced here by hand.
            RaisePropertyChanged(() => DispClosingDate);
        }
        /// <summary>
        /// 締日指定の作成
        /// </summary>
        /// <param name="closingDate"></param>
        /// <returns></returns>
        private DateTime? setDispClosingDate(DateTime? closingDate)
        {
            // Applies the same snapping rule as setDispClosingDate(string, string), to a date
            // supplied by the DispClosingDate setter or by the period loop in Execute.
            DateTime? retdate = closingDate;
            var closingDateKubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])
                .m_own_company.closing_date_kubun;
            // .Value throws InvalidOperationException when closingDate is null, so callers must
            // pass a date.
            var planDate = closingDate.Value;
            if ((closingDateKubun == (byte)ClosingEnum.ModifyClosingDate.EndOfMonth) ||
                (planDate.Day <= closingDateKubun))
            {
                retdate = CommonUtility.GetDateConsideredClosingDayKubun(planDate, closingDateKubun);
            }
            else
            {
                //末日指定ではない場合、かつ、
                //締め日より後の日付の場合は、api実行時は翌月締め
                retdate = CommonUtility.GetDateConsideredClosingDayKubun(planDate.AddMonths(1), closingDateKubun);
            }

            // retdate starts as the input, but every branch above replaces it with the helper's
            // result.
            return retdate;
        }

        /// <summary>
        /// 売掛締め処理API実行
        /// </summary>
        public void ExecuteClosing()
        {
            // Posts the closing for DispClosingDate and shows the outcome. On success it reloads
            // the confirmation data, which recomputes DispClosingDate for the following period.
            // Execute calls it through the dispatcher after a clean pre-check.
            var services = new AccountsReceivableSummaryServices();

            ApiResultModel result = new ApiResultModel();
            Task task = Task.Run(async () =>
            {
                IsBusy = true;

                // DispClosingDate is read when the task runs, not when this method is called.
                result = await services.PostClosing(DispClosingDate?.ToShortDateString());
            });
            // WhenAll over a single task only supplies a task to attach the continuation to; the
            // continuation handles faults itself.
            Task.WhenAll(new Task[] { task })
                .ContinueWith((taskResult) =>
                {
                    if (taskResult.IsCompleted)
                    {
                        if (taskResult.IsFaulted)
                        {   //FAULT
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                            });
                        }
                        else
                        {
                            // Uses the same status handling as GetConfirmationProcesses, with 実行
                            // in the server-error message.
                            if (result.StatusCode >= (int)WEB_API_RESPONSE_STATUS_CODE.ServerError)
                            {   //500
                                Logger.Error($"{MethodBase.GetCurrentMethod().Name}" + " StatusCode:" + result.StatusCode);
                                var errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"実行"));
                                errMsgList.Add(result.ErrorMessage);
                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                );
                            }
                            else if (result.StatusCode >= (int)WEB_API_RESPONSE_STATUS_CODE.ClientError)
                            {   //400
                                Logger.Error($"{MethodBase.GetCurrentMethod().Name}" + " StatusCode:" + result.StatusCode);
                                var errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"{result.StatusCode.ToString()}"));
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {   //エラーメッセージからのメッセージ
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {   //予期しないエラーメッセージ
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                }
                                CurrentDispatcher.Invoke(
                                   () =>
                                   {
                                       ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                   }
                               );
                            }
                            else
                            {   //SUCCESS
                                //POST結果の表示
                                setClosing(result.ResponseBody);
                                //締処理確認情報取得
                                GetConfirmationProcesses();
                            }
                        }
                        // IsBusy is cleared here for every outcome; on success,
                        // GetConfirmationProcesses has already started and clears it again when it
                        // finishes.
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// 締め結果表示
        /// </summary>
        /// <param name="body"></param>
        private void setClosing(string body)
        {
            // An empty array body means there is nothing to show, so no dialog or message appears.
            if ("[]".Equals(body))
            { return; }
            try
            {
                // As in setDispClosingDate(string, string), the body may be a single result or an
                // array.
                _closingResult = JsonConvert
                    .DeserializeObject<ClosingReleaseResult>(body);
                dispKekkaDialog();
            }
            catch
            {
                // Reached when the body does not parse as a single object; the first element of
                // the array is shown.
                var result = JsonConvert.DeserializeObject<IList<ClosingReleaseResult>>(body);
                if (result != null && result.Count > 0)
                {
                    _closingResult = result.FirstOrDefault();
                    dispKekkaDialog();
                }
            }
        }

        private void dispKekkaDialog()
        {
            // Reads the _closingResult that setClosing assigned just before the call.
            if (_closingResult.error_count > 0)
            {   //エラー時はエラーパネルを表示
                // The dialog view model is disposed as soon as Raise returns.
                using (var dialog = new Z_9_3ViewModel())
                {
                    dialog.ErrorLabel = "売掛締め処理が失敗しました。";
                    if (_closingResult.error_message != null)
                    {
                        // Each error message goes on its own line.
                        dialog.ErrorMessage = string.Join("\n", _closingResult.error_message);
                    }
                    // Raised through Livet's Messenger with the message key ResultCommand.
                    Messenger.Raise(new TransitionMessage(dialog, "ResultCommand"));
                }
            }
            else
            {   //正常時は完了メッセージを表示
                // The success message goes through the dispatcher because this method is reached
                // from a background continuation in ExecuteClosing().
                CurrentDispatcher.Invoke(
                     () =>
                     {
                         ShowMessage.ShowInfoMessages(MessageInformation.I0015, "売掛締め処理");
                     }
                 );
            }
        }
        #region 入力チェック

        #region IDataErrorInfo メンバー

        /// <summary>
        /// オブジェクト全体のエラー（未使用）
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // Null means the object as a whole has no error.
            get { return null; }
        }

        /// <summary>
        /// columnNameに対するエラーを判断する
        /// </summary>
		[JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // Only DispClosingDate is validated; any other column name returns null, which
                // means valid.
                if (columnName == "DispClosingDate")
                {
                    result = DispClosingDateValidation();
                }
                return result;
            }
        }

        #endregion

        #region pravite

        /// <summary>
        ///Validationチェックを行う
        /// </summary>
        /// <returns></returns> 
        public bool IsRegistValid()
        {
            // True when RegistValid returns no messages.
            return RegistValid().Count() == 0 ? true : false;
        }

        public List<string> RegistValid()
        {
            // Each rule contributes one string, which is empty when it passes. Removing the empty
            // strings leaves only real errors, so this returns zero or one message.
            var errorMsg = new List<string> { DispClosingDateValidation() };

            errorMsg.RemoveAll(s => s == string.Empty);

            return errorMsg;
        }
        #endregion

        /// <summary>
        /// 締日のValidationチェック
        /// </summary>
        /// <returns></returns>
        private string DispClosingDateValidation()
        {
            // A date on or before the latest closing is rejected, since equality counts as already
            // closed. If either date is null nothing is rejected, which covers the time before the
            // background lookup in Initialize has returned.
            if (this.RecentAccountClosingDate != null && DispClosingDate != null && DispClosingDate <= this.RecentAccountClosingDate)
            {   // 締日が直近の売上締日以前の場合
                return PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "売掛締めされている月は指定できません。" }); ;
            }
            // string.Empty signals success; WPF's IDataErrorInfo handling treats it like null, and
            // RegistValid removes it.
            return string.Empty;
        }
        #endregion
        #region ビルトイン

        #region ViewModelCommandExecute
        /// <summary>
        /// Runs the closing up to DispClosingDate: it first closes each earlier unclosed period in
        /// order, then the chosen one. The operation is logged before the busy test, so a click
        /// while busy is still logged.
        /// </summary>
        private void Execute()
        {
            //ログ
            AddOperationLog("U_2_1", "Exec", FormTitle + "実行");
            if (!IsBusy)
            {
                var dauServices = new AccountsReceivableSummaryServices();
                var result = new ApiResultModel();
                var response = new CheckResponse();
                List<string> errMsgList = new List<string>();
                Task task = null;
                try
                {
                    // IsBusy is set before the confirmation dialog; answering No returns through
                    // finally, which clears it.
                    IsBusy = true;
                    //確認ダイアログ
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, $"売掛締め処理", $"実行") == DialogResult.No)
                    {
                        return;
                    }

                    //直近の売上締日を取得
                    task = Task.Run(async () =>
                    {
                        //自社月次締め処理API
                        RecentAccountClosingDate = await new ConfirmationProcessesServices().GetRecentAccountClosingDate();
                    });
                    // The result of the wait is ignored; if the lookup takes longer than 20
                    // seconds, the loop uses whatever value the field holds at that moment.
                    Task.WaitAll(new Task[] { task }, 20000);

                    // The execute command is enabled only after validation passes, but validation
                    // lets a null date through, so a missing date ends the run here.
                    if (!DispClosingDate.HasValue)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        return;
                    }
                    // Without a previous closing date this stays at DispClosingDate, so the loop
                    // is skipped and the final step runs straight away.
                    DateTime _closingDate = (DateTime)DispClosingDate;
                    bool exec = false;

                    if (RecentAccountClosingDate.HasValue) {
                        _closingDate = (DateTime)RecentAccountClosingDate;

                        // Steps from the latest closing one period at a time; each pass advances
                        // one day and snaps to the next closing day.
                        while (_closingDate <= DispClosingDate)
                        {
                            _closingDate = _closingDate.AddDays(1);
                            // new DateTime drops any time of day before snapping. Example: when
                            // each snap lands on the next period's closing day and DispClosingDate
                            // is three periods after the latest closing, the first two periods are
                            // closed here, and the loop breaks on the third, which the block below
                            // handles.
                            _closingDate = setDispClosingDate(new DateTime(_closingDate.Year, _closingDate.Month, _closingDate.Day)).Value;

                            //締処理表示日の月は以降の処理で締める
                            if (_closingDate >= DispClosingDate)
                            {
                                // The target period is not closed in this loop; breaking here
                                // leaves it for the check-and-post path below.
                                break;
                            }

                            //売掛締め未でも自動・一括・個別で登録する
                            List<string> datalist = ExecuteClosing((DateTime)_closingDate, isContinuationProcessing);
                            // The first period that returns any message stops the run: its
                            // messages are shown, and exec blocks the final step, so later periods
                            // are not attempted.
                            if (datalist.Count > 0)
                            {
                                foreach (var d in datalist)
                                {   //取得したエラーメッセージを格納
                                    // Uses the same de-duplication and 50-entry cap as
                                    // ExecuteClosing(DateTime?, bool).
                                    if (!errMsgList.Contains(d) && errMsgList.Count() <= 50)
                                    {
                                        errMsgList.Add(d);
                                    }
                                }
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                                exec = true;
                                break;
                            }
                        }
                    }
                    //売上締処理未実行月の場合（登録しなくてもOK?）
                    if (exec == false && _closingDate == DispClosingDate)
                    {
                        // Runs only when no earlier period failed and the loop landed exactly on
                        // DispClosingDate, or when there was no previous closing.
                        _closingDate = (DateTime)DispClosingDate;

                        // The pre-check result is parsed inside the task, so response is ready
                        // once the wait returns.
                        task = Task.Run(async () =>
                        {
                            result = await dauServices.CheckClosing(_closingDate);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                            }
                        });
                        // Here the check gets 600000 ms, ten minutes, rather than the 20 seconds
                        // used for each earlier period.
                        if (Task.WaitAll(new Task[] { task }, 600000))
                        {
                            // A clean check hands over to ExecuteClosing(), which posts
                            // asynchronously and shows its own result.
                            if (response.errorMessage == null || !(response.errorMessage.Any()))
                            {
                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ExecuteClosing();
                                    }
                                );
                            }
                            else
                            {
                                // Mirrors the error handling of ExecuteClosing(DateTime?, bool),
                                // but collects the messages into errMsgList and shows them, or a
                                // completion message, at the end.
                                bool chk = false;
                                if (isContinuationProcessing)
                                {
                                    foreach (var ch in response.errorMessage)
                                    {
                                        if (ch.Contains("請求締め"))
                                        {
                                            chk = true;
                                        }
                                    }

                                    if (chk)
                                    {
                                        //請求締め（一括）
                                        var datalist = D_2_1(_closingDate);
                                        if (datalist.Count > 0)
                                        {
                                            var msg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{_closingDate.Year}年{_closingDate.ToString("MM")}月の請求締め（一括）");
                                            if (!errMsgList.Contains(msg))
                                            {
                                                errMsgList.Add(msg);
                                            }
                                            foreach (var d in datalist)
                                            {
                                                if (!errMsgList.Contains(d) && errMsgList.Count() <= 50)
                                                {
                                                    errMsgList.Add(d);
                                                }
                                            }
                                        }

                                        //請求締め（個別）
                                        datalist = D_2_2(_closingDate);
                                        if (datalist.Count > 0)
                                        {
                                            var msg = ShowMessage.GetErrorMessage(MessageError.E0033, $"{_closingDate.Year}年{_closingDate.ToString("MM")}月の請求締め（個別）");
                                            if (!errMsgList.Contains(msg))
                                            {
                                                errMsgList.Add(msg);
                                            }
                                            foreach (var d in datalist)
                                            {
                                                if (!errMsgList.Contains(d) && errMsgList.Count() <= 50)
                                                {
                                                    errMsgList.Add(d);
                                                }
                                            }
                                        }

                                        //売掛締め処理中にエラー（過去に一度登録している取引先）の為、登録しなくてもOK（離島系）
                                        if (datalist.Count == 0)
                                        {
                                            chk = false;
                                            // As in ExecuteClosing(DateTime?, bool), datalist
                                            // holds only the D_2_2 result here; when it is empty,
                                            // the period is closed once more after a 10-second
                                            // pause, with the flag off.
                                            Thread.Sleep(10000);
                                            datalist = ExecuteClosing(_closingDate, false);
                                            if (datalist.Count > 0)
                                            {
                                                foreach (var d in datalist)
                                                {
                                                    if (!errMsgList.Contains(d) && errMsgList.Count() <= 50)
                                                    {
                                                        errMsgList.Add(d);
                                                    }
                                                }                                                    
                                            }
                                        }
                                    }
                                    else if (response.errorMessage != null)
                                    {
                                        // Reached with the flag set but no 請求締め message; the check
                                        // messages are reported under the E0033 headline.
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"{_closingDate.Year}年{_closingDate.ToString("MM")}月の売掛締め"));
                                        if (response.errorMessage != null)
                                        {
                                            foreach (var e in response.errorMessage)
                                            {
                                                if (!errMsgList.Contains(e) && errMsgList.Count() <= 50)
                                                {
                                                    errMsgList.Add(e);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without the continuation flag, each check message is
                                    // reported under the headline.
                                    if (response.errorMessage != null)
                                    {
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, $"{_closingDate.Year}年{_closingDate.ToString("MM")}月の売掛締め"));
                                        if (response.errorMessage != null)
                                        {
                                            foreach (var e in response.errorMessage)
                                            {
                                                if (!errMsgList.Contains(e) && errMsgList.Count() <= 50)
                                                {
                                                    errMsgList.Add(e);
                                                }
                                            }
                                        }
                                    }
                                }

                                // An empty list here means the billing-closing path and the retry
                                // produced no messages, so the I0015 completion message is shown
                                // instead.
                                if (errMsgList.Count > 0){
                                    CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    });
                                }else{
                                    CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowInfoMessages(MessageInformation.I0015, "売掛締め処理");
                                    });
                                }
                            }
                        }
                        else
                        {
                            // A check that runs longer than ten minutes reports a timeout for the
                            // target period.
                            var msg = ShowMessage.GetErrorMessage(MessageError.E9999, $"{_closingDate.Year}年{_closingDate.ToString("MM")}月の売掛締めはタイムアウトしました。");
                            if (!errMsgList.Contains(msg))
                            {
                                errMsgList.Add(msg);
                            }
                            CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    }
                            );
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs and rethrows, so the exception leaves Execute after finally has cleared
                    // IsBusy.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    throw ex;
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Holds the CheckClosing response body; Newtonsoft maps the JSON members onto these
        /// properties by name.
        /// </summary>
        private sealed class CheckResponse
        {
            public int[] m_supplier_id { get; set; }
            public string[] c_closing_date1 { get; set; }
            public string[] billing_closing_date { get; set; }
            /// <summary>
            /// Null or empty means the check found nothing blocking the closing; each entry is a
            /// message that is either shown or searched for 請求締め.
            /// </summary>
            public string[] errorMessage { get; set; }
        }
        #endregion
    }
}
