/*
 * Drives the parking management menu entry. The constructor shows the parking contract item only
 * when the login's property management flag is 1 and the "Y_3_1_1" permission holds.
 * OpenPropertyCommand reloads the system settings from the service on a worker thread. It writes
 * the fresh flag back into the shared login info. It then either opens the Y_3_1_1 tab and closes
 * the Y_3 tab, or shows error E0057. IsBusy is set before the work starts and cleared on the UI
 * dispatcher on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Commands;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_3{駐車場管理メニュー画面用ViewModel}規定クラスを表すオブジェクトです。
    /// </summary>
    public class Y_3ViewModel : ViewModelBase
    {
        /// <summary>
        /// 駐車場管理メニュー画面を開くコマンド
        /// </summary>
        private ICommand _OpenPropertyCommand;

        // 駐車場契約
        private bool _isVisible_Y_3_1_1 = true;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public Y_3ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 物件管理区分が利用可能かどうか
            PeldeRel.Models.m_login_users loginInfo = (PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // The null-conditional chain makes a missing login info or system setting compare as
            // false. A flag of 0 also gives false.
            IsVisible_Y_3_1_1 = loginInfo?.m_system_setting?.property_management_flag == 1;
            // 駐車場契約権限
            IsVisible_Y_3_1_1 = IsVisible_Y_3_1_1 && ControlAuthority.IsValidityControl("Y_3_1_1");
        }

        #region 画面コントロール可否

        /// <summary>
        /// 駐車場契約は可能かどうかを表すプロパティ、初期値:true
        /// </summary>
        public bool IsVisible_Y_3_1_1
        {
            get { return _isVisible_Y_3_1_1; }
            set
            {
                if (_isVisible_Y_3_1_1 == value)
                    return;

                _isVisible_Y_3_1_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_3_1_1));
                // Notifies the derived mask too, because it has no setter of its own.
                RaisePropertyChanged(nameof(IsVisibleMask_Y_3_1_1));
            }
        }
        /// <summary>
        /// 駐車場契約は不可かどうかを表すプロパティ、初期値:false
        /// </summary>
        public bool IsVisibleMask_Y_3_1_1
        {
            get { return !IsVisible_Y_3_1_1; }
        }
        #endregion

        #region Commands

        /// <summary>
        /// 駐車場管理メニュー画面を開く
        /// </summary>
        public ICommand OpenPropertyCommand
        {
            get
            {
                if (_OpenPropertyCommand == null)
                {
                    // Created on the first get and reused afterwards.
                    _OpenPropertyCommand = new RelayCommand(OpenProperty);
                }
                return _OpenPropertyCommand;
            }
        }
        /// <summary>
        /// 駐車場管理メニューをクリックしたら、データベースの「システム設定情報」の「物件管理区分」をチェックします。
        /// ①　利用可能の場合に、駐車場管理メニューの画面を表示します。
        /// ②　利用不可能の場合に、警告メッセージを表示します。
        /// </summary>
        private void OpenProperty()
        {
            // Captured before Task.Run, because on the pool thread Dispatcher.CurrentDispatcher
            // would return that thread's dispatcher rather than the UI one.
            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
            // Set on the UI thread. Each branch below clears it through currentDispatcher.Invoke.
            IsBusy = true;
            Task.Run(async () =>
            {
                try
                {
                SystemSettingsServices systemSettingsService = new SystemSettingsServices();
                ApiResultModel result = await systemSettingsService.GetSystemSettingAsync();
                // When the status is not 200 only the busy state is released.
                if (result.StatusCode == 200)
                {
                    List<m_system_settings> systemSettingsModels = JsonConvert.DeserializeObject<List<m_system_settings>>(result.ResponseBody);
                    // An empty settings list skips the flag check and falls through, so the menu
                    // is opened.
                    if (systemSettingsModels.Any())
                    {
                        m_system_settings systemSetting = systemSettingsModels.First();

                        PeldeRel.Models.m_login_users loginInfo = (PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                        // Updates the shared login info, so later readers such as a new
                        // Y_3ViewModel see the fresh flag. This instance's IsVisible_Y_3_1_1 is
                        // not recalculated.
                        loginInfo.m_system_setting.property_management_flag = systemSetting.property_management_flag; // 物件管理区分
                        if (loginInfo.m_system_setting.property_management_flag != 1)
                        {
                            // ②　利用不可能な場合に、警告メッセージを表示
                            currentDispatcher.Invoke(() =>
                            {
                                //ビジーメッセージ解除
                                IsBusy = false;
                                // E0057 is shown with "物件" as its message argument.
                                ShowMessage.ShowErrorMessages(MessageError.E0057,// 物件利用不可メッセージ
                                            new string[] { "物件" },
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                            // Returns without opening the menu. Busy was already cleared inside
                            // the Invoke.
                            return;
                        }
                    }

                    // ①　利用可能なの場合に、駐車場管理メニュー画面を表示
                    currentDispatcher.Invoke(() =>
                    {
                        IsBusy = false;
                        // Opens the Y_3_1_1 tab first, then closes this screen's own Y_3 tab.
                        OpenTabCommand.Execute("Y_3_1_1");
                        OwnTabClose("Y_3");
                    });
                }
                else
                {
                    currentDispatcher.Invoke(() =>
                    {
                        IsBusy = false;
                    });
                }
                }
                catch (Exception ex)
                {
                    // Catches any failure in the request, deserialization or login info access. It
                    // logs the stack trace and message, then clears busy and shows E0070 on the UI
                    // thread.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    currentDispatcher.Invoke(() =>
                    {
                        IsBusy = false;
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    });
                }
            });
        }
        #endregion
    }
}
