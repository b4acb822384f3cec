/*
 * View model for an option-settings dialog. It loads the logged-in user's option record, shows the
 * slip detail pattern, the delete-message flag and the colour theme, and saves them back.
 * Initialize copies values from the record stored under "LoginInfo" into bound properties. Each
 * property setter writes its value straight back into _optionSettings, which is the object that
 * gets posted. A PropertyChangedEventListener on that record re-evaluates the save commands'
 * CanExecute. After a successful save, the updated record replaces the "LoginInfo" entry so other
 * screens read the new settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public class Z_1_1ViewModel : ViewModelBase
    {
        #region Fields

        private IEnumerable<EnumHolder<OptionSettingEnum.DetailDisplayPattern>> _detailDisplayPattern;
        private IEnumerable<EnumHolder<OptionSettingEnum.DetailDisplayPatternBikou>> _detailDisplayBikou = null;
        private m_option_settings _optionSettings;
        private bool _messageFlag;

        private EnumHolder<OptionSettingEnum.DetailDisplayPattern> _selectedDetailDisplayPattern;
        private string _patternExplanation;
        private bool _defaultThemeFlag;
        private bool _warmThemeFlag;
        private bool _coldThemeFlag;

        private bool _isChanged;
        /// <summary>
        /// Reading this creates an empty CommonPageDataCollection in the base ReturnModel on first
        /// use, so callers never see null. Writing it replaces ReturnModel.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        /// <summary>
        /// 画面Nameの定義
        /// </summary>
        private const string MyWindowName = "Z_1_1";

        #endregion Fields

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_1_1ViewModel()
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize runs from the constructor, so the settings are loaded before the view
            // binds.
            this.Initialize();
        }

        #endregion Constructor

        #region Initialize

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            //ロード中
            this.IsBusy = true;

            //マスタを取得
            DetailDisplayPattern = EnumHelper.ToCollection<OptionSettingEnum.DetailDisplayPattern>();
            // Kept in a private field instead of a bound property because it is only used to look
            // up the description text for a pattern.
            _detailDisplayBikou = EnumHelper.ToCollection<OptionSettingEnum.DetailDisplayPatternBikou>();

            //画面のアクセス権限の取得
            this.IsVisible_C_1 = ControlAuthority.IsValidityControl("C_1") && ControlAuthority.IsSalestManagement() && ControlAuthority.IsProjectManagement();
            this.IsVisible_C_3 = ControlAuthority.IsValidityControl("C_3") && ControlAuthority.IsSalestManagement() && ControlAuthority.IsProjectManagement();
            this.IsVisible_F_1 = ControlAuthority.IsValidityControl("F_1") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("F");
            this.IsVisible_F_3 = ControlAuthority.IsValidityControl("F_3") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("F");

            //オプション設定Listを取得
            _returnModel = new CommonPageDataCollection { ReturnCode = 9, ProcessingFlag = 2 };
            // Without a "LoginInfo" entry, none of the setting-backed properties are filled.
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                _optionSettings = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_option_setting;
                if (_optionSettings == null)
                {
                    _optionSettings = new m_option_settings();
                }

                // メッセージ表示フラグ
                this.MessageFlag = _optionSettings.statement_delete_message == 1;

                // 案件詳細表示パターン
                var patternId = _optionSettings.m_slip_item_patterns_id;
                // An id outside DetailDisplayPattern falls back to 1. For example, a stored 99
                // becomes 1 and is then written back into the settings by the selection setter.
                if (!Enum.IsDefined(typeof(OptionSettingEnum.DetailDisplayPattern), patternId))
                {
                    patternId = 1;
                }
                // Going through the property setter also fills PatternExplanation, copies the id
                // into _optionSettings and sets _isChanged. If no entry matches, FirstOrDefault
                // yields null and the setter ignores it.
                this.SelectedDetailDisplayPattern = DetailDisplayPattern.FirstOrDefault(w => (int)w.Value == patternId);

                // テーマ
                this.DefaultThemeFlag = _optionSettings.theme == 1;
                this.WarmThemeFlag = _optionSettings.theme == 2;
                this.ColdThemeFlag = _optionSettings.theme == 3;}

            // Registered after the properties are loaded, so the setter writes made during loading
            // do not trigger CanExecute refreshes.
            SetListener();
            // Both change markers are cleared last because the setters above mark the screen as
            // changed while loading. Without this, the dialog would report unsaved edits as soon
            // as it opened.
            _optionSettings.IsChanged = false;
            SetLastUpdId(_optionSettings.updated_user, _optionSettings.updated_at);
            _isChanged = false;

            //ロード終了
            this.IsBusy = false;
        }

        #endregion Initialize

        #region Binding Command

        /// <summary>
        /// ロードボタン用Command
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// ロードボタン用Commandの取得
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return this._loadedCommand ?? (this._loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy) { }
                }));
            }
        }

        private void SaveButtonAction(bool isForceClose)
        {
            // The operation is logged before the busy check, so a press ignored while busy is
            // still recorded.
            AddOperationLog(MyWindowName, "Save", FormTitle + "登録");
            if (IsBusy == false)
            {
                //登録
                SaveOptionmSetting(isForceClose);
            }
        }

        /// <summary>
        /// 登録ボタン用Command
        /// </summary>
        private ViewModelCommand _saveCommand;

        /// <summary>
        /// 登録ボタン用Commandの取得
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // Runs only while IsCanExecValidateCheck accepts the current pattern id.
                return this._saveCommand ?? (this._saveCommand = new ViewModelCommand(
                    () => SaveButtonAction(false), IsCanExecValidateCheck));
            }
        }

        private ViewModelCommand _saveAndCloseCommand;

        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                // Besides the id check, this is disabled when the screen was opened as a dialog,
                // because IsEnabledExtraSaveButton is then false.
                return this._saveAndCloseCommand ?? (this._saveAndCloseCommand = new ViewModelCommand(
                    () => SaveButtonAction(true), () => IsEnabledExtraSaveButton && IsCanExecValidateCheck()));
            }
        }

        /// <summary>
        /// [OK] ボタンおよび [閉じる] ボタンの有効状態
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get { return IsFromDialog == false; }
        }

        /// <summary>
        /// サンプル案内ボタン用Command
        /// </summary>
        private ViewModelCommand _sampleCommand;

        /// <summary>
        /// サンプル案内ボタン用Commandの取得
        /// </summary>
        public ViewModelCommand SampleCommand
        {
            get
            {
                return this._sampleCommand ?? (this._sampleCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy == false)
                    {
                        // The configured "WatchSample" value is passed to Process.Start as is. A
                        // missing or empty setting does nothing.
                        var sample = System.Configuration.ConfigurationManager.AppSettings["WatchSample"];
                        if (string.IsNullOrEmpty(sample) == false)
                        {
                            System.Diagnostics.Process.Start(sample); // WindowsAppのデフォルトブラウザで表示する
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 閉じるボタン用Command
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 閉じるボタン用Commandの取得
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy == false)
                    {
                        this.CloseClick();
                    }
                }));
            }
        }

        #endregion Binding Command

        #region Binding Property

        /// <summary>
        /// 案件詳細表示パターン
        /// </summary>
        public EnumHolder<OptionSettingEnum.DetailDisplayPattern> SelectedDetailDisplayPattern
        {
            get { return _selectedDetailDisplayPattern; }
            set
            {
                // A null selection is ignored, and so is re-selecting the same holder instance.
                if (value != null
                    && _selectedDetailDisplayPattern != value)
                {
                    _selectedDetailDisplayPattern = value;
                    _isChanged = true;
                    this.RaisePropertyChanged(nameof(SelectedDetailDisplayPattern));
                    // Finds the description entry whose numeric value equals the selected
                    // pattern's and shows its Key.
                    PatternExplanation = _detailDisplayBikou.FirstOrDefault(w => (int)w.Value == (int)value.Value).Key;
                    // Written through to the model so the next save posts this id and the listener
                    // refreshes the save commands.
                    _optionSettings.m_slip_item_patterns_id = (int)value.Value;
                }
            }
        }

        /// <summary>
        /// モデルクラス
        /// </summary>
        public m_option_settings OptionSettings
        {
            get { return this._optionSettings; }
            set
            {
                if (this._optionSettings != value)
                {
                    this._optionSettings = value;
                    this.RaisePropertyChanged(nameof(OptionSettings));
                }
            }
        }

        /// <summary>
        /// メッセージ表示フラグ
        /// </summary>
        public bool MessageFlag
        {
            get
            {
                return _messageFlag;
            }

            set
            {
                if (_messageFlag != value)
                {
                    _messageFlag = value;
                    _isChanged = true;
                    // Stored as byte 1 for true and 0 for false, which is the inverse of the ==1
                    // test used when loading.
                    _optionSettings.statement_delete_message = value ? (byte)1 : (byte)0;
                    this.RaisePropertyChanged(nameof(MessageFlag));
                }
            }
        }

        /// <summary>
        /// 案件詳細表示パターン
        /// </summary>
        public IEnumerable<EnumHolder<OptionSettingEnum.DetailDisplayPattern>> DetailDisplayPattern
        {
            get { return _detailDisplayPattern; }
            set
            {
                if (this._detailDisplayPattern == value) return;
                this._detailDisplayPattern = value;
                this.RaisePropertyChanged(nameof(DetailDisplayPattern));
            }
        }

        /// <summary>
        /// 案件詳細表示パターンの説明
        /// </summary>
        public string PatternExplanation
        {
            get { return _patternExplanation; }
            set
            {
                if (this._patternExplanation == value) return;
                this._patternExplanation = value;
                this.RaisePropertyChanged(nameof(PatternExplanation));
            }
        }

        /// <summary>
        /// 初期テーマ
        /// </summary>
        public bool DefaultThemeFlag
        {
            get
            {
                return _defaultThemeFlag;
            }

            set
            {
                if (_defaultThemeFlag != value)
                {
                    _defaultThemeFlag = value;
                    // Only turning a flag on writes the theme. Clearing a flag leaves the theme
                    // unchanged, so the last flag set to true decides the value saved.
                    if (value)
                    {
                        _optionSettings.theme = 1;
                    }
                    this.RaisePropertyChanged(nameof(DefaultThemeFlag));
                }
            }
        }

        /// <summary>
        /// 暖色テーマ
        /// </summary>
        public bool WarmThemeFlag
        {
            get
            {
                return _warmThemeFlag;
            }

            set
            {
                if (_warmThemeFlag != value)
                {
                    _warmThemeFlag = value;
                    if (value)
                    {
                        _optionSettings.theme = 2;
                    }
                    this.RaisePropertyChanged(nameof(WarmThemeFlag));
                }
            }
        }

        /// <summary>
        /// 寒色テーマ
        /// </summary>
        public bool ColdThemeFlag
        {
            get
            {
                return _coldThemeFlag;
            }

            set
            {
                if (_coldThemeFlag != value)
                {
                    _coldThemeFlag = value;
                    if (value)
                    {
                        _optionSettings.theme = 3;
                    }
                    this.RaisePropertyChanged(nameof(ColdThemeFlag));
                }
            }
        }

        #endregion Binding Property

        #region Methods

        /// <summary>
        /// Makes the bound buttons query CanExecute again after a model change.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            SaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Handlers fire when the settings object raises PropertyChanged for theme, pattern id or
        /// delete-message. The setters above change exactly these three fields.
        /// </summary>
        private void SetListener()
        {
            if (_optionSettings == null) return;
            var pcl = new PropertyChangedEventListener(_optionSettings);
            pcl.RegisterHandler(
                () => _optionSettings.theme,
                (s, e) => { RaiseCanExecuteChanged(); });
            pcl.RegisterHandler(
                () => _optionSettings.m_slip_item_patterns_id,
                (s, e) => { RaiseCanExecuteChanged(); });
            pcl.RegisterHandler(
                () => _optionSettings.statement_delete_message,
                (s, e) => { RaiseCanExecuteChanged(); });
        }

        /// <summary>
        /// 入力チェック処理
        /// </summary>
        /// <returns>入力のチェック結果</returns>
        private bool IsCanExecValidateCheck()
        {
            // Enum.IsDefined checks the raw integer, so any id without a DetailDisplayPattern
            // member disables saving.
            if (Enum.IsDefined(typeof(OptionSettingEnum.DetailDisplayPattern), _optionSettings.m_slip_item_patterns_id) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// オプション設定の登録処理
        /// </summary>
        public void SaveOptionmSetting(bool isForceClose)
        {
            var confirmResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "オプション設定", "登録" });
            // Only an explicit No cancels. Every other dialog result continues to the save.
            if (confirmResult == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            // Set on the calling thread before the task starts, so the busy guards in the commands
            // block a second press right away.
            this.IsBusy = true;
            var os = new OptionSettingServices();
            var result = new ApiResultModel();
            List<string> errMsgList = null;

            // The post runs on a worker thread, and its result reaches the continuation through
            // the captured result variable.
            var task = System.Threading.Tasks.Task.Run(async () =>
            {
                //オプション設定の登録
                result = await os.PostOptionSettingsByOrKeyAsync(_optionSettings);
            });
            System.Threading.Tasks.Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                //登録に失敗
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted == true)
                    {
                        //接続エラー
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else
                    {
                        // Same order as the letter save: 5xx, then 404, then other 4xx, with
                        // anything lower treated as success. The 5xx message includes the status
                        // code and "登録", and the 4xx message includes the code alone.
                        if (result.StatusCode >= 500)
                        {
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " " + "登録"));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            });
                        }
                        else if (result.StatusCode == 404)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                //登録対象の更新日時と画面表示中の更新日時が異なる
                                ShowMessage.ShowErrorMessages(MessageError.E0067);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " "));

                            if (string.IsNullOrEmpty(result.ErrorMessage) == false)
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            });
                        }
                        //登録に成功
                        else
                        {
                            // On success the posted settings object itself becomes the login
                            // user's option setting. Because both refer to the same object, the
                            // timestamp writes below update _optionSettings too.
                            var m_login_user = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                            m_login_user.m_option_setting = _optionSettings;

                            // The response body is expected to hold the updater and update time as
                            // JSON matching UpdatedInfo.
                            var updated_dataday = JsonConvert.DeserializeObject<UpdatedInfo>(result.ResponseBody);
                            SetLastUpdId(updated_dataday.updated_user, updated_dataday.updated_at);
                            m_login_user.m_option_setting.updated_at = updated_dataday.updated_at;
                            m_login_user.m_option_setting.updated_user = updated_dataday.updated_user;
                            // The entry is removed before being added back, so Add does not meet
                            // an existing "LoginInfo" key.
                            PeldeRelWindow.CurrentProperties.Remove("LoginInfo");
                            PeldeRelWindow.CurrentProperties.Add("LoginInfo", m_login_user);
                            _isChanged = false;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "登録" });
                                // Closing runs inside the same Dispatcher call, after the
                                // information dialog returns, so Save and Close waits for the user
                                // to acknowledge the message.
                                if (isForceClose)
                                {
                                    CloseClick();
                                }
                            });
                        }
                    }

                }
                // Runs after every branch, including connection faults, so the screen always
                // leaves the busy state.
                this.IsBusy = false;
            });
        }

        #endregion Methods

        #region GetChangeFields

        public override bool IsEditing()
        {
            // Unsaved-change status comes only from _isChanged. It is set by the pattern and
            // message-flag setters and cleared by Initialize and by a successful save.
            return _isChanged;
        }

        #endregion GetChangeFields

        #region Visble

        /// <summary>
        /// The C and F link flags default to visible until Initialize applies the authority checks.
        /// </summary>
        private bool _isVisible_C_1 = true;
        public bool IsVisible_C_1
        {
            get { return _isVisible_C_1; }
            set
            {
                if (this._isVisible_C_1 == value) return;
                this._isVisible_C_1 = value;
                this.RaisePropertyChanged(nameof(IsVisible_C_1));
            }
        }

        private bool _isVisible_C_3 = true;
        public bool IsVisible_C_3
        {
            get { return _isVisible_C_3; }
            set
            {
                if (this._isVisible_C_3 == value) return;
                this._isVisible_C_3 = value;
                this.RaisePropertyChanged(nameof(IsVisible_C_3));
            }
        }

        private bool _isVisible_F_1 = true;
        public bool IsVisible_F_1
        {
            get { return _isVisible_F_1; }
            set
            {
                if (this._isVisible_F_1 == value) return;
                this._isVisible_F_1 = value;
                this.RaisePropertyChanged(nameof(IsVisible_F_1));
            }
        }

        private bool _isVisible_F_3 = true;
        public bool IsVisible_F_3
        {
            get { return _isVisible_F_3; }
            set
            {
                if (this._isVisible_F_3 == value) return;
                this._isVisible_F_3 = value;
                this.RaisePropertyChanged(nameof(IsVisible_F_3));
            }
        }

        #endregion
    }


    /// <summary>
    /// 更新ユーザーと更新時間
    /// </summary>
    public class UpdatedInfo
    {
        /// <summary>
        /// Deserialization target for the save response. JsonConvert maps the JSON fields onto
        /// these property names, and a missing field leaves the value null.
        /// </summary>
        private int? _updated_user;
        public int? updated_user
        {
            get
            { return _updated_user; }

            set
            {
                if (_updated_user != value)
                {
                    _updated_user = value;
                }
            }
        }

        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get
            { return _updated_at; }

            set
            {
                if (_updated_at != value)
                {
                    _updated_at = value;
                }
            }
        }
    }
}
