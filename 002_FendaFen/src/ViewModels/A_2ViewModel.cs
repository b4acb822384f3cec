/*
 * Backs the screen that sends a login authentication mail: the user enters a login ID, and a
 * listener on login_id refreshes whether the send command can run. Sending first resets the static
 * WebApi credentials and token, removes the shared "LoginInfo" entry and requests a new API token
 * through CommonUtility on a background task. With a token, PasswordService looks the user up by
 * login ID. A user whose first secret question is unset goes straight to PasswordReissue, which
 * posts the mail request. A user who has one is sent to the secret-question screen,
 * A_2_1ViewModel, and this window closes. Every stage reports faults and 4xx or 5xx results in a
 * ProgressBarDialog message.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Threading.Tasks;
using FendaFen.Service;
using Newtonsoft.Json;

namespace FendaFen.ViewModels
{
    /// <summary>
    /// ログイン認証用メール送付画面ViewModelクラス
    /// </summary>
    public class A_2ViewModel : ViewModelBase
    {	
        #region プロパティ

        /// <summary>
        /// メール送付コマンド
        /// </summary>
        private ViewModelCommand _sendCommand;

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// クラウドぎかえユーザー情報
        /// </summary>
        private m_login_users _loginUsers = new m_login_users();
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public A_2ViewModel()
        {
            // The dispatcher of the thread that creates this view model is stored in the base
            // property before any background work starts.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize registers the login_id listener, so the command refresh is wired up as
            // soon as the object exists.
            Initialize();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // Listeners are attached to the current _loginUsers object; assigning a different
            // object to LoginUsers later does not register them again.
            SetListner();
        }

        #endregion

        #region コマンド
        /// <summary>
        /// メール送付コマンド
        /// </summary>
        public ViewModelCommand SendCommand
        {
            get
            {
                // Built once and cached, so bindings and the refresh in SetListner use the same
                // command instance.
                if (_sendCommand != null)
                    return _sendCommand;
                // Only IsCanExecValidateCheck gates this command, so each press starts a new token
                // request and lookup.
                _sendCommand = new ViewModelCommand(() =>
                {
                    //心配／補限Web API検索（秘密の質問・回答あり？）
                    SearchSecretQuestion();
                }, IsCanExecValidateCheck);
                return _sendCommand;
            }
        }

        /// <summary>
        /// バインディングするコントロールのバリデートチェック
        /// </summary>
        /// <returns>true or false</returns>
        private bool IsCanExecValidateCheck()
        {
            // Enables the send button through IsSendValid; it is asked again each time login_id
            // changes.
            return _loginUsers.IsSendValid();
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Built on first access and then reused; it closes through a WindowActionMessage
                // keyed "WindowAction" without sending anything.
                if (_closeCommand != null)
                    return _closeCommand;
                _closeCommand = new ViewModelCommand(() =>
                {
                    // ウィンドウを閉じる
                    Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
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
                // PropertyChanged is raised only when a different object is assigned.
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
            // The listener watches the object held in _loginUsers at this moment.
            Livet.EventListeners.PropertyChangedEventListener listener =
                new Livet.EventListeners.PropertyChangedEventListener(_loginUsers);

            // ログインIDプロパティにイベントを紐づく
            listener.RegisterHandler(
                () => _loginUsers.login_id,
                (s, e) =>
                {
                    // Only changes to login_id refresh the send button's enabled state.
                    _sendCommand.RaiseCanExecuteChanged();
                });
        }

        #endregion
        /// <summary>
        /// 心配／補限Web API検索（秘密の質問・回答あり？）
        /// </summary>
        public void SearchSecretQuestion()
        {
            #region　パラメータ

            // Fixed API account credentials are set, and any earlier token is cleared so that the
            // token check in the continuation sees only a token obtained by this call.
            WebApi.UserId = "sample_account";
            WebApi.PassWord = "<API_PASSWORD>";
            WebApi.Token = null;
            // Removes the stored login record so that no earlier record stays in the shared
            // properties during this flow.
            PeldeRel.PeldeRelWindow.CurrentProperties.Remove("LoginInfo");
            // Reset so that the flag read in the failure branch reflects only this attempt.
            WebApi.IsNetworkError = false;

            #endregion

            #region　APIトークン取得 

            CommonUtility util = new CommonUtility();
            Task taskToken = System.Threading.Tasks.Task.Run(async () =>
            {
                // The outcome is read back from WebApi.Token and WebApi.IsNetworkError rather than
                // from a return value.
                await util.GetLonginInfo(true, true, true, false);
            });

            #endregion
            // タスク処理後の処理定義
            System.Threading.Tasks.Task.WhenAll(taskToken).ContinueWith((loginResult) =>
            {
                // The lookup goes ahead only when the token task finished without an exception and
                // a token was set; otherwise the else branch reports a network or generic error.
                if (loginResult.IsCompleted && !loginResult.IsFaulted && WebApi.Token != null)
                {
                    PasswordService services = new PasswordService();
                    ApiResultModel result = new ApiResultModel();
                    // マスタ取得
                    Task taskResult = System.Threading.Tasks.Task.Run(async () =>
                    {
                        // The user is looked up by the entered login ID, and result is read in the
                        // nested continuation after this task completes.
                        result = await services.GetAllAsync(_loginUsers.login_id);
                    });
                    System.Threading.Tasks.Task.WhenAll(taskResult).ContinueWith((resultTask) =>
                    {
                        if (resultTask.IsCompleted)
                        {
                            // An exception from the lookup shows only the generic data error, with
                            // a close button.
                            if (resultTask.IsFaulted)
                            {
                                // 異常
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError));
                                ProgressBarDialogViewModel progressBarDialogViewModel =
                                    new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                                Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                            }
                            else if (result.StatusCode >= 500)
                            {
                                // サーバーエラーのメッセージ表示
                                List<string> errMsgList = new List<string>();
                                // For 5xx, the server's own error text is the only line shown.
                                errMsgList.Add(result.ErrorMessage);
                                ProgressBarDialogViewModel progressBarDialogViewModel =
                                    new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                                Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                            }
                            else if (result.StatusCode >= 400)
                            {
                                // APIエラーのメッセージ表示
                                List<string> errMsgList = new List<string>();
                                // For 4xx, the API's text is used when it has any, or else the
                                // generic data error message.
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError, null));
                                }
                                ProgressBarDialogViewModel progressBarDialogViewModel =
                                    new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                                Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                            }
                            else
                            {
                                // Any status below 400 is treated as success and the body is
                                // parsed as m_login_users; secret_question_1 is nullable, so
                                // HasValue shows whether a secret question is set.
                                m_login_users loginUsers = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);
                                if (!loginUsers.secret_question_1.HasValue)
                                {
                                    // クラウド連携パスワード変更
                                    PasswordReissue();
                                }
                                else
                                {
                                    // The using block disposes the new view model when the block
                                    // ends, right after the three messages below have been raised.
                                    using (A_2_1ViewModel viewModel = new A_2_1ViewModel(loginUsers))
                                    {
                                        //A_2_1.cs表示
                                        Messenger.Raise(new WindowActionMessage(WindowAction.Minimize, "WindowAction"));
                                        // In order, this window is minimized, the secret-question
                                        // screen is opened through the "SecretQuestionCommand"
                                        // transition, and then this window is closed.
                                        Messenger.Raise(new TransitionMessage(viewModel, "SecretQuestionCommand"));
                                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
                                    }
                                }
                            }
                        }
                    });
                }
                else
                {
                    // WebAPI異常通知メッセージ
                    List<string> errMsgList = new List<string>();
                    // When IsNetworkError is set, the message asks the user to check the internet
                    // connection; the flag is cleared after use so the next attempt starts unset.
                    if (WebApi.IsNetworkError)
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.NetworkConnectionError,
                                                                 "サーバーに接続",
                                                                 "インターネット接続を確認してください。"));
                        WebApi.IsNetworkError = false;
                    }
                    else
                    {
                        // A failure with no network flag, such as a missing token, gives the
                        // generic data error.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError, null));
                    }
                    ProgressBarDialogViewModel progressBarDialogViewModel =
                        new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                    Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                }
            });
        }

        /// <summary>
        /// クラウド連携パスワード変更
        /// </summary>
        private void PasswordReissue()
        {
            // Runs on the thread of the lookup continuation, after a user without a first secret
            // question was found.
            PasswordService service = new PasswordService();
            ApiResultModel result = new ApiResultModel();
            // ログイン認証メール送付
            Task task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The whole form object is posted, and result is read in the continuation after
                // this task completes.
                result = await service.PostAllAsync(_loginUsers);
            });
            System.Threading.Tasks.Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                // The continuation runs only after the post has finished, so IsCompleted is true
                // and IsFaulted separates an exception from a normal response.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        // 异常
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError));
                        ProgressBarDialogViewModel progressBarDialogViewModel =
                            new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                        Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // サーバーエラーのメッセージ表示
                        List<string> errMsgList = new List<string>();
                        // For 5xx, the server's error text is the only line shown.
                        errMsgList.Add(result.ErrorMessage);
                        ProgressBarDialogViewModel progressBarDialogViewModel =
                            new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                        Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // APIエラーのメッセージ表示
                        List<string> errMsgList = new List<string>();
                        // For 4xx, the API's text is used when present, with the generic data
                        // error message as the fallback.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.DataExceptionError, null));
                        }
                        ProgressBarDialogViewModel progressBarDialogViewModel =
                            new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, errMsgList, "閉じる");
                        Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                    }
                    else
                    {
                        //メール送信しました
                        List<string> infoMsgList = new List<string>();
                        // Any status below 400 counts as success, and the mail-sent message is
                        // shown with a button labelled for going to the login screen.
                        infoMsgList.Add(ShowMessage.GetInfoMessage(PeldeRel.Enums.MessageInformation.AAuthMmailSend));
                        ProgressBarDialogViewModel progressBarDialogViewModel =
                            new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, infoMsgList, "ログイン画面へ");
                        Messenger.Raise(new TransitionMessage(progressBarDialogViewModel, "ProgressBarDialog"));
                        // This window is closed right after the message dialog has been raised.
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
                    }
                }
            });
        }
    }
}
