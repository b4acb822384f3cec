/*
 * Runs the dialog for editing one calendar event. On load it either builds a new normal event from
 * the appointment's start and end, or fetches the stored event, its project and its attachment
 * list through the API services. It then sets which buttons and file controls are enabled from the
 * event type and the login user's permissions. Save, delete, plain close and the new-purchase
 * hand-off all go through CloseCommand, which first reloads the user's project and order
 * permissions from the server. API calls run in Task.Run and are checked in a ContinueWith that
 * branches on the HTTP status code. IsBusy makes commands ignore input while work runs, and
 * _isCheckClosing lets the class close the window without the unsaved-changes prompt.
 */
using Infragistics;
using Infragistics.Controls.Schedules;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.ScheduleEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// イベント画面の制御
    /// </summary>
    public class X_2ViewModel : DialogViewModelBase
    {
        #region メンバ定義

        /// <summary>
        /// メニュー画面名
        /// </summary>
        private const string myWindowName = "X_2";
        /// <summary>
        /// ファイル添付不可の警告メッセージ（案件）
        /// </summary>
        private const string FileAttachmentAttentionForProject = "※管理番号が空のためファイル添付できません。";
        /// <summary>
        /// ファイル添付不可の警告メッセージ（新規）
        /// </summary>
        private const string FileAttachmentAttentionForNew = "※ファイル添付は登録後に行ってください。";

        /// <summary>
        /// 登録前のイベント情報
        /// </summary>
        private EventsSchedules _TEventForDelete;

        /// <summary>
        /// [メンバ] ファイル添付リスト
        /// </summary>
        private List<AttachmentFiles> _attachmentFileList;

        /// <summary>
        /// Google連携を行うhelper
        /// </summary>
        GoogleApiHelper _googleApiHelper;

        /// <summary>
        /// Set to true just before this class raises the Close message itself (after a confirmed
        /// close, a successful save or delete, or the new-purchase hand-off), so ExecuteClosing
        /// skips its discard prompt. Nothing in this class ever sets it back to false.
        /// </summary>
        private bool _isCheckClosing { get; set; }

        #endregion

        #region プロパティ

        /// <summary>
        /// イベント種別
        /// </summary>
        private string _eventType { get; set; }
        /// <summary>
        /// 削除権限
        /// </summary>
        private bool _isCanDelete { get; set; }
        /// <summary>
        /// 通常コピー権限
        /// </summary>
        private bool _isCanNormalCopy { get; set; }
        /// <summary>
        /// 案件コピー権限
        /// </summary>
        private bool _isCanProjectCopy { get; set; }
        /// <summary>
        /// 新規発注権限
        /// </summary>
        private bool _isCanNewPurchase { get; set; }
        /// <summary>
        /// 「工程イベント終了」「工程イベント終了を取消」
        /// </summary>
        private string _progressContent = "イベント終了";
        /// <summary>
        /// Caption used by CompletedButtonContent when TEvent.status is anything other than 1.
        /// _progressContent is used when the status is 1 and also when TEvent is null.
        /// </summary>
        private string _completedContent = "終了を取消";
        /// <summary>
        /// ファイル添付OK/NG
        /// </summary>
        private bool _isEnableFileAttachment { get; set; }
        /// <summary>
        /// ファイル添付不可の警告メッセージ
        /// </summary>
        private string _FileAttachmentAttention { get; set; }
        /// <summary>
        /// 背景色
        /// </summary>
        private string _selectedBackGround { get; set; }

        /// <summary>
        /// イベント
        /// </summary>
        private Appointment _appointment { get; set; }
        /// <summary>
        /// イベント
        /// </summary>
        private EventsSchedules _tEvent { get; set; }
        /// <summary>
        /// 案件情報
        /// </summary>
        private t_project_bases _projectBase { get; set; }

        /// <summary>
        /// ログイン情報
        /// </summary>
        private m_login_users LoginUser => (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

        /// <summary>
        /// システム設定
        /// </summary>
        private m_system_settings SystemSetting => ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;
        #endregion

        #region コマンド

        #region LoadedCommand

        /// <summary>
        /// Backing field for LoadedCommand. It is created on the first get and reused after that,
        /// as with the other lazily built commands below.
        /// </summary>
        private ViewModelCommand _LoadedCommand;

        /// <summary>
        /// LoadedCommand
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    // Loading replaces TEvent with an empty EventsSchedules before calling
                    // GetEvent. This gives the bindings a non-null event while the real one is
                    // built or fetched, and it raises every TEvent-derived notification.
                    _LoadedCommand = new ViewModelCommand(()=>
                    {
                        // IsBusy stays true until GetEvent clears it (new event) or until the
                        // fetches it starts clear it (stored event). Until then every command that
                        // checks IsBusy ignores input.
                        IsBusy = true;
                        TEvent = new EventsSchedules();
                        // For a stored event, GetEvent returns as soon as the fetch task has
                        // started. TEvent is replaced later, from the continuation.
                        GetEvent(Appointment);
                    });
                }
                return _LoadedCommand;
            }
        }

        /// <summary>
        /// 画面のクローズ制御のコマンド
        /// </summary>
        public DelegateCommand<CancelEventArgs> ClosingCommand { get; set; }

        /// <summary>
        /// 画面のクローズ制御
        /// </summary>
        /// <param name="cancelEventArgs"></param>
        private void ExecuteClosing(CancelEventArgs cancelEventArgs)
        {
            //画面変更ありの場合
            if (TEvent.IsChanged)
            {
                //内部的に強制的閉じる場合OFF
                if (!_isCheckClosing)
                {
                    //入力情報が登録されていません。画面を閉じてもよろしいですか？
                    if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "破棄") != DialogResult.Yes)
                    {
                        //画面を開く
                        cancelEventArgs.Cancel = true;
                        // Setting Cancel keeps the window open. The discard prompt appears only
                        // when TEvent.IsChanged is true and _isCheckClosing is still false. Closes
                        // that this class raises after saving, deleting or its own confirmation
                        // therefore go straight through.
                        return;
                    }
                }
            }
        }
        #endregion

        #region CloseCommand

        private ListenerCommand<string> _CloseCommand;
        /// <summary>
        /// チェックAPIの為の閉じるボタンのコマンド
        /// </summary>
        /// <returns></returns>
        public ListenerCommand<string> CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    // ListenerCommand<string> passes the button's command parameter to Close. The
                    // parameter selects the action in the switch below.
                    _CloseCommand = new ListenerCommand<string>(Close);
                }
                return _CloseCommand;
            }
        }

        /// <summary>
        /// チェックAPIの為の閉じるボタン
        /// </summary>
        private void Close(string param)
        {
            // Close never sets IsBusy to true itself. This check only blocks it while loading,
            // saving, deleting or file work is running.
            if (IsBusy)
            {
                return;
            }

            LoginUsersServices loginUsersServices = new LoginUsersServices();
            // Everything below runs on a pool thread. The permission reload is awaited first, and
            // the chosen action runs only when the reload returns status 200. Any other status
            // ends the command without a message and without running the action.
            Task task = Task.Run(async () =>
            {
                ApiResultModel result = await loginUsersServices.GetLoginUsersAsync(LoginUser.id);
                if (result.StatusCode == 200)
                {
                    m_login_users server = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);

                    // Only the project and order permission fields are copied from the server's
                    // copy onto the login object that LoginUser reads. The notifications below
                    // then make the bindings re-read every enabled flag that depends on write
                    // permission.
                    LoginUser.project_management_permission = server.project_management_permission;
                    LoginUser.order_management_permission = server.order_management_permission;

                    RaisePropertyChanged("HasWritePermission");
                    RaisePropertyChanged("IsEnabledTimeCombobox");
                    RaisePropertyChanged("IsEnabledSaveButton");
                    RaisePropertyChanged("IsEnabledDeleteButton");
                    RaisePropertyChanged("IsEnabledNormalCopyButton");
                    RaisePropertyChanged("IsEnabledCompleteButton");
                    RaisePropertyChanged("IsEnableFileAttachmentButton");
                    RaisePropertyChanged("IsEnableAddFileAttachmentButton");


                    // "0" closes, "1" saves, "2" deletes and "3" hands off to the new-purchase
                    // screen. Any other value does nothing after the permission refresh.
                    switch (param)
                    {
                        case "0": //画面の閉じる
                            // The code confirms here as well because _isCheckClosing is set before
                            // Close is raised, so ExecuteClosing will not prompt again. An answer
                            // other than Yes resets IsBusy and keeps the dialog open.
                            if (TEvent != null && TEvent.IsChanged)
                            {
                                //入力情報が登録されていません。画面を閉じてもよろしいですか？
                                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "破棄") != DialogResult.Yes)
                                {
                                    IsBusy = false;
                                    return;
                                }
                            }
                            _isCheckClosing = true;
                            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                            break;
                        case "1": //登録
                            // This reads the model's own TEvent.IsEnabledSaveButton, not the
                            // view-model property of the same name. When it is false the
                            // permission error is shown and Save is never reached.
                            if (!TEvent.IsEnabledSaveButton)
                            {
                                ///Ｅ０５７：{0}権限がありません。
                                ShowMessage.ShowErrorMessages(MessageError.E0057, new string[] { "書き込み" }, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            // The operation log is written under the window name "X_2" with the
                            // dialog's FormTitle. This happens before Save runs its own
                            // validation, so attempts that fail validation are also logged.
                            AddOperationLog(myWindowName, "Save", FormTitle + "登録");
                            Save();
                            break;
                        case "2": //削除
                            // IsEnabledDeleteButton needs write permission for the event type and
                            // IsCanDelete. SetSettingValue sets IsCanDelete only for stored events
                            // that are not project events, and EventCopy clears it.
                            if (!IsEnabledDeleteButton)
                            {
                                ///Ｅ０５７：{0}権限がありません。
                                ShowMessage.ShowErrorMessages(MessageError.E0057, new string[] { "書き込み" }, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
                            Delete();
                            break;
                        case "3":
                            // IsEnabledNewPurchaseButton needs order-management write permission
                            // and IsCanNewPurchase. SetSettingValue turns IsCanNewPurchase on only
                            // for process events.
                            if (!IsEnabledNewPurchaseButton)
                            {
                                ///Ｅ０５７：{0}権限がありません。
                                ShowMessage.ShowErrorMessages(MessageError.E0057, new string[] { "書き込み" }, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            //発注伝票新規画面へ
                            F_1OpenNewTab();
                            break;
                    }
                }
            });
        }
        #endregion

        #region SettingCommand

        private ListenerCommand<string> _SettingCommand;
        /// <summary>
        /// 設定ボタンのコマンド
        /// </summary>
        /// <returns></returns>
        public ListenerCommand<string> SettingCommand
        {
            get
            {
                if (_SettingCommand == null)
                {
                    _SettingCommand = new ListenerCommand<string>(Setting);
                }
                return _SettingCommand;
            }
        }

        /// <summary>
        /// 設定ボタン
        /// </summary>
        private void Setting(string param)
        {
            if (IsBusy)
            {
                return;
            }

            // "0" and "2" both run EventCopy, which chooses its behaviour from the current event
            // type. "1" and "9" toggle the finish status. The finish button's parameter comes from
            // CompletedButtonParam. Other values do nothing.
            switch (param)
            {
                case "0": //イベントをコピー
                    EventCopy();
                    break;
                case "1": //工程イベント終了
                    Completed();
                    break;
                case "2"://工程イベントを作成
                    EventCopy();
                    break;
                case "9": //工程イベント終了を取消
                    CompleteCancel();
                    break;
            }
        }
        #endregion

        #region FileAttachCommand

        private ViewModelCommand _FileAttachCommand;
        /// <summary>
        /// ファイル添付のコマンド
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand FileAttachCommand
        {
            get
            {
                if (_FileAttachCommand == null)
                {
                    _FileAttachCommand = new ViewModelCommand(() =>
                    {
                        // IsBusy is set before ExecuteAttachFile and cleared either in that
                        // method's continuation or in its default branch. A second click while an
                        // attachment is running is therefore ignored.
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            ExecuteAttachFile();
                        }
                    });
                }

                return _FileAttachCommand;
            }
        }

        /// <summary>
        /// ファイル添付の処理
        /// </summary>
        private void ExecuteAttachFile()
        {
            AttachFileHelper attachFileHelper = new AttachFileHelper();
            Task task;
            // The event type selects which AttachFileHelper routine runs. Project events use a
            // folder key taken from the project; process and normal events pass the whole TEvent.
            switch ((ScheduleEnum.EventType)TEvent.event_type)
            {
                case ScheduleEnum.EventType.project_event:
                    string folderCode;
                    // The folder key follows the same rule SetFileAttachSetting uses to enable the
                    // button. When folder_code_flag is 1 the key is project_code; otherwise it is
                    // project_manage_code.
                    if (SystemSetting.folder_code_flag == 1)
                    {
                        folderCode = ProjectBase.project_code;
                    }
                    else
                    {
                        folderCode = ProjectBase.project_manage_code;
                    }
                    task = Task.Run(() =>
                    {
                        attachFileHelper.FileAttachForProjectEvent(folderCode);
                    });
                    // The debug line is written right after the task starts, so it can run while
                    // the attachment is still in progress. It only reports the folder path the
                    // helper computes for the same key.
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} フォルダー[{attachFileHelper.GetFolderPathForProjectEvent(folderCode)}]");
                    break;
                case ScheduleEnum.EventType.process_event:
                    task = Task.Run(() =>
                    {
                        attachFileHelper.FileAttachForProcessEvent(TEvent);
                    });
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} フォルダー[{attachFileHelper.GetFolderPathForProcessEvent(TEvent)}]");
                    break;
                case ScheduleEnum.EventType.normal_event:
                    task = Task.Run(() =>
                    {
                        attachFileHelper.FileAttachForNormalEvent(TEvent);
                    });
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} フォルダー[{attachFileHelper.GetFolderPathForNormalEvent(TEvent)}]");
                    break;
                // Event types other than the three handled here start no task. IsBusy is cleared
                // immediately so the dialog stays usable.
                default:
                    IsBusy = false;
                    //処理を行わない
                    return;
            }
            // WhenAll over a single task just waits for that task. The continuation names no
            // scheduler, so it runs on a pool thread. IsBusy is cleared whether or not the
            // attachment failed.
            Task.WhenAll(new Task[] { task }).ContinueWith((result) =>
            {
                /// ■エラーの場合
                if (result.IsCompleted)
                {
                    // IsFaulted is true when the helper call threw. That is reported as an E0033
                    // failure of "ファイル添付".
                    if (result.IsFaulted)
                    {
                        //処理に失敗しました。
                        Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}");
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ファイル添付" }, MessageBoxDefaultButton.Button1);
                    }
                }
                IsBusy = false;
            });
        }
        #endregion

        #region FileSelectCommand

        private ViewModelCommand _FileSelectCommand;
        /// <summary>
        /// ファイル選択のコマンド
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    _FileSelectCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            // The child view model is built from the current event and attachment
                            // list and is disposed when this block ends. When its StopOpen is
                            // already true, no window is requested at all.
                            using (X_2_1ViewModel vm = new X_2_1ViewModel(TEvent, AttachmentFileList))
                            {

                                if (vm.StopOpen)
                                {
                                    //// 画面を呼び出す処理を中止
                                    return;
                                }

                                // After Raise returns, the code reads vm.ReturnModel, so it relies
                                // on the transition having finished by then. ReturnCode 0 is the
                                // only result acted on.
                                Messenger.Raise(new TransitionMessage(vm, "FileSelectCommand"));

                                if (vm.ReturnModel.ReturnCode == 0)
                                {
                                    List<AttachmentFiles> returnFileList = (List<AttachmentFiles>)vm.ReturnModel.DataClass;

                                    // 新規行IDのものがリストに存在しているか
                                    if (returnFileList.Where(x => AttachmentFileList.Where(y => y.attachment_file_url == x.attachment_file_url && y.attachment_file_name == x.attachment_file_name).Count() == 0).ToList().Count > 0)
                                    {
                                        // Cast<t_attachment_files> needs every element to be
                                        // convertible to t_attachment_files, or enumeration throws
                                        // InvalidCastException. The full returned list is posted,
                                        // not only the new files.
                                        SaveAttachmentFiles(returnFileList.Cast<t_attachment_files>().ToList());
                                    }
                                }
                            }
                        }
                    });
                }

                return _FileSelectCommand;
            }
        }

        /// <summary>
        /// 添付ファイルを登録する
        /// </summary>
        public void SaveAttachmentFiles(List<t_attachment_files> attachmentFiles)
        {
            AttachmentFilesServices service = new AttachmentFilesServices();
            ApiResultModel result = null;

            // IsBusy is set inside the task, so it turns true on a pool thread shortly after this
            // method returns rather than before it.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                result = await service.PostProperties(attachmentFiles);
            });
            // Any status of 400 or above shows the same E0033 "登録" message. Status 500 or above is
            // checked first only to pick the same text. Lower codes count as success.
            Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    //エラーの場合
                    if (taskResult.IsFaulted)
                    {
                        // A faulted task means PostProperties threw. In that case result may still
                        // be null, so the status-code branches are skipped.
                        CurrentDispatcher.Invoke(() => {
                            ///Ｅ０７０：エラーが発生しました。
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });


                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            //IMessageInformation に定義されている
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                        });

                        // ファイルの再取得
                        GetAttachmentFiles(TEvent.id);
                        // Returning here skips the IsBusy reset below. GetAttachmentFiles sets
                        // IsBusy again and clears it when its own fetch completes, and the
                        // refreshed list replaces AttachmentFileList.
                        return;
                    }
                    // Reached only on the failure branches. The dialog becomes usable again
                    // without reloading the list.
                    IsBusy = false;

                }
            });
        }

        #endregion

        #region FileDeleteCommand

        private ViewModelCommand _FileDeleteCommand;
        /// <summary>
        /// ファイル削除のコマンド
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand FileDeleteCommand
        {
            get
            {
                if (_FileDeleteCommand == null)
                {
                    _FileDeleteCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            // The log entry is written before the checks below, so delete attempts
                            // with nothing selected are logged too.
                            AddOperationLog(myWindowName, "Delete", FormTitle + "添付ファイル削除");
                            // A null list, an empty list and a list with no checked row all end
                            // with the same E0003 "削除対象" error, and no request is sent.
                            if (AttachmentFileList == null || AttachmentFileList.Count() == 0)
                            {
                                /// Ｅ００３：{0}が入力されていません。
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            if (AttachmentFileList.Where(x => x.IsChecked).Count() == 0)
                            {
                                /// Ｅ００３：{0}が入力されていません。
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            DeleteAttachmentFile();
                        }
                    });
                }

                return _FileDeleteCommand;
            }
        }

        /// <summary>
        /// 添付ファイルを削除する
        /// </summary>
        private void DeleteAttachmentFile()
        {
            // Only rows that are checked and have an id above zero are sent. Checked rows without
            // a positive id are left out. If none remain, the request still goes out with an empty
            // list.
            List<AttachmentFiles> deleteAttachmentFilesList = AttachmentFileList.Where(x => x.IsChecked && x.id > 0).ToList();

            AttachmentFilesServices service = new AttachmentFilesServices();
            ApiResultModel result = null;

            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                // DeletePropertiesListAsync receives the filtered rows. Its result is read in the
                // continuation, and the same status-code rules as for saving attachments apply
                // there.
                result = await service.DeletePropertiesListAsync(deleteAttachmentFilesList);
            });
            Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    //エラーの場合
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ///Ｅ０７０：エラーが発生しました。
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                        
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            //IMessageInformation に定義されている
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                        });

                        // ファイルの再取得
                        GetAttachmentFiles(TEvent.id);
                        // As after saving, the reload owns IsBusy from here. The reset below runs
                        // only on the failure branches.
                        return;

                    }
                    IsBusy = false;

                }
            });
        }
        #endregion
        #endregion

        #region バインド用プロパティ

        /// <summary>
        /// イベント種別
        /// </summary>
        public string EventType
        {
            get
            {
                return _eventType;
            }
            set
            {
                // The setters in this region return early when the value is unchanged, so
                // assigning the same string or the same reference raises no notification.
                if (_eventType == value)
                    return;
                _eventType = value;
                RaisePropertyChanged("EventType");
            }
        }
        /// <summary>
        /// イベント情報
        /// </summary>
        public Appointment Appointment
        {
            get
            {
                return _appointment;
            }
            set
            {
                if (_appointment == value)
                    return;
                _appointment = value;
                RaisePropertyChanged("Appointment");
            }
        }
        /// <summary>
        /// イベント情報
        /// </summary>
        public EventsSchedules TEvent
        {
            get
            {
                return _tEvent;
            }
            set
            {
                if (_tEvent == value)
                    return;
                // Every property computed from TEvent is re-announced here, because bindings
                // cannot see changes through a replaced reference. A new property that reads
                // TEvent needs its name added to this list.
                _tEvent = value;
                RaisePropertyChanged("TEvent");
                RaisePropertyChanged("HasWritePermission");
                RaisePropertyChanged("IsEnabledTimeCombobox");
                RaisePropertyChanged("IsEnabledSaveButton");
                RaisePropertyChanged("IsEnabledDeleteButton");
                RaisePropertyChanged("IsEnabledNormalCopyButton");
                RaisePropertyChanged("IsEnabledCompleteButton");
                RaisePropertyChanged("IsEnableFileAttachmentButton");
                RaisePropertyChanged("IsEnableAddFileAttachmentButton");
                RaisePropertyChanged("CompletedButtonContent");
                RaisePropertyChanged("CompletedButtonParam");
                RaisePropertyChanged("IsLockFlg");
            }
        }
        /// <summary>
        /// 案件情報
        /// </summary>
        public t_project_bases ProjectBase
        {
            get
            {
                return _projectBase;
            }
            set
            {
                if (_projectBase == value)
                    return;
                _projectBase = value;
                RaisePropertyChanged("ProjectBase");
            }
        }
        /// <summary>
        /// 削除権限
        /// </summary>
        public bool IsCanDelete
        {
            get
            {
                return _isCanDelete;
            }
            set
            {
                if (_isCanDelete == value)
                    return;
                _isCanDelete = value;
                RaisePropertyChanged("IsCanDelete");
                // The flag setters also announce the matching "IsEnabled…Button" property, because
                // each button state combines the flag with a write-permission check.
                RaisePropertyChanged("IsEnabledDeleteButton");
            }
        }
        /// <summary>
        /// 通常コピー権限
        /// </summary>
        public bool IsCanNormalCopy
        {
            get
            {
                return _isCanNormalCopy;
            }
            set
            {
                if (_isCanNormalCopy == value)
                    return;
                _isCanNormalCopy = value;
                RaisePropertyChanged("IsCanNormalCopy");
                RaisePropertyChanged("IsEnabledNormalCopyButton");
            }
        }
        /// <summary>
        /// 案件コピー権限
        /// </summary>
        public bool IsCanProjectCopy
        {
            get
            {
                return _isCanProjectCopy;
            }
            set
            {
                if (_isCanProjectCopy == value)
                    return;
                _isCanProjectCopy = value;
                RaisePropertyChanged("IsCanProjectCopy");
                RaisePropertyChanged("IsEnabledProjectCopyButton");
            }
        }
        /// <summary>
        /// 新規発注権限
        /// </summary>
        public bool IsCanNewPurchase
        {
            get
            {
                return _isCanNewPurchase;
            }
            set
            {
                if (_isCanNewPurchase == value)
                    return;
                _isCanNewPurchase = value;
                RaisePropertyChanged("IsCanNewPurchase");
                RaisePropertyChanged("IsEnabledNewPurchaseButton");
            }
        }
        /// <summary>
        /// イベント終了ボタンの表示名
        /// </summary>
        public string CompletedButtonContent
        {
            get
            {
                if (TEvent == null)
                { return _progressContent; }
                // A status of exactly 1 shows the finish caption; any other status shows the
                // cancel caption. Completed and CompleteCancel raise this property after changing
                // the status.
                if (TEvent.status != 1)
                { return _completedContent; }
                return _progressContent;
            }
        }
        /// <summary>
        /// イベント終了ボタンの押下時の処理制御用区分（状態）
        /// </summary>
        public string CompletedButtonParam
        {
            get
            {
                // With no event loaded, the parameter is "1", which selects Completed in Setting.
                // Otherwise it is the numeric text of EventStatus.expired or EventStatus.ordinary,
                // depending on whether status differs from 1.
                if (TEvent == null)
                { return "1"; }
                if (TEvent.status != 1)
                { return ((byte)EventStatus.expired).ToString(); }
                return ((byte)EventStatus.ordinary).ToString();
            }
        }

        /// <summary>
        /// ファイル添付可否
        /// </summary>
        public bool IsEnableFileAttachment
        {
            get
            {
                return _isEnableFileAttachment;
            }
            set
            {
                if (_isEnableFileAttachment == value)
                    return;
                // The attachment flag also drives both file buttons, so their notifications are
                // raised with it.
                _isEnableFileAttachment = value;
                RaisePropertyChanged("IsEnableFileAttachment");
                RaisePropertyChanged("IsEnableFileAttachmentButton");
                RaisePropertyChanged("IsEnableAddFileAttachmentButton");
            }
        }
        /// <summary>
        /// ファイル添付不可の警告メッセージ
        /// </summary>
        public string FileAttachmentAttention
        {
            get
            {
                return _FileAttachmentAttention;
            }
            set
            {
                if (_FileAttachmentAttention == value)
                    return;
                _FileAttachmentAttention = value;
                RaisePropertyChanged("FileAttachmentAttention");
            }
        }

        /// <summary>
        /// 登録ボタン使用可否
        /// </summary>
        public bool IsEnabledSaveButton
        {
            get
            {
                // HasWritePermission returns false when TEvent is null. The || therefore stops
                // before TEvent.IsRegistValid can be called on a null event.
                if (!HasWritePermission || !TEvent.IsRegistValid())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 削除ボタン使用可否
        /// </summary>
        public bool IsEnabledDeleteButton
        {
            get
            {
                // Delete needs both write permission for the current event type and the
                // IsCanDelete flag.
                if (HasWritePermission == false)
                {
                    return false;
                }
                else
                {
                    //削除フラグが表示のときだけ使用可能
                    return IsCanDelete;
                }
            }
        }

        /// <summary>
        /// 通常コピーボタン使用可否
        /// </summary>
        public bool IsEnabledNormalCopyButton
        {
            get
            {
                if (HasWritePermission == false)
                {
                    return false;
                }
                else
                {
                    //表示のときだけ使用可能
                    return IsCanNormalCopy;
                }
            }
        }
        /// <summary>
        /// 案件コピーボタン使用可否
        /// </summary>
        public bool IsEnabledProjectCopyButton
        {
            get
            {
                // Project copy checks the user's project-management write permission directly
                // instead of HasWritePermission, so the result does not depend on the current
                // event type.
                if (LoginUser.HasWriteProjectManagementPermission == false)
                {
                    return false;
                }
                else
                {
                    //表示のときだけ使用可能
                    return IsCanProjectCopy;
                }
            }
        }
        /// <summary>
        /// 新規発注ボタン使用可否
        /// </summary>
        public bool IsEnabledNewPurchaseButton
        {
            get
            {
                // New purchase checks order-management write permission. That is a different
                // permission from the project one that HasWritePermission uses for project and
                // process events.
                if (LoginUser.HasWriteOrderManagementPermission == false)
                {
                    return false;
                }
                else
                {
                    //表示のときだけ使用可能
                    return IsCanNewPurchase;
                }
            }
        }
        /// <summary>
        /// 発注伝票が契約に含まれているか
        /// </summary>
        public bool IsPurchaseValidityControl
        {
            get
            {
                // プロフェッショナルプランが含まれていれば利用可能
                return ControlAuthority.IsProfessionalPlan();
            }
        }
        /// <summary>
        /// 工程イベント終了ボタン使用可否
        /// </summary>
        public bool IsEnabledCompleteButton
        {
            get
            {
                // The finish button follows exactly the same rule as the save button: write
                // permission plus the model's IsRegistValid.
                if (!HasWritePermission || !TEvent.IsRegistValid())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// ファイル添付ボタン使用可否
        /// </summary>
        public bool IsEnableFileAttachmentButton
        {
            get
            {
                // Both file buttons need write permission and IsEnableFileAttachment.
                // SetFileAttachSetting sets IsEnableFileAttachment from the event type, the
                // project and the stored Id.
                if (HasWritePermission == false)
                {
                    return false;
                }
                else
                {
                    return IsEnableFileAttachment;
                }
            }
        }
        /// <summary>
        /// ファイル追加ボタン使用可否
        /// </summary>
        public bool IsEnableAddFileAttachmentButton
        {
            get
            {
                if (HasWritePermission == false)
                {
                    return false;
                }
                else
                {
                    return IsEnableFileAttachment;
                }
            }
        }

        /// <summary>
        /// 書込権限の有無
        /// </summary>
        public bool HasWritePermission
        {
            get
            {
                //　イベント情報がセットされていない場合
                if (TEvent == null)
                {
                    // With no event loaded every permission-based flag reads false. IsLockFlg is
                    // handled separately and returns true in that case.
                    return false;
                }

                //イベント種別
                switch ((ScheduleEnum.EventType)TEvent.event_type)
                {
                    case ScheduleEnum.EventType.process_event: //工程イベント
                    case ScheduleEnum.EventType.project_event: //案件イベント
                        // Project and process events use the project-management write permission,
                        // normal events are always writable, and unknown types are not. The getter
                        // also stores its answer in TEvent.HasWritePermission, which IsLockFlg
                        // reads, so every read of this property refreshes that field.
                        TEvent.HasWritePermission = LoginUser.HasWriteProjectManagementPermission;
                        return LoginUser.HasWriteProjectManagementPermission;
                    case ScheduleEnum.EventType.normal_event:
                        TEvent.HasWritePermission = true;
                        //通常イベント：true固定
                        return true;
                    default:
                        TEvent.HasWritePermission = false;
                        return false;
                }
            }
        }
        /// <summary>
        /// 案件のロックフラグ　0：追加可　　1：追加不可
        /// </summary>
        public bool IsLockFlg
        {
            get
            {
                // IsLockFlg is true with no event loaded. When the flag stored by
                // HasWritePermission is true, the result is lock_flag != 1. Example: permission
                // with lock_flag 0 gives true, permission with lock_flag 1 gives false, and no
                // permission gives false whatever lock_flag is.
                if (TEvent == null)
                {
                    return true;
                }
                if (TEvent.HasWritePermission)
                {
                    return TEvent.lock_flag != 1;
                }

                return false;
            }
        }

        /// <summary>
        /// ファイル添付フリスト
        /// </summary>
        public List<AttachmentFiles> AttachmentFileList
        {
            get { return _attachmentFileList; }
            set
            {
                // The list is compared by reference and replaced as a whole on each reload.
                // Bindings are told about a new list but not about IsChecked changes inside the
                // existing one.
                if (value == _attachmentFileList)
                    return;
                _attachmentFileList = value;
                RaisePropertyChanged("AttachmentFileList");
                
            }
        }

        /// <summary>
        /// 時間選択コンボボックスの使用可否
        /// </summary>
        private bool _isEnabledTimeCombobox;
        /// <summary>
        /// 時間選択コンボボックスの使用可否
        /// </summary>
        public bool IsEnabledTimeCombobox
        {
            get
            {
                return _isEnabledTimeCombobox;
            }
            set
            {
                if (_isEnabledTimeCombobox == value)
                    return;
                _isEnabledTimeCombobox = value;
                RaisePropertyChanged("IsEnabledTimeCombobox");
            }
        }
        #endregion
        #region バインド用コマンド

        #region GetIsEnabledTimeComboboxCommand

        private ViewModelCommand _getIsEnabledTimeCombobox;

        /// <summary>
        /// 時間選択コンボボックスの使用可否取得
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand GetIsEnabledTimeCombobox
        {
            get
            {
                if (_getIsEnabledTimeCombobox == null)
                {
                    _getIsEnabledTimeCombobox = new ViewModelCommand(() =>
                    {
                        // The view can invoke this command to recompute the time-combo state from
                        // current permission and TEvent.IsEnableTime, for example after the
                        // all-day setting changes.
                        SetIsEnabledTimeCombobox();
                    });
                }
                return _getIsEnabledTimeCombobox;
            }
        }
        #endregion
        #endregion
        #region 公開メソッド
        /// <summary>
        /// バインド前の可変値の格納
        /// </summary>
        public X_2ViewModel()
        {
            // The dispatcher of the constructing thread is captured here. Pool-thread
            // continuations later use it with Invoke to show message boxes.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // This constructor sets neither Appointment nor _googleApiHelper. If LoadedCommand
            // runs with a null Appointment, reading app.Id throws inside GetEvent's try. The catch
            // then logs the error, shows E0070 and leaves an empty TEvent.
            ClosingCommand = new DelegateCommand<CancelEventArgs>(x => ExecuteClosing(x));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="app">イベント</param>
        public X_2ViewModel(Appointment app)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // _googleApiHelper is created only in this constructor, with the view model's Logger.
            _googleApiHelper = new GoogleApiHelper(Logger);
            Appointment = app;
            ClosingCommand = new DelegateCommand<CancelEventArgs>(x => ExecuteClosing(x));
        }

        #endregion
        #region 非公開メソッド
        /// <summary>
        /// イベント情報の取得を行う
        /// </summary>
        private void GetEvent(Appointment app)
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START イベント取得");
            try
            {
                //新規登録
                if (app.Id == null)
                {
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 新規");
                    // A null appointment Id takes the new-event path. A normal event is built for
                    // the appointment's start day, with both start and end dates on that day and
                    // fixed default background and font colours.
                    TEvent = new EventsSchedules()
                    {
                        //DBの値は int型だが、元となる element_schedule の Tagプロパティに文字列で書き込んでいる
                        // int型でキャストで書き込むと文字列のデータがなくなってしまうので注意
                        event_type = (byte)Convert.ToInt32((ScheduleEnum.EventType)Enum.Parse(typeof(ScheduleEnum.EventType), ScheduleEnum.EventType.normal_event.ToString()))
                    ,
                        event_date_start = new DateTime(app.Start.Year, app.Start.Month, app.Start.Day),
                        event_date_end = new DateTime(app.Start.Year, app.Start.Month, app.Start.Day),
                        event_bg_color = "#FF5B9BD5",
                        event_font_color = "#00FFFFFF"
                    };
                    // The event becomes all-day only when both start and end fall exactly on
                    // midnight, as when a whole day cell is selected from 00:00 to 00:00. Any
                    // other time of day takes the timed branch.
                    if (app.Start.Hour == 0 && app.Start.Minute == 0 && app.Start.Second == 0 &&
                        app.End.Hour == 0 && app.End.Minute == 0 && app.End.Second == 0)
                    {
                        Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 終日指定エリア ");
                        TEvent.event_is_daylong = 1;
                        // The raw event_is_daylong field and the EventIsDaylong binding property
                        // are both set, and the time-combo state is then recomputed from them.
                        TEvent.EventIsDaylong = 1;
                        SetIsEnabledTimeCombobox();
                    }
                    else
                    {
                        Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 時刻指定エリア Start[" + app.Start.ToString("yyyy-MM-dd HH:mm") + "] End[" + app.End.ToString("yyyy-MM-dd HH:mm") + "]");
                        // GetTimeIndex turns the start time's "HH:mm" text into a slot index of
                        // the same time dictionary GetComboBoxSource loads. The end is placed one
                        // slot later.
                        TEvent.event_time_start = new ScheduleDictionaly().GetTimeIndex(app.Start.ToString("HH:mm"));
                        TEvent.event_time_end = TEvent.event_time_start + 1;
                        // If the start is in the last slot, FortyEight, the end would be
                        // FortyEight + 1. The end date then moves to the next day and the end
                        // index becomes 1.
                        if (TEvent.event_time_end > (int)EditTime.FortyEight)
                        {
                            TEvent.event_date_end = TEvent.event_date_end.AddDays(1);
                            TEvent.event_time_end = 1;
                        }
                    }

                    // The nullable EventDateStart and EventDateEnd copies are filled from the raw
                    // dates. EventCopy later clears these nullable copies, not the raw fields.
                    TEvent.EventDateStart = new DateTime?(TEvent.event_date_start);
                    TEvent.EventDateEnd = new DateTime?(TEvent.event_date_end);
                    // After the log line, the combo lists, button flags and attachment state are
                    // built from the finished times, Id and type. IsChanged is then cleared, so
                    // this setup alone does not trigger the discard prompt, and IsBusy is
                    // released.
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 新規時の開始日時・終了日時 " +
                        $"event_date_start[{TEvent.event_date_start.ToString("yyyy-MM-dd")}] " +
                        $"event_time_start[{TEvent.event_time_start.ToString()}] " +
                        $"event_date_end[{TEvent.event_date_end.ToString("yyyy-MM-dd")}] " +
                        $"event_time_end[{TEvent.event_time_end.ToString()}]");
                    //時刻コンボボックスのデータ格納
                    GetComboBoxSource();
                    //画面情報の取得
                    //イベント種別による設定
                    SetSettingValue();
                    //ファイル添付の初期化
                    SetFileAttachSetting();

                    //棄却時のポップアップ制御用
                    TEvent.IsChanged = false;
                    //処理完了
                    IsBusy = false;
                }
                //更新
                else
                {
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 更新");

                    Task task;
                    
                    // Only the date parts of the appointment are sent. All events in that day
                    // range are fetched, and the one with the appointment's Id is picked
                    // afterwards.
                    DateRange SelectedTimeRange = new DateRange();
                    SelectedTimeRange.Start = new DateTime(app.Start.Year, app.Start.Month, app.Start.Day);
                    SelectedTimeRange.End = new DateTime(app.End.Year, app.End.Month, app.End.Day);

                    ApiResultModel result = new ApiResultModel();
                    task = Task.Run(async () =>
                    {
                        result = await EventServices.GetEvents(SelectedTimeRange);
                    });

                    // The outer try/catch covers only the synchronous part of GetEvent. An
                    // exception thrown in this continuation, for example by int.Parse, ends the
                    // continuation task and does not reach that catch.
                    Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
                    {
                        ///■エラーの場合
                        if (taskResult.IsCompleted)
                        {
                            //エラーの場合
                            if (taskResult.IsFaulted)
                            {
                                CurrentDispatcher.Invoke(() => {
                                    ///Ｅ０７０：エラーが発生しました。
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                            else if (result.StatusCode >= 500)
                            {
                                // For 500 and above, the E0033 "イベント取得" text is shown together
                                // with the server's ErrorMessage, and the method stops without
                                // building the screen.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "イベント取得" }));
                                errMsgList.Add(result.ErrorMessage);
                                //エラーメッセージを作成
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            else if (result.StatusCode >= 400)
                            {
                                // For other 4xx codes, the server's ErrorMessage is added when
                                // present. Otherwise the generic E0070 text is added, so the box
                                // always has two lines.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "イベント取得" }));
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
                                    //エラーメッセージを作成
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                                return;
                            }
                            else
                            {
                                
                                // The response is converted to schedule models, and their
                                // background colours are converted to the screen format before the
                                // event is selected.
                                List<EventsSchedules> tEvents = EventServices.EventsToSchedules(JsonConvert.DeserializeObject<List<t_events>>(result.ResponseBody)).ToList();
                                ScheduleHelper.ConvertEventBgColorForScreen(tEvents);
                                // An event is kept only when its Id matches and delete_flg is not
                                // 1. A missing event and a deleted event both end in the E0118
                                // branch below.
                                TEvent = tEvents.Where(w => w.Id == int.Parse(app.Id)).Where(w => w.delete_flg != 1).FirstOrDefault();

                                // When no event is found, E0118 is shown on the UI thread and the
                                // window is asked to close.
                                if (TEvent == null)
                                {
                                    //メッセージ
                                    CurrentDispatcher.Invoke(() => {
                                        ///Ｅ０１１８：該当するイベント情報が見つかりませんでした。
                                        ShowMessage.ShowErrorMessages(MessageError.E0118, null, MessageBoxDefaultButton.Button1);
                                    });
                                    ////画面を閉じる
                                    Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                                    return;
                                }



                                TEvent.EventDateStart = new DateTime?(TEvent.event_date_start);
                                TEvent.EventDateEnd = new DateTime?(TEvent.event_date_end);
                                // The time-combo state is recomputed before the combo lists and
                                // flags are built, because HasWritePermission and IsEnableTime now
                                // read the fetched event.
                                SetIsEnabledTimeCombobox();

                                Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} イベント取得 修正時の開始日時・終了日時 " +
                            $"event_date_start[{TEvent.event_date_start.ToString("yyyy-MM-dd")}] " +
                            $"event_time_start[{TEvent.event_time_start.ToString()}] " +
                            $"event_date_end[{TEvent.event_date_end.ToString("yyyy-MM-dd")}] " +
                            $"event_time_end[{TEvent.event_time_end.ToString()}]");


                                //時刻コンボボックスのデータ格納
                                GetComboBoxSource();
                                //画面情報の取得
                                //イベント種別による設定
                                SetSettingValue();
                                //ファイル添付の初期化
                                //案件情報の取得
                                if (TEvent.t_project_base_id != null && TEvent.t_project_base_id != 0)
                                {
                                    // Events linked to a project go through GetProjectBase, which
                                    // sets the attachment state and loads files only after the
                                    // project arrives. A 404 for the project skips both steps.
                                    // Events without a project do both steps directly.
                                    GetProjectBase(TEvent.t_project_base_id != null ? (int)TEvent.t_project_base_id : 0);
                                }
                                else
                                {
                                    SetFileAttachSetting();
                                    GetAttachmentFiles(TEvent.id);
                                }

                                // 削除時のデータ保持用
                                _TEventForDelete = new EventsSchedules();
                                // A deep copy of the event as loaded is kept. Delete posts this
                                // copy with delete_flg set, so unsaved edits on TEvent are not
                                // sent with a delete.
                                DeepCopyHelper.DeepCopy(TEvent, _TEventForDelete);

                                //棄却時のポップアップ制御用
                                TEvent.IsChanged = false;
                            }
                        }
                    });//WhenAll
                }
            }

            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                TEvent = new EventsSchedules();
            }
            finally
            {
                Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END イベント取得");
            }
        }
        /// <summary>
        /// 案件情報の取得
        /// </summary>
        private void GetProjectBase(int id)
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 案件情報取得");
            ProjectBaseServices service = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();
            // ProjectBase is reset to an empty object before the request. Code that reads it while
            // the fetch is running sees empty fields, never null.
            ProjectBase = new t_project_bases();

            try
            {
                // An id of 0 sends no request. ProjectBase then stays the empty object and IsBusy
                // is not touched here.
                if (id != 0)
                {
                    Task task = Task.Run(async () =>
                    {
                        result = await service.GetProjectBaseOfDetailByIdAsync(id);
                    });
                    ///■エラーの場合
                    Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
                    {
                        ///■エラーの場合
                        if (taskResult.IsCompleted)
                        {
                            //エラーの場合
                            if (result.StatusCode >= 500)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "案件情報取得" }));
                                errMsgList.Add(result.ErrorMessage);

                                CurrentDispatcher.Invoke(() =>
                                {
                                    //エラーメッセージを作成
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                            }
                            else if (result.StatusCode >= 400)
                            {
                                // A 404 means there is no project detail to show, so the method
                                // returns quietly. Returning here also skips the IsBusy reset at
                                // the end of the continuation.
                                if(result.StatusCode == 404)
                                {
                                    //該当データがない場合は、通常の案件イベントの場合なので表示処理を行わない
                                    return;
                                }

                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "案件情報取得" }));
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
                                    //エラーメッセージを作成
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                            }
                            else
                            {
                                if (result != null && result.ResponseBody != null)
                                {
                                    // The attachment state is set only after ProjectBase is
                                    // filled, because project events with folder_code_flag other
                                    // than 1 check ProjectBase.project_manage_code.
                                    ProjectBase = JsonConvert.DeserializeObject<t_project_bases>(result.ResponseBody);
                                    //ファイル添付の初期化
                                    SetFileAttachSetting();
                                    GetAttachmentFiles(TEvent.id);
                                    GetAttachmentFiles(TEvent.id);
                                }
                            }
                            //処理完了
                            IsBusy = false;
                        }
                    });//WhenAll
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                ProjectBase = new t_project_bases();
            }
            finally
            {
                Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 案件情報取得");
            }
        }

        /// <summary>
        /// 添付ファイル情報の再取得
        /// </summary>
        /// <param name="event_id"></param>
        private void GetAttachmentFiles(int event_id)
        {
            // IsBusy is set before the request and cleared in the continuation, except on the 404
            // branch, which returns first.
            IsBusy = true;
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 添付ファイル情報取得");

            AttachmentFilesServices service = new AttachmentFilesServices();
            ApiResultModel result = new ApiResultModel();

            try
            {
                Task task = Task.Run(async () =>
                {
                    // Attachments are queried with an AttachmentFiles filter whose only set value
                    // is the event id.
                    result = await service.GetAttachmentFilesAllAsync(new AttachmentFiles() { t_event_id = event_id });
                });

                ///■エラーの場合
                Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
                {
                    ///■エラーの場合
                    if (taskResult.IsCompleted)
                    {
                        //エラーの場合
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "添付ファイル情報取得" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                //エラーメッセージを作成
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            // A 404 means the event has no files. The current list is left as it
                            // is.
                            if (result.StatusCode == 404)
                            {
                                //該当データがない場合は、表示処理を行わない
                                return;
                            }

                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "添付ファイル情報取得" }));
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
                                //エラーメッセージを作成
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            if (result != null && result.ResponseBody != null)
                            {
                                AttachmentFileList = JsonConvert.DeserializeObject<List<AttachmentFiles>>(result.ResponseBody);
                            }
                            // A null body leaves the list null, so it is replaced with an empty
                            // list. The bindings and the delete checks always get a list after a
                            // successful fetch.
                            if (AttachmentFileList == null)
                            {
                                AttachmentFileList = new List<AttachmentFiles>();
                            }
                        }
                        //処理完了
                        IsBusy = false;
                    }
                });//WhenAll
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                ProjectBase = new t_project_bases();
            }
            finally
            {
                Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 添付ファイル情報取得");
            }
        }

        /// <summary>
        /// コンボボックスにセットするデータを取得する
        /// </summary>
        private void GetComboBoxSource()
        {
            //0分から24時間を30分間隔でリストに格納
            object source = new ScheduleDictionaly().GetTimeSchedule();
            // The start and end combos share the same dictionary object, which the existing
            // comment describes as the day in 30-minute slots.
            TEvent.TimeStart = source;

            //画面情報のセット
            KeyValuePair<int, string> selectItem = ((IDictionary<int, string>)source).Where(x => x.Key == TEvent.event_time_start).FirstOrDefault();
            // When event_time_start is null (all-day) or has no matching key, FirstOrDefault
            // returns the default pair, so nothing is selected.
            TEvent.SelectedTimeStart = selectItem; //選択項目
            RaisePropertyChanged("TimeStart");

            //0分から24時間を30分間隔でリストに格納
            object sourceEnd = source;
            TEvent.TimeEnd = sourceEnd;
            //画面情報のセット
            KeyValuePair<int, string> selectItemEnd = ((IDictionary<int, string>)sourceEnd).Where(x => x.Key == TEvent.event_time_end).FirstOrDefault();
            // The end item is copied into a new pair with the same key and value. The same
            // no-match rule applies, for example when event_time_end is null.
            TEvent.SelectedTimeEnd = new KeyValuePair<int, string>(selectItemEnd.Key, selectItemEnd.Value); //選択項目
            RaisePropertyChanged("TimeEnd");
        }

        /// <summary>
        /// イベント種別による制御
        /// </summary>
        private void SetSettingValue()
        {
            //イベント種別
            SetEventType();
            // A stored event (non-zero Id) first gets the delete button. Nothing in this method
            // sets IsCanDelete back to false except the project-event branch.
            if (TEvent.Id != 0)
            {
                //削除ボタン表示制御
                IsCanDelete = true;
            }

            // Each handled type sets the copy and purchase flags. Other types keep whatever values
            // the flags already had.
            switch ((ScheduleEnum.EventType)TEvent.event_type)
            {
                case ScheduleEnum.EventType.project_event: //案件イベント
                    IsCanNormalCopy = false;    //通常コピーボタン表示なし
                    IsCanProjectCopy = true;    //案件コピーボタン表示あり
                    IsCanNewPurchase = false;   //新規発注ボタン表示なし
                    IsCanDelete = false;        //削除ボタン表示なし
                    break;
                case ScheduleEnum.EventType.process_event: //工程イベント
                    IsCanNormalCopy = false;    //通常コピーボタン表示なし
                    IsCanProjectCopy = false;   //案件コピーボタン表示なし
                    IsCanNewPurchase = true;    //新規発注ボタン表示あり
                    break;
                case ScheduleEnum.EventType.normal_event: //通常イベント
                    IsCanNormalCopy = true;     //通常コピーボタン表示あり
                    IsCanProjectCopy = false;   //案件コピーボタン表示なし
                    IsCanNewPurchase = false;   //新規発注ボタン表示なし
                    // A normal event that has not been saved yet (Id 0) cannot be copied.
                    if(TEvent.Id == 0)
                    {
                        IsCanNormalCopy = false;    //通常コピーボタン表示なし
                    }
                    break;
            }
        }

        /// <summary>
        /// ファイル添付ボタンのEnable制御
        /// </summary>
        private void SetFileAttachSetting()
        {
            // Project events need a linked project id above zero. With folder_code_flag 1 that is
            // enough; otherwise the project must also have a project_manage_code. Process and
            // normal events need a stored Id. Every blocked case shows an attention text.
            switch ((ScheduleEnum.EventType)TEvent.event_type)
            {
                case ScheduleEnum.EventType.project_event: //案件イベント
                    //案件IDがセットされている場合
                    if (TEvent.t_project_base_id != null && TEvent.t_project_base_id > 0)
                    {
                        //案件コード指定 m_system_settings.folder_code_flag 0案件管理番号　1案件CD
                        if (SystemSetting.folder_code_flag == 1)
                        {
                            IsEnableFileAttachment = true;
                            FileAttachmentAttention = "";
                        }
                        else
                        {
                            //案件に「案件管理番号」がセットされている場合
                            if (!string.IsNullOrEmpty(ProjectBase.project_manage_code))
                            {
                                IsEnableFileAttachment = true;
                                FileAttachmentAttention = "";
                            }
                            else
                            {
                                IsEnableFileAttachment = false;
                                FileAttachmentAttention = FileAttachmentAttentionForProject;
                            }
                        }
                    }
                    else
                    {
                        IsEnableFileAttachment = false;
                        FileAttachmentAttention = FileAttachmentAttentionForProject;
                    }
                    break;
                case ScheduleEnum.EventType.process_event: //工程イベント
                case ScheduleEnum.EventType.normal_event: //通常イベント
                    if (TEvent.Id == 0)
                    {
                        IsEnableFileAttachment = false;
                        FileAttachmentAttention = FileAttachmentAttentionForNew;
                    }
                    else
                    {
                        IsEnableFileAttachment = true;
                        FileAttachmentAttention = "";
                    }

                    break;
                default:
                    // For unknown event types, attachment is turned off and the previous attention
                    // text is kept.
                    IsEnableFileAttachment = false;
                    break;
            }
        }

        /// <summary>
        /// 設定されている背景色によってFontの色を変更する
        /// "#FF5B9BD5" 入力の場合
        /// FF:透過
        /// 5B:R
        /// 9B:G
        /// D5:B
        /// </summary>
        private void SetFontColor()
        {
            // The colour must have at least eight hex digits once the '#' is removed. The first
            // two are skipped as alpha, and a shorter string makes Substring throw.
            string strColor = _tEvent.event_bg_color;
            if(strColor.IndexOf('#') != -1)
            {
                strColor = strColor.Replace("#", "");
            }
            // The digit pairs at offsets 2, 4 and 6 become R, G and B. For "#FF5B9BD5" that gives
            // R=91, G=155, B=213.
            byte R = Byte.Parse(strColor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            byte G = Byte.Parse(strColor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            byte B = Byte.Parse(strColor.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

            // A weighted brightness below 128 picks white text, otherwise black. For R=91, G=155,
            // B=213: (27209 + 90985 + 24282) / 1000 = 142, so the text is black. For "#FF039BE5":
            // (897 + 90985 + 26106) / 1000 = 117, so the text is white.
            if (( 
                  (R * 299) +
                  (G * 587) +
                  (B * 114) 
                ) / 1000 < 128)
            {
                _tEvent.event_font_color = "#FFFFFFFF";
            }
            else
            {
                _tEvent.event_font_color = "#00000000";
            }
        }

        /// <summary>
        /// イベント種別を見て制御
        /// </summary>
        private void SetEventType()
        {
            //イベント種別
            EventType = ((IDictionary<string, string>)EnumHelper.ToCollection<ScheduleEnum.EventType>(true)).Where(x => x.Key == TEvent.event_type.ToString()).FirstOrDefault().Value;
        }

        /// <summary>
        /// コンボボックスコントロールのEnabled制御
        /// </summary>
        private void SetIsEnabledTimeCombobox()
        {
            // Reading HasWritePermission here also refreshes TEvent.HasWritePermission. The combo
            // is enabled only when the user can write this event type and the model allows time
            // entry.
            IsEnabledTimeCombobox = HasWritePermission && TEvent.IsEnableTime;
        }

        /// <summary>
        /// 登録処理
        /// </summary>
        private void Save()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 登録処理");

            // Validation messages from the model are shown together and stop the save before any
            // request is sent.
            List<string> errMsgList = _tEvent.RegistValid();
            if (0 < errMsgList.Count)
            {
                //エラーメッセージを作成
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            //終日が入っている場合
            Task task;
            // All-day events are sent without start or end time slots.
            if (_tEvent.event_is_daylong == 1)
            {
                _tEvent.event_time_start = null;
                _tEvent.event_time_end = null;
            }
            // A timed event whose start and end slots are both 1 raises Q0032. A Yes turns it into
            // an all-day event ending one day earlier; any other answer stops the save with the
            // event unchanged.
            if (_tEvent.event_is_daylong == 0 && _tEvent.event_time_start == 1 && _tEvent.event_time_end == 1)
            {
                int dialogResult = 0;
                // Save runs on a pool thread when it comes from CloseCommand, so the question is
                // shown through the captured dispatcher, and the answer is read after Invoke
                // returns.
                CurrentDispatcher.Invoke(() => {
                //終日設定の確認
                dialogResult = (int)ShowMessage.ShowQuestionMessages(MessageQuestion.Q0032, new string[0], MessageBoxDefaultButton.Button1);
                
                });

                if (dialogResult == (int)DialogResult.Yes)
                {
                    //終日を設定する
                    _tEvent.event_is_daylong = 1;
                    _tEvent.event_date_end = _tEvent.event_date_end.AddDays(-1d);
                    _tEvent.event_time_start = null;
                    _tEvent.event_time_end = null;
                }
                else
                {
                    //処理中断
                    return;
                }
            }

            // IsBusy is set only after validation and the all-day question. Those early returns
            // leave it as it was.
            IsBusy = true;

            ApiResultModel result = new ApiResultModel();
            // The font colour is recomputed from the background colour just before posting, so the
            // stored font colour always follows the stored background.
            SetFontColor();
            task = Task.Run(async () =>
            {
                result = await EventServices.PostEvents(_tEvent);
            });

            Task.WhenAll(new Task[] { task }).ContinueWith((resultTask) =>
            {
                ///■エラーの場合
                if (resultTask.IsCompleted)
                {
                    //エラーの場合
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => {
                        ///Ｅ０７０：エラーが発生しました。
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }

                    else if (result.StatusCode >= 500)
                    {
                        // For 500 and above, the message shows the status code followed by " 検索",
                        // together with the server's ErrorMessage.
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + " 検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode == 404)
                    {
                        // 404 is tested before the general 4xx branch, so a missing event shows
                        // E0118 instead of the generic failure text.
                        CurrentDispatcher.Invoke(() => {
                            ///Ｅ０１１８：該当するイベント情報が見つかりませんでした。
                            ShowMessage.ShowErrorMessages(MessageError.E0118, null, MessageBoxDefaultButton.Button1);
                        });
                        
                    }
                    else if (result.StatusCode >= 400)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + " " }));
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
                            //エラーメッセージを作成
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        // On success the window closes without the discard prompt. IsBusy is still
                        // cleared after every outcome.
                        _isCheckClosing = true;
                        //画面を閉じる
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    }
                    IsBusy = false;
                    Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 登録処理");
                }
            });//WhenAll
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        private void Delete()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 削除");
            List<string> errMsgList = new List<string>();

            // 削除してもよろしいですか？
            if (ShowMessage.OpenDeleteConfirmDialg("イベント", false) == DialogResult.Yes)
            {
                IsBusy = true;

                // Deleting is a post of the loaded copy with delete_flg set to 1, sent through the
                // same PostEvents call that saving uses.
                _TEventForDelete.delete_flg = 1;
                //パフォーマンス改善対応のためnullは登録時と同じように空欄で登録する
                if (_TEventForDelete.event_is_daylong == 1)
                {
                    // All-day copies are sent without time slots, the same way Save sends them.
                    _TEventForDelete.event_time_start = null;
                    _TEventForDelete.event_time_end = null;
                }

                ApiResultModel result = new ApiResultModel();
                Task task = Task.Run(async () =>
                {
                    result = await EventServices.PostEvents(_TEventForDelete);
                });

                Task.WhenAll(new Task[] { task }).ContinueWith((resultTask) =>
                {
                    ///■エラーの場合
                    if (resultTask.IsCompleted)
                    {
                        //エラーの場合
                        if (resultTask.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() => {
                            ///Ｅ０７０：エラーが発生しました。
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 500)
                        {
                            errMsgList = new List<string>();
                            // Error texts here show the status code next to "削除". 404 again gets
                            // E0118 before the general 4xx branch.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + "削除" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                //エラーメッセージを作成
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode == 404)
                        {
                            CurrentDispatcher.Invoke(() => {
                                ///Ｅ０１１８：該当するイベント情報が見つかりませんでした。
                                ShowMessage.ShowErrorMessages(MessageError.E0118, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + "削除" }));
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
                                //エラーメッセージを作成
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            // After a successful delete the info message is shown first. The
                            // window is then closed without the discard prompt.
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                            });
                            //閉じるボタンを押した時の確認メッセージを出ないように制御
                            _isCheckClosing = true;
                            //画面を閉じる
                            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        }
                        IsBusy = false;
                        Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 削除");
                    }
                });//WhenAll
            }

        }

        /// <summary>
        /// 終了するボタン押下時の処理
        /// </summary>
        private void Completed()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START イベント終了");
            // Only the in-memory status and the button caption and parameter change. Nothing is
            // sent to the server until Save posts the event.
            TEvent.status = (byte)EventStatus.expired;
            RaisePropertyChanged("CompletedButtonContent");
            RaisePropertyChanged("CompletedButtonParam");
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END イベント終了");
        }
        /// <summary>
        /// 終了を取り消すボタン押下時の処理
        /// </summary>
        private void CompleteCancel()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 終了を取消");
            // Cancelling sets the status to ordinary, so the button returns to the finish caption
            // as long as that value is 1.
            TEvent.status = (byte)EventStatus.ordinary;
            RaisePropertyChanged("CompletedButtonContent");
            RaisePropertyChanged("CompletedButtonParam");
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 終了を取消");
        }

        /// <summary>
        /// 「コピーを行う（イベント／工程イベント）」処理
        /// コピーしたとき行ったときの挙動を統一する
        /// </summary>
        private void EventCopy()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START イベントをコピー/工程イベントを作成");
            // The type is compared with values built by parsing the enum member's own name, as the
            // existing comment describes. A process event matches neither branch, so it keeps its
            // Id and only google_id is cleared.
            IsBusy = true;
            //DBの値は int型だが、元となる element_schedule の Tagプロパティに文字列で書き込んでいる
            // int型でキャストで書き込むと文字列のデータがなくなってしまうので注意
            //通常イベント
            if (_tEvent.event_type == (int)(ScheduleEnum.EventType)Enum.Parse(typeof(ScheduleEnum.EventType), ScheduleEnum.EventType.normal_event.ToString())
                )
            {
                //ボタンはイベントをコピーだがイベントの新規登録とかわりない
                //主キー初期化
                TEvent.Id = 0;
            }
            //案件イベント
            else if (_tEvent.event_type == (int)(ScheduleEnum.EventType)Enum.Parse(typeof(ScheduleEnum.EventType), ScheduleEnum.EventType.project_event.ToString())                )
            {
                //案件イベントの場合
                //　＞ボタンは「工程イベントを作成」、DBは工程イベント(2) としてEventIdを指し示して登録
                //　＞他はリセット

                //主キー初期化
                TEvent.Id = 0;

                // Copying a project event creates a process event. Title, place and memo are
                // cleared, the colours are fixed, and it becomes all-day with its nullable dates
                // and time slots emptied.
                TEvent.event_type = (byte)(ScheduleEnum.EventType)Enum.Parse(typeof(ScheduleEnum.EventType), ScheduleEnum.EventType.process_event.ToString());
                TEvent.event_title = null;
                TEvent.event_place = null;
                TEvent.memo = null;
                TEvent.event_bg_color = "#FF039BE5";
                TEvent.event_font_color = "#00FFFFFF";
                TEvent.event_is_daylong = 1;
                TEvent.EventDateStart = null;
                TEvent.event_time_start = null;
                TEvent.EventDateEnd = null;
                TEvent.event_time_end = null;
                //案件種別設定
                SetEventType();

            }
            // google_id is cleared for every type. SetSettingValue then rebuilds the flags for the
            // possibly changed type, and IsCanDelete is cleared because the loaded value would
            // otherwise remain. Setting IsChanged to true makes closing ask before the copy is
            // lost.
            TEvent.google_id = null;
            //イベント種別による設定
            SetSettingValue();
            //削除ボタンは使用不可
            IsCanDelete = false;
            //添付ファイルセット
            SetFileAttachSetting();
            //棄却時のポップアップ制御用
            TEvent.IsChanged = true;
            //処理完了
            IsBusy = false;
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END イベントをコピー/工程イベントを作成");
        }

        /// <summary>
        /// 新規発注伝票を新規タブで開く
        /// </summary>
        private void F_1OpenNewTab()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START 発注伝票画面オープン");

            // Return code 3 and the current ProjectBase are placed on ReturnModel for whoever
            // opened this dialog, in the same way FileSelectCommand reads its child's ReturnModel.
            ReturnModel.ReturnCode = 3;
            ReturnModel.DataClass = ProjectBase;

            // The dialog then closes without the discard prompt, even when the event has unsaved
            // changes.
            _isCheckClosing = true;
            //画面を閉じる
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END 発注伝票画面オープン");
        }

        #endregion

    }
}
