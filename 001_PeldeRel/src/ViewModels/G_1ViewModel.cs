/*
 * Drives a dialog with four radio options: Shime and Kaijo, each in an Ikkatsu and a Kobetsu form.
 * Every option setter recomputes IsNextFlag as the OR of all four options. The next command closes
 * the dialog, opens the screen mapped to the first checked option, and then closes the G menu tab.
 */
using System.Windows.Threading;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

namespace PeldeRel.ViewModels
{
    public class G_1ViewModel : ViewModelBase
    {

        // チェックボックスのフラグ、ボタンのISEnabledDefault
        private bool _isNextFlag;
        /// <summary>
        /// Each flag maps to one window name below: ShimeIkkatsu to G_2_1, ShimeKobetsu to G_2_2,
        /// KaijoIkkatsu to G_3_1 and KaijoKobetsu to G_3_2.
        /// </summary>
        private bool _checkedShimeIkkatsuFlag;
        private bool _checkedShimeKobetsuFlag;
        private bool _checkedKaijoIkkatsuFlag;
        private bool _checkedKaijoKobetsuFlag;

        // 次へボタンの遷移先Window名
        private const string _nameShimeIkkatsu = "G_2_1";
        private const string _nameShimeKobetsu = "G_2_2";
        private const string _nameKaijoIkkatsu = "G_3_1";
        private const string _nameKaijoKobetsu = "G_3_2";

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Built once and reused; the key "Close" must match the window-action trigger on
                // the view side.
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
                // Rebuilt on every read, with IsCanControlCheck supplied as the can-execute
                // predicate.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // The dialog is asked to close before the next screen opens, and the G tab is
                    // closed last.
                    Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    // 選択されているラジオボタンによって、開くWindow判定
                    if (_checkedShimeIkkatsuFlag)
                    {
                        OpenClick2(_nameShimeIkkatsu);

                    }else if (_checkedShimeKobetsuFlag)
                    { 
                        OpenClick2(_nameShimeKobetsu);

                    }else if (_checkedKaijoIkkatsuFlag)
                    {
                        OpenClick2(_nameKaijoIkkatsu);

                    }
                    else
                    {
                        OpenClick2(_nameKaijoKobetsu);

                    }

                    OwnTabClose("G");
                }, IsCanControlCheck);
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
        public bool CheckedShimeIkkatsuFlag
        {
            get { return _checkedShimeIkkatsuFlag; }
            set
            {
                if (_checkedShimeIkkatsuFlag == value)
                    return;
                _checkedShimeIkkatsuFlag = value;
                RaisePropertyChanged();

                // Keeps IsNextFlag in step with the options after every actual change; setting an
                // unchanged value returns early and skips this call.
                ChangeNextButtonEnabled();
            }
        }
        public bool CheckedShimeKobetsuFlag
        {
            get { return _checkedShimeKobetsuFlag; }
            set
            {
                if (_checkedShimeKobetsuFlag == value)
                    return;
                _checkedShimeKobetsuFlag = value;
                RaisePropertyChanged();

                ChangeNextButtonEnabled();
            }
        }
        public bool CheckedKaijoIkkatsuFlag
        {
            get { return _checkedKaijoIkkatsuFlag; }
            set
            {
                if (_checkedKaijoIkkatsuFlag == value)
                    return;
                _checkedKaijoIkkatsuFlag = value;
                RaisePropertyChanged();

                ChangeNextButtonEnabled();
            }
        }
        public bool CheckedKaijoKobetsuFlag
        {
            get { return _checkedKaijoKobetsuFlag; }
            set
            {
                if (_checkedKaijoKobetsuFlag == value)
                    return;
                _checkedKaijoKobetsuFlag = value;
                RaisePropertyChanged();

                ChangeNextButtonEnabled();
            }
        }

        //----------------------------------
        //関数
        //----------------------------------
        private void ChangeNextButtonEnabled()
        {
            // チェック状況
            IsNextFlag = _checkedShimeIkkatsuFlag || _checkedShimeKobetsuFlag || _checkedKaijoIkkatsuFlag || _checkedKaijoKobetsuFlag;
        }

        public G_1ViewModel()
        {
            // Captures the constructing thread's dispatcher. The false assignments that follow
            // match the fields' defaults, so each one hits its setter's early return and raises no
            // notification.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 次へボタンは使用不可
            IsNextFlag = false;

            // チェックフラグ
            CheckedShimeIkkatsuFlag = false;
            CheckedShimeKobetsuFlag = false;
            CheckedKaijoIkkatsuFlag = false;
            CheckedKaijoKobetsuFlag = false;

        }
    }
}
