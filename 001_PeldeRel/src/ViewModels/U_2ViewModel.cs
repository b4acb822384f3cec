/*
 * Backs the closing-process selection screen, where one of three options (closing, closing
 * release, report reprint) is picked by radio button before moving on. Each option's checked state
 * sits behind a setter that raises a change notification and recomputes whether Next is enabled.
 * On construction, each option's enabled state is read from ControlAuthority using that option's
 * screen name. The Next command raises a window close, passes the chosen option's screen name to
 * OpenClick2, then calls OwnTabClose with "U". The Close command only raises the window close.
 */
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Data.SqlTypes;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 締処理選択画面のビューモデルです。
    /// </summary>
    internal class U_2ViewModel : ViewModelBase
    {
        #region フィールド
        /// <summary>
        /// These start as true, and the constructor then overwrites each one from ControlAuthority,
        /// so a change notification is raised only where the looked-up value differs.
        /// </summary>
        private bool _isEnabledShimeFlag = true;
        private bool _isEnabledShimeKaijyoFlag = true;
        private bool _isEnabledChohyoFlag = true;

        /// <summary>
        /// Assigned by ChangeNextButtonEnabled from the three checked flags, and cleared in the
        /// constructor.
        /// </summary>
        private bool _isNextFlag;

        //ラジオボタンのチェック
        private bool _checkedShimeFlag;
        private bool _checkedShimeKaijyoFlag;
        private bool _checkedChohyoFlag;


        /// <summary>
        /// Each screen name has two uses: it is the key looked up through
        /// ControlAuthority.IsReadOnlyControl, and it is the argument handed to OpenClick2 when
        /// that option is chosen.
        /// </summary>
        private const string _nameShime = "U_2_1";
        private const string _nameShimeKaijyo = "U_2_2";
        private const string _nameChohyo = "U_2_3";
        #endregion

        #region 初期化
        /// <summary>
        /// ViewModelクラスの新しいインスタンスを初期化します。
        /// </summary>
        public U_2ViewModel()
        {
            // Stores the dispatcher of the thread that constructs this view model in the inherited
            // CurrentDispatcher property.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            //ラジオボタンのチェックを外す
            IsNextFlag = false;
            // The fields already start false, so these assignments hit each setter's equality
            // guard and raise no notification.
            CheckedShimeFlag = false;
            CheckedShimeKaijyoFlag = false;
            CheckedChohyoFlag = false;
            // The result of IsReadOnlyControl for each screen name is assigned directly to the
            // matching enabled flag.
            IsEnabledShimeFlag = ControlAuthority.IsReadOnlyControl(_nameShime);
            IsEnabledShimeKaijyoFlag = ControlAuthority.IsReadOnlyControl(_nameShimeKaijyo);
            // The report reprint option is checked the same way.
            IsEnabledChohyoFlag = ControlAuthority.IsReadOnlyControl(_nameChohyo);
        }
        #endregion

        #region クリックイベント
        /// <summary>
        /// 閉じるクリックを制御します。
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first access and reused afterwards; it raises a Close window action
                // with message key "Close" through the Livet messenger.
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(() =>
                    {
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    }));
            }
        }

        /// <summary>
        /// 次へクリックを制御します。
        /// </summary>
        private ViewModelCommand _openTabCommand;
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // Unlike CloseCommand, a fresh command is built on every read of this property.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // The close request is raised first, so OpenClick2 and OwnTabClose run after
                    // it.
                    this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));

                    // Options are tested in this order. When neither of the first two is checked,
                    // the report reprint name is used, so that branch is also taken when nothing
                    // is checked.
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
                    OwnTabClose("U");
                }
                );
                return _openTabCommand;
            }
        }

        //次へボタンのイネーブル設定
        public bool IsNextFlag
        {
            get
            { return _isNextFlag; }
            set
            {
                // The equality guard skips both the notification and any dependent recomputation
                // when the value is unchanged.
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                base.RaisePropertyChanged("IsNextFlag");
            }
        }

        #region 締処理選択ラジオボタンのプロパティ
        /// <summary>
        /// 締処理ラジオボタンのチェックをプロパティを取得および設定します。
        /// </summary>
        public bool CheckedShimeFlag
        {
            get
            { return _checkedShimeFlag; }
            set
            {
                if (_checkedShimeFlag == value)
                    return;
                _checkedShimeFlag = value;
                base.RaisePropertyChanged("CheckedShimeFlag");
                // Runs after the notification, so listeners see the checked change before
                // IsNextFlag is updated.
                ChangeNextButtonEnabled();
            }
        }

        /// <summary>
        /// 締解除ラジオボタンのチェックをプロパティを取得および設定します。
        /// </summary>
        public bool CheckedShimeKaijyoFlag
        {
            get
            { return _checkedShimeKaijyoFlag; }
            set
            {
                if (_checkedShimeKaijyoFlag == value)
                    return;
                _checkedShimeKaijyoFlag = value;
                base.RaisePropertyChanged("CheckedShimeKaijyoFlag");
                ChangeNextButtonEnabled();
            }
        }

        /// <summary>
        /// 帳票再出力ラジオボタンのチェックをプロパティを取得および設定します。
        /// </summary>
        public bool CheckedChohyoFlag
        {
            get
            { return _checkedChohyoFlag; }
            set
            {
                if (_checkedChohyoFlag == value)
                    return;
                _checkedChohyoFlag = value;
                base.RaisePropertyChanged("CheckedChohyoFlag");
                ChangeNextButtonEnabled();
            }
        }

        /// <summary>
        /// ラジオボタンのチェックがされた時に次へボタンをアクティブにします。
        /// </summary>
        private void ChangeNextButtonEnabled()
        {
            // Example: with only the closing release option checked, false || true || false gives
            // true. If the checks are moved between options, each setter recomputes this, so the
            // value always ends up matching the final three flags.
            this.IsNextFlag = _checkedShimeFlag || _checkedShimeKaijyoFlag || _checkedChohyoFlag;
        }
        #endregion

        #region 操作権限制御
        /// <summary>
        /// ユーザーが「締処理」ボタンを操作できるかどうかを表す値を取得または設定します。
        /// </summary>
        public bool IsEnabledShimeFlag
        {
            get
            {
                return this._isEnabledShimeFlag;
            }
            set
            {
                // These setters follow the same guard pattern as the checked properties. They do
                // not call ChangeNextButtonEnabled, so changing an option's enabled state leaves
                // its checked state and IsNextFlag as they were.
                if (this._isEnabledShimeFlag == value)
                {
                    return;
                }

                this._isEnabledShimeFlag = value;
                this.RaisePropertyChanged(nameof(this.IsEnabledShimeFlag));
            }
        }

        /// <summary>
        /// ユーザーが「締解除」ボタンを操作できるかどうかを表す値を取得または設定します。
        /// </summary>
        public bool IsEnabledShimeKaijyoFlag
        {
            get
            {
                return this._isEnabledShimeKaijyoFlag;
            }
            set
            {
                // The equality guard skips the notification when the value is unchanged.
                if (this._isEnabledShimeKaijyoFlag == value)
                {
                    return;
                }

                this._isEnabledShimeKaijyoFlag = value;
                this.RaisePropertyChanged(nameof(this.IsEnabledShimeKaijyoFlag));
            }
        }

        /// <summary>
        /// ユーザーが「帳票再出力」ボタンを操作できるかどうかを表す値を取得または設定します。
        /// </summary>
        public bool IsEnabledChohyoFlag
        {
            get
            {
                return this._isEnabledChohyoFlag;
            }
            set
            {
                // The same guard applies here, and it leaves CheckedChohyoFlag and IsNextFlag
                // untouched.
                if (this._isEnabledChohyoFlag == value)
                {
                    return;
                }

                this._isEnabledChohyoFlag = value;
                this.RaisePropertyChanged(nameof(this.IsEnabledChohyoFlag));
            }
        }
        #endregion

        #endregion


    }
}
