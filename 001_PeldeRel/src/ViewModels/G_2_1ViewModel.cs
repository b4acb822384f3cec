/*
 * Runs a payment-closing screen. The user picks a closing month and day, searches the rows due for
 * closing, checks rows and runs the close. The user then sees the success and error counts, can
 * print, and gets the list refreshed. Searches and closes call PaymentClosingServices on
 * background tasks, raise IsBusy while they run and route message boxes through CurrentDispatcher.
 * Condition is the shared search state: PaymentClosingMonth and PaymentClosingDay both write its
 * payment_closing_date, and SearchCommand copies that date into ClosingTime, which
 * ExecutionCommand later sends. Initialize loads ClosingDateGroup in the background, and it
 * supplies the day choices. A public RegistExeSuppliers overload runs the search-and-close cycle
 * for every customer closing day of a month on its own thread and returns the collected messages.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using static PeldeRel.ViewModels.G_5_1ViewModel;

namespace PeldeRel.ViewModels {
    /// <summary>
    /// G_2_1
    /// </summary>
    public class G_2_1ViewModel : ViewModelBase {
        /// <summary>
        /// Search condition shared by the date pickers, the search and the bulk run.
        /// ClearClickAsync replaces it with a new instance and then calls SetListener so the date
        /// listener follows the new object.
        /// </summary>
        private PaymentClosingCondition _condition = new PaymentClosingCondition();

        /// <summary>
        /// Rows of the last search. Each row's IsChecked decides whether ExecutionCommand is
        /// enabled and which ids are closed.
        /// </summary>
        private List<PaymentClosing> _dspList = new List<PaymentClosing>();

        /// <summary>
        /// Result of the last interactive close. SetClosing deserializes it, and ShowResultDialog
        /// reads it for the counts, the error texts and the ids passed to the print preview.
        /// </summary>
        private ClosingReleaseResult _closingResult;

        public object _currentRow;

        /// <summary>
        /// Backing field of ClosingTime, the condition date copied when the last search was
        /// started.
        /// </summary>
        private DateTime? _closingTime;

        /// <summary>
        /// Stays null until the background load in Initialize completes, and the bulk
        /// RegistExeSuppliers sets it back to null before reloading it. ClosingDays returns an
        /// empty dictionary while it is null.
        /// </summary>
        public SupplierServices.ClosingDateGroup ClosingDateGroup;

        private PaymentClosing _selectedDate = new PaymentClosing();

        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(
        new[] {
                "表示している検索条件と検索結果",
                "クリア"
        }
        );

        /// <summary>
        /// Window name that the search and execution commands pass to AddOperationLog.
        /// </summary>
        private const string myWindowName = "G_2_1";

        //*****LivetCommand*****
        #region LivetCommand

        private ViewModelCommand _loadedCommand;

        private ViewModelCommand _searchCommand;

        private ViewModelCommand _closeCommand;

        private ViewModelCommand _executionCommand;

        private ViewModelCommand _printCommand;

        #endregion

        /// <summary>
        /// The dispatcher of the creating thread is captured before Initialize, because the task
        /// started there already passes CurrentDispatcher to GetClosingDateGroup, and later
        /// continuations use it to show dialogs.
        /// </summary>
        public G_2_1ViewModel() {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.Initialize();
        }

        public override void Initialize() {
            // Fresh condition and list instances let Initialize run again. SetListener follows so
            // the listener binds to the new condition and not the old one.
            _condition = new PaymentClosingCondition();
            _dspList = new List<PaymentClosing>();
            SetListener();
            //検索ボックス初期化
            ConditionForSupplierCodeNameBox = new m_suppliersCondition() { s_closing_type = 1 };

            // Loads the latest confirmation closing date and the closing-day groups off the UI
            // thread. The ClosingDays notification makes the day picker read ClosingDateGroup
            // again once it is set. If either await throws, the IsBusy reset at the end is not
            // reached.
            Task.Run(async () => {
                IsBusy = true;
                SupplierServices supplierService = new SupplierServices();
                Condition.LatestConfirmationProcessClosingDate = await new ConfirmationProcessesServices().GetLatestConfirmationProcessClosingDate();
                ClosingDateGroup = await supplierService.GetClosingDateGroup(CurrentDispatcher);
                RaisePropertyChanged("ClosingDateGroup");
                RaisePropertyChanged("ClosingDays");
                RaisePropertyChanged("IsEnabledSupplierClosingDate");
                IsBusy = false;
            });
        }

        public ViewModelCommand LoadedCommand {
            get {
                return this._loadedCommand ??
                       (this._loadedCommand = new ViewModelCommand(() =>
                       {
                           if (this.IsBusy) { return; }
                       }));
            }
        }

        public ViewModelCommand SearchCommand {
            get {
                // CanExecute follows Condition.IsRegistValid. SetListener, both date setters and
                // ClearClickAsync each ask it to re-query.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // The click is logged before the busy check, so a click ignored while busy
                    // still appears in the operation log.
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                    if (!IsBusy) {
                        // When LostFocusSearchingList has entries, they are joined with commas
                        // into one E0054 message and the search is abandoned.
                        if (LostFocusSearchingList.Count() > 0) {
                            List<String> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // The searched date is frozen in ClosingTime. ExecutionCommand sends this
                        // value, not the current condition, so editing the date after a search
                        // does not change the date that gets closed.
                        ClosingTime = Condition.payment_closing_date;
                        SearchPaymentClosingList();
                    }
                },() => IsCanExecuteSearch()));
            }
        }

        /// <summary>
        /// 締め実行コマンド
        /// </summary> 
        public ViewModelCommand ExecutionCommand {
            get {
                return _executionCommand ?? (_executionCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
                    if (!IsBusy) {
                        //選択されていない場合、実行しない
                        if (DspList == null || DspList.Count() == 0) {
                            ShowMessage.ShowErrorMessages(Enums.MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // Only checked rows are sent, with their nullable ids passed on unchanged.
                        // Rows with existence_flag set only trigger the I0017 notice below and
                        // stay in this list.
                        var exeIdList = DspList.Where(x => x.IsChecked).Select(x => x.id).ToList();
                        if (exeIdList.Count == 0) {
                            ShowMessage.ShowErrorMessages(Enums.MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        //実行対象の現場の中で締済み現場が１つでもあれば「締められ済みの現場があった場合にはそれを除外して処理を実行する。」
                        if (DspList.Count(x => x.IsChecked && x.existence_flag) > 0) {
                            //I0017	締め（仮締め）処理で、対象日前で締められていない現場がある場合に、締められていない現場のみで処理続行する旨を通知する。
                            ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0017, new string[] { "締め", "購買", "支払締対象日", "（同日含む）過去", "仕入先", "締められてない", "締められ" }, MessageBoxDefaultButton.Button1);
                        }
                        // ClosingTime comes from the last search and is formatted as yyyy/MM/dd
                        // for both the Q0005 question and the request. For example, 31 March 2024
                        // becomes 2024/03/31.
                        string paymentCloseDateTime = this.ClosingTime.Value.ToString("yyyy/MM/dd");
                        var ret = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0005, new string[] { paymentCloseDateTime, "処理", "実行" }, MessageBoxDefaultButton.Button1);
                        // Any answer other than Yes leaves the rows and their checks untouched.
                        if (ret == DialogResult.Yes) {
                            string closingDate = this.ClosingTime.Value.ToString("yyyy/MM/dd");
                            RegistExeSuppliers(exeIdList, closingDate);
                        }
                    }
                }, () => IsCanExecuteExcution()));
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary> 
        public ViewModelCommand CloseCommand {
            get {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        /// <summary>
        /// Listens to the Condition instance held at call time and re-queries SearchCommand
        /// whenever its payment_closing_date changes.
        /// </summary>
        private void SetListener() {
            new PropertyChangedEventListener(_condition)
            {
                {() => _condition.payment_closing_date, (s, e) => _searchCommand?.RaiseCanExecuteChanged()},
            };
        }

        
        /// <summary>
        /// Search is enabled only while Condition.IsRegistValid returns true.
        /// </summary>
        private bool IsCanExecuteSearch() {
            return Condition.IsRegistValid();
        }
        /// <summary>
        /// Returns true only when at least one row is checked. A null or empty list gives false.
        /// </summary>
        private bool IsCanExecuteExcution() {
            bool returnValue = false;
            if (DspList == null || DspList.Count == 0) {
                return returnValue;
            }
            if (DspList.Where(x => x.IsChecked).Count() > 0) {
                returnValue = true;
            }
            return returnValue;
        }
        /// <summary>
        /// 支払締一覧を検索します。
        /// </summary>
        private void SearchPaymentClosingList(bool isMessageNotData = true) {
            // A failed input check stops the search before IsBusy is set, because Validate has
            // already shown its messages.
            if (!Validate()) {
                return;
            }
            var services = new PaymentClosingServices();
            ApiResultModel result = new ApiResultModel();
            var result2 = new ApiResultModel();
            IsBusy = true;
            // The request runs on the thread pool. The result is a captured local that the
            // continuation reads after the task has finished.
            var searchTask = Task.Run(async () => {
                result = await services.GetPaymentClosingListAsync(_condition, null);
            });
            // ContinueWith without a scheduler runs on a pool thread, so every message box in this
            // chain goes through CurrentDispatcher.Invoke.
            Task.WhenAll(searchTask).ContinueWith((resultTask) => {
                // The first search passes null for the page argument, which is expected to return
                // the limited page. A faulted task clears IsBusy itself, because its return skips
                // the reset at the end.
                if (resultTask.IsCompleted) {
                    // After the fault check, the status is tested from the top range down. 500 and
                    // above is a server error, 400 to 499 is an input error, and anything else
                    // with a body counts as success.
                    if (resultTask.IsFaulted) {
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " IsFaulted:" + resultTask.IsFaulted.ToString());
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                        IsBusy = false;
                        return;
                    }
                    //サーバーエラー
                    if (result.StatusCode >= 500) {
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                    }//入力エラー
                    else if (result.StatusCode >= 400) {
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        // The 400-range message takes the status code, for example 404, as its
                        // argument, where the 500 branch passes the word for search.
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        // When the server sent no error text, the generic E0070 message takes its
                        // place.
                        if (!string.IsNullOrEmpty(result.ErrorMessage)) {
                            errMsgList.Add(result.ErrorMessage);
                        } else {
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                    }//完了
                    else if (result != null && result.ResponseBody != null) {
                        //データなし
                        if (isMessageNotData && result.TotalCount == 0) {
                            // E0008 appears only when isMessageNotData is true, and
                            // ShowResultDialog's refresh passes false to stay silent. With a zero
                            // count the rows are still applied further down.
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, null, MessageBoxDefaultButton.Button1));
                        }
                        // A total above the configured limit means the first response holds only
                        // part of the rows, so Q0018 asks whether to load them all.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit()) {
                            DialogResult ret = DialogResult.None;
                            // Invoke blocks until the dialog closes, so ret already holds the
                            // answer when the next line tests it.
                            CurrentDispatcher.Invoke(() => ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1));
                            // No keeps the partial result but sets Totalw to the limit instead of
                            // the full count. For example, with a limit of 1000 and a TotalCount
                            // of 1500, Totalw shows 1000.
                            if (ret == DialogResult.No) {
                                IsBusy = false;
                                SetClosingList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }
                            // Yes repeats the search with 0 as the page argument. Its rows replace
                            // the first result only if that second request succeeds.
                            var searchTask2 = Task.Run(async () => {
                                result2 = await services.GetPaymentClosingListAsync(_condition, 0);
                            });
                            Task.WhenAll(searchTask2).ContinueWith((resultTask2) => {
                                if (resultTask2.IsCompleted) {
                                    if (resultTask2.IsFaulted) {
                                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " IsFaulted:" + resultTask2.IsFaulted.ToString());
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                                        IsBusy = false;
                                        return;
                                    }
                                    //サーバーエラー
                                    if (result2.StatusCode >= 500) {
                                        // Unlike the first request, this 500 branch adds no server
                                        // message to the list.
                                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                                    }//入力エラー
                                    else if (result2.StatusCode >= 400) {
                                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                                        if (!string.IsNullOrEmpty(result2.ErrorMessage)) {
                                            errMsgList.Add(result2.ErrorMessage);
                                        } else {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                                    }//完了
                                    else {
                                        SetClosingList(result2);
                                    }
                                    // The second request's continuation clears IsBusy itself,
                                    // because the outer reset may already have run by the time it
                                    // finishes.
                                    IsBusy = false;
                                }
                            });
                        } else {
                            SetClosingList(result);
                        }
                    }
                    // Runs for every first-request path that did not return early.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 画面入力チェック
        /// （ページロード時、ページ表示前）
        /// </summary>
        /// <returns></returns>
        private bool Validate() {
            var errorMessages = new List<string>();
            // A missing condition counts as an abnormal end and throws instead of returning false.
            if (this.Condition == null) {
                throw new ArgumentException("異常終了が発生しました。");
            }
            // A non-empty supplier_cd must pass IsAlphaNumChar. A null or empty code is not
            // checked.
            if (!string.IsNullOrEmpty(Condition.supplier_cd) && !ValidationString.IsAlphaNumChar(Condition.supplier_cd)) {
                errorMessages.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { "仕入先コード", "半角英数" }));
            }

            // All collected messages are shown together in one box, and any message at all makes
            // the method return false.
            if (errorMessages != null && errorMessages.Count() > 0) {
                ShowMessage.ShowMessages(errorMessages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            if (errorMessages.Count() != 0) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Assigning a new Condition here does not rebind the listener from SetListener.
        /// ClearClickAsync calls SetListener itself after assigning.
        /// </summary>
        public PaymentClosingCondition Condition {
            get {
                return _condition;
            }
            set {
                if (_condition != value) {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// 支払締一覧　締め処理
        /// </summary>
        /// <returns></returns>
        private void RegistExeSuppliers(List<int?> exeIdList, string paymentCloseDateTime) {

            var closingExecution = new PaymentClosingServices();
            var result = new ApiResultModel();
            var returnValue = new Z_9_1ViewModel();

            // IsBusy stays set until the continuation has handled the outcome.
            IsBusy = true;
            // The checked ids and the yyyy/MM/dd date go to PostPaymentClosingAsync on a pool
            // thread.
            var resultTask = Task.Run(async () => {
                result = await closingExecution.PostPaymentClosingAsync(exeIdList, paymentCloseDateTime);
            });
            
            // FromCurrentSynchronizationContext runs the continuation on the caller's context, the
            // UI thread when reached from ExecutionCommand, so SetClosing can open dialogs
            // directly. It throws when the calling thread has no synchronization context.
            Task.WhenAll(resultTask).ContinueWith(taskResult => {
                if (taskResult.IsCompleted) {
                    if (taskResult.IsFaulted) {
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " IsFaulted:" + taskResult.IsFaulted.ToString());
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                    } else if (result.StatusCode >= 500) {
                        //サーバーエラー
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        // Both error ranges pass the word for execute to E0033. Only the 400 range
                        // adds the server text, or E0070 when there is none.
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "実行" }));
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                    } else if (result.StatusCode >= 400) {
                        //入力エラー
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "実行" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage)) {
                            errMsgList.Add(result.ErrorMessage);
                        } else {
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                    } else {
                        //完了
                        SetClosing(result.ResponseBody);
                    }
                    // Cleared once SetClosing and the dialogs it opens have returned.
                    IsBusy = false;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 支払締めリスト設定
        /// </summary>
        /// <param name="result">サーバ結果</param>
        private void SetClosingList(ApiResultModel result) {
            // An empty JSON array is recognised by exact string match, which clears the list and
            // the count without deserializing.
            if ("[]".Equals(result.ResponseBody)) {
                DspList = new List<PaymentClosing>();
                Totalw = 0;
                return;
            }
            // The list reference is replaced, so the DspList setter raises its notification.
            DspList = JsonConvert.DeserializeObject<List<PaymentClosing>>(result.ResponseBody);

            
            // ExecutionCommand is re-queried because the new rows may carry different check
            // states.
            _executionCommand?.RaiseCanExecuteChanged();
            if (DspList != null && DspList.Count() > 0) {
                foreach (var model in DspList) {
                    // Each row gets a listener on IsChecked, so ticking or unticking a box
                    // re-evaluates ExecutionCommand. Every call to SetClosingList creates new
                    // listeners for the new rows.
                    new PropertyChangedEventListener(model) { { () => model.IsChecked, (s, ev) => _executionCommand?.RaiseCanExecuteChanged() }, };
                }
            }
            
            // The total is cast to int. The No branch of the limit question overwrites it with the
            // limit afterwards.
            Totalw = (int)result.TotalCount;
        }

        /// <summary>
        /// 締め要求処理　戻り値設定
        /// </summary>
        /// <param name="body">戻り値(JSON文字列)</param>
        private void SetClosing(string body) {
            // A body that is an empty array shows no result dialog.
            if ("[]".Equals(body)) {
                return;
            }

            // The catch also covers ShowResultDialog, so a failure anywhere in the result, print
            // or refresh chain ends in the generic E0070 box. An id in an error message that
            // cannot be parsed is one such failure.
            try {
                _closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                ShowResultDialog();
            } catch {
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Shows the close result and rewrites server error texts to name supplier codes. It offers
        /// printing through the selection and preview dialogs, then clears the checks and searches
        /// again without the no-data message so the rows that remain show up.
        /// </summary>
        private void ShowResultDialog() {
            SystemSettingEnum.ReturnType ret;

            // The counts are handed over as strings, which the test further down compares with
            // "0".
            using (var result = new Z_9_1ViewModel
            {
                IsPrintCloseFlag = true,
                SuccessCount = _closingResult.success_count.ToString(),
                ErrorCount = _closingResult.error_count.ToString()
            }) {
                //締め実行詳細メッセージの備考を仕入先コードに変換する
                if (_closingResult.error_message != null) {
                    string tempMessage = null;
                    for (int i = 0; i < _closingResult.error_message.Count; i++) {
                        tempMessage = _closingResult.error_message[i];
                        // Server messages contain "id=<number>:". The lazy group stops at the
                        // first colon, so a second colon later in the text stays out of the id.
                        // An id that is not in DspList leaves the text unchanged.
                        var matches = System.Text.RegularExpressions.Regex.Matches(tempMessage, "id=(?<ID>.*?):");
                        if (matches.Count > 0) {
                            // int.Parse throws on a non-numeric id such as id=abc:, and
                            // SetClosing's catch turns that into E0070.
                            int id = int.Parse(matches[0].Result("${ID}"));
                            string RepName = string.Empty ;
                            // Scans DspList for the row with that id. The first match supplies the
                            // supplier code.
                            foreach (var item in DspList)
                            {
                                if (item.id == id)
                                { 
                                    RepName = item.supplier_cd  ;
                                    break ;
                                }
                            }
                            if (RepName != string.Empty)
                            {
                                // For "id=12: error" and a row 12 with supplier_cd A001, the text
                                // becomes 仕入先コード（A001）: error. Substring starts at the first
                                // colon, so the colon is kept.
                                tempMessage = "仕入先コード（" + RepName + "）" + tempMessage.Substring(tempMessage.IndexOf(":")) ;
                            }
                            _closingResult.error_message[i] = tempMessage ;
                        }
                    }
                    // The rewritten messages are joined with line breaks into a single text for
                    // the dialog.
                    result.ErrorMessage = string.Join("\n", _closingResult.error_message);
                }
                //NG件数が0かつOK件数が0か場合は、印刷ボタンを非表示
                if (result.SuccessCount == "0" && result.ErrorCount == "0")
                {
                    // When both counts are "0" there is nothing to print, so the print option is
                    // switched off.
                    result.IsPrintCloseFlag = false;
                }

                // ReturnModel is read right after Raise, and a null ReturnCode counts as Close.
                Messenger.Raise(new TransitionMessage(result, "ResultCommand"));
                ret = (SystemSettingEnum.ReturnType)(result.ReturnModel.ReturnCode ?? (int)SystemSettingEnum.ReturnType.Close);
            }

            // Only a Print answer opens the form selection. Every other answer goes straight to
            // clearing the checks and refreshing.
            if (ret == SystemSettingEnum.ReturnType.Print) {
                // Lists every PrintForm value with no empty entry and preselects the standard
                // total form under key "1".
                using (Z_9_2ViewModel printDialog = new Z_9_2ViewModel()
                {
                    FormTabList = EnumHelper.ToCollection<PrintForm>(append_empty: false),
                    SelectedForm = new KeyValuePair<string, string>("1", EnumDisplayName.GetName(PrintForm.TotalPaymentStandard))
                }) {
                    Messenger.Raise(new TransitionMessage(printDialog, "PrintCommand"));
                    ret = (SystemSettingEnum.ReturnType)(printDialog.ReturnModel.ReturnCode ?? (int)SystemSettingEnum.ReturnType.Close);

                    if (ret == SystemSettingEnum.ReturnType.OK) {
                        // Returning here, or from the default case below, leaves the method inside
                        // the using block and skips the CheckOff and refresh at the end.
                        if (printDialog.SelectedForm == null) {
                            return;
                        }
                        // Enum.Parse turns the selected key back into a PrintForm member. It
                        // accepts both a member name and a numeric string such as "1".
                        var selectPrintForm = (PrintForm)(Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)printDialog.SelectedForm).Key));

                        //PDF表示画面の初期化
                        ReportTypes viewType;
                        // Only the two total payment forms map to a report type. Any other form
                        // returns without a preview.
                        switch (selectPrintForm) {
                            case PrintForm.TotalPaymentStandard:
                                viewType = ReportTypes.L_1TotalPaymentFormStandardReport;
                                break;
                            case PrintForm.TotalPaymentDetail:
                                viewType = ReportTypes.L_2TotalPaymentFormDetailReport;
                                break;
                            default:
                                return;
                        }

                        //明細印刷時、現場情報非表示設定を確認する
                        if ( (selectPrintForm == PrintForm.TotalPaymentDetail) && (isDetailDisplayCheck(_closingResult.id) == false) )
                        {
                            // The detail form gets this warning when isDetailDisplayCheck returns
                            // false, and the preview still opens afterwards.
                            ShowMessage.ShowWarnMessages(Enums.MessageError.E9999, new string[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。" }, MessageBoxDefaultButton.Button1);
                        }

                        // The preview receives the ids from the closing result as its key list and
                        // this view model as its owner.
                        Z_6_1ViewModel previewReport = new Z_6_1ViewModel(
                           formType: viewType,
                           singleKeyList: _closingResult.id,          //印刷するので一時コードを設定する
                           myWindow: this,
                           param: null);
                        Messenger.Raise(new TransitionMessage(previewReport, "PreviewCommand"));

                        //印刷ボタンをタップした場合
                        if (previewReport.ReturnModel.ReturnCode == (int)SystemSettingEnum.ReturnType.Print) {
                            // Opens the print tab only when the preview returned Print, and hands
                            // it the preview's view model.
                            var printView = new Z_6_2Window { DataContext = new Z_6_2ViewModel(previewReport) };
                            this.OpenTabWithParam(windowName: "Z_6_2", newTab: printView, isReOpen: false, id: null);
                        }
                    }
                }
            }
            //締実行画面の条件をクリア
            CheckOff();
            //締実行結果を戻る前に締実行対象外の対象データが残す
            SearchPaymentClosingList(false);
        }

        /// <summary>
        /// Blocks the calling thread while it closes every customer closing day of closingDate's
        /// month in turn, then returns the collected messages. An empty list means no timeout,
        /// error or rejected row was reported. Along the way it rewrites
        /// Condition.payment_closing_date and DspList, so afterwards they hold the last day
        /// processed.
        /// </summary>
        public List<string> RegistExeSuppliers(DateTime? closingDate) {
            
            List<string> errMsgList = new List<string>();
            try {
                Task resultTask = null;
                IsBusy = true;

                ClosingDateGroup = null;
                resultTask = Task.Run(async () => {
                    SupplierServices supplierService = new SupplierServices();
                    ClosingDateGroup = await supplierService.GetClosingDateGroup(CurrentDispatcher);
                });

                // Waits at most 20 seconds for the closing-day groups and then carries on even if
                // the wait timed out. ClosingDateGroup was set to null just above, so a late or
                // failed load makes the loop below throw, and the catch turns that into a log
                // entry and an error message.
                Task.WaitAll(new[] { resultTask }, millisecondsTimeout: 20 * 1000);
                var BCservices = new PaymentClosingServices();
                var result = new ApiResultModel();
                // Iterates the days listed in ClosingDateGroup.Customers.
                foreach (ClosingEnum.ClosingDate day in ClosingDateGroup.Customers)
                {
                    // Anytime is treated as OneDay, and the cast uses the enum's integer value as
                    // the day of the month.
                    var settingDay = (int)(day == Enums.ClosingEnum.ClosingDate.Anytime ? Enums.ClosingEnum.ClosingDate.OneDay : day);
                    if (day == ClosingEnum.ClosingDate.LastDay)
                    {
                        // LastDay becomes the real last day of the month: the first of the month
                        // plus one month minus one day. For February 2024 that is 1 March minus
                        // one day, so 29. A null closingDate makes the year and month 0, which the
                        // DateTime constructor rejects, and the catch then reports E0070.
                        settingDay = new DateTime(closingDate?.Year ?? 0, closingDate?.Month ?? 0, 1).AddMonths(1).AddDays(-1).Day;
                    }
                    // The computed date is written into Condition, which the list request below
                    // reads.
                    Condition.payment_closing_date = new DateTime(closingDate?.Year ?? 0, closingDate?.Month ?? 0, settingDay);

                    var listResult = new ApiResultModel();
                    resultTask = Task.Run(async () =>
                    {
                        listResult = await BCservices.GetPaymentClosingListAsync(Condition, 0);
                    });
                    // A day whose list does not come back within 20 seconds is not closed; a
                    // timeout message naming that date is added instead.
                    if (!Task.WaitAll(new[] { resultTask }, millisecondsTimeout: 20 * 1000))
                    {
                        var listTimeout = ShowMessage.GetErrorMessage(Enums.MessageError.E9999, new string[] { Condition.payment_closing_date?.Year + "年" + Condition.payment_closing_date?.ToString("MM") + "月" + Condition.payment_closing_date?.ToString("dd") + "日の支払締め（一括）はタイムアウトしました。" });
                        // A message text is added only once, so the same date timing out twice
                        // produces a single entry.
                        if(!errMsgList.Contains(listTimeout)) { errMsgList.Add(listTimeout); }
                        continue;
                    }
                    //支払締メインのdropGridに設定
                    SetClosingList(listResult);
                    //データがない場合処理しない
                    if (DspList.Count != 0 && errMsgList.Count() < 50)
                    {
                        //締め実行対象
                        var exeIdList = DspList.Select(x => x.id).ToList();
                        //締め実行日
                        var paymentCloseDateTime = Condition.payment_closing_date;
                        // exeIdList holds every listed row, checked or not, and posting is skipped
                        // once errMsgList has 50 entries. For example, a day with 3 rows sends
                        // those 3 ids with the date formatted as yyyy/MM/dd.
                        resultTask = Task.Run(async () =>
                        {
                            result = await BCservices.PostPaymentClosingAsync(exeIdList, paymentCloseDateTime.Value.ToString("yyyy/MM/dd"));
                        });

                        //Timeoutを10分に設定する
                        if (Task.WaitAll(new[] { resultTask }, millisecondsTimeout: 10 * 60 * 1000))
                        {
                            // Only status 200 or 201 counts as success here. Any other status adds
                            // a single E0033 message.
                            ClosingReleaseResult closingResult = new ClosingReleaseResult();
                            //成功
                            if (result.StatusCode == 200 || result.StatusCode == 201)
                            {
                                // A success body that fails to deserialize throws into the outer
                                // catch, which ends the whole loop.
                                closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                                var successCount = closingResult.success_count.ToString();
                                var errorCount = closingResult.error_count.ToString();
                                if (closingResult.error_count > 0)
                                {
                                    foreach (var str in closingResult.error_message)
                                    {
                                        // The cap test uses <= 50, so per-row messages can push
                                        // the list to 51 entries, and the < 50 test above then
                                        // skips all later posts.
                                        if (!errMsgList.Contains(str) && errMsgList.Count() <= 50)
                                        {
                                            errMsgList.Add(str);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                var execErr = ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "実行" });
                                if(!errMsgList.Contains(execErr)) { errMsgList.Add(execErr); }
                            }
                        }
                        else
                        {
                            // A post that takes longer than 10 minutes adds a timeout message for
                            // that date, and the loop moves on to the next day.
                            var ret = ShowMessage.GetErrorMessage(Enums.MessageError.E9999, new string[] { paymentCloseDateTime?.Year + "年" + paymentCloseDateTime?.ToString("MM") + "月" + paymentCloseDateTime?.ToString("dd") + "日の支払締め（一括）はタイムアウトしました。" });
                            if(!errMsgList.Contains(ret)) { errMsgList.Add(ret); }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception ends the loop early. Messages gathered so far are kept, and E0070
                // is appended.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
            }
            finally
            {
                // IsBusy is cleared on every exit, including after an exception.
                IsBusy = false;
            }

            return errMsgList;
            
        }

        /// <summary>
        /// 支払締明細の表示項目の非表示設定確認
        /// </summary>
        /// <param name="idList"></param>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            // Returns true for status 200 and false for any other status. An exception is logged
            // and also returns true.
            try
            {
                PaymentSummaryServices services = new PaymentSummaryServices();
                ApiResultModel result = new ApiResultModel();

                var getDetailTask = Task.Run(async () =>
                {
                    result = await services.GetDetailDisplayCheck(idList);
                });
                // If the 20-second wait times out, result is still the new ApiResultModel created
                // above, and its StatusCode decides the answer.
                Task.WaitAll(new[] { getDetailTask }, millisecondsTimeout: 20 * 1000);
                
                if (result.StatusCode == 200)
                {
                    return true;
                }
                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return true;
        }

        protected override void ClearClickAsync (EventDeliveryModel model) {
            if (Condition != null) {
                // The base confirmation runs only when a date, a supplier id or a supplier type is
                // set. Otherwise model.DialogResult keeps whatever value it had, and the reset
                // below runs only if that value is Yes.
                if (!(Condition.payment_closing_date == null) || !(Condition.m_supplier_id == null) || Condition.supplier_type != null) {
                    base.ClearClickAsync(model);
                }
                if (model.DialogResult == DialogResult.Yes) {
                    // A new condition drops every search field. The latest confirmation date is
                    // fetched again with a blocking wait of up to 20 seconds.
                    Condition = new PaymentClosingCondition();
                    var task = Task.Run(async () => {
                        ConfirmationProcessesServices services = new ConfirmationProcessesServices();
                        DateTime? result = await services.GetLatestConfirmationProcessClosingDate();
                        Condition.LatestConfirmationProcessClosingDate = result;
                    });
                    Task.WaitAll(new[] { task }, millisecondsTimeout: 20 * 1000);
                    // Rebinds the date listener to the new Condition.
                    SetListener();
                    // Setting the month picker to null also clears the stored closing day, and
                    // both pickers get change notifications.
                    PaymentClosingMonth = null;
                    PaymentClosingDay = null;
                    Condition.supplier_type1 = null;
                    Condition.supplier_type2 = null;
                    RaisePropertyChanged("ClearClickAsync");
                    _searchCommand?.RaiseCanExecuteChanged();
                    // The count and the list are emptied, and ExecutionCommand is re-queried so it
                    // disables.
                    Totalw = 0;
                    DspList = new List<PaymentClosing>();
                    _executionCommand?.RaiseCanExecuteChanged();
                }
            }

        }

        /// <summary>
        /// The setter notifies only when a different list instance is assigned.
        /// </summary>
        public List<PaymentClosing> DspList {
            get {
                return _dspList;
            }
            set {
                if (_dspList != value) {
                    _dspList = value;
                    RaisePropertyChanged("DspList");
                }
            }
        }

        /// <summary>
        /// Select with ToList forces the lambda to run on each row and set IsChecked. Assigning the
        /// same list back to DspList raises nothing, because the setter sees an equal reference.
        /// </summary>
        public override void CheckOn() {
            if (_dspList != null && _dspList.Count > 0) {
                _dspList.Select(x => x.IsChecked = true).ToList();
                DspList = _dspList;
            }
        }

        /// <summary>
        /// Clears every row's check the same way and leaves DspList untouched.
        /// </summary>
        public override void CheckOff() {
            if (_dspList != null && _dspList.Count > 0) {
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// Expects an Infragistics DataRecord and uses its DataItemIndex as the index into DspList
        /// to set SelectedData. A null value is ignored, so the previous selection stays.
        /// </summary>
        public object CurrentRow {
            get {
                return _currentRow;
            }
            set {
                if (value != null) {
                    _currentRow = value;
                    DataRecord record = (DataRecord)_currentRow;
                    int tmpIndex = record.DataItemIndex;
                    SelectedData = DspList[tmpIndex];

                    if (_OpenTabWinthParamCommand != null) {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged("CurrentRow");
                }
            }
        }
        /// <summary>
        /// Starts as an empty PaymentClosing, not null, until a row is selected.
        /// </summary>
        public PaymentClosing SelectedData {
            get { return _selectedDate; }
            set {
                if (_selectedDate != value) {
                    _selectedDate = value;
                    RaisePropertyChanged("SelectedData");
                }
            }
        }

        public DateTime? ClosingTime {
            get {
                return _closingTime;
            }
            set {
                if (_closingTime != value) {
                    _closingTime = value;
                    RaisePropertyChanged("ClosingTime");
                }
            }
        }

        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        public m_suppliersCondition ConditionForSupplierCodeNameBox {
            get {
                return _conditionForSupplierCodeNameBox;
            }
            set {
                if (_conditionForSupplierCodeNameBox == value) return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged("ConditionForSupplierCodeNameBox");
            }
        }

        /// <summary>
        /// Day choices come from SupplierDays. The dictionary is empty until ClosingDateGroup has
        /// loaded, and Initialize raises this property once it has.
        /// </summary>
        public Dictionary<ClosingEnum.ClosingDate,string> ClosingDays {
            get {
                if (ClosingDateGroup == null) {
                    return new Dictionary<ClosingEnum.ClosingDate, string>();
                }
                return ClosingDateGroup.SupplierDays;
            }
        }

        private ClosingEnum.ClosingDate? _selectedClosingDay;
        /// <summary>
        /// The getter returns the whole closing date. The setter keeps only the year and month of
        /// the picked value and combines them with the selected day, and null clears both the date
        /// and the day.
        /// </summary>
        public DateTime? PaymentClosingMonth {
            get { return Condition.payment_closing_date; }
            set {
                if(value == null) {
                    Condition.payment_closing_date = null;
                    _selectedClosingDay = null;
                }else {
                    // With no day chosen yet, the first supplier closing day is used, and
                    // NotAssigned falls back to the 1st. Throws if ClosingDateGroup has not loaded
                    // yet.
                    var settingDay = _selectedClosingDay ?? ClosingDateGroup.Suppliers.FirstOrDefault();
                    // Anytime is stored as OneDay, so the day picker then shows OneDay.
                    settingDay = settingDay == ClosingEnum.ClosingDate.Anytime ? Enums.ClosingEnum.ClosingDate.OneDay : settingDay;
                    // For example, picking any date in May 2024 with LastDay selected passes
                    // LastDay, 2024 and 5 to ToDatetimeFromYM.
                    Condition.payment_closing_date = settingDay.ToDatetimeFromYM((int)value.Value.Year, (int)value.Value.Month);
                    _selectedClosingDay = settingDay;
                }
                // Both picker properties are raised because this setter can change the day as well
                // as the month.
                RaisePropertyChanged("PaymentClosingMonth");
                RaisePropertyChanged("PaymentClosingDay");
                _searchCommand?.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Builds the pair from the stored day and its display name, or returns null when no day is
        /// selected.
        /// </summary>
        public KeyValuePair<ClosingEnum.ClosingDate, string>? PaymentClosingDay {
            get {
                if(_selectedClosingDay != null) {
                    return new KeyValuePair<ClosingEnum.ClosingDate, string>((ClosingEnum.ClosingDate)_selectedClosingDay, EnumDisplayName.GetName(_selectedClosingDay));
                }
                return null;
            }
            set {
                if(value == null) {
                    Condition.payment_closing_date = null;
                    _selectedClosingDay = null;
                } else {
                    // With no month chosen yet, the current UTC time shifted by nine hours
                    // supplies the year and month.
                    if (Condition.payment_closing_date == null)
                    {
                        var settingDay = DateTime.UtcNow.AddHours(9);
                        Condition.payment_closing_date = new DateTime(settingDay.Year, settingDay.Month, settingDay.Day);
                    }
                    var settingDay_1 = (value == null) ? ClosingEnum.ClosingDate.OneDay : value.Value.Key;
                    // Only the day changes here. The year and month are kept from the existing
                    // date.
                    Condition.payment_closing_date = settingDay_1.ToDatetimeFromYM((int)Condition.payment_closing_date.Value.Year, (int)Condition.payment_closing_date.Value.Month);
                    _selectedClosingDay = value == null ? null : (ClosingEnum.ClosingDate?)(value.Value.Key);
                }
                RaisePropertyChanged("PaymentClosingDay");
                RaisePropertyChanged("PaymentClosingMonth");
                _searchCommand?.RaiseCanExecuteChanged();
            }
        }
    }
}
