/*
 * Lists tax records fetched through TaxServices in a checkable grid, deletes the checked rows, and
 * opens the Y_1_6_2 screen in a tab for adding or viewing a record. Data flows from Search, which
 * runs the API call on a background task, into SetTaxsList, which fills Taxs and wires each row's
 * IsChecked changes to refresh the enabled state of the open, delete and detail commands. IsBusy
 * is shared by the search, the delete and the command handlers so that commands do nothing while a
 * request is running. Background continuations show their dialogs through CurrentDispatcher, so
 * Initialize captures it before the first Search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Livet.EventListeners;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Service;
using PeldeRel.Views;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Models.Common;
using System.Windows.Controls;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Documents;
using Infragistics.Windows.DataPresenter;
using static PeldeRel.Enums.SystemSettingEnum;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model for the tax list screen; its constructor runs a full search, so a new instance
    /// starts loading data straight away.
    /// </summary>
    public class Y_1_6_1ViewModel : ViewModelBase
    {
        #region Properties
        private m_taxs _selectedTaxs;
        /// <summary>
        /// Grid record last reported by the view through CurrentRow; it is kept as an object and
        /// cast to an Infragistics DataRecord only in the setter.
        /// </summary>
        public object _currentRow;
        #endregion

        /// <summary>
        /// Command fields start null and are created lazily by their property getters; the row
        /// listeners and CurrentRow call RaiseCanExecuteChanged on them directly.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _deleteCommand;
        private ViewModelCommand _openDetailCommand;
        private ViewModelCommand _closeCommand;

        //画面名称
        private const string myWindowName = "Y_1_6_1";

        //押下後の画面名称
        private const string nextWindowName = "Y_1_6_2";
        /// <summary>
        /// Tab key for opening an existing record; it differs from nextWindowName so that a
        /// new-record tab and a record-view tab are kept apart.
        /// </summary>
        private const string referenceWindowName = "Y_1_6_2_";

        /// <summary>
        /// Backing list for Taxs; DeleteTaxList and OpenDetailCommand read the checked rows from
        /// this field directly.
        /// </summary>
        private List<m_taxs> _m_taxs = new List<m_taxs>();           //画面のチェック付き一覧
        private bool _isEnabled_AddNew = true;

        public Y_1_6_1ViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Permission to create new records comes from ControlAuthority and is exposed to the
            // view through IsEnabled_AddNew.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            //実行中フラグ
            IsBusy = false;
            _m_taxs = new List<m_taxs>();

            // Default navigation target used by OpenNewParamTab: the Y_1_6_2 screen with no record
            // id.
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = nextWindowName
            };

            // Starts the first load; it returns at once because the request runs on a background
            // task.
            Search();
        }

        /// <summary>
        /// 画面ロード時イベント
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // Ignored while a search or delete is running, so the list is not reloaded
                        // twice.
                        if (IsBusy)
                            return;

                        // Key of the entry left in PeldeRelWindow.CurrentProperties for this
                        // screen and the detail screen, joined with a pipe: "Y_1_6_1|Y_1_6_2".
                        string returnWindow = myWindowName + "|" + nextWindowName;

                        CommonPageDataCollection com =
                            (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnWindow];

                        if (com != null)
                        {
                            var returncode = com.ReturnCode;
                            var pflag = com.ProcessingFlag;
                            if (returncode != null)
                            {
                                // Add, update and delete results reload the list; any other
                                // non-null code falls through and only removes the entry.
                                switch (returncode)
                                {
                                    case (int)ExecuteResultEnum.ExecuteResult_AddNew:      //1:新規登録した場合
                                    case (int)ExecuteResultEnum.ExecuteResult_Update:      //2：更新した場合
                                    case (int)ExecuteResultEnum.ExecuteResult_Delete:      //3:削除した場合
                                        Search();
                                        break;

                                    case (int)ExecuteResultEnum.ExecuteResult_Close:      //9：閉じる
                                        // On a close result the command returns before the Remove
                                        // below, so that entry stays in CurrentProperties.
                                        return;
                                }
                            }

                            // Removing the entry after handling it keeps the same result from
                            // triggering another reload the next time the screen is loaded.
                            PeldeRelWindow.CurrentProperties.Remove(returnWindow);
                        }

                        return;
                    });
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        private void Search()
        {
            // result and result2 are captured by the task lambdas and read by the continuations
            // once the tasks have finished.
            var ps = new TaxServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();

            // First request passes null as the first argument, together with the
            // "-operation_date_start" sort argument shared by both requests.
            Task taskA()
            {
                return Task.Run(async () =>
                {
                    IsBusy = true;

                    /* API項目検索しない */
                    result = await ps.GetTaxsListAsync(null, "-operation_date_start");
                }
                );
            };

            // The continuation picks one outcome in order: task exception, 5xx, 4xx, too many
            // rows, or success.
            Task.WhenAll(taskA()).ContinueWith(resultTask =>
            {
                // 処理が完了した時だけ
                if (resultTask.IsCompleted)
                {
                    // ハンドルされていない例外が起きた場合
                    if (resultTask.IsFaulted)
                    {
                        // Dialogs are shown through the captured dispatcher because the
                        // continuation runs off the UI thread.
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region エラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                            #endregion
                        });
                    }
                    else if (result.StatusCode >= 500)  //サーバ例外
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region エラーメッセージ
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            #endregion
                        });
                    }
                    else if (result.StatusCode >= 400)  //リクエスト異常
                    {
                        // For a request error the server message is added when present, otherwise
                        // the generic E0070 text is used in its place.
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "検索" }));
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
                            #region エラーメッセージ
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            #endregion
                        });
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        // Invoke waits for the dialog to close, so ret holds the user's answer
                        // before it is tested below.
                        DialogResult ret = DialogResult.None;
                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new String[] { CommonUtility.GetSearchCountLimit().ToString() });
                        });

                        // Answering No keeps the rows already returned; any other answer runs the
                        // second request below.
                        if (ret == DialogResult.No)
                        {
                            IsBusy = false;
                            SetTaxsList(result);
                            // Set after SetTaxsList, which writes the API total first; this
                            // overwrites it with the limit. For example, if the limit were 1000
                            // and TotalCount 1500, Total shows "1000".
                            Total = CommonUtility.GetSearchCountLimit().ToString();
                        }
                        else
                        {
                            // Second request passes 0 instead of null as the first argument; the
                            // result is handled the same way as the first, except that a 5xx error
                            // shows only the generic message.
                            Task taskA2()
                            {
                                return Task.Run(async () =>
                                {
                                    IsBusy = true;

                                    result2 = await ps.GetTaxsListAsync(0, "-operation_date_start");
                                });
                            }

                            Task.WhenAll(taskA2()).ContinueWith(resultTask2 =>
                            {
                                // 処理が完了した時だけ
                                if (resultTask2.IsCompleted)
                                {
                                    // ハンドルされていない例外が起きた場合
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            #region エラーメッセージ
                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            #endregion
                                        });
                                    }
                                    else if (result2.StatusCode >= 500)  //サーバ例外
                                    {
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "検索" }));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            #region エラーメッセージ
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            #endregion
                                        });
                                    }
                                    else if (result2.StatusCode >= 400)  //リクエスト異常
                                    {
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "検索" }));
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
                                            #region エラーメッセージ
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            #endregion
                                        });
                                    }
                                    else
                                    {
                                        SetTaxsList(result2);
                                    }

                                    // IsBusy is cleared here once the second request has ended,
                                    // whatever its outcome.
                                    IsBusy = false;
                                }
                            }
                            );
                            // Returning here skips the IsBusy reset below, which would otherwise
                            // clear the flag while the second request is still running.
                            return;

                        }
                    }
                    else
                    {
                        SetTaxsList(result);
                    }
                    // Skipped once taskA2 is started, so IsBusy stays set until the full load
                    // has finished.
                    IsBusy = false;
                }
                
            }
            );
        }
        /// <summary>
        /// Replaces Taxs with the rows deserialized from the response body and sets Total from the
        /// response's TotalCount.
        /// </summary>
        private void SetTaxsList(ApiResultModel param)
        {
            //一覧の取得
            Taxs = JsonConvert.DeserializeObject<List<m_taxs>>(param.ResponseBody);

            // An empty or null deserialized list skips the name lookup and the listener setup, but
            // Total is still set.
            if (Taxs != null && Taxs.Count() > 0)
            {
                /*※適用経過措置に該当する消費税額を取得する！*/
                var tmpTaxsList = Taxs;
                // For each row, finds the row in the same list whose id equals its
                // transitional_measures_applying_id and copies that row's tax_name. For example, a
                // row pointing at id 3 gets the tax_name of the row with id 3; a row with no match
                // in the list keeps its value unchanged.
                for (int i = 0; i < Taxs.Count(); i++)
                {
                    m_taxs tmpTaxs = Taxs[i];

                    //経過措置、税名のセット
                    var tmpLiT = tmpTaxsList.Where(x => x.id == tmpTaxs.transitional_measures_applying_id).ToList();
                    if (tmpLiT.Count() > 0)
                    {
                        tmpTaxs.transitional_measures_applying_tax_name = tmpLiT[0].tax_name;
                    }
                }

                //set checkboxlistener
                foreach (var model in Taxs)
                {

                    // Each row gets a listener so that ticking or unticking its checkbox
                    // re-evaluates whether the open, delete and detail commands can run.
                    var pclchk = new PropertyChangedEventListener(model);

                    pclchk.RegisterHandler(() => model.IsChecked, (s, e) => _OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                    pclchk.RegisterHandler(() => model.IsChecked, (s, e) => _deleteCommand.RaiseCanExecuteChanged());
                    pclchk.RegisterHandler(() => model.IsChecked, (s, e) => _openDetailCommand.RaiseCanExecuteChanged());

                }
            }

            // Runs whether or not any rows were returned, so Total always reflects the response's
            // count.
            Total = param.TotalCount.ToString();
        }

        /// <summary>
        /// 削除ボタンクリック時
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so a click is logged
                        // even when it is then ignored.
                        AddOperationLog(myWindowName, "Delete", FormTitle + "削除");

                        if (IsBusy)
                            return;

                        //チェックの確認
                        if (Taxs == null || Taxs.Count() == 0)
                        {
                            #region 未選択メッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new String[] { "削除対象" });
                            #endregion
                            return;
                        }
                        // Both checks show the same "nothing selected" message: for an empty list
                        // and for a list with no checked rows.
                        if (Taxs.Where(x => x.IsChecked == true).Count() == 0)
                        {
                            #region 未選択メッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new String[] { "削除対象" });
                            #endregion
                            return;
                        }

                        //削除メッセージ
                        var ret = ShowMessage.OpenDeleteConfirmDialg("消費税率", true);

                        // Deletion only starts on Yes; any other answer leaves the list unchanged.
                        if (ret == DialogResult.Yes)
                        {
                            //削除ボタンクリック時
                            DeleteTaxList();
                        }

                    },
                    () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                // Enabled only when at least one row is checked, none of the checked rows has
                // default_flag 1, and the base class control check passes.
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 対象削除
        /// </summary>
        private void DeleteTaxList()
        {
            // result is captured by the task lambda and read in the continuation after the delete
            // request finishes.
            var ps = new TaxServices();
            var result = new ApiResultModel();

            // Set before the request starts so that commands and a concurrent search are blocked
            // at once.
            IsBusy = true;

            //削除IDの作成
            var delIdList = _m_taxs.Where(x => x.IsChecked == true).Select(x => x.id ?? 0).ToList();

            Task task = Task.Run(async () =>
            {
                result = await ps.DeleteTaxsListAsync(delIdList);
            }
            );

            // Outcomes are tested in order: task exception, 5xx, 404, other 4xx, then success with
            // a response body.
            Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                // 処理が完了した時だけ
                if (taskResult.IsCompleted)
                {
                    // ハンドルされていない例外が起きた場合
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region エラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                            #endregion
                        });
                    }
                    else if (result.StatusCode >= 500)  //サーバ例外
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "削除" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region エラーメッセージ
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            #endregion
                        });
                    }
                    else if (result.StatusCode == 404)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region 削除対象がない場合のエラー
                            ShowMessage.ShowErrorMessages(MessageError.E0067); //対象データなし
                            #endregion
                        });
                    }
                    else if (result.StatusCode >= 400)  //リクエスト異常
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "削除" }));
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
                            #region エラーメッセージ
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            #endregion
                        });
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            #region 削除メッセージ
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            #endregion
                        });

                        //再描画
                        Search();
                    }

                    // Cleared after every outcome of the delete continuation.
                    IsBusy = false;
                }
            }
            );
        }

        /// <summary>
        /// 画面明細BM
        /// </summary>
        public List<m_taxs> Taxs
        {
            // Bound to the grid; SetTaxsList replaces the whole list rather than editing it in
            // place.
            get
            {
                return _m_taxs;
            }
            set
            {
                // Reference comparison: assigning the same list instance raises no change
                // notification, while a new list does even with identical contents.
                if (_m_taxs == value)
                    return;
                _m_taxs = value;
                RaisePropertyChanged("Taxs");
            }
        }

        /// <summary>
        /// 削除実行可否
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteDeleteCheck()
        {
            // Delete is allowed when rows are checked and none of them has default_flag 1.
            return IsSearchCheck(1); // チェックが有り、かつチェックがデフォルト以外
        }

        /// <summary>
        /// グリッド行指定
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }

            set
            {
                // A null value is ignored, so the previous row and selectedTaxs stay in place.
                if (value != null)
                {
                    _currentRow = value;

                    // DataItemIndex is used as a position in Taxs, so the grid's item index must
                    // line up with the list order.
                    var DataIndex = ((DataRecord)_currentRow).DataItemIndex;

                    //行指定の情報保持
                    selectedTaxs = Taxs[DataIndex];

                    // Changing the current row re-evaluates all three commands, the same way the
                    // checkbox listeners do.
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _deleteCommand.RaiseCanExecuteChanged();
                    _openDetailCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged("CurrentRow");
                }
            }
        }

        /// <summary>
        /// 行指定の法人情報保持
        /// </summary>
        public m_taxs selectedTaxs
        {
            get
            {
                return _selectedTaxs;
            }
            set
            {
                if (_selectedTaxs == value)
                    return;
                _selectedTaxs = value;
                RaisePropertyChanged("selectedTaxs");
            }
        }

        /// <summary>
        /// 編集ボタンの非表示
        /// </summary>
        /// <returns>実行可否</returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // IsSearchCheck(2) returns true whenever Taxs has at least one row; the number of
            // checked rows is not tested here, and OpenDetailCommand rejects zero or several
            // checked rows itself.
            return IsSearchCheck(2); // チェックが有り、かつチェック件数１
        }

        /// <summary>
        /// 遷移処理（パラメータ付き）
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            //遷移先画面の処理を設定
            Type viewModelClass = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type valueClass = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // Constructor arguments are mode, record id and caller screen name: add-new passes 0
            // and a null id, any other return type passes 1 and selectedTaxs.id.
            object[] parames = new object[3] { (returnType == ReturnType.AddNew ? 0 : 1), (returnType == ReturnType.AddNew ? null : (int?)selectedTaxs.id), myWindowName };
            var param = (Y_1_6_2Window)Activator.CreateInstance(valueClass);
            // The view model is created through its public three-argument constructor and set as
            // the window's DataContext before the tab opens.
            object viewmodel = Activator.CreateInstance(viewModelClass, BindingFlags.Instance | BindingFlags.CreateInstance | BindingFlags.Public, null, parames, null);
            param.DataContext = viewmodel;

            // A null id opens the tab under the new-record key; an existing record opens under
            // referenceWindowName.
            if (parames[1] == null)
            {
                // タブにValueを持たせて遷移
                OpenTabWithParam(openParam.windowName, param, true);
            }
            else
            {
                // タブにValueを持たせて遷移
                OpenTabWithParam(referenceWindowName, param, true);
            }
        }

        /// <summary>
        /// 詳細ボタンクリック時
        /// </summary>
        public ViewModelCommand OpenDetailCommand
        {
            get
            {
                if (_openDetailCommand == null)
                    _openDetailCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;

                        //クリアした状態で開く
                        openParam = new OpenWindowParameter
                        {
                            id = null,
                            windowName = nextWindowName
                        };

                        //チェックの確認
                        List<m_taxs> ccVal = _m_taxs.Where(x => x.IsChecked == true).ToList();

                        // Exactly one checked row is required: none shows E0003 and two or more
                        // show E0014.
                        if (ccVal.Count == 0)
                        {
                            #region 未選択メッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new String[] { "一覧からデータ" });
                            #endregion
                            return;
                        }
                        else if (ccVal.Count > 1)
                        {
                            #region 複数選択メッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0014);
                            #endregion
                            return;
                        }

                        //遷移先画面の処理を設定
                        Type viewModelClass = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                        Type valueClass = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                        // Always opens in mode 1 with the id of the single checked row and this
                        // screen's name as the caller.
                        object[] parames = new object[3] { 1, ccVal.First().id, myWindowName };
                        var param = (Y_1_6_2Window)Activator.CreateInstance(valueClass);
                        object viewmodel = Activator.CreateInstance(viewModelClass, BindingFlags.Instance | BindingFlags.CreateInstance | BindingFlags.Public, null, parames, null);
                        param.DataContext = viewmodel;

                        // タブにValueを持たせて遷移
                        OpenTabWithParam(referenceWindowName, param, true);
                    },
                    () => IsCanExecuteOpenTabCheck() 
                    );
                return _openDetailCommand;
            }
        }


        /// <summary>
        /// 閉じるボタンクリック時
        /// </summary>

        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // Closing is delegated to the base class CloseClick.
                        CloseClick();
                    });
                return _closeCommand;
            }
        }


        /// <summary>
        /// 画面ボタンの実行可否
        /// </summary>
        /// <returns>実行可否</returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Returns false for a null or empty list whatever procFlag is, and also for a procFlag
            // other than 1 or 2.
            bool ret = false;
            if (Taxs == null || Taxs.Count == 0)
                return ret;
            var CheckCount = Taxs.Where(x => x.IsChecked == true).Count();
            switch (procFlag)
            {
                case 1: //削除

                    //チェックが有り、かつチェックの中にシステム使用ありのものがなければ実行可で
                    if (CheckCount > 0)
                        if (Taxs.Where(x => x.IsChecked == true && x.default_flag == 1).Count() == 0)
                            ret = true;
                    break;

                case 2: //編集
                    // For edit, any non-empty list gives true, with no check count test.
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Bound to the new-record control; set from ControlAuthority in Initialize.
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
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        #region チェック行操作
        public override void CheckOn()
        {
            if (Taxs != null && Taxs.Count > 0)
            {
                // Select is lazy, so ToList is what actually runs the assignment on every row;
                // each change also fires the checkbox listeners set in SetTaxsList.
                Taxs.Select(x => x.IsChecked = true).ToList();
            }
        }

        public override void CheckOff()
        {
            if (Taxs != null && Taxs.Count > 0)
            {
                // Same as CheckOn, clearing every row; ToList forces the assignments to run.
                Taxs.Select(x => x.IsChecked = false).ToList();
            }
        }
        #endregion

    }
}
