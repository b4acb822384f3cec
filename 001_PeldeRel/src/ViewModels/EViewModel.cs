/*
 * Backs the E menu screen. One command shows the E_2 dialog modally through a Livet transition
 * message. Another opens the E_5_1 screen through OpenClick2 and then calls OwnTabClose("E").
 * Three button-state flags raise PropertyChanged only when their value changes. The constructor
 * sets two of them from ControlAuthority and leaves IsVisible_E_5_1 at its default of true.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class EViewModel : Infrastructures.ViewModelBase
    {
        #region コマンド定義

        #region OpenManagementDialogCommand
        /// <summary>
        /// Created on the first read and reused after that.
        /// </summary>
        private ViewModelCommand _openManagementDialogCommand;

        /// <summary>未払金処理ボタンが押された時に実行されます</summary>
        public ViewModelCommand OpenManagementDialogCommand
        {
            get
            {
                if (_openManagementDialogCommand == null)
                {
                    _openManagementDialogCommand = new ViewModelCommand(OpenManagementDialogWindow);
                }
                return _openManagementDialogCommand;
            }
        }

        /// <summary>未払金処理ダイアログを開きます</summary>
        public void OpenManagementDialogWindow()
        {
            // E_2ViewModel's constructor runs its Initialize, so the dialog starts with no target
            // screen chosen. It is disposed once Raise returns.
            using (E_2ViewModel vm = new E_2ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenManagementDialogCommand"));
            }
        }
        #endregion
        #region OpenTabCommand
        /// <summary>
        /// 一括・一部計上画面に遷移
        /// </summary>
        private ViewModelCommand _openTabCommand;

        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is created on every read of this property, with no can-execute
                // predicate, so it is always runnable.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    OpenClick2("E_5_1");
                    // Called after the E_5_1 request, so the E menu tab is left only after the new
                    // screen has been asked for.
                    OwnTabClose("E");
                });
                return _openTabCommand;
            }
        }
        #endregion
        #endregion

        #region プロパティ
        #region Visible_E_2
        /// <summary>
        /// 未払金処理
        /// </summary>
        private bool _isVisible_E_2 = true;
        public bool IsVisible_E_2
        {
            get
            { return _isVisible_E_2; }
            set
            {
                if (_isVisible_E_2 == value)
                    return;
                _isVisible_E_2 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Enabled_E_2
        /// <summary>
        /// 未払金処理
        /// </summary>
        private bool _isEnabled_E_2 = true;
        public bool IsEnabled_E_2
        {
            get
            { return _isEnabled_E_2; }
            set
            {
                if (_isEnabled_E_2 == value)
                    return;
                _isEnabled_E_2 = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #region Visible_E_5_1
        /// <summary>
        /// 一括・一部計上
        /// </summary>
        private bool _isVisible_E_5_1 = true;
        public bool IsVisible_E_5_1
        {
            get
            { return _isVisible_E_5_1; }
            set
            {
                if (_isVisible_E_5_1 == value)
                    return;
                _isVisible_E_5_1 = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #endregion
        public EViewModel()
        {
            // Captures the creating thread's dispatcher, normally the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Visibility and enabled state come from two different ControlAuthority properties,
            // each read once here.
            IsVisible_E_2 = ControlAuthority.IsNewDataPayment; // 未払金処理
            IsEnabled_E_2 = ControlAuthority.IsNewDataMakeControl; // 一括・一部計上
        }
    }
}
