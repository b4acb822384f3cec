/*
 * Backs a dialog with two choices, bulk and individual, held as bool flags. Each flag setter
 * recomputes IsNextFlag as the OR of both. OpenTabCommand closes this dialog through a Livet
 * WindowActionMessage and opens D_4_1 when the bulk flag is set, otherwise D_5_1. It then calls
 * OwnTabClose("D"). CloseCommand only closes the dialog.
 */
using PeldeRel.Models;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    public class D_3ViewModel : Infrastructures.ViewModelBase
    {
        #region プロパティ
        #region IsNextFlag
        /// <summary>
        /// Set only by changeNextButtonEnabled and the constructor. It is true when at least one of
        /// the two choices is set.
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

        #region CheckedBulkFlag
        private bool _checkedBulkFlag;
        /// <summary>
        /// CheckedBulkのフラグ
        /// </summary>
        public bool CheckedBulkFlag
        {
            get
            { return _checkedBulkFlag; }
            set
            {
                if (_checkedBulkFlag == value)
                    return;
                _checkedBulkFlag = value;
                RaisePropertyChanged();
                // Runs only when the value actually changed, after PropertyChanged for this flag.
                this.changeNextButtonEnabled();
            }
        }
        #endregion

        #region CheckedIndividualFlag
        private bool _checkedIndividualFlag;
        /// <summary>
        /// CheckedIndividualのフラグ
        /// </summary>
        public bool CheckedIndividualFlag
        {
            get
            { return _checkedIndividualFlag; }
            set
            {
                if (_checkedIndividualFlag == value)
                    return;
                _checkedIndividualFlag = value;
                RaisePropertyChanged();
                this.changeNextButtonEnabled();
            }
        }
        #endregion
        #endregion


        #region コマンド定義
        #region OpenTabCommand

        /// <summary>
        /// Screen codes for the bulk and individual choices, passed to OpenClick2.
        /// </summary>
        const string _nameBulk = "D_4_1";
        const string _nameIndividual = "D_5_1";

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
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                }
                return _closeCommand;
            }
        }

        private ViewModelCommand _openTabCommand;

        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // 新規Tab
                _openTabCommand = new ViewModelCommand(() =>
                {
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    // Bulk takes precedence. Any other state, including neither flag set, opens
                    // the individual screen.
                    if (_checkedBulkFlag) { 
                        OpenClick2(_nameBulk);
                    } else {
                        OpenClick2(_nameIndividual);
                    }

                    // Called after the new screen has been requested, whichever branch ran.
                    OwnTabClose("D");
                }, IsCanControlCheck);
                return _openTabCommand;
            }
        }


        #endregion
        #endregion

        #region コンストラクタ

        [SuppressMessage("Microsoft.Reliability", "CA2000:オブジェクトを破棄してください", Justification = "_CurrentDispatcherは内部的に保持しており破棄する必要がありません")]
        public D_3ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.IsNextFlag = false;
            // On a new instance the fields are already false, so these resets raise no change
            // notifications.
            this.CheckedBulkFlag = false;
            this.CheckedIndividualFlag = false;
        }
        #endregion

        #region メソッド
        private void changeNextButtonEnabled()
        {
            // Example: bulk false and individual true gives true, which enables the next step.
            this.IsNextFlag = _checkedBulkFlag || _checkedIndividualFlag;
        }

        #endregion
    }
}
