/*
 * Backs a screen that searches stored customer search patterns, lists them in a grid, deletes the
 * checked rows and opens an edit window for a new or selected pattern. Construction captures the
 * UI dispatcher and starts a staff-list fetch; IsBusy stays true until that fetch completes, and
 * the load, search and delete handlers do nothing while it is set. Searches and deletes call the
 * service on the thread pool and handle results in continuations that marshal every message box
 * through CurrentDispatcher. Results from child windows are picked up from
 * PeldeRelWindow.CurrentProperties when the view loads. The selected row's id is passed to the
 * edit view model when editing.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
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
using System.Windows.Threading;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// V_2_1
    /// </summary>
    public class V_2_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 顧客一覧
        /// </summary>
        private List<t_customer_condition_bases> _customerConditionsList = new List<t_customer_condition_bases>();

        #region プロパティ
        /// <summary>
        /// 顧客検索条件
        /// </summary>
        private t_customer_condition_basesCondition _customerCondition = new t_customer_condition_basesCondition();
        /// <summary>
        /// Bound search condition; it is sent as-is to the search service, and the staff-return
        /// handling and master load write the staff id, code and name into this same instance
        /// rather than replacing it.
        /// </summary>
        public t_customer_condition_basesCondition CustomerCondition
        {
            get { return _customerCondition; }
            set
            {
                if (_customerCondition == value) { return; }
                _customerCondition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 顧客一覧
        /// </summary>
        public List<t_customer_condition_bases> CustomerConditionsList
        {
            get { return _customerConditionsList; }
            // A null assignment is replaced with an empty list, so code reading the property after
            // a set never has to handle null.
            set
            {
                if (_customerConditionsList == value) { return; }
                _customerConditionsList = value;
                if (_customerConditionsList == null)
                {
                    _customerConditionsList = new List<t_customer_condition_bases>();
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当者
        /// </summary>
        private List<m_own_company_staffs> _staffsList = new List<m_own_company_staffs>();

        /// <summary>
        /// 選択した行
        /// </summary>
        private t_customer_condition_bases _selectedCodition = new t_customer_condition_bases();

        /// <summary>
        /// 行クリック
        /// </summary>
        private object _currentRow;
        /// <summary>
        /// Set by the grid when a row is clicked; a null value is ignored without raising
        /// notifications, so the previous selection stays in place.
        /// </summary>
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                if (value == null)
                {
                    return;
                }
                else
                {
                    this._currentRow = value;
                    // The value must be a grid DataRecord or the cast throws; its DataItemIndex is
                    // the record's position in the bound list, so CustomerConditionsList must
                    // still be the list the grid shows for the index to find the right row.
                    int row = ((Infragistics.Windows.DataPresenter.DataRecord)this._currentRow).DataItemIndex;
                    SelectedSupplier = CustomerConditionsList[row];
                }
                // Re-evaluates the delete button's CanExecute after a click; this needs
                // _deleteCommand to exist, which only happens once the DeleteCommand getter has
                // been read.
                this._deleteCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選択した行
        /// </summary>
        public t_customer_condition_bases SelectedSupplier
        {
            get
            {
                return _selectedCodition;
            }
            set
            {
                if (_selectedCodition == value)
                {
                    return;
                }

                _selectedCodition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// クリア確認部品
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 新規ボタン制御用フラグ
        /// </summary>
        private bool _isEnabled_AddNew = true;
        /// <summary>
        /// Enables the New button; Initialize sets it from the user's authority, so a user without
        /// create rights sees it disabled.
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                if (_isEnabled_AddNew == value)
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #region 変数
        //この画面のWindow名
        private const string myWindowName = "V_2_1";
        //次画面のWindow名
        private const string nextWindowName = "V_1";
        #endregion
        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public V_2_1ViewModel()
        {
            // Captured before Initialize so the background continuations started there can marshal
            // message boxes back onto this UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            // The read-only check runs on the thread pool and is not awaited, so the rest of
            // Initialize continues without waiting for it.
            Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            // Stays true until GetMasterInfo's continuation clears it, blocking load, search and
            // delete handling while the staff list is still unknown.
            IsBusy = true;
            // OpenNewParamTab later reads windowName from this parameter to choose which view and
            // view model types to create.
            openParam = new OpenWindowParameter() { id = null, windowName = nextWindowName };
            GetMasterInfo();
        }
        #endregion
        #region コマンド生成

        /// <summary>
        /// ロードイベント
        /// </summary>
        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(LoadedCommandCall);
                return _loadedCommand;
            }
        }

        /// <summary>
        /// ロードされた時のコマンド
        /// </summary>
        private void LoadedCommandCall()
        {
            string windowName;
            // The staff-selection return is processed only when not busy; the edit-window return
            // below is checked on every load regardless of IsBusy.
            if (!IsBusy)
            {
                //①自社担当者選択の値返り
                windowName = myWindowName + "|" + "Y_1_2_2";
                // Child windows store their results under a key of the form parent name, a pipe,
                // then child name, here "V_2_1|Y_1_2_2".
                if (PeldeRelWindow.CurrentProperties.Contains(windowName))
                {
                    CommonPageDataCollection data = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[windowName];
                    if (data != null)
                    {
                        int? result = data.ReturnCode;
                        int? sigChar = data.ProcessingFlag;

                        //返却値設定--------------------
                        switch (result)
                        {
                            //選択
                            case (int)ReturnType.Select:
                                // Only a Select return that carries data copies the staff id, code
                                // and name into the condition and removes the stored entry; other
                                // return codes leave the entry in place.
                                if (data.DataClass != null)
                                {
                                    m_own_company_staffs staff = (m_own_company_staffs)data.DataClass;
                                    CustomerCondition.m_own_company_staff_id = staff.id;
                                    CustomerCondition.m_own_company_staff_cd = staff.staff_cd;
                                    CustomerCondition.m_own_company_staff_name = staff.staff_name;
                                    // 画面の項目を更新
                                    RaisePropertyChanged("PaymentLumpsCondition");

                                    //ウインドウを閉じる
                                    PeldeRelWindow.CurrentProperties.Remove(windowName);
                                }
                                break;
                        }
                    }
                }
            }

            // Key for results returned by the edit window, "V_2_1|V_1", read without a Contains
            // check and tolerated as null.
            windowName = myWindowName + "|" + nextWindowName;
            //①顧客条件台帳　追加、修正画面の値返り
            CommonPageDataCollection newdata = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[windowName];
            // Delete and Select both re-run the search so the grid reflects the edit window's
            // changes; any other code just clears the stored result.
            if (newdata != null)
            {
                int? result = newdata.ReturnCode;
                int? sigChar = newdata.ProcessingFlag;

                //返却値設定--------------------
                switch (result)
                {
                    //削除
                    case (int)ReturnType.Delete:
                    //選択
                    case (int)ReturnType.Select:
                        //顧客検索条件の検索条件を検索する
                        SearchCustomerCondition();
                        break;
                    //閉じる
                    case (int)ReturnType.ErrorExit:
                        // ErrorExit returns before the Remove below, so that stored entry survives
                        // and is seen again on the next load.
                        return;
                    default:
                        break;
                }

                //ウインドウを閉じる
                PeldeRelWindow.CurrentProperties.Remove(windowName);
            }
        }

        /// <summary>
        /// 管理者リストを取得する
        /// </summary>
        private void GetMasterInfo()
        {
            // Loads the full staff list once, using an empty condition; it is kept in _staffsList
            // and used to turn staff ids in search results into names.
            OwnCompanyStaffServices staffs = new OwnCompanyStaffServices();
            ApiResultModel staffsResult = new ApiResultModel();
            //パラメータ情報
            m_own_company_staffsCondition staffsparam = new m_own_company_staffsCondition();

            // The service call runs on the thread pool and stores its result in the captured
            // staffsResult, which the continuation reads after the task completes.
            Task taskStaffs = Task.Run(async () =>
            {
                var result = await staffs.GetOwnCompanyStaffsListAsync(staffsparam);
                staffsResult = result;
            });

            Task.WhenAll(taskStaffs).ContinueWith(result =>
            {
                // Runs on a thread-pool thread after the fetch task finishes, whether or not it
                // faulted.
                if (result.IsCompleted)
                {
                    //API実行エラーの場合
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "マスタ取得" });
                        }));
                        // This early return skips the IsBusy reset at the end, so after a failed
                        // master load IsBusy stays true and the busy-guarded handlers keep doing
                        // nothing.
                        return;
                    }

                    //APIのレスポンスボディを変換対応
                    _staffsList = JsonConvert.DeserializeObject<List<m_own_company_staffs>>(staffsResult.ResponseBody);

                    //自社担当者
                    if (CustomerCondition.m_own_company_staff_id != null || CustomerCondition.m_own_company_staff_id > 0)
                    {
                        // Looks up the code and name for the staff id already on the condition; if
                        // no staff has that id, both become null.
                        CustomerCondition.m_own_company_staff_cd = _staffsList.Where(x => x.id == CustomerCondition.m_own_company_staff_id).Select(x => x.staff_cd).FirstOrDefault();
                        CustomerCondition.m_own_company_staff_name = _staffsList.Where(x => x.id == CustomerCondition.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                    }
                    // Clearing IsBusy here is what first lets load, search and delete handling
                    // run.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索ボタン処理イベント
        /// </summary>
        private ViewModelCommand _searchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(SearchCommandCall);
                return _searchCommand;
            }
        }

        /// <summary>
        /// 検索ボタン処理
        /// </summary>
        private void SearchCommandCall()
        {
            //操作ログ
            AddOperationLog(myWindowName, "Search", FormTitle + "検索");
            // The log entry is written before the busy check, so a click ignored while busy is
            // still logged.
            if (!IsBusy)
            {
                //画面の未入力チェック
                if (LostFocusSearchingList.Count() != 0)
                {
                    // Any field names left in LostFocusSearchingList are joined with commas into
                    // one E0054 message and the search is not started; for example two pending
                    // fields give a message naming both, separated by a comma.
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));

                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        //エラー時のポップアップメッセージ表示
                        PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                    return;
                }
                SearchCustomerCondition();
            }
        }

        /// <summary>
        /// 削除ボタン処理コマンド
        /// </summary>
        private ViewModelCommand _deleteCommand;
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // Delete is enabled only when at least one row is checked and IsCanControlCheck
                // also allows it.
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(DeleteCommandCall, () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 削除ボタン処理
        /// </summary>
        private void DeleteCommandCall()
        {
            //操作ログ
            AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
            // An empty list shows an error instead of the confirmation; the checked ids are
            // gathered before the dialog, so they reflect the check state at the moment of the
            // click.
            if (!IsBusy)
            {
                //顧客検索条件を削除する
                //①一覧なしの場合→「削除 対象を入力してください」と表示
                if (CustomerConditionsList == null || CustomerConditionsList.Count() == 0)
                {
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                    return;
                }
                //②チェックありの場合→削除確認メッセージ
                List<int?> delIdList = CustomerConditionsList.Where(x => x.IsChecked).Select(x => x.id).ToList();
                DialogResult ret = PeldeRel.Helpers.ShowMessage.OpenDeleteConfirmDialg("顧客検索パターン", true);
                if (ret == DialogResult.Yes)
                {
                    //顧客条件台帳Ⅱを削除(データ削除)
                    DeleteCustomerCondition(delIdList);
                }
            }
        }

        /// <summary>
        /// 閉じるボタン処理コマンド
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(CloseCommandCall);
                return _closeCommand;
            }
        }

        /// <summary>
        /// 閉じるボタン処理
        /// </summary>
        private void CloseCommandCall()
        {
            CloseClick();
        }

        /// <summary>
        /// 削除ボタンの制御
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteDeleteCheck()
        {
            bool ret = false;
            // Returns false for a missing or empty list; otherwise true as soon as one row is
            // checked, so three rows with none checked give false.
            if (_customerConditionsList == null || _customerConditionsList.Count == 0)
            {
                return ret;
            }
            if (_customerConditionsList.Where(x => x.IsChecked).Count() > 0)
            {
                ret = true;
            }
            return ret;
        }
        #endregion

        #region 顧客条件台帳Ⅱ画面呼出し
        /// <summary>
        /// 顧客条件台帳Ⅱ画面呼出し
        /// </summary>
        protected ListenerCommand<ReturnType> _customerConditionOpenCommand;

        public ListenerCommand<ReturnType> CustomerConditionOpenCommand
        {
            get
            {
                if (_customerConditionOpenCommand == null)
                {
                    // Opening the edit window uses IsCanControlCheck as its CanExecute, so it
                    // shares the delete button's control rule but not its check-state rule.
                    _customerConditionOpenCommand = new ListenerCommand<ReturnType>(CustomerConditionOpen, IsCanControlCheck);
                }
                return _customerConditionOpenCommand;
            }
        }
        #endregion 顧客条件台帳Ⅱ画面呼出し

        #region 検索(顧客条件検索)

        /// <summary>
        /// 検索(顧客条件検索取得)
        /// </summary>
        private void SearchCustomerCondition()
        {
            CustomerConditionsService services = new CustomerConditionsService();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // Set before the request starts; the continuation clears it on each path, the
            // over-limit question handing that off to the second request or clearing it when the
            // user declines.
            IsBusy = true;
            // Searches with the current condition object, so edits made to CustomerCondition
            // before this point are what the service sees.
            Task task = Task.Run(async () =>
            {
                //顧客検索条件取得
                result = await services.GetCustomerConditionAllAsync(_customerCondition);
            });
            // The continuation classifies the outcome in order: a faulted task, then status 500 or
            // above, then 400 or above, then success; for example 503 gives the generic search
            // error plus the server message, while 404 gives an error carrying the code 404.
            Task.WhenAll(task).ContinueWith((Task resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    //API実行エラーの場合
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        }));
                        IsBusy = false;
                        return;
                    }
                    if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // For 4xx responses the server's message is shown when present, otherwise
                        // E0070 is added so the list always has a second line.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        //APIのレスポンスボディを変換対応
                        List<t_customer_condition_bases> customercondition = JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(result.ResponseBody);

                        //顧客条件一覧削除ボタンのチェック
                        _deleteCommand.RaiseCanExecuteChanged();
                        // Collapses rows sharing an id into the first one returned; for example
                        // ids 5, 5, 7 become 5, 7.
                        if (customercondition.Count() > 0)
                        {
                            customercondition = customercondition.GroupBy(x => x.id).Where(x => x.Count() > 0).Select(x => x.FirstOrDefault()).ToList();
                        }

                        //件数超えたら、メッセージ確認画面
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // Dispatcher.Invoke is synchronous, so ret holds the user's answer by
                            // the time the next line reads it.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            }));
                            //いいえの場合
                            if (ret == DialogResult.No)
                            {
                                // Declining keeps only the first batch already fetched, and Totalw
                                // is set to the limit rather than to the actual row count.
                                IsBusy = false;
                                CustomerConditionsList = customercondition;
                                foreach (var model in _customerConditionsList)
                                {
                                    if (model.m_own_company_staff_id > 0)
                                    {
                                        model.m_own_company_staff_name = _staffsList.Where(x => x.id == model.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                                    }
                                    // CheckBoxの値が変更されたらdeleteボタンの制御
                                    new PropertyChangedEventListener(model)
                                    {
                                        { () => model.IsChecked, (s, e) => _deleteCommand.RaiseCanExecuteChanged() }
                                    };
                                }
                                // Each row with a positive staff id gets its name from _staffsList
                                // above, and each row gets a listener so toggling its check box
                                // re-evaluates the delete button.
                                Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }
                            //続行の場合→件数取得
                            Task task2 = Task.Run(async () =>
                            {
                                //顧客検索条件全件取得
                                result2 = await services.GetCustomerConditionAllAsync(_customerCondition, 0);
                            });
                            // A second request fetches the full result set; its continuation
                            // repeats the status classification, and its own IsBusy reset is why
                            // the outer path returns without reaching the reset further down.
                            Task.WhenAll(task2).ContinueWith((Task resultTask2) =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    //API実行エラーの場合
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(new Action(() =>
                                        {
                                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                        }));
                                    }
                                    else if (result2.StatusCode >= 500)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        CurrentDispatcher.Invoke(new Action(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }));
                                    }
                                    else if (result2.StatusCode >= 400)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                        {
                                            errMsgList.Add(result2.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                        }
                                        CurrentDispatcher.Invoke(new Action(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }));
                                    }
                                    else
                                    {
                                        //APIのレスポンスボディを変換対応
                                        List<t_customer_condition_bases> customercondition2 = JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(result2.ResponseBody);
                                        //顧客条件一覧削除ボタンのチェック
                                        _deleteCommand.RaiseCanExecuteChanged();
                                        // Same id de-duplication as the first pass, applied to the
                                        // full result set.
                                        if (customercondition2.Count() > 0)
                                        {
                                            customercondition2 = customercondition2.GroupBy(x => x.id).Where(x => x.Count() > 0).Select(x => x.FirstOrDefault()).ToList();
                                        }

                                        //顧客条件一覧件数挿入
                                        CustomerConditionsList = customercondition2;

                                        foreach (var model in _customerConditionsList)
                                        {
                                            if (model.m_own_company_staff_id > 0)
                                            {
                                                model.m_own_company_staff_name = _staffsList.Where(x => x.id == model.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                                            }
                                            // CheckBoxの値が変更されたらdeleteボタンの制御
                                            new PropertyChangedEventListener(model)
                                            {
                                                { () => model.IsChecked, (s, e) => _deleteCommand.RaiseCanExecuteChanged() }
                                            };
                                        }
                                        // Here Totalw is the de-duplicated row count, which can be
                                        // lower than the TotalCount the server reported.
                                        Totalw = CustomerConditionsList.Count();
                                    }
                                    IsBusy = false;
                                }
                            });
                            return;
                        }

                        //顧客条件一覧件数挿入
                        CustomerConditionsList = customercondition;
                        // The within-limit path: the rows replace the list, staff names are filled
                        // from the master list, and per-row listeners keep the delete button's
                        // state in step with the check boxes.
                        foreach (var model in _customerConditionsList)
                        {
                            if (model.m_own_company_staff_id > 0)
                            {
                                model.m_own_company_staff_name = _staffsList.Where(x => x.id == model.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                            }
                            // CheckBoxの値が変更されたらdeleteボタンの制御
                            new PropertyChangedEventListener(model)
                            {
                                { () => model.IsChecked, (s, e) => _deleteCommand.RaiseCanExecuteChanged() }
                            };
                        }
                        Totalw = CustomerConditionsList.Count();
                        // An empty result still replaces the grid contents and sets Totalw to 0
                        // before the no-data message appears.
                        if (CustomerConditionsList.Count() == 0)
                        {
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                //エラー時のポップアップメッセージ表示
                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                            }));
                        }
                    }
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// 実行(顧客条件検索キーを削除する)
        /// </summary>
        /// <param name="delIdList"></param>
        private void DeleteCustomerCondition(List<int?> delIdList)
        {
            CustomerConditionsService service = new CustomerConditionsService();
            ApiResultModel result = new ApiResultModel();

            // IsBusy is set inside the task, so the flag goes up only once the task starts rather
            // than when the method is called.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                //顧客検索条件削除
                result = await service.DeleteCustomerConditionListAsync(delIdList);
            });
            // Error handling mirrors the search: a faulted task shows E0070 and a 4xx shows the
            // server message or E0070, both leaving the grid unchanged.
            Task.WhenAll(task).ContinueWith((Task taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    //API実行エラーの場合
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        }));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        //削除成功
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowInfoMessages(MessageInformation.I0001, null);
                        }));
                        // A successful delete re-runs the search with the current condition so the
                        // removed rows disappear from the grid.
                        SearchCustomerCondition();
                    }
                    // This reset runs after SearchCustomerCondition has set IsBusy true for its
                    // own request.
                    IsBusy = false;
                }
            });
        }
        #endregion
        #region 画面遷移
        /// <summary>
        /// 引数を渡して新規でタブを開く
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(ReturnType returnType)
        {
            //新規で開くWindow名が未設定なら例外
            if (String.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }
            //既設タブにあったらそのタブを消す(Desktopはタブなしの単体Windowなので不要)
            for (int i = Tabs.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt does not shift any tab still to be checked;
                // the first tab named after the edit window is selected and removed so only one
                // instance of it stays open.
                ViewModelBase context = (ViewModelBase)((System.Windows.Controls.UserControl)((System.Windows.Controls.ContentControl)Tabs[i]).Content).DataContext;
                if (((System.Windows.FrameworkElement)Tabs[i]).Name == nextWindowName)
                {
                    ((System.Windows.Controls.TabItem)Tabs[i]).IsSelected = true;
                    Tabs.RemoveAt(i);
                    break;
                }
            }
            //openするWindowのassemblyを取得
            Type viewModelAssembly = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            // Both types are resolved by naming convention from openParam.windowName, so the view
            // model must be named the window name plus "ViewModel" and the view the window name
            // plus "Window".
            Type viewAssembly = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            //VMのコンストラクタ引数に渡すパラメータの設定
            object[] args = new object[]
            {
                returnType == ReturnType.AddNew ? 0: 1, //新規ならば0なので1個いれる
                returnType == ReturnType.AddNew ? null: _selectedCodition.id, //指定して開くモードならそのID、新規モードならnull
                myWindowName　//親Windowの名前
            };

            //V, VMインスタンスの作成とタブでOpen
            V_1Window viewInstance = (V_1Window)Activator.CreateInstance(viewAssembly);
            // The view model is built with the mode flag, the id and this window's name as
            // constructor arguments, so its type needs a constructor that accepts those three
            // values; the view is cast to V_1Window, so the resolved view must be that type.
            var viewModelInstance = Activator.CreateInstance(viewModelAssembly, BindingFlags.CreateInstance, null, args, null);
            viewInstance.DataContext = viewModelInstance;

            //このクラスの渡すためのパラメータを引数に渡す
            OpenTabWithParam(openParam.windowName, viewInstance, false, null);
        }
        #endregion

        #region SUB-WINDOW起動
        /// <summary>
        /// 顧客条件台帳Ⅱ画面呼出し
        /// </summary>
        public void CustomerConditionOpen(ReturnType returnType)
        {
            // AddNew passes a null id so the child opens empty; any other mode passes the selected
            // row's id, and the using block disposes the child view model once its result has been
            // read.
            using (V_2_2ViewModel SubWindow = new V_2_2ViewModel(returnType == ReturnType.AddNew ? null : _selectedCodition.id))
            {
                //SubWindow起動
                Messenger.Raise(new TransitionMessage(SubWindow, "CustomerConditionOpenCommand"));
                // ReturnModel is read right after Raise, so the result is meaningful only when the
                // transition returns after the child window closes; only Add or Delete trigger a
                // fresh search.
                if (SubWindow.ReturnModel.ReturnCode == (int)ReturnType.Add
                    || SubWindow.ReturnModel.ReturnCode == (int)ReturnType.Delete)
                {
                    SearchCustomerCondition();
                }
            }
        }
        #endregion
        #region チェック
        /// <summary>
        /// チェックオン
        /// </summary>
        public override void CheckOn()
        {
            // Select with ToList is used to force the assignment onto every row; nothing happens
            // when the list is null or empty.
            if (_customerConditionsList != null && _customerConditionsList.Count > 0)
            {
                _customerConditionsList.Select(x => x.IsChecked = true).ToList();
                CustomerConditionsList = _customerConditionsList;
            }
        }
        /// <summary>
        /// チェックオフ
        /// </summary>
        public override void CheckOff()
        {
            if (_customerConditionsList != null && _customerConditionsList.Count > 0)
            {
                // Every row is unchecked in place, without reassigning the list property.
                _customerConditionsList.Select(x => x.IsChecked = false).ToList();
            }
        }
        #endregion

        #region クリアボタン
        /// <summary>
        /// エフェクト用のクリア確認コマンド(表示用)
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The confirmation is shown only when some condition field is filled or a result count
            // is displayed; with an empty form and Totalw of 0 the base confirmation is skipped.
            if (this.CustomerCondition != null
                && (!string.IsNullOrEmpty(this.CustomerCondition.search_name)
                    || !string.IsNullOrEmpty(this.CustomerCondition.description)
                    || !string.IsNullOrEmpty(this.CustomerCondition.m_own_company_staff_cd)
                    || !string.IsNullOrEmpty(this.CustomerCondition.m_own_company_staff_name)
                    || this.Totalw != 0))
            {
                base.ClearClickAsync(model);
            }
            // On Yes the condition is replaced with a new instance, the count reset and the list
            // emptied, and the delete button is re-evaluated against the now empty list.
            if (model.DialogResult == DialogResult.Yes)
            {
                //条件クリア
                this.CustomerCondition = new t_customer_condition_basesCondition();
                this.Totalw = 0;
                CustomerConditionsList = new List<t_customer_condition_bases>();
                //削除ボタンも禁止にする
                _deleteCommand.RaiseCanExecuteChanged();
            }

        }
        #endregion
    }
}
