/*
 * Backs the D menu screen. Its commands either show a modal dialog through a Livet transition
 * message, or open another screen as a tab and then call OwnTabClose("D"). To open a tab, the code
 * builds type names from a window name, creates the view and its view model by reflection, and
 * sets the view model as the view's DataContext. Five visibility flags control which buttons show.
 * The constructor sets them once from ControlAuthority lookups and forces M_4 off.
 */
using PeldeRel.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Threading;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

namespace PeldeRel.ViewModels
{
    public class DViewModel : Infrastructures.ViewModelBase
    {
        const string myWindowName = "D";
        const string listWindowName = "D_6_1";   //請求書一覧へ遷移

        #region コマンド定義
        #region OpenMenagementDialogCommand
        /// <summary>
        /// Created on the first read of the property and reused after that.
        /// </summary>
        private ViewModelCommand _openManagementDialogCommand;

        /// <summary>
        /// 未締処理ボタンが押された時に実行されます
        /// </summary>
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

        /// <summary>
        /// マネージメントダイアログを開きます
        /// </summary>
        public void OpenManagementDialogWindow()
        {
            // The dialog view model lives only for this block and is disposed as soon as Raise
            // returns.
            using (D_1ViewModel vm = new D_1ViewModel())
            {
                // The message key has to match the key that the view's Livet transition trigger
                // listens for. If no trigger matches, nothing opens.
                this.Messenger.Raise(new TransitionMessage(vm, "OpenManagementDialogCommand"));
            }
        }
        #endregion

        #region OpenPrintDialogCommand
        private ViewModelCommand _openPrintDialogCommand;

        /// <summary>
        /// 一括印刷処理ボタンが押された時に実行されます
        /// </summary>
        public ViewModelCommand OpenPrintDialogCommand
        {
            get
            {
                if (_openPrintDialogCommand == null)
                {
                    _openPrintDialogCommand = new ViewModelCommand(OpenPrintDialogWindow);
                }
                return _openPrintDialogCommand;
            }
        }

        /// <summary>
        /// 一括印刷処理ダイアログを開きます
        /// </summary>
        public void OpenPrintDialogWindow()
        {
            // Same pattern as the management dialog: D_3ViewModel is created, shown through the
            // messenger, then disposed when Raise returns.
            using (D_3ViewModel vm = new D_3ViewModel())
            {
                // The key "OpenPrintDialogCommand" must match the view-side trigger for the print
                // dialog.
                this.Messenger.Raise(new TransitionMessage(vm, "OpenPrintDialogCommand"));
            }
        }
        #endregion

        #region BillingListCommand
        /// <summary>
        /// Cached like the other dialog commands. It runs BillingListSearch, which opens a tab
        /// instead of a dialog.
        /// </summary>
        private ViewModelCommand _billingListCommand;

        /// <summary>
        /// 請求書一覧処理ボタンが押された時に実行されます
        /// </summary>
        public ViewModelCommand BillingListCommand
        {
            get
            {
                if (_billingListCommand == null)
                {
                    _billingListCommand = new ViewModelCommand(BillingListSearch);
                }
                return _billingListCommand;
            }
        }

        /// <summary>
        /// 請求書一覧ボタンで押した再に、請求書一覧へ遷移
        /// </summary>
        public void BillingListSearch()
        {
            // 新規で開くWindow使用するパラメータを初期化する
            openParam = new Models.OpenWindowParameter();
            // The target name comes from the class constant, so this method always opens the
            // billing list screen.
            openParam.windowName = listWindowName;

            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new System.ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // Type names are built by convention. For example, "D_6_1" gives
            // PeldeRel.ViewModels.D_6_1ViewModel and PeldeRel.Views.D_6_1Window.
            var viewModelTypeName = "PeldeRel.ViewModels." + openParam.windowName + "ViewModel";
            // Type.GetType returns null when the name resolves to no type. CreateInstance then
            // throws, and nothing in this method catches it.
            var viewModelType = Type.GetType(viewModelTypeName);
            var viewTypeName = "PeldeRel.Views." + openParam.windowName + "Window";
            var viewType = Type.GetType(viewTypeName);

            // The list view model gets a freshly created, empty t_billing_summaries as its single
            // constructor argument.
            var model = new Models.t_billing_summaries();
            object[] constructParams = new object[] { model };

            // The cast fixes the expected view type: if the constructed name yields a different
            // window class, this throws InvalidCastException.
            var window = (Views.D_6_1Window)Activator.CreateInstance(viewType);
            // The argument array is matched against the view model's constructors, so
            // D_6_1ViewModel needs a constructor that takes one t_billing_summaries.
            var temp = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, constructParams, null);
            // The view model is bound before the tab is opened, so the window's bindings see it
            // from the start.
            window.DataContext = temp;
            OpenTabWithParam(openParam.windowName, window, true);//編集一覧画面を開く

            // OwnTabClose runs only after the new tab has been opened. An exception earlier in the
            // method skips it.
            OwnTabClose("D");
        }

        #endregion

        #region OpenTabM1
        private ViewModelCommand _openTabM1Command;

