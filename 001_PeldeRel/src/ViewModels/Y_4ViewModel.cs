/*
 * Backs a menu screen with five entries, each shown or hidden by permission checks made once in
 * the constructor. Most commands open a target page and then close the "Y_4" tab.
 * OpenUnitPriceSettingDialogCommand instead raises a Livet TransitionMessage carrying a fresh
 * Y_4_2ViewModel. The Y_4_4 entry is gated twice: by the width_function_flag in the cached login
 * info when the screen is built, and again by a server round trip when it is opened, which
 * refreshes that flag before deciding. IsBusy is set for that round trip and cleared on each exit
 * path of the background task.
 */
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Service;
using PeldeRel.Enums;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using PeldeRel.Models;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4 登録印刷
    /// </summary>
    public class Y_4ViewModel : ViewModelBase
    {
        public Y_4ViewModel()
        {
           
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // The null-conditional chain makes a missing login info or setting compare as null, so
            // the tile is hidden unless the flag is exactly 1; the next line also requires the
            // "Y_4_4" permission.
            IsVisible_Y_4_4 = ((PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.width_function_flag == 1;
            IsVisible_Y_4_4  = IsVisible_Y_4_4 && ControlAuthority.IsValidityControl("Y_4_4");
            IsVisible_Y_4_1_1 = ControlAuthority.IsValidityControl("Y_4_1_1");
            IsVisible_Y_4_2 = ControlAuthority.IsValidityControl("Y_4_2");
            IsVisible_Y_4_3_1 = ControlAuthority.IsValidityControl("Y_4_3_1");
            IsVisible_Y_4_5_1 = ControlAuthority.IsValidityControl("Y_4_5_1");
        }
        #region OpenUnitPriceSettingDialogCommand

        private ViewModelCommand _openUnitPriceSettingDialogCommand;

        public ViewModelCommand OpenUnitPriceSettingDialogCommand
        {
            get
            {
                if (_openUnitPriceSettingDialogCommand == null)
                {
                    _openUnitPriceSettingDialogCommand = new ViewModelCommand(OpenUnitPriceDialogWindow);
                }
                return _openUnitPriceSettingDialogCommand;
            }
        }

        public void OpenUnitPriceDialogWindow()
        {
            // The using block disposes the view model as soon as Raise returns.
            using (var viewModel = new Y_4_2ViewModel())
            {
                
                // The message key must match the one the view listens for to open the dialog.
                this.Messenger.Raise(new TransitionMessage(viewModel, "OpenUnitPriceSettingDialogCommand"));
  
            }
        }

        #endregion

        private bool _isVisible_Y_4_1_1 = true;
        private bool _isVisible_Y_4_2 = true;
        private bool _isVisible_Y_4_3_1 = true;
        private bool _isVisible_Y_4_4 = true;
        private bool _isVisible_Y_4_5_1 = true;
        public bool IsVisible_Y_4_1_1
        {
            get { return _isVisible_Y_4_1_1; }
            set
            {
                if (_isVisible_Y_4_1_1 != value)
                {
                    _isVisible_Y_4_1_1 = value;
                    RaisePropertyChanged("IsVisible_Y_4_1_1");
                }
            }
        }
        public bool IsVisible_Y_4_2
        {
            get { return _isVisible_Y_4_2; }
            set
            {
                if (_isVisible_Y_4_2 != value)
                {
                    _isVisible_Y_4_2 = value;
                    RaisePropertyChanged("IsVisible_Y_4_2");
                }
            }
        }
        public bool IsVisible_Y_4_3_1
        {
            get { return _isVisible_Y_4_3_1; }
            set
            {
                if (_isVisible_Y_4_3_1 != value)
                {
                    _isVisible_Y_4_3_1 = value;
                    RaisePropertyChanged("IsVisible_Y_4_3_1");
                }
            }
        }
        public bool IsVisible_Y_4_4
        {
            get { return _isVisible_Y_4_4; }
            set
            {
                if (_isVisible_Y_4_4 != value)
                {
                    _isVisible_Y_4_4 = value;
                    RaisePropertyChanged("IsVisible_Y_4_4");
                    // IsVisibleMask_Y_4_4 is derived from this value and has no setter, so its
                    // change is announced here too.
                    RaisePropertyChanged("IsVisibleMask_Y_4_4");
                }
            }
        }
        public bool IsVisibleMask_Y_4_4
        {
            get { return !IsVisible_Y_4_4; }
        }
        public bool IsVisible_Y_4_5_1
        {
            get { return _isVisible_Y_4_5_1; }
            set
            {
                if (_isVisible_Y_4_5_1 != value)
                {
                    _isVisible_Y_4_5_1 = value;
                    RaisePropertyChanged("IsVisible_Y_4_5_1");
                }
            }
        }

        private ICommand _openTabCommand1;
        public ICommand OpenTabCommand1
        {
            get {
                // A new command is built on each read; it opens "Y_4_1_1" before closing this
                // "Y_4" tab.
                _openTabCommand1 = new ViewModelCommand(new Action(() => {
                    OpenClick2("Y_4_1_1");
                    OwnTabClose("Y_4");
                }));
                return _openTabCommand1;
            }
        }
        private ICommand _openTabCommand2;
        public ICommand OpenTabCommand2
        {
            get
            {
                // Same pattern, targeting "Y_4_3_1".
                _openTabCommand2 = new ViewModelCommand(new Action(() => {
                    OpenClick2("Y_4_3_1");
                    OwnTabClose("Y_4");
                }));
                return _openTabCommand2;
            }
        }

        #region OpenWidthFunctionCommand
        private ICommand _OpenWidthFunctionCommand;
        public ICommand OpenWidthFunctionCommand
        {
            get
            {
                // Created once and cached; the work is done in OpenWidthFunction.
                if (_OpenWidthFunctionCommand == null)
                {
                    _OpenWidthFunctionCommand = new RelayCommand(OpenWidthFunction);
                }
                return _OpenWidthFunctionCommand;
            }
        }

        
        private void OpenWidthFunction()
        {
            // Captured on the calling thread before Task.Run. Reading Dispatcher.CurrentDispatcher
            // on a thread-pool thread would give that thread's own dispatcher, not this one.
            var currentDispatcher = Dispatcher.CurrentDispatcher;
            IsBusy = true;
            Task.Run(async () => {
                try
                {
                var systemSettingService = new SystemSettingsServices();
                var result = await systemSettingService.GetSystemSettingAsync();
                // Any status other than 200 only clears IsBusy, and no message is shown.
                if (result.StatusCode == 200)
                {
                    var system_settings = JsonConvert.DeserializeObject<List<m_system_settings>>(result.ResponseBody);
                    // An empty list skips the flag check and falls through to opening the page. A
                    // null deserialization result makes Any throw, which ends in the E0070 path.
                    if (system_settings.Any())
                    {
                        var system_setting = system_settings.First();
                        var loginUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                        // Writes the server value into the shared login info, so later reads of
                        // LoginInfo, such as the constructor check of a new Y_4 screen, see the
                        // refreshed flag.
                        loginUser.m_system_setting.width_function_flag = system_setting.width_function_flag;
                        // For example, a server flag of 0 shows E0057 with the argument "要尺" and
                        // returns without opening the page.
                        if (loginUser.m_system_setting.width_function_flag != 1)
                        {
                            currentDispatcher.Invoke(() => {
                                IsBusy = false;
                                ShowMessage.ShowErrorMessages(MessageError.E0057, new[] { "要尺" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                            return;
                        }
                    }
                    
                    currentDispatcher.Invoke(() => {
                        IsBusy = false;
                        // UI work runs inside Invoke on the captured dispatcher; the page is
                        // opened before the "Y_4" tab is closed.
                        OpenTabCommand.Execute("Y_4_4");
                        OwnTabClose("Y_4");
                    });
                }
                else
                {
                    currentDispatcher.Invoke(() => {
                        IsBusy = false;
                    });
                }
                }
                catch (Exception)
                {
                    currentDispatcher.Invoke(() => {
                        IsBusy = false;
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    });
                }
            });
        }
        #endregion

        private ICommand _openTabCommand3;
        public ICommand OpenTabCommand3
        {
            get
            {
                _openTabCommand3 = new ViewModelCommand(new Action(() => {
                    // Same pattern, targeting "Y_4_5_1".
                    OpenClick2("Y_4_5_1");
                    OwnTabClose("Y_4");
                }));
                return _openTabCommand3;
            }
        }
    }
}
