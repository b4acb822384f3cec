/*
 * This view model runs a list screen of project invoice headers for deposits. It holds the search
 * condition, runs the search through DepositsServices on a background task, and puts the
 * deduplicated and filtered rows in DataList for the grid to bind. Initialize takes the staff id
 * from the login info in PeldeRelWindow.CurrentProperties and fills in that staff's code and name
 * through OwnCompanyStaffServices. On load, it reads results that the E_4_2 and Y_1_2_2 screens
 * left in CurrentProperties, which can re-run the search or set the staff condition. The selected
 * row goes to OpenNewParamTab, which builds an E_4_2 view model and window by reflection and opens
 * them as a tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;

using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Helpers;
using static PeldeRel.Enums.SystemSettingEnum;

using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 入金先案件一覧のビューモデルクラス
    /// </summary>
    public class E_4_1ViewModel : PeldeRel.Infrastructures.ViewModelBase
    {
        /// <summary>
        ///クラス名
        /// </summary>
        private const string _myWindowName = "E_4_1";

        /// <summary>
        /// The header picked in the grid, set through CurrentRow; OpenNewParamTab refuses to open
        /// the detail screen while this is null.
        /// </summary>
        private t_project_slip_invoice_headers _selected;

        /// <summary>
        ///1入金先案件一覧の検索条件情報。
        /// </summary>
        private t_project_slip_invoice_headersCondition _condition = new t_project_slip_invoice_headersCondition();

        /// <summary>
        /// t_project_slip_invoice_headersのrecords。
        /// </summary>
        private List<t_project_slip_invoice_headers> _list = new List<t_project_slip_invoice_headers>();

        /// <summary>
        /// 1入金先案件一覧の表示データリストクラス
        /// </summary>
        public List<t_project_slip_invoice_headers> DataList
        {
            get
            {
                return _list;
            }
            set
            {
                // The check compares references, so only assigning a different list instance
                // raises a change notification; SetProjectSlipInvoiceHeadersList and the reset
                // always assign new lists.
                if (_list == value)
                {
                    return;
                }
                _list = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Backing field for CurrentRow, holding the last non-null grid row object.
        /// </summary>
        public object _currentRow = null;

        /// <summary>
        /// 1入金先案件一覧のグリッド内選択行情報。
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // Null assignments are ignored, so the previous row and Selected stay in place
                // when the grid clears its current row.
                if (value != null)
                {
                    _currentRow = value;
                    // The value must be an Infragistics DataRecord; its DataItemIndex indexes
                    // DataList directly, so grid order must match DataList order, e.g.
                    // DataItemIndex 3 selects DataList[3].
                    int index = (int)(_currentRow as Infragistics.Windows.DataPresenter.DataRecord).DataItemIndex;
                    Selected = DataList[index];
                    // Selecting a row can change whether the open-tab command may run, so its
                    // availability is re-evaluated here.
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged();
                }
            }
        }
        #region コマンド

        /// <summary>
        /// window表示時のコマンド。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is built on first access and cached in _loadedCommand, so the lambda
                // is created once.
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() => {
                        if (IsBusy) return;

                        // Keys in CurrentProperties combine this screen's name with the other
                        // screen's name, here "E_4_1|E_4_2".
                        string keySearchPage = _myWindowName + "|" + "E_4_2";

                        CommonPageDataCollection pageDatas = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[keySearchPage];
                        if (pageDatas != null)
                        {
                            // Return codes 1 and 3 re-run the search; 9 leaves the handler at
                            // once, so the staff-picker result below is not applied; any other
                            // code falls through.
                            switch (pageDatas.ReturnCode)
                            {
                                case 1:
                                case 3:
                                    SearchList();
                                    break;
                                case 9:
                                    return;
                                default:
                                    break;
                            }
                        }

                        // The same lookup is repeated for the staff picker's result under
                        // "E_4_1|Y_1_2_2".
                        keySearchPage = _myWindowName + "|" + "Y_1_2_2";
                        pageDatas = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[keySearchPage];
                        if (pageDatas != null)
                        {
                            switch (pageDatas.ReturnCode)
                            {
                                case 1:
                                    // The picked staff's id, code and name are copied into the
                                    // existing Condition, so the change is announced for Condition
                                    // explicitly. The entry is then removed so a later load does
                                    // not apply it again; the E_4_2 entry above is left in place.
                                    if (pageDatas.DataClass != null)
                                    {
                                        m_own_company_staffs staff = (m_own_company_staffs)pageDatas.DataClass;
                                        Condition.m_own_company_staff_id = staff.id;
                                        Condition.m_own_company_staff_cd = staff.staff_cd;
                                        Condition.m_own_company_staff_name = staff.staff_name;
                                        RaisePropertyChanged(nameof(Condition));
                                        PeldeRelWindow.CurrentProperties.Remove(keySearchPage);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    });
                return _loadedCommand;
            }
        }

        /// <summary>
        /// Event model built from two fixed strings; it is the kind of argument that
        /// ClearClickAsync receives.
        /// </summary>
        public PeldeRel.Models.EventDeliveryModel clearParam
        {
            get;
        } = new PeldeRel.Models.EventDeliveryModel(new string[2] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 検索リセット時のコマンド。
        /// </summary>
        protected override void ClearClickAsync(PeldeRel.Models.EventDeliveryModel model)
        {
            // The base handler is called only when at least one of these is set: project base id,
            // a nonzero supplier id, either sales date, or staff id. When none is set, the reset
            // below depends on whatever DialogResult the model already holds.
            if (_condition != null)
            {
                if (_condition.t_project_base_id != null
                 || _condition.m_supplier_id != 0
                 || _condition.sales_date_from != null
                 || _condition.sales_date_to != null
                 || _condition.m_own_company_staff_id != null
                )
                {
                    base.ClearClickAsync(model);
                }
            }
            // On Yes, the condition is replaced with a fresh one with deposit_type 0, as
            // Initialize does. The deposited-projects flag, the count and the list are cleared.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition = new t_project_slip_invoice_headersCondition();
                Condition.deposit_type = 0;
                DepositedProjectFlag = false;

                RaisePropertyChanged("ClearClickAsync");
                _searchCommand.RaiseCanExecuteChanged();
                Totalw = 0;
                DataList = new List<t_project_slip_invoice_headers>();
                // With an empty list IsSearchCheck(2) returns false, so the open-tab command
                // becomes unavailable.
                _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 検索ボタン押下時に発火するコマンド。
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(() => {
                        // The operation log is written before the busy check, so a click while
                        // busy is still logged.
                        AddOperationLog(_myWindowName, "Search", this.FormTitle + "検索");
                        if (IsBusy == false)
                        {
                            // Fields listed in LostFocusSearchingList block the search; their
                            // entries are joined with commas into one E0054 message, e.g.
                            // ["A","B"] becomes "A,B".
                            if (this.LostFocusSearchingList.Count() != 0)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0054, string.Join(",", this.LostFocusSearchingList.ToArray()), ""));
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            SearchList();
                        }
                    });
                return _searchCommand;
            }
        }

        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => { CloseClick(); });
                return _closeCommand;
            }
        }
        #endregion

        /// <summary>
        /// 新規ウィンドウ表示用のパラメータ付きOpenTabWinthParamCommand制御
        /// </summary>
        protected override Boolean IsCanExecuteOpenTabCheck()
        {
            // With procFlag 2, IsSearchCheck returns true for any non-empty DataList regardless of
            // check boxes, so opening a tab is allowed exactly when the list has rows.
            return IsSearchCheck(2);
        }

        /// <summary>
        /// パラメータを生成
        /// </summary>
        public override void OpenNewParamTab(PeldeRel.Enums.SystemSettingEnum.ReturnType returnType)
        {
            // Without a selected row, an E0003 error is shown and nothing opens.
            if (_selected == null)
            {
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0003, new string[] { "一覧からデータ" }, MessageBoxDefaultButton.Button1);
                return;
            }
            openParam = new OpenWindowParameter()
            {
                id = null,
                windowName = "E_4_2",
            };
            // Type names are composed from windowName, giving "PeldeRel.ViewModels.E_4_2ViewModel"
            // and "PeldeRel.Views.E_4_2Window"; renaming or moving those classes breaks this
            // lookup.
            var viewmodel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            var viewtype = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            // These arguments are matched by position and type against an E_4_2ViewModel
            // constructor, so their order must match it. The last argument is this screen's name,
            // the same prefix LoadedCommand uses for the key it reads E_4_2's result from.
            var param = new object[] {
                    1,
                    _selected.t_project_base_id,
                    _selected.t_deposit_id,
                    _selected.supplier_code, 0,
                    _myWindowName,
                };
            PeldeRel.Views.E_4_2Window _v = (PeldeRel.Views.E_4_2Window)Activator.CreateInstance(viewtype);
            // This Activator overload picks the constructor whose parameters fit the param array;
            // no matching constructor means an exception here.
            object _m = Activator.CreateInstance(viewmodel,
                                            System.Reflection.BindingFlags.CreateInstance,
                                            null,
                                            param,
                                            null);
            _v.DataContext = _m;

            // The window, with its view model as DataContext, is opened as a tab under the name
            // E_4_2.
            OpenTabWithParam(openParam.windowName, _v);
        }

        /// <summary>
        /// Command caches filled lazily by their property getters; code that uses a field directly
        /// relies on its getter having run first.
        /// </summary>
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _closeCommand;

        private ViewModelCommand _loadedCommand;

        public t_project_slip_invoice_headers Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                // Change notification is raised only when a different object is assigned.
                if (this._selected != value)
                {
                    this._selected = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 1入金先案件一覧の検索条件情報。
        /// </summary>
        public t_project_slip_invoice_headersCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                if (_condition == value)
                {
                    return;
                }
                _condition = value;
                RaisePropertyChanged();
            }
        }

        public E_4_1ViewModel()
        {
            // The dispatcher of the creating thread is kept, so background continuations in
            // SearchList can show messages on it.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }
        public E_4_1ViewModel(t_project_slip_invoice_headersCondition inCondition)
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // The caller's condition object is kept by reference; Initialize then overwrites its
            // staff id and deposit_type.
            this._condition = inCondition;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // IsBusy stays true while the staff lookup below blocks.
            IsBusy = true;
            // LoginInfo must already be stored in CurrentProperties; the staff id comes from the
            // user's first connection, or null if there are none.
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            _condition.m_own_company_staff_id = loginInfo.m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id;
            GetMOwnCompanyStaffDetail();
            // deposit_type is set after the lookup, so every new screen starts with deposit_type
            // 0.
            _condition.deposit_type = 0;
            IsBusy = false;
        }

        /// <summary>
        /// 検索を行います。
        /// </summary>
        private void SearchList()
        {
            DepositsServices service = new DepositsServices();

            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // The request runs on a thread-pool thread and reads _condition when it starts, so
            // later edits to the condition do not affect a search in progress.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                result = await service.GetDepositProjectsAllAsync(_condition);
            });

            // With default options the continuation runs whatever the outcome; IsCompleted is then
            // true, so faults are told apart only through IsFaulted.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // A thrown exception in the request task shows the generic E0070 error on
                        // the UI thread.
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Status codes are checked from 500 down, so e.g. 503 lands here with the
                        // server's message, while 404 goes to the branch below.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // For 4xx responses the server message is used if present, otherwise E0070
                        // is shown as a fallback.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                    }
                    else
                    {
                        // When the server's total exceeds the limit, question Q0018 with the limit
                        // is asked synchronously on the UI thread; the answer comes back through
                        // the captured ret. E.g. limit 1000 and TotalCount 1500 triggers the
                        // question.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() => ret = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString(), MessageBoxDefaultButton.Button1));
                            if (ret == DialogResult.No)
                            {
                                // On No, the rows of the first response are shown and Totalw is
                                // set to the limit, overriding the count that
                                // SetProjectSlipInvoiceHeadersList stored; with limit 1000, Totalw
                                // becomes 1000.
                                IsBusy = false;
                                SetProjectSlipInvoiceHeadersList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }
                            // This second query runs in its own continuation, so it does not delay
                            // the outer continuation. The outer block returns without clearing
                            // IsBusy, and this block sets IsBusy = false when it completes.
                            Task task2 = Task.Run(async () =>
                            {
                                IsBusy = true;
                                // The same service is called again with the same condition and an
                                // extra argument of 0.
                                result2 = await service.GetDepositProjectsAllAsync(_condition, 0);
                            });

                            Task.WhenAll(task2).ContinueWith(resultTask2 =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                                    }
                                    else if (result2.StatusCode >= 500)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                                    }
                                    else if (result2.StatusCode >= 400)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                                        if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                        {
                                            errMsgList.Add(result2.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                                    }
                                    else
                                    {
                                        // On success the second response replaces the list; unlike
                                        // the first pass, no zero-count message is shown here.
                                        SetProjectSlipInvoiceHeadersList(result2);
                                    }
                                    IsBusy = false;
                                }
                            });
                            return;
                        }
                        else
                        {
                            // The zero-result check uses the server's TotalCount, not the row
                            // count left after deduplication and filtering.
                            SetProjectSlipInvoiceHeadersList(result);
                            if (result.TotalCount == 0) CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0008));
                        }
                    }
                    // This line runs after every outcome except the No answer, which has already
                    // cleared IsBusy and returned, and the second query, which clears it itself.
                    IsBusy = false;
                }
            });
        }

        private void SetProjectSlipInvoiceHeadersList(ApiResultModel param)
        {
            // Each assignment through DataList raises a change notification, so one call can
            // notify the view several times.
            DataList = JsonConvert.DeserializeObject<List<t_project_slip_invoice_headers>>(param.ResponseBody);
            // 重複要素群のうち先頭のみ残す
            DataList = DataList.GroupBy(x => x.id).Where(x => x.Count() > 0).Select(x => x.FirstOrDefault()).ToList();
            //一覧の対象選択チェックボックスのチェック状態により印刷ボタンが活性・非活性を制御するため。
            _OpenTabWinthParamCommand.RaiseCanExecuteChanged();

            // A listener on every row's IsChecked re-evaluates the open-tab command whenever a
            // check box changes.
            if (DataList != null && DataList.Count() > 0)
            {
                foreach (t_project_slip_invoice_headers model in DataList)
                {
                    new PropertyChangedEventListener(model).RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });
                }
            }

            // Unless deposited projects are requested, a row is kept only when its tax-included
            // total exceeds its allocations or it has no allocations. E.g. total 10000 with 10000
            // allocated is dropped, while 4000 or 0 allocated is kept.
            if (!DepositedProjectFlag)
            {
                DataList = DataList.Where(x => x.total_amount_tax_included > x.total_allocations_amount
                                            || x.total_allocations_amount == 0
                                          ).ToList();
            }

            // The count shown is the number of rows left after deduplication and filtering.
            Totalw = DataList.Count();
        }

        /// <summary>
        /// Returns false for a null or empty list. procFlag 1 needs at least one checked row,
        /// procFlag 2 accepts any non-empty list, and any other value, including the default 0,
        /// returns false.
        /// </summary>
        private bool IsSearchCheck(int procFlag = 0)
        {
            bool isCheck = false;
            if (this.DataList == null || this.DataList.Count == 0)
            {
                return isCheck;
            }
            var checkLst = this.DataList.Where(x => x.IsChecked);
            var checkCount = checkLst.Count();
            switch (procFlag)
            {
                case 1://印刷制御
                    if (checkCount > 0)
                    {
                        return isCheck = true;
                    }
                    break;
                case 2://照会・変更制御
                    isCheck = true;
                    break;
            }
            return isCheck;
        }

        /// <summary>
        /// 入金を含む案件一覧を取得する 
        /// </summary>
        private bool _depositedProjectFlag = false;

        /// <summary>
        /// 入金を含む案件一覧を取得する 
        /// </summary>
        public bool DepositedProjectFlag
        {
            get
            {
                return _depositedProjectFlag;
            }
            set
            {
                if (_depositedProjectFlag != value)
                {
                    _depositedProjectFlag = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 承認者で絞り込み取得処理
        /// </summary>
        public void GetMOwnCompanyStaffDetail()
        {
            //検索条件が無ければ処理終了
            if ((_condition.m_own_company_staff_id ?? 0) == 0)
            {
                // A null or 0 staff id both mean no staff, and the staff fields are left as they
                // are.
                IsBusy = false;
                return;
            }

            // The lookup blocks the calling thread, which is the constructor's thread when called
            // from Initialize, for up to 20000 ms.
            var service = new OwnCompanyStaffServices();
            ApiResultModel result = new ApiResultModel();
            try
            {
                Task task = Task.Run(async () => { result = await service.GetOwnCompanyStaffsByIdAsync(_condition.m_own_company_staff_id ?? 0); });
                // WaitAll throws if the task faulted, which the catch below handles. If the
                // timeout passes first, the code goes on with whatever result holds at that
                // moment.
                Task.WaitAll(new Task[] { task }, 20000);

                if (result.StatusCode >= 500)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                    errMsgList.Add(result.ErrorMessage);
                    CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                }
                else if (result.StatusCode >= 400)
                {
                    List<string> errMsgList = new List<string>();
                    // The 4xx message carries the status code text, where the other error paths
                    // pass "検索".
                    errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, result.StatusCode.ToString()));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        errMsgList.Add(result.ErrorMessage);
                    }
                    else
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                    }
                    CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                }
                else
                {
                    // An empty response clears the staff id, code and name; otherwise they are
                    // taken from the returned staff.
                    var data = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                    if (data == null)
                    {
                        _condition.m_own_company_staff_id = null;
                        _condition.m_own_company_staff_cd = null;
                        _condition.m_own_company_staff_name = null;
                    }
                    else
                    {
                        _condition.m_own_company_staff_id = data.id;
                        _condition.m_own_company_staff_cd = data.staff_cd;
                        _condition.m_own_company_staff_name = data.staff_name;
                    }
                    // IsChanged is reset so this programmatic fill does not count as a user edit
                    // of the condition.
                    _condition.IsChanged = false;
                }
            }
            catch
            {
                // Errors here are shown directly on the calling thread, not through the
                // dispatcher.
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0070);
            }
            // Every path through the try or the catch reaches this line, so the busy state is
            // cleared after the lookup.
            IsBusy = false;
        }
    }
}
