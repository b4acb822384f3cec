/*
 * Menu view model that lists the BudgetControl entries as radio buttons and opens the chosen
 * entry's window. The constructor fills IsEnabled for each entry from ControlAuthority, and Z_1_4
 * additionally requires Google authentication. OpenTabCommand closes this window, then opens the
 * window named by the selected entry's display name; whether it can run depends on
 * RadioButtonSelectedType, whose setter re-raises CanExecuteChanged.
 */
using System;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.ComponentModel;
using PeldeRel.Helpers;
using System.Linq;

namespace PeldeRel.ViewModels
{
    internal class Z_1ViewModel : ViewModelBase
    {
        #region コマンド

        #region CloseCommand
        private Livet.Commands.ViewModelCommand _closeCommand;

        public Livet.Commands.ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new Livet.Commands.ViewModelCommand(
                        () =>
                        {
                            // Sends a Close window action under the message key "Close", which the
                            // view must listen for.
                            Messenger.Raise(
                                        new Livet.Messaging.Windows.WindowActionMessage(
                                            Livet.Messaging.Windows.WindowAction.Close,
                                            "Close"
                                        )
                            );
                        }
                    );
                return _closeCommand;
            }
        }
        #endregion

        #region OpenTabCommand
        private Livet.Commands.ViewModelCommand _openTabCommand;

        public Livet.Commands.ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is created on every get. The setter of RadioButtonSelectedType
                // raises CanExecuteChanged only on the last instance built, and skips it if the
                // getter has never run.
                _openTabCommand = new Livet.Commands.ViewModelCommand(
                        () =>
                        {

                            var currentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                            var func = new Action(() =>
                            {
                                Messenger.Raise(
                                            new Livet.Messaging.Windows.WindowActionMessage(
                                                Livet.Messaging.Windows.WindowAction.Close,
                                                "Close"
                                            )
                                );

                                // The display name comes from the EnumDisplayName attribute; for
                                // Z_1_3 that is "Z_1_3", which OpenClick2 receives as the window
                                // name.
                                EnumDisplayNameConverter enmconvert = new EnumDisplayNameConverter(typeof(BudgetControl));
                                string windowName = enmconvert.ConvertToString(_radioButtonSelectedType);

                                // OpenClick2 is called after the close message has been raised.
                                OpenClick2(windowName);
                            });
                            func();
                        }, IsCanExecuteOpenTabCheck
                    );
                return _openTabCommand;
            }
        }

        protected override bool IsCanExecuteOpenTabCheck()
        {
            bool ret = true;

            // The enum starts at 1, so the default value 0 is not defined and the command stays
            // disabled until a radio button sets a valid entry.
            if (!Enum.IsDefined(typeof(BudgetControl), this._radioButtonSelectedType))
                ret = false;

            return ret;
        }

        #endregion

        #endregion


        #region プロパティ

        private BudgetControl _radioButtonSelectedType;
        public BudgetControl RadioButtonSelectedType
        {
            get { return _radioButtonSelectedType; }
            set
            {
                _radioButtonSelectedType = value;
                RaisePropertyChanged(nameof(RadioButtonSelectedType));
                // CanExecute depends on this value, so the command is told to query it again.
                _openTabCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 機能の使用状況を判定する配列
        /// ・配列の最後の要素を基に配列のサイズを決定しているので、その点は注意する必要あり
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Z_1ViewModel()
        {

            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            
            // The largest value is Z_1_5 = 5, so the array gets length 6 and is indexed directly
            // by enum value, leaving index 0 unused.
            int size = (int)Enum.GetValues(typeof(BudgetControl)).Cast<BudgetControl>().Max();

            //機能毎の使用状況を判定する配列の初期化
            IsEnabled = new bool[size + 1];
            foreach (BudgetControl num in Enum.GetValues(typeof(BudgetControl)))
            {
                IsEnabled[(int)num] = true;

                var enm = Enum.GetName(typeof(BudgetControl), num);
                // The member name, such as "Z_1_2", is the key passed to ControlAuthority, and its
                // result replaces the true written just above.
                IsEnabled[(int)num] = ControlAuthority.IsValidityControl(enm);
            }

            //GoogleDriveを使用するように設定している場合は、GoogleDriveの雛形ファイルを使用する
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // If the login info or its system setting is missing, the null-conditional chain
            // compares null with 1, which is false, so Z_1_4 is disabled.
            IsEnabled[(int)BudgetControl.Z_1_4] = (loginInfo?.m_system_setting?.google_authentication_flag == 1) && ControlAuthority.IsValidityControl("Z_1_4");
        }


        #endregion


        #region 列挙体

        /// <summary>
        /// Lets the enum be converted to its EnumDisplayName strings, which OpenTabCommand uses as
        /// window names.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BudgetControl
        {
            [EnumDisplayName("Z_1_1")]
            Z_1_1 = 1,
            [EnumDisplayName("Z_1_2")]
            Z_1_2,
            [EnumDisplayName("Z_1_3")]
            Z_1_3,
            [EnumDisplayName("Z_1_4")]
            Z_1_4,
            [EnumDisplayName("Z_1_5")]
            Z_1_5,
        }

        #endregion
    }
}
