/*
 * Backs a small account window that shows the logged-in user's ID and name and offers closing or
 * switching account. The constructor reads LoginInfo from the shared window properties, copies the
 * two fields into LoginUser, targets Z_1_3 as the next window and enables its button only when the
 * user's authority allows that window. Close records a return code from its string parameter
 * before asking the view to close; ChangeAccountCommand closes this window and opens Z_1_3 as a
 * new tab through OpenNewParamTab.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Reflection;

namespace PeldeRel.ViewModels
{
    public class Z_5_1ViewModel : ViewModelBase
    {
        #region member

        private const string myWindowName = "Z_5_1";
        private const string nextWindowName = "Z_1_3";

        /// <summary>
        /// Set from ControlAuthority in the constructor; false until then.
        /// </summary>
        private bool _IsOpenZ_1_3 = false;

        #endregion
        #region CloseCommand
        private ListenerCommand<string> _CloseCommand;

        public ListenerCommand<string> CloseCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_CloseCommand == null)
                    _CloseCommand = new ListenerCommand<string>(Close);
                return _CloseCommand;
            }
        }

        public void Close(string param)
        {
            // "0" maps to ScreenEnd and "1" to AccountChange; any other value leaves return_cd
            // unchanged, but the window still closes.
            switch (param)
            {
                case "0":
                    return_cd = (int)SystemSettingEnum.LoginReturnCd.ScreenEnd;
                    break;
                case "1":
                    return_cd = (int)SystemSettingEnum.LoginReturnCd.AccountChange;
                    break;
            }
            // Raised with the message key "Close", which the view's Livet listener must match for
            // the window to close.
            Messenger.Raise(new Livet.Messaging.Windows.WindowActionMessage(Livet.Messaging.Windows.WindowAction.Close, "Close"));
        }
        #endregion

        #region プロパティ
        public bool IsOpenZ_1_3
        {
            get { return this._IsOpenZ_1_3; }
            set
            {
                if (this._IsOpenZ_1_3 == value)
                    return;
                this._IsOpenZ_1_3 = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion
        #region ChangeAccountCommand
        private ViewModelCommand _ChangeAccountCommand;

        public ViewModelCommand ChangeAccountCommand
        {
            get
            {
                return _ChangeAccountCommand
                ?? (_ChangeAccountCommand = new ViewModelCommand(() =>
                {
                    // Closes this window before opening the next one; the tab is opened from
                    // openParam, which the constructor points at Z_1_3.
                    Messenger.Raise(new Livet.Messaging.Windows.WindowActionMessage(Livet.Messaging.Windows.WindowAction.Close, "Close"));
                    OpenNewParamTab(SystemSettingEnum.ReturnType.AddNew);
                }));
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// 新規でパラメータを渡してウィンドウオープン
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                // Stops here if openParam was left without a window name.
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // Types are found by naming convention: the window name plus ViewModel and Window, in
            // the PeldeRel namespaces.
            string viewModelNameSpaceFullName = "PeldeRel.ViewModels" + "." + openParam.windowName + "ViewModel";
            string ViewNameSpaceFullName = "PeldeRel.Views" + "." + openParam.windowName + "Window";

            Type viewModelType = Type.GetType(viewModelNameSpaceFullName);
            // The view is cast to Z_1_3Window, so any other window name fails here with an invalid
            // cast; Type.GetType with a name lacking an assembly looks only in the calling
            // assembly and the core library.
            Views.Z_1_3Window newWindow = (Views.Z_1_3Window)Activator.CreateInstance(Type.GetType(ViewNameSpaceFullName));

            // Null arguments select the view model's parameterless constructor.
            object obj = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, null, null);
            newWindow.DataContext = obj;

            // 子画面をタブオブジェクトにセットして新規オープン
            OpenTabWithParam(openParam.windowName, newWindow, false, null, "");
        }
        #endregion

        #region プロパティ
        private int _return_cd;

        public int return_cd
        {
            get { return this._return_cd; }
            set
            {
                if (this._return_cd == value)
                    return;
                this._return_cd = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region LoginUser
        public LoginUserModel LoginUser
        {
            get { return _LoginUser; }
            set
            {
                if (_LoginUser == value)
                    return;
                _LoginUser = value;
                RaisePropertyChanged("LoginUser");
            }
        }

        private LoginUserModel _LoginUser;

        public class LoginUserModel : Livet.NotificationObject
        {
            private string _login_id;
            /// <summary>
            /// ログインID
            /// </summary>
            public string login_id
            {
                get { return _login_id; }
                set
                {
                    if (_login_id == value)
                        return;
                    _login_id = value;
                    RaisePropertyChanged("login_id");
                }
            }
            private string _name;
            /// <summary>
            /// 氏名
            /// </summary>
            public string name
            {
                get { return _name; }
                set
                {
                    if (_name == value)
                        return;
                    _name = value;
                    RaisePropertyChanged("name");
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_5_1ViewModel()
        {
            //UI制御用Dispatcherを取得
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            //画面初期化処理
            Initialize();

            // The cast and the reads on the next line assume LoginInfo holds a login record; a
            // null entry makes the next line throw.
            var loginInfo = (Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            this.LoginUser = new LoginUserModel { login_id = loginInfo.login_id, name = loginInfo.login_user_name };
            // windowName must be set before ChangeAccountCommand runs, since OpenNewParamTab
            // throws when it is empty.
            openParam = new OpenWindowParameter() { id = null, windowName = nextWindowName }; //SystemSettingWindow
            // ユーザー設定ボタンはメニューのユーザー設定と同じ権限で有効にする
            IsOpenZ_1_3 = ControlAuthority.IsValidityControl(nextWindowName);
        }

        public override void Initialize()
        {
            base.Initialize();

        }
        #endregion
    }
}
