/*
 * Drives a window that links or unlinks Google authentication for the application. The constructor
 * captures the creating thread's dispatcher and builds one GoogleApiHelper, then Initialize sets
 * the Authenticate and Rescind flags from whether Google authentication is in use and whether a
 * token store file exists. The Authenticate command asks for confirmation, runs Authorize on a
 * worker task, and its continuation updates the flags and shows the result through the captured
 * dispatcher. The Rescind command calls UnAuthorize after confirmation. Initialize and both
 * commands share IsBusy as a guard, and the two button properties combine the flags with the
 * helper's use setting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using System.Text;
using System.Windows.Forms;
using PeldeRel;

namespace PeldeRel.ViewModels
{
    #region Class
    public class Z_1_4ViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Window identifier passed as the first argument of AddOperationLog by both commands.
        /// </summary>
        private const string myWindowName = "Z_1_4";

        /// <summary>
        /// Created once in the constructor and shared by Initialize, both commands and both button
        /// properties.
        /// </summary>
        private GoogleApiHelper googleApiHelper;

        #endregion

        public Z_1_4ViewModel()
        {
            // Must be set before any command runs, because the Authenticate continuation uses it
            // to get back to this thread for message boxes, so the view model should be built on
            // the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            googleApiHelper = new GoogleApiHelper(Logger);

            // Run here so both flags already match the helper's state when the view first reads
            // them.
            Initialize();
        }

        public override void Initialize()
        {
            IsBusy = true;

            // Google認証
            if (googleApiHelper.IsUseGoogleAuthentication)
            {
                // With authentication in use, an existing token store file counts as authorized,
                // so Authenticate is disabled and Rescind enabled.
                if (googleApiHelper.IsExitsTokenStoreJson)
                {
                    AutholizedButtonSetting();
                }
                else
                {
                    // No token file, so UnAuthorize is called and the helper and the buttons both
                    // start from the unauthorized state.
                    googleApiHelper.UnAuthorize();
                    UnAutholizedButtonSetting();
                }
            }
            else
            {
                // Authentication not in use, so the window starts in the unauthorized state
                // whatever files exist.
                googleApiHelper.UnAuthorize();
                UnAutholizedButtonSetting();
            }

            IsBusy = false;
        }

        #region プロパティ

        #region CloseCommand
        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first access and cached, so the binding gets the same command
                // instance every time.
                return _closeCommand
                ?? (_closeCommand = new ViewModelCommand(
                    () => {CloseClick(); }
                ));
            }
        }
        #endregion

        #region IsEnabledAuthenticate
        private bool _IsEnabledAuthenticate = false;
        public bool IsEnabledAuthenticate
        {
            get { return _IsEnabledAuthenticate; }
            set
            {
                // Skips change notifications when the value does not change.
                if (_IsEnabledAuthenticate == value)
                {
                    return;
                }
                _IsEnabledAuthenticate = value;
                RaisePropertyChanged("IsEnabledAuthenticate");
                // Also raised for the computed button property, because it reads this flag and has
                // no setter of its own to raise it.
                RaisePropertyChanged("IsEnabledAuthenticateButton");
            }
        }
        #endregion

        #region IsEnabledRecind
        private bool _IsEnabledRecind = false;
        public bool IsEnabledRecind
        {
            get { return _IsEnabledRecind; }
            set
            {
                if (_IsEnabledRecind == value)
                {
                    return;
                }
                _IsEnabledRecind = value;
                RaisePropertyChanged("IsEnabledRecind");
                // Raised for the same reason as the Authenticate flag: IsEnabledRecindButton
                // depends on this value.
                RaisePropertyChanged("IsEnabledRecindButton");
            }
        }
        #endregion

        #region AuthenticateCommand
        private ViewModelCommand _AuthenticateCommand;
        /// <summary>
        /// 認証ボタン
        /// </summary>
        public ViewModelCommand AuthenticateCommand
        {
            get
            {
                return _AuthenticateCommand
                ?? (_AuthenticateCommand = new ViewModelCommand(
                    () => 
                    {
                        // 「認証」押下のログ
                        AddOperationLog(myWindowName, "Authenticate", FormTitle + "認証");

                        // The click is logged even when busy, but any other work is dropped while
                        // another operation holds IsBusy.
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            // Checked again at click time. If use is off, E0116 is shown and the
                            // buttons are forced back to the unauthorized state.
                            if (googleApiHelper.IsUseGoogleAuthentication == false)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0116);
                                googleApiHelper.UnAuthorize();
                                UnAutholizedButtonSetting();
                                IsBusy = false;
                                return;
                            }

                            // 認証画面表示の確認メッセージを出力
                            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0029) != DialogResult.Yes)
                            {
                                // A refusal at the confirmation prompt releases the guard and
                                // changes no state.
                                IsBusy = false;
                                return;
                            }

                            // 認証処理
                            bool resultAuthorize = false;
                            // Authorize runs off the UI thread, and its result comes back through
                            // the captured local, which the continuation reads only after the task
                            // has finished.
                            Task task = Task.Run(() =>
                              {
                                  resultAuthorize = googleApiHelper.Authorize();
                              });
                            // The handler returns right after scheduling this, and IsBusy stays
                            // true until the end of the continuation, so clicks made while
                            // authorization runs are ignored. The continuation is not tied to the
                            // dispatcher, so its dialogs go through CurrentDispatcher.Invoke.
                            Task.WhenAll(task).ContinueWith(resultTask =>
                            {
                                // 処理が完了した時
                                if (resultTask.IsCompleted)
                                {
                                    // 例外が出た場合
                                    if (resultTask.IsFaulted)
                                    {
                                        // An exception from Authorize lands here. E0113 is shown
                                        // and the button flags keep their earlier values.
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0113);
                                        });
                                    }
                                    else
                                    {
                                        // 認証成功の場合
                                        if (resultAuthorize)
                                        {
                                            // Success: Authenticate is disabled and Rescind
                                            // enabled before the information message is shown.
                                            AutholizedButtonSetting();

                                            CurrentDispatcher.Invoke(() =>
                                             {
                                                 // A temporary topmost owner form keeps the message
                                                 // box above other windows, and the using block
                                                 // disposes it after the box closes.
                                                 using (Form form = new Form())
                                                 {
                                                     form.TopMost = true;

                                                     // メッセージ生成
                                                     List<string> msgs = new List<string>()
                                                     {
                                                         ShowMessage.GetInfoMessage(MessageInformation.I0015, "認証")
                                                     };
                                                        
                                                     if (msgs == null) throw new ArgumentNullException("メッセージリストなし");
                                                     StringBuilder message = new StringBuilder();
                                                     // Each message becomes one line of the box text.
                                                     // With the single I0015 entry the text is that
                                                     // message followed by a line break.
                                                     foreach (string msg in msgs)
                                                     {
                                                         message.AppendLine(msg);
                                                     }

                                                     // メッセージ表示
                                                     MessageBox.Show(form, message.ToString(), "",
                                                                     MessageBoxButtons.OK, MessageBoxIcon.Information,
                                                                     MessageBoxDefaultButton.Button1);
                                                     form.TopMost = false;
                                                 }
                                             });

                                        }
                                        // 認証失敗の場合
                                        else
                                        {
                                            // Authorize returned false. The helper is unauthorized
                                            // again, the buttons are reset, and E0113 is shown.
                                            googleApiHelper.UnAuthorize();
                                            UnAutholizedButtonSetting();

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0113);
                                            });
                                        }
                                    }

                                }
                                // Reached on every outcome of the task, so the guard taken at the
                                // click is always released.
                                IsBusy = false;
                            });
                        }
                    }
                ));
            }
        }
        #endregion

        #region RecindCommand
        private ViewModelCommand _RecindCommand;
        /// <summary>
        /// 認証解除ボタン押下
        /// </summary>
        public ViewModelCommand RecindCommand
        {
            get
            {
                return _RecindCommand
                ?? (_RecindCommand = new ViewModelCommand(
                    () =>
                    {
                        // 「認証解除」押下のログ
                        AddOperationLog(myWindowName, "Recind", FormTitle + "認証解除");

                        // The same IsBusy guard as Authenticate, so the two commands cannot
                        // overlap.
                        if (!IsBusy)
                        {
                            IsBusy = true;

                            // 認証解除の確認メッセージを出力
                            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0030) == DialogResult.Yes)
                            {
                                // 認証解除処理
                                googleApiHelper.UnAuthorize();

                                // ボタンの状態を認証されていない時の状態に変更
                                UnAutholizedButtonSetting();
                            }

                            // Released whether or not the user confirmed. The whole operation runs
                            // on the calling thread.
                            IsBusy = false;
                        }
                    }
                ));
            }
        }
        #endregion

        #region IsEnabledGoogle
        /// <summary>
        /// Starts true. Nothing in this class changes it.
        /// </summary>
        private bool _isEnabledGoogle = true;
        public bool IsEnabledGoogle
        {
            get { return _isEnabledGoogle; }
            set
            {
                if (_isEnabledGoogle == value)
                {
                    return;
                }
                _isEnabledGoogle = value;
                RaisePropertyChanged("IsEnabledGoogle");
            }
        }
        #endregion

        #endregion

        #region メソッド

        #region 認証解除ボタンを認証されていない時の状態に変更

        /// <summary>
        /// 認証解除ボタンを認証されていない時の状態に変更
        /// </summary>
        private void UnAutholizedButtonSetting()
        {
            // Unauthorized state: only Authenticate can be used. The setters also refresh both
            // computed button properties.
            IsEnabledAuthenticate = true;
            IsEnabledRecind = false;
        }
        #endregion

        #region 認証解除ボタンを認証されている時の状態に変更

        /// <summary>
        /// 認証解除ボタンを認証されている時の状態に変更
        /// </summary>
        private void AutholizedButtonSetting()
        {
            // Authorized state: only Rescind can be used.
            IsEnabledAuthenticate = false;
            IsEnabledRecind = true;
        }
        #endregion

        /// <summary>
        /// 認証ボタンの有効無効切替
        /// </summary>
        public bool IsEnabledAuthenticateButton
        {
            get
            {
                // Both conditions must hold. For example, with authentication in use and the flag
                // true the button is enabled, but with authentication not in use it stays disabled
                // whatever the flag is.
                return (googleApiHelper.IsUseGoogleAuthentication && IsEnabledAuthenticate);
            }
        }

        /// <summary>
        /// 認証解除ボタンの有効無効切替
        /// </summary>
        public bool IsEnabledRecindButton
        {
            get
            {
                // ログイン情報取得
                var CurrentUserInfo = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]);
                var systemInfo = CurrentUserInfo.m_system_setting;

                // Same rule as the Authenticate button, applied to the Rescind flag.
                return (googleApiHelper.IsUseGoogleAuthentication && IsEnabledRecind);
            }
        }
        #endregion
    }
    #endregion

}
