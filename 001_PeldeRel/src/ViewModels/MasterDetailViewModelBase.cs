/*
 * Shared base for single-record master maintenance screens, where a subclass supplies the model
 * type, validation, id handling and the three service calls. The full constructor stores the
 * window names, processing flag and id, then Initialize either starts change listening on an empty
 * model or calls Search, which loads the record and passes the response body to SetModel. Search,
 * Save and Delete share one pattern: the service call runs on a pool task, a continuation sorts
 * the outcome by exception and status code, and UI work is marshalled through CurrentDispatcher.
 * SetReturnProperty publishes the outcome for the parent window under a key built from the parent
 * and current window names.
 */
using PeldeRel.Common;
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// マスタ登録画面（Y_1_3_2 部門・Y_1_5_2 銀行）のViewModelの基底
    /// 画面ごとに異なるのはモデルの型、必須項目、呼び出すサービスと名称だけ
    /// </summary>
    public abstract class MasterDetailViewModelBase<TModel> : ViewModelBase where TModel : class, new()
    {
        #region フィールド
        /// <summary>
        /// 削除ボタン活性/非活性設定用変数
        /// </summary>
        private bool _isEnableDelete;

        /// <summary>
        /// ロード時コマンド
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 保存ボタンクリック時コマンド
        /// </summary>
        private ViewModelCommand _saveCommand;

        /// <summary>
        /// 続けて登録ボタンクリック時コマンド
        /// </summary>
        private ViewModelCommand _continueToSaveCommand;

        /// <summary>
        /// 保存して終了ボタンクリック時コマンド
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;

        /// <summary>
        /// 削除ボタンクリック時コマンド
        /// </summary>
        private ViewModelCommand _deleteCommand;

        /// <summary>
        /// 終了ボタンクリック時コマンド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 当画面名
        /// </summary>
        private readonly string myWindowName;

        /// <summary>
        /// 参照画面名
        /// </summary>
        private readonly string referenceWindowName;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>VisualStudioのデザイナを使用する場合に必要</remarks>
        protected MasterDetailViewModelBase(string windowName, string referenceName)
        {
            // This constructor only stores the window names; it neither captures the dispatcher
            // nor runs Initialize.
            myWindowName = windowName;
            referenceWindowName = referenceName;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="windowName">当画面名</param>
        /// <param name="referenceName">参照画面名</param>
        /// <param name="paramProcessingFlag">遷移元の処理フラグ</param>
        /// <param name="paramId">選択された行のid</param>
        /// <param name="paramParentName">親画面</param>
        protected MasterDetailViewModelBase(string windowName, string referenceName, int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // The base constructor body runs before the derived constructor body, so the Model
            // read by SetId below must already be available from the subclass's field
            // initializers.
            myWindowName = windowName;
            referenceWindowName = referenceName;
            //画面表示初期化処理
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 遷移元の処理フラグを保持
            this.ProcessingFlag = paramProcessingFlag;
            // idを保持
            SetId(Model, paramId);
            // Used as the first half of the key under which SetReturnProperty stores the result
            // for the parent window.
            parentWindowName = paramParentName;

            // Called last because Initialize branches on the processing flag and on the id stored
            // in Model.
            Initialize();
        }
        #endregion

        #region メソッド - Initialize

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            // 処理フラグがnullの場合
            if (ProcessingFlag == null)
            {
                // With no processing flag nothing is loaded and IsBusy is left untouched.
                return;
            }

            // The read-only check runs on a pool thread and is not awaited, so the steps below
            // continue at once.
            Task.Run(() =>
            {
                // 参照専用判定処理
                AfterOpenReadOnlyCheck( "保存");
            });

            // 処理フラグが コピー、新規の場合
            if (ProcessingFlag == (int)ShoriFlag.Copy
                || ProcessingFlag == (int)ShoriFlag.Insert)
            {
                // Copy and insert start without a deletable record, so delete is disabled; the
                // busy flag is cleared below or when Search finishes.
                this.IsBusy = true;
                // 削除ボタンの活性フラグを非活性に
                IsEnableDelete = false;
            }
            else
            {
                // Any other flag, such as update, opens an existing record, so delete is enabled
                // while the record loads.
                this.IsBusy = true;
                // 削除ボタンの活性フラグを活性に
                IsEnableDelete = true;
            }

            // 登録対象情報が存在するかのチェック
            if (IsNew(Model))
            {
                // 変更検知処理
                SetListner();
                // An empty model needs no server call, so busy is cleared here and Search is
                // skipped.
                this.IsBusy = false;
                return;
            }

            // 検索実行
            Search();
        }
        #endregion

        #region コマンド - Load
        /// <summary>
        /// ロード時コマンド取得
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The loaded command is created once and does nothing when executed.
                if (this._loadedCommand == null)
                    this._loadedCommand = new ViewModelCommand(() =>
                    {
                    });
                return _loadedCommand;
            }
        }
        #endregion

        #region コマンド - Save

        /// <summary>
        /// SaveButtonAction
        /// </summary>
        /// <param name="isReturnToPrevScreen">遷移前画面に表示内容を反映させる 表示=true / 非表示=false</param>
        /// <param name="isForceClose">画面を強制終了する 表示せずに終了 = true / 表示して開いたまま = false</param>
        private void SaveButtonAction(bool isReturnToPrevScreen, bool isForceClose)
        {
            //登録ログを残すメソッド呼び出し
            AddOperationLog(myWindowName, "Save", this.FormTitle + "登録");
            //非busy時に、Saveメソッドを呼び出す。
            if (!this.IsBusy)
            {
                // Save runs only when no other call is in progress; the log entry is written
                // either way.
                this.Save(isReturnToPrevScreen, isForceClose);
            }
        }

        /// <summary>
        /// 保存ボタンクリック時コマンド取得
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // The button is enabled only while the subclass's required-field check and
                // IsCanControlCheck both pass; RaiseCanExecuteChanged makes WPF evaluate this
                // again.
                if (this._saveCommand == null)
                    this._saveCommand = new ViewModelCommand(
                        // 処理
                        () => SaveButtonAction(true, false),
                        // IsEnabled制御
                        () => IsCanExecValidateCheck() && IsCanControlCheck());
                return _saveCommand;
            }
        }

        /// <summary>
        /// 続けて登録ボタンクリック時コマンド取得
        /// </summary>
        public ViewModelCommand ContinueToSaveCommand
        {
            get
            {
                // This command prepares a blank form rather than saving: after a confirmation when
                // edits are pending, it replaces Model and passes its serialized form to SetModel,
                // so listeners, the changed flag and command states are reset the same way as
                // after a load.
                if (this._continueToSaveCommand == null)
                    this._continueToSaveCommand = new ViewModelCommand(
                        // 処理
                        () =>
                        {
                            // 編集中判定
                            if (IsEditing())
                            {
                                // 編集中の時、確認を表示
                                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                {
                                    // 処理を終了
                                    return;
                                }
                            }

                            // 値のクリア処理
                            Model = new TModel();
                            //初期化
                            SetModel(JsonConvert.SerializeObject(Model));
                            // 変更検知処理
                            SetListner();

                            //削除ボタンは非活性にして、保存ボタンを押下できる状態にする
                            IsEnableDelete = false;
                            // SetModel has just enabled delete, so it is disabled again above, and
                            // the save commands are refreshed because their validity depends on
                            // the new empty model.
                            RaiseCanExecuteChanged();
                        },
                        // IsEnabled制御
                        () => IsEnabledExtraSaveButton && IsCanControlCheck());
                return _continueToSaveCommand;
            }
        }

        /// <summary>
        /// 保存して終了ボタンクリック時コマンド取得
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                // Passes isForceClose so the window closes after a successful save; it is disabled
                // when the screen is opened as a dialog.
                if (this._saveAndCloseCommand == null)
                    this._saveAndCloseCommand = new ViewModelCommand(
                        // 処理
                        () => SaveButtonAction(false, true),
                        // IsEnabled制御
                        () => IsEnabledExtraSaveButton && IsCanExecValidateCheck() && IsCanControlCheck());
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 続けて登録・保存して終了ボタンのIsEnabled制御用プロパティ
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            // ダイアログでの呼び出し 時は非活性
            get { return !IsFromDialog; }
        }
        #endregion

        #region コマンド - Delete
        /// <summary>
        /// 削除ボタンクリック時コマンド取得
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // Enablement here depends only on IsCanControlCheck; Delete itself returns at once
                // for an unregistered model.
                if (this._deleteCommand == null)
                    this._deleteCommand = new ViewModelCommand(
                        // 処理
                        () =>
                        {
                            //登録ログを残すメソッド呼び出し
                            AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");
                            //非busy時に、Deleteメソッドを呼び出す。
                            if (!this.IsBusy)
                            {
                                // DB更新処理
                                Delete();
                            }
                        },
                        // IsEnabled制御
                        () => IsCanControlCheck());
                return _deleteCommand;
            }
        }
        #endregion

        #region コマンド - Close

        /// <summary>
        /// 終了ボタンクリック時コマンド取得
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // The stored return code stays Close unless a save has succeeded, in which case it
                // is Save, so the parent can tell whether to refresh. With the insert flag this
                // window is closed; with any other flag the reference window is closed.
                if (this._closeCommand == null)
                    this._closeCommand = new ViewModelCommand(() =>
                    {
                        // 戻りproperty設定
                        this.SetReturnProperty(_returnType, ProcessingFlag);

                        // 処理フラグで閉じる画面を変える
                        if (ProcessingFlag == (int)ShoriFlag.Insert)
                        {
                            // 当画面を閉じる
                            CloseClick(myWindowName);
                        }
                        else
                        {
                            // 参照画面を閉じる
                            CloseClick(referenceWindowName);
                        }
                    });
                return _closeCommand;
            }
        }

        #endregion

        #region メソッド - 編集中判定
        /// <summary>
        /// 編集中判定
        /// </summary>
        /// <returns>編集中ならtrue</returns>
        public override bool IsEditing()
        {
            // A null model never counts as being edited, so callers can skip the edit
            // confirmation.
            return Model != null && IsChanged(Model);
        }
        #endregion

        #region SetReturnProperty 戻り値の設定
        /// <summary>
        /// 戻り値の設定
        /// </summary>
        /// <param name="returnCode">戻り処理フラグ</param>
        /// <param name="processFlag">親画面の遷移元処理フラグ</param>
        /// <param name="model">戻り値データ</param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // DataClass is null for close and delete results, and holds the saved model only when
            // a dialog returns after saving.
            var _dc = new CommonPageDataCollection
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model,
            };

            // 呼び出し先画面の戻り値格納
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + myWindowName] = _dc;
            // The same collection is also exposed through ReturnModel for callers that read the
            // view model directly.
            ReturnModel = _dc;
        }
        #endregion

        #region プロパティ - モデル
        /// <summary>
        /// 画面のモデル（画面ごとのモデルプロパティ）
        /// </summary>
        protected abstract TModel Model { get; set; }

        /// <summary>
        /// 画面のモデルのプロパティ名
        /// </summary>
        protected abstract string ModelPropertyName { get; }
        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// 削除・登録の確認メッセージに出す名称
        /// </summary>
        protected abstract string ItemName { get; }

        /// <summary>
        /// モデルのidを設定する
        /// </summary>
        protected abstract void SetId(TModel model, int? id);

        /// <summary>
        /// 未登録（削除・検索の対象が無い）かの判定
        /// </summary>
        protected abstract bool IsNew(TModel model);

        /// <summary>
        /// 検索するidが無いかの判定
        /// </summary>
        protected abstract bool HasNoId(TModel model);

        /// <summary>
        /// モデルが変更されているか
        /// </summary>
        protected abstract bool IsChanged(TModel model);

        /// <summary>
        /// モデルの変更フラグを設定する
        /// </summary>
        protected abstract void SetChanged(TModel model, bool value);

        /// <summary>
        /// モデルの更新者と更新日時を保持する
        /// </summary>
        protected abstract void SetLastUpdIdFrom(TModel model);

        /// <summary>
        /// 登録可能かの判定
        /// </summary>
        protected abstract bool IsRegistValid(TModel model);

        /// <summary>
        /// 登録前の入力チェック
        /// </summary>
        protected abstract List<string> RegistValid(TModel model);

        /// <summary>
        /// idでモデルを取得する
        /// </summary>
        protected abstract Task<ApiResultModel> GetByIdAsync(TModel model);

        /// <summary>
        /// モデルを登録する
        /// </summary>
        protected abstract Task<ApiResultModel> PostAsync(TModel model);

        /// <summary>
        /// モデルを削除する
        /// </summary>
        protected abstract Task<ApiResultModel> DeleteAsync(TModel model);
        #endregion

        #region プロパティ - isEnableDelete
        /// <summary>
        /// 削除ボタン活性/非活性設定プロパティ
        /// </summary>
        public bool IsEnableDelete
        {
            get { return _isEnableDelete; }
            set
            {
                if (_isEnableDelete == value)
                    return;
                _isEnableDelete = value;
                // Raised only when the value actually changes, because of the equality check
                // above.
                RaisePropertyChanged("IsEnableDelete");
            }
        }

        /// <summary>
        /// 戻り値フラグ プロパティ
        /// </summary>
        private int _returnType { get; set; } = (int)_ModalReturnResultFlag.Close;
        #endregion

        #region プロパティ - parentWindowName
        /// <summary>
        /// 親画面名
        /// </summary>
        private string parentWindowName { get; set; } = string.Empty;
        #endregion

        #region RaiseCanExecuteChanged
        /// <summary>
        /// 各イベント実行可否判定
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            //Saveコマンド実行可否判定
            SaveCommand.RaiseCanExecuteChanged();
            //続けて登録コマンド実行可否判定
            ContinueToSaveCommand.RaiseCanExecuteChanged();
            //SaveAndCloseコマンド実行可否判定
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region SetListener

        /// <summary>
        /// 変更検知プロパティ欄
        /// </summary>
        protected abstract void SetListner();
        #endregion

        #region Searchリスト
        /// <summary>
        /// get model by id list
        /// </summary>
        public void Search()
        {
            //Idが存在するか
            if (HasNoId(Model))
            {
                // A model without an id has nothing to load, so Search returns before any request
                // is made.
                return;
            }
            //検索
            var result = new ApiResultModel();
            // The awaited result is written into the captured local, which the continuation reads
            // only after this task has finished.
            var task1 = Task.Run(async () => { result = await GetByIdAsync(Model); });
            // WhenAll over one task simply wraps it, and the continuation runs whether the call
            // succeeded or faulted.
            Task.WhenAll(task1)
                  .ContinueWith((resultTask) =>
                  {
                      // 完了していなければ終了
                      if (!resultTask.IsCompleted)
                      {
                          return;
                      }
                      // An exception from the service call is shown as the general E0070 error; no
                      // status code is checked then.
                      if (resultTask.IsFaulted || resultTask.Exception != null)
                      {
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // システムエラー                            
                              ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                          });
                      }
                      else if (result.StatusCode >= (int)HTTP_STATUS_CODE.SERVER_ERROR)
                      {
                          // Server errors are tested first because a server-error code also
                          // satisfies the client-error comparison below.
                          var errMsgList = new List<string>();
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                          errMsgList.Add(result.ErrorMessage);
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else if (result.StatusCode >= (int)HTTP_STATUS_CODE.CLIENT_ERROR)
                      {
                          var errMsgList = new List<string>();
                          // The client-error message carries the status code, followed by the
                          // server's message or, when that is empty, the E0070 text.
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString()));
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
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else
                      {
                          // オブジェクトへ格納処理
                          SetModel(result.ResponseBody);
                      }

                      // Busy is cleared on every path that reaches this point, directly from the
                      // continuation thread.
                      IsBusy = false;
                  });
        }
        #endregion

        #region テーブルオブジェクトセット
        /// <summary>
        /// テーブルオブジェクトをセット
        /// </summary>
        /// <param name="body"></param>
        private void SetModel(string body)
        {
            // An exact empty JSON array means no record matched; a fresh model is set and the
            // method returns before listeners, flags or notifications are updated.
            if ("[]".Equals(body))
            {
                Model = new TModel();
                return;
            }
            try
            {
                // An object body deserializes directly; an array body throws here, and the catch
                // then takes the first element of the list.
                Model = JsonConvert.DeserializeObject<TModel>(body);
            }
            catch
            {
                // If the body is neither an object nor a non-empty list, Model keeps its previous
                // value, and the steps below run against that value.
                List<TModel> result = JsonConvert.DeserializeObject<List<TModel>>(body);
                if (result != null && result.Count > 0)
                {
                    Model = result.FirstOrDefault();
                }
            }


            // 更新者と更新日時を保持
            SetLastUpdIdFrom(Model);

            //変更監視のリスナーにセット
            SetListner();

            // The changed flag is cleared after the listener is attached, so the freshly loaded
            // values count as unedited.
            SetChanged(Model, false);

            // A model that came from the server is a stored record, so delete becomes available.
            IsEnableDelete = true;
            // The subclass supplies the property name, so the view rebinds to the new model
            // instance, and the save commands are then re-evaluated.
            this.RaisePropertyChanged(ModelPropertyName);
            RaiseCanExecuteChanged();
        }
        #endregion

        #region Saveボタン押下、保存実行

        /// <summary>
        /// モデルの saveCommand(Saveボタン)実行可否判定 
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecValidateCheck()
        {
            // 必須チェック >OKならtrue
            return IsRegistValid(Model);
        }

        /// <summary>
        /// Saveメソッド
        /// </summary>
        /// <param name="isReturnToPrevScreen">遷移前画面に表示内容を反映させる 表示=true / 非表示=false</param>
        /// <param name="isForceClose">画面を強制終了する 表示せずに終了 = true / 表示して開いたまま = false</param>
        public void Save(bool isReturnToPrevScreen, bool isForceClose)
        {
            // 登録処理実施確認            
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { ItemName, "登録" }, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                // Answering No in the confirmation cancels the save before any validation.
                return;
            }

            // 必須項目チェック実行
            List<string> errMsgList = RegistValid(Model);
            // エラーがあれば表示し終了
            if (errMsgList.Count > 0)
            {
                // The required-field messages are shown and no request is sent; the save command's
                // CanExecute uses the same subclass rules through IsRegistValid.
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // 追加・更新処理実行
            ApiResultModel result = new ApiResultModel();
            // Here IsBusy is set inside the pool task, just before the post, rather than on the
            // calling thread.
            var task1 = Task.Run(async () =>
            {
                IsBusy = true;
                result = await PostAsync(Model);
            });
            Task.WhenAll(task1)
                  .ContinueWith((resultTask) =>
                  {
                      // 完了していなければ終了
                      if (!resultTask.IsCompleted)
                      {
                          return;
                      }
                      // 失敗しているか
                      if (resultTask.IsFaulted || resultTask.Exception != null)
                      {
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // システムエラー                            
                              ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                          });
                          // The fault path clears busy and returns early; every other outcome
                          // reaches the common reset at the end.
                          IsBusy = false;
                          return;
                      }

                      // The order is server error, then not found, then other client errors, so
                      // not found gets its own message before the broader client-error check.
                      if (result.StatusCode >= (int)HTTP_STATUS_CODE.SERVER_ERROR)
                      {
                          errMsgList = new List<string>();
                          // The server-error message includes the numeric status code followed by
                          // the text used as the operation name.
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, (result.StatusCode).ToString() + " " + "検索"));
                          errMsgList.Add(result.ErrorMessage);
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else if (result.StatusCode == (int)HTTP_STATUS_CODE.NOT_FOUND)
                      {
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // 対象レコードが見つかりません。
                              ShowMessage.ShowErrorMessages(MessageError.E0067, null);                          
                          });
                      }
                      else if (result.StatusCode >= (int)HTTP_STATUS_CODE.CLIENT_ERROR)
                      {
                          errMsgList = new List<string>();
                          // For client errors the status code is followed by the server's message
                          // or, when that is empty, the E0070 text.
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString() + " "));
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
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else
                      {
                          // オブジェクトへ格納処理
                          SetModel(result.ResponseBody);

                          // 正常終了時のメッセージ
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // 保存を完了しました。
                              ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                          });

                          // 成功したので、再表示用戻り値の挿入
                          _returnType = (int)_ModalReturnResultFlag.Save;
                          // 保存成功したので、編集中フラグを元に戻す
                          SetChanged(Model, false);

                          // isForceCloseがtrueならウィンドウを閉じる
                          if (isForceClose)
                          {
                              // With isForceClose the window closes right after the success
                              // message, so the return-to-previous branch is not taken.
                              this.CurrentDispatcher.Invoke(() =>
                              {
                                  // 当画面を閉じる
                                  CloseClick(myWindowName);
                              });
                          }
                          // returnToPrevScreenがtrueなら表示内容を反映させる
                          else if (isReturnToPrevScreen)
                          {
                              // ダイアログの場合
                              if (IsFromDialog)
                              {
                                  //CommonPageDataCollectionにデータをセット
                                  this.CurrentDispatcher.Invoke(() =>
                                  {
                                      // 情報を戻り値にセット
                                      this.SetReturnProperty((int)_ModalReturnResultFlag.Save, ProcessingFlag, Model);
                                      // 当画面のみ閉じる
                                      CloseClick(myWindowName);
                                  });
                              }
                          }
                          // それ以外は入力欄をクリアする
                          else
                          {
                              // Reached only when neither flag is set; the model is replaced with
                              // a blank instance and the saved values are cleared.
                              Model = new TModel();
                          }
                      }
                      // Busy is cleared for success and for every status-code error; the fault
                      // path has already cleared it and returned.
                      IsBusy = false;
                  });
        }
        #endregion

        #region Deleteボタン押下
        /// <summary>
        /// Deleteメソッド
        /// </summary>
        public void Delete()
        {
            // An unregistered model has nothing to delete, so no confirmation is shown.
            if (IsNew(Model))
            {
                // データ未設定時は処理を抜ける
                return;
            }

            // 削除処理実施確認
            if (ShowMessage.OpenDeleteConfirmDialg(ItemName) == DialogResult.No)
            {
                // 処理を終了
                return;
            }

            //Deleteメソッドの定義
            ApiResultModel result = new ApiResultModel();
            // Unlike Save, busy is set on the calling thread before the pool task starts.
            IsBusy = true;
            var task1 = Task.Run(async () => { result = await DeleteAsync(Model); });
            Task.WhenAll(task1)
                  .ContinueWith((resultTask) =>
                  {
                      // 完了していなければ終了
                      if (!resultTask.IsCompleted)
                      {
                          return;
                      }
                      // 失敗しているか
                      if (resultTask.IsFaulted || resultTask.Exception != null)
                      {
                          // システムエラー
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                          });
                      }
                      else if (result.StatusCode >= (int)HTTP_STATUS_CODE.SERVER_ERROR)
                      {
                          var errMsgList = new List<string>();
                          // The server-error message names the delete operation and appends the
                          // server's error text.
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                          errMsgList.Add(result.ErrorMessage);
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else if (result.StatusCode == (int)HTTP_STATUS_CODE.NOT_FOUND)
                      {
                          // A missing record gets its own message, which is why this check comes
                          // before the broader client-error range.
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              ShowMessage.ShowErrorMessages(MessageError.E0067, null);
                          });
                      }
                      else if (result.StatusCode >= (int)HTTP_STATUS_CODE.CLIENT_ERROR)
                      {
                          var errMsgList = new List<string>();
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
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
                              // {0}に失敗しました。
                              ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                          });
                      }
                      else
                      {
                          // 戻りproperty設定
                          this.SetReturnProperty((int)_ModalReturnResultFlag.Delete, ProcessingFlag);
                          // On success the Delete return code is stored for the parent first, then
                          // the completion message is shown and only this window is closed.
                          this.CurrentDispatcher.Invoke(() =>
                          {
                              // 完了メッセージ
                              ShowMessage.ShowInfoMessages(MessageInformation.I0001);

                              // 当画面のみ閉じる
                              CloseClick(myWindowName);
                          });
                      }
                      // Busy is cleared after every outcome of the delete, including a fault.
                      IsBusy = false;
                  });
        }
        #endregion
    }
}
