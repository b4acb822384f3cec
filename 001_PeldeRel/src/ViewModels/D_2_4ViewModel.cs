/*
 * Drives a screen that releases billing closings one row at a time. Initialize loads the latest
 * closing dates on a background task and proposes a default closing date. The search command
 * validates the condition and fetches rows, asking before it loads more than the search limit. The
 * execute command splits the checked rows into two pairs of id lists and posts them. The release
 * result opens the Z_9_1 result dialog, then the list is unchecked and searched again without the
 * no-data message, all sharing IsBusy, DspList and the captured dispatcher.
 */
using System;
using System.Linq;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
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

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 画面名：請求締解除
    /// 遷移する画面名
    ///  Z_9_1 (データ編集による件数 複数件解除実行結果通知画面)
    /// </summary>
    public class D_2_4ViewModel : ViewModelBase
    {
        #region メンバー変数
        /// <summary>
        /// Holds the last parsed release result; SetClosingCancelOne sets it just before
        /// ShowResultDialog reads it.
        /// </summary>
        private ClosingReleaseResult _closingCancelOneResult = null;
        /// <summary>
        /// Backs ClosingTime, which the search command copies from the condition's closing date
        /// each time a search starts.
        /// </summary>
        private DateTime? _closingTime = null;
        /// <summary>
        /// Screen id passed to AddOperationLog by the search and execute commands.
        /// </summary>
        const string myWindowName = "D_2_4";
        #endregion

        #region コマンド
        /// <summary>
        /// Each command is created lazily by its property getter and stays null until first read,
        /// which is why every RaiseCanExecuteChanged call uses the null-conditional form.
        /// </summary>
        ViewModelCommand _loadedCommand;
        ViewModelCommand _searchCommand;
        ViewModelCommand _closeCommand;
        ViewModelCommand _executionCommand;
        #endregion

        /// <summary>
        /// 部署・取引先用コンディション
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// モデルプロパティ
        /// </summary>
        private BillingClosingCancelOneCondition _condition = new BillingClosingCancelOneCondition();

        /// <summary>
        /// 表示中リスト
        /// </summary>
        private List<BillingClosingCancelOne> _dspList = new List<BillingClosingCancelOne>();

        /// <summary>
        /// 選択対象の実行リスト
        /// </summary>
        private BillingClosingCancelOne _selectedData = new BillingClosingCancelOne();

        /// <summary>
        /// クリアボタン押下時のダイアログ
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 自社企業情報
        /// </summary>
        private m_own_companies _ownCompanies = new m_own_companies();

        public D_2_4ViewModel()
        {
            // Captures the dispatcher of the thread building the view model, before Initialize
            // runs, so that task continuations running on pool threads can show message boxes
            // through CurrentDispatcher.Invoke.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        public override void Initialize()
        {
            // Must run while _condition is still the object later bound, because the handlers
            // attach to that object and not to the Condition property.
            SetListener();

            ConditionForSupplierCodeNameBox = new m_suppliersCondition() { c_closing_type = 2 };

            // ログイン情報から自社企業情報を取得する
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // Only operation_date_start is copied, which is the fallback setClosingDate uses when
            // no recent closing date exists.
            _ownCompanies.operation_date_start = loginInfo.m_own_company.operation_date_start;

            // Both dates are awaited before setClosingDate, because setClosingDate reads
            // RecentAccountClosingDate to choose the default closing date; IsBusy is cleared only
            // after that.
            Task.Run(async () =>
            {
                var confirmationProcessService = new ConfirmationProcessesServices();
                Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                Condition.RecentAccountClosingDate = await confirmationProcessService.GetRecentAccountClosingDate();
                setClosingDate();
                IsBusy = false;
            });
        }

        #region コマンド実装
        /// <summary>
        /// 読み込んだら
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() =>
                {
                    // The command body only returns early when busy; it has no other effect.
                    if (IsBusy) return;

                });
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so a click ignored while
                        // busy is still logged.
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        if (IsBusy) return;

                        // Fields still being looked up after losing focus block the search, and
                        // their names are joined with commas into one E0054 message.
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0054, new[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                            return;
                        }

                        // ClosingTime keeps the date the search ran with; the execute command
                        // reads _condition directly instead.
                        ClosingTime = Condition.billing_closing_date;
                        SearchBillingClosingCancelOne();
                    }, IsCanExecuteSearch);
                return _searchCommand;
            }
        }

        /// <summary>
        /// 登録可能か.
        /// </summary>
        /// <returns>登録可能フラグ</returns>
        private bool IsCanExecuteSearch()
        {
            // Search stays disabled until the condition reports itself valid; SetListener
            // re-evaluates this when the closing date or sales date range changes.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => CloseClick());
                return _closeCommand;
            }
        }

        /// <summary>
        /// 実行コマンド
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                    _executionCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
                    if (IsBusy) return;

                    // Both empty checks show the same E0003 message, so an empty list and a list
                    // with nothing checked look alike to the user.
                    if (DspList == null || DspList.Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    if (DspList.Where(x => x.IsChecked).Select(x => x.id).ToList().Count == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    else if (DspList.Where(x => x.IsChecked && x.existence_flag == true).Count() > 0)
                    {
                        // 一つでも消込処理中の場合にメッセージを出す
                        bool isExist = false;

                        // 締め解除する案件一覧
                        foreach (var selected in DspList.Where(x => x.IsChecked).ToList())
                        {
                            // 同一取引先の締め処理対象存在するか
                            if (DspList.Where(x => x.supplier_cd == selected.supplier_cd && x.sales_date >= selected.sales_date).ToList().Count() > 1)
                            {
                                isExist = true;
                                break;
                            }
                        }

                        if (isExist)
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0017, new[] { "締め解除", "案件", "請求締対象日", "（同日含む）未来", "得意先", "締められている", "解除され" }, MessageBoxDefaultButton.Button1);
                        }
                    }

                    // Answering No stops here before any list is built or any request is sent.
                    var ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages((MessageQuestion.Q0003), new[] { "請求解除", "実行" }, MessageBoxDefaultButton.Button1);
                    if (ret == DialogResult.No)
                    {
                        return;
                    }

                    #region 引数生成
                    // 検索結果画面<実行クリック> で更新対象とするライブモード更新用プロジェクトIDを配列形式でパラメータに持つ
                    var projectIdList = DspList.Where(x => x.IsChecked == true && x.project_flag == 1).Select(x => x.id).ToList();

                    // 検索結果画面<実行クリック> で更新対象とするライブモード更新用プロジェクト集計IDを配列形式でパラメータに持つ
                    var projectSummaryIdList = DspList.Where(x => x.IsChecked == true && x.project_flag == 1).Select(x => x.t_billing_summaries_id).ToList();

                    // 検索結果画面<実行クリック> で更新対象とする履歴モード更新用プロジェクトIDを配列形式でパラメータに持つ
                    var paymentIdList = DspList.Where(x => x.IsChecked == true && x.project_flag == 0).Select(x => x.id).ToList();

                    // 検索結果画面<実行クリック> で更新対象とする履歴モード更新用プロジェクト集計IDを配列形式でパラメータに持つ
                    var paymentSummaryIdList = DspList.Where(x => x.IsChecked == true && x.project_flag == 0).Select(x => x.t_billing_summaries_id).ToList();

                    #endregion

                    // The closing date is taken from the current condition at execution time, not
                    // from ClosingTime captured at search.
                    var billingCloseDateTime = _condition.billing_closing_date;
                    RegistExeSuppliers(projectIdList, projectSummaryIdList, billingCloseDateTime, paymentIdList, paymentSummaryIdList);
                },
                    IsCanExecuteExcution
                    );

                return _executionCommand;
            }
        }

        /// <summary>
        /// 実行可能か.
        /// </summary>
        /// <returns>実行可能フラグ</returns>
        private bool IsCanExecuteExcution()
        {
            // Execution is possible only when the list has at least one checked row; row checkbox
            // listeners in SetClosingCancelOneList refresh this as boxes change.
            var retFlg = false;
            if (DspList == null || DspList.Count == 0)
            {
                return retFlg;
            }
            if (DspList.Where(x => x.IsChecked == true).Count() > 0)
            {
                retFlg = true;
            }
            return retFlg;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// モデルプロパティ
        /// </summary>
        public BillingClosingCancelOneCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Replacing the condition raises PropertyChanged, but handlers from SetListener
                // stay bound to the old object, so a new condition needs SetListener run again.
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// 表示中リスト
        /// </summary>
        public List<BillingClosingCancelOne> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // Compares references only, so assigning the same list instance again raises no
                // notification.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 自社企業情報
        /// </summary>
        public m_own_companies ownCompanies
        {
            get
            {
                return _ownCompanies;
            }
            set
            {
                if (_ownCompanies != value)
                {
                    _ownCompanies = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 部署・取引先用コンディション
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get
            {
                return _conditionForSupplierCodeNameBox;
            }
            set
            {
                if (_conditionForSupplierCodeNameBox != value)
                {
                    _conditionForSupplierCodeNameBox = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// コンディション変更時検索ボタンのアクティブ化
        /// </summary>
        private void SetListener()
        {
            // Each call creates a new listener on the object currently in _condition; the three
            // handlers only refresh the search command's availability.
            PropertyChangedEventListener listener = new PropertyChangedEventListener(_condition);
            listener.RegisterHandler(() => _condition.billing_closing_date, (s, e) => _searchCommand?.RaiseCanExecuteChanged());

            listener.RegisterHandler(() => _condition.sales_date_from, (s, e) => _searchCommand?.RaiseCanExecuteChanged());

            listener.RegisterHandler(() => _condition.sales_date_to, (s, e) => _searchCommand?.RaiseCanExecuteChanged());
        }
        #endregion

        #region メソッド
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // 現行のコンディションを判定し、エンピでない場合のみ
            if (_condition != null && (_condition.billing_closing_date != null || _condition.sales_date_from != null || _condition.sales_date_to != null || _condition.project_code != null || _condition.project_name != null || _condition.supplier_cd != null || _condition.supplier_name != null))
            {
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // The new condition gets the confirmation dates below, but setClosingDate is not
                // called, so the default closing date proposed by Initialize is not set again
                // here.
                Condition = new BillingClosingCancelOneCondition();

                var queryConditionSetTask = Task.Run(async () =>
                {
                    var confirmationProcessService = new ConfirmationProcessesServices();
                    Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                    Condition.RecentAccountClosingDate = await confirmationProcessService.GetRecentAccountClosingDate();
                });
                // Blocks the calling thread for up to 20000 ms, that is 20 seconds; on timeout it
                // carries on and the task may still write the dates into the new condition later.
                Task.WaitAll(new[] { queryConditionSetTask }, 20000);

                // Re-binds the change handlers to the condition object created above.
                SetListener();

                RaisePropertyChanged("ClearClickAsync");
                _searchCommand?.RaiseCanExecuteChanged();
                // The total and the list are reset together, and the execute command is refreshed
                // because an empty list disables it.
                Totalw = 0;
                DspList = new List<BillingClosingCancelOne>();
                _executionCommand?.RaiseCanExecuteChanged();
            }
        }

        // 検索
        private void SearchBillingClosingCancelOne(bool isMessageNotData = true)
        {
            // バリデーションを先に行う
            if (!Validate())
            {
                // Validation errors are shown inside Validate, so this exits without setting
                // IsBusy.
                return;
            }

            var services = new BillingClosingCancelOneServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();

            // Set here and cleared in the continuation on every outcome, or by the inner
            // continuation when a second fetch starts.
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                result = await services.GetBillingClosingCancelOneListAsync(_condition);
            });

            // The continuation runs on a pool thread; IsCompleted is true for a faulted task as
            // well, so IsFaulted decides the error branch.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                _executionCommand?.RaiseCanExecuteChanged();
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() => {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() => {
                          PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        // An empty server error text is replaced by the generic E0070 message so
                        // the list always has a second line.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(new Action(() => {
                          PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        // isMessageNotData is false for the refresh after execution, so an emptied
                        // list there shows no "no data" message.
                        if (isMessageNotData && result.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(new Action(() => {
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                            }));
                        }

                        // When the total passes the configured limit the user chooses: No keeps
                        // the first result and shows the limit as the total, Yes queries again
                        // with an extra argument of 0 and shows that second result.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            // Invoke is synchronous, so ret holds the user's answer before the
                            // check below reads it.
                            CurrentDispatcher.Invoke(new Action(() => {
                                ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages((MessageQuestion.Q0018), new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                            }));
                            if (ret == DialogResult.No)
                            {
                                // Cleared before the list is set; the outer IsBusy = false after
                                // this branch runs as well.
                                IsBusy = false;
                                SetClosingCancelOneList(result);
                                // Set after SetClosingCancelOneList so the displayed total is the
                                // limit rather than the row count it computed.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                var task2 = Task.Run(async () =>
                                {
                                    result2 = await services.GetBillingClosingCancelOneListAsync(_condition, 0);
                                });
                                Task.WhenAll(task2).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(new Action(() => {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else if (result2.StatusCode >= 500)
                                        {
                                            // Unlike the first fetch, a 5xx on the second fetch
                                            // shows only the E0033 message without the server
                                            // text.
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                                            CurrentDispatcher.Invoke(new Action(() => {
                                              PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else if (result2.StatusCode >= 400)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                            {
                                                errMsgList.Add(result2.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                            }
                                            CurrentDispatcher.Invoke(new Action(() => {
                                               PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else
                                        {
                                            SetClosingCancelOneList(result2);
                                        }
                                        // Cleared on every outcome of the second fetch, including
                                        // a fault.
                                        IsBusy = false;
                                    }
                                });
                                return;
                            }
                        }
                        else
                        {
                            SetClosingCancelOneList(result);
                        }
                    }
                    // This line is skipped when the second fetch starts; the inner continuation
                    // sets IsBusy false when that fetch ends.
                    IsBusy = false;
                }
            });
        }

        // 請求締 検索結果リスト
        private void SetClosingCancelOneList(ApiResultModel result)
        {
            // A literal empty JSON array clears the list without deserializing.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<BillingClosingCancelOne>();
                Totalw = 0;
            }
            else
            {
                DspList = JsonConvert.DeserializeObject<List<BillingClosingCancelOne>>(result.ResponseBody);
                // Keeps the first row for each id in response order. Example: rows with ids 5, 5,
                // 7 become two rows, the first 5 and the 7.
                DspList = DspList.GroupBy(x => x.id).Where(x => x.Count() > 0).Select(x => x.FirstOrDefault()).ToList();
                _executionCommand?.RaiseCanExecuteChanged();

                // 実行列のチェックボックスがアクティブになるように
                if (DspList != null && DspList.Count() > 0)
                {
                    foreach (var model in this.DspList)
                    {
                        // A listener per row refreshes the execute command whenever that row's
                        // checkbox changes.
                        PropertyChangedEventListener listener = new PropertyChangedEventListener(model);
                        listener.RegisterHandler(() => model.IsChecked, (s, e) => _executionCommand?.RaiseCanExecuteChanged());
                    }
                }

                Totalw = result.TotalCount;
                // Overwrites the value from the line before, so the total shown is the number of
                // rows kept after grouping.
                Totalw = DspList.Count();
            }
        }

        /// <summary>
        /// バリデート.
        /// </summary>
        /// <returns>バリデートフラグ</returns>
        private bool Validate()
        {
            var errMsgList = new List<string>();

            // 引数のバリデートを行う
            if (this.Condition == null)
            {
                // A null condition is treated as an abnormal end and throws instead of returning
                // false.
                throw new ArgumentException("異常終了が発生しました。");
            }

            // 得意先コード
            if (!string.IsNullOrEmpty(Condition.supplier_cd) && !ValidationString.IsAlphaNumChar(Condition.supplier_cd))
            {
                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0038, new[] { "得意先コード", "半角英数" }));
            }
            // 案件No
            if (!string.IsNullOrEmpty(Condition.project_code) && !ValidationString.IsAlphaNumChar(Condition.project_code))
            {
                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0038, new[] { "案件No.", "半角英数" }));
            }

            // エラーが発生している場合にメッセージを出力する
            if (errMsgList != null && errMsgList.Count() > 0)
            {
                // Collected errors are shown together in one message box, so the user sees both
                // failures at once.
                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            if (errMsgList.Count() != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 締め解除実行処理 (APIを実行)
        /// </summary>
        /// <param name="projectIdList">解除対象の案件IDリスト</param>
        /// <param name="projectSummaryIdList">解除対象の案件の集計IDリスト</param>
        /// <param name="billingCloseDateTime">請求締日</param>
        /// <param name="paymentIdList">解除対象の案件以外のIDリスト</param>
        /// <param name="paymentSummaryIdList">解除対象の案件以外の集計IDリスト</param>
        private void RegistExeSuppliers(List<Int32> projectIdList, List<Int32> projectSummaryIdList, DateTime? billingCloseDateTime, List<Int32> paymentIdList, List<Int32> paymentSummaryIdList)
        {
            var closingOneExecution = new BillingClosingCancelOneServices();
            var result = new ApiResultModel();

            // Set before the post starts and cleared after every outcome in the continuation.
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                result = await closingOneExecution.PostBillingClosingCancelOneAsync(projectIdList, projectSummaryIdList, billingCloseDateTime, paymentIdList, paymentSummaryIdList);
            });

            // Runs on a pool thread; dialogs go through the dispatcher, while SetClosingCancelOne
            // is called directly from here.
            Task.WhenAll(task).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() => {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        // As in the search, a 5xx shows only the E0033 message while a 4xx adds
                        // the server text or E0070.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "実行" }));
                        CurrentDispatcher.Invoke(new Action(() => {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "実行" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(new Action(() => {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        // Only a response below 400 reaches the result handling.
                        SetClosingCancelOne(result.ResponseBody);
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 解除結果の設定を行う
        /// </summary>
        /// <param name="body">レスポンスボディー</param>
        private void SetClosingCancelOne(string body)
        {
            // ユーザーが見つからない場合はリストが空で返却されるのでエラー処理を通さない
            if ("[]".Equals(body)) { return; }

            // The catch also covers ShowResultDialog, so a failure while rewriting messages, such
            // as an id that int.Parse rejects, ends in the same E0070 message.
            try
            {
                _closingCancelOneResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);

                ShowResultDialog();
            }
            catch
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                return;
            }
        }

        /// <summary>
        /// 処理結果ダイアログを開く.
        /// </summary>
        private void ShowResultDialog()
        {
            // The result dialog's view model is disposed when the using block ends, after
            // Messenger.Raise returns.
            using (Z_9_1ViewModel modal = new Z_9_1ViewModel())
            {
                modal.IsPrintCloseFlag = false;
                modal.SuccessCount = _closingCancelOneResult.success_count.ToString();
                modal.ErrorCount = _closingCancelOneResult.error_count.ToString();
                if (_closingCancelOneResult.error_message != null)
                {
                    string msg = null;
                    for (int i = 0; i < _closingCancelOneResult.error_message.Count; i++)
                    {
                        msg = _closingCancelOneResult.error_message[i];

                        // The pattern takes the text between "id=" and the first colon in the
                        // message, so later colons stay out of the id that int.Parse reads.
                        MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(msg, @"id=(?<ID>.*?):");
                        
                        if (mc.Count > 0)
                        {
                            // The captured id is looked up among the rows currently displayed;
                            // when none matches, the message stays as it is.
                            int id = int.Parse(mc[0].Result("${ID}"));

                            var project_code = string.Empty;

                            foreach (var closingOne in DspList)
                            {
                                if (closingOne.id == id)
                                {
                                    project_code = closingOne.project_code;
                                    break;
                                }
                            }

                            if (project_code != string.Empty)
                            {
                                // Keeps the text from the first colon onward. Example:
                                // "id=12:locked" with row 12 carrying project code P1 becomes
                                // "案件No.（P1）:locked".
                                msg = "案件No.（" + project_code + "）" + msg.Substring(msg.IndexOf(":"));
                            }

                            // Messages without an "id=...:" match are left untouched in the list.
                            _closingCancelOneResult.error_message[i] = msg;
                        }
                    }

                    // All messages, rewritten or not, are joined with newlines into one text for
                    // the dialog.
                    modal.ErrorMessage = string.Join("\n", _closingCancelOneResult.error_message);
                }
                // Opens the Z_9_1 result screen through the Livet messenger with the
                // "ResultCommand" key.
                Messenger.Raise(new TransitionMessage(modal, "ResultCommand"));

            }

            // Clears the checks before the refresh, so no row stays selected after an execution.
            CheckOff();

            // Re-searches with the current condition and without the no-data message, so rows
            // released by the execution disappear from the list quietly.
            SearchBillingClosingCancelOne(false);
        }
        
public override void CheckOn()
{
     if (_dspList != null && _dspList.Count > 0)
     {
         // Select is lazy, so ToList is what forces the assignment to run for every row.
         _dspList.Select(x => x.IsChecked = true).ToList();
         DspList = _dspList;
     }
}
        
public override void CheckOff()
{
    if (_dspList != null && _dspList.Count > 0)
    {
        // ToList forces the lazy Select, so every row is unchecked; unlike CheckOn, DspList is not
        // assigned again.
        _dspList.Select(x => x.IsChecked = false).ToList();
    }
}

        /// <summary>
        /// 締め時刻
        /// </summary>
        public DateTime? ClosingTime
        {
            get
            {
                return _closingTime;
            }
            set
            {
                // Raises a notification only when the value actually changes, null included.
                if (_closingTime != value)
                {
                    _closingTime = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 締日の設定を行う
        /// </summary>
        private void setClosingDate()
        {
            /* 直近請求締日の翌日が表示される */
            if (Condition.RecentAccountClosingDate != null)
            {
                // The proposed closing date is the day after the recent closing date. Example: a
                // recent closing on the last day of a month gives the first day of the next month.
                Condition.billing_closing_date = ((DateTime)Condition.RecentAccountClosingDate).AddDays(1);
            }
            else
            {
                // 運用開始日の翌日
                if (_ownCompanies.operation_date_start != null)
                    Condition.billing_closing_date = (ownCompanies.operation_date_start.GetValueOrDefault()).AddDays(1);
            }
        }
        #endregion
    }
}
