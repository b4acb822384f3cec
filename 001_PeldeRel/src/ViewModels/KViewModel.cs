/*
 * Backs a selection dialog for six LedgerControl reports that opens a preview itself instead of
 * calling OpenClick2. The constructor fills IsEnabled from ControlAuthority and further requires
 * the property-management flag for K_6. The open command maps the selection to a ReportTypes value
 * and raises a preview transition for a Z_6_1ViewModel. It opens a Z_6_2 tab when that view
 * model's return code is 5, then closes this window. For K_6 it first fetches the flag again from
 * the server on a worker thread and runs that sequence through the dispatcher only if the flag is
 * still 1.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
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
    internal class KViewModel : ViewModelBase
    {
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _openTabCommand;
        /// <summary>
        /// Default 0 is not a member, so OpenTabCommand starts disabled.
        /// </summary>
        private LedgerControl _radioButtonSelectedType;

        /// <summary>
        /// 使用不可コントロール情報
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public KViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // DataPresenterコントロール用リストを使用不可で初期化
            var max = (int) Enum.GetValues(typeof(LedgerControl))
                .Cast<LedgerControl>().Max();
            // K_6 = 6 gives 7 slots indexed by value; slot 0 stays false.
            IsEnabled = new bool[max + 1];

            foreach (LedgerControl type in Enum.GetValues(typeof(LedgerControl)))
            {
                // The true is replaced at once by the ControlAuthority result for the member name.
                IsEnabled[(int) type] = true;
                string targetControlName = Enum.GetName(typeof(LedgerControl), type);
                IsEnabled[(int) type] = ControlAuthority.IsValidityControl(targetControlName);
            }
            // K_6 can only be turned off here, since the flag is checked only when authority
            // already allows it. A missing or non-m_login_users LoginInfo, or a flag other than 1,
            // disables it.
            if (IsEnabled[(int) LedgerControl.K_6])
            {
                bool isUseProperty =
                    PeldeRelWindow.CurrentProperties["LoginInfo"] is m_login_users loginInfo &&
                    loginInfo.m_system_setting.property_management_flag == 1;
                IsEnabled[(int) LedgerControl.K_6] = isUseProperty;
            }
        }


        /// <summary>
        ///選んだレポートを識別します
        /// </summary>
        /// <value>選んだレポートのenum</value>
        public LedgerControl RadioButtonSelectedType
        {
            get => _radioButtonSelectedType;
            set
            {
                _radioButtonSelectedType = value;
                RaisePropertyChanged();
                // Relies on OpenTabCommand having been read, since only its getter assigns
                // _openTabCommand.
                _openTabCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <value>閉じるのViewModelCommand</value>
        public ViewModelCommand CloseCommand
        {
            get
            {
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
        /// <value>開くのViewModelCommand</value>
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // Rebuilt on every read, replacing _openTabCommand.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    void Done()
                    {
                        ReportTypes reportType;
                        // K_3 has no case, so it falls to the default, V_1CustomerLedgerReport,
                        // the same report as K_1.
                        switch (_radioButtonSelectedType)
                        {
                            case LedgerControl.K_1:
                                reportType = ReportTypes.V_1CustomerLedgerReport;
                                break;
                            case LedgerControl.K_2:
                                reportType = ReportTypes.V_2ConstructionLedgerReport;
                                break;
                            case LedgerControl.K_4:
                                reportType = ReportTypes.V_5CustomerLedgerReport;
                                break;
                            case LedgerControl.K_5:
                                reportType = ReportTypes.V_6SupplierLedgerReport;
                                break;
                            case LedgerControl.K_6:
                                reportType = ReportTypes.O_1PropertyLedgerReport;
                                break;
                            default:
                                reportType = ReportTypes.V_1CustomerLedgerReport;
                                break;
                        }

                        // 印刷・エクスポートタブを開きます。
                        // レポートインスタンスを生成
                        var z61 = new Z_6_1ViewModel(reportType, null, this);
                        // プレビューダイアログを開く
                        Messenger.Raise(new TransitionMessage(z61, "PreviewCommand"));
                        // プレビュー
                        if (z61.ReturnModel.ReturnCode == 5)
                        {
                            // Reached only when ReturnCode is 5, read right after the preview
                            // message returns. The new window's view model wraps the same
                            // Z_6_1ViewModel instance, which was created with this view model as
                            // its third argument.
                            var z61Window = new Z_6_2Window()
                            {
                                DataContext = new Z_6_2ViewModel(z61)
                            };

                            // The tab is opened under the key "Z_6_2" before this dialog closes.
                            OpenTabWithParam("Z_6_2", z61Window);
                        }

                        // Closing comes last here, after the preview, and happens whether or not a
                        // tab was opened.
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    }

                    // Only K_6 depends on the property flag, so only it fetches fresh system
                    // settings before Done.
                    if (_radioButtonSelectedType == LedgerControl.K_6)
                    {
                        IsBusy = true;

                        // The request runs on the thread pool and the command returns at once.
                        // IsBusy stays true until one of the dispatcher calls below clears it.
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
                                // An empty array skips the flag check and goes on to Done.
                                if (systemSettings.Any())
                                {
                                    m_system_settings settings = systemSettings.First();
                                    m_login_users loginInfo =
                                        (m_login_users) PeldeRelWindow.CurrentProperties["LoginInfo"];
                                    // Stores the server flag in the shared LoginInfo object so
                                    // later readers see it.
                                    loginInfo.m_system_setting.property_management_flag =
                                        settings.property_management_flag;
                                    // Any value but 1 shows E0057 naming 物件 and leaves the dialog
                                    // open without a preview.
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
                                    // Done runs on the UI thread because it raises messenger
                                    // messages and creates a window.
                                    Done();
                                });
                            }
                            else
                            {
                                // A non-200 reply only clears IsBusy, with no message.
                                CurrentDispatcher.Invoke(() => { IsBusy = false; });
                            }
                          }
                          catch (Exception ex)
                          {
                            // Failures in the request, the parsing or the flag update end here:
                            // they are logged, IsBusy is cleared, and E0070 is shown.
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                            CurrentDispatcher.Invoke(() =>
                            {
                                IsBusy = false;
                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                            });
                          }
                        });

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

            // Rejects 0 and any number outside 1 to 6.
            if (!Enum.IsDefined(typeof(LedgerControl), _radioButtonSelectedType))
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Values 1 to 6 are the IsEnabled indexes, and each EnumDisplayName string equals its
        /// member name.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LedgerControl
        {
            //説明
            //得意先元帳
            [EnumDisplayName("K_1")] K_1 = 1,

            //工事元帳
            [EnumDisplayName("K_2")] K_2 = 2,

            //売掛集計表
            [EnumDisplayName("K_3")] K_3 = 3,

            [EnumDisplayName("K_4")] K_4 = 4,

            [EnumDisplayName("K_5")] K_5 = 5,

            [EnumDisplayName("K_6")] K_6 = 6
        }
    }
}
