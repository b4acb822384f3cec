/*
 * Builds the message for a small notice dialog about storage and download capacity. The
 * constructor picks one of six fixed texts and a window title from an integer. The view reads
 * Dialog_message and FormTitle through bindings, closes itself through CloseCommand, and can open
 * the page held in the application resource "MyPage" through MypageOpenCommand. Both commands are
 * created on the first read of their property and reused after that.
 */
using System;
using System.Windows.Threading;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.Views;
using PeldeRel.Infrastructures;
using System.Windows;
using System.Diagnostics;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// メッセージダイアログ ViewModel
    /// Z_10
    /// </summary>
    public class Z_10ViewModel : ViewModelBase
    {

        #region メンバー         

        /// <summary>
        /// Backing field for MypageOpenCommand; it stays null until the property is first read.
        /// </summary>
        private ViewModelCommand _mypageOpenCommand;
        /// <summary>
        ///ダイアログメッセージ
        /// </summary>
        private string _dialog_message;

        /// <summary>
        ///容量追加オプションが必要です
        /// </summary>
        private const string threshold_limit_add_option = "容量追加オプションが必要です";

        /// <summary>
        ///最大容量に達しました。容量追加オプションが必要です
        /// </summary>
        private const string upper_limit_add_option = "最大容量に達しました。容量追加オプションが必要です";

        /// <summary>
        ///御利用容量が最大容量に近づいています
        /// </summary>
        private const string threshold_limit = "御利用容量が最大容量に近づいています。\r\n容量追加オプションの検討をお願いします。\r\n容量のご確認はバージョン情報、\r\n容量の追加はマイページをご参照ください。";

        /// <summary>
        /// 最大容量を超過
        /// </summary>
        private const string upper_limit = "御利用容量が最大容量を超過いたしました。\r\n容量追加オプションの御利用をお願いします。\r\n容量のご確認はバージョン情報、\r\n容量の追加はマイページをご参照ください。";

        /// <summary>
        ///ダウンロード閾値超過
        /// </summary>
        private const string download_threshold_limit = "御利用ダウンロード容量が最大容量に近づいています。\r\n容量追加オプションの検討をお願いします。\r\n容量のご確認はバージョン情報、\r\n容量の追加はマイページをご参照ください。";

        /// <summary>
        ///ダウンロード容量上限超過
        /// </summary>
        private const string download_upper_limit = "御利用ダウンロード容量が最大容量を超過いたしました。\r\n容量追加オプションの御利用をお願いします。\r\n容量のご確認はバージョン情報、\r\n容量の追加はマイページをご参照ください。\r\n電子取引/スキャナ保存されたファイルの\r\nダウンロードが制限されます\r\n";
        /// <summary>
        /// フォーム名
        /// </summary>
        private string _formTitle;

        #region プロパティ          
        /// <summary>
        /// フォーム名
        /// </summary>   
        public string FormTitle
        {
            get
            {
                return _formTitle;
            }
            set
            {
                // The setter notifies only on a real change, so assigning the same title again
                // raises nothing.
                if (_formTitle == value)
                    return;

                _formTitle = value;

                RaisePropertyChanged("FormTitle");
            }
        }
        #endregion プロパティ

        #region コマンドの登録  
        /// <summary>
        /// Backing field for CloseCommand; it is created on the first read of the property.
        /// </summary>
        private ViewModelCommand _CloseCommand;
        #endregion

        #endregion メンバー
        #region コンストラクタ  
        /// <summary>
        /// デフォルトコンストラクター
        /// </summary>
        public Z_10ViewModel()
        {
            // Captures the dispatcher of the thread running the constructor, so the instance
            // should be created on the UI thread that owns the dialog.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }
        /// <summary>
        /// dialog_type picks the text: 0 to 3 give capacity texts under the capacity-check title,
        /// and 4 and 5 give download texts under the download-check title; any other value leaves
        /// both message and title null, the same as the parameterless constructor.
        /// </summary>
        public Z_10ViewModel(int dialog_type)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
            // The backing fields are written directly, so no PropertyChanged is raised here; the
            // values are simply in place before anything reads the properties.
            switch (dialog_type)
            {
                case 0:
                    _dialog_message = threshold_limit_add_option;
                    _formTitle = "容量チェック";
                    break;
                case 1:
                    _dialog_message = upper_limit_add_option;
                    _formTitle = "容量チェック";
                    break;
                case 2:
                    _dialog_message = threshold_limit;
                    _formTitle = "容量チェック";
                    break;
                case 3:
                    _dialog_message = upper_limit;
                    _formTitle = "容量チェック";
                    break;
                case 4:
                    _dialog_message = download_threshold_limit;
                    _formTitle = "ダウンロード容量チェック";
                    break;
                case 5:
                    _dialog_message = download_upper_limit;
                    _formTitle = "ダウンロード容量チェック";
                    break;
            }
        }
        #endregion コンストラクタ

        #region 初期処理
        public override void Initialize()
        {
            base.Initialize();
        }
        #endregion 初期処理

        #region 終了コマンド
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    // Close itself is the command's action, so executing the command and calling
                    // Close directly behave the same.
                    _CloseCommand = new ViewModelCommand(Close);
                }
                return _CloseCommand;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // Sends a Livet window-close message with the key "Close"; the window closes only if
            // its view has a messenger trigger listening on that key.
            Messenger.Raise(new WindowActionMessage(
                    WindowAction.Close,
                    "Close"));
        }
        #endregion

        #region マイページ起動コマンド
        /// <summary>
        /// マイページを開く
        /// </summary>
        public ViewModelCommand MypageOpenCommand
        {
            get
            {
                return _mypageOpenCommand
                    ?? (_mypageOpenCommand = new ViewModelCommand(() =>
                    {
                        // Does nothing while IsBusy is set.
                        if (!IsBusy)
                        {
                            // TryFindResource returns null when no resource called "MyPage"
                            // exists, and the empty check then skips the launch instead of handing
                            // an empty value to Process.Start.
                            var url = (string)(Application.Current.TryFindResource("MyPage"));
                            if (!string.IsNullOrEmpty(url))
                            {
                                System.Diagnostics.Process.Start(url);
                            }
                        }
                    }));
            }
        }
        #endregion
        public String Dialog_message
        {
            get
            {
                return _dialog_message;
            }

            set
            {
                // Notifies only on an actual change, so setting the same text again raises
                // nothing.
                if (_dialog_message != value)
                {
                    _dialog_message = value;
                    RaisePropertyChanged("Dialog_message");
                }
            }
        }

    }
}
