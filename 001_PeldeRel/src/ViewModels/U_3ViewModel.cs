/*
 * Backs a dialog with three check options, each tied to a screen id held in a constant. Changing
 * any option's check state updates IsNextFlag through ChangeNextButtonEnabled. Each option's
 * enabled state is set once, at construction, from ControlAuthority. The OK command closes the
 * window, opens the screen of one checked option through OpenClick2, then calls OwnTabClose with
 * "U". The close command only closes the window.
 */
using PeldeRel.Infrastructures;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Windows;
using System.Windows.Threading;
using PeldeRel.Helpers;
using static System.Windows.Media.Imaging.WriteableBitmap;

namespace PeldeRel.ViewModels
{
    class U_3ViewModel : ViewModelBase
    {
        private bool _isNextFlag;

        public U_3ViewModel()
        {
            // Keeps the dispatcher of the thread that builds this view model, so it should be
            // constructed on the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            IsNextFlag = false;
            CheckedShimeFlag = false;
            CheckedShimeKaijyoFlag = false;
            CheckedChohyoFlag = false;
            // Each option takes its state from the access check for its screen id.
            IsEnabledShimeFlag = ControlAuthority.IsReadOnlyControl(_nameShime);
            IsEnabledShimeKaijyoFlag = ControlAuthority.IsReadOnlyControl(_nameShimeKaijyo);
            IsEnabledChohyoFlag = ControlAuthority.IsReadOnlyControl(_nameChohyo);
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // The close command is built on first read and reused after that.
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(
                        () =>
                        {
                            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        }
                        );
                return _closeCommand;
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        private ViewModelCommand _openTabCommand;
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // Unlike CloseCommand, a new command is built on every read of this property.
                _openTabCommand = new ViewModelCommand(
                    () =>
                    {
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        // Only one screen opens, chosen by fixed priority. For example, with both
                        // the first and third options checked, only U_3_1 opens. With none
                        // checked, the else branch still opens U_3_3.
                        if (_checkedShimeFlag)
                        {
                            OpenClick2(_nameShime);
                        }
                        else if (_checkedShimeKaijyoFlag)
                        {
                            OpenClick2(_nameShimeKaijyo);
                        }
                        else
                        {
                            OpenClick2(_nameChohyo);
                        }
                        // Runs after the window-close message and the screen-open call, in that
                        // order.
                        OwnTabClose("U");
                    }
                    );
                return _openTabCommand;
            }
        }

        public bool IsNextFlag
        {
            get => _isNextFlag;
            set
            {
                // Equal values return early, so no change notice is raised. This is also why the
                // constructor's false assignments stay silent: the fields already start false.
                if (_isNextFlag == value) return;
                _isNextFlag = value;
                RaisePropertyChanged(nameof(IsNextFlag));
            }
        }

        private const string _nameShime = "U_3_1";
        private bool _checkedShimeFlag;

        public bool CheckedShimeFlag
        {
            get => _checkedShimeFlag;
            set
            {
                if (_checkedShimeFlag == value) return;
                _checkedShimeFlag = value;
                RaisePropertyChanged(nameof(CheckedShimeFlag));
                // The setter re-evaluates the Next state after each real change, so IsNextFlag
                // tracks all three options without extra wiring.
                ChangeNextButtonEnabled();
            }
        }

        private const string _nameShimeKaijyo = "U_3_2";
        private bool _checkedShimeKaijyoFlag;

        public bool CheckedShimeKaijyoFlag
        {
            get => _checkedShimeKaijyoFlag;
            set
            {
                if (_checkedShimeKaijyoFlag == value) return;
                _checkedShimeKaijyoFlag = value;
                RaisePropertyChanged(nameof(CheckedShimeKaijyoFlag));
                ChangeNextButtonEnabled();
            }
        }

        private const string _nameChohyo = "U_3_3";
        private bool _checkedChohyoFlag;

        public bool CheckedChohyoFlag
        {
            get => _checkedChohyoFlag;
            set
            {
                if (_checkedChohyoFlag == value) return;
                _checkedChohyoFlag = value;
                RaisePropertyChanged(nameof(CheckedChohyoFlag));
                ChangeNextButtonEnabled();
            }
        }

        /// <summary>
        /// NextButtonの活性・非活性を変更する
        /// </summary>
        private void ChangeNextButtonEnabled()
        {
            // True if any option is checked. For example, checking only the third option gives
            // false || false || true = true, and unchecking it again gives false.
            IsNextFlag = _checkedShimeFlag || _checkedShimeKaijyoFlag || _checkedChohyoFlag;
        }

        private bool _isEnabledShimeFlag = true;

        public bool IsEnabledShimeFlag
        {
            get => _isEnabledShimeFlag;
            set
            {
                if (_isEnabledShimeFlag == value) return;
                _isEnabledShimeFlag = value;
                // The literal string has to match the property name exactly, or bound controls
                // will not see the change.
                RaisePropertyChanged("IsEnabledShimeFlag");
            }
        }
        private bool _isEnabledShimeKaijyoFlag = true;

        public bool IsEnabledShimeKaijyoFlag
        {
            get => _isEnabledShimeKaijyoFlag;
            set
            {
                if (_isEnabledShimeKaijyoFlag == value) return;
                _isEnabledShimeKaijyoFlag = value;
                RaisePropertyChanged("IsEnabledShimeKaijyoFlag");
            }
        }
        private bool _isEnabledChohyoFlag = true;

        public bool IsEnabledChohyoFlag
        {
            get => _isEnabledChohyoFlag;
            set
            {
                if (_isEnabledChohyoFlag == value) return;
                _isEnabledChohyoFlag = value;
                RaisePropertyChanged("IsEnabledChohyoFlag");
            }
        }
    }
}
