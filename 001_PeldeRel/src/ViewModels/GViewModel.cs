/*
 * Backs the G menu screen and opens further screens from it. At construction it captures the
 * current dispatcher and sets each button's visibility and enabled flags from ControlAuthority.
 * The two dialog commands pass a newly built G_1ViewModel or G_4ViewModel to the view through a
 * Livet TransitionMessage. The payment-list and M_1 commands build a window and its view model by
 * reflection from a screen name, attach them with OpenTabWithParam, and then close this screen's
 * own tab through OwnTabClose with the name "G".
 */
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ViewModel for Menu
    /// </summary>
    public class GViewModel : ViewModelBase
    {
        #region Flag

        /// <summary>
        /// G-1用Flag
        /// </summary>
        private bool _isVisible_G_1 = true;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes; every flag property in this
        /// region follows the same pattern.
        /// </summary>
        public bool IsVisible_G_1
        {
            get { return _isVisible_G_1; }
            set
            {
                if (_isVisible_G_1 == value)
                    return;
                _isVisible_G_1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// G-1用Flag
        /// </summary>
        private bool _isEnabled_G_1 = true;
        /// <summary>
        /// Set from ControlAuthority.IsNewDataMakeControl in the constructor, separately from the
        /// visibility flag for the same button.
        /// </summary>
        public bool IsEnabled_G_1
        {
            get { return _isEnabled_G_1; }
            set
            {
                if (_isEnabled_G_1 == value)
                    return;
                _isEnabled_G_1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// G_4用Flag
        /// </summary>
        private bool _isVisible_G_4 = true;
        public bool IsVisible_G_4
        {
            get { return _isVisible_G_4; }
            set
            {
                if (_isVisible_G_4 == value)
                    return;
                _isVisible_G_4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// G_6_1用Flag
        /// </summary>
        private bool _isVisible_G_6_1 = true;
        public bool IsVisible_G_6_1
        {
            get { return _isVisible_G_6_1; }
            set
            {
                if (_isVisible_G_6_1 == value)
                    return;
                _isVisible_G_6_1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// M_1用Flag
        /// </summary>
        private bool _isVisible_M_1 = true;
        public bool IsVisible_M_1
        {
            get { return _isVisible_M_1; }
            set
            {
                if (_isVisible_M_1 == value)
                    return;
                _isVisible_M_1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// M_4用Flag
        /// </summary>
        private bool _isVisible_M_4 = true;
        /// <summary>
        /// The constructor always sets this to false, so the M_4 button starts hidden even though
        /// OpenTabM4Command is still defined.
        /// </summary>
        public bool IsVisible_M_4
        {
            get { return _isVisible_M_4; }
            set
            {
                if (_isVisible_M_4 == value)
                    return;
                _isVisible_M_4 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// 締め・解除ダイアログを開くボタン
        /// </summary>
        private ViewModelCommand _openManagementDialogCommand;
        /// <summary>
        /// Created on first read and then reused, so repeated reads return the same command
        /// instance.
        /// </summary>
        public ViewModelCommand OpenManagementDialogCommand
        {
            get
            {
                if (_openManagementDialogCommand == null)
                    _openManagementDialogCommand = new ViewModelCommand(OpenManagementDialogWindow);
                return _openManagementDialogCommand;
            }
        }

        /// <summary>
        /// The view model sits in a using block, so it is disposed as soon as Messenger.Raise
        /// returns; the string is the message key that a view-side trigger must match to act on the
        /// message.
        /// </summary>
        public void OpenManagementDialogWindow()
        {
            using (var vm = new G_1ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, "OpenManagementDialogCommand"));
            }
        }

        /// <summary>
        /// 印刷ダイアログを開くボタン
        /// </summary>
        private ViewModelCommand _openPrintDialogCommand;
        public ViewModelCommand OpenPrintDialogCommand
        {
            get
            {
                if (_openPrintDialogCommand == null)
                    _openPrintDialogCommand = new ViewModelCommand(OpenPrintDialogWindow);
                return _openPrintDialogCommand;
            }
        }
        /// <summary>
        /// Works like OpenManagementDialogWindow, but passes a G_4ViewModel under the key
        /// OpenPrintDialogCommand.
        /// </summary>
        public void OpenPrintDialogWindow()
        {
            using (var vm = new G_4ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, "OpenPrintDialogCommand"));
            }
        }
        // 画面名
        const string myWindowName = "G";
        /// <summary>
        /// listWindowName is both the reflection prefix for the payment list screen and the name
        /// checked by ControlAuthority for its button; myWindowName is the tab name handed to
        /// OwnTabClose.
        /// </summary>
        const string listWindowName = "G_6_1";

        /// <summary>
        /// 支払一覧ボタン押下時のCommand
        /// </summary>
        private ViewModelCommand _paymentListCommand;
        public ViewModelCommand PaymentListCommand
        {
            get
            {
                if (_paymentListCommand == null)
                    _paymentListCommand = new ViewModelCommand(PaymentListSearch);
                return _paymentListCommand;
            }
        }
        /// <summary>
        /// 支払一覧画面を開く
        /// </summary>
        public void PaymentListSearch()
        {
            // openParam is replaced with a fresh instance on each call.
            openParam = new OpenWindowParameter();
            openParam.windowName = listWindowName;
            // 引数未設定時
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // With windowName "G_6_1", these resolve to PeldeRel.ViewModels.G_6_1ViewModel and
            // PeldeRel.Views.G_6_1Window. Type.GetType returns null for a name it cannot find, and
            // the CreateInstance calls below would then throw.
            Type vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type winType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            //View用のViewmodelの引数込みのコンストラクタ取得
            t_payment_summariesCondition condition = new t_payment_summariesCondition();
            // The view model type needs a constructor that accepts a single
            // t_payment_summariesCondition; here it receives a newly constructed one.
            var args = new object[] { condition };
            // The cast throws InvalidCastException if winType is not G_6_1Window, and unlike
            // OpenTabM1, this method catches nothing.
            G_6_1Window window = (G_6_1Window)Activator.CreateInstance(winType);
            var vm = Activator.CreateInstance(vmType, BindingFlags.CreateInstance, null, args, null);
            window.DataContext = vm;
            // The new tab is opened before this screen's own tab is closed, so if anything above
            // throws, the menu stays open.
            OpenTabWithParam(openParam.windowName, window, true, null, "");

            OwnTabClose(myWindowName);
        }

        #region ViewOpen

        /// <summary>
        /// ViewｵｰﾌﾟﾝボタンCommand
        /// </summary>
        private ViewModelCommand _openTabM1Command;
        public ViewModelCommand OpenTabM1Command
        {
            get
            {
                // A new command is built on every read, rather than being cached as the dialog
                // commands are.
                _openTabM1Command = new ViewModelCommand(OpenTabM1);
                return _openTabM1Command;
            }
        }
        public void OpenTabM1()
        {
            try
            {
                this.openParam = new OpenWindowParameter();
                this.openParam.id = null;
                this.openParam.windowName = "M_1";
                // 引数未設定時
                if (string.IsNullOrEmpty(this.openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                Type vmType = Type.GetType("PeldeRel.ViewModels." + this.openParam.windowName + "ViewModel");
                Type winType = Type.GetType("PeldeRel.Views." + this.openParam.windowName + "Window");

                //View用のViewmodelの引数込みのコンストラクタ取得
                var args = new object[] { M_1ViewModel.BudgetControl.Payment };
                var window = (M_1Window)Activator.CreateInstance(winType);
                var vm = Activator.CreateInstance(vmType, BindingFlags.CreateInstance, null, args, null);
                window.DataContext = vm;
                OpenTabWithParam(this.openParam.windowName, window, true, null, "");
                OwnTabClose(myWindowName);
            }
            catch (Exception e)
            {
                // Any failure, including an unresolved type or a failed cast, is only logged.
                // OwnTabClose is then skipped, so the G tab stays open and nothing is shown to the
                // user by this method.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// ViewｵｰﾌﾟﾝボタンCommand
        /// </summary>
        private ViewModelCommand _openTabM4Command;
        public ViewModelCommand OpenTabM4Command
        {
            get
            {
                // The G tab is closed only after OpenClick2 returns. Nothing catches an exception
                // from OpenClick2, so it would skip the close and propagate.
                _openTabM4Command = new ViewModelCommand(() =>
                {
                    OpenClick2("M_4");
  
                    // 画面を閉じる
                    OwnTabClose(myWindowName);
                });
                return _openTabM4Command;
            }
        }
        #endregion


        public GViewModel()
        {
            // Captures the dispatcher of the thread that constructs this view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Each visibility flag takes the result of ControlAuthority.IsReadOnlyControl for the
            // screen that its button opens. The payment list uses listWindowName, so the
            // permission check and the reflection lookup share one name.
            IsVisible_G_1 = ControlAuthority.IsReadOnlyControl("G_1");
            IsVisible_G_4 = ControlAuthority.IsReadOnlyControl("G_4");
            
            IsVisible_G_6_1 = ControlAuthority.IsReadOnlyControl(listWindowName);
            IsVisible_M_1 = ControlAuthority.IsReadOnlyControl("M_1");
            IsVisible_M_4 = false; // ボタン非表示
            IsEnabled_G_1 = ControlAuthority.IsNewDataMakeControl;
        }
    }
}
