/*
 * Runs the login window. It restores saved credentials at startup, signs in on a background task,
 * checks the deployed version and then starts a browser process. Login puts the credentials on
 * WebApi and runs the remote login plus a maintenance check off the UI thread. Its continuation
 * then shows an error dialog, opens a temporary-password dialog that re-enters Login, or calls
 * CheckVersion. CheckVersion clears maintenance folders, refreshes two library files, runs the
 * version and download dialogs, logs in again, saves version data and remembered credentials,
 * shows the binary download dialog and launches the browser. Windows are driven only through
 * Messenger messages. Shared state lives in WebApi's static members, SettingManager.Config and the
 * "LoginInfo" entry of PeldeRelWindow.CurrentProperties; each login step removes that entry before
 * logging in and reads it back afterwards.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using FendaFen.Models;
using PeldeRel;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;

using System.Security.Cryptography;
using PeldeRel.Service;
using static FendaFen.ViewModels.ProgressBarDialogViewModel;
using Newtonsoft.Json;
using System.IO.Compression;

namespace FendaFen.ViewModels
{
    /// <summary>
    /// View model for the login window. Every dialog and window change is requested through
    /// Messenger with the "WindowAction", "ProgressBarDialog" and other transition keys, so the
    /// view must bind those keys for the flow to advance.
    /// </summary>
    public class A_1ViewModel : ViewModelBase
    {
        #region ユーザーID
        /// <summary>
        /// login_id変更通知プロパティ
        /// </summary>
        private string _login_id;

        /// <summary>
        /// Raises PropertyChanged only when the value differs. Initialize writes the backing field
        /// directly, so restored values raise no notification.
        /// </summary>
        public string login_id
        {
            get { return _login_id; }
            set
            {
                if (_login_id != value)
                {
                    _login_id = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region パスワード
        /// <summary>
        /// パスワード変更通知プロパティ
        /// </summary>
        private string _password;

        /// <summary>
        /// Same change-only notification as login_id. Login clears this after a failed sign-in, and
        /// the temporary-password path replaces it with the new password before logging in again.
        /// </summary>
        public string password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region ログイン前回値使用フラグ
        /// <summary>
        /// 起動時の自動ログインフラグ
        /// </summary>
        private bool _loginSkip;
        #endregion

        #region LoadedCommand
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// Bound to the window's Loaded event. It performs the automatic login at most once,
        /// because _loginSkip is cleared before Login runs, so a second Loaded event does nothing.
        /// Unlike LoginCommand it does not consult IsBusy.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        if ( _loginSkip )
                        {
                            _loginSkip = false;
                            Login();
                        }
                    });
                }
                return _loadedCommand;
            }
        }
        #endregion

        #region LoginCommand
        private ViewModelCommand _loginCommand;

        public ViewModelCommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    // Ignores presses while IsBusy is set, then starts the same Login flow used by
                    // the automatic path.
                    _loginCommand = new ViewModelCommand(() =>
                    {
                        if (this.IsBusy) { return; }
                        Login();
                    });
                }
                return _loginCommand;
            }
        }
        #endregion

        #region PassWordReminderCommand
        private ViewModelCommand _passWordReminderCommand;

        public ViewModelCommand PassWordReminderCommand
        {
            get
            {
                if (_passWordReminderCommand == null)
                {
                    _passWordReminderCommand = new ViewModelCommand(() =>
                    {
                        if (this.IsBusy) { return; }
                        // Opens the password reminder window and then asks the view to restore
                        // this window to normal size. The reminder view model is disposed when the
                        // using block ends, after both messages have been raised.
                        using (var viewModel = new A_2ViewModel())
                        {
                            this.Messenger.Raise(new TransitionMessage(viewModel, "PassWordReminder"));
                            this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        }
                    });
                }
                return _passWordReminderCommand;
            }
        }
        #endregion

        #region CloseCommand
        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // Asks the view to close the window. CheckVersion raises the same message
                        // once the browser has started.
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
                    });
                }
                return _closeCommand;
            }
        }
        #endregion

        #region コールバック
        /// <summary>
        /// ログイン前回値使用フラグ
        /// </summary>
        private bool _ChkLoginSkip;

        /// <summary>
        /// Bound to the remember-login checkbox. It is set to true by Initialize when saved
        /// credentials exist. After a successful login it decides whether CheckVersion writes the
        /// credentials and login_flag back to the settings.
        /// </summary>
        public bool ChkLoginSkip
        {
            get { return _ChkLoginSkip; }
            set
            {
                if (_ChkLoginSkip == value) { return; }
                _ChkLoginSkip = value;

                RaisePropertyChanged();
            }
        }
        #endregion

        #region コンストラクター

        /// <summary>
        /// コンストラクター
        /// </summary>
        public A_1ViewModel()
        {
            // Captures the dispatcher of the thread that creates the view model.
            // CheckServiceSettings later uses it to show message boxes from pool threads.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // Loads the settings file first so that Config is populated. When login_flag was
            // saved, the stored id and password fill the fields, the checkbox is ticked and
            // _loginSkip arms the one-time automatic login in LoadedCommand.
            SettingManager.Load();
            if (SettingManager.Config.UserInfo.login_flag)
            {
                _login_id = SettingManager.Config.UserInfo.login_id;
                _password = SettingManager.Config.UserInfo.password;
                ChkLoginSkip = true;
                _loginSkip = true;
            }
        }
        #endregion

        #region 共通メソッド
        /// <summary>
        /// Starts one login attempt. WebApi.Token is set to null first, so a null token after the
        /// login call reliably means failure. The "LoginInfo" entry is removed so that a stale user
        /// record cannot be read later.
        /// </summary>
        private void Login()
        {
            /// ログイン情報
            WebApi.UserId = _login_id;
            WebApi.PassWord = _password;
            /// アップロード情報
            WebApi.Token = null;
            /// 共通情報
            PeldeRel.PeldeRelWindow.CurrentProperties.Remove("LoginInfo");

            // Captured here on the calling UI thread, because the continuation below runs on a
            // pool thread and needs this dispatcher to get back to the UI.
            Dispatcher CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // The window stays minimized while the request runs, and every exit path below
            // restores it or closes it.
            this.Messenger.Raise(new WindowActionMessage(WindowAction.Minimize, "WindowAction"));

            CommonUtility util = new CommonUtility();
            bool retLogin = false;
            // Runs the login call and then the maintenance check on the thread pool. The outcome
            // is judged afterwards from WebApi.Token and the WebApi flags, not from retLogin.
            Task func = Task.Run(async () =>
            {
                retLogin = await util.GetLonginInfo(true, true, true, false);
                // CheckServiceSettings returns true without a request when no token was obtained,
                // so maintenance can only stop a successful login. In that case a warning is
                // shown, the window is restored and the process ends with exit code 0.
                if (await CheckServiceSettings() == false)
                {
                    ShowMessage.ShowWarnMessages(MessageError.WARN9999, new[] { "システムメンテナンス中です。システムを終了します。" }, MessageBoxDefaultButton.Button1);
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                    Environment.Exit(0);
                }
            });
            // ContinueWith without a scheduler runs this continuation on a pool thread.
            // IsCompleted is true for faulted tasks as well, so a fault reaches the inner check,
            // which restores the window without any message.
            Task.WhenAll(new Task[] { func }).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    // 失敗したとき
                    if (result.IsFaulted)
                    {
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                    // With no token, exactly one message is chosen in this priority order:
                    // contract expired, license expired, network error, password-attempt limit,
                    // and finally the generic E009. The network and attempt-limit flags are reset
                    // after being reported so they do not affect the next attempt.
                    if (WebApi.Token == null)
                    {
                        List<string> messageList = new List<string>();
                        if (WebApi.IsContractExpired)
                        {
                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E137));
                        }
                        else if (WebApi.IsLicenseExpired)
                        {
                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E011));
                        }
                        else if (WebApi.IsNetworkError)
                        {
                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E055, "サーバーに接続", "インターネット接続を確認してください。"));
                            WebApi.IsNetworkError = false;
                        }
                        else if (WebApi.IsWrkPasswordLimit)
                        {
                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E021));
                            WebApi.IsWrkPasswordLimit = false;
                        }
                        else
                        {
                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E009));
                        }
                        // Shows the chosen message in the progress dialog's message mode with a
                        // single close button. Afterwards the password is cleared so the user must
                        // type it again.
                        ProgressBarDialogViewModel vm = new ProgressBarDialogViewModel(DialogMode.ShowMessageMode, null, messageList, "閉じる");
                        this.Messenger.Raise(new TransitionMessage(vm, "ProgressBarDialog"));

                        this.password = string.Empty;
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                    else
                    {
                        // 一時パスワードでのログインの場合
                        if (WebApi.IsWorkLogin != 0)
                        {
                            // A non-zero IsWorkLogin means the account signed in with a temporary
                            // password. The dialog must supply a new one. Return code 0 copies the
                            // new password from the returned m_login_users and re-runs the whole
                            // Login flow on the UI dispatcher. Any other code clears the password
                            // and leaves the window restored.
                            using (var viewModel = new A_1_1ViewModel())
                            {
                                this.Messenger.Raise(new TransitionMessage(viewModel, "TemporaryLogin"));

                                this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));

                                if (viewModel.ReturnModel.ReturnCode == 0)
                                {
                                    this.password = ((m_login_users)viewModel.ReturnModel.DataClass).password;
                                    CurrentDispatcher.Invoke(new Action(() => Login()));
                                }
                                else
                                {
                                    this.password = null;
                                }
                            }
                        }
                        else
                        {
                            // A normal login continues with the version check. Invoke blocks this
                            // pool thread until CheckVersion returns on the UI thread.
                            CurrentDispatcher.Invoke(new Action(() => CheckVersion()));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 起動バージョンの判定
        /// </summary>
        private void CheckVersion()
        {
            // Called through Invoke from Login's continuation, so this is the UI dispatcher. The
            // continuation later in this method uses it to get back to the UI.
            Dispatcher CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            /// メンテ用のexeの削除
            try
            {
                // Recursively deletes top-level folders named exactly "BackUp" and those whose
                // names begin with "staging" or "version". The "BackUp_compression" folder used
                // below does not match these patterns. The first failure is logged and ends the
                // remaining deletions, but the login goes on.
                foreach (string sDirPath in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory, "BackUp", SearchOption.TopDirectoryOnly))
                {
                    Directory.Delete(sDirPath, true);
                }
                foreach (string sDirPath in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory, "staging*", SearchOption.TopDirectoryOnly))
                {
                    Directory.Delete(sDirPath, true);
                }
                foreach (string sDirPath in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory, "version*", SearchOption.TopDirectoryOnly))
                {
                    Directory.Delete(sDirPath, true);
                }
            }
            catch (Exception oError)
            {
                Logger.Error(oError.StackTrace);
            }
            // Invoke on the current thread's own dispatcher runs the delegate inline and
            // synchronously, so the file refresh finishes before any dialog appears.
            CurrentDispatcher.Invoke(new Action(() =>
            {
                String s1 = "System.IO.Compression.dll";
                String s2 = "Spire.Pdf.dll";
                //バックアップフォルダを作成し、
                //既にあるファイルをバックアップフォルダへ移動し、
                //最新のファイルをダウンロードする。
                //無ければ、ダウンロードする。
                String s3 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackUp_compression");
                // The backup folder is created once and is never removed by the cleanup above.
                if (!Directory.Exists(s3))//バックアップフォルダがなければ、作成する。
                {
                    DirectoryInfo di = new DirectoryInfo(s3);
                    di.Create();
                }

                // A copy in the backup folder serves as the done marker. On the first run the
                // existing file is moved into the backup folder and a fresh copy is downloaded
                // from ApiSetting.BaseAddress. Later runs skip both steps. Errors from the move or
                // the download are not caught here.
                if (!File.Exists(Path.Combine(s3, s1)))
                {
                    if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s1)))
                    {
                        File.Move(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s1), Path.Combine(s3, s1));
                    }
                    // DownloadFile is synchronous, so the UI thread waits for each download to
                    // finish.
                    System.Net.WebClient wc = new System.Net.WebClient();
                    wc.DownloadFile(ApiSetting.BaseAddress + "/System.IO.Compression.dll", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s1));
                }
                // Same move-then-download step as above for the second library file, with its own
                // marker in the backup folder.
                if (!File.Exists(Path.Combine(s3, s2)))
                {
                    if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s2)))
                    {
                        File.Move(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s2), Path.Combine(s3, s2));
                    }
                    System.Net.WebClient wc = new System.Net.WebClient();
                    wc.DownloadFile(ApiSetting.BaseAddress + "/Spire.Pdf.dll", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, s2));
                }
                return;
            }));

            /// 起動メッセージの表示

            // ユーザ情報
            m_login_users _loginInfo = (m_login_users)PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"];

            // Results of the version check, the automatic upgrade decision and the download. Each
            // stays null until its step runs.
            DialogCondition retRecentlyUpgrade = null;
            DialogCondition retImmediatelyUpgrade = null;
            DialogCondition downloadResult = null;

            // バージョンの最終配布日の取得
            m_versions versionInfo = getNewestVersion(_loginInfo);
            // Shows the version check dialog for the newest deliverable version, which may be null
            // if none matched. A Negative answer restores the window and ends the flow without
            // launching the browser.
            using (ProgressBarDialogViewModel vm = new ProgressBarDialogViewModel(DialogMode.VersionCheckMode, versionInfo))
            {
                this.Messenger.Raise(new TransitionMessage(vm, "ProgressBarDialog"));

                retRecentlyUpgrade = vm.DialogCondition;
                if (retRecentlyUpgrade.dialogRet == ProgressBarDialogViewModel.DialogRet.Negative)
                {
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                    return;
                }
            }

            // 直ちに更新プログラムの処理[期限を過ぎていて、最終版は直ちに更新]
            if (retRecentlyUpgrade.VersionUpCheckFlag)
            {
                // When the check dialog reports VersionUpCheckFlag, the upgrade is treated as
                // accepted, so the download below starts without a second prompt.
                retImmediatelyUpgrade = new DialogCondition()
                {
                    dialogRet = ProgressBarDialogViewModel.DialogRet.Positive
                };
            }
            // バージョンの置き換え処理 
            if (retImmediatelyUpgrade != null && retImmediatelyUpgrade.dialogRet == ProgressBarDialogViewModel.DialogRet.Positive)
            {
                // 更新のDL[期限切れの場合と、直ちに更新が有効な場合]
                using (ProgressBarDialogViewModel vm2 = new ProgressBarDialogViewModel(DialogMode.DownloadMode, versionInfo))
                {
                    // Runs the download dialog. Neutral shows an "interrupted" message and
                    // Negative only logs; both restore the window and stop. Positive falls
                    // through, and its m_versions is written to the settings after the second
                    // login.
                    this.Messenger.Raise(new TransitionMessage(vm2, "ProgressBarDialog"));

                    downloadResult = vm2.DialogCondition;
                    if (downloadResult.dialogRet == DialogRet.Neutral)
                    {
                        List<string> messageList = new List<string>();

                        messageList.Add(ShowMessage.GetInfoMessage(MessageInformation.Info9999, "処理を中断"));
                        ProgressBarDialogViewModel vm = new ProgressBarDialogViewModel(DialogMode.ShowMessageMode, null, messageList, "閉じる");
                        this.Messenger.Raise(new TransitionMessage(vm, "ProgressBarDialog"));
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                    else if (downloadResult.dialogRet == DialogRet.Negative)
                    {
                        Logger.Info("ProgressBarDialog end ");
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                }
            }

            // Removed before the second login so that the entry read back after it comes from this
            // login.
            PeldeRel.PeldeRelWindow.CurrentProperties.Remove("LoginInfo");

            CommonUtility util = new CommonUtility();
            bool retLogin = false;
            Task func = Task.Run(async () =>
            {
                // Repeats the login from Login with the same arguments except the last one.
                // Success is again judged by WebApi.Token.
                retLogin = await util.GetLonginInfo(true, true, true, true);
                return;
            });
            Task.WhenAll(new Task[] { func }).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    // 失敗したとき
                    if (result.IsFaulted)
                    {
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                    // Here any missing token produces only the generic E009 message, without the
                    // specific cases that Login distinguishes.
                    if (WebApi.Token == null)
                    {
                        List<string> messageList = new List<string>();
                        messageList.Add(ShowMessage.GetErrorMessage(MessageError.E009));
                        ProgressBarDialogViewModel vm = new ProgressBarDialogViewModel(DialogMode.ShowMessageMode, null, messageList, "閉じる");
                        this.Messenger.Raise(new TransitionMessage(vm, "ProgressBarDialog"));

                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                        return;
                    }
                    // ユーザ情報
                    _loginInfo = (m_login_users)PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"];

                    // Only a successful download updates the stored version fields, copied one by
                    // one from the downloaded m_versions. Otherwise the saved version data stays
                    // as it was.
                    if (downloadResult != null && downloadResult.dialogRet == ProgressBarDialogViewModel.DialogRet.Positive)
                    {
                        m_versions version = new m_versions();
                        version = (downloadResult.m_versions);
                        SettingManager.Config.UserInfo.version_id = version.id;
                        SettingManager.Config.UserInfo.version_name = version.version_name;
                        SettingManager.Config.UserInfo.version_lineage = version.version_lineage;
                        SettingManager.Config.UserInfo.application_name = version.application_name;
                        SettingManager.Config.UserInfo.application_path = version.application_path;
                        SettingManager.Config.UserInfo.delivery_date_start = version.delivery_date_start;
                        SettingManager.Config.UserInfo.delivery_date_end = version.delivery_date_end;
                        SettingManager.Config.UserInfo.version_upgrade_deadline = version.version_upgrade_deadline;
                        SettingManager.Config.UserInfo.undelivered_flag = version.undelivered_flag;
                        SettingManager.Config.UserInfo.overview = version.overview;
                    }

                    /// パスワード記憶
                    if (ChkLoginSkip)
                    {
                        // Credentials are written only when the checkbox is ticked. Clearing the
                        // checkbox does not reset a login_flag saved earlier.
                        SettingManager.Config.UserInfo.login_flag = true;
                        SettingManager.Config.UserInfo.login_id = WebApi.UserId;
                        SettingManager.Config.UserInfo.password = WebApi.PassWord;
                    }

                    try
                    {
                        // A save failure is rethrown, which faults this continuation and skips the
                        // binary download and the browser launch.
                        SettingManager.Save();
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        // Shows the binary download dialog on the UI thread. Invoke waits for it,
                        // and the browser is launched whatever its result.
                        CheckVBFileAsync();
                    }));

                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        /// ログイン遷移
                        Process _torvetroCloudBrowser = new Process();
                        // The first of the two browser executables found in the base directory is
                        // used. If neither exists, FileName stays empty, and Process.Start throws
                        // for an empty file name.
                        if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CotonaviBrowser.exe")))
                        {
                            _torvetroCloudBrowser.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CotonaviBrowser.exe");
                        }
                        else if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GoolipBrowser.exe")))
                        {
                            _torvetroCloudBrowser.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GoolipBrowser.exe");
                        }
                        _torvetroCloudBrowser.StartInfo.UseShellExecute = true;
                        // The browser receives the user id and password as a single comma-joined
                        // argument.
                        _torvetroCloudBrowser.StartInfo.Arguments = WebApi.UserId + "," + WebApi.PassWord; ;
                        bool ret_cloud = _torvetroCloudBrowser.Start();

                        // Shows the splash dialog. The login window is closed only if Start
                        // reports that a new process was started.
                        ProgressBarDialogViewModel vm3 = new ProgressBarDialogViewModel(DialogMode.SplashMode);
                        this.Messenger.Raise(new TransitionMessage(vm3, "ProgressBarDialog"));

                        if (ret_cloud)
                        {
                            this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// 最新バージョン情報の取得
        /// </summary>
        /// <param name="_loginInfo">ユーザ情報</param>
        /// <returns></returns>
        private m_versions getNewestVersion(m_login_users _loginInfo)
        {
            // Picks the deliverable version. Its delivery window must contain now, with a null end
            // treated as open-ended. It must not be marked undelivered, and its service_kubun must
            // equal the contract's, taken as 0 when the contract or login info is missing. Among
            // matches the highest id wins, so ids 5 and 7 both valid give 7. Returns null for an
            // empty list or no match.
            m_versions retVersionInfo = null;
            int? tmp_service_kubun = _loginInfo?.m_contract?.service_kubun ?? 0;
            if (_loginInfo.m_versions.Count > 0)
            {
                int? service_kubun = tmp_service_kubun ?? 0;
                retVersionInfo = _loginInfo.m_versions
                        .Where(x => x.delivery_date_start <= DateTime.Now && (x.delivery_date_end ?? DateTime.MaxValue) >= DateTime.Now)
                        .Where(x => x.undelivered_flag == 0)
                        .Where(x => x.service_kubun == service_kubun)
                        .OrderByDescending(x => x.id)
                        .FirstOrDefault();
            }
            return retVersionInfo;
        }

        /// <summary>
        /// 手続きが必要な期限切れを判定
        /// </summary>
        /// <param name="recentlyId"></param>
        /// <param name="_loginInfo"></param>
        /// <returns></returns>
        private bool HasExpiredUpgrade(int recentlyId, m_login_users _loginInfo)
        {
            // Walks forward along the upgrade chain. It starts at the version whose
            // pre_m_version_id is recentlyId and follows each version's successor. It stops before
            // checking a version whose predecessor is the contract's m_version_id, and returns
            // true as soon as a visited version's deadline is before today. Example: recentlyId 3,
            // versions 4 (pre 3) and 5 (pre 4), contract version 4: only version 4's deadline is
            // checked.
            m_versions version = _loginInfo.m_versions.Where(x => x.pre_m_version_id == recentlyId).FirstOrDefault();
            //契約バージョン＝最終版の場合は終了
            while (version != null && version.pre_m_version_id != _loginInfo.m_contract.m_version_id)
            {
                //期限切れしているバージョンがあればtrueを返す
                if (version.version_upgrade_deadline < DateTime.Today)
                {
                    return true;
                }
                version = _loginInfo.m_versions.Where(x => x.pre_m_version_id == version.id).FirstOrDefault();
            }
            return false;
        }

        /// <summary>
        /// サービス設定の取得処理
        /// </summary>
        private async Task<bool> CheckServiceSettings()
        {
            // Defaults to true, meaning not in maintenance. Failures to read the settings
            // therefore only show an error and do not block the login.
            bool ret = true;
            // サービス設定の取得
            if (WebApi.Token == null) return ret;
            ServiceSettingServices services = new ServiceSettingServices();
            ApiResultModel result = new ApiResultModel();
            // The request runs on a pool thread. The continuation is awaited so that ret is final
            // before it is returned.
            Task func = Task.Run(async () =>
            {
                result = await services.GetServiceSettingAsync();
                return;
            });
            await Task.WhenAll(new[] { func }).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // A faulted request shows E070 on the UI dispatcher and leaves ret true.
                    if (resultTask.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E070, null, MessageBoxDefaultButton.Button1);
                        }));
                        return;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E033, "検索"));
                        errMsgList.Add(result.ErrorMessage);

                        this.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                        return;
                    }
                    // Only the first service setting in the response is examined. An
                    // is_maintenance of 1 makes the method return false, and Login then exits the
                    // application.
                    var ser_settings = JsonConvert.DeserializeObject<List<m_service_settings>>(result.ResponseBody);

                    // is_maintenance == 1(メンテナンス中)の場合
                    if (ser_settings.FirstOrDefault().is_maintenance == 1)
                    {
                        ret = false;
                    }
                }
            });
            return ret;
        }
        #endregion
        #region "圧縮支援機能バイナリファイルのダウンロードを行う"

        /// <summary>
        /// 圧縮支援機能バイナリファイルダウンロード ユーザコントローラの表示
        /// </summary>
        private void CheckVBFileAsync()
        {
            // Runs synchronously on the UI thread through Invoke from CheckVersion's continuation.
            // It shows the dialog that downloads the compression support binary.
            Dispatcher CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // ユーザ情報
            m_login_users _loginInfo = (m_login_users)PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"];

            DialogCondition downloadResult = null;

            // 圧縮支援機能バイナリのDL
            using (ProgressBarDialogViewModel vm2 = new ProgressBarDialogViewModel(DialogMode.VBDownloadMode))
            {
                this.Messenger.Raise(new TransitionMessage(vm2, "ProgressBarDialog"));

                downloadResult = vm2.DialogCondition;
                // Neutral shows an "interrupted" message and Negative only logs. Both simply
                // return, so the caller still goes on to launch the browser.
                if (downloadResult.dialogRet == DialogRet.Neutral)
                {
                    List<string> messageList = new List<string>();

                    messageList.Add(ShowMessage.GetInfoMessage(MessageInformation.Info9999, "処理を中断"));
                    ProgressBarDialogViewModel vm = new ProgressBarDialogViewModel(DialogMode.ShowMessageMode, null, messageList, "閉じる");
                    this.Messenger.Raise(new TransitionMessage(vm, "ProgressBarDialog"));
                    return;
                }
                else if (downloadResult.dialogRet == DialogRet.Negative)
                {
                    Logger.Info("ProgressBarDialog end ");
                    return;
                }
            }

        }
        #endregion
    }
}
