/*
 * Backs the search screen for own-company staff records: it collects search conditions, runs the
 * staff search through OwnCompanyStaffServices on background tasks, and shows the deserialized
 * rows in a checkable grid. Search, delete and the post-delete re-search all set IsBusy while a
 * request is running, and each finishes in a ContinueWith continuation that shows errors or
 * results on the Dispatcher captured in the constructor. Checking rows in the grid drives whether
 * the edit, delete and tab-open commands can run: each loaded row gets change handlers that
 * re-evaluate those commands. Results from child windows come back through
 * PeldeRelWindow.CurrentProperties under "caller|callee" keys, and LoadedCommand reads them each
 * time the window loads. The edit and add-new paths build the detail window and its ViewModel by
 * reflection and open them as a tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;
using Livet.Commands;
using System.Windows.Threading;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Enums;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Infragistics.Windows.DataPresenter;
using Livet.EventListeners;
using Newtonsoft.Json;
using System.Threading.Tasks;
using PeldeRel.Helpers;
using PeldeRel.Properties;
using System.Reflection;
using PeldeRel.Models.Common;
namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 【マスタ管理-自社担当者-検索】WindowのViewModelクラスです。
    /// </summary>
    class Y_1_2_1ViewModel : ViewModelBase
    {
        #region Member

        private m_own_company_staffsCondition _departmentsCondition;
        private List<m_own_company_staffs> _deptList;
        private m_own_company_staffs _selectedDepartments;
        public object _currentRow = null;
        /// <summary>
        /// Reading this wrapper creates an empty CommonPageDataCollection in ReturnModel if none is
        /// there yet. Writing it assigns ReturnModel directly.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }
        
        #endregion

        #region Property
        public override string WindowName
        {
            get
            {
                return myWindowName;
            }
        }
        /// <summary>
        /// 個別で実装すること
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType => OtherMasterEnums.SearchType.OwnCompany;

        #endregion

        #region Field
        /// <summary>
        /// The value returned by WindowName and used as the prefix of every return key and every
        /// operation log entry. For example, the return key from the detail window is
        /// "Y_1_2_1|Y_1_2_2".
        /// </summary>
        private const string myWindowName = "Y_1_2_1";                    // 表示用「【マスタ管理-自社担当者】Window」名
        /// <summary>
        /// The detail window that opens for add and edit. Reflection turns this name into the
        /// Y_1_2_2ViewModel and Y_1_2_2Window type names.
        /// </summary>
        private const string nextWindowName = "Y_1_2_2";                  // 表示用「【マスタ管理-自社担当者】Window」名
        /// <summary>
        /// The tab name used when an edit opens with an existing id. With a null id, nextWindowName
        /// is used instead.
        /// </summary>
        private const string referenceWindowName = "Y_1_2_2_";            // 表示用「【マスタ管理-自社担当者】Window」名
        private const string _reportWindow = "OUT_W_1";  //帳票Window
        private const string _reportList1Name = "自社担当者一覧";
        private const string _report1Name = "";

        #endregion

        #region ClearParam
        /// <summary>
        /// These two strings are passed to EventDeliveryModel and the model is handed to
        /// ClearClickAsync. The first describes what is cleared and the second names the action.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] {
          "表示している検索条件と検索結果"
        , "クリア"
        });
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_1_2_1ViewModel()
        {
            //INIT
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize runs on the constructing thread, so the Dispatcher captured just above is
            // the one that later continuations use to show message boxes.
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // The read-only check runs on a thread-pool thread and is not awaited, so setup below
            // continues without waiting for it.
            Task.Run(() =>
            {
                //読み取り専用でWindowを開いた場合、メッセージを表示
                AfterOpenReadOnlyCheck("削除");
            });

            // 新規作成ボタン権限制御
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            
            // These lines reset the conditions and the list to empty objects rather than null. The
            // search service and ClearClickAsync read _departmentsCondition fields directly.
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();
            _departmentsCondition = new m_own_company_staffsCondition();
            _deptList = new List<m_own_company_staffs>();

            // The default open parameter has no id and targets the detail window. OpenNewParamTab
            // replaces it on every open.
            openParam = new OpenWindowParameter()
            {
                id = null,
                windowName = nextWindowName
            };


            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = (Int32)CommonEnums.ReturnPages.ReturnMaster,
                ProcessingFlag = (Int32)CommonEnums.ReturnSearchPages.IsSearch,
            };


            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                // 組織図の表示・非表示
                Byte departmentFlag = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.department_flag;
                // Only a department_flag of exactly 1 shows the department tree. A flag of 0, 2 or
                // any other value hides it.
                IsDepartmentFlag = (departmentFlag == 1 ? true : false);
            }

            IsBusy = true;

            // task1 finishes as soon as SearchOwnCompanyStaffsList has started its own request
            // task, not when the data arrives. That method also sets IsBusy itself.
            System.Threading.Tasks.Task task1 = System.Threading.Tasks.Task.Run(() =>
            {
                AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");
                //一次検索
                SearchOwnCompanyStaffsList();
            });

            // If the service call inside the search throws, the exception is caught by the search
            // method's own continuation, so this continuation only resets IsBusy.
            System.Threading.Tasks.Task.WhenAll(task1).ContinueWith(taskResult =>
            {
                IsBusy = false;
            });
        }

        #region Command

        #region LoadedCommand
        private ViewModelCommand
            _LoadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new ViewModelCommand(() =>
                    {
                        // While a search or delete is running the load handler does nothing, and
                        // any pending return keys stay in CurrentProperties until a later load.
                        if (IsBusy) return; //処理中なら戻る。

                        // The detail window stores its outcome under "Y_1_2_1|Y_1_2_2".
                        String returnKey = $"{myWindowName}|{nextWindowName}";
                        if (PeldeRelWindow.CurrentProperties[returnKey] != null)
                        {
                            CommonPageDataCollection models = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                            if (models != null)
                            {
                                if (models.ReturnCode != null)
                                {
                                    var returnSearchFlag = models.ReturnCode;
                                    var returnSearchProcFlag = models.ProcessingFlag;
                                    // A register or delete in the detail window changes the data,
                                    // so the list is re-searched. Any other return code drops
                                    // through to the key removal without a search.
                                    switch (returnSearchFlag)
                                    {
                                        case (Int32)CommonEnums.ReturnType.Register:    //登録で戻る
                                        case (Int32)CommonEnums.ReturnType.Delete:      //削除で戻る
                                            //再検索
                                            SearchOwnCompanyStaffsList();
                                            break;
                                        case (Int32)CommonEnums.ReturnType.Abolition:   //中止で戻る
                                            // An abolition return leaves the method before the key
                                            // is removed and before the department selection below
                                            // is read.
                                            return;
                                    }
                                }
                                PeldeRelWindow.CurrentProperties.Remove(returnKey);
                            }
                        }

                        #region "検索条件「組織図選択」"
                        // WindowName returns myWindowName, so this key is "Y_1_2_1|Y_1_3_2". It is
                        // written by the department-picker window.
                        returnKey = $"{WindowName}|{"Y_1_3_2"}";
                        if (PeldeRelWindow.CurrentProperties.Contains(returnKey))
                        {
                            var _models = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                            if (_models != null)
                            {
                                if (_models.ReturnCode != null)
                                {
                                    var retCode = _models.ReturnCode;
                                    switch (retCode)
                                    {
                                        // A return code of 1 copies the chosen department's id,
                                        // code and name into the bound condition. The key is
                                        // removed only when DataClass is set, so a result with
                                        // code 1 and no data stays in CurrentProperties.
                                        case 1://Ok
                                            if (_models.DataClass != null)
                                            {
                                                m_departments selectedData = (m_departments)_models.DataClass;
                                                OwnCompanyStaffCondition.m_department_id = selectedData.id;
                                                OwnCompanyStaffCondition.department_cd = selectedData.department_cd;
                                                OwnCompanyStaffCondition.department_name = selectedData.department_name;
                                                PeldeRelWindow.CurrentProperties.Remove(returnKey);
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        #endregion

                    });
                }
                return _LoadedCommand;
            }
        }

        #endregion

                #region 検索条件
        /// <summary>
        /// This is the condition object passed to both GetOwnCompanyStaffsListAsync calls. The
        /// setter compares references and raises a change only when a different object is assigned.
        /// </summary>
        public m_own_company_staffsCondition OwnCompanyStaffCondition
        {
            get { return _departmentsCondition; }
            set
            {
                if (_departmentsCondition != value)
                {
                    _departmentsCondition = value;
                    RaisePropertyChanged("OwnCompanyStaffCondition");
                }
            }
        }

        /// <summary>
        /// The base confirmation is only called when at least one text condition is non-empty or
        /// Totalw is non-zero. When everything is empty and the count is 0, no message appears.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            //画面に表示している検索条件、検索結果がすべて空・0であればメッセージスキップ

            if (_departmentsCondition != null){
                if(string.IsNullOrEmpty(_departmentsCondition.staff_cd) 
                    && string.IsNullOrEmpty(_departmentsCondition.staff_name) 
                    && string.IsNullOrEmpty(_departmentsCondition.department_cd) 
                    && string.IsNullOrEmpty(_departmentsCondition.department_name)
                    &&Totalw==0
                    ){
                    //何もしない
                }else{
                    base.ClearClickAsync(model);
                }
            }

            // This check runs whether or not the base call was made. This method never sets
            // model.DialogResult itself.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                _departmentsCondition.staff_cd = string.Empty;
                _departmentsCondition.staff_name = string.Empty;
                // A department id of 0 stands for "no department selected" here. It is cleared
                // together with the department code and name so all three stay consistent.
                _departmentsCondition.m_department_id = 0;               
                _departmentsCondition.department_cd = string.Empty;               
                _departmentsCondition.department_name = string.Empty;                

                //ｸﾘｱ処理

                //検索結果をクリアする
                Totalw = 0;
                // The list is replaced with an empty one rather than null. IsSearchCheck returns
                // false for both, so delete and open are disabled either way.
                mOwnCompanyStaffsList = new List<m_own_company_staffs>();
                
                //追加/削除系のCommandのボタンを無効にする
                _openBaseCommand.RaiseCanExecuteChanged();
                // These calls read the backing fields directly, so they need the command
                // properties to have been read at least once, which happens when the view binds
                // them.
                _DeleteCommand.RaiseCanExecuteChanged();
            }
        }
        
        #endregion
        
        #region SearchCommand
        /// <summary>
        /// The base class calls this override to run the screen's search without going through
        /// SearchCommand.
        /// </summary>
        protected override void SearchList()
        {
            SearchOwnCompanyStaffsList();
        }
        private ViewModelCommand	_SearchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the IsBusy check, so a click while busy
                        // is logged even though no search runs.
                        AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");

                        if (!IsBusy)
                        {
                            // LostFocusSearchingList holds field names whose lookups are still
                            // running. If it is non-empty, E0054 is shown with those names joined
                            // by commas and the search is blocked.
                            if (LostFocusSearchingList.Count() != 0)
                            {
                                List<string> messageList = new List<string>();
                                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                                ShowMessage.ShowMessages(messageList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            SearchOwnCompanyStaffsList();//検索処理
                        }
                    });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// 自社担当者データ取得の処理
        /// </summary>
        private void SearchOwnCompanyStaffsList()
        {
            // A new service instance is created for each search. The service is also captured by
            // the nested second request further down.
            OwnCompanyStaffServices wsv = new OwnCompanyStaffServices();

            IsBusy = true;
            // result and result2 are filled from inside Task.Run through the closure. The
            // continuations read them only after WhenAll has finished, so the assignment is
            // complete by then.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            //検索データ表示
            Task task = Task.Run(async () =>
            {
                result = await wsv.GetOwnCompanyStaffsListAsync(_departmentsCondition);
            });

            // This continuation runs on a thread-pool thread. Every message box is therefore
            // marshalled through CurrentDispatcher.Invoke, and each Invoke blocks until the dialog
            // closes.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                //検索ボタンの使用不可を解除
                OpenBaseCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();

                // A task that has finished in any state, including faulted or canceled, reports
                // IsCompleted as true, so this branch is taken for every finished request.
                if (resultTask.IsCompleted)
                {
                    // The task faults when the service call throws, for example on a transport
                    // failure. HTTP errors come back as a StatusCode instead.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); //システムエラーが発生しました。
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessage(result, "検索", MessageBoxDefaultButton.Button1, true);
                        });
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        #region  検索データがGetSearchCountLimit()より多い場合
                        DialogResult ret = DialogResult.None;
                        CurrentDispatcher.Invoke(() =>
                        {
                            // For example, with a limit of 500 and 800 matches, the user is asked
                            // whether to fetch everything. Yes fetches all matching rows; No keeps
                            // the first batch.
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                        });

                        // On No, the first response is shown and Totalw is set to the limit
                        // instead of the real total, so the count shown matches the rows loaded.
                        if (ret == DialogResult.No)
                        {
                            IsBusy = false;
                            SetOwnCompanyStaffsList(result);
                            Totalw = CommonUtility.GetSearchCountLimit(); //全件数
                            return;
                        }

                        Task task2 = Task.Run(async () =>
                        {
                            IsBusy = true;
                            // This repeats the search with an extra argument of 0, which is what
                            // the Yes answer fetches instead of the first batch.
                            result2 = await wsv.GetOwnCompanyStaffsListAsync(_departmentsCondition, 0);
                        });
                        Task.WhenAll(task2).ContinueWith(resultTask2 =>
                        {
                            if (resultTask2.IsCompleted)
                            {
                                if (resultTask2.IsFaulted)
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); //システムエラーが発生しました。
                                    });
                                }
                                else if (result2.StatusCode >= 400)
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowErrorMessage(result2, "検索", MessageBoxDefaultButton.Button1, true);
                                    });
                                }
                                else
                                {
                                    SetOwnCompanyStaffsList(result2);//データをセットする
                                }
                                // IsBusy is cleared here for the second search whatever its
                                // outcome. The outer IsBusy = false below is skipped on this
                                // path.
                                IsBusy = false;
                            }
                        });
                        // This return skips the IsBusy = false at the end of the outer
                        // continuation, because the nested continuation clears IsBusy once the
                        // second request has finished.
                        return;
                        #endregion       
                    }
                    else
                    {
                        // Rows are set even when the total is 0, which replaces any previous
                        // results with an empty list before the no-data message appears.
                        SetOwnCompanyStaffsList(result);//データをセットする

                        //リストが一件も0件の時エラーメッセージが出る
                        if (result.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                //「検索データがありません。」メッセージ
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null,
                                MessageBoxDefaultButton.Button1);
                            });
                        }
                    }
                    // This runs after every branch except the over-limit ones, which clear IsBusy
                    // themselves.
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Deserializes the response into the bound list, copies each row's department fields up to
        /// the row, wires the check-change handlers and updates the total count. When ResponseBody
        /// is null the list becomes null, which IsSearchCheck treats like an empty result.
        /// </summary>
        private void SetOwnCompanyStaffsList(ApiResultModel param)
        {
            mOwnCompanyStaffsList = param.ResponseBody == null ? null : JsonConvert.DeserializeObject<List<m_own_company_staffs>>(param.ResponseBody);
            _openBaseCommand.RaiseCanExecuteChanged();
            _DeleteCommand.RaiseCanExecuteChanged();

            #region チェックマーク用の処理
            if (mOwnCompanyStaffsList != null && mOwnCompanyStaffsList.Count() > 0)
            {
                foreach (var model in mOwnCompanyStaffsList)
                {
                    //登録部署コード取得
                    if (model.department != null)
                    {
                        // Each row's department code and name are copied from its nested
                        // department object so the grid can show them as flat fields. Rows without
                        // a department keep whatever values they were deserialized with.
                        model.department_cd = model.department.department_cd;
                        model.department_name = model.department.department_name;
                    }

                    // One listener per row registers three handlers on IsChecked, so toggling a
                    // checkbox re-evaluates whether the tab-open, delete and edit commands can
                    // run. The edit command needs exactly one checked row.
                    var pcEventListenerIsChecked = new PropertyChangedEventListener(model);
                    pcEventListenerIsChecked.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });
                    pcEventListenerIsChecked.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        DeleteCommand.RaiseCanExecuteChanged();
                    });
                    //削除・編集ボタンチェック
                    pcEventListenerIsChecked.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _openBaseCommand.RaiseCanExecuteChanged();
                    });
                }
            }
            #endregion
            // Totalw is taken from the server's TotalCount, not from the number of rows
            // deserialized.
            Totalw = param.TotalCount;
        }

               #endregion

        #region DeleteCommand

        private ViewModelCommand	_DeleteCommand;

        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    // The run action checks again for an empty list and for no checked rows, even
                    // though the can-execute predicate below already requires checked rows, and
                    // shows E0003 for either case.
                    _DeleteCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");

                        if (!IsBusy)
                        {

                            if (mOwnCompanyStaffsList == null || mOwnCompanyStaffsList.Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003,
                                    new string[] { "削除対象" }
                                    , MessageBoxDefaultButton.Button1);
                                return;
                            }

                            if (mOwnCompanyStaffsList.Where(x => x.IsChecked).Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003,
                                    new string[] { "削除対象" }
                                    , MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // The delete request is sent only after the confirmation dialog
                            // returns Yes.
                            if (ShowMessage.OpenDeleteConfirmDialg("自社担当者", true) == DialogResult.Yes)
                            {
                                //削除処理
                                DeleteOwnCompanyStaffsList();

                            }

                        }
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                }
                return _DeleteCommand;
            }
        }

        //削除ボタンの使用可否を制御するメソッド
        private bool IsCanExecuteDeleteCheck()
        {
            // Delete is enabled when the list is non-empty and at least one row is checked.
            return IsSearchCheck(CommonEnums.SearchProcFlag.Delete);
        }
        
        #endregion
        #region フォーム制御

        /// <summary>
        /// 新規データ作成ボタンの活性化制御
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
                {
                    return;
                }
                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }
        /// <summary>
        /// Defaults to true, and Initialize overwrites it with the add-new permission from
        /// ControlAuthority.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        #endregion

        #region 削除処理

        /// <summary>
        /// 自社担当者削除処理
        /// </summary>
        private void DeleteOwnCompanyStaffsList()
        {
            OwnCompanyStaffServices wsv = new OwnCompanyStaffServices();

            IsBusy = true;
            // If the list is null, delIdList stays null and is passed to the service as it is.
            List<int> delIdList = null;
            if (mOwnCompanyStaffsList != null)
            {
                // Checked rows whose id is null are sent as 0. For example, checked rows with ids
                // 5, null and 9 produce [5, 0, 9].
                delIdList = mOwnCompanyStaffsList.Where(x => x.IsChecked == true).Select(x => x.id ?? 0).ToList();
            }
            ApiResultModel result = new ApiResultModel();
            Task task = Task.Run(async () =>
            {
                result = await wsv.DeleteOwnCompanyStaffsListAsync(delIdList);
            });
            Task.WhenAll(task).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); //システムエラーが発生しました。
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessage(result, "削除", MessageBoxDefaultButton.Button1, true);
                        });
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            //正常に削除されましたメッセージ
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                        });
                        //削除に成功したら、データを再検索する
                        SearchOwnCompanyStaffsList(); 
                    }
                    IsBusy = false;
                }
            });
        }
        #endregion
        #region 自社担当者マスタ取得
        /// <summary>
        /// 自社担当者一覧構造
        /// </summary>
        public List<m_own_company_staffs> mOwnCompanyStaffsList
        {
            get { return _deptList; }
            set
            {
                if (_deptList != value)
                {
                    _deptList = value;
                    RaisePropertyChanged("mOwnCompanyStaffsList");
                }
            }
        }
        //一括チェック処理
        public override void CheckOn()
        {
            if (_deptList != null && _deptList.Count > 0)
            {
                // ToList is what makes the Select lambda run for every row. Without it the
                // IsChecked assignments would never take effect.
                _deptList.Select(x => x.IsChecked = true).ToList();
                // Assigning the same list back compares equal by reference in the setter, so the
                // list itself is not replaced.
                mOwnCompanyStaffsList = _deptList;
            }
        }

        //一括チェック解除
        public override void CheckOff()
        {
            if (_deptList != null && _deptList.Count > 0)
            {
                _deptList.Select(x => x.IsChecked = false).ToList();
            }
        }

        #endregion

        #region CurrentRow
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // A null value from the grid is ignored, so the property keeps the last non-null
                // record.
                if (value != null)
                {
                    _currentRow = value;
                    // DataItemIndex is the record's position in the bound data source and is used
                    // directly as an index into mOwnCompanyStaffsList. This relies on the grid
                    // being bound to that same list.
                    int i = ((DataRecord)_currentRow).DataItemIndex;
                    SelectedOwnCompanyStaffs = mOwnCompanyStaffsList[i];
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _DeleteCommand.RaiseCanExecuteChanged();
                    _openBaseCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("CurrentRow");
                }
            }
        }

        public m_own_company_staffs SelectedOwnCompanyStaffs
        {
            get
            {
                return _selectedDepartments;
            }
            set
            {
                if (_selectedDepartments != value)
                {
                    _selectedDepartments = value;
                    RaisePropertyChanged("SelectedOwnCompanyStaffs");
                }
            }
        }

        #endregion

        #region OpenBaseCommand
        /// <summary>
        /// Opening a tab only needs a non-empty result list. How many rows are checked is not
        /// checked here.
        /// </summary>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            return IsSearchCheck(CommonEnums.SearchProcFlag.Open);
        }

        /// <summary>
        /// 編集ボタンチェック制御メソッド
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteOpenCheck()
        {
            //チェックされてる行数
            int _row = (mOwnCompanyStaffsList == null) ? 0 : mOwnCompanyStaffsList.Where(x => x.IsChecked == true).Count();

            if (_row == 1)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // A new parameter object is created on each call with only the window name, so any id
            // from earlier opens is dropped.
            openParam = new OpenWindowParameter()
            {
                windowName = nextWindowName
            };

            //呼び出す画面のViewのインスタンスを生成
            Type Type = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            // The type names are built as "PeldeRel.ViewModels.Y_1_2_2ViewModel" and
            // "PeldeRel.Views.Y_1_2_2Window". Type.GetType returns null if a type is not found in
            // the calling assembly or core library.
            Type Type1 = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            //生成するウィンドウクラスのコンストラクタの引数を作成。
            object[] param = new object[] { returnType == SystemSettingEnum.ReturnType.AddNew ? (int)CommonEnums.ProcessingFlag.ADD : (int)CommonEnums.ProcessingFlag.CHANGE, returnType == SystemSettingEnum.ReturnType.AddNew ? null : SelectedOwnCompanyStaffs.id, myWindowName };

            var Views = (PeldeRel.Views.Y_1_2_2Window)Activator.CreateInstance(Type1);
            // Activator picks the ViewModel constructor that matches these three arguments, and
            // that instance becomes the view's DataContext.
            var Models = Activator.CreateInstance(Type, BindingFlags.CreateInstance, null, param, null);
            Views.DataContext = Models;

            // Adding always gets the "Y_1_2_2" tab, and editing an existing id gets "Y_1_2_2_". A
            // Change open whose selected row has a null id also falls into the first branch.
            if (param[1] == null) // IDがnullだったらタブを新規で作成する
            {
                OpenTabWithParam(openParam.windowName, Views, true, null, "");
            }
            else
            {
                OpenTabWithParam(referenceWindowName, Views, true, null, "");
            }
        }
        
        #endregion
        #region CloseCommand

        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                       (_closeCommand = new ViewModelCommand(() =>
                       {
                           CloseClick();
                       }));
            }
        }
        #endregion

        #region OpenBaseCommand

        private ViewModelCommand
                _openBaseCommand;
        /// <summary>
        /// 自社担当者マスタ編集ボタン
        /// </summary>
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                return _openBaseCommand ?? (_openBaseCommand = new ViewModelCommand(() =>
                    {
                        //チェックボックスにチェックがある行を取得し編集ボタン押下時の処理を判定する。
                        SelectedOwnCompanyStaffs = mOwnCompanyStaffsList.Where(x => x.IsChecked).FirstOrDefault();

                        OpenNewParamTab(SystemSettingEnum.ReturnType.Change);//編集
                      
                    },
                IsCanExecuteOpenCheck));
            }
        }
        #endregion
        #region 検索状況表示
        /// <summary>
        /// Returns false for a null or empty list. Otherwise Delete needs at least one checked row,
        /// Open is always allowed, and any other flag returns false.
        /// </summary>
        private bool IsSearchCheck(CommonEnums.SearchProcFlag procFlag = 0)
        {
            bool ret = false;

            if (mOwnCompanyStaffsList == null || mOwnCompanyStaffsList.Count == 0)
            {
                return ret;
            }
            var searchCount = mOwnCompanyStaffsList.Where(x => x.IsChecked == true).Count();
            switch (procFlag)
            {
                case CommonEnums.SearchProcFlag.Delete:
                    if (searchCount > 0)
                    {
                        ret = true;
                    }
                    break;
                case CommonEnums.SearchProcFlag.Open:
                    ret = true;
                    break;
                default:
                    break;
            }
            return ret;
        }

        #endregion
        private bool _IsDepartmentFlag;
        public bool IsDepartmentFlag
        {
            get
            {
                return _IsDepartmentFlag;
            }
            set
            {
                if (_IsDepartmentFlag == value)
                {
                    return;
                }
                _IsDepartmentFlag = value;
                RaisePropertyChanged("IsDepartmentFlag");
            }
        }

        #region 自社担当者帳票

        public string ReportList1Name
        {
            get
            {
                // Exposes the report list title for binding. Report1Name stays an empty string.
                return _reportList1Name;
            }
        }
        public string Report1Name
        {
            get
            {
                return _report1Name;
            }
        }
        //帳票出力コマンド

        private ViewModelCommand	_reportList1Command;

        public ViewModelCommand ReportList1Command
        {
            get
            {
                return _reportList1Command ??
                       (_reportList1Command = new ViewModelCommand(() =>
                       {
                           
                           // Opens the report output window. Which report it produces is decided
                           // by the report window, not by this command.
                           OpenClick2(_reportWindow);
                       }));
            }
        }

        #endregion
        #endregion
    }
}