        /// <summary>
        /// 在庫受払
        /// </summary>
        public ViewModelCommand OpenTabM1Command
        {
            get
            {
                // Unlike the cached commands above, a new command is created on every read of this
                // property.
                _openTabM1Command = new ViewModelCommand(OpenTabM1);
                return _openTabM1Command;
            }
        }

        /// <summary>
        /// 請求書作成ボタンが押された時に実行されます
        /// </summary>
        public void OpenTabM1()
        {
            // Any exception from type lookup, construction or OpenTabWithParam is logged here and
            // not rethrown. OwnTabClose("D") is then skipped.
            try
            {
                // 新規で開くWindow使用するパラメータを初期化する
                openParam = new Models.OpenWindowParameter
                {
                    id = null,
                    windowName = "M_1",
                };

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new System.ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var viewModelTypeName = "PeldeRel.ViewModels." + openParam.windowName + "ViewModel";
                var viewModelType = Type.GetType(viewModelTypeName);
                var viewTypeName = "PeldeRel.Views." + openParam.windowName + "Window";
                var viewType = Type.GetType(viewTypeName);

                // M_1ViewModel is built with the enum value BudgetControl.Invoice as its only
                // constructor argument.
                object[] constructParams = new object[] { ViewModels.M_1ViewModel.BudgetControl.Invoice };
                var window = (Views.M_1Window)Activator.CreateInstance(viewType);
                var temp = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, constructParams, null);
                window.DataContext = temp;
                OpenTabWithParam(openParam.windowName, window, true);
                OwnTabClose("D");
            }
            catch (Exception ex)
            {
                // Only the stack trace and the message are written, joined by a colon.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }
        #endregion
        #region 仕様材料一覧
        private ViewModelCommand _openTabM4Command;
        public ViewModelCommand OpenTabM4Command
        {
            get
            {
                // Rebuilt on every read. The lambda passes "M_4" to OpenClick2 instead of using
                // the reflection path, then calls OwnTabClose("D").
                _openTabM4Command = new ViewModelCommand(() =>
                {
                    OpenClick2("M_4");
                    OwnTabClose("D");
                });

                return _openTabM4Command;
            }
        }
        #endregion
        #endregion

        #region プロパティ

        #region Visible_D_1
        /// <summary>
        /// 未締処理
        /// </summary>
        private bool _isVisible_D_1 = true;
        /// <summary>
        /// Each visibility setter returns early when the value is unchanged, so PropertyChanged
        /// fires only on a real change.
        /// </summary>
        public bool IsVisible_D_1
        {
            get
            { return _isVisible_D_1; }
            set
            {
                if (_isVisible_D_1 == value)
                    return;
                _isVisible_D_1 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Visible_D_3
        /// <summary>
        /// 一括印刷処理
        /// </summary>
        private bool _isVisible_D_3 = true;
        public bool IsVisible_D_3
        {
            get
            { return _isVisible_D_3; }
            set
            {
                if (_isVisible_D_3 == value)
                    return;
                _isVisible_D_3 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Visible_D_6
        /// <summary>
        /// 請求書一覧
        /// </summary>
        private bool _isVisible_D_6 = true;
        public bool IsVisible_D_6
        {
            get
            { return _isVisible_D_6; }
            set
            {
                if (_isVisible_D_6 == value)
                    return;
                _isVisible_D_6 = value;
                RaisePropertyChanged();
            }
        } 
        #endregion

        #region Visible_M_1
        /// <summary>
        /// 在庫受払
        /// </summary>
        private bool _isVisible_M_1 = true;
        public bool IsVisible_M_1
        {
            get
            { return _isVisible_M_1; }
            set
            {
                if (_isVisible_M_1 == value)
                    return;
                _isVisible_M_1 = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #region Visible_M_4
        /// <summary>
        /// 仕様材料一覧
        /// </summary>
        private bool _isVisible_M_4 = true;
        public bool IsVisible_M_4
        {
            get
            { return _isVisible_M_4; }
            set
            {
                if (_isVisible_M_4 == value)
                    return;
                _isVisible_M_4 = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #endregion

        #region コンストラクタ

        /// <summary>
        /// The suppression covers the Dispatcher stored in the constructor, which the stated
        /// justification says needs no disposal.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:オブジェクトを破棄してください", Justification = "_CurrentDispatcherは内部的に保持しており破棄する必要がありません")]
        public DViewModel()
        {
            // Captures the dispatcher of the thread that creates this view model, normally the UI
            // thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Each flag takes the value ControlAuthority.IsReadOnlyControl returns for that screen
            // code, read once at construction and not refreshed afterwards.
            IsVisible_D_1 = ControlAuthority.IsReadOnlyControl("D_1");
            IsVisible_D_3 = ControlAuthority.IsReadOnlyControl("D_3");
            IsVisible_D_6 = ControlAuthority.IsReadOnlyControl("D_6");
            IsVisible_M_1 = ControlAuthority.IsReadOnlyControl("M_1");
            // M_4 is hidden without any authority lookup, whatever the user's rights.
            IsVisible_M_4 = false;//非表示にする
        }
        #endregion

    }
}
