/*
 * Shows two of the login user's three stored secret questions, picked at random without repeats,
 * and posts the typed answers through a password service to reissue the password. The user record
 * comes in through the constructor, and Initialize draws the two question ids. Those ids stay in
 * fields so that PasswordReissue can route each answer into the matching secret_answer slot. The
 * reissue command is enabled only while both answers hold text. Its result is handled in a
 * continuation that shows an error dialog, or a success dialog and then closes the window.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using FendaFen.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaFen.ViewModels
{
    /// <summary>
    /// モーダルダイアログⅢ(P-2-1-1)画面
    /// </summary>
    public class A_2_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor replaces this record. Its secret_question_1..3 values supply the
        /// question text, and its secret_answer_1..3 fields are overwritten and posted on reissue.
        /// </summary>
        private m_login_users _loginUsers = new m_login_users();        
        /// <summary>
        /// Holds 1–3, the stored question shown in the first slot. SecretQuestionSearch sets it and
        /// PasswordReissue reads it, so both must use the same mapping: 1 to the *_1 fields, 2 to
        /// *_2 and 3 to *_3.
        /// </summary>
        private int _secretQuestionId1;
        /// <summary>
        /// The stored question shown in the second slot; after SecretQuestionSearch it always
        /// differs from _secretQuestionId1.
        /// </summary>
        private int _secretQuestionId2;
        /// <summary>
        /// Created lazily by the ReissueCommand getter; the two answer setters re-query its enabled
        /// state.
        /// </summary>
        private ViewModelCommand _reissueCommand;
        private ViewModelCommand _closeCommand;        
        private string _dspSecretQuestion1;
        private string _dspSecretAnswer1;
        private string _dspSecretQuestion2;
        private string _dspSecretAnswer2;



        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public A_2_1ViewModel()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="loginUser">ログインユーザー設定</param>
        public A_2_1ViewModel(m_login_users loginUser)
        {
            _loginUsers = loginUser;

            // The questions are drawn only here, so the parameterless constructor leaves both
            // question texts unset until Initialize is called.
            Initialize();
        }

        /// <summary>
        /// 初期設定処理を行います
        /// </summary>
        public override void Initialize()
        {
            SecretQuestionSearch();
        }

        #endregion

        #region 設定の初期化ボタン

        /// <summary>
        /// 設定の初期化ボタン
        /// </summary>
        public ViewModelCommand ReissueCommand
        {
            get
            {
                // Built once and then reused, so every binding shares one command. The IsBusy test
                // inside the action ignores clicks while busy, and IsCanExecValidateCheck drives
                // the enabled state.
                if (_reissueCommand == null)
                    _reissueCommand = new ViewModelCommand(() => { if (!IsBusy) PasswordReissue(); }, IsCanExecValidateCheck);
                return _reissueCommand;
            }
        }

        /// <summary>
        /// 設定の初期化ボタンがクリック可能かチェックします
        /// </summary>
        /// <returns>true:有効,false:無効</returns>
        private bool IsCanExecValidateCheck() =>
            !string.IsNullOrWhiteSpace(DspSecretAnswer1)
            && !string.IsNullOrWhiteSpace(DspSecretAnswer2);

        #endregion

        #region モーダルダイアログⅢの「閉じる」ボタン

        /// <summary>
        /// モーダルダイアログⅢの「閉じる」ボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Raises the same Livet close message, with key "WindowAction", that
                // PasswordReissue raises after a successful update.
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction")));
                return _closeCommand;
            }
        }
        #endregion

        #region 予備1_秘密の質問

        /// <summary>
        /// 予備1_秘密の質問
        /// </summary>
        public string DspSecretQuestion1
        {
            get { return _dspSecretQuestion1; }
            set
            {
                // Returning early on an equal value skips a needless PropertyChanged notification.
                if (_dspSecretQuestion1 == value) return;
                _dspSecretQuestion1 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 予備1_秘密の質問へのお答え

        /// <summary>
        /// 予備1_秘密の質問へのお答え
        /// </summary>
        public string DspSecretAnswer1
        {
            get { return _dspSecretAnswer1; }
            set
            {                
                if (_dspSecretAnswer1 == value) return;
                _dspSecretAnswer1 = value;
                // Re-evaluates IsCanExecValidateCheck, so the reissue button turns on once both
                // answers contain non-whitespace text and turns off again if either is cleared.
                _reissueCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 予備2_秘密の質問

        /// <summary>
        /// 予備2_秘密の質問
        /// </summary>
        public string DspSecretQuestion2
        {
            get { return _dspSecretQuestion2; }
            set
            {
                if (_dspSecretQuestion2 == value) return;
                _dspSecretQuestion2 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 予備2_秘密の質問へのお答え

        /// <summary>
        /// 予備2_秘密の質問へのお答え
        /// </summary>
        public string DspSecretAnswer2
        {
            get { return _dspSecretAnswer2; }
            set
            {
                if (_dspSecretAnswer2 == value) return;
                _dspSecretAnswer2 = value;
                _reissueCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// 予備秘密の質問検索
        /// </summary>
        public void SecretQuestionSearch()
        {
            //変数
            Random random = new Random();

            //1～3の間で1つの数字を生成する
            _secretQuestionId1 = random.Next(1, 4);

            // Random.Next(1, 4) returns 1, 2 or 3, because the upper bound is exclusive. The
            // second id is redrawn until it differs from the first. With three values each draw
            // succeeds two times in three; for example, a first id of 2 might draw 2 and then 3.
            do//重複しないように乱数生成
            {
                _secretQuestionId2 = random.Next(1, 4);
            } while (_secretQuestionId1 == _secretQuestionId2);

            //秘密の質問生成
            switch (_secretQuestionId1)
            {
                // Each case casts the stored integer to its own enum type and shows that value's
                // display name. Id 1 uses SecretQuestion1 with secret_question_1, id 2 uses
                // SecretQuestion2 with secret_question_2, and so on.
                case 1:
                    DspSecretQuestion1 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion1)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion1), _loginUsers.secret_question_1));
                    break;

                case 2:
                    DspSecretQuestion1 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion2)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion2), _loginUsers.secret_question_2));
                    break;

                case 3:
                    DspSecretQuestion1 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion3)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion3), _loginUsers.secret_question_3));
                    break;
            }

            //抽選した数値別に判定して予備表示欄に表示ここから
            switch (_secretQuestionId2)
            {
                // Uses the same mapping as the switch above, so the second slot shows a different
                // stored question from the first.
                case 1:
                    DspSecretQuestion2 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion1)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion1), _loginUsers.secret_question_1));
                    break;

                case 2:
                    DspSecretQuestion2 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion2)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion2), _loginUsers.secret_question_2));
                    break;

                case 3:
                    DspSecretQuestion2 = EnumDisplayName.GetName((OwnCompanyEnum.SecretQuestion3)Enum.ToObject(typeof(OwnCompanyEnum.SecretQuestion3), _loginUsers.secret_question_3));
                    break;
            }
        }

        /// <summary>
        /// パスワード再設定
        /// </summary>
        private void PasswordReissue()
        {
            //定義
            PasswordService passwordService = new PasswordService();
            // The posting task overwrites this and the continuation reads it. If the post throws,
            // it keeps this fresh instance, but the faulted branch returns before reading it.
            ApiResultModel result = new ApiResultModel();

            //初期化
            _loginUsers.secret_answer_1 = string.Empty;
            // All three answers are cleared before the drawn two are filled in, so the answer to
            // the question that was not drawn is posted as an empty string.
            _loginUsers.secret_answer_2 = string.Empty;
            _loginUsers.secret_answer_3 = string.Empty;

            //ユーザー情報
            switch (_secretQuestionId1)
            {
                // Example: with id1 = 3 and id2 = 1, DspSecretAnswer1 goes to secret_answer_3 and
                // DspSecretAnswer2 to secret_answer_1, leaving secret_answer_2 empty. This mirrors
                // the question mapping in SecretQuestionSearch.
                case 1:
                    _loginUsers.secret_answer_1 = DspSecretAnswer1;
                    break;

                case 2:
                    _loginUsers.secret_answer_2 = DspSecretAnswer1;
                    break;

                case 3:
                    _loginUsers.secret_answer_3 = DspSecretAnswer1;
                    break;
            }

            // Because the ids never match, this switch always fills a different slot from the one
            // filled above.
            switch (_secretQuestionId2)
            {
                case 1:
                    _loginUsers.secret_answer_1 = DspSecretAnswer2;
                    break;

                case 2:
                    _loginUsers.secret_answer_2 = DspSecretAnswer2;
                    break;

                case 3:
                    _loginUsers.secret_answer_3 = DspSecretAnswer2;
                    break;
            }

            #region 更新処理
            //更新処理
            Task passwordSet = Task.Run(async () =>
            {
                // Posts the whole login user record, answers included, and stores the returned
                // ApiResultModel for the continuation.
                result = await passwordService.PostAllAsync(_loginUsers);
            });

            //同時に処理する場合
            Task.WhenAll(passwordSet).ContinueWith(taskResult =>
            {
                // The checks run in order: an exception, then status 500 and above, then status
                // 400 and above, then success. Each error branch shows a dialog and returns, so
                // only a status below 400 reaches the success dialog. For example, 503 shows the
                // server's message, and 404 with an empty message shows ErrorBRW069.
                if (taskResult.IsCompleted)
                {
                    //通信接続エラー
                    if (taskResult.IsFaulted)
                    {
                        // メッセージダイアログ 準備
                        var vmMessageDialog = new List<string>();

                        //ネットワークエラー
                        if (WebApi.IsNetworkError)
                        {
                            // The WebApi network flag selects a connection message that asks the
                            // user to check the internet connection.
                            vmMessageDialog.Add(ShowMessage.GetErrorMessage(MessageError.ErrorBRW054, new string[] { "サーバーに接続", "インターネット接続を確認してください。" }));

                            // Resets the flag so that a later, unrelated failure is not reported
                            // as a network error.
                            WebApi.IsNetworkError = false;
                        }
                        else//通信エラー
                        {
                            // Any other exception gets the generic communication error message.
                            vmMessageDialog.Add(ShowMessage.GetErrorMessage(MessageError.ErrorBRW069));
                        }

                        // The dialog offers only a close button and the window itself stays open,
                        // so the user can correct the answers and try again.
                        var msgDialogViewModel = new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, vmMessageDialog, "閉じる");

                        // メッセージダイアログ 表示
                        this.Messenger.Raise(new TransitionMessage(msgDialogViewModel, "ProgressBarDialog"));

                        return;
                    }

                    //500処理
                    if (result.StatusCode >= 500)
                    {
                        // メッセージダイアログ 準備
                        var vmMessageDialog = new List<string>();
                        // For 500-level statuses the server's ErrorMessage is shown as given,
                        // without the fallback used for 400-level statuses.
                        vmMessageDialog.Add(result.ErrorMessage);

                        var msgDialogViewModel = new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, vmMessageDialog, "閉じる");

                        // メッセージダイアログ 表示
                        this.Messenger.Raise(new TransitionMessage(msgDialogViewModel, "ProgressBarDialog"));

                        return;
                    }

                    // 処理結果エラー
                    if (result.StatusCode >= 400)
                    {
                        // メッセージダイアログ 準備
                        var vmMessageDialog = new List<string>();

                        // For 400-level statuses the API's own message is preferred. When it is
                        // null or empty, the generic ErrorBRW069 text is shown instead.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            vmMessageDialog.Add(result.ErrorMessage);
                        }
                        else
                        {
                            vmMessageDialog.Add(ShowMessage.GetErrorMessage(MessageError.ErrorBRW069, null));
                        }

                        var msgDialogViewModel = new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode, null, vmMessageDialog, "閉じる");

                        //API結果エラー
                        this.Messenger.Raise(new TransitionMessage(msgDialogViewModel, "ProgressBarDialog"));

                        return;
                    }

                    // メッセージダイアログ 準備
                    var vmInfoMessageDialog = new List<string>();

                    // Reached only when no exception occurred and the status is below 400.
                    vmInfoMessageDialog.Add(ShowMessage.GetInfoMessage(MessageInformation.InfoBRM003));

                    // The button is labelled for returning to the login screen. After this dialog
                    // is raised the reissue window closes with the same message CloseCommand uses.
                    var infoMsgDialogVM = new ProgressBarDialogViewModel(ProgressBarDialogViewModel.DialogMode.ShowMessageMode
                                                                                                    , null
                                                                                                    , vmInfoMessageDialog
                                                                                                    ,"ログイン画面へ");
                    // メッセージダイアログ 表示
                    this.Messenger.Raise(new TransitionMessage(infoMsgDialogVM, "ProgressBarDialog"));

                    //処理成功した場合ログイン画面を表示する。
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
                }
            });
            #endregion
        }
    }
}
