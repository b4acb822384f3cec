/*
 * Backs the dialog shown when the trial period ends, offering to exit, to log out and sign in
 * again, or to cancel. The view passes one LogoutReturnType through LogoutDialogCloseCommand.
 * LogoutDialogClose stores it in ReturnModel.DataClass and closes with ReturnType.Close, so the
 * caller learns the choice only from DataClass.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：試用期間終了時の処理について
    /// </summary>
    public class Z_7_9ViewModel : DialogViewModelBase
    {
        #region 変数

        // ログアウトの終了処理命令
        private ListenerCommand<LogoutReturnType> _logoutCloseCommand = null;

        private string _labelName = string.Empty; // 表示ラベル名
        // 親選択モデル
        private t_project_bases _selectedData = new t_project_bases();
        #endregion 変数

        #region プロパティ      
        /// <summary>
        /// 表示ラベル名
        /// </summary>
        public string LabelName
        {
            get
            {
                return _labelName;
            }
            set
            {
                if (_labelName != value)
                {
                    _labelName = value;
                    this.RaisePropertyChanged(() => this.LabelName);
                }
            }
        }

        /// <summary>
        /// ダイアログの戻り値：ログアウトして終了
        /// </summary>
        public int LogoutReturnTypeExit
        {
            get
            {
                // These getters expose the enum values as ints so the view can bind them; compared
                // with the plain logout dialog, this one adds Logout as a third outcome.
                return (int)LogoutReturnType.Exit;
            }
        }
        /// <summary>
        /// ダイアログの戻り値：ログアウトして再ログイン
        /// </summary>
        public int LogoutReturnTypeLogout
        {
            get
            {
                return (int)LogoutReturnType.Logout;
            }
        }

        /// <summary>
        /// ダイアログの戻り値：キャンセル
        /// </summary>
        public int LogoutReturnTypeCancel
        {
            get
            {
                return (int)LogoutReturnType.Return;
            }
        }

        /// <summary>
        /// ログアウト（アプリケーションの再起動）の処理命令
        /// </summary>
        public ListenerCommand<LogoutReturnType> LogoutDialogCloseCommand
        {
            get
            {
                // Created on first read and cached, so every binding shares one command.
                if (this._logoutCloseCommand == null)
                    this._logoutCloseCommand = new ListenerCommand<LogoutReturnType>(LogoutDialogClose);
                return this._logoutCloseCommand;
            }
        }

        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// The dispatcher is captured before Initialize, which only sets the window title.
        /// </summary>
        public Z_7_9ViewModel()
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // ViewModel初期化
            Initialize();
        }

        #endregion コンストラクタ

        #region コマンド
        #endregion コマンド

        #region メソッド

        /// <summary>
        /// ViewModelの初期化メソッド
        /// </summary>
        public override void Initialize()
        {
            // The title is fixed; the constructor takes no text from the caller.
            this.FormTitle = "終了";
        }

        /// <summary>
        /// ログアウトダイアログの終了処理
        /// </summary>
        public void LogoutDialogClose(LogoutReturnType param)
        {
            // ダイアログの戻り値を格納する
            this.ReturnModel.DataClass = param;

            // The value is recorded before closing; Close is used for all three choices, cancel
            // included.
            base.DialogClose(ReturnType.Close);
        }

        #endregion メソッド
    }
}
