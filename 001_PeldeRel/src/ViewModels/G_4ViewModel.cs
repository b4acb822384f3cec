/*
 * Drives a dialog with two options, Bulk and Individual, whose setters keep IsNextFlag true while
 * either one is checked. The next command closes the dialog, opens G_5_1 when Bulk is checked and
 * G_5_2 otherwise, and then closes the G menu tab.
 */
using System.Windows.Threading;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

namespace PeldeRel.ViewModels
{
    public class G_4ViewModel : ViewModelBase
    {

        // チェックボックスのフラグ、ボタンのISEnabledDefault
        private bool _isNextFlag;
        /// <summary>
        /// CheckedBulkFlag maps to G_5_1 and CheckedIndividualFlag maps to G_5_2.
        /// </summary>
        private bool _checkedBulkFlag;
        private bool _checkedIndividualFlag;

        // 次へボタンの遷移先Window名
        private const string _nameBulk = "G_5_1";
        private const string _nameIndividual = "G_5_2";

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Built once and reused; it only closes the dialog through the "Close" message
                // key.
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                return _closeCommand;
            }
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        private ViewModelCommand _openTabCommand;
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // Rebuilt on every read and, unlike the G_1 dialog's next command, built without a
                // can-execute predicate.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    // 選択されているラジオボタンによって、開くWindow判定
                    if (_checkedBulkFlag)
                    {
                        OpenClick2(_nameBulk);

                    }
                    else
                    { 
                        // Reached whenever Bulk is unchecked, including when neither option is
                        // checked.
                        OpenClick2(_nameIndividual);
                    }

                    // The G menu tab is closed after the chosen screen has been opened.
                    OwnTabClose("G");
                });
                return _openTabCommand;
            }
        }


        //----------------------------------
        //プロパティ
        //----------------------------------
        public bool IsNextFlag
        {
            get { return _isNextFlag; }
            set
            {
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                RaisePropertyChanged();
            }
        }
        public bool CheckedBulkFlag
        {
            get { return _checkedBulkFlag; }
            set
            {
                if (_checkedBulkFlag == value)
                    return;
                _checkedBulkFlag = value;
                RaisePropertyChanged();

                // Recomputes IsNextFlag only after a real change; setting the same value returns
                // early.
                changeNextButtonEnabled();
            }
        }
        public bool CheckedIndividualFlag
        {
            get { return _checkedIndividualFlag; }
            set
            {
                if (_checkedIndividualFlag == value)
                    return;
                _checkedIndividualFlag = value;
                RaisePropertyChanged();

                changeNextButtonEnabled();
            }
        }

        //----------------------------------
        //関数
        //----------------------------------
        private void changeNextButtonEnabled()
        {
            // チェック状況
            IsNextFlag = _checkedBulkFlag || _checkedIndividualFlag;
        }

        public G_4ViewModel()
        {
            // Captures the constructing thread's dispatcher. The false assignments below equal the
            // field defaults, so they raise no notifications.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            IsNextFlag = false;

            // チェックフラグ
            CheckedBulkFlag = false;
            CheckedIndividualFlag = false;

        }
    }
}
