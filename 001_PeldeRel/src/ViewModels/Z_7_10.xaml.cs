/*
 * Backs the logout confirmation dialog: the view shows a summary text under a title, and the user
 * picks an outcome through LogoutDialogCloseCommand. The command passes a LogoutReturnType to
 * LogoutDialogClose. That method stores the value in ReturnModel.DataClass and closes the dialog
 * with ReturnType.Close, so the caller must read DataClass, not the close type, to learn whether
 * the user chose exit or cancel. Both constructors capture the creating thread's dispatcher before
 * calling Initialize.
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
using Livet.Messaging.Windows;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：ログアウトする場合のダイアログ表示
    /// </summary>
    public class Z_7_10ViewModel : DialogViewModelBase
    {
        public Z_7_10ViewModel()
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // ViewModel初期化
            Initialize();
        }

        /// <summary>
        /// Initialize runs first so FormTitle is already set, then the fields are written directly
        /// and raise no change notification, since no view has bound yet. A null summary becomes an
        /// empty string and a null title keeps the default "摘要", so (null, null) shows an empty
        /// body under "摘要".
        /// </summary>
        public Z_7_10ViewModel(string summary, string title = null)
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // ViewModel初期化
            Initialize();

            // 摘要
            _text = summary;

            // 摘要がnullの場合は空白をセットする
            _text = _text ?? "";
            // タイトルがNULLの場合「摘要」を表示
            _title = title != null ? title : _title;
        }

        /// <summary>
        /// ViewModelの初期化メソッド
        /// </summary>
        public override void Initialize()
        {
            this.FormTitle = "終了";
        }

        /// <summary>
        /// ログアウトダイアログの終了処理
        /// </summary>
        public void LogoutDialogClose(LogoutReturnType param)
        {
            // ダイアログの戻り値を格納する
            this.ReturnModel.DataClass = param;
            // The close type is Close whatever param was; the chosen outcome reaches the caller
            // only through DataClass.
            base.DialogClose(ReturnType.Close);
        }

        #region 変数

        // ログアウトの終了処理命令
        private ListenerCommand<LogoutReturnType> _logoutCloseCommand = null;

        // 摘要フィールド
        private string _text = string.Empty;
        // 摘要タイトル
        private string _title = "摘要";
        #endregion 変数

        #region プロパティ

        /// <summary>
        /// 摘要
        /// </summary>
        public string text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    this.RaisePropertyChanged("text");
                }
            }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.RaisePropertyChanged("title");
                }
            }
        }

        /// <summary>
        /// ダイアログの戻り値：ログアウトして終了
        /// </summary>
        public int LogoutReturnTypeExit
        {
            // Exposes the enum value as an int so the view can bind it; Exit and Return are the
            // two outcomes this dialog offers.
            get
            {
                return (int)LogoutReturnType.Exit;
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
                // Built on first read and then cached, so every binding gets the same command
                // instance.
                if (this._logoutCloseCommand == null)
                    this._logoutCloseCommand = new ListenerCommand<LogoutReturnType>(LogoutDialogClose);
                return this._logoutCloseCommand;
            }
        }

        #endregion プロパティ
    }
}
