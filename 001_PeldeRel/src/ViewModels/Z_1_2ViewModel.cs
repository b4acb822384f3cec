/*
 * Loads the single system-settings record when the screen is constructed, shows it, and saves it
 * back after client validation and a confirmation prompt. Both the load and the save run their
 * service call on a pool thread. A ContinueWith then checks for a fault or an HTTP error status
 * and marshals message boxes through the dispatcher captured in the constructor. IsBusy is set
 * before each call and cleared in the continuation, and both commands ignore clicks while it is
 * set. After a successful save the login info is pointed at the saved object and the last-update
 * label is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// システム設定画面のViewModel（原価タブ名・集計区分名・各種件数・機能フラグ）
    /// </summary>
    public class Z_1_2ViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starts as an empty settings object so bindings and IsEditing have something to read
        /// before the load returns. Initialize replaces it only when the server returns a record.
        /// </summary>
        private m_system_settings _systemSetting = new m_system_settings();
        private string _lastUpdater;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_1_2ViewModel()
        {
            // Captured on the constructing thread before Initialize runs. The continuations run on
            // pool threads and need this dispatcher to show message boxes.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.Initialize();
        }

        #endregion Constructor

        #region Initialize

        /// <summary>
        /// システム設定を取得して画面に表示します。
        /// </summary>
        public override void Initialize()
        {
            // Stays true until the continuation finishes, which makes Save and Close ignore clicks
            // during the load.
            this.IsBusy = true;
            var services = new SystemSettingsServices();
            var result = new ApiResultModel();
            // result is assigned inside the task and read in the continuation. If the task faults,
            // result keeps the empty ApiResultModel created above.
            var task = Task.Run(async () =>
            {
                result = await services.GetSystemSettingAsync();
            });
            // ContinueWith runs whether the task succeeded or faulted, so the fault must be tested
            // explicitly before result is used.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsFaulted || result.StatusCode >= 400)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    });
                }
                else
                {
                    // The body is a JSON array and only its first element is used. An empty array
                    // or a null result leaves the current setting in place.
                    var setting = JsonConvert.DeserializeObject<List<m_system_settings>>(result.ResponseBody)?.FirstOrDefault();
                    if (setting != null)
                    {
                        // Cleared so a freshly loaded record does not count as an edit in
                        // IsEditing.
                        setting.IsChanged = false;
                        SystemSetting = setting;
                        SetLastUpdater(setting.updated_at);
                    }
                }
                this.IsBusy = false;
            });
        }

        #endregion Initialize

        #region Binding Command

        private ViewModelCommand _saveCommand;

        /// <summary>
        /// 保存ボタン用Command
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                return this._saveCommand ?? (this._saveCommand = new ViewModelCommand(() =>
                {
                    // The log entry is written before the busy check, so a click ignored while
                    // busy is still logged.
                    AddOperationLog("Z_1_2", "Save", "システム設定保存");
                    if (IsBusy == false)
                    {
                        SaveSystemSetting();
                    }
                }));
            }
        }

        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 閉じるボタン用Command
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
        /// システム設定
        /// </summary>
        public m_system_settings SystemSetting
        {
            get { return _systemSetting; }
            set
            {
                if (_systemSetting == value) return;
                _systemSetting = value;
                RaisePropertyChanged(nameof(SystemSetting));
            }
        }

        /// <summary>
        /// 最終更新日時の表示
        /// </summary>
        public string LastUpdater
        {
            get { return _lastUpdater; }
            set
            {
                if (_lastUpdater == value) return;
                _lastUpdater = value;
                RaisePropertyChanged(nameof(LastUpdater));
            }
        }

        #endregion Binding Property

        #region Methods

        /// <summary>
        /// システム設定の登録処理
        /// </summary>
        private void SaveSystemSetting()
        {
            // Client validation runs first. Any returned message stops the save before both the
            // prompt and the server call, while a null or empty list lets it continue.
            var errors = _systemSetting.RegistValid();
            if (errors != null && errors.Count > 0)
            {
                ShowMessage.ShowMessages(errors, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
            // Only an explicit No cancels; any other dialog result goes on to save.
            var confirmResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "システム設定", "登録" });
            if (confirmResult == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            this.IsBusy = true;
            var services = new SystemSettingsServices();
            var result = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                result = await services.PostSystemSettings(_systemSetting, false);
            });
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsFaulted)
                {
                    //接続エラー
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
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
                    var errMsgList = new List<string>();
                    // The first line inserts the status code and the operation, so a 500 gives
                    // "500 登録". The second line is the server's message, or the connection-error
                    // text when the server sent none.
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " " + "登録"));
                    errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070) : result.ErrorMessage);
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    });
                }
                //登録に成功
                else
                {
                    // ログイン情報のシステム設定も差し替え、以後の画面に反映させる
                    var updated = JsonConvert.DeserializeObject<UpdatedInfo>(result.ResponseBody);
                    // Only the update user and time come from the response; the rest of the object
                    // stays as sent. If the body deserializes to null, both fields become null.
                    _systemSetting.updated_user = updated?.updated_user;
                    _systemSetting.updated_at = updated?.updated_at;
                    _systemSetting.IsChanged = false;
                    var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                    if (loginInfo != null)
                    {
                        // The login info now refers to this same object, so later edits on this
                        // screen change what it holds as well.
                        loginInfo.m_system_setting = _systemSetting;
                    }
                    SetLastUpdater(_systemSetting.updated_at);
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "登録" });
                    });
                }
                // Cleared after the error branches and after the success branch alike.
                this.IsBusy = false;
            });
        }

        /// <summary>
        /// 最終更新日時の表示を設定します。
        /// </summary>
        private void SetLastUpdater(DateTime? updatedAt)
        {
            // Null gives an empty label. Otherwise the label is the prefix plus the time as
            // year/month/day and hours:minutes on a 24-hour clock.
            LastUpdater = updatedAt.HasValue ? "最終更新：" + updatedAt.Value.ToString("yyyy/MM/dd HH:mm") : string.Empty;
        }

        /// <summary>
        /// 編集されているか確認
        /// </summary>
        public override bool IsEditing()
        {
            // Used as the unsaved-changes check. A null setting counts as not editing, and so does
            // an unchanged one.
            return _systemSetting != null && _systemSetting.IsChanged;
        }

        #endregion Methods
    }
}
