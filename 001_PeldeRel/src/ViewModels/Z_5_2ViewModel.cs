using Livet.Commands;
using System;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Z_5_2ViewModel
    /// </summary>
    public class Z_5_2ViewModel : Infrastructures.ViewModelBase
    {
        /* ViewModelからViewを操作したい場合は、
         * ViewModelが直接Viewのメソッドを触るとテストができなくなるので
         * 間にInteractionMessageを挟んで間接的に操作する。
         * 
         * ViewModelからViewを操作したい場合は、
         * View側のコードビハインド(.cs)で
         * Messengerプロパティからメッセージ(InteractionMessage)を
         * 受信(Register)する。
         * 
         * ViewModelからViewへメッセージを送信したい場合は、
         * ViewModel側でMessengerプロパティからメッセージ(InteractionMessage)を送信(Raise)する。
         */

        #region member

        private const string cCompanyName = "サンプル株式会社";
        private const string cCopyRight = "2006-2021 Sample Co., Ltd";

        #endregion

        #region CloseCommand
        private ViewModelCommand _CloseCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Built on first use and reused afterwards.
                if (_CloseCommand == null)
                    _CloseCommand = new ViewModelCommand(Close);
                return _CloseCommand;
            }
        }

        public void Close()
        {
            // The key "Close" must match the view's message listener for the window to close.
            Messenger.Raise(new Livet.Messaging.Windows.WindowActionMessage(Livet.Messaging.Windows.WindowAction.Close, "Close"));
        }
        #endregion

        #region プロパティ

        #region Version
        public string Version
        {
            get { return _Version; }
            set
            {
                // Each setter notifies only when the value changes; the constructor sets each of
                // these once.
                if (_Version == value)
                    return;
                _Version = value;
                RaisePropertyChanged("Version");
            }
        }
        #endregion

        #region ProductName
        public string ProductName
        {
            get { return _ProductName; }
            set
            {
                if (_ProductName == value)
                    return;
                _ProductName = value;
                RaisePropertyChanged("ProductName");
            }
        }
        #endregion

        #region CompanyName
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                if (_CompanyName == value)
                    return;
                _CompanyName = value;
                RaisePropertyChanged("CompanyName");
            }
        }
        #endregion

        #region CopyRight
        public string CopyRight
        {
            get { return _CopyRight; }
            set
            {
                if (_CopyRight == value)
                    return;
                _CopyRight = value;
                RaisePropertyChanged("CopyRight");
            }
        }
        #endregion

        #region PlanName
        public string PlanName
        {
            get { return _PlanName; }
            set
            {
                if (_PlanName == value)
                    return;
                _PlanName = value;
                RaisePropertyChanged("PlanName");
            }
        }
        #endregion

        #region StorageVolume
        public Models.StorageVolume StorageVolume
        {
            get { return _StorageVolume; }
            set
            {
                if (_StorageVolume == value)
                    return;
                _StorageVolume = value;
                RaisePropertyChanged("StorageVolume");
            }
        }
        #endregion

        #endregion

        #region property member
        /// <summary>
        /// Static, so the resource is looked up once for the type; TryFindResource returns null
        /// when no ProductName resource exists and the cast then yields null, while a non-string
        /// resource would throw in the type initializer.
        /// </summary>
        static readonly string cProductName = (string)System.Windows.Application.Current.TryFindResource("ProductName");

        private string _Version;
        private string _ProductName;
        private string _CompanyName;
        private string _CopyRight;
        private string _PlanName;
        private Models.StorageVolume _StorageVolume;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_5_2ViewModel()
        {
            //UI制御用Dispatcherを取得
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            //画面初期化処理
            Initialize();

            // Assumes LoginInfo is present and its m_plan is set; either being null throws during
            // construction.
            var loginInfo = (Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            this.CompanyName = cCompanyName;
            this.ProductName = cProductName;
            this.CopyRight = cCopyRight;
            this.PlanName = loginInfo.m_plan.plan_name;
            // version_lineage is turned into text for display.
            this.Version = Infrastructures.SettingManager.Config.UserInfo.version_lineage.ToString();
            this.StorageVolume = loginInfo.StorageVolume;
        }

        public override void Initialize()
        {
            base.Initialize();

        }
        #endregion
    }
}
