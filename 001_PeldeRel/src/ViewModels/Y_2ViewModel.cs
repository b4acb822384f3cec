/*
 * Decides which of two closing tasks the month-end closing preparation screen offers, and opens
 * them on request. The constructor sets one visibility flag per task from ControlAuthority checks,
 * and bindings follow those flags through change notification. One command shows a settings dialog
 * backed by a Y_2_2ViewModel. The other opens the Y_2_1_1 tab and then closes this screen's own
 * Y_2 tab.
 */
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Service;
using System.Windows;
using Livet.Messaging;
using PeldeRel.Views;
using Newtonsoft.Json;
using System.Windows.Threading;
using PeldeRel.Infrastructures;
using PeldeRel.Helpers;
using Infragistics.Documents.Excel;
using PeldeRel.Enums;
using Infragistics.Windows.DataPresenter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 決算月締め準備　規定クラス
    /// </summary>
    public class Y_2ViewModel : ViewModelBase
    {
        //決算月締め準備ボタン
        private ViewModelCommand _openSettingBalanceDialogCommand;

        // 売掛締処理
        private ViewModelCommand _openTabCommand;

        // 売掛締処理
        private bool _isVisible_Y_2_1_1 = true;

        // 物件売掛締処理
        private bool _isVisible_Y_2_2 = true;


        /// <summary>
        /// 初期化処理
        /// </summary>
        public Y_2ViewModel()
        {

            // Stores the constructing thread's dispatcher in the base-class CurrentDispatcher
            // property.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Assigned through the property, so a false permission result raises change
            // notification against the true default.
            IsVisible_Y_2_1_1 = ControlAuthority.IsValidityControl("Y_2_1_1");

            // 物件売掛管理を利用するかどうか, 以降は物件売掛管理を利用しない場合　もしくは 編集権限なしの場合
            IsVisible_Y_2_2 = ControlAuthority.IsAccountsReceivableBillingClosing();
            // Y_2_2 stays visible only when both checks pass. If the feature check returns false,
            // the "Y_2_2" permission check is skipped and the flag stays false.
            if (IsVisible_Y_2_2)
            {
                // 物件売掛締権限
                IsVisible_Y_2_2 = ControlAuthority.IsValidityControl("Y_2_2");
            }
        }

        #region コントロール
        /// <summary>
        /// 決算月締め準備ダイァログ開くコマンド
        /// </summary>
        public ViewModelCommand OpenSettingBalanceDialogCommand
        {
            get
            {
                if (_openSettingBalanceDialogCommand == null)
                {
                    // Built on the first get and reused on every later get.
                    _openSettingBalanceDialogCommand = new ViewModelCommand(OpenSettingBalanceDialogWindow);
                }
                return _openSettingBalanceDialogCommand;
            }
        }
        public void OpenSettingBalanceDialogWindow()
        {
            // The dialog view model is disposed when the using block ends, which is after Raise
            // returns. The key "OpenSettingBalanceDialogCommand" has to match the view's messenger
            // trigger, or no dialog opens.
            using (var vm = new Y_2_2ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, "OpenSettingBalanceDialogCommand"));
            }
        }

        /// <summary>
        /// タブを開くコマンド
        /// </summary>
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is built on every get. It opens the Y_2_1_1 tab before it closes
                // the Y_2 tab that hosts this screen.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // 売掛締処理
                    OpenClick2("Y_2_1_1");
                    // 本画面を開いているタブを閉じます。
                    OwnTabClose("Y_2");
                });
                return _openTabCommand;
            }
        }

        #endregion

        #region 画面コントロール可否

        /// <summary>
        /// 売掛締処理は可能かどうかを表すプロパティ、初期値:true
        /// </summary>
        public bool IsVisible_Y_2_1_1
        {
            get
            {
                return _isVisible_Y_2_1_1;
            }
            set
            {
                // An unchanged value returns early, so bindings are not notified needlessly.
                if (_isVisible_Y_2_1_1 == value)
                    return;

                _isVisible_Y_2_1_1 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_2_1_1));
            }
        }

        /// <summary>
        /// 物件売掛締処理は可能かどうかを表すプロパティ、初期値:true
        /// </summary>
        public bool IsVisible_Y_2_2
        {
            get
            {
                return _isVisible_Y_2_2;
            }
            set
            {
                if (_isVisible_Y_2_2 == value)
                    return;

                _isVisible_Y_2_2 = value;
                RaisePropertyChanged(nameof(IsVisible_Y_2_2));
                // IsVisibleMask_Y_2_2 is derived from this value and has no setter, so it is
                // notified here. Bindings to both properties then stay in step.
                RaisePropertyChanged(nameof(IsVisibleMask_Y_2_2));
            }
        }

        /// <summary>
        /// 物件売掛締処理は不可かどうかを表すプロパティ、初期値:false
        /// </summary>
        public bool IsVisibleMask_Y_2_2
        {
            // Always the inverse of IsVisible_Y_2_2: when that is true, the mask is false.
            get { return !IsVisible_Y_2_2; }
        }
        #endregion

    }
}
