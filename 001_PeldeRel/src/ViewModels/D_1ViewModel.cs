/*
 * Backs a dialog with four choices, each held as a bool flag bound to the view. Every flag setter
 * recomputes IsNextFlag as the OR of all four flags, so IsNextFlag is true whenever at least one
 * flag is set. OpenTabCommand first closes this dialog with a Livet WindowActionMessage. It then
 * opens the screen for the first set flag, in a fixed priority order, and calls OwnTabClose("D").
 * CloseCommand only closes the dialog. The constructor captures the current dispatcher and resets
 * every flag to false.
 */
using PeldeRel.Models;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class D_1ViewModel : Infrastructures.ViewModelBase
    {
        #region プロパティ
        #region IsNextFlag
        /// <summary>
        /// Derived state: written only by ChangeNextButtonEnabled and by the constructor's reset,
        /// never directly by a choice flag.
        /// </summary>
        private bool _isNextFlag;
        /// <summary>
        /// いずれかが選択されていたらIsNextFlagプロパティがTrueで設定
        /// </summary>
        public bool IsNextFlag
        {
            get
            { return _isNextFlag; }
            set
            {
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region CheckedShimeIkkatsuFlag
        private bool _checkedShimeIkkatsuFlag;
        /// <summary>
        /// CheckedShimeIkkatsuのフラグ
        /// </summary>
        public bool CheckedShimeIkkatsuFlag
        {
            get
            { return _checkedShimeIkkatsuFlag; }
            set
            {
                if (_checkedShimeIkkatsuFlag == value)
                    return;
                _checkedShimeIkkatsuFlag = value;
                RaisePropertyChanged();
                // The recompute runs after PropertyChanged for the flag itself. It is skipped when
                // the value did not change, because of the early return.
                this.ChangeNextButtonEnabled();
            }
        }
        #endregion

        #region CheckedShimeKobetsuFlag
        private bool _checkedShimeKobetsuFlag;
        /// <summary>
        /// CheckedShimeKobetsuのフラグ
        /// </summary>
        public bool CheckedShimeKobetsuFlag
        {
            get
            { return _checkedShimeKobetsuFlag; }
            set
            {
                if (_checkedShimeKobetsuFlag == value)
                    return;
                _checkedShimeKobetsuFlag = value;
                RaisePropertyChanged();
                this.ChangeNextButtonEnabled();
            }
        }
        #endregion

        #region CheckedKaijoIkkatsuFlag
        private bool _checkedKaijoIkkatsuFlag;
        /// <summary>
        /// CheckedKaijoIkkatsuのフラグ
        /// </summary>
        public bool CheckedKaijoIkkatsuFlag
        {
            get
            { return _checkedKaijoIkkatsuFlag; }
            set
            {
                if (_checkedKaijoIkkatsuFlag == value)
                    return;
                _checkedKaijoIkkatsuFlag = value;
                RaisePropertyChanged();
                this.ChangeNextButtonEnabled();
            }
        }
        #endregion

        #region CheckedKaijoKobetsuFlag
        private bool _checkedKaijoKobetsuFlag;
        /// <summary>
        /// CheckedKaijoKobetsuのフラグ
        /// </summary>
        public bool CheckedKaijoKobetsuFlag
        {
            get
            { return _checkedKaijoKobetsuFlag; }
            set
            {
                if (_checkedKaijoKobetsuFlag == value)
                    return;
                _checkedKaijoKobetsuFlag = value;
                RaisePropertyChanged();
                this.ChangeNextButtonEnabled();
            }
        }
        #endregion
        #endregion


        #region コマンド定義
        #region OpenTabCommand

        /// <summary>
        /// Screen codes passed to OpenClick2, one for each choice flag, in the same order as the
        /// if/else chain below.
        /// </summary>
        const string _nameShimeIkkatsu = "D_2_1";
        const string _nameShimeKobetsu = "D_2_2";
        const string _nameKaijoIkkatsu = "D_2_3";
        const string _nameKaijoKobetsu = "D_2_4";

        private ViewModelCommand _closeCommand;

        /// <summary>閉じるボタンが押された時に実行されます</summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // The "Close" key must match the view's Livet window-action trigger for
                        // this dialog to close.
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                }
                return _closeCommand;
            }
        }

        private ViewModelCommand _openTabCommand;

        /// <summary>開くボタンが押された時に実行されます</summary>
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // 新規Tab
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // The dialog is closed before the next screen is opened.
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    // Only one screen opens even if several flags are set. Priority order is
                    // ShimeIkkatsu, ShimeKobetsu, KaijoIkkatsu, then KaijoKobetsu.
                    if (_checkedShimeIkkatsuFlag) { 
                        OpenClick2(_nameShimeIkkatsu);
                    } else if (_checkedShimeKobetsuFlag) {
                        OpenClick2(_nameShimeKobetsu);
                    } else if (_checkedKaijoIkkatsuFlag) {
                        OpenClick2(_nameKaijoIkkatsu);
                    } else {
                        // This branch runs whenever none of the first three flags is set, not only
                        // when KaijoKobetsu is checked.
                        OpenClick2(_nameKaijoKobetsu);
                    }

                    OwnTabClose("D");
                }, IsCanControlCheck);
                return _openTabCommand;
            }
        }


        #endregion
        #endregion

        #region コンストラクタ

        [SuppressMessage("Microsoft.Reliability", "CA2000:オブジェクトを破棄してください", Justification = "_CurrentDispatcherは内部的に保持しており破棄する必要がありません")]
        public D_1ViewModel()
        {
            // Captured at construction, so the view model should be created on the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Because of the setters' equality checks, these assignments raise no PropertyChanged
            // when the fields already hold false.
            this.IsNextFlag = false;
            this.CheckedShimeIkkatsuFlag = false;
            this.CheckedShimeKobetsuFlag = false;
            this.CheckedKaijoIkkatsuFlag = false;
            this.CheckedKaijoKobetsuFlag = false;
        }
        #endregion

        #region メソッド
        private void ChangeNextButtonEnabled()
        {
            // Example: only KaijoIkkatsu set gives true. Clearing it again gives false, since all
            // four flags are then false.
            this.IsNextFlag = _checkedShimeIkkatsuFlag || _checkedShimeKobetsuFlag || _checkedKaijoIkkatsuFlag || _checkedKaijoKobetsuFlag;
        }

        #endregion
    }
}
