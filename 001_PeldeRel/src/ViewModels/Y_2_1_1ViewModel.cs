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
    /// Y_2_1_1 取引先一覧のビューモデル
    /// </summary>
    public class Y_2_1_1ViewModel : ViewModelBase
    {
        #region 変数宣言

        m_suppliers _selectedSuppliers;
        object _currentRow;

        private const string myWindowName = "Y_2_1_1";
        private const string nextWindowName = "Y_2_1_2";
        private const string referenceWindowName = "Y_2_1_2_";

        Livet.Commands.ViewModelCommand _loadedCommand;

        Livet.Commands.ViewModelCommand _openDetailCommand;

        Livet.Commands.ViewModelCommand _deleteCommand;

        Livet.Commands.ViewModelCommand _closeCommand;

        private List<m_suppliers> _m_suppliers = new List<m_suppliers>();

        private bool _isEnabled_AddNew = true;

        #endregion



        #region 検索条件
        /// <summary>
        /// 検索列挙型
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.Suppliers; } }

        private PeldeRel.Models.Conditions.m_suppliersCondition _suppliersCondition = new PeldeRel.Models.Conditions.m_suppliersCondition();
        /// <summary>
        /// 検索条件
        /// </summary>
        public PeldeRel.Models.Conditions.m_suppliersCondition SuppliersCondition
        {
            get { return _suppliersCondition; }
            set
            {
                if (_suppliersCondition == value)
                    return;
                _suppliersCondition = value;
                RaisePropertyChanged(() => SuppliersCondition);
            }
        }

        private Livet.Commands.ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索ボタン
        /// </summary>
        public Livet.Commands.ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ??
                    (_searchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            Search();
                        }
                    }));
            }
        }

        /// <summary>
        /// 検索条件パターンを選択したときの検索
        /// </summary>
        protected override void SearchList()
        {
            Search();
        }

        /// <summary>
        /// 検索条件を保存用データに詰める
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            return new t_search_conditions()
            {
                search_type = (int)SearchType,
                search_name = ConditionName,
                value1 = _suppliersCondition.supplier_cd,
                value2 = _suppliersCondition.supplier_name,
            };
        }

        /// <summary>
        /// 保存されている検索条件を画面に戻す
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                _suppliersCondition.supplier_cd = value.value1 ?? string.Empty;
                _suppliersCondition.supplier_name = value.value2 ?? string.Empty;
            }
        }
        #endregion

        #region 画面構築処理
        public Y_2_1_1ViewModel()
        {
            Initialize();
        }

        #region Loadイベント

        public override void Initialize()
        {
            // The read-only check runs in the background and is not awaited, so the search below
            // starts without waiting for it.
            System.Threading.Tasks.Task.Run((Action)(() =>
            {
                base.AfterOpenReadOnlyCheck("削除");
            }));

            // 現在のスレッドを保持
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            this.IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // By default the detail tab opens the detail screen with no id.
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = nextWindowName
            };
            Search();
        }


        /// <summary>
        /// Loadイベント
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ??
                    (_loadedCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                       // 既に処理中の場合は抜ける
                       if (IsBusy) return;
                        // The key is built from this screen and the detail screen, the same pair
                        // the detail screen is expected to use when it leaves its return code.
                        string key = myWindowName + "|" + nextWindowName;
                        var commonPageDataCol = (Models.Common.CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                        if (commonPageDataCol != null)
                        {
                            switch (commonPageDataCol.ReturnCode)
                            {
                                // Add, change and update-conflict results all reload the list so
                                // it matches the stored data.
                                case (int)Enums.SystemSettingEnum.ReturnType.AddNew:
                                case (int)Enums.SystemSettingEnum.ReturnType.Change:
                                case (int)Enums.SystemSettingEnum.ReturnType.UpdateDateConflictError:
                                    // 再再表示
                                    Search();
                                    break;
                                // Back returns before Remove, so the entry for this key is left in
                                // CurrentProperties.
                                case (int)Enums.SystemSettingEnum.ReturnType.Back:
                                    return;
                                default:
                                    break;
                            }
                            // The entry is removed once handled so the same return code is not
                            // acted on at the next load.
                            PeldeRelWindow.CurrentProperties.Remove(key);
                        }
                    }));
            }
        }

        /// <summary>
        /// 取引先情報検索処理
        /// </summary>
        private void Search()
        {
            SupplierServices bs = new SupplierServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // 検索処理をバックグラウンドで実施する。
            var loadedTask = System.Threading.Tasks.Task.Run(async () =>
            {
                // IsBusy is set on the background thread and cleared in the continuation, so
                // commands that test it ignore presses while a search runs.
                IsBusy = true;

                // 取引先情報を取得
                result = await bs.GetSuppliersAllAsync(SuppliersCondition);
                
            });

            // The continuation reads result only after loadedTask has ended, so the value assigned
            // inside the background lambda is the one tested here; a faulted task is reported
            // before StatusCode is looked at.
            System.Threading.Tasks.Task.WhenAll(loadedTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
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
                        // any other answer fetches again with GetSuppliersAsync(0) and shows that
                        // result.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;

                            CurrentDispatcher.Invoke(() =>
                            {
                                // 検索可能件数のメッセージ
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });

                            // ｷｬﾝｾﾙ押下時
                            if (ret == System.Windows.Forms.DialogResult.No)
                            {
                                IsBusy = false;
                                // データを格納
                                Suppliers = JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody);

                                // 明細に遷移可能か判定
                                _deleteCommand.RaiseCanExecuteChanged();

                                if (Suppliers != null && Suppliers.Count() > 0)
                                {
                                    foreach (var model in Suppliers)
                                    {
                                        var watcher1 = new PropertyChangedEventListener(model);
                                        watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                        // One listener per partner re-evaluates the three commands
                                        // whenever that partner's IsChecked changes, so button
                                        // enablement follows the check boxes without a rescan.
                                        watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                        watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                    }
                                }

                                Total = CommonUtility.GetSearchCountLimit().ToString();
                                return;
                            }
                            else
                            {
                                // 全件取得
                                var loadedTask2 = System.Threading.Tasks.Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    // 取引先情報を全件取得
                                    result2 = await bs.GetSuppliersAllAsync(SuppliersCondition, 0);

                                });

                                // This continuation is chained separately, so the outer
                                // continuation carries on without waiting for it; this one sets
                                // IsBusy true again at its start and false at its end.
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
                                            Suppliers = JsonConvert.DeserializeObject<List<m_suppliers>>(result2.ResponseBody);

                                            // 明細に遷移可能か判定
                                            _deleteCommand.RaiseCanExecuteChanged();

                                            if (Suppliers != null && Suppliers.Count() > 0)
                                            {
                                                foreach (var model in Suppliers)
                                                {
                                                    var watcher1 = new PropertyChangedEventListener(model);
                                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                                }
                                            }

                                            // After a full fetch Total is the count reported by
                                            // the service.
                                            Total = result2.TotalCount.ToString();
                                        }

                                        IsBusy = false;
                                    }
                                });
                            }
                        }
                        else
                        {
                            // データを格納
                            Suppliers = JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody);

                            if (Suppliers != null && Suppliers.Count() > 0)
                            {
                                foreach (var model in Suppliers)
                                {
                                    var watcher1 = new PropertyChangedEventListener(model);
                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._openDetailCommand.RaiseCanExecuteChanged());
                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                                    watcher1.RegisterHandler(() => model.IsChecked, (s, e) => this._deleteCommand.RaiseCanExecuteChanged());
                                }
                            }

                            Total = result.TotalCount.ToString();
                        }

                    }
                    // Cleared on every outcome of the first fetch, including errors and the No
                    // choice.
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
            // New tabs use the detail rule: allowed whenever the list has rows.
            return IsSearchCheck(procFlag: 2);
        }

        public override void OpenNewParamTab(Enums.SystemSettingEnum.ReturnType returnType)
        {
            // 修正は必須選択
            if (returnType == Enums.SystemSettingEnum.ReturnType.Change && SelectedSuppliers == null)
            {
                return;
            }

            // Types are found by name, so the window and view model classes must be named from
            // windowName plus "Window" or "ViewModel" in these namespaces.
            Type Window_ViewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type Window_View = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // Constructor arguments in order: 0 for a new entry or 1 for an existing one, the partner
            // id (null when new), and this screen's name.
            object[] param = new object[] { returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType == Enums.SystemSettingEnum.ReturnType.AddNew ? null : SelectedSuppliers.id, myWindowName, null };
            Y_2_1_2Window nextWin = (Y_2_1_2Window)Activator.CreateInstance(Window_View);
            var viewmodel = Activator.CreateInstance(Window_ViewModel, System.Reflection.BindingFlags.CreateInstance, null, param, null);
            nextWin.DataContext = viewmodel;
            // A new entry opens under nextWindowName and an existing partner under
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
                return _openDetailCommand ??
                    (_openDetailCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            openParam = new OpenWindowParameter
                            {
                                id = null,
                                windowName = nextWindowName
                            };

                            var checkList = Suppliers
                           .Where(x => x.IsChecked)
                           .ToList();

                            // None checked and several checked get different messages; exactly one
                            // checked partner is opened.
                            if (checkList.Count == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "一覧からデータ" });
                                return;
                            }

                            if (checkList.Count > 1)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0014, null);
                                return;
                            }

                            if (Suppliers.Where(x => x.IsChecked).Count() != 1)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0039, new string[] { "ステータス", "未設定", "「明細を開く」" });
                                return;
                            }

                            Type Window_ViewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                            Type Window_View = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                            // Mode 1 opens the single checked partner as an existing entry.
                            object[] param = new object[] { 1, checkList.First().id, myWindowName, null };

                            Y_2_1_2Window nextWin = (Y_2_1_2Window)Activator.CreateInstance(Window_View);
                            var viewmodel = Activator.CreateInstance(Window_ViewModel, System.Reflection.BindingFlags.CreateInstance, null, param, null);
                            nextWin.DataContext = viewmodel;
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
                return _deleteCommand ??
                    (_deleteCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // The operation is logged before the busy test, so a press that is ignored
                        // while busy is still logged.
                        AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");

                        // 既に処理中の場合は抜ける
                        if (!IsBusy)
                        {
                            // 削除対象データが存在しない場合、削除不可メッセージを表示して制御を戻す
                            if (Suppliers == null || Suppliers.Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                                return;
                            }
                            // 削除対象データが存在しない場合、削除不可メッセージを表示して制御を戻す
                            if (Suppliers.Where(r => r.IsChecked).Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                                return;
                            }


                            // 削除確認メッセージ
                            if (ShowMessage.OpenDeleteConfirmDialg("取引先") == DialogResult.Yes)
                            {
                                DeleteList();
                            }
                        }
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// Deletes every checked partner in one service call, then reports the outcome through the
        /// dispatcher.
        /// </summary>
        public void DeleteList()
        {
            SupplierServices bs = new SupplierServices();
            ApiResultModel result = new ApiResultModel();

            IsBusy = true;

            // The id list is taken on the calling thread before the background call, so it holds
            // the rows checked when the user confirmed.
            List<int?> delIdList = this.Suppliers.Where(x => x.IsChecked == true).Select(x => (int?)x.id).ToList();

            // 削除処理をバックグラウンドにて実施。
            var loadedTask = System.Threading.Tasks.Task.Run(async () =>
            {
                result = await bs.DeleteSuppliersListAsync(delIdList);
            });

            System.Threading.Tasks.Task.WhenAll(loadedTask).ContinueWith(taskResult =>
            {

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
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 排他エラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0067, null);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatus.BadRequest)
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
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 画面全体に対する完了メッセージ
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null);
                        });

                        // 再表示
                        Search();
                    }
                    // Cleared whatever the outcome; on success Search, started just before, sets
                    // it again inside its own background task.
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
                        CloseClick();
                    }));
            }
        }

        #endregion
        #endregion

        #region その他メソッド

        public bool IsOpenDetailBtnEnable()
        {
            return (IsSearchCheck(2));
        }

        private bool IsCanExecuteDeleteCheck()
        {
            return (IsSearchCheck(1));
        }

        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                // Notifies only on a real change.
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
            bool dataCheck = false;

            // An empty or null list disables every button that uses this check.
            if (Suppliers == null || Suppliers.Count == 0)
            {
                return dataCheck;
            }

            //全件確認
            //IsCheckedがtrueのものが1つ以上の場合
            int count = Suppliers
            .Where(x => x.IsChecked)
            .Count();

            // Delete needs at least one checked row. Detail is enabled whenever there are rows;
            // OpenDetailCommand itself reports the cases of none or several checked.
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
            if (Suppliers != null && Suppliers.Count > 0)
            {
                // ToList forces the Select to run; without it the lambda that sets IsChecked would
                // never execute.
                Suppliers.Select(x => x.IsChecked = true).ToList();
            }
        }

        /// <summary>
        /// チェックボックスオフ
        /// </summary>
        public override void CheckOff()
        {
            if (Suppliers != null && Suppliers.Count > 0)
            {
                // As in CheckOn, ToList is what makes the assignment happen for every row.
                Suppliers.Select(x => x.IsChecked = false).ToList();
            }
        }
        #endregion


        #region 画面プロパティ
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                if (value != null)
                {
                    _currentRow = value;
                    // DataItemIndex is used as an index into Suppliers, so the grid's data source must
                    // be this same list in the same order; a null value is ignored and the
                    // previous selection stays.
                    int rowIndex = ((DataRecord)this._currentRow).DataItemIndex;
                    this.SelectedSuppliers = this.Suppliers[rowIndex];
                    // The selection change re-evaluates delete and open-tab enablement.
                    _deleteCommand.RaiseCanExecuteChanged();
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    this.RaisePropertyChanged(() => this.CurrentRow);
                }
            }
        }
        public List<m_suppliers> Suppliers
        {
            get { return _m_suppliers; }
            set
            {
                // Compared by reference, so assigning the same list instance raises no change
                // notification.
                if (_m_suppliers == value)
                    return;
                _m_suppliers = value;
                RaisePropertyChanged(() => Suppliers);
            }
        }

        public m_suppliers SelectedSuppliers
        {
            get { return _selectedSuppliers; }
            set
            {
                // Compared by reference before notifying.
                if (_selectedSuppliers == value)
                    return;
                _selectedSuppliers = value;
                RaisePropertyChanged(() => SelectedSuppliers);
            }
        }
        #endregion
    }
}
