/*
 * Backs a screen that shows, registers, edits and deletes one property record (m_properties) and
 * binds its prefecture id to a combo box. Each remote call runs on a thread-pool task: the
 * prefecture list, load by id, save, delete, postal-code lookup and code lookup. Each continuation
 * uses the captured dispatcher to show message boxes. The constructor stores the processing flag,
 * id and parent window name and then calls Initialize. Initialize loads the prefecture list and
 * only then attaches change listeners for a new record or fetches the stored one, whose JSON goes
 * through SetProperties, the shared path that replaces the model, re-attaches listeners, clears
 * IsChanged and re-evaluates the save commands. Results for the parent screen go into a shared
 * dictionary through SetReturnProperty, and IsBusy blocks most commands while a request is
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models.Conditions;
using System.Windows;
using Newtonsoft.Json;
using Infragistics.Windows.DataPresenter;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Models.Common;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// IsBusy, ProcessingFlag, CurrentDispatcher, openParam, LostFocusSearchingList, ReturnModel
    /// and the close and tab helpers are not declared here and come from the base type.
    /// </summary>
    public class Y_3_1_2ViewModel : ViewModelBase
    {
        #region メンバ変数


        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "Y_3_1_2";

        /// <summary>
        /// 遷移元画面名
        /// </summary>
        private const string referenceWindowName = "Y_3_1_2_";

        /// <summary>
        /// 次画面名
        /// </summary>
        private const string nextWindowName = "C_3";

        /// <summary>
        /// コードリスト格納用リスト
        /// </summary>
        private List<m_prefectures> _prefectureList;


        /// <summary>
        /// 物件情報のモデル
        /// </summary>
        private m_properties _properties = new m_properties();

        /// <summary>
        /// 画面表示用
        /// </summary>
        private m_prefectures _selectedPrefectures;

        /// <summary>
        /// 削除ボタンフラグ
        /// </summary>
        private bool _isEnableDelete;


        /// <summary>
        /// 親画面の画面名
        /// </summary>
        private string parentWindowName = String.Empty;

        /// <summary>
        /// Return code that CloseCommand hands to the parent. It starts as YNotChange and becomes
        /// YChangeOnThisScreen after a successful save, so a later close still reports that this
        /// screen changed data.
        /// </summary>
        int _returnType = (int)SystemSettingEnum.ReturnType.YNotChange;

        #endregion

        #region commandの初期化
        /// <summary>
        /// Loadedコマンド用のフィールド
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 保存コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _saveCommand;

        /// <summary>
        /// 保存して次を登録コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _continueToSaveCommand;

        /// <summary>
        /// 保存して戻るコマンド用のフィールド
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;

        /// <summary>
        /// 削除コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _deleteCommand;

        /// <summary>
        /// 戻るコマンド用のフィールド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 物件コード変更コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _existsPropertiesCommand;

        /// <summary>
        /// 電話番号変更のFAX上書きコマンド
        /// </summary>
        private ViewModelCommand _faxOverWriteCommand;
        /// <summary>
        /// 郵便番号変更コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _existsPostsCommand;

        /// <summary>
        /// 郵便番号検索コマンド用のフィールド
        /// </summary>
        private ViewModelCommand _postalCodesSearchCommand;

        /// <summary>
        /// Map URL生成用のフィールド
        /// </summary>
        private ViewModelCommand _mapUrlGenerateCommand;

        /// <summary>
        /// ページボタン付きのテンプレート変更用のフィールド
        /// </summary>
        private object _isReadOnlyStyle;

        /// <summary>
        /// Web URL参照ボタンコマンド用のフィールド
        /// </summary>
        private ViewModelCommand _openUrlCommand;

        /// <summary>
        /// ファイル添付ボタンコマンド用のフィールド
        /// </summary>
        private ListenerCommand<SystemSettingEnum.ReturnType> _fileAttachmentCommand;
        #endregion

        #region コンストラクター
        /// <summary>
        /// Leaves ProcessingFlag unset, so Initialize returns at once for an instance built this
        /// way.
        /// </summary>
        public Y_3_1_2ViewModel()
        {

        }

        public Y_3_1_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // Captures the dispatcher of the constructing thread so that pool-thread continuations
            // can show dialogs on it through Invoke.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            ProcessingFlag = paramProcessingFlag;
            // The id is stored before Initialize runs; null or 0 is later treated as a new record
            // with nothing to fetch.
            _properties.id = paramId;
            parentWindowName = paramParentName;
            Initialize();
        }

        #endregion
        #region パブリックメソッド
        public override void Initialize()
        {
            // Without a processing flag no mode is known, so no loading starts.
            if (ProcessingFlag == null)
            {
                return;
            }
            // Runs the read-only check in the background without awaiting it, so it has no fixed
            // order with the loads below.
            _ = Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });

            // An empty list rather than null, so lookups against it before the load completes find
            // nothing instead of throwing.
            _prefectureList = new List<m_prefectures>();

            IsBusy = true;
            CommonUtility util = new CommonUtility();

            // The follow-on screen is nextWindowName. Its id stays null for new-record modes and
            // carries this record's id otherwise, for OpenNewParamTab to use.
            openParam = new OpenWindowParameter() { id = null, windowName = nextWindowName };
            // Register and ImportReference are the new-record modes, which have nothing stored yet
            // to delete.
            if (ProcessingFlag == (int)ProcessingSelect.Register || ProcessingFlag == (int)ProcessingSelect.ImportReference)
            {
                IsEnableDelete = false;
            }
            else
            {
                IsEnableDelete = true;
                openParam.id = _properties.id;
            }

            var taskMPrefecture = Task.Run(async () =>
            {
                await GetComboBoxSource(util);
            });


            // The continuation runs on a pool thread once the prefecture task ends in any state;
            // IsCompleted is true for faulted tasks too, so the IsFaulted branch is what separates
            // failure.
            _ = Task.WhenAll(taskMPrefecture).ContinueWith((result) =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => Helpers.ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" })
                        );
                        IsBusy = false;
                        return;
                    }
                    // A new record needs no fetch, so only the listeners are attached and the busy
                    // state ends here.
                    if (_properties.id == null || _properties.id == 0)
                    {
                        SetListner();
                        IsBusy = false;
                        return;
                    }
                    // SearchProperty clears IsBusy itself when its own request finishes, so it is
                    // not cleared on this path.
                    SearchProperty();
                }
            });
        }

        #region 読込
        /// <summary>
        /// Loadedコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// URLを開くコマンド用
        /// </summary>
        public ViewModelCommand OpenUrlCommand
        {
            get
            {
                if (_openUrlCommand == null)
                {
                    _openUrlCommand = new ViewModelCommand(() =>
                    {
                        // The map URL is opened only when not busy and when ValidationString.IsURL
                        // accepts it; Process.Start passes it to the shell's default handler.
                        if (!IsBusy && Properties.map_url != null && ValidationString.IsURL(Properties.map_url))
                        {
                            System.Diagnostics.Process.Start(Properties.map_url);
                        }
                    });
                }
                return _openUrlCommand;
            }
        }

        /// <summary>
        /// コンボボックスのソース取得
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // 都道府県
            PrefecturesList = await util.GetMPrefectureListAsync(true);
        }

        /// <summary>
        ///都道府県のリスト取得
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get
            {
                return _prefectureList;
            }
            set
            {
                // Reference comparison, so assigning the same list again raises no change
                // notification.
                if (_prefectureList == value)
                {
                    return;
                }

                _prefectureList = value;
                RaisePropertyChanged("PrefecturesList");
            }
        }

        /// <summary>
        /// 保存Aボタンの共通動作
        /// </summary>
        /// <returns></returns>
        private void SaveButtonAction(bool isReturnToPrevScreen, bool isForceClose)
        {
            // The log entry is written before the busy check, so it is recorded even when the save
            // is skipped.
            AddOperationLog(myWindowName, "Save", FormTitle + "登録");
            if (!IsBusy)
            {
                // LostFocusSearchingList holds the names of lookups still in flight
                // (ExistsProperties adds one). Saving is refused while any remain, and their names
                // are joined with commas into the message.
                if (LostFocusSearchingList.Count() != 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                    ShowMessage.ShowMessages(errMsgList);
                    return;
                }

                SaveProperty(isReturnToPrevScreen, isForceClose);
            }
        }

        /// <summary>
        /// 保存する
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Arguments (true, false) take SaveProperty's stay-open branch. The command is
                    // enabled only while the model passes IsRegistValid and IsCanControlCheck, and
                    // the listeners re-evaluate it through RaiseCanExecuteChanged.
                    _saveCommand = new ViewModelCommand(() =>
                    {
                        SaveButtonAction(true, false);
                    }, () => IsCanExecValidateCheck() && IsCanControlCheck());
                }
                return _saveCommand;
            }
        }


        /// <summary>
        /// 保存して次を登録
        /// </summary>
        public ViewModelCommand ContinueToSaveCommand
        {
            get
            {
                if (_continueToSaveCommand == null)
                {
                    // Clears the form for another entry without posting anything. If the current
                    // model has unsaved changes, the user must confirm before they are discarded.
                    _continueToSaveCommand = new ViewModelCommand(() =>
                    {
                        if (IsEditing())
                        {
                            if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006, null) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        // Going through the setter clears the prefecture selection, because the
                        // fresh model has no prefecture id.
                        Properties = new m_properties();

                        // Round-tripping the blank model through SetProperties reuses its reset
                        // steps: listeners, IsChanged cleared, commands re-evaluated.
                        SetProperties(JsonConvert.SerializeObject(Properties));

                        SetListner();
                        // Must come after SetProperties, which always enables delete; a blank
                        // record has nothing to delete.
                        IsEnableDelete = false;
                        RaiseCanExecuteChanged();
                    }, () => IsEnabledExtraSaveButton && IsCanControlCheck());
                }
                return _continueToSaveCommand;
            }
        }

        /// <summary>
        /// 保存して戻る
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    // Arguments (false, true) make SaveProperty close the window after a
                    // successful save; the command is available only when the screen was not
                    // opened from a dialog.
                    _saveAndCloseCommand = new ViewModelCommand(() =>
                    {
                        SaveButtonAction(false, true);
                    }, () => IsEnabledExtraSaveButton && IsCanExecValidateCheck() && IsCanControlCheck());
                }
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// ダイアログからの参照でない場合trueを返す
        /// </summary>
        public bool IsEnabledExtraSaveButton { get { return !IsFromDialog; } }

        /// <summary>
        /// 削除
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        // Logged before the busy check, like the save path.
                        AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
                        if (!IsBusy)
                        {
                            DeleteProperty();
                        }
                    }, () => IsCanControlCheck());
                }
                return _deleteCommand;
            }
        }



        /// <summary>
        /// 戻る
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // The return data is registered before closing, with _returnType showing
                        // whether an earlier save on this screen succeeded; it replaces any entry
                        // a save wrote for the same key, and this one has no DataClass.
                        SetReturnProperty(_returnType, ProcessingFlag);
                        // New-record modes close under myWindowName, the others under
                        // referenceWindowName.
                        if (ProcessingFlag == (int)ProcessingSelect.Register || ProcessingFlag == (int)ProcessingSelect.ImportReference)
                        {
                            CloseClick(myWindowName);
                        }
                        else
                        {
                            CloseClick(referenceWindowName);
                        }
                    });
                }
                return _closeCommand;
            }
        }


        /// <summary>
        /// 編集中かどうかの判定
        /// </summary>
        /// <returns>編集されていた場合true 変更されなかった場合false</returns>
        public override bool IsEditing()
        {
            // A null model counts as not editing; otherwise the model's own IsChanged flag
            // decides.
            return _properties != null && _properties.IsChanged;
        }

        /// <summary>
        /// 物件コードフォーカスロストコマンド
        /// </summary>
        public ViewModelCommand ExistsPropertiesCommand
        {
            get
            {
                if (_existsPropertiesCommand == null)
                {
                    _existsPropertiesCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            // Blank codes trigger no lookup; ExistsProperties is reached only with
                            // a code present when called through this command.
                            if (!String.IsNullOrWhiteSpace(_properties.property_code))
                            {
                                ExistsProperties();
                            }
                        }
                    });
                }
                return _existsPropertiesCommand;
            }
        }

        /// <summary>
        ///  FAX上書きコマンド用
        /// </summary>
        public ViewModelCommand FaxOverWrite
        {
            get
            {
                if (_faxOverWriteCommand == null)
                {
                    _faxOverWriteCommand = new ViewModelCommand(() =>
                    {
                        // Copies the phone number into the fax field unconditionally, replacing
                        // whatever fax value was there.
                        Properties.fax_number = Properties.tell_number;
                    });
                }
                return _faxOverWriteCommand;
            }
        }
        /// <summary>
        /// 郵便番号フォーカスロストコマンド
        /// </summary>
        public ViewModelCommand ExistsPostsCommand
        {
            get
            {
                if (_existsPostsCommand == null)
                {
                    _existsPostsCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            // The postal lookup runs only when no other request holds the busy
                            // flag.
                            SetPostalCodesData();
                        }
                    });
                }
                return _existsPostsCommand;
            }
        }

        /// <summary>
        /// 郵便番号検索コマンド
        /// </summary>
        public ViewModelCommand PostalCodesSearchCommand
        {
            get
            {
                if (_postalCodesSearchCommand == null)
                {
                    _postalCodesSearchCommand = new ViewModelCommand(() =>
                    {
                        OpenRefPostalCodesWindow();
                    });
                }
                return _postalCodesSearchCommand;
            }
        }
        /// <summary>
        /// Map URL生成コマンド
        /// </summary>
        public ViewModelCommand MapUrlGenerateCommand
        {
            get
            {
                if (_mapUrlGenerateCommand == null)
                {
                    _mapUrlGenerateCommand = new ViewModelCommand(() =>
                    {
                        // Concatenates the prefix, the prefectures_name of the _prefectureList
                        // entry at index m_prefecture_id (0 when null), address_1 and address_2
                        // with no separators between them.
                        Properties.map_url = "https://www.google.com/maps/place/" + _prefectureList[_properties.m_prefecture_id ?? 0].prefectures_name + Properties.address_1 + Properties.address_2;
                    });
                }
                return _mapUrlGenerateCommand;
            }
        }

        /// <summary>
        /// ファイル添付コマンド
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> FileAttachmentCommand
        {
            get
            {
                if (_fileAttachmentCommand == null)
                {
                    // The command forwards the return type to OpenNewFileAttachmentTab, which
                    // ignores it.
                    _fileAttachmentCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenNewFileAttachmentTab);
                }
                return _fileAttachmentCommand;
            }
        }

        /// <summary>
        /// 子画面の設定　保存ボタン
        /// </summary>
        /// <param name="returnCode">モード</param>
        /// <param name="processFlag">処理フラグ</param>
        /// <param name="model">条件用モデル</param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // DataClass carries the saved model when there is one; close and delete pass none.
            ReturnModel = new Models.Common.CommonPageDataCollection
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };
            // Key is parent name, a bar, then this screen's name: a parent "P" gives "P|Y_3_1_2".
            // Each call overwrites the previous entry for that pair, so the last call before
            // closing is what the parent sees.
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + myWindowName] = ReturnModel;
        }

        #endregion

        #region バインド項目

        /// <summary>
        /// 画面表示用
        /// </summary>
        public m_properties Properties
        {
            get { return _properties; }
            set
            {
                if (_properties != value)
                {
                    _properties = value;
                    // The combo box is only synced when the prefecture list is loaded. A model
                    // without a prefecture id clears the selection.
                    if (_prefectureList != null)
                    {
                        // コンボボックスの初期設定
                        if (_properties.m_prefecture_id != null)
                        {
                            // Matches the combo entry by id; an id with no entry in the list
                            // yields null.
                            SelectedPrefectures = _prefectureList.Where(x => x.id == _properties.m_prefecture_id).FirstOrDefault();
                        }
                        else
                        {
                            SelectedPrefectures = null;
                        }
                    }


                    // Raised after the selection sync, so bindings see the new model together with
                    // its prefecture.
                    RaisePropertyChanged("Properties");
                }
            }
        }

        /// <summary>
        /// 選択されたコードリストのレコード
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get { return _selectedPrefectures; }
            set
            {
                // Reference comparison, so re-selecting the same entry does nothing.
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    // A null selection leaves m_prefecture_id as it was, so clearing the combo
                    // does not clear the stored id.
                    if (_selectedPrefectures != null)
                    {
                        _properties.m_prefecture_id = (int)_selectedPrefectures.id;
                    }

                    RaisePropertyChanged("SelectedPrefectures");
                }
            }
        }


        /// <summary>
        /// 削除ボタンフラグ
        /// </summary>
        public bool IsEnableDelete
        {
            get { return _isEnableDelete; }
            set
            {
                if (_isEnableDelete != value)
                {
                    _isEnableDelete = value;
                    RaisePropertyChanged("IsEnableDelete");
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コマンド可否判定を再評価して
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Only the three save commands are re-evaluated; DeleteCommand's state is not
            // refreshed here.
            this.SaveCommand.RaiseCanExecuteChanged();
            this.ContinueToSaveCommand.RaiseCanExecuteChanged();
            this.SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 変更監視
        /// </summary>
        private void SetListner()
        {
            // The listener is bound to the model instance current at the time of the call, so
            // every path that replaces the model calls this again. Each listed field change
            // re-evaluates the save commands, whose enablement depends on validation.
            var handler = new Livet.EventListeners.PropertyChangedEventListener(_properties) {
                // 検索条件変更
                {() => _properties.property_code, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.property_kana, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.owner_name, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.postal_code, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.m_prefecture_id, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.address_1, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.address_2, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.tell_number, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.fax_number, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.map_url, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.remark, (sender, args) => this.RaiseCanExecuteChanged()},

                // 検索条件変更
                {() => _properties.property_name, (sender, args) => this.RaiseCanExecuteChanged()},

            };
        }

        /// <summary>
        ///　画面情報をQuery文で検索
        /// </summary>
        public void SearchProperty()
        {
            // Only 0 stops here; a null id would be requested as 0 through the ?? below, though
            // Initialize already filters out both.
            if (_properties.id == 0)
            {
                return;
            }

            PropertyServices ps = new PropertyServices();
            ApiResultModel result = new ApiResultModel();


            var taskSearch = Task.Run(async () =>
            {
                // The result is written inside the task and read only in the continuation, after
                // the task has finished.
                result = await ps.GetPropertyByIdAsync(_properties.id ?? 0);
            });


            _ = Task.WhenAll(taskSearch).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowErrorMessages(MessageError.E0070)
                       );
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Server errors (500 and above) show the generic failure plus the server's
                        // message.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // Client errors (400–499) show the server's message, or E0070 when the
                        // server sent none.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else
                    {
                        // 詳細の画面表示用に設定する
                        SetProperties(result.ResponseBody);
                    }
                    // Cleared on every outcome, ending the busy state begun in Initialize.
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// 受け取ったjsonのデータをモデルにマッピングして画面に表示する
        /// </summary>
        private void SetProperties(string body)
        {
            // 成功
            if ("[]".Equals(body))
            {
                // An empty JSON array means nothing was found; the model, listeners and delete
                // flag are left as they were.
                return;
            }

            // Tries a single object first; an array body makes that parse throw, and the fallback
            // takes the first element, so "[{a},{b}]" loads a. An empty list that is not written
            // exactly "[]" leaves the model unchanged.
            try
            {
                // Assigning through the setter syncs the prefecture combo and raises notification.
                Properties = JsonConvert.DeserializeObject<m_properties>(body);
            }
            catch
            {

                List<m_properties> properties = JsonConvert.DeserializeObject<List<m_properties>>(body);

                if (properties != null && properties.Count() > 0)
                {
                    Properties = properties.FirstOrDefault();
                }
            }
            // Passes the updater and update time of whatever model is current to the base,
            // including an unchanged one when the fallback found nothing.
            base.SetLastUpdId(_properties.updated_user, _properties.updated_at);
            SetListner();
            // Cleared after listeners are attached and values are loaded, so the loaded values do
            // not count as user edits.
            _properties.IsChanged = false;

            // Every load enables delete; callers that need it off (ContinueToSave, a declined code
            // lookup) reset it afterwards.
            IsEnableDelete = true;

            // Raised again because the setter is skipped when the same reference is assigned or
            // the fallback found nothing.
            RaisePropertyChanged("Properties");
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 保存するときの入力チェックする
        /// </summary>
        private bool IsCanExecValidateCheck()
        {
            return _properties.IsRegistValid();
        }

        /// <summary>
        ///　保存
        /// </summary>
        /// <param name="isReturnToPrevScreen">前画面に戻るかのフラグ</param>
        /// <param name="isForceClose">強制で戻るフラグ</param>
        public void SaveProperty(bool isReturnToPrevScreen, bool isForceClose)
        {
            #region 入力チェック
            // The confirmation comes first; validation runs only once the user agrees.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "物件", "登録" }) == DialogResult.No)
            {
                return;
            }
            // RegistValid returns one message per failed rule; any message stops the save.
            var errMsgList = _properties.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList);
                return;
            }
            #endregion

            //物件コードを取得していない時取得
            if (String.IsNullOrWhiteSpace(_properties.property_code))
            {
                // A code is numbered only when the user left it blank.
                CommonUtility util = new CommonUtility();
                string numberedCode = null;
                var taskGetProjectNumbering = Task.Run(async () =>
                {
                    numberedCode = await util.GetNumberingAsync(NumberingEnum.Type.PropertyCode);

                });
                try
                {
                    // Blocks the calling thread for at most 20000 ms (20 seconds). A timeout
                    // returns without throwing, and a faulted task throws AggregateException,
                    // which the empty catch absorbs.
                    Task.WaitAll(new[] { taskGetProjectNumbering }, 20000);
                }
                catch (AggregateException)
                {
                }
                // The numbered code is used only if the task finished normally; after a timeout or
                // fault the code stays blank and the check below ends the save without a message.
                if (taskGetProjectNumbering.Status == TaskStatus.RanToCompletion)
                {
                    _properties.property_code = numberedCode;
                }

                if (string.IsNullOrEmpty(_properties.property_code))
                {
                    return;
                }
            }

            // Set only after every early return, so aborted saves leave IsBusy untouched.
            IsBusy = true;
            PropertyServices services = new PropertyServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // Posts the current model; the outcome is decided in the continuation below.
                result = await services.PostProperties(Properties);
            });

            _ = Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowErrorMessages(MessageError.E0070)
                       );
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Reassigns the captured list from the validation step; the dispatcher
                        // lambda reads the new list.
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else if (result.StatusCode >= 400)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else
                    {
                        // Cleared before branching so IsEditing reports false on every success
                        // path.
                        _properties.IsChanged = false;

                        if (isForceClose)
                        {
                            // _returnType is also updated, so a later CloseCommand reports the
                            // change instead of YNotChange.
                            _returnType = (int)SystemSettingEnum.ReturnType.YChangeOnThisScreen;
                            SetReturnProperty((int)SystemSettingEnum.ReturnType.YChangeOnThisScreen, ProcessingFlag, Properties);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                                CloseClick(myWindowName);
                            });
                        }
                        else if (isReturnToPrevScreen)
                        {
                            // Outside a dialog the screen stays open and reloads the server's
                            // response, which brings back server-set fields such as the id and
                            // update info.
                            if (!IsFromDialog)
                            {
                                SetProperties(result.ResponseBody);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                                });
                                //この画面の変更した場合は更新するように変更
                                _returnType = (int)SystemSettingEnum.ReturnType.YChangeOnThisScreen;
                                SetReturnProperty((int)SystemSettingEnum.ReturnType.YChangeOnThisScreen, ProcessingFlag, Properties);
                            }
                            else
                            {
                                // The response is assigned to the backing field, so the setter's
                                // prefecture sync and notification do not run. The window closes
                                // right after with YChangeOnAnotherScreen and the new model.
                                _properties = JsonConvert.DeserializeObject<m_properties>(result.ResponseBody);
                                Properties.IsChanged = false;

                                SetReturnProperty((int)SystemSettingEnum.ReturnType.YChangeOnAnotherScreen, ProcessingFlag, Properties);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                                    CloseClick(myWindowName);
                                });
                            }
                        }
                        else
                        {
                            // Reached only when both flags are false, which neither save command
                            // in this file passes.
                            Properties = new m_properties();
                        }
                    }
                    // Reached on every outcome, so the busy state always ends.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 物件を削除する
        /// </summary>
        public void DeleteProperty()
        {
            #region 入力チェック
            // A record that was never stored has nothing to delete.
            if (_properties.id == null || _properties.id == 0)
            {
                return;
            }

            //物件(データ)削除を行います。よろしいですか？
            if (ShowMessage.OpenDeleteConfirmDialg("物件", false) == DialogResult.No)
            {
                return;
            }
            #endregion

            PropertyServices services = new PropertyServices();
            ApiResultModel result = new ApiResultModel();
            // Set only after both checks, so a cancelled delete leaves IsBusy untouched.
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                // The id is non-null here because of the check at the top.
                result = await services.DeletePropertiesAsync((int)_properties.id);
            });

            _ = Task.WhenAll(task).ContinueWith((resultTask) =>
            {

                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowErrorMessages(MessageError.E0070)
                       );
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else if (result.StatusCode == 404)
                    {
                        // 404 is tested before the general 4xx branch. The server's text is shown
                        // only when its error code is the name of E0018 and the text is non-empty;
                        // otherwise E0067 is shown.
                        if (result.ErrorCode == MessageError.E0018.ToString() && !string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(result.ErrorMessage));
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0067));
                        }

                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else
                    {
                        // Deletion reports YDeleted with no model and closes the screen.
                        SetReturnProperty((int)SystemSettingEnum.ReturnType.YDeleted, ProcessingFlag);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            CloseClick(myWindowName);
                        });
                    }
                    // Cleared on every outcome of the delete request.
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// 郵便番号サービス
        /// </summary>
        private void SetPostalCodesData()
        {
            // Only an exact empty string is skipped; a null or whitespace code is still sent to
            // the service.
            if (_properties.postal_code == "")
            {
                return;
            }
            // This lookup does not set IsBusy, so other commands stay available while it runs.
            PostalCodesServices ps = new PostalCodesServices();
            ApiResultModel result = new ApiResultModel();

            PostalCodeCondition condition = new PostalCodeCondition()
            {
                postal_code = _properties.postal_code
            };

            var task = Task.Run(async () =>
            {
                result = await ps.GetPostalCodesAsync(condition);
            });

            _ = Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowErrorMessages(MessageError.E0070)
                       );
                        return;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                        return;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                        return;
                    }

                    // A body that parses to null is covered by the null check on the next test.
                    if (result != null && result.ResponseBody != null)
                    {
                        var postalCodes = new List<m_postal_codes>();
                        postalCodes = JsonConvert.DeserializeObject<List<m_postal_codes>>(result.ResponseBody);

                        // Fields are filled only for exactly one match; zero or several matches
                        // leave the form as it is.
                        if (postalCodes != null && postalCodes.Count() == 1)
                        {
                            Properties.postal_code = postalCodes[0].postal_code;
                            Properties.address_1 = postalCodes[0].address;
                            // The prefecture is matched by name. No match yields null, which per
                            // the SelectedPrefectures setter leaves m_prefecture_id unchanged.
                            SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(postalCodes[0].prefectures_name)).FirstOrDefault();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 郵便番号検索の画面を開く
        /// </summary>
        private void OpenRefPostalCodesWindow()
        {
            // The child view model is disposed when the block ends, after its ReturnModel has been
            // read.
            using (var viewModel = new Z_4_1ViewModel(new PostalCodeCondition()))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "PostalCodesSearchCommand"));

                // ReturnModel is read as soon as Raise returns; only ZSelect changes the form.
                switch (viewModel.ReturnModel.ReturnCode)
                {
                    case (int)SystemSettingEnum.ReturnType.ZSelect:
                        // DataClass is cast to m_postal_codes; a null value fills nothing.
                        var model = (m_postal_codes)viewModel.ReturnModel.DataClass;
                        if (model != null)
                        {
                            Properties.postal_code = model.postal_code;
                            Properties.address_1 = model.address;
                            SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(model.prefectures_name)).FirstOrDefault();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 別の画面を開くボタンが使用可能か否か判定する
        /// </summary>
        /// <returns></returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Tabs can be opened only for a record that has been stored.
            return (_properties.id != null && _properties.id != 0);
        }

        /// <summary>
        /// 新規タブで画面を開く
        /// </summary>
        /// <param name="returnType">戻り先の区分</param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // openParam.windowName is set in Initialize; an empty name is treated as a programming
            // error.
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new System.ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // The next screen is filtered to this property's id, code and name, with every project
            // status included.
            t_project_basesCondition condition = new t_project_basesCondition();
            condition.m_property_id = _properties.id;
            condition.property_code = _properties.property_code;
            condition.property_name = _properties.property_name;
            condition.SetAllProjectStatuses(true);

            C_3Window window = null;
            // When no tab for the name is open, the view model and window types are resolved from
            // the name, so "C_3" gives PeldeRel.ViewModels.C_3ViewModel and
            // PeldeRel.Views.C_3Window.
            if (!checkTabs(openParam.windowName))
            {
                var viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                object[] param = new object[] { condition };

                window = (C_3Window)Activator.CreateInstance(windowType);
                // The view model's constructor receives the condition as its single argument.
                var viewmodel = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, param, null);

                window.DataContext = viewmodel;
            }
            else
            {
                ((C_3ViewModel)GetViewModelInTabs(openParam.windowName).First()).ReInitialize(condition);
            }
            // window is null when the tab already existed; that tab's view model was reinitialized
            // with the new condition just above.
            OpenTabWithParam(openParam.windowName, window);

        }

        /// <summary>
        /// 添付ドキュメントを開く
        /// </summary>
        /// <param name="returnType">戻り先の区分</param>
        public void OpenNewFileAttachmentTab(SystemSettingEnum.ReturnType returnType)
        {
            // Attachments are looked up by property_code together with this screen's name.
            FileAttach(_properties.property_code, myWindowName);
        }

        /// <summary>
        /// 物件コードフォーカスロスト処理
        /// </summary>
        public void ExistsProperties()
        {
            // A blank code replaces the backing field with an empty model, bypassing the setter's
            // notification and without re-attaching listeners.
            if (String.IsNullOrWhiteSpace(_properties.property_code))
            {
                _properties = new m_properties();
                return;
            }

            PropertyServices ps = new PropertyServices();
            // Marks a lookup as pending so SaveButtonAction refuses to save until the marker is
            // removed at the end of the continuation.
            LostFocusSearchingList.Add(CodeNameBoxEnum.Type.Property.GetName());
            ApiResultModel result = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                result = await ps.GetPropertiesByCodeAsync(_properties.property_code);
            });

            _ = Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                          () => ShowMessage.ShowErrorMessages(MessageError.E0070)
                      );
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        // The status code is prefixed to the action text, so a 503 produces "503
                        // 検索" inside E0033.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " 検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(
                           () => ShowMessage.ShowMessages(errMsgList)
                       );
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(
                          () => ShowMessage.ShowMessages(errMsgList)
                        );
                    }
                    else
                    {
                        // The question dialog must run on the UI thread. When TotalCount is 0 or
                        // IsExistsInTabs is false, nothing changes and the typed code stays.
                        CurrentDispatcher.Invoke(() =>
                        {
                            //「 」は既に登録済みです。修正しますか？  YES⇒編集、NO⇒入力した値を残して未登録呈示
                            if (result.TotalCount > 0 && IsExistsInTabs())
                            {
                                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0020) == DialogResult.Yes)
                                {
                                    SetProperties(result.ResponseBody);
                                }
                                else
                                {
                                    // Only the code is emptied; other typed values stay on the
                                    // form, and delete is disabled because no stored record is
                                    // loaded.
                                    Properties.property_code = string.Empty;
                                    IsEnableDelete = false;
                                }
                            }
                        });
                    }
                }
                // Runs on every completion outcome, errors included, so a failed lookup does not
                // leave saving blocked.
                LostFocusSearchingList.Remove(CodeNameBoxEnum.Type.Property.GetName());
            });
        }
        #endregion
        #region ページボタン付きのテンプレートの変更
        /// <summary>
        /// ボタンを表示するかどうかのフラグ
        /// </summary>
        public object IsReadOnlyStyle
        {
            get { return _isReadOnlyStyle; }
            set
            {
                // Reference comparison, so assigning the same style object raises no notification.
                if (_isReadOnlyStyle == value)
                {
                    return;
                }
                _isReadOnlyStyle = value;
                RaisePropertyChanged("IsReadOnlyStyle");
            }
        }
        #endregion
        #endregion
    }
}
