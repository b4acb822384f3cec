/*
 * Backs the project basic-information screen. It loads one project record through
 * ProjectBaseServices, edits it through the ProjectBases property, and saves it, deletes it or
 * hands over to the details screen C_2. The parameterized constructor stores how the screen was
 * opened and the project ID, then Initialize loads the data; the parameterless one does neither.
 * Load, save and delete run the service call on a task and handle the result in a continuation,
 * which uses CurrentDispatcher for messages and tab work. Results for the caller are published
 * under a key made from the parent and own window names.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Infragistics.Windows.Controls;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.SettingValues;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件：基本情報
    /// </summary>
    public class C_1ViewModel : ViewModelBase
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ（デザイン時使用）
        /// </summary>
        public C_1ViewModel() { }

        /// <summary>
        /// コンストラクタ（画面間連携対応版）
        /// </summary>
        /// <param name="paramProcessingFlag">処理区分（0:新規 1:参照 2:検索から）</param>
        /// <param name="paramId">案件ID</param>
        /// <param name="paramParentName">呼び出し元画面名</param>
        public C_1ViewModel(int? paramProcessingFlag, int? paramId, String paramParentName)
        {
            // Captured here so that continuations, which may run off the UI thread, can marshal
            // dialogs and tab changes back to it.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            // The ID goes into the object created by the property initializer, which exists before
            // this body runs. Initialize has to come after this line because loading reads the ID.
            this._projectBases.id = paramId;
            this.parentWindowName = paramParentName;

            this.Initialize();
        }
        #endregion

        #region 項目
        /// <summary>
        /// 画面を初期化
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // 処理区分が未設定の場合は何もしない。
                if (this.ProcessingFlag == null)
                {
                    // openParam is created only past this point, so OpenNewParamTab depends on a
                    // non-null flag having been given here.
                    return;
                }

                // タブ起ち上げ用の必要項目を設定。
                this.openParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = DetailsWindowName
                };

                // 処理状態から使用可否を初期化
                if (this.ProcessingFlag == (int)ProcessingFlagsEnum.Search || this.ProcessingFlag == (int)ProcessingFlagsEnum.New)
                {
                    // New and Search openings start with Delete and Details disabled. Any other
                    // non-null flag enables both until a save or a delete changes them.
                    this.IsEnableDelete = false;
                    this.IsEnableDetails = false;
                }
                else
                {
                    this.IsEnableDelete = true;
                    this.IsEnableDetails = true;
                }

                // ProjectBasesSearch clears the busy flag, either at once for a new record or in
                // its continuation after the fetch.
                IsBusy = true;
                ProjectBasesSearch();
            }
            catch (Exception e)
            {
                // ログ
                this.Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// Starts as an empty object so the constructor can write the ID before anything is loaded.
        /// </summary>
        private ProjectBases _projectBases { get; set; } = new ProjectBases();

        private bool _isEnableDelete = false;
        private bool _isEnableDetails = false;

        /// <summary>
        /// 保存せずに閉じた時に返す戻り値区分
        /// </summary>
        private int _returnType = 9;
        /// <summary>
        /// Name of the calling window; it is the first half of the key SetReturnProperty publishes
        /// under.
        /// </summary>
        private string parentWindowName = string.Empty;
        #endregion

        #region 画面遷移

        // 自WindowName
        private const string MyWindowName = "C_1";
        // 遷移後WindowName
        private const string DetailsWindowName = "C_2";
        /// <summary>
        /// 新規・検索以外で開いた画面はこの名前で閉じる
        /// </summary>
        private const string ReferenceWindowName = "C_1_";

        private ViewModelCommand _saveCommand;
        private ViewModelCommand _saveAndCloseCommand;
        private ViewModelCommand _saveAndMoveCommand;
        private ViewModelCommand _deleteCommand;
        private ViewModelCommand _closeCommand;
        #endregion

        #region コマンド

        #region 保存コマンド
        /// <summary>
        /// 保存コマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new ViewModelCommand(() => SaveButtonAction(false), SaveCommand_CanExecute);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// 保存/閉じるコマンド
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    _saveAndCloseCommand = new ViewModelCommand(() => SaveButtonAction(true), SaveCommand_CanExecute);
                }
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 保存/明細へ移動コマンド
        /// </summary>
        public ViewModelCommand SaveAndMoveCommand
        {
            get
            {
                if (_saveAndMoveCommand == null)
                {
                    // Unlike the two save commands this one has no CanExecute, so it can be
                    // clicked without permission, and SaveButtonAction then only opens the details
                    // screen.
                    _saveAndMoveCommand = new ViewModelCommand(() => SaveButtonAction(false, true));
                }
                return _saveAndMoveCommand;
            }
        }

        /// <summary>
        /// 上部「登録」ボタンの挙動
        /// </summary>
        /// <param name="isForceClose">保存後に閉じる</param>
        /// <param name="isForceDetail">保存後に明細へ移動する</param>
        private void SaveButtonAction(bool isForceClose, bool isForceDetail = false)
        {
            AddOperationLog(MyWindowName, "Save", FormTitle + "登録");
            // The log comes first, so clicks ignored while busy are still recorded.
            if (IsBusy) return;

            // 変更がなく明細へ移動する場合は保存しない
            if (!_projectBases.IsChanged && isForceDetail)
            {
                // Moving to details with no edits skips validation, numbering and the post.
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            // 操作権限がない場合は明細へ移動する
            if (!IsCanControlCheck())
            {
                // Without permission, the action opens the details screen instead of saving.
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            // 実績確定日がセットされている場合は登録しない
            if (_projectBases.confirmed_date != null)
            {
                // A record with a confirmed date is never saved here; every button variant again
                // just opens the details screen.
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            DialogResult dialogResult;
            if (isForceDetail && !_projectBases.IsChanged)
            {
                dialogResult = DialogResult.Yes;
            }
            else
            {
                // Any answer other than Yes to the Q0003 confirmation drops the save.
                dialogResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "案件基本情報", "登録" }, MessageBoxDefaultButton.Button1);
            }

            if (dialogResult == DialogResult.Yes)
            {
                ProjectBasesSave(isForceClose, isForceDetail);
            }
        }

        /// <summary>
        /// 内容の保存コマンドが実行可能かを判定します。
        /// </summary>
        private bool SaveCommand_CanExecute()
        {
            // The same check also drives the Delete command's enabled state directly.
            return IsCanControlCheck();
        }
        #endregion

        #region 削除コマンド
        /// <summary>
        /// 削除コマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(MyWindowName, "Delete", FormTitle + "削除");
                        // ProjectBasesDelete itself returns early for an unsaved record or a No in
                        // its confirmation dialog.
                        ProjectBasesDelete();
                    }, IsCanControlCheck);
                }
                return _deleteCommand;
            }
        }
        #endregion

        #region 閉じるコマンド
        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // _returnType keeps its unsaved default until a successful save sets it to
                        // Regist, so the caller can tell whether this session saved. The tab name
                        // given to CloseClick follows how the screen was opened: C_1 for New and
                        // Search, C_1_ for any other flag.
                        SetReturnProperty(_returnType, ProcessingFlag);

                        // 開き方により閉じるタブ名が異なる
                        if (ProcessingFlag == (int)ProcessingFlagsEnum.New || ProcessingFlag == (int)ProcessingFlagsEnum.Search)
                            CloseClick(MyWindowName);
                        else
                            CloseClick(ReferenceWindowName);
                    });
                }
                return _closeCommand;
            }
        }
        #endregion

        /// <summary>
        /// 編集中かを判定する。
        /// </summary>
        public override bool IsEditing()
        {
            // Only a loaded object with IsChanged set counts as editing; OpenNewParamTab uses this
            // to ask before discarding.
            return _projectBases != null && _projectBases.IsChanged;
        }
        #endregion

        #region Events
        /// <summary>
        /// 案件基本情報を取得する（IDなしは新規）
        /// </summary>
        public void ProjectBasesSearch()
        {
            // A null or zero ID means a new project, so nothing is fetched. The staff field is
            // prefilled from the first connection of the logged-in user, when there is one.
            if (_projectBases.id == null || _projectBases.id == 0)
            {
                // ログインユーザーに紐づく自社担当者を初期値に設定する。
                m_login_users loginUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (loginUser?.m_login_user_connections != null && loginUser.m_login_user_connections.Any())
                {
                    ProjectBases.m_own_company_staff_id = loginUser.m_login_user_connections.FirstOrDefault().m_own_company_staff_id;
                }
                // This is reset after the prefill so the default staff is not treated as an
                // unsaved edit.
                ProjectBases.IsChanged = false;
                IsBusy = false;
                return;
            }

            ProjectBaseServices services = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();
            // The fetch writes into the captured result, and the continuation reads it only after
            // the task has finished.
            var taskProjectBase = Task.Run(async () =>
            {
                result = await services.GetProjectBaseByIdAsync(_projectBases.id);
            });
            Task.WhenAll(new Task[] { taskProjectBase }).ContinueWith((resultTask) =>
            {
                // A faulted task shows E0070. A status of 400 or more shows the search failure
                // message followed by the server's error text, or E0070 when that text is empty.
                // Anything else is applied to the screen.
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                }
                else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                    errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070, null) : result.ErrorMessage);
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                }
                else
                {
                    SetProjectBases(result.ResponseBody);
                }
                // Reached after any of the three branches completes normally, so the screen
                // becomes usable again even after a failed load.
                IsBusy = false;
            });
        }

        /// <summary>
        /// 取得した案件基本情報を画面に展開する。
        /// </summary>
        private void SetProjectBases(string body)
        {
            // 0件の場合は空のデータをセットする。
            if ("[]".Equals(body))
            {
                // An exact empty JSON array means no record: a fresh object replaces the current
                // one, and the title and IsChanged below are left alone.
                ProjectBases = new ProjectBases();
                return;
            }

            try
            {
                // The body may hold one object or an array. Trying an object first and falling
                // back to a list on any exception handles both, and the first element of a
                // non-empty array is taken.
                ProjectBases = JsonConvert.DeserializeObject<ProjectBases>(body);
            }
            catch
            {
                var responseList = JsonConvert.DeserializeObject<List<ProjectBases>>(body);
                // A null or empty list leaves ProjectBases as it was before this call.
                if (responseList != null && responseList.Count > 0)
                {
                    ProjectBases = responseList.FirstOrDefault();
                }
            }
            ProjectBases.IsChanged = false;
            FormTitle = ProjectBases.project_name;
        }

        /// <summary>
        /// 案件基本情報を保存する
        /// </summary>
        /// <param name="isForceClose">保存後に閉じる</param>
        /// <param name="isForceDetail">保存後に明細へ移動する</param>
        public void ProjectBasesSave(bool isForceClose, bool isForceDetail = false)
        {
            // Model validation errors are shown together and stop the save before any number is
            // taken or IsBusy is set.
            List<string> errMsgList = _projectBases.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList);
                return;
            }

            // 案件コードは未採番の時だけ採番する
            if (string.IsNullOrWhiteSpace(_projectBases.project_code))
            {
                CommonUtility util = new CommonUtility();
                var taskProjectCode = Task.Run(async () =>
                {
                    // A code is numbered only when it is blank, so saving an existing project
                    // again keeps its code.
                    _projectBases.project_code = await util.GetNumberingAsync(NumberingEnum.Type.ProjectNo);
                });
                // This blocks the calling thread for at most the WaitTaskAll timeout. If the code
                // is still empty afterwards, the method returns without posting, and IsBusy has
                // not been set yet.
                Task.WaitAll(new Task[] { taskProjectCode }, (int)TimeoutsEnum.WaitTaskAll);
                if (string.IsNullOrEmpty(_projectBases.project_code))
                    return;
            }

            // Set only after validation and numbering, and cleared at the end of the continuation.
            IsBusy = true;
            ProjectBaseServices services = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();
            var taskSave = Task.Run(async () =>
            {
                result = await services.PostProjectBaseAsync(_projectBases);
            });
            Task.WhenAll(new Task[] { taskSave }).ContinueWith((resultTask) =>
            {
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                }
                else if (result.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    // 404 is tested before the general branch for 400 and above because it also
                    // falls in that range; it gets its own message, E0067.
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0067)));
                }
                else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録・更新" }));
                    errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070, null) : result.ErrorMessage);
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                }
                else
                {
                    // The record from the response replaces the edited one, so the ID passed to
                    // SetUid below comes from the server. IsChanged is then reset on this new
                    // object.
                    ProjectBases = JsonConvert.DeserializeObject<ProjectBases>(result.ResponseBody);
                    IsEnableDelete = true;
                    IsEnableDetails = true;
                    _projectBases.IsChanged = false;

                    CurrentDispatcher.Invoke(new Action(() => SetUid(MyWindowName, ProjectBases.id)));

                    // タブを閉じた時に、一覧リフレッシュするための処理。
                    _returnType = (int)ShowMessageReturnTypeEnum.Regist;
                    // After a save the return code becomes Regist and the saved model is
                    // published. A later close republishes Regist without the model.
                    SetReturnProperty(_returnType, ProcessingFlag, _projectBases);

                    if (!isForceDetail)
                    {
                        // The I0001 success message is skipped when moving on to details.
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001)));
                    }

                    // 呼び出し元（コード名称ボックス等）がある場合は保存後に閉じる
                    if (isForceClose || IsFromDialog)
                    {
                        // Closing takes precedence: with isForceClose or IsFromDialog the tab
                        // closes, even when details were requested.
                        CurrentDispatcher.Invoke(new Action(() => CloseClick(MyWindowName)));
                    }
                    else if (isForceDetail)
                    {
                        CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                    }
                }
                // Cleared after any result branch that completes normally.
                IsBusy = false;
            });
        }

        /// <summary>
        /// 案件基本情報を削除する
        /// </summary>
        public void ProjectBasesDelete()
        {
            // An unsaved record, with an ID that is null or not positive, has nothing to delete,
            // so the method returns silently.
            if (_projectBases.id == null || _projectBases.id <= 0)
            {
                return;
            }

            if (ShowMessage.OpenDeleteConfirmDialg("案件基本情報") == DialogResult.No)
            {
                return;
            }

            ProjectBaseServices services = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();
            // Busy is set only after confirmation, so cancelling leaves the screen idle.
            IsBusy = true;
            var taskDelete = Task.Run(async () =>
            {
                // The service takes a list of IDs; this screen always sends exactly one.
                result = await services.DeleteProjectBases(new List<int?> { _projectBases.id });
            });
            Task.WhenAll(new Task[] { taskDelete }).ContinueWith((resultTask) =>
            {
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                }
                else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                    errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070, null) : result.ErrorMessage);
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                }
                else
                {
                    // After deletion the screen holds an empty object with both buttons disabled
                    // and Delete published as the return code. After I0001 is shown, the tab is
                    // closed with CloseClick's default name.
                    ProjectBases = new ProjectBases();
                    IsEnableDelete = false;
                    IsEnableDetails = false;
                    _projectBases.IsChanged = false;

                    SetReturnProperty((int)ShowMessageReturnTypeEnum.Delete, ProcessingFlag);
                    CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001)));
                    CurrentDispatcher.Invoke(new Action(() => CloseClick()));
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// 明細（C_2）を開く
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // Reset to C_2 because the reflection below builds both type names from it.
            this.openParam.windowName = DetailsWindowName;

            // 編集中は破棄の確認をする
            if (IsEditing() &&
                 ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == DialogResult.No)
            {
                // Answering No leaves the user on this screen with the edits intact.
                return;
            }

            // 既存の案件は自分のタブを明細と入れ替える
            List<TabItemEx> getDeleteTabItemExList = null;
            bool alreadyExistFlag = false;
            if (_projectBases.id != null)
            {
                // For a saved project the selected tab is remembered for removal, so the details
                // screen replaces it; an unsaved project keeps its tab.
                getDeleteTabItemExList = ViewModelBase.Tabs.Where(w => w.IsSelected == true).ToList();
                // If a C_2 tab for this project already exists, no new one is created, but the
                // remembered tab is still removed below.
                alreadyExistFlag = checkSameTabExist(DetailsWindowName, _projectBases.id);
            }

            if (!alreadyExistFlag)
            {
                try
                {
                    // This resolves PeldeRel.ViewModels.C_2ViewModel and PeldeRel.Views.C_2Window;
                    // Type.GetType returns null when a name does not resolve.
                    Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                    Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                    // AddNew opens C_2 as New with no ID; any other return type opens it as
                    // Reference with this project's ID. C_1 is passed as the parent name in both
                    // cases.
                    object[] args = new object[] { returnType == SystemSettingEnum.ReturnType.AddNew ? (int)ProcessingFlagsEnum.New : (int)ProcessingFlagsEnum.Reference,
                                                   returnType == SystemSettingEnum.ReturnType.AddNew ? null : _projectBases.id,
                                                   MyWindowName
                    };

                    // The casts to C_2Window and C_2ViewModel tie this code to the details screen
                    // whatever openParam.windowName holds.
                    var view = (C_2Window)Activator.CreateInstance(viewType);
                    var viewModel = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, args, null);
                    // 明細が初期化できなかった場合は遷移元を閉じない
                    if (((C_2ViewModel)viewModel).IsInitialize)
                    {
                        view.DataContext = viewModel;
                        OpenTabWithParam(openParam.windowName, view, false, _projectBases.id, _projectBases.project_name);
                    }
                    else
                    {
                        // Clearing the list keeps this tab open when C_2 reports that it did not
                        // initialize.
                        getDeleteTabItemExList = null;
                    }
                }
                catch (Exception e)
                {
                    this.Logger.Error(e.StackTrace + ":" + e.Message);
                }
            }

            // 遷移元のタブを閉じる。
            if (getDeleteTabItemExList != null && getDeleteTabItemExList.Count() > 0)
            {
                // Only the first remembered tab is removed; it was captured before the new tab was
                // opened.
                ViewModelBase.Tabs.Remove(getDeleteTabItemExList.First());
            }
        }

        /// <summary>
        /// 返却値を戻すメソッド
        /// </summary>
        /// <param name="returnCode"></param>
        /// <param name="processFlag"></param>
        void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // ReturnModel is replaced on each call and stored in the shared CurrentProperties
            // dictionary under the caller's window name, a pipe, then C_1. Each later call
            // overwrites the same key.
            ReturnModel =
                new Models.Common.CommonPageDataCollection
                {
                    ReturnCode = returnCode,
                    ProcessingFlag = processFlag,
                    DataClass = model,
                };

            // 呼び出し元向けに返却値を保持する。
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = ReturnModel;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 案件基本情報
        /// </summary>
        public ProjectBases ProjectBases
        {
            get { return _projectBases; }
            set
            {
                // With no equality check, every assignment, even of the same object, raises
                // notifications for ProjectBases and for SelectedStatus, which reads its status.
                _projectBases = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(SelectedStatus));
            }
        }

        /// <summary>
        /// ステータスの選択肢（表示名/値）
        /// </summary>
        public System.Collections.IEnumerable StatusDataSource { get; } = EnumHelper.ToCollection(typeof(ProjectSlipEnum.Status));

        /// <summary>
        /// 選択しているステータス
        /// </summary>
        public int? SelectedStatus
        {
            // This reads and writes status on the current object, so it has to be re-announced
            // whenever ProjectBases is replaced; values are stored as byte.
            get { return _projectBases?.status; }
            set
            {
                _projectBases.status = (byte?)value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 削除ボタンの使用可否
        /// </summary>
        public bool IsEnableDelete
        {
            get { return _isEnableDelete; }
            set
            {
                _isEnableDelete = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 明細ボタンの使用可否
        /// </summary>
        public bool IsEnableDetails
        {
            get { return _isEnableDetails; }
            set
            {
                _isEnableDetails = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
