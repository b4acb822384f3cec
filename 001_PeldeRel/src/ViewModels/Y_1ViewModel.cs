/*
 * Backs a menu screen named "Y_1" whose buttons each open a sub-screen as a tab and close the
 * menu's own tab. The constructor sets the shared return model and derives each button's
 * visibility from ControlAuthority, with Y_1_3_1 also needing the logged-in user's department_flag
 * to be 1. Y_1_3_1 and Y_1_4 expose inverted mask properties that are notified together with their
 * flags. The department button first fetches system settings on a worker task, copies the current
 * department_flag into the login info and then, back on the UI thread, either reports an error or
 * opens the department screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Helpers;
using PeldeRel.Properties;
using PeldeRel.Views;
using System.Windows.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using System.Windows;
using System.Web.UI.WebControls;
using System.Runtime.CompilerServices;



namespace PeldeRel.ViewModels
{
    public class Y_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// Built once on first read of OpenDepartmentCommand; the five tab-command fields are
        /// replaced with a new command on every read of their properties.
        /// </summary>
        private ICommand _OpenDepartmentCommand;
        private ICommand _openTabCommand1;
        private ICommand _openTabCommand2;
        private ICommand _openTabCommand3;
        private ICommand _openTabCommand4;
        private ICommand _openTabCommand5;

        // 画面で使用する共通のパラメタモデル
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        #region 表示/非表示コントロール
        // システム上表示可能か
        private bool _isVisible_Y_1_1 = true;
        /// <summary>
        /// Flags start true and are replaced in the constructor, where the one for Y_1_6_1 is set
        /// false.
        /// </summary>
        private bool _isVisible_Y_1_2_1 = true;
        private bool _isVisible_Y_1_3_1 = true;
        private bool _isVisible_Y_1_4 = true;
        private bool _isVisible_Y_1_5_1 = true;
        private bool _isVisible_Y_1_6_1 = true;
        #endregion

        public Y_1ViewModel()
        {
            // Captures the dispatcher of the thread that creates the view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 初期化
            _returnModel = new CommonPageDataCollection() { ReturnCode = 9, ProcessingFlag = 2 };
            // The null-conditional chain yields null when the login info or its m_system_setting
            // is null, and null == 1 is false, so the button is hidden then; a stored object of
            // another type would still make the cast throw.
            IsVisible_Y_1_3_1 = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.department_flag == 1;
            // The department button needs both conditions: with department_flag 1 but authority
            // denied, the flag becomes false and IsVisibleMask_Y_1_3_1 becomes true.
            IsVisible_Y_1_3_1 = IsVisible_Y_1_3_1 && ControlAuthority.IsValidityControl("Y_1_3_1");
            IsVisible_Y_1_1 = ControlAuthority.IsValidityControl("Y_1_1");
            IsVisible_Y_1_2_1 = ControlAuthority.IsValidityControl("Y_1_2_1");
            IsVisible_Y_1_4 = ControlAuthority.IsValidityControl("Y_1_4");
            IsVisible_Y_1_5_1 = ControlAuthority.IsValidityControl("Y_1_5_1");
            IsVisible_Y_1_6_1 = false;
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_1
        {
            get { return this._isVisible_Y_1_1; }
            set
            {
                if (_isVisible_Y_1_1 == value)
                {
                    return;
                }

                _isVisible_Y_1_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_1));
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_2_1
        {
            get { return this._isVisible_Y_1_2_1; }
            set
            {
                if (_isVisible_Y_1_2_1 == value)
                {
                    return;
                }

                _isVisible_Y_1_2_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_2_1));
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_3_1
        {
            get { return this._isVisible_Y_1_3_1; }
            set
            {
                if (_isVisible_Y_1_3_1 == value)
                {
                    return;
                }

                _isVisible_Y_1_3_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_3_1));
                // The mask is the inverse of the flag and has no setter, so its change is raised
                // here; without this line a view bound to the mask would not update.
                RaisePropertyChanged(nameof(IsVisibleMask_Y_1_3_1));
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisibleMask_Y_1_3_1
        {
            get { return !this.IsVisible_Y_1_3_1; }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_4
        {
            get { return this._isVisible_Y_1_4; }
            set
            {
                if (_isVisible_Y_1_4 == value)
                {
                    return;
                }

                _isVisible_Y_1_4 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_4));
                // Same pairing as for Y_1_3_1, so views bound to IsVisibleMask_Y_1_4 follow the
                // flag.
                RaisePropertyChanged(nameof(IsVisibleMask_Y_1_4));
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisibleMask_Y_1_4
        {
            get { return !this.IsVisible_Y_1_4; }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_5_1
        {
            get { return this._isVisible_Y_1_5_1; }
            set
            {
                if (_isVisible_Y_1_5_1 == value)
                {
                    return;
                }

                _isVisible_Y_1_5_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_5_1));
            }
        }

        /// <summary>
        /// 表示/非表示
        /// </summary>
        public bool IsVisible_Y_1_6_1
        {
            get { return this._isVisible_Y_1_6_1; }
            set
            {
                if (_isVisible_Y_1_6_1 == value)
                {
                    return;
                }

                _isVisible_Y_1_6_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_1_6_1));
            }
        }
     
        public ICommand OpenDepartmentCommand
        {
            get
            {
                if (_OpenDepartmentCommand == null)
                {
                    _OpenDepartmentCommand = new RelayCommand(OpenDepartment);
                }
                return _OpenDepartmentCommand;
            }
        }
        private void OpenDepartment()
        {
            // The dispatcher is taken here, on the calling thread, because inside Task.Run
            // Dispatcher.CurrentDispatcher would return one for the worker thread instead.
            Dispatcher dis = Dispatcher.CurrentDispatcher;
            // IsBusy is set before the task starts and is cleared in each branch and again in the
            // finally block.
            IsBusy = true;
            //Function Task
            Task.Run(async () =>
            {
                try
                {
                SystemSettingsServices service = new SystemSettingsServices();
                // Only a 200 status is handled; any other status falls through to the finally
                // block, which just clears IsBusy without a message.
                ApiResultModel r = await service.GetSystemSettingAsync();
                //Status200
                if (r.StatusCode == 200)
                {
                    // A null or empty body would make schedules null, and Any() would then throw
                    // inside the task. That exception is caught below, logged and shown as E0070.
                    List<m_system_settings> schedules = JsonConvert.DeserializeObject<List<m_system_settings>>(r.ResponseBody);
                    if (schedules.Any())
                    {
                        // Only the first settings row is used; when the list is empty no flag is
                        // copied and the department screen opens with the stored flag left as it
                        // was.
                        var scheduleIndex = schedules.First();
                        // The flag is written into the shared login info object, so the
                        // constructor check of later Y_1 instances sees the refreshed value.
                        m_login_users _login_users = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]);
                        // 部門コード
                        _login_users.m_system_setting.department_flag = scheduleIndex.department_flag;
                        // Any value other than 1, for example 0, means departments are unused:
                        // E0057 is shown with "部門" as its argument, and the outer return stops
                        // before the screen opens, since the return inside the lambda only leaves
                        // the lambda.
                        if (_login_users.m_system_setting.department_flag != 1)
                        {
                            // 部門未使用時のエラーメッセージ
                            dis.Invoke(() =>
                            {
                                IsBusy = false;
                                ShowMessage.ShowErrorMessages(MessageError.E0057, new string[] { "部門" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                return;
                            });
                            return;
                        }
                    }
                    // 部門画面を開く
                    dis.Invoke(() =>
                    {
                        IsBusy = false;
                        // Opens Y_1_3_1 through OpenTabCommand with the screen name and then
                        // closes the menu tab, both on the UI thread.
                        OpenTabCommand.Execute("Y_1_3_1");
                        OwnTabClose("Y_1");
                        return;
                    });
                }
                }
                catch (Exception ex)
                {
                    // Any failure in the request, deserialization or flag handling is logged and
                    // reported as E0070 on the UI thread.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    dis.Invoke(() =>
                    {
                        IsBusy = false;
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    });
                }
                finally
                {
                    // Runs after every path, including the early return for unused departments, so
                    // IsBusy ends false even when the status was not 200.
                    dis.Invoke(() => { IsBusy = false; });
                }
            });
        }

        public ICommand OpenTabCommand1
        {
            get
            {
                // Each tab command follows the same order: open the sub-screen through OpenClick2,
                // then close the Y_1 tab.
                _openTabCommand1 = new Livet.Commands.ViewModelCommand(() =>
                {
                    OpenClick2("Y_1_1");
                    OwnTabClose("Y_1");
                });
                return _openTabCommand1;
            }
        }

        public ICommand OpenTabCommand2
        {
            get
            {
                _openTabCommand2 = new Livet.Commands.ViewModelCommand(() =>
                    {
                        OpenClick2("Y_1_2_1");
                        OwnTabClose("Y_1");
                    });
                return _openTabCommand2;
            }
        }

        public ICommand OpenTabCommand3
        {
            get
            {
                _openTabCommand3 = new Livet.Commands.ViewModelCommand(() =>
                    {
                        OpenClick2("Y_1_4");
                        OwnTabClose("Y_1");
                    });
                return _openTabCommand3;
            }
        }

        public ICommand OpenTabCommand4
        {
            get
            {
                _openTabCommand4 = new Livet.Commands.ViewModelCommand(() =>
                    {
                        OpenClick2("Y_1_5_1");
                        OwnTabClose("Y_1");
                    });
                return _openTabCommand4;
            }
        }

        public ICommand OpenTabCommand5
        {
            get
            {
                _openTabCommand5 = new Livet.Commands.ViewModelCommand(() =>
                    {
                        OpenClick2("Y_1_6_1");
                        OwnTabClose("Y_1");
                    });
                return _openTabCommand5;
            }
        }
    }
}
