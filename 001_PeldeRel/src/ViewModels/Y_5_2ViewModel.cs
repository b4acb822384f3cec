using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Commands;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Newtonsoft.Json;
using Livet.Messaging.Windows;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
	public class Y_5_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// The selected list type is sent to the API as an int and written to each row's name_type
        /// as a byte.
        /// </summary>
        private NameKbnEnum.Heading _nameType = 0;
        private string _txtNameType = null;
        private const string myWindowName = "Y_5_2";


        public string LblNameType1 { get; set; }

        #region Property
        /// <summary>
        /// 名称区分テキスト
        /// </summary>
        public string TxtNameType
        {
            get { return _txtNameType; }
            set
            {
                if (_txtNameType != value)
                {
                    _txtNameType = value;
                    RaisePropertyChanged("TxtNameType");
                }
            }
        }

        private List<m_headline_names> _headline_nameslist = new List<m_headline_names>();
        public List<m_headline_names> HeadLine_names_List
        {
            get { return _headline_nameslist; }
            set
            {
                if (_headline_nameslist == value)
                    return;

                _headline_nameslist = value;
                RaisePropertyChanged("HeadLine_names_List");
            }
        }

        private m_headline_names _headline_name = new m_headline_names();
        public m_headline_names HeadLine_name
        {
            get { return _headline_name; }
            set
            {
                if (_headline_name == value)
                    return;

                _headline_name = value;
                RaisePropertyChanged("HeadLine_name");
            }
        }

        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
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
                        // The click is logged before the IsBusy check, so ignored clicks are
                        // logged as well.
                        AddOperationLog(myWindowName, ClickEvents.Save.ToString(), FormTitle + "登録");
                        if (IsBusy)
                        { return; } else { SaveHeadLineNames(); }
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
                        // A confirmation appears only while unsaved changes exist. Answering No
                        // leaves the list as it is.
                        if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "削除") == System.Windows.Forms.DialogResult.No)
                            return;
                        this.DeleteHeadLine_namesList();
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                return _deleteCommand;
            }
        }

		private ViewModelCommand _addRowBottomCommand;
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

        private ViewModelCommand _button1Command;
        public ViewModelCommand Button1Command
        {
            get
            {
                if (_button1Command == null)
                    _button1Command = new ViewModelCommand(() =>
                    {
                        // A non-null list with a changed row is the same condition IsEditing tests
                        // in the other buttons. Switching type reloads the list and drops unsaved
                        // edits, so the user confirms first.
                        if (_headline_nameslist != null)
                        {
                            if (_headline_nameslist.Where(x => x.IsChanged).Count() > 0)
                            {
                                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006, null) == System.Windows.Forms.DialogResult.No)
                                { return; }
                            }
                        }
                        _nameType = NameKbnEnum.Heading.ConstructionType;
                        TxtNameType = LblNameType1;
                        SearchHeadLineNameList();
                    });
                return _button1Command;
            }
        }
        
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
        public Y_5_2ViewModel()
        {
            // The dispatcher is captured here on the UI thread. Continuations on pool threads use
            // it to show dialogs.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.Initialize();
        }

        #endregion

        #region override method
        public override void Initialize()
        {
            // The read-only check runs in the background and does not hold up building the screen.
            Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // SearchHeadLineNameList only starts its request and returns at once, so the IsBusy =
            // false below runs before data arrives. The search itself sets IsBusy while it is
            // loading.
            IsBusy = true;
            //各見出名称を画面表示(センスと同じ）
            LblNameType1 = EnumDisplayName.GetName(NameKbnEnum.Heading.ConstructionType);
            //初期値：情報源
            _nameType = NameKbnEnum.Heading.ConstructionType;
            TxtNameType = LblNameType1;

            SearchHeadLineNameList();
            IsBusy = false;
		}

		/// <summary>
		/// 見出名称一覧を取得する 
		/// </summary>
		private void SearchHeadLineNameList()
        {
            var services = new HeadLineNamesServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            
            // result is captured by the closure and replaced inside the task. It is read only
            // after WhenAll has finished.
            var task = Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await services.GetHeadLineNamesAllAsync((int)_nameType);

                });

            // The continuation runs on a pool thread. Dialogs go through CurrentDispatcher.Invoke,
            // while list updates and IsBusy are set from this thread. IsCompleted is true for
            // faulted tasks too, so this block is always entered.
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
                        // ret is read after Invoke returns. Invoke runs the question on the
                        // dispatcher and waits for it, so the answer is already set.
                        if (ret == System.Windows.Forms.DialogResult.No)
                        {
                            IsBusy = false;
                            SetHeadLineNamesList(result);
                            // In this branch Total shows the limit value instead of
                            // param.TotalCount, which SetHeadLineNamesList wrote a line earlier.
                            Total = CommonUtility.GetSearchCountLimit().ToString();
                            // This return skips the outer IsBusy reset, so IsBusy is cleared just
                            // above it.
                            return;
                        }
                        else
                        {
                            var task2 = Task.Run(async () =>
                            {
                                IsBusy = true;
                                result2 = await services.GetHeadLineNamesAllAsync((int)_nameType, 0);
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
                                        SetHeadLineNamesList(result2);
                                    }
                                    IsBusy = false;
                                }
                            });
                        }
                    }
                    else
                    {
                        SetHeadLineNamesList(result);
                    }
                    IsBusy = false;
                }
            });
        }


        private void SetHeadLineNamesList(ApiResultModel param)
        {
            // ResponseBody must be a JSON array of m_headline_names. A null body gives a null list,
            // and OrderBy then throws.
            var list = JsonConvert.DeserializeObject<List<m_headline_names>>(param.ResponseBody);
            // Rows are shown in ascending order. The move and add methods rewrite order to match
            // row positions before saving.
            HeadLine_names_List = list.OrderBy(x => x.order).ToList<m_headline_names>();
            _deleteCommand?.RaiseCanExecuteChanged();
            // setListener clears IsChanged on every loaded row, so a fresh load does not count as
            // editing in IsEditing.
            this.setListener();
            IsCanExecValidateCheck();
            _saveCommand?.RaiseCanExecuteChanged();
            Total = param.TotalCount.ToString();
        }

        /// <summary>
        /// 変更チェック用プロパティ情報取得(リフレクション)
        /// </summary>
        private void setListener()
        {
            if (_headline_nameslist != null && _headline_nameslist.Count() > 0)
            {
                foreach (var model in _headline_nameslist)
                {
                    // A new listener is attached on every call. Edits to IsChecked refresh
                    // Delete's CanExecute, and edits to name_value refresh Save's CanExecute.
                    var listener = new PropertyChangedEventListener(model);

                    listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _deleteCommand.RaiseCanExecuteChanged();
                    });

                    listener.RegisterHandler(() => model.name_value, (s, e) =>
                    {
                        _saveCommand.RaiseCanExecuteChanged();
                    });
                    
                    //「検索」時に、「名称」を変更フラグをオフにする
                    model.IsChanged = false;
                }
            }
        }
        

        /// <summary>
        /// 登録前チェック
        /// </summary>
        /// <returns>チェック結果 true:エラーなし false:エラーあり</returns>
        private bool IsCanExecValidateCheck()
		{
			// An empty or null list returns false, so Save can't be pressed when no rows are
			// shown.
			bool ret = false;

			if (_headline_nameslist == null || _headline_nameslist.Count == 0)
			{
				// 一覧に何もない場合はチェックしない
				return ret;
			}

			// 区分名称
			var nm = "名称";

			// cnt2 tracks the position of tbl in the list. It is raised in both branches so that
			// it stays equal to tbl's index, and "cnt2 != i" stops a row from matching itself. For
			// names A, B, A, rows 0 and 2 are both marked with E0077 and the check returns false.
			int cnt2 = 0;
			bool isSameVal = true;
			//バリデーション結果リセット
			foreach (m_headline_names model in _headline_nameslist)
			{
				// Every row's error state is cleared before the duplicate scan, so a mark from an
				// earlier check never outlives its cause.
				model.IsError = false;
				model.ToolTipString = "";
			}
			foreach (m_headline_names tbl in _headline_nameslist)
			{
				//空はチェックしない
				if (!string.IsNullOrWhiteSpace(tbl.name_value))
				{
					for (var i = 0; i < _headline_nameslist.Count - 1; i++)
					{
						if (_headline_nameslist[i].name_value == tbl.name_value && cnt2 != i)
						{
							//重複チェック
							var strErrmsg = ShowMessage.GetErrorMessage(MessageError.E0077, nm);
							_headline_nameslist[i].IsError = true;
							_headline_nameslist[i].ToolTipString = strErrmsg;
							tbl.IsError = true;
							tbl.ToolTipString = strErrmsg;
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
			// Duplicates end the check here, so the per-row IsRegistValid rules run only when no
			// duplicate names are left.
			if (!isSameVal)
			{
				return isSameVal;
			}

			
			// Only rows flagged IsChanged get the per-row check, and the first failure returns
			// false. The Save button stays disabled until that row is valid.
			foreach (var tbl in _headline_nameslist.Where(x => x.IsChanged))
			{
				//個別バリデーションチェック
				if (!tbl.IsRegistValid())
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// 見出名称の更新(レスポンスはクラス名の取得処理と同じ)
        /// </summary>
        private void SaveHeadLineNames()
        {
            List<string> errMsgList;
            //更新対象アイテム
            List<m_headline_names> targetList = _headline_nameslist.Where(x => x.id > 0 || x.name_value != null).ToList();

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

            var services = new HeadLineNamesServices();
            var result = new ApiResultModel();
            // IsBusy is set before the request starts so repeated Save clicks return early.
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                //更新
                result = await services.PostHeadLineNames(targetList);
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
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                        });
                        // After a successful save the list is loaded again, so new rows get their
                        // ids and order values from the server.
                        SearchHeadLineNameList();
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
            // Delete is enabled only when the list has rows and at least one is checked.
            return IsSearchCheck(1);
        }
        /// <summary>
        /// 削除対象を表示から除外
        /// </summary>
        private void DeleteListItems()
        {
            // The rows kept are the unchecked ones. Checked rows are removed from the view only,
            // without another request.
            var delItems = HeadLine_names_List.Where(w => !w.IsChecked).ToList();
            HeadLine_names_List = delItems;
            Total = HeadLine_names_List.Count().ToString();
            _deleteCommand.RaiseCanExecuteChanged();
            _saveCommand.RaiseCanExecuteChanged();
        }
        //見出名称削除
        private void DeleteHeadLine_namesList()
        {
            if (_headline_nameslist.Count < 1)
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

            var services = new HeadLineNamesServices();
            var result = new ApiResultModel();
            // Only checked rows with a saved id go to the API. Checked rows that were never saved
            // are just removed from the view.
            List<int> delItems = _headline_nameslist.Where(x => x.IsChecked && x.id > 0).Select(x => x.id ?? 0).ToList();
            // When no saved row is checked, nothing is sent. The success message still shows and
            // the checked rows leave the view.
            if (!delItems.Any())
            {
                //登録済みの削除対象がない場合は表示から除外のみ
                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                //削除対象を表示から除外
                DeleteListItems();
                return;
            }
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                //削除
				result = await services.DeleteHeadLineNames(delItems);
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
            if (_headline_nameslist != null)
            {
                //選択行が複数なら処理しない
                if (_headline_nameslist.Where(x => x.IsChecked).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                var list = new List<m_headline_names>();
                int checkRow = 0;
                //表示一覧にデータがあれば
                if (_headline_nameslist.Count > 0)
                {
                    int checkRow2 = 0;
                    // With one checked row the new row goes below it. Otherwise it goes after the
                    // last row.
                    if (_headline_nameslist.Where(x => x.IsChecked).Count() == 1)
                    {
                        //選択行があれば
                        //checkRow2  //追加先
                        //checkRow   //最大行
                        for (int ichk = 0; ichk < _headline_nameslist.Count(); ichk++)
                        {
                            if (_headline_nameslist[ichk].IsChecked)
                                checkRow2 = ichk;
                        }
                    }
                    else
                    {
                        //ない場合は最後に追加
                        checkRow2 = _headline_nameslist.Count() - 1;
                    }
                    int ichks2 = 0;
                    //追加時に自動でソートされるため最初にやっておく
                    for (int i = 0; i < _headline_nameslist.Count(); i++)
                    {
                        list.Add(_headline_nameslist[i]);
                        // Every row, old or new, gets the currently selected name type.
                        list[i + ichks2].name_type = (byte)_nameType;
                        //追加対象を探す
                        list[i + ichks2].order = i + ichks2;
                        if (checkRow2 == i)
                        {
                            list = ToolBarHelper.AddLine<m_headline_names>(list, false, true);
                            list[i + 1].name_type = (byte)_nameType;
                            list[i + 1].order = i + 1;
                            ichks2 = 1;
                        }
                    }
                    //最大値を取得
                    checkRow = checkRow2 + 1;
                }
                else
                {
                    //追加
                    list = ToolBarHelper.AddLine<m_headline_names>(list, false, true);
                    //変更対象に詰める
                    list[0].name_type = (byte)_nameType;
                    list[0].order = 0;
                    checkRow = 0;
                }
                HeadLine_names_List = list.OrderBy(x => x.order).ToList();
                this.setListener();
                Total = _headline_nameslist.Count().ToString();
                
                // This needs grdHeadLineName, which is set by grd_Loaded. Records is indexed after
                // the list has been replaced.
                this.grdHeadLineName.BringRecordIntoView(this.grdHeadLineName.Records[checkRow]);
                IsCanExecValidateCheck();
                _saveCommand.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// 選択されたタブの情報を再表示する
        /// </summary>
        public void Reload()
        {
            // Nothing loads before a name type has been chosen.
            if (_txtNameType == null)
                return;
            Task.Run(() =>
            {
                if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "更新") == System.Windows.Forms.DialogResult.No)
                { return; }
                SearchHeadLineNameList();
            });
        }

		/// <summary>
		/// 行を上に移動する
		/// </summary>
        public void MoveUp()
        {
            if (HeadLine_names_List == null)
            {
                return;
            }
            else
            {
                if (HeadLine_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    int checkRow = 0;
                    //どの行にあるかを見る
                    for (int ichk = 0; ichk < HeadLine_names_List.Count(); ichk++)
                    {
                        if (HeadLine_names_List[ichk].IsChecked)
                            checkRow = ichk;
                        // order is first reset to row position, so the swap below starts from
                        // 0..n-1 whatever the stored values were.
                        HeadLine_names_List[ichk].order = ichk;
                    }
                    if (checkRow > 0)//最上部にあれば処理を行わない
                    {
                        var list = new List<m_headline_names>();
                        //入れ替え
                        for (int i = 0; i < HeadLine_names_List.Count(); i++)
                        {
                            // Only the checked row and the row above it swap order, and both are
                            // flagged IsChanged so the save sends them. If row 2 is checked, row 1
                            // gets order 2 and row 2 gets order 1.
                            if (i == checkRow - 1)
                            {
                                HeadLine_names_List[i].order = i + 1;
                                HeadLine_names_List[i].IsChanged = true;
                            }
                            else if (i == checkRow)
                            {
                                HeadLine_names_List[i].order = i - 1;
                                HeadLine_names_List[i].IsChanged = true;
                            }
                            else
                            {
                                HeadLine_names_List[i].order = i;
                            }
                            list.Add(HeadLine_names_List[i]);
                        }
                        HeadLine_names_List = list.OrderBy(x => x.order).ToList();
                        // The grid is scrolled using the checked row's index from before the move.
                        this.grdHeadLineName.BringRecordIntoView(this.grdHeadLineName.Records[checkRow]);
						_headline_name.IsChanged = true;
                    }
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }
        public void MoveDown()
        {
            if (HeadLine_names_List == null)
            {
                return;
            }
            else
            {
                if (HeadLine_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    int checkRow = 0;
                    //どの行にあるかを見る
                    for (int ichk = 0; ichk < HeadLine_names_List.Count(); ichk++)
                    {
                        if (HeadLine_names_List[ichk].IsChecked)
                            checkRow = ichk;
                        HeadLine_names_List[ichk].order = ichk;
                    }
                    if (checkRow < HeadLine_names_List.Count() - 1)//最下部にあれば処理を行わない(一行しかないときも含む)
                    {
                        var list = new List<m_headline_names>();
                        //入れ替え
                        for (int i = 0; i < HeadLine_names_List.Count(); i++)
                        {
                            // Only the checked row and the row below it swap order, and both are
                            // flagged IsChanged. If row 1 is checked, it gets order 2 and row 2
                            // gets order 1.
                            if (i == checkRow)
                            {
                                HeadLine_names_List[i].order = i + 1;
                                HeadLine_names_List[i].IsChanged = true;
                            }
                            else if (i == checkRow + 1)
                            {
                                HeadLine_names_List[i].order = i - 1;
                                HeadLine_names_List[i].IsChanged = true;
                            }
                            else
                            {
                                HeadLine_names_List[i].order = i;
                            }
                            list.Add(HeadLine_names_List[i]);
                        }
                        HeadLine_names_List = list.OrderBy(x => x.order).ToList();
                        this.grdHeadLineName.BringRecordIntoView(this.grdHeadLineName.Records[checkRow]);
						_headline_name.IsChanged = true;
                    }
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }

        public void RowCopy()
        {
            if (_headline_nameslist != null)
            {
                //選択行が一つなら処理
                if (_headline_nameslist.Where(x => x.IsChecked).Count() == 1)
                {
                    // HeadLine_name holds the copied row. Blank names are not put on the clipboard
                    // and no message appears for them.
                    HeadLine_name = _headline_nameslist.Where(x => x.IsChecked).First();
                    if (!string.IsNullOrWhiteSpace(HeadLine_name.name_value))
                    {
                        System.Windows.Forms.Clipboard.SetText(HeadLine_name.name_value);

                        ShowMessage.ShowInfoMessages(MessageInformation.I0008, "コピー");
                    }
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() == 0)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0013) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

            _saveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// セルの貼り付け
        /// </summary>
        public void RowPaste()
        {
            if (_headline_nameslist != null)
            {
                //選択行が一つなら処理
                if (_headline_nameslist.Where(x => x.IsChecked).Count() == 1)
                {
                    //貼り付け
                    if (System.Windows.Forms.Clipboard.ContainsText())
                    {
                        //Tabで切り分け
                        string[] cbstr = System.Windows.Forms.Clipboard.GetText().Split('\t');
                        if (cbstr.Count() != 1)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0108, "コピーしたデータ", "見出名称"));
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            return;
                        }
                        else
                        {
                            for (int cntri = 0; cntri <= _headline_nameslist.Count() - 1; cntri++)
                            {
                                if (_headline_nameslist[cntri].IsChecked)
                                {
                                    _headline_nameslist[cntri].name_value = cbstr[0];
                                    // A pasted row is flagged IsChanged so that it is validated
                                    // and counts as an unsaved edit.
                                    _headline_nameslist[cntri].IsChanged = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0055, "クリップボードに文字列が存在していないため貼り付けが", ""));
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() > 1)
                {
                    ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0014) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else if (_headline_nameslist.Where(x => x.IsChecked).Count() == 0)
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
            if (_headline_nameslist != null && _headline_nameslist.Count() > 0)
            {
                // ToList forces the Select so that IsChecked is set on every row.
                _headline_nameslist.Select(x => x.IsChecked = true).ToList();
                HeadLine_names_List = _headline_nameslist;
            }
        }

        /// <summary>
        /// ツールバーの表示全てにチェック解除処理を実行します。
        /// </summary>
        public override void CheckOff()
        {
            if (_headline_nameslist != null && _headline_nameslist.Count() > 0)
            {
                _headline_nameslist.Select(x => x.IsChecked = false).ToList();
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
            bool ret = false;

            if (_headline_nameslist == null || _headline_nameslist.Count == 0)
            {
                // 一覧に何もない場合はチェックしない
                return ret;
            }

            //削除する対象が選択されているか
            var chkCount = _headline_nameslist.Where(x => x.IsChecked).Count();

            // Only procFlag 1, the delete mode, can return true, and only when at least one row is
            // checked. Any other flag always returns false.
            if (procFlag == 1 && chkCount > 0)
            { //削除時
                ret = true;
            }
            return ret;
        }

        #endregion

        #region GridEvent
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
        public Infragistics.Windows.DataPresenter.XamDataGrid grdHeadLineName;
        private void GrdLoaded(object obj)
        {
            // The grid is kept so that add and move can scroll to a record.
            grdHeadLineName = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }
        #endregion

        #region 変更チェック用

        /// <summary>
        /// Any row flagged IsChanged counts as unsaved work. Type switching, reload and delete all
        /// ask before discarding it.
        /// </summary>
        public override bool IsEditing()
        {
            if (_headline_nameslist != null)
                return _headline_nameslist.Where(x => x.IsChanged).Count() > 0;
            else
                return false;
        }
        #endregion

    }
}
