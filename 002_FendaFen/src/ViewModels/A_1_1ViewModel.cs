/*
 * Backs a dialog for changing the cloud-link password: the bound m_login_users form object
 * collects the new password and its confirmation, and listeners on those two fields refresh
 * whether the change command may run. Running the command validates the input, minimizes the
 * window, copies the entries onto the shared login record stored under "LoginInfo", and posts that
 * record through LoginUsersServices on a background task. A continuation then branches on fault or
 * HTTP status to show errors. On success it shows a confirmation, returns LoginUsers as the dialog
 * result and closes through a captured dispatcher, and it finally restores the window size.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PeldeRel.Helpers;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace FendaFen.ViewModels
{
    /// <summary>
    /// クラウド連携パスワード変更ViewModelクラス
    /// </summary>
    public class A_1_1ViewModel : DialogViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// パスワード変更コマンド
        /// </summary>
        private ViewModelCommand _changeCommand;

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// ログインユーザー情報
        /// </summary>
        private m_login_users _loginUsers = new m_login_users();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public A_1_1ViewModel()
        {
            // ログインユーザー情報の取得
            m_login_users _loginInfo = (m_login_users)PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"];

            // Only the password expiry work value is copied from the shared login record into the
            // form; the password fields start empty. A stored value of another type makes the cast
            // throw, and a null record makes this member access throw.
            LoginUsers.wrk_password_limit = _loginInfo.wrk_password_limit;

            // 初期化
            Initialize();

        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // Listeners are attached to the _loginUsers instance that exists now; assigning a
            // different object to LoginUsers later does not register them again.
            SetListner();
        }

        #endregion

        #region コマンド

        /// <summary>
        /// パスワード変更コマンド
        /// </summary>
        public ViewModelCommand ChangeCommand
        {
            get 
            { 
                // Built once and cached, so bindings and the RaiseCanExecuteChanged calls made in
                // SetListner all use one instance.
                if (_changeCommand != null)
                    return _changeCommand;
                _changeCommand = new ViewModelCommand(()=> 
                {
                    // Presses are ignored while IsBusy is set, in addition to the CanExecute gate
                    // given by IsCanExecValidateCheck.
                    if (!IsBusy)
                    {
                        PasswordChange();
                    }                    
                }, IsCanExecValidateCheck);
                return _changeCommand;
            }
        }

        /// <summary>
        /// バインディングするコントロールのバリデートチェック
        /// </summary>
        /// <returns>true or false</returns>
        private bool IsCanExecValidateCheck()
        {
            // Decides whether the change button is enabled; it is asked again each time SetListner
            // raises CanExecuteChanged after an edit to password or password_check.
            return _loginUsers.IsChangeValid();
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Built on first access and then reused; it closes through a WindowActionMessage
                // keyed "Close" and sets no return data.
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // ウィンドウを閉じる
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                return _closeCommand;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ログインユーザ情報
        /// </summary>
        public m_login_users LoginUsers
        {
            get { return _loginUsers; }
            set
            {
                // PropertyChanged is raised only when a different object is assigned; assigning
                // the same reference is a no-op.
                if (_loginUsers != value)
                {
                    _loginUsers = value;
                    RaisePropertyChanged(() => LoginUsers);
                }
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// イベント情報のバインド処理
        /// </summary>
        private void SetListner()
        {
            // The listener observes the object that _loginUsers refers to at this moment.
            Livet.EventListeners.PropertyChangedEventListener listener =
                new Livet.EventListeners.PropertyChangedEventListener(_loginUsers);

            // 新しいパスワードプロパティにイベントを紐づく
            listener.RegisterHandler(
                () => _loginUsers.password,
                (s, e) =>
                {
                    // Each edit of the new password re-runs IsCanExecValidateCheck, so the button
                    // follows the input as it is typed.
                    _changeCommand.RaiseCanExecuteChanged();
                });
            // 新しいパスワード（確認用）プロパティにイベントを紐づく
            listener.RegisterHandler(
                () => _loginUsers.password_check,
                (s, e) =>
                {
                    // The confirmation field does the same, so the button state reflects both
                    // inputs whichever one was edited last.
                    _changeCommand.RaiseCanExecuteChanged();
                });
        }

        #endregion

        /// <summary>
        /// パスワード変更
        /// </summary>
        private void PasswordChange()
        {
            // バリデートチェック
            List<string> errMsgList = _loginUsers.ChangeValid();
            // ChangeValid returns every problem it finds, and any entry blocks the request; for
            // example, two problems give a two-line message box and nothing is sent.
            if (errMsgList.Count() > 0)
            {
                // エラーメッセージ設定
                ShowMessage.ShowMessages(errMsgList,
                                         MessageBoxButtons.OK,
                                         MessageBoxIcon.Hand,
                                         MessageBoxDefaultButton.Button1);
            }
            else
            {
                // ウィンドウを最小化
                Messenger.Raise(new WindowActionMessage(WindowAction.Minimize, "WindowAction"));

                // ログインユーザー情報の取得
                m_login_users _loginInfo = (m_login_users)PeldeRel.PeldeRelWindow.CurrentProperties["LoginInfo"];

                // 入力情報をセット
                _loginInfo.password = _loginUsers.password;
                // The shared record is changed in place, so anything reading "LoginInfo" sees the
                // new values even if the request later fails.
                _loginInfo.password_check = _loginUsers.password_check;
                // The work password and its expiry are cleared on the shared record before it is
                // posted.
                _loginInfo.wrk_password = null;
                _loginInfo.wrk_password_limit = null;
                
                LoginUsersServices lus = new LoginUsersServices();
                ApiResultModel result = new ApiResultModel();
                // Captured on the calling thread because the continuation below runs on a
                // thread-pool thread, where CurrentDispatcher would be a different dispatcher; it
                // is used later to close the dialog.
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                Task taskLoginUsers = System.Threading.Tasks.Task.Run(async () =>
                {
                    // result is assigned inside the task and read only in the continuation after
                    // WhenAll completes; if the post throws, result keeps the ApiResultModel
                    // created above.
                    result = await lus.PostLoginUsersAsync(_loginInfo);
                });
                // タスク処理後の処理定義
                System.Threading.Tasks.Task.WhenAll(taskLoginUsers).ContinueWith((resultTask) =>
                {
                    // A plain ContinueWith runs only after its antecedent has finished, so
                    // IsCompleted is true here and IsFaulted tells whether the post threw.
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            // 异常
                            ShowMessage.ShowErrorMessages(MessageError.DataExceptionError, null, MessageBoxDefaultButton.Button1);
                            // BusyIndicator非表示
                            IsBusy = false;
                        }
                        else if (result.StatusCode >= 500)
                        {
                            // サーバーエラー
                            errMsgList = new List<string>();
                            // For status 500 and above the first line is a WebApiError message
                            // built with the code, e.g. 503 is passed as "503 検索", and the
                            // server's error text is added after it.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.WebApiError,
                                result.StatusCode + " 検索"));
                            errMsgList.Add(result.ErrorMessage);
                            // エラーメッセージ設定
                            ShowMessage.ShowMessages(errMsgList,
                                                     MessageBoxButtons.OK,
                                                     MessageBoxIcon.Hand,
                                                     MessageBoxDefaultButton.Button1);
                            // BusyIndicator非表示
                            IsBusy = false;
                        }
                        else if (result.StatusCode == 404)
                        {
                            // 検索結果を取得できない。
                            ShowMessage.ShowErrorMessages(MessageError.NotApplicableData, null, MessageBoxDefaultButton.Button1);
                            // BusyIndicator非表示
                            IsBusy = false;

                        }
                        else if (result.StatusCode >= 400)
                        {
                            // Any other 4xx status lands here, e.g. 400 or 401; 404 never does
                            // because the branch above tests it first.
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.WebApiError,
                                            result.StatusCode + " "));
                            // When the API gave no error text, the generic data error message is
                            // used instead, so the box always has two lines.
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError, null));
                            }
                            // エラーメッセージ設定
                            ShowMessage.ShowMessages(errMsgList,
                                                     MessageBoxButtons.OK,
                                                     MessageBoxIcon.Hand,
                                                     MessageBoxDefaultButton.Button1);
                            // BusyIndicator非表示
                            IsBusy = false;
                        }
                        else
                        {
                            List<string> infoMsgList = new List<string>();
                            // Every status below 400 reaches this branch and counts as success.
                            infoMsgList.Add(ShowMessage.GetInfoMessage(PeldeRel.Enums.MessageInformation.AChanged));
                            ProgressBarDialogViewModel progressBarDialogViewModel =
                                new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, infoMsgList, "はい");
                            // The completion message is shown through ProgressBarDialog before the
                            // result is set and the window closes.
                            Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));


                            // The form object, not the shared "LoginInfo" record, becomes the
                            // dialog's return data.
                            ReturnModel.DataClass = LoginUsers;

                            // DialogClose is marshalled back to the dispatcher captured before the
                            // task started, because this code runs on a thread-pool thread.
                            dispatcher.Invoke((Action)(() =>
                            {
                                // ウィンドウを閉じる
                                DialogClose(PeldeRel.Enums.SystemSettingEnum.ReturnType.OrderInicial);
                            }));
                        }
                        // BusyIndicator非表示
                        IsBusy = false;
                        // ウィンドウを元のサイズに戻す
                        Messenger.Raise(new WindowActionMessage(WindowAction.Normal, "WindowAction"));
                    }
                });
            }
        }
    }
}
