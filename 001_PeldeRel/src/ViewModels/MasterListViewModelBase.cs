/*
 * Provides the shared list-screen logic for master data lists, while a subclass supplies the rows,
 * the detail window type and the service calls through the abstract members. The constructor
 * stores three screen names and runs Initialize, which captures the UI dispatcher and starts
 * Search. Search fetches rows on a background task and reports HTTP-style failures in message
 * boxes shown through that dispatcher. When the total is over the configured limit, Search asks
 * the user whether to fetch every row again. Each loaded row gets a listener on its check
 * property, so the detail, tab and delete commands re-evaluate when a box is ticked; the detail
 * paths build view and view model by reflection from the detail screen name and open them as a
 * tab, and DeleteList removes the checked rows and then reruns Search. IsBusy is raised while a
 * fetch or delete runs, and while it is set LoadedCommand, OpenDetailCommand and DeleteCommand
 * skip their main work.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// マスタ一覧（Y_1_5_1 銀行・Y_2_1_1 取引先・Y_4_1_1 商品）のビューモデルの基底
    /// 画面ごとに異なるのは行の型、明細画面の型、呼び出すサービスと名称だけ
    /// </summary>
    public abstract class MasterListViewModelBase<TRow, TWindow> : ViewModelBase where TRow : System.ComponentModel.INotifyPropertyChanged where TWindow : System.Windows.FrameworkElement
    {
        #region 変数宣言

        /// <summary>
        /// Raw grid record last set through CurrentRow; it is cast to DataRecord to find the
        /// matching entry in Rows.
        /// </summary>
        object _currentRow;

        /// <summary>
        /// This list screen's name: prefix of the LoadedCommand lookup key, screen name in the
        /// delete operation log, and the last detail constructor argument from the default
        /// DetailParameters.
        /// </summary>
        private readonly string myWindowName;
        /// <summary>
        /// Detail screen name: suffix of the LoadedCommand key, base of the reflected ViewModel and
        /// Window type names, and the tab name when a new entry is opened.
        /// </summary>
        private readonly string nextWindowName;
        /// <summary>
        /// Tab name used when the detail screen opens an existing row rather than a new one.
        /// </summary>
        private readonly string referenceWindowName;

        /// <summary>
        /// Created lazily on the first read of LoadedCommand.
        /// </summary>
        Livet.Commands.ViewModelCommand _loadedCommand;

        /// <summary>
        /// Created on the first read of OpenDetailCommand; the per-row listeners raise
        /// CanExecuteChanged on this field directly.
        /// </summary>
        Livet.Commands.ViewModelCommand _openDetailCommand;

        /// <summary>
        /// Created on the first read of DeleteCommand; Search, CurrentRow and the per-row listeners
        /// raise CanExecuteChanged on this field directly.
        /// </summary>
        Livet.Commands.ViewModelCommand _deleteCommand;

        Livet.Commands.ViewModelCommand _closeCommand;

        /// <summary>
        /// Starts true and is replaced in Initialize by the authority setting for creating new
        /// data.
        /// </summary>
        private bool _isEnabled_AddNew = true;

        #endregion

        #region 画面構築処理
        protected MasterListViewModelBase(string windowName, string detailWindowName, string referenceDetailWindowName)
        {
            myWindowName = windowName;
            nextWindowName = detailWindowName;
            referenceWindowName = referenceDetailWindowName;
            // The three names are stored before Initialize because Initialize reads nextWindowName
            // for openParam and then starts Search.
            Initialize();
        }

        #region Loadイベント

        public override void Initialize()
        {
            // Started on a thread-pool task and not awaited, so Initialize goes on to the search
            // without waiting for this check.
            System.Threading.Tasks.Task.Run((Action)(() =>
            {
                base.AfterOpenReadOnlyCheck("削除");
            }));

            // 現在のスレッドを保持
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Assigned through the property setter, so the button binding is notified only when
            // the value actually changes.
            this.IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // Points openParam at the detail screen with no id; OpenNewParamTab and
            // OpenDetailCommand read openParam.windowName to find the types to create.
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = nextWindowName
            };
            // Search must come after CurrentDispatcher is set, because its continuations show
            // every message through that dispatcher.
            Search();
        }


        /// <summary>
        /// Loadイベント
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs on each load of the view and checks whether the detail screen left a return
                // code for this list.
                return _loadedCommand ??
                    (_loadedCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                       // 既に処理中の場合は抜ける
                       if (IsBusy) return;
                        // The key pairs the list and detail screen names, so a list named A with
                        // detail B looks up "A|B".
                        string key = myWindowName + "|" + nextWindowName;
                        // The entry, when present, carries the ReturnCode left by the detail
                        // screen.
                        var commonPageDataCol = (Models.Common.CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                        if (commonPageDataCol != null)
                        {
                            switch (commonPageDataCol.ReturnCode)
                            {
                                // Adding, changing and an update-date conflict all fall through to
                                // a single Search, so the list reflects what happened on the
                                // detail screen.
                                case (int)Enums.SystemSettingEnum.ReturnType.AddNew:
                                case (int)Enums.SystemSettingEnum.ReturnType.Change:
                                case (int)Enums.SystemSettingEnum.ReturnType.UpdateDateConflictError:
                                    // 再再表示
                                    Search();
                                    break;
                                // Back returns before the Remove below, so the entry stays under
                                // the key and is read again on the next load.
                                case (int)Enums.SystemSettingEnum.ReturnType.Back:
                                    return;
                                default:
                                    break;
                            }
                            // Removing the handled entry keeps the same return code from
                            // triggering another search on a later load.
                            PeldeRelWindow.CurrentProperties.Remove(key);
                        }
                    }));
            }
        }

        /// <summary>
        /// 一覧の行（画面ごとの一覧プロパティ）
        /// </summary>
        protected abstract List<TRow> Rows { get; set; }

        /// <summary>
        /// 選択行（画面ごとの選択行プロパティ）
        /// </summary>
        protected abstract TRow SelectedRow { get; set; }

        /// <summary>
        /// 行のチェック状態
        /// </summary>
        protected abstract bool IsChecked(TRow row);

        /// <summary>
        /// 行のチェック状態のプロパティ（変更の監視用）
        /// </summary>
        protected abstract System.Linq.Expressions.Expression<Func<bool>> IsCheckedProperty(TRow row);

        /// <summary>
        /// 行のチェック状態を設定する
        /// </summary>
        protected abstract void SetChecked(TRow row, bool value);

        /// <summary>
        /// 明細画面に渡す行のid
        /// </summary>
        protected abstract object RowId(TRow row);

        /// <summary>
        /// 削除確認メッセージに出す名称
        /// </summary>
        protected abstract string ItemName { get; }

        /// <summary>
        /// 一覧を取得する（all: 全件取得）
        /// </summary>
        protected abstract System.Threading.Tasks.Task<ApiResultModel> GetRowsAsync(bool all);

        /// <summary>
        /// チェックされた行を削除する
        /// </summary>
        protected abstract System.Threading.Tasks.Task<ApiResultModel> DeleteRowsAsync(List<TRow> rows);

        /// <summary>
        /// 明細画面のコンストラクタ引数（モード、id、この画面名）
        /// </summary>
        protected virtual object[] DetailParameters(int mode, object id)
        {
            // Subclasses may override this; OpenNewParamTab reads index 1 as the id when choosing
            // the tab name, so an override keeps the id at that index.
            return new object[] { mode, id, myWindowName };
        }

        /// <summary>
        /// 一覧の検索処理
        /// </summary>
        protected void Search()
        {
            // Created up front and reassigned inside the background task; the continuation reads
            // it only after that task has finished.
            ApiResultModel result = new ApiResultModel();
            // Holds the full-fetch result, filled only when the user chooses to fetch all rows
            // after the limit question.
            ApiResultModel result2 = new ApiResultModel();

            // 検索処理をバックグラウンドで実施する。
            var loadedTask = System.Threading.Tasks.Task.Run(async () =>
            {
                // IsBusy is raised inside the task, so it becomes true shortly after Search
                // returns rather than at once.
                IsBusy = true;

                // 一覧を取得
                result = await GetRowsAsync(false);
                
            });

            // ContinueWith is given no scheduler, so every message box and dialog below is routed
            // through CurrentDispatcher.Invoke.
            System.Threading.Tasks.Task.WhenAll(loadedTask).ContinueWith(resultTask =>
            {
                // IsCompleted is also true for faulted and cancelled tasks, so this block runs on
                // every outcome of the fetch.
                if (resultTask.IsCompleted)
                {
                    // An exception thrown inside the task shows the generic E0070 message, and
                    // Rows is left as it was.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatus.InternalServerError)
                    {

                        // Status 500 and above: the E0033 search-failure text followed by the
                        // server's error message.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowMessages(errMsgList,
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error,
                                                       MessageBoxDefaultButton.Button1);
                        });

                    }
                    else if (result.StatusCode >= (int)HttpStatus.BadRequest)
                    {
                        // Status 400 to 499 (the 500 range was caught above): E0033 plus the
                        // server message, or the E0070 text when that message is empty.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowMessages(errMsgList,
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error,
                                                       MessageBoxDefaultButton.Button1);
                        });

                    }
                    else
                    {

                        // Over the limit the user chooses: No keeps the first, limited result, and
                        // any other answer fetches again with GetRowsAsync(true) and shows that
                        // result.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // Filled inside the dispatcher call; Invoke is synchronous, so ret
                            // holds the answer before it is tested below.
                            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;

                            CurrentDispatcher.Invoke(() =>
                            {
                                // 検索可能件数のメッセージ
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });

                            // ｷｬﾝｾﾙ押下時
                            if (ret == System.Windows.Forms.DialogResult.No)
                            {
                                // Cleared here because this branch returns before the IsBusy reset
                                // at the end of the continuation.
                                IsBusy = false;
                                // データを格納
                                Rows = JsonConvert.DeserializeObject<List<TRow>>(result.ResponseBody);

                                // 明細に遷移可能か判定
                                _deleteCommand.RaiseCanExecuteChanged();

                                // A null body or an empty list gets no listeners; the commands
                                // still read Rows through IsSearchCheck.
                                if (Rows != null && Rows.Count() > 0)
                                {
                                    foreach (var model in Rows)
                                    {
                                        // Each handler is registered against the row's own check
                                        // property expression, so only changes to that property
                                        // fire it.
                                        var watcher1 = new PropertyChangedEventListener(model);
                                        watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                        // One listener per row re-evaluates the three commands
                                        // whenever that row's IsChecked changes, so button
                                        // enablement follows the check boxes without a rescan.
                                        watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                        watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                    }
                                }

                                // Shows the limit, not TotalCount: with a limit of 1000 and 1500
                                // matches, choosing No displays "1000" while the rows come from
                                // the first, limited response.
                                Total = CommonUtility.GetSearchCountLimit().ToString();
                                // Leaves the continuation early; IsBusy was already cleared above.
                                return;
                            }
                            else
                            {
                                // 全件取得
                                var loadedTask2 = System.Threading.Tasks.Task.Run(async () =>
                                {
                                    // Raised again for the second fetch and kept true until the
                                    // continuation of this full fetch clears it.
                                    IsBusy = true;
                                    // 一覧を全件取得
                                    result2 = await GetRowsAsync(true);

                                });

                                // This nested continuation is not awaited, so the outer
                                // continuation ends right after starting it.
                                System.Threading.Tasks.Task.WhenAll(loadedTask2).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // 画面全体に対するエラーメッセージ
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                            });
                                        }
                                        else if (result2.StatusCode >= (int)HttpStatus.InternalServerError)
                                        {

                                            // Unlike the first fetch, the 500-range message here
                                            // has no server error text appended.
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // 画面全体に対するエラーメッセージ
                                                ShowMessage.ShowMessages(errMsgList,
                                                                           MessageBoxButtons.OK,
                                                                           MessageBoxIcon.Error,
                                                                           MessageBoxDefaultButton.Button1);
                                            });

                                        }
                                        else if (result2.StatusCode >= (int)HttpStatus.BadRequest)
                                        {
                                            // Same 400-range handling as for the first fetch,
                                            // applied to result2.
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
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // 画面全体に対するエラーメッセージ
                                                ShowMessage.ShowMessages(errMsgList,
                                                                           MessageBoxButtons.OK,
                                                                           MessageBoxIcon.Error,
                                                                           MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else
                                        {
                                            // データを格納
                                            Rows = JsonConvert.DeserializeObject<List<TRow>>(result2.ResponseBody);

                                            // 明細に遷移可能か判定
                                            _deleteCommand.RaiseCanExecuteChanged();

                                            if (Rows != null && Rows.Count() > 0)
                                            {
                                                foreach (var model in Rows)
                                                {
                                                    var watcher1 = new PropertyChangedEventListener(model);
                                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                                }
                                            }

                                            // Total here is the full fetch's own TotalCount, e.g.
                                            // "1500" in the example above.
                                            Total = result2.TotalCount.ToString();
                                        }

                                        // Cleared after every outcome of the full fetch, errors
                                        // included.
                                        IsBusy = false;
                                    }
                                });
                                // Skips the outer IsBusy reset, which would otherwise clear the
                                // flag while the full fetch is still running.
                                return;
                            }
                        }
                        else
                        {
                            // データを格納
                            Rows = JsonConvert.DeserializeObject<List<TRow>>(result.ResponseBody);

                            // Within the limit the first response is used as it is, with the same
                            // three listeners on each row.
                            if (Rows != null && Rows.Count() > 0)
                            {
                                foreach (var model in Rows)
                                {
                                    var watcher1 = new PropertyChangedEventListener(model);
                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                    watcher1.RegisterHandler(IsCheckedProperty(model), (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                }
                            }

                            // Within the limit Total is the server's count, e.g. "250" for 250
                            // matches under a limit of 1000.
                            Total = result.TotalCount.ToString();
                        }

                    }
                    // Cleared on every outcome of the first fetch, including errors and the No
                    // choice, except the full fetch, whose own continuation clears it.
                    IsBusy = false;
                }
            });

        }   
       
        #endregion

        #region 明細遷移処理

        /// <summary>
        /// タブの新規作成が可能かを判定する
        /// </summary>
        /// <returns></returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Flag 2 is true whenever Rows has any entry, checked or not, so a tab can open as
            // soon as a search has returned rows.
            return IsSearchCheck(procFlag: 2);
        }

        /// <summary>
        /// Opens the detail screen as a tab: empty for AddNew, or loaded with the id of SelectedRow
        /// for any other return type.
        /// </summary>
        public override void OpenNewParamTab(Enums.SystemSettingEnum.ReturnType returnType)
        {
            // 修正は必須選択
            if (returnType == Enums.SystemSettingEnum.ReturnType.Change && SelectedRow == null)
            {
                // Change with no grid selection does nothing and shows no message.
                return;
            }

            // Types are looked up by name: a detail screen named X needs
            // PeldeRel.ViewModels.XViewModel and PeldeRel.Views.XWindow, and Type.GetType returns
            // null when a name is not found.
            Type Window_ViewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type Window_View = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // Constructor arguments in order: 0 for a new entry or 1 for an existing one, the row
            // id (null when new), and this screen's name.
            object[] param = DetailParameters(returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? null : RowId(SelectedRow));
            // The view is created through a public parameterless constructor and must be a
            // TWindow, or the cast throws.
            TWindow nextWin = (TWindow)Activator.CreateInstance(Window_View);
            // The view model constructor is picked to match the param array, so its parameter list
            // has to fit what DetailParameters returns.
            var viewmodel = Activator.CreateInstance(Window_ViewModel, System.Reflection.BindingFlags.CreateInstance, null, param, null);
            nextWin.DataContext = viewmodel;
            // A new entry opens under nextWindowName and an existing row under
            // referenceWindowName, so the two kinds of tab use different tab names.
            if (param[1] == null)
                OpenTabWithParam(openParam.windowName, nextWin);
            else
                OpenTabWithParam(referenceWindowName, nextWin);
        }
        #endregion

        #region 明細ボタン押下時処理

        /// <summary>
        /// 明細ボタン押下でタブ遷移
        /// </summary>
        public Livet.Commands.ViewModelCommand OpenDetailCommand
        {
            get
            {
                // Runs only when IsOpenDetailBtnEnable allows it, which is whenever Rows has any
                // entry.
                return _openDetailCommand ??
                    (_openDetailCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            // openParam is pointed back at the detail screen before its name is
                            // read below.
                            openParam = new OpenWindowParameter
                            {
                                id = null,
                                windowName = nextWindowName
                            };

                            // Checked rows, not the grid selection, decide which row opens on this
                            // path.
                            var checkList = Rows
                           .Where(x => IsChecked(x))
                           .ToList();

                            // None checked and several checked get different messages; exactly one
                            // checked row is opened.
                            if (checkList.Count == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "一覧からデータ" });
                                return;
                            }

                            // Two or more checked rows get E0014; only a single checked row can be
                            // opened.
                            if (checkList.Count > 1)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0014, null);
                                return;
                            }

                            // The checked rows are counted again here, and any count other than
                            // one shows E0039.
                            if (Rows.Where(x => IsChecked(x)).Count() != 1)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0039, new string[] { "ステータス", "未設定", "「明細を開く」" });
                                return;
                            }

                            // Same name-based type lookup as in OpenNewParamTab.
                            Type Window_ViewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                            Type Window_View = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                            // Mode 1 opens the single checked row as an existing entry.
                            object[] param = DetailParameters(1, RowId(checkList.First()));

                            TWindow nextWin = (TWindow)Activator.CreateInstance(Window_View);
                            var viewmodel = Activator.CreateInstance(Window_ViewModel, System.Reflection.BindingFlags.CreateInstance, null, param, null);
                            nextWin.DataContext = viewmodel;
                            // Always opened under referenceWindowName, since this path always
                            // shows an existing row.
                            OpenTabWithParam(referenceWindowName, nextWin);

                        }
                    }, () => IsOpenDetailBtnEnable()));
            }
        }
        #endregion

        #region 削除ボタン押下処理

        /// <summary>
        /// 削除ボタン押下処理
        /// </summary>
        public Livet.Commands.ViewModelCommand DeleteCommand
        {
            get
            {
                // Runs only when at least one row is checked and IsCanControlCheck also passes.
                return _deleteCommand ??
                    (_deleteCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // The operation log is written before the busy check, so it is recorded
                        // even when the click is then ignored.
                        AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");

                        // 既に処理中の場合は抜ける
                        if (!IsBusy)
                        {
                            // 削除対象データが存在しない場合、削除不可メッセージを表示して制御を戻す
                            if (Rows == null || Rows.Count() == 0)
                            {
                                // With no rows at all there is nothing to delete.
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                                return;
                            }
                            // 削除対象データが存在しない場合、削除不可メッセージを表示して制御を戻す
                            if (Rows.Where(r => IsChecked(r)).Count() == 0)
                            {
                                // Rows exist but none is checked, which shows the same E0003
                                // message.
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                                return;
                            }


                            // 削除確認メッセージ
                            if (ShowMessage.OpenDeleteConfirmDialg(ItemName) == DialogResult.Yes)
                            {
                                // Only a Yes answer deletes; any other answer leaves the list
                                // unchanged.
                                DeleteList();
                            }
                        }
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// Deletes every checked row in one service call, then reports the outcome through the
        /// dispatcher.
        /// </summary>
        public void DeleteList()
        {
            // Reassigned inside the background task and read in the continuation after it
            // finishes.
            ApiResultModel result = new ApiResultModel();

            // Raised on the calling thread before the task starts, so DeleteCommand ignores
            // further clicks until the continuation clears it.
            IsBusy = true;

            // The row list is taken on the calling thread before the background call, so it holds
            // the rows checked when the user confirmed.
            List<TRow> delList = this.Rows.Where(x => IsChecked(x) == true).ToList();

            // 削除処理をバックグラウンドにて実施。
            var loadedTask = System.Threading.Tasks.Task.Run(async () =>
            {
                // All checked rows go to the service in one call.
                result = await DeleteRowsAsync(delList);
            });

            System.Threading.Tasks.Task.WhenAll(loadedTask).ContinueWith(taskResult =>
            {

                // Runs on every outcome, because IsCompleted is true for faulted tasks too.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatus.InternalServerError)
                    {
                        // 500 range: E0033 with "削除" and no server error text.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowMessages(errMsgList,
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error,
                                                       MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode == (int)HttpStatus.NotFound)
                    {
                        // 404 is tested before the general 400 range, so it gets E0067 instead of
                        // the generic failure list.
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 排他エラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0067, null);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatus.BadRequest)
                    {
                        // Other 400-range codes: E0033 plus the server message, or the E0070 text
                        // when that message is empty.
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
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対するエラーメッセージ
                            ShowMessage.ShowMessages(errMsgList,
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error,
                                                       MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        // Success needs a non-null body; a success status with no body shows no
                        // message and does not reload the list.
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対する完了メッセージ
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null);
                        });

                        // 再表示
                        Search();
                    }
                    // Cleared after every outcome of the delete.
                    IsBusy = false;
                }
            });
        }

        #endregion


        #region「閉じる」ボタン押下時処理

        public Livet.Commands.ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // Delegates to CloseClick; this command has no busy check and no
                        // CanExecute condition.
                        CloseClick();
                    }));
            }
        }

        #endregion
        #endregion

        #region その他メソッド

        /// <summary>
        /// True whenever Rows has any entry, so the no-check and several-check cases are reported
        /// by messages in OpenDetailCommand instead of by a disabled button.
        /// </summary>
        public bool IsOpenDetailBtnEnable()
        {
            return (IsSearchCheck(2));
        }

        /// <summary>
        /// The delete part of DeleteCommand's CanExecute: true only when at least one row is
        /// checked.
        /// </summary>
        private bool IsCanExecuteDeleteCheck()
        {
            return (IsSearchCheck(1));
        }

        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                // No notification is raised when the value is unchanged.
                if (_isEnabled_AddNew == value)
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged(() => IsEnabled_AddNew);
            }
        }

        /// <summary>
        /// 押下可能（検索後の）ボタンの条件を定義
        /// </summary>
        /// <param name="procFlag">0：集計、1：削除、2：明細</param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Starts false, which is also the result for procFlag 0 and any value other than 1 or
            // 2.
            bool dataCheck = false;

            // No rows means false whatever the flag, so delete and detail are both disabled before
            // a search returns data.
            if (Rows == null || Rows.Count == 0)
            {
                return dataCheck;
            }

            //全件確認
            //IsCheckedがtrueのものが1つ以上の場合
            int count = Rows
            .Where(x => IsChecked(x))
            .Count();

            // Example: three rows with none checked give false for flag 1 and true for flag 2;
            // checking one of them makes flag 1 true as well.
            switch (procFlag)
            {
                //削除
                case 1:
                    if (count > 0)
                    {
                        dataCheck = true;
                    }
                    break;
                //明細
                case 2:
                    // Detail stays enabled whatever the count; OpenDetailCommand itself demands
                    // exactly one checked row.
                    dataCheck = true;
                    break;
                default:
                    break;
            }

            //戻り値を返却
            return dataCheck;
        }

        /// <summary>
        /// チェックボックスオン
        /// </summary>
        public override void CheckOn()
        {
            if (Rows != null && Rows.Count > 0)
            {
                // ToList forces the lazy Select to run, so SetChecked is called on every row; the
                // returned list is discarded.
                Rows.Select(x => { SetChecked(x, true); return true; }).ToList();
            }
        }

        /// <summary>
        /// チェックボックスオフ
        /// </summary>
        public override void CheckOff()
        {
            if (Rows != null && Rows.Count > 0)
            {
                // Same forced evaluation, clearing every row's check; each change fires that row's
                // listeners when it has them.
                Rows.Select(x => { SetChecked(x, false); return false; }).ToList();
            }
        }
        #endregion


        #region 画面プロパティ
        /// <summary>
        /// Bound to the grid's active record; setting it updates SelectedRow, which OpenNewParamTab
        /// uses for Change.
        /// </summary>
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                if (value != null)
                {
                    _currentRow = value;
                    // DataItemIndex is used as an index into Rows, so the grid's data source must
                    // be this same list in the same order; a null value is ignored and the
                    // previous selection stays.
                    int rowIndex = ((DataRecord)this._currentRow).DataItemIndex;
                    // The cast above throws unless the grid passes a DataRecord, and an index
                    // outside Rows throws here.
                    this.SelectedRow = this.Rows[rowIndex];
                    // The delete and tab commands re-evaluate after the selection moves.
                    _deleteCommand.RaiseCanExecuteChanged();
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    // Notification is raised only for non-null values, since a null assignment
                    // changes nothing.
                    this.RaisePropertyChanged(() => this.CurrentRow);
                }
            }
        }
        #endregion
    }
}
