/*
 * Drives a user settings screen. On first load it takes the logged-in user's id from the shared
 * window properties and fetches that user's record from the server. When the record carries a
 * staff id, it also fetches the staff list to fill in the staff code and name. It then seeds three
 * secret-question combo boxes and the remember-login flag. Saving validates locally, asks for
 * confirmation and posts a copy of the record, then writes the login details into the settings
 * file and either closes the screen or reloads the record. Server calls run on worker tasks, and
 * their continuations hand message boxes to the stored dispatcher, while IsBusy brackets each
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ⑩ユーザー設定
    /// </summary>
    public class Z_1_3ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region メンバ変数

        /// <summary>
        /// Backing field for LoginFlag. After a successful save it decides whether the login id and
        /// password are written into the settings file or blanked there.
        /// </summary>
        private bool _loginFlag;
        /// <summary>
        /// The three selected-item fields hold the objects returned by SetCombobox, while the
        /// matching byte codes are kept separately on _loginUsers.
        /// </summary>
        private object _selectedSecretQuestion1;
        private object _selectedSecretQuestion2;
        private object _selectedSecretQuestion3;
        /// <summary>
        /// Set on the first LoadedCommand run, so later Loaded events only pick up results returned
        /// from the staff selection screen instead of loading again.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// While true, the three SelectedSecretQuestion setters return at once; the constructor
        /// raises it only around building the combo box sources.
        /// </summary>
        private bool _SkipChangedSecretQuestion;
        private ViewModelCommand _saveCommand;
        private ViewModelCommand _saveAndCloseCommand;
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Screen id passed to AddOperationLog when a save is attempted.
        /// </summary>
        private const string myWindowName = "Z_1_3";
        /// <summary>
        /// The editable record bound to the screen. Initialize replaces it with a new instance, and
        /// each search overwrites its fields through DeepCopy. Listeners from SetListener attach to
        /// whichever instance is current when they are set.
        /// </summary>
        private PeldeRel.Models.m_login_users_setting _loginUsers = new PeldeRel.Models.m_login_users_setting();
        /// <summary>
        /// Filled by GetMasterInfo and used only to look up the code and name of the record's staff
        /// id.
        /// </summary>
        private List<PeldeRel.Models.m_own_company_staffs> _staffsList = new List<PeldeRel.Models.m_own_company_staffs>();
        #endregion

        #region コンストラクター 

        /// <summary>
        /// Must run on the UI thread, because every continuation below shows its messages through
        /// the dispatcher captured here.
        /// </summary>
        public Z_1_3ViewModel()
        {
            // Dispatcher取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Raised so that building the lists cannot run the selection setters and write
            // question codes onto _loginUsers.
            _SkipChangedSecretQuestion = true;
            // コンボボックスソース取得
            SecretQuestion1List = EnumHelper.ToCollection<OwnCompanyEnum.SecretQuestion1>(true);
            SecretQuestion2List = EnumHelper.ToCollection<OwnCompanyEnum.SecretQuestion2>(true);
            SecretQuestion3List = EnumHelper.ToCollection<OwnCompanyEnum.SecretQuestion3>(true);
            // From here on, assignments to SelectedSecretQuestion1 to 3 take effect.
            _SkipChangedSecretQuestion = false;

        }

        #endregion

        #region サーバー設定　

        /// <summary>
        /// タスク作成、await 非同期
        /// </summary>
        public override void Initialize()
        {
            // 処理中
            IsBusy = true;
            // 設定ファイル読込
            SettingManager.Load();

            // Only when a login is stored under "LoginInfo" does a search run; otherwise nothing
            // is fetched and IsBusy stays as set above.
            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                //Loval変数初期化
                LoginUsers = new m_login_users_setting();
                // A fresh instance drops values from any earlier load; only the id is carried
                // over, and UserSettingSearch uses it as the lookup key.
                LoginUsers.id = ((PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).id;
                UserSettingSearch();
            }
        }

        /// <summary>
        /// Runs GetLoginUsersAsync on a worker task, and the continuation sorts the outcome. A
        /// faulted task shows E0070. Status 500 or above shows the code with the server message,
        /// 422 shows E0010, and any other 400 or above shows the code with the server message or
        /// E0070 as fallback. Anything lower is treated as success and deserialized. For example, a
        /// 404 with an empty ErrorMessage gives two lines: E0033 formatted with "404 ", then the
        /// E0070 text. Success ends in GetMasterInfo or GetComboBoxSource.
        /// </summary>
        private void UserSettingSearch()
        {
            // 処理中
            IsBusy = true;
            List<string> errMsgList = new List<string>();
            var lus = new LoginUsersServices();
            // Captured by the lambda and read in the continuation; the continuation runs only
            // after t ends, so the assignment is finished by then.
            ApiResultModel result = new ApiResultModel();
            Task t = Task.Run(async () =>
            {
                // ユーザー（ログイン）情報 検索
                result = await lus.GetLoginUsersAsync(_loginUsers.id);
            });
            // WhenAll over a single task just wraps t. ContinueWith runs whether t succeeded or
            // faulted, off the UI thread, which is why message boxes go through
            // CurrentDispatcher.Invoke.
            System.Threading.Tasks.Task.WhenAll(t)
              .ContinueWith(resultTask =>
              {
                  // IsCompleted is also true for a faulted task, so the fault check has to sit
                  // inside it.
                  if (resultTask.IsCompleted)
                  {
                      if (resultTask.IsFaulted)
                      {
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              ShowMessage.ShowErrorMessages(MessageError.E0070);
                          });
                      }
                      else
                      {
                          // サーバー異常
                          if (result.StatusCode >= 500)
                          {
                              errMsgList = new List<string>();
                              // The status code is joined with " 検索" as the format argument, so a
                              // 503 gives "503 検索".
                              errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " 検索"));
                              errMsgList.Add(result.ErrorMessage);

                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                              });
                          }
                          // 入力チェックエラー
                          else if (result.StatusCode == 422)
                          {
                              // サーバーとの通信でエラーが発生しました。
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  // For 422 only the fixed message is shown; the server's
                                  // ErrorMessage is not added.
                                  ShowMessage.ShowErrorMessages(MessageError.E0010);
                              });
                          }
                          // その他
                          else if (result.StatusCode >= 400)
                          {
                              errMsgList = new List<string>();
                              errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " "));
                              // When the server sends no text, E0070 keeps the second line of the
                              // message from being empty.
                              if (!string.IsNullOrEmpty(result.ErrorMessage))
                              {
                                  errMsgList.Add(result.ErrorMessage);
                              }
                              else
                              {
                                  errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));

                              }
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                              });
                          }
                          else
                          {
                              //戻り値をオブジェクトに復元
                              m_login_users keyinfo = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);

                              // Deserializing a body of "null" yields null, and LoginUsers then
                              // keeps its current values.
                              if ( keyinfo != null)
                              {
                                  //戻り値を受け取ったオブジェクトの値を現在の値に設定
                                  DeepCopyHelper.DeepCopy(keyinfo, LoginUsers);

                                  // Only the first connection entry is used. Its staff id is
                                  // assigned after DeepCopy, so it wins over whatever the copy
                                  // left in own_company_staff_id.
                                  m_login_user_connections check = keyinfo.m_login_user_connections.FirstOrDefault();
                                  if (check != null)
                                  {
                                      _loginUsers.own_company_staff_id = check.m_own_company_staff_id;
                                  }
                              }

                              // A null staff id compares false here, as does zero, so both go
                              // straight to seeding the screen without a staff lookup.
                              if (_loginUsers.own_company_staff_id > 0)
                              {
                                  // 担当者リスト取得
                                  GetMasterInfo();
                                  // Returns before IsBusy is cleared, because GetMasterInfo's own
                                  // continuation clears it once the staff list call ends.
                                  return;
                              }
                              else
                              {
                                  // ユーザー設定画面の初期設定
                                  GetComboBoxSource();
                              }
                          }
                      }
                  }
                  // Reached on every path except the staff lookup, including all error branches,
                  // so the screen is released after a failed search too.
                  IsBusy = false;
              });

        }
        #endregion

        #region LoadedCommand　

        private ViewModelCommand _LoadedCommand;

        /// <summary>
        /// The first execution starts loading. Later executions, when the view loads again, apply a
        /// staff chosen on the Y_1_2_2 screen.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new ViewModelCommand(() =>
                    {
                        if (!_initialized)
                        {
                            _initialized = true;
                            // When already busy, Initialize is skipped; since _initialized is now
                            // true, a later Loaded event will not retry it.
                            if (!IsBusy)
                            {
                                Initialize();
                            }
                        }
                        else
                        {
                            // Y_1_2_2 画面からの戻り値を取得
                            const string bradCastKeyString = "Z_1_3" + "|" + "Y_1_2_2";  //  bradCastKeyString発信画面 | bradCastKeyString受信画面

                            // The result is applied only when ReturnCode is 1 and a payload is
                            // present. The entry is removed only in that case, so any other result
                            // stays in the properties.
                            if (PeldeRelWindow.CurrentProperties.Contains(bradCastKeyString))
                            {
                                CommonPageDataCollection _wkDataCollection = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[bradCastKeyString];
                                if (_wkDataCollection != null)
                                {
                                    if (_wkDataCollection.ReturnCode == 1)
                                    {
                                        // Casting a null DataClass yields null without throwing,
                                        // so the null check below still covers a missing payload.
                                        m_own_company_staffs _wkP13 = (m_own_company_staffs)_wkDataCollection.DataClass;
                                        if (_wkDataCollection.DataClass != null)
                                        {
                                            // own_company_staff_id is one of the properties
                                            // watched in SetListener, so this assignment is what
                                            // the button re-evaluation hangs on.
                                            LoginUsers.own_company_staff_id = _wkP13.id;
                                            LoginUsers.staff_cd = _wkP13.staff_cd;
                                            LoginUsers.staff_name = _wkP13.staff_name;
                                            // Removing the entry stops the next Loaded event from
                                            // applying the same selection again.
                                            PeldeRelWindow.CurrentProperties.Remove(bradCastKeyString);
                                        }
                                    }
                                }
                            }
                        }
                    });
                }
                return _LoadedCommand;
            }
        }
        #endregion

        #region 担当者リスト取得

        /// <summary>
        /// 担当者リスト取得
        /// </summary>
        private void GetMasterInfo()
        {

            // Fetches the whole staff list with an empty condition. Unlike UserSettingSearch, a
            // server error here closes the screen after the message is shown.
            var staffs = new OwnCompanyStaffServices();
            ApiResultModel staffsResult = new ApiResultModel();
            var staffsparam = new m_own_company_staffsCondition();

            Task t = Task.Run(async () =>
            {
                staffsResult = await staffs.GetOwnCompanyStaffsListAsync(staffsparam, null);
            });

            // Same pattern as the search: the continuation runs after the call whether it faulted
            // or not, and hands UI work to the dispatcher.
            System.Threading.Tasks.Task.WhenAll(t)
                      .ContinueWith(taskResult =>
                      {
                          if (taskResult.IsCompleted)
                          {
                              if (taskResult.IsFaulted)
                              {
                                  this.CurrentDispatcher.Invoke(() =>
                                  {
                                      ShowMessage.ShowErrorMessages(MessageError.E0070);
                                  });
                              }
                              else
                              {
                                  // サーバー異常
                                  if (staffsResult.StatusCode >= 500)
                                  {
                                      // エラーが発生しました。（ コード： 92　検索）
                                      var errMsgList = new List<string>();
                                      // For server errors E0033 gets only "検索" as its argument,
                                      // without the status code, while the branch below passes the
                                      // code alone.
                                      errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                      errMsgList.Add(staffsResult.ErrorMessage);

                                      this.CurrentDispatcher.Invoke(() =>
                                      {
                                          ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                          // Runs in the same dispatcher call, directly after
                                          // ShowMessages returns, so the screen closes on the UI
                                          // thread.
                                          CloseClick();
                                      });
                                  }
                                  // その他
                                  else if (staffsResult.StatusCode >= 400)
                                  {
                                      var errMsgList = new List<string>();
                                      errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { staffsResult.StatusCode.ToString() }));
                                      if (!string.IsNullOrEmpty(staffsResult.ErrorMessage))
                                      {
                                          errMsgList.Add(staffsResult.ErrorMessage);
                                      }
                                      else
                                      {
                                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));

                                      }
                                      this.CurrentDispatcher.Invoke(() =>
                                      {
                                          ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                          // Closes the screen for any 400-range result as well,
                                          // including 422, which this method does not treat
                                          // separately.
                                          CloseClick();
                                      });
                                  }
                                  else
                                  {
                                      // 担当者情報リスト取得
                                      _staffsList = JsonConvert.DeserializeObject<List<m_own_company_staffs>>(staffsResult.ResponseBody);

                                      // Both lookups match on the record's staff id, and a missing
                                      // match leaves code and name null. For example, staff id 7
                                      // against entries with ids 3 and 7 takes both values from
                                      // the entry with id 7.
                                      _loginUsers.staff_cd = _staffsList.Where(x => x.id == LoginUsers.own_company_staff_id).Select(x => x.staff_cd).FirstOrDefault();
                                      _loginUsers.staff_name = _staffsList.Where(x => x.id == LoginUsers.own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();

                                      // ユーザー設定画面の初期設定
                                      GetComboBoxSource();
                                  }
                              }
                          }

                          // Cleared on every path, including the success path after
                          // GetComboBoxSource.
                          IsBusy = false;
                      });
        }
        #endregion

        #region ユーザー設定画面のコンボボックスをセット

        /// <summary>
        /// ユーザー設定画面の初期設定
        /// </summary>
        private void GetComboBoxSource()
        {
            // 秘密の質問
            SelectedSecretQuestion1 = _loginUsers.secret_question_1;
            // Each assignment goes through its setter, which resolves the item with SetCombobox
            // and writes the code back onto _loginUsers. The suppression flag is already false, so
            // these writes take effect.
            SelectedSecretQuestion2 = _loginUsers.secret_question_2;
            SelectedSecretQuestion3 = _loginUsers.secret_question_3;
            //ログイン情報保存
            LoginFlag = SettingManager.Config.UserInfo.login_flag;
            // Passes the loaded record's last updater and update time on to SetLastUpdId.
            SetLastUpdId(LoginUsers.updated_user, LoginUsers.updated_at);

            // Runs after every load, attaching change handlers to the _loginUsers instance current
            // at this point.
            SetListener();
            // Cleared after seeding, so the writes made above do not count as user edits for
            // IsEditing.
            LoginUsers.IsChanged = false;

            // Skipped until binding has created SaveCommand. Calling RaiseCanExecuteChanged
            // earlier would create both commands through their getters.
            if (_saveCommand != null)
            {
                RaiseCanExecuteChanged();
            }
        }


        #endregion

        #region プロパティ

        #region 秘密の質問1 BoxList オブジェクト　

        /// <summary>
        /// Combo box source built in the constructor from EnumHelper.ToCollection; the two lists
        /// below follow the same pattern.
        /// </summary>
        public object SecretQuestion1List
        {
            get
            {
                return _secretQuestion1List;
            }
            set
            {
                if (_secretQuestion1List == value)
                {
                    return;
                }
                _secretQuestion1List = value;
                this.RaisePropertyChanged();
            }
        }
        private object _secretQuestion1List;
        #endregion

        #region 秘密の質問2 BoxList オブジェクト　

        public object SecretQuestion2List
        {
            get
            {
                return _secretQuestion2List;
            }
            set
            {
                if (_secretQuestion2List == value)
                {
                    return;
                }
                _secretQuestion2List = value;
                this.RaisePropertyChanged();
            }
        }
        private object _secretQuestion2List;
        #endregion

        #region 秘密の質問3 BoxList オブジェクト　

        public object SecretQuestion3List
        {
            get
            {
                return _secretQuestion3List;
            }
            set
            {
                if (_secretQuestion3List == value)
                {
                    return;
                }
                _secretQuestion3List = value;
                this.RaisePropertyChanged();
            }
        }
        private object _secretQuestion3List;
        #endregion

        #region 秘密の質問1SelectedItem　

        /// <summary>
        /// The getter returns the item object. The setter maps the chosen item through SetCombobox
        /// and stores its code on _loginUsers. It also raises change for the other two questions,
        /// so their indexer validations run again, for example after the same question is chosen in
        /// boxes 1 and 2.
        /// </summary>
        public object SelectedSecretQuestion1
        {
            get
            {
                return _selectedSecretQuestion1;
            }
            set
            {
                if (_SkipChangedSecretQuestion)
                {
                    return;
                }
                if (_selectedSecretQuestion1 != value)
                {
                    object wkSecretQuestion = null;
                    _selectedSecretQuestion1 = SetCombobox(_secretQuestion1List, value, out wkSecretQuestion);
                    // The unboxing needs a boxed byte or null. A code of 0 is stored as null and 3
                    // stays 3. A null value compares false with 0 and stays null.
                    _loginUsers.secret_question_1 = (byte?)wkSecretQuestion == 0 ? null : (byte?)wkSecretQuestion;

                    this.RaisePropertyChanged();

                    // 同じ質問を選択できないように他の質問を書き換える
                    this.RaisePropertyChanged("SelectedSecretQuestion2");
                    this.RaisePropertyChanged("SelectedSecretQuestion3");
                }
            }
        }
        #endregion

        #region 秘密の質問2SelectedItem　

        /// <summary>
        /// Same flow as question 1, writing secret_question_2 and refreshing validation of
        /// questions 1 and 3.
        /// </summary>
        public object SelectedSecretQuestion2
        {
            get
            {
                return _selectedSecretQuestion2;
            }
            set
            {
                if (_SkipChangedSecretQuestion)
                {
                    return;
                }
                if (_selectedSecretQuestion2 != value)
                {
                    object wkSecretQuestion = null;
                    _selectedSecretQuestion2 = SetCombobox(_secretQuestion2List, value, out wkSecretQuestion);
                    // Code 0 becomes null here too, so a blank choice is stored as null rather
                    // than zero.
                    _loginUsers.secret_question_2 = (byte?)wkSecretQuestion == 0 ? null : (byte?)wkSecretQuestion;

                    this.RaisePropertyChanged();

                    // 同じ質問を選択できないように他の質問を書き換える
                    this.RaisePropertyChanged("SelectedSecretQuestion1");
                    this.RaisePropertyChanged("SelectedSecretQuestion3");
                }
            }
        }
        #endregion

        #region 秘密の質問3SelectedItem　

        /// <summary>
        /// Same flow as question 1, writing secret_question_3 and refreshing validation of
        /// questions 1 and 2.
        /// </summary>
        public object SelectedSecretQuestion3
        {
            get
            {
                return _selectedSecretQuestion3;
            }
            set
            {
                if (_SkipChangedSecretQuestion)
                {
                    return;
                }
                if (_selectedSecretQuestion3 != value)
                {
                    object wkSecretQuestion = null;
                    _selectedSecretQuestion3 = SetCombobox(_secretQuestion3List, value, out wkSecretQuestion);
                    _loginUsers.secret_question_3 = (byte?)wkSecretQuestion == 0 ? null : (byte?)wkSecretQuestion;

                    this.RaisePropertyChanged();

                    // 同じ質問を選択できないように他の質問を書き換える
                    this.RaisePropertyChanged("SelectedSecretQuestion1");
                    this.RaisePropertyChanged("SelectedSecretQuestion2");
                }
            }
        }
        #endregion

        #endregion

        #region コマンド

        #region 保存

        /// <summary>
        /// Logs the attempt before any checks, even when busy. It then refuses to save while
        /// LostFocusSearchingList has entries, joining them with commas, so ["A","B"] appears as
        /// "A,B".
        /// </summary>
        private void SaveButtonAction(bool isForceClose)
        {
            AddOperationLog(myWindowName, "Save", FormTitle + "登録");

            // Ignored while a server call is running.
            if (!IsBusy)
            {
                // Validation errors
                if (LostFocusSearchingList.Count() != 0)
                {
                    var errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", this.LostFocusSearchingList.ToArray()), "" }));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                LoginUsersSave(isForceClose);
            }
        }

        /// <summary>
        /// Enablement comes from IsCanExecValidateCheck and is re-evaluated whenever
        /// RaiseCanExecuteChanged is called.
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new ViewModelCommand(
                    () =>
                    {
                        SaveButtonAction(false);
                    },
                    () =>
                    {
                        return IsCanExecValidateCheck();
                    }
                    );
                }
                return _saveCommand;
            }
        }
        /// <summary>
        /// Also needs IsEnabledExtraSaveButton, so save-and-close stays disabled while the screen
        /// was opened as a dialog.
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    _saveAndCloseCommand = new ViewModelCommand(
                    () =>
                    {
                        SaveButtonAction(true);
                    },
                    () =>
                    {
                        return IsEnabledExtraSaveButton && IsCanExecValidateCheck();
                    }
                    );
                }
                return _saveAndCloseCommand;
            }
        }
        /// <summary>
        /// 追加オプションの保存ボタンが押せるかどうかのプロパティ
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                return !(IsFromDialog);
            }
        }

        #endregion

        #region 閉じる
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(
                    () =>
                    {
                        // Close clicks are ignored while a load or save is running.
                        if (!IsBusy)
                        {
                            CloseClick();
                        }
                    }
                    );
                }
                return _closeCommand;
            }
        }
        #endregion


        #region Check


        /// <summary>
        /// ボタンEnable Check
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecValidateCheck()
        {
            // Only the boolean form of validation is used to enable buttons; the detailed messages
            // come from RegistValid when saving.
            if (_loginUsers.IsRegistValid())
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 保存ボタンを押せるかどうかのCanExecuteの結果を再評価し、ボタンの状態を再描画する
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Both save commands are refreshed together, because both depend on
            // IsCanExecValidateCheck.
            SaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// PropertyChangedのリスナーをセット
        /// </summary>
        private void SetListener()
        {
            // Any change to one of the listed properties re-evaluates both save buttons.
            var validateWatcher = new PropertyChangedEventListener(_loginUsers);
            // 入力値が変更された際、ボタンの状態を再評価
            validateWatcher.RegisterHandler(() => _loginUsers.own_company_staff_id, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.password_old, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.password, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.password_check, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_question_1, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_question_2, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_question_3, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_answer_1, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_answer_2, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => _loginUsers.secret_answer_3, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => SelectedSecretQuestion1, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => SelectedSecretQuestion2, (s, e) => { RaiseCanExecuteChanged(); });
            validateWatcher.RegisterHandler(() => SelectedSecretQuestion3, (s, e) => { RaiseCanExecuteChanged(); });
        }
        #endregion

        #endregion

        #region ログイン情報保存
        /// <summary>
        /// ログイン情報保存処理
        /// </summary>
        public void LoginUsersSave(bool isForceClose)
        {
            List<string> errMsgList;

            // 入力チェック
            errMsgList = _loginUsers.RegistValid();
            // Field validation runs before the confirmation prompt, while the secret-question and
            // answer check runs only after the user confirms.
            if (errMsgList.Count > 0)
            {
                // 入力値エラー
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            const string myMethodName = "ユーザー設定";
            const string processName = "登録";

            // 登録を実施しますか
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003
                                                     , new string[] { myMethodName, processName }
                                                     , MessageBoxDefaultButton.Button1
                                                     ) == DialogResult.No)
            {
                return;
            }

            // 秘密の質問と回答のバリエーションチェック
            errMsgList = _loginUsers.SecretQuestionAndAnswerValidation();
            // A failure here returns before IsBusy is set, so nothing has to be reset.
            if (errMsgList.Count > 0)
            {
                // 入力値エラー
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // 処理中
            IsBusy = true;

            var lus = new LoginUsersServices();
            ApiResultModel result = new ApiResultModel();

            // The post uses a copy, so a null staff id can be sent as 0 while the bound record
            // keeps its null.
            m_login_users wk_m_login_usersLoginUsers = new m_login_users();
            DeepCopyHelper.DeepCopy(LoginUsers, wk_m_login_usersLoginUsers);
            if (!wk_m_login_usersLoginUsers.own_company_staff_id.HasValue)
            {
                wk_m_login_usersLoginUsers.own_company_staff_id = 0;
            }

            Task t = Task.Run(async () =>
            {

                result = await lus.PostLoginUsersAsyncForZ_1_3(wk_m_login_usersLoginUsers);

            });

            // The success branch writes the settings file and then either closes or reloads, and
            // only that branch skips the IsBusy reset at the end.
            System.Threading.Tasks.Task.WhenAll(t)
              .ContinueWith(resultTask =>
              {
                  if (resultTask.IsCompleted)
                  {
                      if (resultTask.IsFaulted)
                      {
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              ShowMessage.ShowErrorMessages(MessageError.E0070);
                          });
                      }
                      else
                      {
                          List<string> errMsgList2;

                          // サーバー異常
                          if (result.StatusCode >= 500)
                          {
                              errMsgList2 = new List<string>();
                              errMsgList2.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " 検索"));
                              errMsgList2.Add(result.ErrorMessage);

                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  ShowMessage.ShowMessages(errMsgList2, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                              });
                          }
                          // 入力チェックエラー
                          else if (result.StatusCode == 422)
                          {
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  // On save, 422 shows E0110, unlike the E0010 used by the search.
                                  ShowMessage.ShowErrorMessages(MessageError.E0110);
                              });
                          }
                          // その他
                          else if (result.StatusCode >= 400)
                          {
                              errMsgList2 = new List<string>();
                              errMsgList2.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " "));
                              if (!string.IsNullOrEmpty(result.ErrorMessage))
                              {
                                  errMsgList2.Add(result.ErrorMessage);
                              }
                              else
                              {
                                  errMsgList2.Add(ShowMessage.GetErrorMessage(MessageError.E0070));

                              }
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  ShowMessage.ShowMessages(errMsgList2, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                              });
                          }
                          else
                          {


                              //①ログイン情報
                              SettingManager.Config.UserInfo.login_flag = _loginFlag;
                              // With the flag on, the login id is stored, and the password is
                              // replaced only when a non-blank one was entered, so an empty field
                              // keeps the stored one. With the flag off, both are blanked.
                              if (LoginFlag)
                              {
                                  SettingManager.Config.UserInfo.login_id = _loginUsers.login_id;
                                  // パスワードが登録されている場合
                                  if (!string.IsNullOrWhiteSpace(_loginUsers.password))
                                  {
                                      SettingManager.Config.UserInfo.password = _loginUsers.password;
                                  }
                              }
                              else
                              {
                                  SettingManager.Config.UserInfo.login_id = "";
                                  SettingManager.Config.UserInfo.password = "";
                              }

                              // Saving the settings and reloading the login info share one try.
                              // Any exception shows E0070, clears IsBusy and skips the completion
                              // message.
                              try
                              {
                                  // 設定ファイル保存
                                  SettingManager.Save();

                                  //④ログイン情報を再取得 上記で更新したログイン情報を取得
                                  CommonUtility common = new CommonUtility();
                                  common.GetLonginInfo(true, false, false, false);
                              }
                              catch
                              {
                                  this.CurrentDispatcher.Invoke(() =>
                                  {
                                      ShowMessage.ShowErrorMessages(MessageError.E0070);
                                  });
                                  IsBusy = false;
                                  return;
                              }

                              // 登録が完了しました。
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                              });
                              //情報のなかの変更を分けるフラグをFalseにする
                              LoginUsers.IsChanged = false;

                              // Save-and-close closes the screen on the UI thread. A plain save
                              // searches again, which sets IsBusy and clears it when that search
                              // ends.
                              if (isForceClose)
                              {
                                  this.CurrentDispatcher.Invoke(() =>
                                   {
                                       CloseClick();
                                   });
                              }
                              else
                              {
                                  //●ユーザー情報 再検索
                                  UserSettingSearch();
                              }
                              // Skips the IsBusy reset below; the close or the new search takes
                              // over from here.
                              return;

                          }


                      }
                  }
                  // Reached after every error branch and after a faulted task.
                  IsBusy = false;
              });


        }

        #endregion

        #region 編集チェック

        /// <summary>
        /// 編集チェック
        /// </summary>
        /// <returns>編集中の状態か</returns>
        public override bool IsEditing()
        {
            // Reports the flag that is cleared after each load and each successful save.
            return LoginUsers.IsChanged;
        }
        #endregion

        #region 

        /// <summary>
        /// ログイン情報保存
        /// </summary>
        public PeldeRel.Models.m_login_users_setting LoginUsers
        {
            get
            {
                return _loginUsers;
            }

            // Compares references only. Assigning a new instance does not move the handlers
            // registered in SetListener onto it.
            set
            {
                if (_loginUsers != value)
                {
                    _loginUsers = value;
                    this.RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// ログイン情報保存フラグ
        /// </summary>
        public bool LoginFlag
        {
            get
            {
                return _loginFlag;
            }

            set
            {
                if (_loginFlag == value)
                {
                    return;
                }
                _loginFlag = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// データバインドエラーを検知するためのクラス
        /// RaisePropertyChangedしなくても勝手に再チェックしてくれる。
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // Always empty, so only the per-column messages from the indexer appear.
            get { return string.Empty; }
        }

        /// <summary>
        /// 入力チェックが入る項目群
        /// RaisePropertyChangedしなくても勝手に再チェックしてくれる。
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;


                // Only the three question selections are validated; any other column returns null,
                // which means no error under IDataErrorInfo.
                switch (columnName)
                {
                    case "SelectedSecretQuestion1":
                        result = _loginUsers.SecretQuestion1Validation();
                        break;

                    case "SelectedSecretQuestion2":
                        result = _loginUsers.SecretQuestion2Validation();
                        break;

                    case "SelectedSecretQuestion3":
                        result = _loginUsers.SecretQuestion3Validation();
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        #endregion
    }
}
