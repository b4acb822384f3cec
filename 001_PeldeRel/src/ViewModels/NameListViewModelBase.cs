/*
 * Provides the shared behaviour of the name-list screens: a subclass supplies the row type, the
 * service calls and the per-row accessors, and this base loads, edits, validates, saves and
 * deletes the list through them. Loading runs GetNamesAllAsync on a pool task. A continuation then
 * checks the status code, may offer to refetch past the search limit, deserializes the JSON into
 * Rows sorted by Order and attaches change listeners. Toolbar actions (add, move, copy, paste,
 * check) rebuild Rows and renumber Order in memory, and moves and pastes mark rows as changed.
 * IsEditing reads those flags so that a reload, a type switch or a delete asks before dropping
 * edits. Save posts rows and reloads on success, and delete sends saved ids and then drops the
 * checked rows locally; continuations show their message boxes through the dispatcher captured in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 名称一覧（Y_5_1 顧客関連名称・Y_5_2 見出名称・Y_5_4 集計区分名称）のビューモデルの基底
    /// 画面ごとに異なるのは行の型、名称区分、呼び出すサービス、一覧のプロパティ名とラベルだけ
    /// </summary>
    public abstract class NameListViewModelBase<TRow> : ViewModelBase where TRow : class, INotifyPropertyChanged, new()
    {
        /// <summary>
        /// Current name category. SearchNameList passes it as int to GetNamesAllAsync, and
        /// AddRowBottom writes it into every row as a byte.
        /// </summary>
        private int _nameType = 0;
        /// <summary>
        /// Stays null until Initialize assigns the first label, and Reload does nothing while it is
        /// null.
        /// </summary>
        private string _txtNameType = null;
        /// <summary>
        /// Window name used by CloseClick and as the window key in every operation log entry.
        /// </summary>
        private readonly string myWindowName;


        /// <summary>
        /// Initialize copies this into TxtNameType right after SetNameTypeLabels, so the label
        /// shown first is whatever that call leaves here.
        /// </summary>
        public string LblNameType1 { get; set; }

        #region 画面ごとの処理
        /// <summary>
        /// 一覧（画面ごとのバインド先プロパティ）
        /// </summary>
        protected abstract List<TRow> Rows { get; set; }

        /// <summary>
        /// コピー対象行（画面ごとのバインド先プロパティ）
        /// </summary>
        protected abstract TRow CurrentRow { get; set; }

        /// <summary>
        /// 名称区分の初期値
        /// </summary>
        protected abstract int InitialNameType { get; }

        /// <summary>
        /// 貼り付けエラーに出す名称
        /// </summary>
        protected abstract string ItemName { get; }

        /// <summary>
        /// 名称区分ボタンのラベルを設定する
        /// </summary>
        protected abstract void SetNameTypeLabels();

        /// <summary>
        /// 名称一覧を取得する
        /// </summary>
        protected abstract Task<ApiResultModel> GetNamesAllAsync(int nameType, int? limit = null);

        /// <summary>
        /// 名称を登録する
        /// </summary>
        protected abstract Task<ApiResultModel> PostNamesAsync(List<TRow> rows);

        /// <summary>
        /// 名称を削除する
        /// </summary>
        protected abstract Task<ApiResultModel> DeleteNamesAsync(List<int> idList);

        /// <summary>
        /// 行の個別バリデーション
        /// </summary>
        protected abstract bool IsRegistValid(TRow row);

        /// <summary>
        /// 行の各項目の読み書き
        /// </summary>
        protected abstract int? RowId(TRow row);
        /// <summary>
        /// Checked flag: selects rows for delete, move, copy and paste, and picks the insert
        /// position for a new row.
        /// </summary>
        protected abstract bool IsChecked(TRow row);
        protected abstract void SetChecked(TRow row, bool value);
        /// <summary>
        /// Must be a property expression on the given row, because setListener hands it to
        /// PropertyChangedEventListener.RegisterHandler to re-query the delete command when the
        /// flag changes.
        /// </summary>
        protected abstract Expression<Func<bool>> IsCheckedProperty(TRow row);
        /// <summary>
        /// Changed flag: IsEditing reads it, only changed rows go through IsRegistValid, and
        /// setListener clears it on every load.
        /// </summary>
        protected abstract bool IsChanged(TRow row);
        protected abstract void SetChanged(TRow row, bool value);
        protected abstract string NameValue(TRow row);
        protected abstract void SetNameValue(TRow row, string value);
        /// <summary>
        /// Same as IsCheckedProperty, but for the name; a change re-queries the save command, which
        /// reruns the duplicate check.
        /// </summary>
        protected abstract Expression<Func<string>> NameValueProperty(TRow row);
        /// <summary>
        /// Sort key: Rows is ordered by it after each load, insert and move.
        /// </summary>
        protected abstract int Order(TRow row);
        protected abstract void SetOrder(TRow row, int value);
        protected abstract void SetNameType(TRow row, byte value);
        protected abstract void SetError(TRow row, bool value);
        protected abstract void SetToolTip(TRow row, string value);

        /// <summary>
        /// 名称区分を切り替えて一覧を再取得する
        /// </summary>
        /// <param name="nameType">名称区分</param>
        /// <param name="label">名称区分のラベル</param>
        protected void ChangeNameType(int nameType, string label)
        {
            // Switching type reloads the list and drops unsaved edits, so the user confirms first.
            if (IsEditing())
            {
                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006, null) == System.Windows.Forms.DialogResult.No)
                { return; }
            }
            // Both fields must be set before SearchNameList, which reads _nameType when it builds
            // its request.
            _nameType = nameType;
            TxtNameType = label;
            SearchNameList();
        }
        #endregion

        #region Property
        /// <summary>
        /// 名称区分テキスト
        /// </summary>
        public string TxtNameType
        {
            get { return _txtNameType; }
            set
            {
                // Raises the change only when the text actually differs.
                if (_txtNameType != value)
                {
                    _txtNameType = value;
                    RaisePropertyChanged("TxtNameType");
                }
            }
        }

        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first access. The same command instance is then returned each time.
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => CloseClick(myWindowName));
                return _closeCommand;
            }
        }

        private ViewModelCommand _saveCommand;
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new ViewModelCommand(() =>
                    {
                        // The click is logged before the busy check, so a click made while a
                        // request is running is still logged.
                        AddOperationLog(myWindowName, ClickEvents.Save.ToString(), FormTitle + "登録");
                        if (IsBusy)
                        { return; } else { SaveNames(); }
                    }, () => IsCanControlCheck() && IsCanExecValidateCheck());
                return _saveCommand;
            }
        }
        
        private ViewModelCommand _deleteCommand;
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(myWindowName, ClickEvents.Delete.ToString(), FormTitle + "削除");
                        if (IsBusy)
                            return;
                        // Asks only when some row has its changed flag; with no edits the delete
                        // dialog in DeleteNamesList is the only prompt.
                        if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "削除") == System.Windows.Forms.DialogResult.No)
                            return;
                        this.DeleteNamesList();
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                return _deleteCommand;
            }
        }

		private ViewModelCommand _addRowBottomCommand;
        /// <summary>
        /// Lazily created like the other toolbar commands below. Each wraps a public method of this
        /// class.
        /// </summary>
        public ViewModelCommand AddRowBottomCommand { get { return _addRowBottomCommand ?? (_addRowBottomCommand = new ViewModelCommand(AddRowBottom)); } }

        private ViewModelCommand _reloadCommand;
        public ViewModelCommand ReloadCommand { get { return _reloadCommand ?? (_reloadCommand = new ViewModelCommand(Reload)); } }

        private ViewModelCommand _moveUpCommand;
        public ViewModelCommand MoveUpCommand { get { return _moveUpCommand ?? (_moveUpCommand = new ViewModelCommand(MoveUp)); } }

        private ViewModelCommand _moveDownCommand;
        public ViewModelCommand MoveDownCommand { get { return _moveDownCommand ?? (_moveDownCommand = new ViewModelCommand(MoveDown)); } }

        private ViewModelCommand _copyCommand;
        public ViewModelCommand CopyCommand { get { return _copyCommand ?? (_copyCommand = new ViewModelCommand(RowCopy)); } }

        private ViewModelCommand _pasteCommand;
        public ViewModelCommand PasteCommand { get { return _pasteCommand ?? (_pasteCommand = new ViewModelCommand(RowPaste)); } }

        /// <summary>
        /// Bound enable state for adding rows. Initialize sets it from
        /// ControlAuthority.IsNewDataMakeControl.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                if (_isEnabled_AddNew == value)
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        #endregion

        #region constructor
        /// <summary>
        /// 名称一覧画面の共通処理を構築する
        /// </summary>
        /// <param name="windowName">画面名</param>
        protected NameListViewModelBase(string windowName)
        {
            myWindowName = windowName;
            // Captures the dispatcher of the constructing thread; background continuations use it
            // to show message boxes.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize runs inside this base constructor, so the subclass overrides it calls
            // (SetNameTypeLabels, InitialNameType, GetNamesAllAsync) execute before the subclass
            // constructor body. They must not rely on state set there.
            this.Initialize();
        }

        #endregion

        #region override method
        public override void Initialize()
        {
            // The read-only check is started on a pool thread and not awaited, so loading
            // continues without waiting for it.
            Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });
            // The add-row permission is taken from ControlAuthority once, at initialization.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // SearchNameList only starts its request and returns at once, so the IsBusy =
            // false below runs before data arrives. The search itself sets IsBusy while it is
            // loading.
            IsBusy = true;
            //各名称を画面表示(センスと同じ）
            SetNameTypeLabels();
            //初期値
            _nameType = InitialNameType;
            // Shows the first category label together with the initial category before the first
            // search.
            TxtNameType = LblNameType1;

            SearchNameList();
            IsBusy = false;
		}

		/// <summary>
		/// 名称一覧を取得する 
		/// </summary>
		private void SearchNameList()
        {
            // Both results are captured by the lambdas below: the pool tasks write them and the
            // continuations read them afterwards.
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            
            // GetNamesAllAsync is called with no limit argument, so limit stays null for the first
            // request.
            var task = Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await GetNamesAllAsync((int)_nameType);

                });

            // WhenAll over a single task just gives a task to continue from. The continuation runs
            // after success, fault or cancel alike.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                // IsCompleted is also true for faulted and canceled tasks, so the IsFaulted test
                // below is what separates an exception from a response.
                if (resultTask.IsCompleted)
                {
                    // An exception thrown by GetNamesAllAsync shows only the generic E0070 error
                    // and then falls through to clear IsBusy.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        //通信またはサーバーエラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        //処理失敗
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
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
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        });
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        //取得件数が設定された最大表示件数を超える場合
                        System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                        });
                        // No keeps the first response, the one fetched with limit null.
                        if (ret == System.Windows.Forms.DialogResult.No)
                        {
                            IsBusy = false;
                            SetNamesList(result);
                            // In this branch Total shows the limit value instead of
                            // param.TotalCount, which SetNamesList wrote a line earlier.
                            Total = CommonUtility.GetSearchCountLimit().ToString();
                            return;
                        }
                        else
                        {
                            // Yes refetches with limit 0 and handles the second response in its
                            // own continuation.
                            var task2 = Task.Run(async () =>
                            {
                                IsBusy = true;
                                result2 = await GetNamesAllAsync((int)_nameType, 0);
                            });

                            Task.WhenAll(task2).ContinueWith((resultTask2) =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                        });
                                    }
                                    else if (result2.StatusCode >= 500)
                                    {
                                        //通信またはサーバーエラー
                                        var errMsgList = new List<string>();
                                        // Unlike the first response, the server's ErrorMessage is
                                        // not added to the list for a 5xx here.
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                        });
                                    }
                                    else if (result2.StatusCode >= 400)
                                    {
                                        //処理失敗
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                        if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                        {
                                            errMsgList.Add(result2.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                        });
                                    }
                                    else
                                    {
                                        // On success the full result replaces the list, and Total
                                        // shows its TotalCount.
                                        SetNamesList(result2);
                                    }
                                    // The inner continuation owns clearing IsBusy on this path.
                                    IsBusy = false;
                                }
                            });
                            // Returning here skips the outer IsBusy = false, so the busy state
                            // lasts until the second request finishes.
                            return;
                        }
                    }
                    else
                    {
                        SetNamesList(result);
                    }
                    IsBusy = false;
                }
            });
        }


        private void SetNamesList(ApiResultModel param)
        {
            // ResponseBody must be a JSON array of TRow. A null body gives a null list,
            // and OrderBy then throws.
            var list = JsonConvert.DeserializeObject<List<TRow>>(param.ResponseBody);
            // Rows are sorted by their Order value, so the grid shows the stored order whatever
            // the JSON order.
            Rows = list.OrderBy(x => Order(x)).ToList<TRow>();
            // Null-conditional because the commands are created lazily and may not exist yet when
            // the first load finishes.
            _deleteCommand?.RaiseCanExecuteChanged();
            // Attaches the listeners and clears every row's changed flag, so a freshly loaded list
            // counts as unedited.
            this.setListener();
            // Called for its side effect of marking duplicate names on the rows; the result is
            // ignored here.
            IsCanExecValidateCheck();
            _saveCommand?.RaiseCanExecuteChanged();
            // Total shows the server's TotalCount, not the number of rows deserialized.
            Total = param.TotalCount.ToString();
        }

        /// <summary>
        /// 変更チェック用プロパティ情報取得(リフレクション)
        /// </summary>
        private void setListener()
        {
            // Runs after every load and after AddRowBottom, and each run attaches new listeners to
            // all current rows.
            if (Rows != null && Rows.Count() > 0)
            {
                foreach (var model in Rows)
                {
                    var listener = new PropertyChangedEventListener(model);

                    // Checking or unchecking a row re-queries the delete command, whose enablement
                    // depends on at least one row being checked.
                    listener.RegisterHandler(IsCheckedProperty(model), (s, e) =>
                    {
                        _deleteCommand.RaiseCanExecuteChanged();
                    });

                    // Editing a name re-queries the save command, which reruns the duplicate and
                    // row validation.
                    listener.RegisterHandler(NameValueProperty(model), (s, e) =>
                    {
                        _saveCommand.RaiseCanExecuteChanged();
                    });
                    
                    //「検索」時に、「名称」を変更フラグをオフにする
                    SetChanged(model, false);
                }
            }
        }
        

        /// <summary>
        /// 登録前チェック
        /// </summary>
        /// <returns>チェック結果 true:エラーなし false:エラーあり</returns>
        private bool IsCanExecValidateCheck()
		{
			// An empty or null list returns false, so the save command stays disabled.
			bool ret = false;

			if (Rows == null || Rows.Count == 0)
			{
				// 一覧に何もない場合はチェックしない
				return ret;
			}

			// 区分名称
			var nm = "名称";

			// cnt2 tracks the index of tbl in Rows; it is incremented in both branches so that a
			// row is never compared with itself.
			int cnt2 = 0;
			bool isSameVal = true;
			//バリデーション結果リセット
			foreach (TRow model in Rows)
			{
				// Errors are cleared on every row first, so marks from a previous check do not
				// linger.
				SetError(model, false);
				SetToolTip(model, "");
			}
			foreach (TRow tbl in Rows)
			{
				//空はチェックしない
				if (!string.IsNullOrWhiteSpace(NameValue(tbl)))
				{
					// The inner loop stops before the last row, but each pair is still found once
					// tbl reaches the later row. For names A, B, A, the pass with tbl at index 2
					// matches index 0 and marks both. The comparison is exact and case-sensitive,
					// so "A" and "A " count as different.
					for (var i = 0; i < Rows.Count - 1; i++)
					{
						if (NameValue(Rows[i]) == NameValue(tbl) && cnt2 != i)
						{
							//重複チェック
							var strErrmsg = ShowMessage.GetErrorMessage(MessageError.E0077, nm);
							SetError(Rows[i], true);
							SetToolTip(Rows[i], strErrmsg);
							SetError(tbl, true);
							SetToolTip(tbl, strErrmsg);
							isSameVal = false;
						}
					}
					cnt2++;
				}
				else
				{
					cnt2++;
				}
			}
			// Duplicates stop the check before the per-row rules run.
			if (!isSameVal)
			{
				return isSameVal;
			}

			
			// Only rows with the changed flag get IsRegistValid, and the first failing row ends
			// the check with false.
			foreach (var tbl in Rows.Where(x => IsChanged(x)))
			{
				//個別バリデーションチェック
				if (!IsRegistValid(tbl))
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// 名称の更新(レスポンスはクラス名の取得処理と同じ)
        /// </summary>
        private void SaveNames()
        {
            List<string> errMsgList;
            //更新対象アイテム
            List<TRow> targetList = Rows.Where(x => RowId(x) > 0 || NameValue(x) != null).ToList();

            // When every row is a new row with a null name, nothing is sent and E0008 is shown.
            if (targetList.Count < 1)
            {
                //対象レコードなし
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            //確認メッセージ
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, "表示されている名称", "登録") == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            var result = new ApiResultModel();
            // IsBusy goes on before the request and is cleared in the continuation once the result
            // is handled.
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                //更新
                result = await PostNamesAsync(targetList);
            });

            // Errors from the post are shown through the dispatcher, and the list stays as edited
            // so the user can retry.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        //通信またはサーバーエラー
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        //処理失敗
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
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
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        });
                    }
                    else
                    {
                        // After a successful post the list is fetched again, which replaces Rows
                        // and clears the changed flags.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                        });
                        SearchNameList();
                    }
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// 削除更新処理 要否確認[_deleteCommand]
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteDeleteCheck()
        {
            // Flag 1 makes IsSearchCheck return true as soon as any row is checked.
            return IsSearchCheck(1);
        }
        /// <summary>
        /// 削除対象を表示から除外
        /// </summary>
        private void DeleteListItems()
        {
            // Keeps the unchecked rows. The rows that remain keep their Order values, so orders 0,
            // 1, 2 with row 1 removed become 0, 2 until a move renumbers them.
            var delItems = Rows.Where(w => !IsChecked(w)).ToList();
            Rows = delItems;
            // Total is recounted from the rows left in memory rather than taken from the server.
            Total = Rows.Count().ToString();
            _deleteCommand.RaiseCanExecuteChanged();
            _saveCommand.RaiseCanExecuteChanged();
        }
        //名称削除
        private void DeleteNamesList()
        {
            // An empty list stops with E0008 before any confirmation.
            if (Rows.Count < 1)
            {
                //変更データなし
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            //確認メッセージ
            if (ShowMessage.OpenDeleteConfirmDialg("名称", true) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            var result = new ApiResultModel();
            // Only checked rows that already have an id above 0 are sent to the server, and
            // checked rows that were never saved are just dropped from view.
            List<int> delItems = Rows.Where(x => IsChecked(x) && RowId(x) > 0).Select(x => RowId(x) ?? 0).ToList();
            // When only unsaved rows are checked, no request is made: the success message appears
            // and the rows are removed locally.
            if (!delItems.Any())
            {
                //登録済みの削除対象がない場合は表示から除外のみ
                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                //削除対象を表示から除外
                DeleteListItems();
                return;
            }
            // IsBusy stays set until the delete continuation has handled the result.
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                //削除
				result = await DeleteNamesAsync(delItems);
			});

			Task.WhenAll(task).ContinueWith((resultTask) =>
			{
				if (resultTask.IsCompleted)
				{
					if (resultTask.IsFaulted)
					{
						CurrentDispatcher.Invoke(() =>
						{
							ShowMessage.ShowErrorMessages(MessageError.E0070);
						});
					}
					else if (result.StatusCode >= 500)
					{
						//通信またはサーバーエラー
						var errMsgList = new List<string>();
						errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
						errMsgList.Add(result.ErrorMessage);
						CurrentDispatcher.Invoke(() =>
						{
							ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						});
					}
					else if (result.StatusCode == 404)
					{
						//404Not Found(対象データがない)
						CurrentDispatcher.Invoke(() =>
						{
							ShowMessage.ShowErrorMessages(MessageError.E0067);
						});
					}
					else if (result.StatusCode >= 400)
					{
						//処理失敗
						var errMsgList = new List<string>();
						errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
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
							ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						});
					}
					else
					{
						// On success every checked row is removed from view, the unsaved ones
						// included; on any failure the list is left as it was.
						CurrentDispatcher.Invoke(() =>
						{
							ShowMessage.ShowInfoMessages(MessageInformation.I0001);
						});
						//削除対象を表示から除外
						DeleteListItems();
					}
					IsBusy = false;
				}
			});
		}

		/// <summary>
		/// 一覧最終行に新規行を追加する
		/// </summary>
		public void AddRowBottom()
        {
            // A null list does nothing at all, not even the save re-query at the end.
            if (Rows != null)
            {
                //選択行が複数なら処理しない
                if (Rows.Where(x => IsChecked(x)).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                var list = new List<TRow>();
                // Index of the new row after sorting; the grid scrolls to it.
                int checkRow = 0;
                //表示一覧にデータがあれば
                if (Rows.Count > 0)
                {
                    int checkRow2 = 0;
                    // With exactly one checked row the new row goes right below it; with none it
                    // goes after the last row.
                    if (Rows.Where(x => IsChecked(x)).Count() == 1)
                    {
                        //選択行があれば
                        //checkRow2  //追加先
                        //checkRow   //最大行
                        for (int ichk = 0; ichk < Rows.Count(); ichk++)
                        {
                            if (IsChecked(Rows[ichk]))
                                checkRow2 = ichk;
                        }
                    }
                    else
                    {
                        //ない場合は最後に追加
                        checkRow2 = Rows.Count() - 1;
                    }
                    // ichks2 becomes 1 once the new row is inserted, so each later row's Order is
                    // shifted down by one.
                    int ichks2 = 0;
                    //追加時に自動でソートされるため最初にやっておく
                    for (int i = 0; i < Rows.Count(); i++)
                    {
                        list.Add(Rows[i]);
                        // Every copied row, not only the new one, gets the current name category
                        // written into it.
                        SetNameType(list[i + ichks2], (byte)_nameType);
                        //追加対象を探す
                        SetOrder(list[i + ichks2], i + ichks2);
                        if (checkRow2 == i)
                        {
                            // The code then treats list[i + 1], the element after the rows copied
                            // so far, as the new row. Example: three rows with row 1 checked give
                            // orders R0=0, R1=1, new=2, R2=3, and checkRow becomes 2.
                            list = ToolBarHelper.AddLine<TRow>(list, false, true);
                            SetNameType(list[i + 1], (byte)_nameType);
                            SetOrder(list[i + 1], i + 1);
                            ichks2 = 1;
                        }
                    }
                    //最大値を取得
                    checkRow = checkRow2 + 1;
                }
                else
                {
                    //追加
                    list = ToolBarHelper.AddLine<TRow>(list, false, true);
                    //変更対象に詰める
                    SetNameType(list[0], (byte)_nameType);
                    SetOrder(list[0], 0);
                    checkRow = 0;
                }
                // Sorting by the assigned Order puts the new row right below its anchor.
                Rows = list.OrderBy(x => Order(x)).ToList();
                // setListener also clears the changed flags of all rows, including the new one.
                this.setListener();
                Total = Rows.Count().ToString();
                
                // This needs grdNames, which is set by grd_Loaded. Records is indexed after
                // the list has been replaced.
                this.grdNames.BringRecordIntoView(this.grdNames.Records[checkRow]);
                // Reruns the duplicate marking so the new row's error state is refreshed.
                IsCanExecValidateCheck();
                _saveCommand.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// 選択されたタブの情報を再表示する
        /// </summary>
        public void Reload()
        {
            // Nothing is loaded until Initialize has set the first label.
            if (_txtNameType == null)
                return;
            // The edit check, the confirmation and the new search all run on a pool thread.
            Task.Run(() =>
            {
                if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "更新") == System.Windows.Forms.DialogResult.No)
                { return; }
                SearchNameList();
            });
        }

		/// <summary>
		/// 行を上に移動する
		/// </summary>
        public void MoveUp()
        {
            if (Rows == null)
            {
                return;
            }
            else
            {
                // Only a single checked row is moved; more gives E0014 and none gives E0013.
                if (Rows.Where(x => IsChecked(x)).Count() == 1)
                {
                    int checkRow = 0;
                    //どの行にあるかを見る
                    for (int ichk = 0; ichk < Rows.Count(); ichk++)
                    {
                        // The same pass renumbers Order to the current positions, closing any gaps
                        // left by a local delete.
                        if (IsChecked(Rows[ichk]))
                            checkRow = ichk;
                        SetOrder(Rows[ichk], ichk);
                    }
                    // A row already at the top is left where it is, and nothing is marked changed.
                    if (checkRow > 0)//最上部にあれば処理を行わない
                    {
                        var list = new List<TRow>();
                        //入れ替え
                        for (int i = 0; i < Rows.Count(); i++)
                        {
                            // Swaps the Order of the checked row and the one above it. For a
                            // checked row at index 2, row 1 gets 2 and row 2 gets 1, and both are
                            // flagged changed so they are saved.
                            if (i == checkRow - 1)
                            {
                                SetOrder(Rows[i], i + 1);
                                SetChanged(Rows[i], true);
                            }
                            else if (i == checkRow)
                            {
                                SetOrder(Rows[i], i - 1);
                                SetChanged(Rows[i], true);
                            }
                            else
                            {
                                SetOrder(Rows[i], i);
                            }
                            list.Add(Rows[i]);
                        }
                        // The checked row stays checked, so repeated clicks keep moving it up.
                        Rows = list.OrderBy(x => Order(x)).ToList();
                        // Records is indexed with the checked row's old index, which after the
                        // swap holds the row that moved down.
                        this.grdNames.BringRecordIntoView(this.grdNames.Records[checkRow]);
						// CurrentRow, the bound copy-target row, is flagged changed as well.
						SetChanged(CurrentRow, true);
                    }
                }
                else if (Rows.Where(x => IsChecked(x)).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (Rows.Where(x => IsChecked(x)).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Mirror of MoveUp: swaps the single checked row with the row below it, with the same
        /// checks and renumbering.
        /// </summary>
        public void MoveDown()
        {
            if (Rows == null)
            {
                return;
            }
            else
            {
                if (Rows.Where(x => IsChecked(x)).Count() == 1)
                {
                    int checkRow = 0;
                    //どの行にあるかを見る
                    for (int ichk = 0; ichk < Rows.Count(); ichk++)
                    {
                        if (IsChecked(Rows[ichk]))
                            checkRow = ichk;
                        SetOrder(Rows[ichk], ichk);
                    }
                    if (checkRow < Rows.Count() - 1)//最下部にあれば処理を行わない(一行しかないときも含む)
                    {
                        var list = new List<TRow>();
                        //入れ替え
                        for (int i = 0; i < Rows.Count(); i++)
                        {
                            // For a checked row at index 0 of three, row 0 gets Order 1 and row 1
                            // gets Order 0; both are flagged changed.
                            if (i == checkRow)
                            {
                                SetOrder(Rows[i], i + 1);
                                SetChanged(Rows[i], true);
                            }
                            else if (i == checkRow + 1)
                            {
                                SetOrder(Rows[i], i - 1);
                                SetChanged(Rows[i], true);
                            }
                            else
                            {
                                SetOrder(Rows[i], i);
                            }
                            list.Add(Rows[i]);
                        }
                        // The checked row stays checked, so repeated clicks keep moving it down.
                        Rows = list.OrderBy(x => Order(x)).ToList();
                        // Records is indexed with the old position, which after the swap holds the
                        // row that moved up.
                        this.grdNames.BringRecordIntoView(this.grdNames.Records[checkRow]);
						SetChanged(CurrentRow, true);
                    }
                }
                else if (Rows.Where(x => IsChecked(x)).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (Rows.Where(x => IsChecked(x)).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies the name of the single checked row to the clipboard as plain text.
        /// </summary>
        public void RowCopy()
        {
            if (Rows != null)
            {
                //選択行が一つなら処理
                if (Rows.Where(x => IsChecked(x)).Count() == 1)
                {
                    // CurrentRow holds the copied row. Blank names are not put on the clipboard
                    // and no message appears for them.
                    CurrentRow = Rows.Where(x => IsChecked(x)).First();
                    if (!string.IsNullOrWhiteSpace(NameValue(CurrentRow)))
                    {
                        // Only the name text is copied, so a paste into another row carries
                        // nothing else.
                        System.Windows.Forms.Clipboard.SetText(NameValue(CurrentRow));

                        ShowMessage.ShowInfoMessages(MessageInformation.I0008, "コピー");
                    }
                }
                else if (Rows.Where(x => IsChecked(x)).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (Rows.Where(x => IsChecked(x)).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            // Save is re-queried even though copying changes no row.
            _saveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// セルの貼り付け
        /// </summary>
        public void RowPaste()
        {
            if (Rows != null)
            {
                //選択行が一つなら処理
                if (Rows.Where(x => IsChecked(x)).Count() == 1)
                {
                    //貼り付け
                    if (System.Windows.Forms.Clipboard.ContainsText())
                    {
                        //Tabで切り分け
                        string[] cbstr = System.Windows.Forms.Clipboard.GetText().Split('\t');
                        // Text containing a tab splits into two or more parts and is rejected;
                        // "Foo" pastes, "Foo\tBar" gives E0108. Line breaks are not split, so
                        // multi-line text is pasted whole.
                        if (cbstr.Count() != 1)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0108, "コピーしたデータ", ItemName));
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            return;
                        }
                        else
                        {
                            // Writes into the checked row; the outer test ensures there is exactly
                            // one.
                            for (int cntri = 0; cntri <= Rows.Count() - 1; cntri++)
                            {
                                if (IsChecked(Rows[cntri]))
                                {
                                    SetNameValue(Rows[cntri], cbstr[0]);
                                    // The changed flag makes IsEditing report the paste and puts
                                    // the row through IsRegistValid on the next check.
                                    SetChanged(Rows[cntri], true);
                                }
                            }
                        }
                    }
                    else
                    {
                        var errMsgList = new List<string>();
                        // Reached when the clipboard holds no text, for example an image.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0055, "クリップボードに文字列が存在していないため貼り付けが", ""));
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
                else if (Rows.Where(x => IsChecked(x)).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (Rows.Where(x => IsChecked(x)).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }
		#endregion

		#region ToolBar
		/// <summary>
		/// ツールバーの表示全てにチェック処理を実行します。
		/// </summary>
		public override void CheckOn()
        {
            if (Rows != null && Rows.Count() > 0)
            {
                // ToList forces the Select to run, because the lambda exists only for its
                // SetChecked side effect.
                Rows.Select(x => { SetChecked(x, true); return true; }).ToList();
                // Reassigns the same list through the abstract setter, so whatever notification
                // the subclass setter raises fires again.
                Rows = Rows;
            }
        }

        /// <summary>
        /// ツールバーの表示全てにチェック解除処理を実行します。
        /// </summary>
        public override void CheckOff()
        {
            if (Rows != null && Rows.Count() > 0)
            {
                // Unlike CheckOn, Rows is not reassigned after clearing.
                Rows.Select(x => { SetChecked(x, false); return false; }).ToList();
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// 削除可否チェック
        /// </summary>
        /// <returns>チェック結果 true:削除可能 false:削除不可</returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Returns true only for procFlag 1 with at least one checked row; any other flag,
            // including the default 0, gives false.
            bool ret = false;

            if (Rows == null || Rows.Count == 0)
            {
                // 一覧に何もない場合はチェックしない
                return ret;
            }

            //削除する対象が選択されているか
            var chkCount = Rows.Where(x => IsChecked(x)).Count();

            if (procFlag == 1 && chkCount > 0)
            { //削除時
                ret = true;
            }
            return ret;
        }

        #endregion

        #region GridEvent
        /// <summary>
        /// Bound to the grid's Loaded event; the command parameter must be the grid itself.
        /// </summary>
        private System.Windows.Input.ICommand _grd_Loaded = null;
        public System.Windows.Input.ICommand grd_Loaded
        {
            get
            {
                if (_grd_Loaded == null)
                    _grd_Loaded = new RelayCommand<object>(GrdLoaded);
                return _grd_Loaded;
            }
        }
        /// <summary>
        /// Null until GrdLoaded runs; AddRowBottom, MoveUp and MoveDown dereference it to scroll.
        /// </summary>
        public Infragistics.Windows.DataPresenter.XamDataGrid grdNames;
        private void GrdLoaded(object obj)
        {
            // The cast throws if the parameter is not a XamDataGrid.
            grdNames = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }
        #endregion

        #region 変更チェック用

        /// <summary>
        /// True when any row has its changed flag. Loads clear the flags, while moves and pastes
        /// set them, and ChangeNameType, Reload and delete ask before discarding.
        /// </summary>
        public override bool IsEditing()
        {
            if (Rows != null)
                return Rows.Where(x => IsChanged(x)).Count() > 0;
            else
                return false;
        }
        #endregion

    }
}
