/*
 * Searches department master records through a department service, lists the results for the user
 * to pick from, and hands the picked record back when the dialog closes. The parameterized
 * constructor stores the incoming condition and starts a first search on a background task, and
 * SearchCommand runs the same search again later. SearchDepatmentList awaits the service on a
 * worker task and handles the outcome in a continuation, showing message boxes through the
 * dispatcher captured in the constructor. SetDepartmentList turns the JSON response into
 * DepartmentsList and Totalw. ClearClick resets the condition and results, and DialogClose checks
 * the selection before storing it in ReturnModel.
 */
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 部門マスタ検索ViewModel
    /// </summary>
    public class Z_2_10ViewModel : Infrastructures.DialogViewModelBase
    {
        #region ローカル変数

        /// <summary>
        /// Backing field for Condition, which the search and ClearClick read directly. The
        /// parameterized constructor replaces a null argument with a new condition, so it is
        /// non-null after that constructor runs; the parameterless constructor leaves it unset.
        /// </summary>
        private Models.Conditions.m_departmentsCondition _condition;
        /// <summary>
        /// The parameterized constructor replaces this with a collection whose ReturnCode is 9 and
        /// ProcessingFlag is 2.
        /// </summary>
        private Models.Common.CommonPageDataCollection _returnModel = new Models.Common.CommonPageDataCollection();
        private List<Models.m_departments> _departmentsList = new List<Models.m_departments>();
        /// <summary>
        /// Starts as an empty, non-null record, so before any selection DialogClose falls through
        /// to its Totalw and id checks rather than the null check.
        /// </summary>
        private Models.m_departments _selected_m_department = new Models.m_departments();

        /// <summary>
        /// Created on the first read of SearchCommand and reused after that.
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// Default only; the parameterized constructor sets it from addNewButtonFlg.
        /// </summary>
        private bool _isNewButtonVisible = true;

        #endregion

        #region Public Methods

        /// <summary>
        /// イベント伝達で画面クリアだけにしたいので「クリア1件」
        /// </summary>
        public Models.EventDeliveryModel ClearParam { get; } = new Models.EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });


        /// <summary>
        /// 部門コードの入力可否（入力可を規定値とする)
        /// 他画面から本画面へ呼ばれる場合で、かつ、部門コードが指定された場合は入力ができない
        /// </summary>
        public bool IsDepartmentCodeEnable { get; set; } = true;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクター
        /// </summary>
        public Z_2_10ViewModel() : base()
        {
            //何もしない
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="in_condition">検索条件</param>
        /// <param name="addNewButtonFlg">新規登録ボタンの表示非表示</param>
        public Z_2_10ViewModel(Models.Conditions.m_departmentsCondition in_condition, int addNewButtonFlg = 0) : this()
        {
            // The search continuations run on pool threads and show their message boxes by calling
            // Invoke on this dispatcher, so it must be captured on the thread that constructs the
            // view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Condition = in_condition ?? new Models.Conditions.m_departmentsCondition();
            // Any positive flag shows the new button; the default 0 or a negative value hides it.
            IsNewButtonVisible = (addNewButtonFlg > 0);
            _returnModel = new Models.Common.CommonPageDataCollection
            {
                ReturnCode = 9,
                ProcessingFlag = 2,
            };
            // Runs before the first search starts, so the commit button is already disabled when
            // results arrive.
            Initialize();

            // SearchDepatmentList returns as soon as its own tasks are scheduled, so task1
            // completes when the search has started, not when results arrive; the search's own
            // continuation also sets IsBusy.
            IsBusy = true;
            var task1 = Task.Run(() =>
            {
                // Writes the same log entry that SearchCommand writes, so the automatic first
                // search is logged like a manual one.
                AddOperationLog("Z_2_10", "Search", FormTitle + "検索");
                SearchDepatmentList();
            });

            // WhenAll over a single task only wraps it, and the continuation runs whether task1
            // succeeded or faulted.
            Task.WhenAll(task1).ContinueWith((taskResult) =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            //ボタン類の押下できない状態で初期化
            IsEnabled_AddNew = Helpers.ControlAuthority.IsNewDataMakeControl;
            // Stays disabled until the selected_m_department setter receives a non-null record.
            IsEnabled_Commit = false;

            //親に触る
            base.Initialize();
        }

        #endregion

        #region Search

        #region Command

        /// <summary>
        /// CanExecute is delegated to isValidityControl, and the execute body repeats the log entry
        /// before searching.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand != null)
                {
                    return _searchCommand;
                }
                else
                {
                    Func<bool> canSearch = new Func<bool>(() => isValidityControl());
                    _searchCommand = new ViewModelCommand(() =>
                     {
                         AddOperationLog("Z_2_10", "Search", FormTitle + "検索");
                         // Skips the search while a previous one is still marked busy; the log
                         // entry above is written either way.
                         if (!IsBusy)
                         {
                             SearchDepatmentList();
                         }
                     }, canSearch);

                    return _searchCommand;
                }
            }
        }

        #endregion

        #endregion

        #region ダイアログクロード
        /// <summary>
        /// 画面クリア処理
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClick(Models.EventDeliveryModel model)
        {
            // Set when the user has entered anything, and decides whether base.ClearClick is
            // called. When department code input is locked, only the name counts as user input.
            bool fDataChanged = false;
            //入力されている部門コードが変更されていれば
            if (IsDepartmentCodeEnable)
            {
                if (!string.IsNullOrEmpty(_condition.department_cd) || !string.IsNullOrEmpty(_condition.department_name))
                {
                    fDataChanged = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_condition.department_name))
                {
                    fDataChanged = true;
                }
            }
            //入力されている他情報が変更されていれば
            if (Totalw != 0)
            {
                // Existing results count as a change even if every condition field is empty.
                fDataChanged = true;
            }

            //入力項目が空以外なら確認ダイアログ
            if (fDataChanged)
            {
                // When nothing was entered this is skipped, and the reset below then runs only if
                // model.DialogResult already holds Yes.
                base.ClearClick(model);
            }

            //ハンドラーからの戻りはYesNo
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // With code input locked, the department_cd supplied by the caller is kept and
                // only the name is cleared; otherwise the whole condition is replaced through the
                // setter, which raises Condition.
                if (IsDepartmentCodeEnable)
                {
                    Condition = new Models.Conditions.m_departmentsCondition();
                }
                else
                {
                    // The Condition setter is not involved here, so any change notification for
                    // the name depends on the condition model itself.
                    Condition.department_name = string.Empty;
                }

                Totalw = 0;
                DepartmentsList = new List<Models.m_departments>();
                IsEnabled_Commit = false;
            }
            return;
        }
        #endregion

        #region Search

        #region Methods

        /// <summary>
        /// 部門一覧検索
        /// </summary>
        private void SearchDepatmentList()
        {
            // An invalid condition returns before anything changes, including IsBusy.
            if (!isValidityControl())
            {
                return;
            }

            var service = new Service.DepartmentServices();
            // Captured by the lambdas below: the worker assigns result, and the continuation reads
            // it only after task1 has finished.
            Models.ApiResultModel result = new Models.ApiResultModel();
            Models.ApiResultModel resultRetry = new Models.ApiResultModel();

            var task1 = Task.Run(async () =>
            {
                IsBusy = true;

                // The optional second argument is omitted here; the retry below passes 0.
                result = await service.GetDepartmentsListAsync(_condition);
            });

            // Runs on a pool thread, so every message box goes through CurrentDispatcher.Invoke,
            // while property setters are called directly from this thread.
            Task.WhenAll(task1).ContinueWith((resultTask) =>
            {
                IsEnabled_Commit = false;
                if (!resultTask.IsCompleted) { return; }

                // Any exception thrown by the service call ends up here; the user sees E0070 and
                // the method name is logged.
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null);
                    });
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " 部門マスタ検索処理失敗");
                }
                else if (result.StatusCode >= 500)
                {
                    // For status 500 and above, the server's ErrorMessage is added to the list
                    // even when it is empty.
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                    errMsgList.Add(result.ErrorMessage);
                    CurrentDispatcher.Invoke(() =>
                    {
                        _ = Helpers.ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    });
                }
                else if (result.StatusCode >= 400)
                {
                    // For status 400 to 499, an empty server message is replaced by the E0070
                    // text, so the box always shows two lines.
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        errMsgList.Add(result.ErrorMessage);
                    }
                    else
                    {
                        errMsgList.Add(Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                    }
                    CurrentDispatcher.Invoke(() =>
                    {
                        _ = Helpers.ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    });
                }
                else if (result.ResponseBody != "[]")
                {
                    // Example: with a limit of 1000 and a TotalCount of 1500, the question shows
                    // 1000. No keeps the rows already received and sets Totalw to 1000; any other
                    // answer fetches again.
                    if (result.TotalCount > Helpers.CommonUtility.GetSearchCountLimit())
                    {
                        // Invoke is synchronous, so ret holds the user's answer by the time it is
                        // compared below.
                        System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = Helpers.ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0018, new string[] { Helpers.CommonUtility.GetSearchCountLimit().ToString() });
                        });
                        if (ret == System.Windows.Forms.DialogResult.No)
                        {
                            IsBusy = false;
                            SetDepartmentList(result);
                            // Overwrites the row count that SetDepartmentList has just stored with
                            // the limit itself.
                            Totalw = Helpers.CommonUtility.GetSearchCountLimit();
                        }
                        else
                        {
                            var task2 = Task.Run(async () =>
                            {
                                IsBusy = true;

                                // Same condition as the first request; passing 0 as the second
                                // argument is the only difference.
                                resultRetry = await service.GetDepartmentsListAsync(_condition,0);
                            });

                            // This continuation runs on its own, and the outer continuation
                            // returns without clearing IsBusy; this inner block sets IsBusy
                            // false when the retry completes.
                            Task.WhenAll(task2).ContinueWith((resultTask2) =>
                            {
                                if (!resultTask2.IsCompleted) { return; }

                                if (resultTask2.IsFaulted)
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null);
                                    });
                                }
                                else if (resultRetry.StatusCode >= 400)
                                {
                                    // Every status of 400 or above gets the same E0070 message
                                    // here, without the server's text.
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null);
                                    });
                                }
                                else
                                {
                                    // IsEnabled_Commit was already cleared by the outer
                                    // continuation, so the user must select again from the new
                                    // list.
                                    SetDepartmentList(resultRetry);
                                }
                                IsBusy = false;
                            });
                            return;

                        }

                    }
                    else
                    {
                        // Within the limit: the list is shown, and a TotalCount of 0 with a
                        // non-empty body still shows E0008.
                        SetDepartmentList(result);

                        if (result.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, null);
                            });
                        }
                    }
                }
                else
                {
                    // Reached when the body is exactly "[]": the list is emptied and E0008 is
                    // shown only when TotalCount is 0.
                    SetDepartmentList(result);
                    if (result.TotalCount == 0)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, null);
                        });
                    }
                }

                // Every branch except the retry reaches this line; the retry clears IsBusy in its
                // own continuation.
                IsBusy = false;
            });
        }

        /// <summary>
        /// 部門一覧Setter
        /// </summary>
        /// <param name="result">取得結果</param>
        private void SetDepartmentList(Models.ApiResultModel result)
        {
            // Exact string comparison, so only the literal "[]" takes this branch. Here Totalw
            // copies the server's TotalCount, while the other branch counts rows.
            if (result.ResponseBody == "[]")
            {
                DepartmentsList = new List<Models.m_departments>();
                Totalw = result.TotalCount;
            }
            else
            {
                // Any other body is deserialized as a JSON array of department records.
                List<Models.m_departments> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.m_departments>>(result.ResponseBody);
                // Rows whose code and name are both empty strings are dropped; null fields do not
                // match. Example: 3 rows, one with both empty, gives Totalw 2.
                List<Models.m_departments> emptyCount = list.Where(x => x.department_cd == "" && x.department_name == "").ToList();
                if (emptyCount.Count() > 0)
                {
                    foreach (Models.m_departments department in emptyCount)
                    {
                        list.Remove(department);
                    }
                }
                DepartmentsList = list;
                Totalw = DepartmentsList.Count();
            }
        }

        #endregion
        #endregion

        #region プロパティ

        /// <summary>
        /// 検索条件
        /// </summary>
        public Models.Conditions.m_departmentsCondition Condition
        {
            get
            {
                return (_condition);
            }
            set
            {
                // Reference comparison, so assigning the same instance raises nothing; ClearClick
                // assigns a new instance so that the view is notified.
                if (_condition == value) { return; }
                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// 取得した部門一覧
        /// </summary>
        public List<Models.m_departments> DepartmentsList
        {
            get
            {
                return (_departmentsList);
            }
            set
            {
                // Only a different list instance raises the notification, which is why every
                // caller assigns a new list instead of changing the current one.
                if (_departmentsList != value)
                {
                    _departmentsList = value;
                    this.RaisePropertyChanged("DepartmentsList");
                }
            }
        }

        /// <summary>
        /// 選択した部門情報
        /// </summary>
        public Models.m_departments selected_m_department
        {
            get { return _selected_m_department; }
            set
            {
                // Selecting the record that is already selected does nothing, so it is not toggled
                // twice.
                if (_selected_m_department == value) { return; }
                _selected_m_department = value;
                if (_selected_m_department != null)
                {
                    // Each new non-null selection flips that record's IsChecked and enables
                    // commit; a null selection changes neither.
                    _selected_m_department.IsChecked = !_selected_m_department.IsChecked;
                    IsEnabled_Commit = true;
                }
                RaisePropertyChanged("selected_m_department");
            }
        }

        /// <summary>
        /// 新規ボタン表示非表示
        /// </summary>
        public bool IsNewButtonVisible
        {
            get
            {
                return _isNewButtonVisible;
            }
            set
            {
                if (this._isNewButtonVisible != value)
                {
                    this._isNewButtonVisible = value;
                    this.RaisePropertyChanged("IsNewButtonVisible");
                }
            }
        }

        #region ボタン制御

        /// <summary>
        /// Initialize overwrites this default with the user's authority to create new data.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        /// <summary>
        /// [新規]ボタン　「活性・非活性」
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                if (_isEnabled_AddNew == value) { return; }
                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        /// <summary>
        /// Initialize sets this to false, and it becomes true again only through a non-null
        /// selection.
        /// </summary>
        private bool _isEnabled_Commit = true;
        /// <summary>
        /// [確定]ボタン　「活性・非活性」
        /// </summary>
        public bool IsEnabled_Commit
        {
            get
            {
                return _isEnabled_Commit;
            }
            set
            {
                if (_isEnabled_Commit == value) { return; }
                _isEnabled_Commit = value;
                RaisePropertyChanged("IsEnabled_Commit");
            }
        } 
        #endregion

        #endregion

        #region 不明
        /// <summary>
        /// ダイアログ通信
        /// </summary>
        /// <param name="param">処理内容</param>
        public override void DialogClose(ReturnType param)
        {
            // Only Return is validated; every other ReturnType goes straight to the base class.
            if (param == ReturnType.Return)
            {
                // The dialog stays open when there are no results or no selection, and E0008 is
                // shown with "対象" as its argument.
                if (_selected_m_department == null || Totalw == 0)
                {
                    Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, new string[] { "対象" });
                    return;
                }

                // A selected record without an id is rejected with E0013 and the dialog stays
                // open.
                if (_selected_m_department.id == null)
                {
                    Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0013);
                    return;
                }

                // The selected record is stored before base.DialogClose runs, so it is in
                // ReturnModel when the dialog closes.
                ReturnModel.DataClass = _selected_m_department;
            }

            base.DialogClose(param);
        }
        #endregion

    }
}
