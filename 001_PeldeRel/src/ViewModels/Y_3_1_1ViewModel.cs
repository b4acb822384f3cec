/*
 * Drives a search screen for property records. Initialize loads the prefecture list and the saved
 * search conditions, logs the search and runs the first search. SearchPropertyList calls
 * PropertyServices on a background task. A continuation then checks the status codes and the
 * result count against the search limit, and SetPropertiesList fills mPropertiesList. Each row's
 * IsChecked is watched so that the delete, detail, export and report commands can recheck whether
 * they may run, and these commands act only on checked rows. IsBusy is shared by all the
 * background work, and the commands ignore clicks while it is true. Messages from pool threads go
 * through the dispatcher captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using System.Windows.Forms;
using PeldeRel.Views;
using Infragistics.Documents.Excel;
using System.Windows.Input;
using PeldeRel.Infrastructures;
using System.Diagnostics;
using System.Reflection;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using CSharpControls.Wpf;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Holds the search conditions, the result list and the commands for the property list window.
    /// The base class supplies the saved-condition handling, tab opening and busy state.
    /// </summary>
    public class Y_3_1_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 自Windowネーム
        /// </summary>
        public override string WindowName { get { return myWindowName; } }
        /// <summary>
        /// 検索列挙型
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.Properties; } }
        /// <summary>
        /// クリアイベント
        /// </summary>
        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        #region メンバ変数
        /// <summary>
        /// Items for the prefecture drop-down. This list is also searched when a saved condition is
        /// restored.
        /// </summary>
        private List<m_prefectures> _prefectureList;
        /// <summary>
        /// Search condition sent to PropertyServices. The bound properties and SetSearchConditions
        /// write into this object, and it is not replaced with a new one.
        /// </summary>
        private m_propertiesCondition _propertiesCondition;
        /// <summary>
        /// Backing list for mPropertiesList. Every check, export and report reads IsChecked from
        /// its items.
        /// </summary>
        private List<m_properties> _propertyList;
        private m_prefectures _selectedPrefectures;
        private m_properties _selectedProperty;
        /// <summary>
        /// Backing field for CurrentRow. It is only overwritten by a non-null value, so it keeps
        /// the last selected grid record.
        /// </summary>
        public object _currentRow;
        /// <summary>
        /// The command fields are created lazily by their properties. They are raised with ?. where
        /// they may not exist yet.
        /// </summary>
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _deleteCommand;
        private ViewModelCommand _openDetailCommand;
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Display names for the two export buttons. Initialize resolves them from the CSV and
        /// Excel enum values.
        /// </summary>
        private string _ExportType1Name;
        private string _ExportType2Name;
        private ICommand _ExportType1Command;
        private ICommand _ExportType2Command;
        /// <summary>
        /// Starts as true so the button is usable until Initialize overwrites it from
        /// ControlAuthority.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        #endregion

        /// <summary>
        /// Must be constructed on the UI thread. Every background continuation below shows its
        /// messages through the dispatcher captured here.
        /// </summary>
        public Y_3_1_1ViewModel()
        {
            // Captured before Initialize runs, because Initialize already starts tasks whose
            // continuations use CurrentDispatcher.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// Combined with nextWindowName, this forms the key under which the detail window leaves
        /// its return code in PeldeRelWindow.CurrentProperties.
        /// </summary>
        const string myWindowName = "Y_3_1_1";
        const string nextWindowName = "Y_3_1_2";
        /// <summary>
        /// Tab name used when the detail window opens an existing record. It differs from
        /// nextWindowName, which is used for new entries.
        /// </summary>
        const string referenceWindowName = "Y_3_1_2_";

        const string _reportList1Name = "物件状況一覧表";
        const string _report1Name = "物件台帳";

        #region "Initialize処理"
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Started without being awaited, so the rest of the initialization does not wait for
            // this check.
            Task.Run(() =>
                AfterOpenReadOnlyCheck("削除")
            );

            // Disables the add-new button when the current user may not create data.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // Resets the conditions and the results so that a reused view-model starts from an
            // empty state.
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();
            _propertiesCondition = new m_propertiesCondition();
            _propertyList = new List<m_properties>();

            // Enum.ToObject returns the same CSV value, so this simply resolves the display name
            // of that enum member.
            _ExportType1Name = EnumDisplayName.GetName((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), SystemSettingEnum.ExportTypes.CSV));
            _ExportType2Name = EnumDisplayName.GetName((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), SystemSettingEnum.ExportTypes.Excel));

            //オープンウィンドウパラメータ
            openParam = new OpenWindowParameter()
            {
                id = null,
                windowName = nextWindowName
            };

            // LoadedCommand and SearchCommand ignore clicks until the continuation below clears
            // this flag.
            IsBusy = true;

            CommonUtility util = new CommonUtility();
            // Runs in a fixed order: combo source, then saved conditions, then the operation log,
            // then the search. Saved conditions need PrefecturesList, because restoring one looks
            // up the prefecture by id.
            var task = Task.Run(async () =>
            {
                try
                {
                    // A failure here only shows an error. The later steps still run, with
                    // PrefecturesList left as it was.
                    await GetComboBoxSource(util);
                }
                catch
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" }, MessageBoxDefaultButton.Button1);
                }

                //検索条件一覧の取得
                SearchCondition();
                //操作ログの登録
                AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                //一覧の取得
                SearchPropertyList();
            });

            // SearchPropertyList returns as soon as it has started its own task. This continuation
            // therefore clears IsBusy without waiting for the search results, and the search's own
            // continuation sets the flag again when it finishes.
            var completed = Task.WhenAll(task);
            completed.ContinueWith(resultTask =>
            {
                IsBusy = false;
            });
        }

        #endregion

        #region PeldeRelにキャンセルした一覧状態のロード処理 command
        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs when the view is loaded again, for example after the detail tab closes. It
                // reads the return code that the detail window left under the shared key.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // While Initialize is still loading, the reload is skipped and the return code
                    // stays stored for a later load.
                    if (IsBusy == true)
                    {
                        return;
                    }
                    var key = myWindowName + "|" + nextWindowName;
                    // The entry is shared through PeldeRelWindow.CurrentProperties. It is written
                    // by the window named in nextWindowName.
                    var prop = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                    if (prop != null)
                    {
                        switch (prop.ReturnCode)
                        {
                            // Codes 1, 2 and 3 mean the data may have changed, so the list is
                            // searched again. For example, after an update (3) the list is
                            // refreshed and the key removed.
                            case 1:
                            case 2: //新規登録処理（２）
                            case 3: //更新処理
                                SearchPropertyList(); //再検索
                                break;
                            // Cancel leaves the entry in place and returns before the removal
                            // below. Codes not listed in this switch are removed without a new
                            // search.
                            case 9: //キャンセル
                                return;
                        }
                        PeldeRelWindow.CurrentProperties.Remove(key);
                    }
                }));
            }
        }
        #endregion

        /// <summary>
        /// 各種ドロップダウンの取得
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // The boolean argument is passed to the utility unchanged. The drop-down list is
            // replaced as a whole, which notifies the binding.
            PrefecturesList = await util.GetMPrefectureListAsync(true);
        }

        #region プロパティ
        /// <summary>
        /// 都道府県ドロップダウンリストの取得（全件）
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get
            {
                return _prefectureList;
            }
            set
            {
                // Compares references, so only assigning a different list instance raises
                // PropertyChanged.
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged(nameof(PrefecturesList));
                }
            }
        }

        /// <summary>
        /// 選択された都道府県を取得
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return _selectedPrefectures;
            }
            set
            {
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    // Setting null leaves the previous m_prefecture_id in the condition. Only a
                    // real selection copies its id into the search condition.
                    if (_selectedPrefectures != null)
                    {
                        _propertiesCondition.m_prefecture_id = (int)_selectedPrefectures.id;
                    }
                    RaisePropertyChanged(nameof(SelectedPrefectures));
                }
            }
        }

        /// <summary>
        /// 条件
        /// </summary>
        public m_propertiesCondition PropertiesCondition
        {
            get
            {
                return _propertiesCondition;
            }
            set
            {
                if (_propertiesCondition != value)
                {
                    _propertiesCondition = value;
                    RaisePropertyChanged(nameof(PropertiesCondition));
                }
            }
        }
        #endregion

        /// <summary>
        /// 検索条件の保存値を取得
        /// </summary>
        /// <returns></returns>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // Maps the condition onto the generic slots value1 to value5. SetSearchConditions
            // reads them back in the same order, so the two methods must change together. The
            // prefecture id is stored as text, for example 13 becomes "13" and no prefecture
            // becomes "0".
            return new t_search_conditions()
            {
                search_type = (int)SearchType,
                search_name = ConditionName,
                value1 = _propertiesCondition.property_code,
                value2 = _propertiesCondition.property_name,
                value3 = _propertiesCondition.owner_name,
                value4 = _propertiesCondition.m_prefecture_id.ToString(),
                value5 = _propertiesCondition.address,
            };
        }

        /// <summary>
        /// 選択している検索条件の名前を保存用データに保存
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {

            // Only a named saved condition is applied. A null value, or one without search_name,
            // leaves the current inputs untouched.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                // Null slots become empty strings so that the emptiness checks in ClearClickAsync
                // treat them as unset.
                _propertiesCondition.property_code = value.value1 ?? string.Empty;
                _propertiesCondition.property_name = value.value2 ?? string.Empty;
                _propertiesCondition.owner_name = value.value3 ?? string.Empty;
                // An empty value4 becomes 0. Any other text must be an integer, because int.Parse
                // is used.
                var prefecturesId = string.IsNullOrEmpty(value.value4) ? 0 : int.Parse(value.value4);
                // Goes through the SelectedPrefectures setter, so a match also writes its id back
                // into the condition. For example, "13" selects the prefecture with id 13. When
                // nothing matches, null is assigned and the condition keeps its old prefecture id.
                SelectedPrefectures = _prefectureList.Where(x => x.id.Equals(prefecturesId)).FirstOrDefault();
                _propertiesCondition.address = value.value5 ?? string.Empty;
            }
        }

        #region クリアボタンクリック処理
        /// <summary>
        /// クリア
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // 何らかの条件が入力されている場合
            if (_propertiesCondition != null
                // 検索条件が作られている場合
                && _searchConditions.Count > 0
                // 表示が空じゃない場合
                && !(_searchConditions[0] == _selectedSearchConditions
                && string.IsNullOrEmpty(_conditionName)
                && string.IsNullOrEmpty(_propertiesCondition.property_code)
                && string.IsNullOrEmpty(_propertiesCondition.property_name)
                && string.IsNullOrEmpty(_propertiesCondition.owner_name)
                && _propertiesCondition.m_prefecture_id == 0
                && string.IsNullOrEmpty(_propertiesCondition.address)
                && (Totalw == 0)
                ))
            {
                // The base handler is only called when something is displayed. It is skipped when
                // the first saved condition is selected, all inputs are empty and Totalw is 0. The
                // code below then acts on whatever model.DialogResult holds.
                base.ClearClickAsync(model);
            }

            // When confirmed, the inputs, the selected saved condition, the count and the result
            // list are all reset.
            if (model.DialogResult == DialogResult.Yes)
            {
                SetSearchConditions(new t_search_conditions());
                // Falls back to the first saved condition, the same entry the emptiness check
                // above compares against. This assumes _searchConditions is not empty.
                SelectedSearchConditions = _searchConditions[0];
                ConditionName = string.Empty;
                SetSearchConditions(SelectedSearchConditions);
                Totalw = 0;
                // A new empty list replaces the grid contents. The delete and detail commands are
                // then told to recheck, because both depend on the list.
                mPropertiesList = new List<m_properties>();
                _openDetailCommand?.RaiseCanExecuteChanged();
                _deleteCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 検索アイコンクリックコマンド用
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The operation log is written even when the search is skipped because of IsBusy.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    //操作ログの登録
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                    if (!IsBusy)
                    {
                        SearchPropertyList();
                    }
                }));
            }
        }

        /// <summary>
        /// 一覧取得処理
        /// </summary>
        protected override void SearchList()
        {
            // Lets the base class trigger the same search as the search icon.
            SearchPropertyList();
        }

        /// <summary>
        /// 一覧取得
        /// </summary>
        private void SearchPropertyList()
        {
            // サービスの呼び出し
            var services = new PropertyServices();
            // Both results start as empty objects because the lambdas below assign them only once
            // the service calls finish.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // Both calls use the same condition object, so edits made while the task runs can
            // affect the request. Only the second call passes 0. The branches below read result,
            // and the over-limit branch fetches result2 again before reading it.
            var task = Task.Run(async () =>
            {
                // Set from the pool thread inside the task, not before Task.Run returns.
                this.IsBusy = true;
                //結果取得
                result = await services.GetPropertyAllAsync(_propertiesCondition);
                //総数
                result2 = await services.GetPropertyAllAsync(_propertiesCondition, 0);
            });

            var completed = Task.WhenAll(task);
            // The continuation runs on a pool thread, so every message box is marshalled through
            // CurrentDispatcher.Invoke.
            completed.ContinueWith(resultTask =>
            {
                // The commands are refreshed before the results are checked, because their state
                // may depend on the list.
                _openDetailCommand?.RaiseCanExecuteChanged();
                _deleteCommand?.RaiseCanExecuteChanged();
                //Taskが成功したら以下の処理を行う
                if (resultTask.IsCompleted)
                {
                    //Taskが失敗した場合
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    // サーバエラー
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    // DB接続エラー
                    else if (result.StatusCode == (int)System.Net.HttpStatusCode.NotFound)
                    {
                        // For a 404, the server's own message is shown only when it carries error
                        // code E0018 and a text. Any other 404 shows E0067.
                        if (result.ErrorCode == "E0018" && !string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(result.ErrorMessage, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                    }
                    // 不正なリクエスト
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)
                    {
                        // A general failure message comes first, followed by the server text or,
                        // when there is none, the E0070 text.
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
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    //上限件数を超える場合、confirm表示
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        // Invoke is synchronous, so ret holds the user's answer before it is
                        // tested below.
                        DialogResult ret = DialogResult.None;

                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                        });

                        //NOなら上限件数のみそのまま表示
                        if (ret == DialogResult.No)
                        {
                            // SetPropertiesList sets Totalw to TotalCount, and this line then
                            // overwrites it with the limit. In the example, the count shows 1000
                            // instead of 1500.
                            IsBusy = false;
                            SetPropertiesList(result);
                            Totalw = CommonUtility.GetSearchCountLimit();
                        }
                        //YESなら再取得して表示
                        else
                        {
                            // Any answer other than No fetches again with the 0 argument and shows
                            // that reply instead.
                            var task2 = Task.Run(async () =>
                            {
                                //結果取得
                                result2 = await services.GetPropertyAllAsync(_propertiesCondition, 0);
                            });

                            var completed2 = Task.WhenAll(task2);
                            completed2.ContinueWith(resultTask2 =>
                            {
                                //Taskが成功したら以下の処理を行う
                                if (resultTask2.IsCompleted)
                                {
                                    //Taskが失敗した場合
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    // サーバエラー
                                    else if (result2.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    // 不正なリクエスト
                                    else if (result2.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)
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
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else
                                    {
                                        SetPropertiesList(result2);
                                    }

                                    // The inner continuation clears IsBusy itself, because the
                                    // return below skips the assignment at the end of the outer
                                    // one.
                                    IsBusy = false;
                                }
                            });
                            // Leaves the outer continuation so that its IsBusy = false does not
                            // run before the refetch has finished.
                            return;
                        }
                    }
                    else
                    {
                        // Normal case: no error and within the limit, so the first reply is shown
                        // as returned.
                        SetPropertiesList(result);
                    }

                    // Reached after any error message or after the direct display, so a failed
                    // search still releases the busy state.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 一覧リストへの値のセット
        /// </summary>
        private void SetPropertiesList(ApiResultModel param)
        {
            //APIから受け取ったデータを物件リストにセット
            mPropertiesList = JsonConvert.DeserializeObject<List<m_properties>>(param.ResponseBody) ?? new List<m_properties>();
            // Not null-checked, unlike the other two commands. The base command field must
            // therefore already exist when results arrive.
            _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
            _openDetailCommand?.RaiseCanExecuteChanged();
            _deleteCommand?.RaiseCanExecuteChanged();

            //リストの物件チェック変更イベント
            if (mPropertiesList != null &&
                mPropertiesList.Count() > 0)
            {
                // One listener per row, each with three handlers on IsChecked. Checking or
                // unchecking any row makes the open-tab, delete and detail commands recheck
                // whether they can run.
                foreach (var model in mPropertiesList)
                {
                    var Listener = new PropertyChangedEventListener(model);
                    Listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        //チェック変更時にタブを開くアイコンの使用可否を更新する
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });

                    Listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        //チェック変更時に削除アイコンの使用可否を更新する
                        _deleteCommand.RaiseCanExecuteChanged();
                    });

                    Listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        //チェック変更時に参照画面を開くアイコンの使用可否を更新する
                        _openDetailCommand.RaiseCanExecuteChanged();
                    });
                }
            }

            //検索結果0件の場合、エラーメッセージ表示
            Totalw = param.TotalCount;

            // Totalw is assigned before this check, so an empty result shows 0 together with the
            // E0008 message.
            if (!mPropertiesList.Any())
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                });
            }
        }
        #endregion

        #region "物件削除ボタン処理"

        public ViewModelCommand DeleteCommand
        {
            get
            {
                // CanExecute needs at least one checked row and the base class's permission check.
                // The execute body checks these again itself.
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        // An empty list returns silently. A list with no checked rows shows E0013
                        // instead.
                        if (mPropertiesList == null || mPropertiesList.Count() == 0)
                        {
                            return;
                        }

                        if (mPropertiesList == null || mPropertiesList.Where(x => x.IsChecked).Count() == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0013, null, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // The deletion only starts after the user confirms in the delete dialog.
                        if (ShowMessage.OpenDeleteConfirmDialg("物件", true) == DialogResult.Yes)
                        {
                            DeletePropertiesList();
                        }
                    }
                }, () => IsCanExecuteDeleteCheck()
                && IsCanControlCheck())); //削除可能かチェック
            }
        }
        #endregion

        #region 削除処理実行用
        /// <summary>
        /// 削除可能なのかのチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteDeleteCheck()
        {
            // 一覧がチェックされているもので
            return IsSearchCheck(1);
        }

        /// <summary>
        /// データの削除
        /// </summary>
        public void DeletePropertiesList()
        {
            // Runs the delete request in the background and, on success, searches again so the
            // grid drops the removed rows.
            var services = new PropertyServices();
            ApiResultModel result = new ApiResultModel();

            IsBusy = true;
            // Ids are collected from checked rows before the task starts, and a row without an id
            // contributes 0. For example, checked ids 5, null and 8 send [5, 0, 8].
            List<int> delIdList = mPropertiesList.Where(x => x.IsChecked)
                 .Select(x => { var id = x.id; if (id == null) { return 0; } return id.GetValueOrDefault(); }).ToList();
            var task = Task.Run(async () =>
            {
                result = await services.DeletePropertiesListAsync(delIdList);
            });

            var completed = Task.WhenAll(task);
            // Uses the same status chain as the search: fault, 5xx, 404 with E0018, other 4xx, and
            // then success.
            completed.ContinueWith(taskResult =>
            {
                //Taskが成功したら以下の処理を行う
                if (taskResult.IsCompleted)
                {
                    //Taskが失敗した場合
                    if (taskResult.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    // サーバエラー
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    // DB接続エラー
                    else if (result.StatusCode == (int)System.Net.HttpStatusCode.NotFound)
                    {
                        if (result.ErrorCode == "E0018" && !string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(result.ErrorMessage, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                    }
                    // 不正なリクエスト
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)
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

                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result != null &&
                            result.ResponseBody != null)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                        });
                        //検索
                        SearchPropertyList();
                    }
                    // SearchPropertyList only starts its task, so this runs without waiting for
                    // the refreshed list.
                    IsBusy = false;
                }
            });
        }
        #endregion

        /// <summary>
        /// 物件リスト
        /// </summary>
        public List<m_properties> mPropertiesList
        {
            get
            {
                return _propertyList;
            }
            set
            {
                // Reference comparison, so results must be assigned as a new list for the grid to
                // be notified.
                if (_propertyList != value)
                {
                    _propertyList = value;
                    RaisePropertyChanged(nameof(mPropertiesList));
                }
            }
        }

        #region 「チェックオン」「チェックオフ」

        /// <summary>
        /// リストのチェックを全部オンにする
        /// </summary>
        public override void CheckOn()
        {
            //リストのチェック項目つける
            if (_propertyList != null && _propertyList.Count > 0)
            {
                // The assignment happens inside Select, and ToList forces the enumeration. Without
                // it, no row would change. Each change fires the IsChecked listeners registered in
                // SetPropertiesList.
                _propertyList.Select(x => x.IsChecked = true).ToList();
            }
        }

        /// <summary>
        /// リストのチェックを全部オフにする
        /// </summary>
        public override void CheckOff()
        {
            //リストのチェック項目外す
            if (_propertyList != null && _propertyList.Count > 0)
            {
                // Same forced enumeration as CheckOn, setting every row's IsChecked to false.
                _propertyList.Select(x => x.IsChecked = false).ToList();
            }
        }
        #region CurrentRowの抽出行取得　物件取得
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // A null assignment, for example when the grid loses its selection, is ignored and
                // the previous row stays selected.
                if (value != null)
                {
                    _currentRow = value;
                    // The value must be a DataRecord. Its DataItemIndex is used as an index into
                    // mPropertiesList, so the grid must show that list in its original order.
                    // Index 3, for example, selects the fourth property.
                    var indexNo = ((DataRecord)_currentRow).DataItemIndex;
                    //抽出行の物件保管
                    selectedProperty = mPropertiesList[indexNo];

                    // These base-class commands are not null-checked, so they must already exist
                    // when a row is selected.
                    _DeleteSearchConditionsCommand.RaiseCanExecuteChanged();
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _deleteCommand?.RaiseCanExecuteChanged();
                    _openDetailCommand?.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(CurrentRow));
                }
            }
        }
        #endregion
        /// <summary>
        /// 新規登録ボタンのイネーブル
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                // Only a change raises PropertyChanged. Initialize sets the value once from
                // ControlAuthority.
                if (_isEnabled_AddNew != value)
                {
                    _isEnabled_AddNew = value;
                    RaisePropertyChanged(nameof(IsEnabled_AddNew));
                }
            }
        }
        #region 物件の選択情報取得
        /// <summary>
        /// リストの選択した物件取得
        /// </summary>
        public m_properties selectedProperty
        {
            get
            {
                return _selectedProperty;
            }
            set
            {
                // Reference comparison on the selected record. OpenNewParamTab reads this record's
                // id for non-AddNew openings.
                if (_selectedProperty != value)
                {
                    //選択した物件情報
                    _selectedProperty = value;
                    RaisePropertyChanged(nameof(selectedProperty));
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// 新規タブチェック
        /// </summary>
        /// <returns></returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // 一覧がチェックされているもので検索してるなら
            return IsSearchCheck(2);
        }

        /// <summary>
        /// 確認画面
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // The view-model type is resolved by name from openParam.windowName. The window itself
            // is always created as Y_3_1_2Window.
            var vm = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            var view = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            //コンストラクタ引数
            object[] param = new object[] { returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType == SystemSettingEnum.ReturnType.AddNew ? null : _selectedProperty.id, myWindowName };

            var win = new Y_3_1_2Window();
            // Activator picks the constructor matching these three arguments. A type name that
            // does not resolve would leave the type null here.
            var vmb = Activator.CreateInstance(vm, BindingFlags.CreateInstance, null, param, null);
            win.DataContext = vmb;

            // 物件IDを遷移先に渡す場合は参照用の名前で開きます。
            if (param[1] == null)
            {
                OpenTabWithParam(openParam.windowName, win);
            }
            else
            {
                OpenTabWithParam(referenceWindowName, win);
            }
        }

        #region 物件台帳参照処理 Command
        /// <summary>
        /// 物件台帳参照
        /// </summary>
        public ViewModelCommand OpenDetailCommand
        {
            get
            {
                return _openDetailCommand ?? (_openDetailCommand = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        //オープンウィンドウパラメータ
                        openParam = new OpenWindowParameter()
                        {
                            id = null,
                            windowName = nextWindowName
                        };

                        //リストから物件IDとれるか確認
                        var property = this._propertyList.Where(x => x.IsChecked).ToList();
                        // Exactly one checked row is required. None shows E0003, and more than one
                        // shows E0014.
                        if (property.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "一覧からデータ" }, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        if (property.Count > 1)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0014, null, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        var vm = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                        var view = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                        //コンストラクタ引数
                        object[] param = new object[] { 1, property.First().id, myWindowName };

                        var win = new Y_3_1_2Window();
                        var vmb = Activator.CreateInstance(vm, BindingFlags.CreateInstance, null, param, null);
                        win.DataContext = vmb;
                        // ブラウザのウィンドウフォーカス後などはOpenTab("", typeof())の形式だと即反応しないため
                        // 一度インスタンスを作成する方法に変更
                        OpenTabWithParam(referenceWindowName, win);
                    }
                }, () => IsCanExecuteOpenTabCheck()));//オープンタブ処理が可能かチェック
            }
        }
        #endregion
        #region 閉じる処理 Command
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    // Delegates to the base close handling. Unlike the other commands, it has no
                    // CanExecute.
                    CloseClick();
                }));
            }
        }
        #endregion
        #region mPropertiesListへの絞込み処理
        /// <summary>
        /// チェックが入った行の絞込み処理
        /// </summary>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // procFlag 1 needs at least one checked row, and 2 only needs a non-empty list. Any
            // other value, including the default 0, returns false. For example, with 3 rows and
            // none checked, 1 gives false and 2 gives true.
            bool _editable = false;

            if (mPropertiesList == null || mPropertiesList.Count == 0)
            {
                return _editable;
            }

            //チェックマークが入ってるものの数
            int CheckMarkNum = mPropertiesList.Where(x => x.IsChecked).Count();

            switch (procFlag)
            {
                case 1:
                    //削除可の処理
                    if (CheckMarkNum > 0)
                    {
                        return _editable = true;
                    }
                    break;
                case 2:
                    //参照可の処理
                    return _editable = true;
                default:
                    break;
            }

            return _editable;
        }
        #endregion

        #region "エクスポート処理"
        /// <summary>
        /// ExportType1Nameプロパティ
        /// </summary>
        public string ExportType1Name
        {
            get { return _ExportType1Name; }
            set
            {
                // Equal strings return early, so setting the same name raises no notification.
                if (_ExportType1Name == value) { return; }
                _ExportType1Name = value;
                RaisePropertyChanged(nameof(ExportType1Name));
            }
        }

        /// <summary>
        /// ExportType2Nameプロパティ
        /// </summary>
        public string ExportType2Name
        {
            get { return _ExportType2Name; }
            set
            {
                if (_ExportType2Name == value) { return; }
                _ExportType2Name = value;
                RaisePropertyChanged(nameof(ExportType2Name));
            }
        }

        /// <summary>
        /// ExportType1Commandコマンド
        /// </summary>
        public ICommand ExportType1Command
        {
            get
            {
                // Created on first access and reused afterwards. The command parameter is expected
                // to be the grid, which is passed on to ExportClick.
                if (_ExportType1Command == null) { _ExportType1Command = new RelayCommand<object>(ExportClick1); }
                return _ExportType1Command;
            }
        }

        /// <summary>
        /// ExportType2Commandコマンド
        /// </summary>
        public ICommand ExportType2Command
        {
            get
            {
                if (_ExportType2Command == null) { _ExportType2Command = new RelayCommand<object>(ExportClick2); }
                return _ExportType2Command;
            }
        }

        /// <summary>
        /// エクスポートボタン１クリック（CSVエクスポート）
        /// </summary>
        public void ExportClick1(object parameter)
        {
            // Enum.ToObject returns the same CSV member. Only the mode passed to ExportClick
            // differs between the two handlers.
            ExportClick(parameter, (SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), SystemSettingEnum.ExportTypes.CSV));
        }

        /// <summary>
        /// エクスポートボタン２クリック（Excelエクスポート）
        /// </summary>
        public void ExportClick2(object parameter)
        {
            ExportClick(parameter, (SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), SystemSettingEnum.ExportTypes.Excel));
        }

        /// <summary>
        /// エクスポートボタンクリック
        /// </summary>
        public void ExportClick(object parameter, SystemSettingEnum.ExportTypes mode)
        {
            //操作ログの登録
            AddOperationLog(myWindowName, "Export", FormTitle + mode.ToString() + "エクスポート");
            // The parameter becomes null if it is not a XamDataGrid. Both export branches use the
            // grid, so the view must pass it in.
            XamDataGrid XDG = parameter as XamDataGrid;

            // Only checked rows are exported. When none are checked, E0008 is shown and no dialog
            // opens, although the log entry above is already written.
            var items = this.mPropertiesList.Where(x => x.IsChecked).ToList();
            if (items.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                return;
            }

            //	ファイル保存ダイアログ
            var saveFileDialog = FileExportService.GetSaveFileDialog(mode, "物件一覧");

            // A null dialog skips the export without any message.
            if (saveFileDialog != null)
            {
                var LoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                try
                {
                    if (mode == SystemSettingEnum.ExportTypes.CSV)
                    {
                        // CSV
                        this.OutputCSV(saveFileDialog, XDG);
                    }
                    else if (mode == SystemSettingEnum.ExportTypes.Excel)
                    {
                        // Excel
                        var exporter = new DataPresenterExcelExporter();
                        // The grid shows only the checked rows during the export and returns to
                        // its own source afterwards.
                        XDG.SetCurrentValue(XamDataGrid.DataSourceProperty, this.mPropertiesList.Where(x => x.IsChecked).ToList());
                        // The finally block restores the grid's data source even when Export
                        // throws. The exception then reaches the outer catch.
                        try
                        {
                            // Writes the macro-enabled Excel 2007 workbook format to the path the
                            // user chose.
                            exporter.Export(XDG, saveFileDialog.FileName, WorkbookFormat.Excel2007MacroEnabled);
                        }
                        finally
                        {
                            XDG.InvalidateProperty(XamDataGrid.DataSourceProperty);
                        }

                        //	シート名を変更
                        var fileName = saveFileDialog.FileName;
                        // The file just written is loaded again so that its first sheet can be
                        // renamed, then saved over the same path.
                        Workbook wb = Workbook.Load(fileName);
                        wb.Sheets[0].Name = "物件一覧";
                        wb.Save(fileName);

                        // ダイアログ表示
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            // Opens the file with the application associated with its type, but
                            // only if the user answers Yes.
                            Process.Start(fileName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from either branch, including file access and workbook errors,
                    // ends in this single E0033 message. The exception details are not shown.
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "一覧のエクスポート" }, MessageBoxDefaultButton.Button1);
                }
            }
        }

        #region CSVファイル出力
        /// <summary>
        /// CSVファイル出力
        /// </summary>
        /// <param name="saveFileDialog"></param>
        private void OutputCSV(SaveFileDialog saveFileDialog, XamDataGrid XDG)
        {
            // Builds the whole file in memory and writes it once at the end.
            var content = new StringBuilder();
            var headerLine = string.Empty;
            #region CSVヘッダ部
            // The header comes from the labels of the grid's first field layout, each in quotes
            // and separated by commas. For example, labels A and B give "A","B".
            for (var i = 0; i < XDG.FieldLayouts[0].FieldItems.Count; i++)
            {
                if (headerLine != string.Empty) headerLine += ",";
                headerLine += string.Format("\"{0}\"", XDG.FieldLayouts[0].FieldItems[i].Label);
            }
            // headerLine is cleared here and reused as the buffer for each data row.
            content.AppendLine(headerLine); headerLine = string.Empty;
            #endregion
            #region CSVデータ部
            // The rows are taken from the grid's DataContext, cast to this view-model type. The
            // grid must therefore be bound to a Y_3_1_1ViewModel.
            var items = ((Y_3_1_1ViewModel)XDG.DataContext).mPropertiesList.Where(x => x.IsChecked).ToList();
            // Each row writes the same twelve quoted fields in a fixed order, while the header
            // follows the grid layout. The grid's field order must match this list for the columns
            // to line up.
            for (var j = 0; j < items.Count(); j++)
            {
                // 物件コード
                headerLine += "\"" + items[j].property_code + "\""; headerLine += ",";
                // 物件名
                headerLine += "\"" + items[j].property_name + "\""; headerLine += ",";
                // 物件名（カナ）
                headerLine += "\"" + items[j].property_kana + "\""; headerLine += ",";
                // オーナー名
                headerLine += "\"" + items[j].owner_name + "\""; headerLine += ",";
                // 郵便番号
                headerLine += "\"" + items[j].postal_code + "\""; headerLine += ",";
                // 都道府県
                headerLine += "\"" + items[j].m_prefecture_prefectures_name + "\""; headerLine += ",";
                // 市区町村
                headerLine += "\"" + items[j].address_1 + "\""; headerLine += ",";
                // 以降
                headerLine += "\"" + items[j].address_2 + "\""; headerLine += ",";
                // 電話番号
                headerLine += "\"" + items[j].tell_number + "\""; headerLine += ",";
                // FAX番号
                headerLine += "\"" + items[j].fax_number + "\""; headerLine += ",";
                // 地図URL
                headerLine += "\"" + items[j].map_url + "\""; headerLine += ",";
                // 備考
                headerLine += "\"" + items[j].remark + "\"";
                // The last field has no trailing comma. Each row ends with AppendLine's line
                // break.
                content.AppendLine(headerLine); headerLine = string.Empty;
            }
            #endregion

            // Written in the Shift_JIS encoding, replacing any existing file at the chosen path.
            System.IO.File.WriteAllText(saveFileDialog.FileName, content.ToString(), Encoding.GetEncoding("shift_jis"));

            // Same open-file prompt as the Excel branch, shown after the file is written.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Process.Start(saveFileDialog.FileName);
            }
        }
        #endregion
        #endregion

        #region 帳票出力処理
        /// <summary>
        /// 帳票状況一覧表参照
        /// </summary>
        public string ReportList1Name
        {
            // Fixed label for the report-list button, taken from _reportList1Name.
            get { return _reportList1Name; }
        }
        /// <summary>
        /// 物件台帳参照
        /// </summary>
        public string Report1Name
        {
            // Fixed label for the ledger report button, taken from _report1Name.
            get { return _report1Name; }
        }
        /// <summary>
        /// 報告書Command
        /// </summary>
        private ViewModelCommand _reportList1Command;

        /// <summary>
        /// 報告書Command
        /// </summary>
        public ViewModelCommand ReportList1Command
        {
            get
            {
                // Always passes mode 1, so only the first branch of ReportListClick is used by
                // this command.
                return _reportList1Command ?? (_reportList1Command = new ViewModelCommand(() =>
                {
                    ReportListClick(1);
                }));
            }
        }

        /// <summary>
        /// 報告書Command
        /// </summary>
        private ViewModelCommand _report1Command;

        /// <summary>
        /// 報告書Command
        /// </summary>
        public ViewModelCommand Report1Command
        {
            get
            {
                // Always passes mode 1, the only mode ReportClick handles.
                return _report1Command ?? (_report1Command = new ViewModelCommand(() =>
                {
                    ReportClick(1);
                }));
            }
        }

        /// <summary>
        /// 帳票プレビュー処理（複数）
        /// </summary>
        public void ReportListClick(int mode)
        {
            List<string> errMsgList = new List<string>();

            // Mode 1 passes the checked rows as (id, code) pairs to a new OUT_O_2ViewModel and
            // opens it in a tab named "OUT_O_2". Any other mode shows an "error" message and
            // returns.
            if (mode == 1)
            {
                var vm = new OUT_O_2ViewModel();
                // The filter is copied once when the tab opens. Later checks in this list do not
                // change it.
                vm.Condition.FilteredItems =
                    this.mPropertiesList.Where(w => w.IsChecked)
                        .Select(s => (id: s.id, code: s.property_code)).ToList();

                this.OpenTabWithViewModel<OUT_O_2ViewModel>("OUT_O_2", vm);
            }
            else
            {
                errMsgList.Add("error");
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }
        }

        /// <summary>
        /// 物件台帳のプレビューを行い、プレビューからOKされたら次の画面を開く
        /// </summary>
        /// <returns></returns>
        public void ReportClick(int mode)
        {
            List<string> errMsgList = new List<string>();

            // Mode 1 previews the property ledger for the checked rows. Any other mode shows the
            // same "error" message as ReportListClick.
            if (mode == 1)
            {
                //物件台帳参照用帳票のプレビュー処理
                var ids = this.mPropertiesList.Where(w => w.IsChecked).Select(s => s.id.Value).ToList();
                // The preview view-model receives the report type, the ids and this view-model.
                var vm = new Z_6_1ViewModel(ReportTypes.O_1PropertyLedgerReport, ids, this);
                //プレビューウィンドウを開く
                Messenger.Raise(new TransitionMessage(vm, "PreviewCommand"));
                //プレビューからOKだったか
                if (vm.ReturnModel.ReturnCode == 5)
                {
                    var win1 = new Z_6_2Window();
                    var view1 = new Z_6_2ViewModel(vm);
                    win1.DataContext = view1;
                    // The follow-up view-model is built from the preview view-model and opened as
                    // tab "Z_6_2", with false passed as the third argument.
                    OpenTabWithParam("Z_6_2", win1, false);
                }
            }
            else
            {
                errMsgList.Add("error");
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }
        }

        #endregion
    }
}
