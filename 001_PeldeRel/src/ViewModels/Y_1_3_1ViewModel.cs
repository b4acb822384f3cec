/*
 * Loads, shows and maintains a list of m_departments records. DepartmentServices is called on
 * start, on search and after a delete, and each call runs on a worker task whose continuation
 * checks for faults and HTTP status codes. That continuation shows messages through
 * CurrentDispatcher and fills mDepartmentsList and Totalw through SetDepartmentsList. IsBusy is
 * the shared guard: commands return early while it is set. Each row's IsChecked change
 * re-evaluates the open and delete commands. A delete first checks the staff list from
 * OwnCompanyStaffServices. Detail tabs are built by reflection from the nextWindowName type names.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.MessageQuestion;
using static PeldeRel.Enums.OtherMasterEnums;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Helpers.ShowMessage;
using PeldeRel.Infrastructures;
using System.Reflection;
using PeldeRel.Models.Conditions;

namespace PeldeRel.ViewModels
{
    public class Y_1_3_1ViewModel : ViewModelBase
    {
        #region 変数宣言

        /// <summary>
        /// Last grid record handed in by the view; CurrentRow casts it to DataRecord to find the
        /// matching list index.
        /// </summary>
        private object _currentRow;
        /// <summary>
        /// Reported as WindowName, written as the source of operation logs, and passed as the third
        /// constructor argument of the detail view model.
        /// </summary>
        private const string myWindowName = "Y_1_3_1";
        /// <summary>
        /// Used to build the type names resolved by reflection ("PeldeRel.ViewModels." + name +
        /// "ViewModel" and "PeldeRel.Views." + name + "Window"), and as the second half of the
        /// CurrentProperties key that LoadedCommand reads.
        /// </summary>
        private const string nextWindowName = "Y_1_3_2";
        /// <summary>
        /// Tab name used when an existing record is opened; a new record is opened under
        /// nextWindowName instead, so the two cases get different tab names.
        /// </summary>
        private const string referenceWindowName = "Y_1_3_2_";

        #region Command定義

        /// <summary>
        /// Commands are created lazily in their getters, so these fields stay null until first
        /// read; that is why other methods call RaiseCanExecuteChanged on them with the ?.
        /// operator.
        /// </summary>
        private ViewModelCommand _LoadedCommand;
        private ViewModelCommand _SearchCommand;
        private ViewModelCommand _DeleteCommand;

        #endregion

        #endregion

        /// <summary>
        /// ウィンドウ名
        /// </summary>
        public override string WindowName
        {
            get { return myWindowName; }
        }

        protected override SearchType SearchType
        {
            // Tells the base class which search kind this screen belongs to.
            get { return SearchType.Departments; }
        }

        #region 落札側TAB1専用

        /// <summary>
        /// Search condition bound to the screen; it is passed as is to GetDepartmentsListAsync, and
        /// a confirmed clear blanks its department_cd and department_name.
        /// </summary>
        private m_departmentsCondition _departmentsCondition = new m_departmentsCondition();

        private ViewModelCommand _openBaseCommand;
        #endregion

        #region First

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Backing list of mDepartmentsList; CheckOn, CheckOff and the delete command read or
        /// change it directly, without going through the property setter.
        /// </summary>
        private System.Collections.Generic.List<m_departments> _deptList = new System.Collections.Generic.List<m_departments>();

        private m_departments _selectedDepartments = new m_departments();

        #endregion

        /// <summary>
        /// Payload handed to the clear action; ClearClickAsync reads its DialogResult after the
        /// base call to decide whether to wipe the screen.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        #region 初期化

        /// <summary>
        /// Starts as true, and Initialize overwrites it with ControlAuthority.IsNewDataMakeControl.
        /// </summary>
        private bool _isEnabled_AddNew = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_1_3_1ViewModel()
        {
            // Pugin:Dispatcher初期化
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Called after CurrentDispatcher is set, because the search continuations started here
            // show their messages through that dispatcher.
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            #region First

            // Fire and forget: the task is neither awaited nor inspected, so it runs alongside the
            // first search.
            _ = Task.Run(() => AfterOpenReadOnlyCheck("削除"));

            #endregion

            #region 落札側TAB1

            // Whether a new record may be added comes from the user's authority settings.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // Default open parameter with no id, aimed at the detail window.
            openParam = new OpenWindowParameter { id = null, windowName = nextWindowName };

            #endregion

            // Set before the search starts, so LoadedCommand and SearchCommand, which return while
            // busy, do not run during the first load.
            IsBusy = true;

            var t1 = Task.Run(() =>

            {
                // The first load is logged as a search, the same as a click on the search button.
                AddOperationLog(myWindowName, "Search", FormTitle + "検索");

                SearchDepatmentList();
            });

            // t1 ends as soon as SearchDepatmentList has started its own task; that task's
            // continuation handles the result and resets IsBusy on its own paths, separately from
            // this one.
            Task.WhenAll(t1).ContinueWith((taskResult) =>
            {
                IsBusy = false;
            });
        }

        #region LoadedCommand

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs each time the view is loaded. It reads a CommonPageDataCollection stored
                // under the key "Y_1_3_1|Y_1_3_2". ReturnCode 1 or 3 reruns the search and then
                // removes the entry; any other code except 9 just removes it. Nothing happens
                // while IsBusy is set.
                return _LoadedCommand ?? (_LoadedCommand = new ViewModelCommand(
                  () =>
                  {
                      if (IsBusy) { return; }

                      #region 引数より検索

                      string propertyName = myWindowName + "|" + nextWindowName;

                      CommonPageDataCollection model = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[propertyName];
                      if (model != null)
                      {
                          switch (model.ReturnCode)
                          {
                              case 1:
                              case 3:
                                  SearchDepatmentList();
                                  break;
                              case 9:
                                  // Code 9 returns before the Remove call, so the entry stays in
                                  // CurrentProperties and is seen again on the next load.
                                  return;
                          }
                          PeldeRelWindow.CurrentProperties.Remove(propertyName);
                      }

                      #endregion
                  }));
            }
        }

        #endregion

        #region Clear

        #region 落札側TAB1

        public m_departmentsCondition DepartmentsCondition
        {
            get { return _departmentsCondition; }
            // Raises PropertyChanged only when a different condition object is assigned; edits to
            // fields of the same object do not pass through here.
            set
            {
                if (_departmentsCondition != value)
                {
                    _departmentsCondition = value;
                    RaisePropertyChanged(nameof(DepartmentsCondition));
                }
            }
        }

        #endregion

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // If both condition fields are empty and Totalw is 0, there is nothing to clear, so
            // the method returns without calling the base or asking anything.
            if (_departmentsCondition != null)
            {
                if ((string.IsNullOrEmpty(_departmentsCondition.department_cd) && string.IsNullOrEmpty(_departmentsCondition.department_name)) && Totalw == 0)
                {
                    return;
                }
                base.ClearClickAsync(model);
            }

            // Only a Yes result wipes the screen: both condition fields become empty strings,
            // Totalw becomes 0 and the list is replaced.
            if (model.DialogResult == DialogResult.Yes)
            {
                _departmentsCondition.department_cd = string.Empty;
                _departmentsCondition.department_name = string.Empty;
                Totalw = 0;

                // A new list instance, rather than clearing the current one, makes the setter see
                // a different reference and raise PropertyChanged, so the grid rebinds.
                mDepartmentsList = new System.Collections.Generic.List<m_departments>();

                // With the list empty, the open and delete buttons re-evaluate their CanExecute
                // and turn themselves off.
                _openBaseCommand?.RaiseCanExecuteChanged();
                _DeleteCommand?.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region CloseCommand

        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(
                    () =>
                    {
                        CloseClick();
                    }));
            }
        }

        #endregion

        #endregion

        #region 落札側TAB1

        #region SearchCommand

        public ViewModelCommand SearchCommand
        {
            get
            {
                // Ignored while busy; otherwise logs the search and runs it with the current
                // DepartmentsCondition.
                return _SearchCommand ?? (_SearchCommand = new ViewModelCommand(
                () =>
                {
                    {
                        if (IsBusy) return;
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        SearchDepatmentList();
                    }
                }));
            }
        }
        protected override void SearchList()
        {
            // Base class hook that runs the same list search as the search button.
            SearchDepatmentList();
        }
        /// <summary>
        /// 一覧検索
        /// </summary>
        private void SearchDepatmentList()
        {
            // Starts the list fetch on a worker task, and a continuation sorts the outcome.
            // Faulted shows E0070. Status 500 or more shows E0033 with the server text. Status 400
            // to 499 shows E0033 with the server text, or E0070 when that text is empty. Any other
            // status with a body goes on to the limit check. On error paths IsBusy is cleared
            // here; on success SetDepartmentsList clears it.
            DepartmentServices services = new DepartmentServices();

            IsBusy = true;
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            Task t1 = Task.Run(async () =>
            {
                // result is written inside the task, and the continuation reads it only after the
                // task has finished, so it sees the awaited value.
                result = await services.GetDepartmentsListAsync(_departmentsCondition);
            });
            // WhenAll over one task is only used to chain a continuation; that continuation runs
            // on a pool thread, so every message box goes through CurrentDispatcher.Invoke.
            Task.WhenAll(t1).ContinueWith((resultTask) =>
            {

                // IsCompleted is also true for a faulted task, so the IsFaulted check below is
                // what separates a failed call from a finished one.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowErrorMessages(MessageError.E0070);
                                });
                        IsBusy = false;
                    }
                    else
                    {
                        // Server errors show a generic E0033 search failure followed by the
                        // message the service returned.
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                            IsBusy = false;
                        }
                        else
                        {
                            // Client errors fall back to the E0070 text when the service sent no
                            // message, so the dialog never shows only the generic line.
                            if (result.StatusCode >= 400)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(GetErrorMessage(MessageError.E0070, null));
                                }

                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    });
                                IsBusy = false;
                            }
                            else
                            {
                                // A body of null, together with a status under 400, falls through
                                // here and leaves IsBusy as it was.
                                if (result != null && result.ResponseBody != null)
                                {
                                    // Compares the server's TotalCount with the configured limit.
                                    // For example, with a limit of 1000 and a TotalCount of 1500,
                                    // the user is asked Q0018 with "1000" filled in.
                                    if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                                    {
                                        DialogResult ret = DialogResult.None;
                                        // Invoke is synchronous, so ret already holds the user's
                                        // answer when the next line reads it.
                                        CurrentDispatcher.Invoke(
                                                delegate
                                                {
                                                    ret = ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                                                });

                                        // No keeps the rows already returned instead of fetching
                                        // again.
                                        if (ret == DialogResult.No)
                                        {
                                            #region データ検索

                                            SetDepartmentsList(result);
                                            // SetDepartmentsList has just set Totalw to the row
                                            // count, and this line overwrites it with the limit.
                                            // With a limit of 1000, Totalw shows 1000 whatever the
                                            // row count was.
                                            Totalw = CommonUtility.GetSearchCountLimit();
                                            IsBusy = false;
                                            #endregion
                                        }
                                        else
                                        {
                                            // Yes fetches again with the same condition plus an
                                            // extra argument of 0. The second result goes through
                                            // the same fault and status handling as the first one.
                                            Task t2 = Task.Run(async () =>
                                            {
                                                result2 = await services.GetDepartmentsListAsync(_departmentsCondition, 0);
                                            });
                                            Task.WhenAll(t2).ContinueWith((resultTask2) =>
                                            {
                                                if (resultTask2.IsCompleted)
                                                {
                                                    if (resultTask2.IsFaulted)
                                                    {
                                                        CurrentDispatcher.Invoke(
                                                                () =>
                                                                {
                                                                    ShowErrorMessages(MessageError.E0070);
                                                                });
                                                        IsBusy = false;
                                                    }
                                                    else
                                                    {
                                                        if (result2.StatusCode >= 500)
                                                        {
                                                            List<string> errMsgList = new List<string>();
                                                            errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                            errMsgList.Add(result2.ErrorMessage);

                                                            CurrentDispatcher.Invoke(
                                                                () =>
                                                                {
                                                                    ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                                });
                                                            IsBusy = false;
                                                        }
                                                        else
                                                        {
                                                            if (result2.StatusCode >= 400)
                                                            {
                                                                List<string> errMsgList = new List<string>();
                                                                errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                                if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                                                {
                                                                    errMsgList.Add(result2.ErrorMessage);
                                                                }
                                                                else
                                                                {
                                                                    errMsgList.Add(GetErrorMessage(MessageError.E0070, null));
                                                                }

                                                                CurrentDispatcher.Invoke(
                                                                    () =>
                                                                    {
                                                                        ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                                    });
                                                                IsBusy = false;
                                                            }
                                                            else
                                                            {
                                                                #region データ検索

                                                                // Only this success path fills the list, and
                                                                // SetDepartmentsList clears IsBusy.
                                                                SetDepartmentsList(result2);

                                                                #endregion
                                                            }
                                                        }
                                                    }
                                                }
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // A zero count shows E0008 first, and the list is still
                                        // passed to SetDepartmentsList so the grid and Totalw are
                                        // reset to the empty result.
                                        if (result.TotalCount == 0)
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowErrorMessages(MessageError.E0008);
                                            });
                                        }
                                        #region データ検索

                                        SetDepartmentsList(result);

                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        private void SetDepartmentsList(ApiResultModel result)
        {
            // The exact text "[]" skips deserializing: the list is emptied, Totalw becomes 0 and
            // the commands are refreshed. An empty array written any other way goes through the
            // normal path and gives the same counts.
            if ("[]".Equals(result.ResponseBody))
            {
                mDepartmentsList = new System.Collections.Generic.List<m_departments>();
                Totalw = 0;
                _openBaseCommand?.RaiseCanExecuteChanged();
                _DeleteCommand?.RaiseCanExecuteChanged();
                IsBusy = false;
                return;
            }

            // The whole body is deserialized into a new list, which replaces the previous list and
            // its rows.
            mDepartmentsList = JsonConvert.DeserializeObject<System.Collections.Generic.List<m_departments>>(result.ResponseBody);

            // Drops a row whose code and name are both empty strings. FirstOrDefault removes at
            // most one such row, and rows with null in those fields do not match.
            m_departments del_list2 = mDepartmentsList.Where(x => x.department_cd == "" && x.department_name == "").FirstOrDefault();
            if (del_list2 != null)
            {
                mDepartmentsList.Remove(del_list2);
            }
            // Refreshed after the list is replaced, so the buttons reflect the new rows before any
            // box is ticked.
            _openBaseCommand?.RaiseCanExecuteChanged();
            _DeleteCommand?.RaiseCanExecuteChanged();

            if (mDepartmentsList != null && mDepartmentsList.Count() > 0)
            {
                foreach (m_departments model in mDepartmentsList)
                {
                    // Each row gets a listener with three handlers on IsChecked, and each handler
                    // re-evaluates one command's CanExecute. Ticking or unticking a row therefore
                    // updates the open-tab, delete and open buttons together.
                    PropertyChangedEventListener listener = new PropertyChangedEventListener(model);
                    listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });
                    listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _DeleteCommand.RaiseCanExecuteChanged();
                    });
                    listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _openBaseCommand.RaiseCanExecuteChanged();
                    });
                }
            }

            // Counted after the blank row is removed: 10 returned rows with one blank row give a
            // Totalw of 9.
            Totalw = mDepartmentsList.Count();

            IsBusy = false;
        }

        #endregion

        #region DelCommand

        public ViewModelCommand DeleteCommand
        {
            get
            {
                // Logs the delete attempt, then returns if busy. It shows E0003 when the list is
                // empty or nothing is ticked, and stops without a message when a ticked row has an
                // empty code and name. Otherwise it asks for confirmation with "部門" and proceeds
                // on Yes. The button is enabled only when IsCanExecuteDeleteCheck and the base
                // IsCanControlCheck both return true.
                return _DeleteCommand ?? (_DeleteCommand = new ViewModelCommand(

                () =>
                {
                    AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
                    if (IsBusy) return;

                    if (mDepartmentsList == null || mDepartmentsList.Count() == 0)
                    {
                        ShowErrorMessages(MessageError.E0003, new[] { "削除対象" });
                        return;
                    }

                    if (mDepartmentsList.Where(x => x.IsChecked == true).Count() == 0)
                    {
                        ShowErrorMessages(MessageError.E0003, new[] { "削除対象" });
                        return;
                    }

                    // _deptList is the same list object as mDepartmentsList; ToList takes a copy
                    // of the ticked rows before the loop walks them.
                    foreach (m_departments model in _deptList.Where(x => x.IsChecked == true).ToList())
                    {
                        if (model.department_cd == "" && model.department_name == "")
                        {
                            return;
                        }
                    }

                    if (OpenDeleteConfirmDialg("部門", true) == DialogResult.Yes)
                    {
                        DeleteDepatmentList();
                    }
                }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// データチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteDeleteCheck()
        {
            bool result = false;
            // Mode 1 of IsSearchCheck is true only for a non-empty list with at least one ticked
            // row.
            result = IsSearchCheck(1);
            return result;
        }

        private void DeleteDepatmentList()
        {
            // Ids of the ticked rows, with a null id mapped to 0; this list drives both the staff
            // check and the delete call.
            List<int> delIdList = mDepartmentsList.Where(x => x.IsChecked == true).Select(x => x.id == null ? 0 : (int)x.id).ToList();
            OwnCompanyStaffServices own = new OwnCompanyStaffServices();
            ApiResultModel ownResult = new ApiResultModel();

            // All own company staff are fetched first, so a department still referenced by any
            // staff record can be refused before the delete request is sent.
            Task t0 = Task.Run(async () =>
            {
                IsBusy = true;
                ownResult = await own.GetOwnCompanyStaffsListAsync();
            });
            Task.WhenAll(t0).ContinueWith((taskResult) =>
            {
                // A faulted fetch, a null result, status 400 or more, or a null body all stop the
                // delete with E0070.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowErrorMessages(MessageError.E0070);
                                });
                    }
                    else if (ownResult == null || ownResult.StatusCode >= 400 || ownResult.ResponseBody == null)
                    {
                        CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowErrorMessages(MessageError.E0070);
                                });
                    }
                    else if (JsonConvert.DeserializeObject<List<m_own_company_staffs>>(ownResult.ResponseBody).Where(x => delIdList.Contains(x.m_department_id == null ? 0 : (int)x.m_department_id)).Count() > 0)
                    {
                        // Shown when any staff record's m_department_id, with null mapped to 0, is
                        // in delIdList. For example, ticked ids 3 and 7 and a staff record in
                        // department 7 block the whole delete, and nothing is deleted. A ticked
                        // row with a null id and a staff record with no department both become 0
                        // and also match.
                        CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowErrorMessages(MessageError.E0061, new[] { "この部門に所属している自社担当者が存在するため" });
                                    });
                    }
                    else
                    {
                        // Only reached when no staff record points at a ticked id.
                        RegistDeleteDepatment(delIdList);
                    }

                    // Cleared after each outcome of the staff check, including right after
                    // RegistDeleteDepatment has started its own task.
                    IsBusy = false;
                }
            });
        }

        private void RegistDeleteDepatment(List<int> delIdList)
        {
            // Sends the delete for the given ids and handles the reply with the same ladder as the
            // search, labelled "削除". Status 500 or more shows only the E0033 line, without the
            // server text. On success, a body other than "[]" shows I0001 and reruns the search,
            // which later clears IsBusy. A "[]" body only clears IsBusy, with no message.
            DepartmentServices services = new DepartmentServices();
            ApiResultModel result = new ApiResultModel();

            Task t1 = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.DeleteDepartmentsListAsync(delIdList);
            });
            Task.WhenAll(t1).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowErrorMessages(MessageError.E0070);
                                });
                        IsBusy = false;
                    }
                    else
                    {
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                            IsBusy = false;
                        }
                        else
                        {
                            if (result.StatusCode >= 400)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(GetErrorMessage(MessageError.E0070, null));
                                }

                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    });
                                IsBusy = false;
                            }
                            else
                            {
                                // A reply of "[]" is taken as nothing deleted: the list is not
                                // searched again and no information message appears.
                                if (!"[]".Equals(result.ResponseBody))
                                {
                                    CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                                        });

                                    SearchDepatmentList();
                                }
                                else
                                {
                                    IsBusy = false;
                                }
                            }
                        }
                    }
                }
            });
        }

        #endregion

        #region データバインド

        /// <summary>
        /// Bound to the grid. The setter notifies only when a different list instance is assigned,
        /// so adding, removing or ticking rows in the same list raises nothing here.
        /// </summary>
        public System.Collections.Generic.List<m_departments> mDepartmentsList
        {
            get { return _deptList; }
            set
            {
                if (_deptList != value)
                {
                    _deptList = value;
                    RaisePropertyChanged(nameof(mDepartmentsList));
                }
            }
        }

        /// <summary>
        /// 選択チェックボタン
        /// </summary>
        public override void CheckOn()
        {
            if (_deptList != null && _deptList.Count() > 0)
            {
                // Select is used for its side effect, and ToList forces it to run; without ToList
                // no row would change. Reassigning the same reference does not raise
                // PropertyChanged, because the setter compares references.
                _deptList.Select(x => x.IsChecked = true).ToList();
                mDepartmentsList = _deptList;
            }
        }

        /// <summary>
        /// 全て解除チェックボタン
        /// </summary>
        public override void CheckOff()
        {
            if (_deptList != null && _deptList.Count() > 0)
            {
                // Same ToList trick as CheckOn to run the assignment on every row, with no
                // reassignment afterwards.
                _deptList.Select(x => x.IsChecked = false).ToList();
            }
        }

        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                // A null value is ignored, so the previous row and SelectedDepartment stay as they
                // were.
                if (value != null)
                {
                    _currentRow = value;
                    var current_row = (DataRecord)_currentRow;
                    // DataItemIndex is used as a position in mDepartmentsList, which holds only
                    // while the grid rows map one to one, in order, onto that list.
                    int index = current_row.DataItemIndex;

                    SelectedDepartment = mDepartmentsList[index];
                    // The getters are used here instead of the fields, so each command is created
                    // if it does not exist yet before it is refreshed.
                    OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    DeleteSearchConditionsCommand.RaiseCanExecuteChanged();
                    OpenBaseCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(CurrentRow));
                }
            }
        }

        public m_departments SelectedDepartment
        {
            get { return _selectedDepartments; }
            set
            {
                if (_selectedDepartments != value)
                {
                    _selectedDepartments = value;
                    RaisePropertyChanged(nameof(SelectedDepartment));
                }
            }
        }

        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                // Notifies only on a real change, so setting the same value from Initialize does
                // nothing.
                if (_isEnabled_AddNew != value)
                {
                    _isEnabled_AddNew = value; RaisePropertyChanged(nameof(IsEnabled_AddNew));
                }
            }
        }

        #endregion

        #region OPenTabWindowWithParam

        protected override bool IsCanExecuteOpenTabCheck()
        {
            bool result = false;
            // Mode 2 of IsSearchCheck is true whenever the list has rows, whether or not any are
            // ticked; the open handlers check the selection themselves.
            result = IsSearchCheck(2);
            return result;
        }

        public override void OpenNewParamTab(ReturnType returnType)
        {
            // Rebuilt on every call so the target window is always nextWindowName, whatever
            // openParam held before.
            openParam = new OpenWindowParameter { windowName = nextWindowName };

            if (returnType != Enums.SystemSettingEnum.ReturnType.AddNew)
            {
                // Opening an existing row is refused for the placeholder record with code "00000"
                // and name "ダミー"; adding a new record skips this check.
                if (SelectedDepartment.department_cd == "00000" && SelectedDepartment.department_name == "ダミー")
                {
                    ShowErrorMessages(Enums.MessageError.E0055, new[] { "ダミー部門は開くことが", "" });
                    return;
                }
            }

            // Type.GetType with a namespace-qualified name searches only the calling assembly and
            // the core library; if nothing is found, the CreateInstance calls below throw.
            Type vmCls = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type viewCls = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // Constructor arguments: AddNew gives (0, null, window name), and anything else gives
            // (1, SelectedDepartment.id, window name).
            object[] cArgsViewModel = { returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? null : SelectedDepartment.id, myWindowName };

            Views.Y_1_3_2Window view = (Views.Y_1_3_2Window)Activator.CreateInstance(viewCls);
            // Activator picks the view model constructor that matches these three arguments, and
            // the new object becomes the view's DataContext.
            object viewModel = Activator.CreateInstance(vmCls, BindingFlags.CreateInstance, null, cArgsViewModel, null);
            view.DataContext = viewModel;
            // The tab name depends on the id, not on the mode: a new record opens under
            // nextWindowName and an existing one under referenceWindowName. An edit of a row with
            // a null id would also open under nextWindowName.
            if (cArgsViewModel[1] == null)
            {
                OpenTabWithParam(openParam.windowName, view, true, null);
            }
            else
            {
                OpenTabWithParam(referenceWindowName, view, true, null);
            }
        }

        #endregion

        #region OpenBaseCommand

        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                // Needs exactly one ticked row: none shows E0003, more than one shows E0014, and
                // the placeholder row is refused. If TabCloseHelper.checkEditingTab returns true,
                // nothing opens. Otherwise the detail view opens in mode 1 with the ticked row's
                // id, always under referenceWindowName.
                return _openBaseCommand ?? (_openBaseCommand = new ViewModelCommand(
                () =>
                {
                    if (IsBusy) return;
                    openParam = new OpenWindowParameter { id = null, windowName = nextWindowName };

                    // Works from ticked boxes, not from CurrentRow, so the highlighted grid row
                    // plays no part in what gets opened.
                    List<m_departments> targetList = mDepartmentsList.Where(x => x.IsChecked == true).ToList();

                    // 対象データなしのチェック
                    if (targetList.Count == 0)
                    {
                        ShowErrorMessages(MessageError.E0003, new[] { "一覧からデータ" });
                        return;
                    }

                    // 複数選択のチェック
                    if (targetList.Count > 1)
                    {
                        ShowErrorMessages(MessageError.E0014);
                        return;
                    }

                    foreach (m_departments target in targetList)
                    {
                        if (target.department_cd == "00000" && target.department_name == "ダミー")
                        {
                            ShowErrorMessages(MessageError.E0055, new[] { "ダミー部門は開くことが", "" });
                            return;
                        }
                    }

                    #region 編集チェック

                    // checkEditingTab is given the detail window's name, and a true result ends
                    // the command before any view is built.
                    if (TabCloseHelper.checkEditingTab(openParam.windowName))
                    {
                        return;
                    }

                    #endregion

                    Type vmCls = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                    Type viewCls = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                    object[] cArgsViewModel = { 1, targetList.First().id, myWindowName };

                    Views.Y_1_3_2Window view = (Views.Y_1_3_2Window)Activator.CreateInstance(viewCls);
                    object viewModel = Activator.CreateInstance(vmCls, BindingFlags.CreateInstance, null, cArgsViewModel, null);
                    view.DataContext = viewModel;
                    // Unlike OpenNewParamTab, this path always uses referenceWindowName, because
                    // it only ever opens an existing record.
                    OpenTabWithParam(referenceWindowName, view, true, null);

                }, IsCanExecuteOpenTabCheck));
            }
        }

        #endregion

        #region 一覧チェック

        /// <summary>
        /// 一覧の選択状態チェック
        /// </summary>
        /// <param name="procFlag">1:削除 2:開く</param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // procFlag 1 needs at least one ticked row, procFlag 2 needs only a non-empty list,
            // and any other value, including the default 0, returns false. Example: with 5 rows
            // and none ticked, mode 1 gives false and mode 2 gives true; with an empty or null
            // list every mode gives false.
            bool result = false;
            if (mDepartmentsList == null || mDepartmentsList.Count == 0)
            {
                return result;
            }

            int checkedCount = mDepartmentsList.Where(x => x.IsChecked == true).Count();
            switch (procFlag)
            {
                case 1:
                    if (checkedCount > 0)
                    {
                        result = true;
                    }
                    break;
                case 2:
                    result = true;
                    break;
            }
            return result;
        }

        #endregion

        #endregion
    }
}
