/*
 * Backs a dialog where the user picks one of six BudgetControl reports with radio buttons, then
 * closes it or opens the chosen report. The constructor builds IsEnabled once from
 * ControlAuthority and from the logged-in user's property-management flag. The view binds the
 * selection to RadioButtonSelectedType, whose setter makes OpenTabCommand re-evaluate
 * IsCanExecuteOpenTabCheck. For Q_3 and Q_6 the open command first fetches the system settings
 * again on a worker thread and goes on only through the UI dispatcher when the flag is still 1.
 * Other reports open at once.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;

#endregion

namespace PeldeRel.ViewModels
{
    internal class IViewModel : ViewModelBase
    {
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _openTabCommand;
        /// <summary>
        /// Starts at 0, which is not a BudgetControl member, so OpenTabCommand stays disabled until
        /// a radio button sets a real value.
        /// </summary>
        private BudgetControl _radioButtonSelectedType;

        /// <summary>
        /// 使用不可コントロール情報
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public IViewModel()
        {
            // Captured on the constructing thread so the background task in OpenTabCommand can
            // send IsBusy updates and message boxes back to it.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // DataPresenterコントロール用リストを使用不可で初期化
            var max = (int) Enum.GetValues(typeof(BudgetControl))
                .Cast<BudgetControl>().Max();
            // Indexed by enum value, not by position: Q_6 = 6 gives a length of 7, and slot 0 is
            // never written, so it stays false.
            IsEnabled = new bool[max + 1];

            foreach (BudgetControl type in Enum.GetValues(typeof(BudgetControl)))
            {
                // The true written here is always replaced two lines down by the ControlAuthority
                // result for the member name, e.g. "Q_1".
                IsEnabled[(int) type] = true;
                string targetControlName = Enum.GetName(typeof(BudgetControl), type);
                IsEnabled[(int) type] = ControlAuthority.IsValidityControl(targetControlName);
            }
            // 物件使用フラグを取得
            bool isUseProperty =
                PeldeRelWindow.CurrentProperties["LoginInfo"] is m_login_users loginInfo &&
                loginInfo.m_system_setting.property_management_flag == 1;
            // 物件使用なし
            IsEnabled[(int) BudgetControl.Q_3] = isUseProperty;
            // Together with the line above, Q_3 and Q_6 take the property-management flag in place
            // of their ControlAuthority result. A LoginInfo that is missing or not an
            // m_login_users, or a flag other than 1, gives false.
            IsEnabled[(int) BudgetControl.Q_6] = isUseProperty;
        }


        /// <summary>
        ///選んだレポートを識別します
        /// </summary>
        /// <value>選んだレポートのenum</value>
        public BudgetControl RadioButtonSelectedType
        {
            get => _radioButtonSelectedType;
            set
            {
                _radioButtonSelectedType = value;
                RaisePropertyChanged();
                // _openTabCommand is assigned only in the OpenTabCommand getter, so that getter
                // must have been read before this setter runs. Only the instance from the latest
                // read is notified.
                _openTabCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <value>閉じるViewModelCommand</value>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <value>開くViewModelCommand</value>
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // Unlike CloseCommand, a new command is built on every read and replaces
                // _openTabCommand.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // Shared tail of both paths. It closes this window, then passes the
                    // selection's display name to OpenClick2, e.g. Q_3 becomes "OUT_Q_3" through
                    // its EnumDisplayName attribute.
                    void Done()
                    {
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        var myEnumDisplayNameConverter = new EnumDisplayNameConverter(typeof(BudgetControl));
                        var conv = myEnumDisplayNameConverter.ConvertToString(_radioButtonSelectedType);
                        OpenClick2(conv);
                    }

                    // These are the two entries the constructor tied to the property-management
                    // flag, so the flag is fetched again from the server before opening.
                    if (_radioButtonSelectedType == BudgetControl.Q_3 ||
                        _radioButtonSelectedType == BudgetControl.Q_6)
                    {
                        IsBusy = true;

                        // The request runs off the UI thread and the command returns at once.
                        // Every UI change below therefore goes through CurrentDispatcher.Invoke.
                        Task.Run(async () =>
                        {
                            try
                            {
                            var systemSettingsServices = new SystemSettingsServices();
                            var apiResult = await systemSettingsServices.GetSystemSettingAsync();
                            if (apiResult.StatusCode == 200)
                            {
                                var systemSettings =
                                    JsonConvert.DeserializeObject<m_system_settings[]>(apiResult.ResponseBody);
                                // An empty array skips the flag check and falls through to Done.
                                if (systemSettings.Any())
                                {
                                    m_system_settings settings = systemSettings.First();
                                    m_login_users loginInfo =
                                        (m_login_users) PeldeRelWindow.CurrentProperties["LoginInfo"];
                                    // Writes the server value back into the shared LoginInfo
                                    // object, so later readers of it see the fresh flag.
                                    loginInfo.m_system_setting.property_management_flag =
                                        settings.property_management_flag;
                                    // Any flag other than 1 stops here with error E0057 naming 物件,
                                    // and the dialog stays open.
                                    if (loginInfo.m_system_setting.property_management_flag != 1)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            IsBusy = false;
                                            ShowMessage.ShowErrorMessages(MessageError.E0057, new[] {"物件"},
                                                MessageBoxDefaultButton.Button1);
                                        });
                                        return;
                                    }
                                }

                                CurrentDispatcher.Invoke(() =>
                                {
                                    IsBusy = false;
                                    Done();
                                });
                            }
                            else
                            {
                                // A non-200 status only clears IsBusy: no message is shown and
                                // nothing opens.
                                CurrentDispatcher.Invoke(() => { IsBusy = false; });
                            }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the request, the parsing or the flag update
                                // is logged, IsBusy is cleared, and E0070 is shown.
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    IsBusy = false;
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                        });

                        // Skips the synchronous Done below; on success the task calls it later.
                        return;
                    }

                    Done();
                }, IsCanExecuteOpenTabCheck);

                return _openTabCommand;
            }
        }

        /// <summary>
        /// タブで開くのチェック
        /// </summary>
        /// <returns>初期化が終わりましたか</returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            bool ret = true;

            // The field default 0, or any other number with no member, fails Enum.IsDefined, so
            // the command stays disabled until a real report is picked.
            if (!Enum.IsDefined(typeof(BudgetControl), _radioButtonSelectedType))
            {
                ret = false;
            }

            return ret;
        }

        public int Height { get; set; }

        public Thickness Margin { get; set; }

        /// <summary>
        /// Values start at 1 and index IsEnabled directly. The EnumDisplayName strings are what
        /// Done passes to OpenClick2.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BudgetControl
        {
            //説明
            //予算実績管理表
            [EnumDisplayName("OUT_Q_1")] Q_1 = 1,

            //予算実績対比表
            [EnumDisplayName("OUT_Q_2")] Q_2 = 2,

            //物件別収支計画【予算差引】
            [EnumDisplayName("OUT_Q_3")] Q_3 = 3,

            //予実データ表
            [EnumDisplayName("OUT_Q_4")] Q_4 = 4,

            //顧客別収支計画【予算差引】
            [EnumDisplayName("OUT_Q_5")] Q_5 = 5,

            //物件別科目一覧
            [EnumDisplayName("OUT_Q_6")] Q_6 = 6
        }
    }
}
