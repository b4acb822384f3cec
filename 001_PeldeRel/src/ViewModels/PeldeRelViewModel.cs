/*
 * Runs the main shell window. It builds the side menu filtered by permissions, opens the starting
 * tabs and fetches the AdvertisingUrl value from the sidebar categories service. It also handles
 * header commands that open resource URLs, close all tabs or log out. The constructor sets things
 * up in a fixed order: login info, menu, usage-limit message, initial tabs, header values, then
 * the asynchronous sidebar request that clears IsBusy when it ends. Tabs is the shared state: the
 * TabPage setter, allTabClose, checkTabClose, HomeCommand and LogoutCommand all read or change it,
 * and logout goes ahead only when a single tab remains.
 */
using Infragistics.Windows.Controls;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using static PeldeRel.Enums.SystemSettingEnum;
using UserControl = System.Windows.Controls.UserControl;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model for the shell window that hosts the tab control, side menu and header commands;
    /// views bind to its properties and commands.
    /// </summary>
    public class PeldeRelViewModel : ViewModelBase
    {
        /// <summary>
        /// Index of the active tab, written only inside the deferred action queued by the TabPage
        /// setter, so it holds the last applied index rather than the last requested one.
        /// </summary>
        int _tabPage;
        /// <summary>
        /// Initial window title, shown until the TabPage setter replaces it with the active tab's
        /// header.
        /// </summary>
        string _title = "ダッシュボード";

        string _userName;
        string _companyName;
        ViewModelCommand _mypageCommand;
        ViewModelCommand _questionCommand;
        ViewModelCommand _homeCommand;
        ViewModelCommand _allTabCloseCommand;
        ViewModelCommand _logoutCommand;
        ImageSource _imageSource;

        /// <summary>
        /// First sidebar category record from the last successful sidebar request, or null when the
        /// response list was empty.
        /// </summary>
        private m_sidebar_categories _m_sidebar_categories;
        /// <summary>
        /// Backing field for AdvertisingUrl, filled from the sidebar category's url_address when
        /// the background request completes.
        /// </summary>
        private string _advertisingUrl;

        /// <summary>
        /// Construction order matters: the login data must be loaded before the permission checks
        /// and the LoginInfo lookups below use it. The sidebar request is started last so IsBusy is
        /// already true while it runs.
        /// </summary>
        public PeldeRelViewModel()
        {
            // Captured here, on the thread that creates the view model, so the background
            // continuation in GetSidebarCategoriesMasterInfo can marshal its message boxes back to
            // it.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            var cu = new CommonUtility();
            cu.GetLonginInfo();

            // Tabs and ItemsSource are created empty here; later steps fill them in place.
            Tabs = new System.Collections.ObjectModel.ObservableCollection<TabItemEx>();
            ItemsSource = new List<MenuTreeSource>();

            //メニュー一覧参照制御
            if (ControlAuthority.IsRestrictedUsers())
            {
                // The menu tree is filled only when IsRestrictedUsers returns true; otherwise
                // ItemsSource stays an empty list.
                makeManu(ItemsSource);
            }

            //使用制限制御
            var usageStatus = ControlAuthority.IsUsageLimit();
            // IsUsageLimit returns a nullable flag: null shows no message, true shows E0102 and
            // false shows E0103.
            if (usageStatus.HasValue)
            {
                if ((bool)usageStatus)
                {
                    //警告
                    ShowMessage.ShowErrorMessages(MessageError.E0102);
                }
                else
                {
                    //ご依頼
                    ShowMessage.ShowErrorMessages(MessageError.E0103);
                }
            }

            // Turns ScreenTypes values into their display names for the tab headers.
            var converter = new EnumDisplayNameConverter(typeof(ScreenTypes));
            // A fresh element that is not in any visual tree, used only to resolve the named tab
            // styles, so the lookup reaches application-level resources.
            var target = new FrameworkElement();
            var viewStyle = (Style)target.TryFindResource("myDashCustomTab");
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                // The Y_1_1 tab is opened only when a LoginInfo entry exists and it has no
                // own-company record. Unlike the B tab, it shows a close button and uses the
                // myCustomTab style.
                if (((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company == null)
                {
                Tabs.Add(new TabItemEx
                {
                    Header = converter.ConvertToString(ScreenTypes.Y_1_1),
                    Name = "Y_1_1",
                    Content = new Y_1_1Window(),
                    CloseButtonVisibility = TabItemCloseButtonVisibility.Visible,
                    Style = (Style)target.TryFindResource("myCustomTab"),
                });
                }
            }
            // The B tab is always added. It sits at index 0 when no Y_1_1 tab was added and at
            // index 1 otherwise. allTabClose never removes it.
            Tabs.Add(new TabItemEx
            {
                Header = converter.ConvertToString(ScreenTypes.B),
                Name = "B",
                Content = new BWindow(),
                Style = viewStyle,
            });
            // The executing assembly supplies both the embedded home image and the version shown
            // as ProductVersion.
            var asm = Assembly.GetExecutingAssembly();
            // Reads the manifest resource named PeldeRel.home.png from this assembly and decodes
            // it into the header image.
            ImageSource = BitmapFrame.Create(asm.GetManifestResourceStream("PeldeRel.home.png"));
            // The user and company names are set only when LoginInfo exists. CompanyName stays
            // null when the login has no own-company record.
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                UserName = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.login_user_name;

                if (((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_own_company != null)
                {
                    CompanyName = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_own_company.company_name_1;
                }
            }

            ProductVersion = asm.GetName().Version.ToString();

            // Set before the request starts. Only the continuation in
            // GetSidebarCategoriesMasterInfo sets it back to false.
            this.IsBusy = true;
            this.GetSidebarCategoriesMasterInfo();
        }

        /// <summary>
        /// メニュー作成
        /// </summary>
        /// <param name="menuTreeSources"></param>
        private void makeManu(List<MenuTreeSource> menuTreeSources)
        {
            // Adds the menu groups to the given list in a fixed order: sales, purchasing, reports
            // (U), history (M), budget (I), remittance (J), ledger (K), customers (V), schedule
            // (X_1), masters and other. The catch rethrows unchanged.
            try
            {
                // imageSite and mts are reused for every group. Each group gets a fresh
                // MenuTreeSource, so groups already added to the list are not changed.
                BitmapImage imageSite = null;
                MenuTreeSource mts = null;

                //販売管理
                if (ControlAuthority.IsSalestManagement())
                {
                    //メニュー
                    imageSite = Application.Current.TryFindResource("MenuTitleSaleMngImg") as BitmapImage;
                    // A parent with an empty windowname only groups child entries. Its children
                    // are added below according to the individual permissions.
                    mts = new MenuTreeSource
                    {
                        name = (string)Application.Current.TryFindResource("MenuTitleSaleMng"),
                        windowname = "",
                        imageVisible = true,
                        imageSource = imageSite,
                        IsExpanded = true,
                        child = new ObservableCollection<MenuTreeSourceChild>()
                    };

                    //案件
                    if (ControlAuthority.IsProjectManagement())
                    {
                        // Child entries carry the screen code (C, D, E) in windowname, which
                        // identifies the screen that entry stands for.
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleProject"), windowname = "C" });
                    }

                    //請求
                    if (ControlAuthority.IsBillingManagement())
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleBilling"), windowname = "D" });
                    }

                    //入金
                    if (ControlAuthority.IsDepositManagement())
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleDeposit"), windowname = "E" });
                    }

                    // IsExpanded starts true in the initializer but ends false, so the group is
                    // added collapsed.
                    mts.IsExpanded = false;

                    //なければ表示しない
                    if (mts.child.Count > 0)
                    {
                        // A group is added only when at least one child passed its permission
                        // check. For example, with only IsDepositManagement true, the sales group
                        // holds just E.
                        menuTreeSources.Add(mts);
                    }
                }

                //購買管理
                if (ControlAuthority.IsPurchasingManagement())
                {
                    //メニュー
                    imageSite = Application.Current.TryFindResource("MenuTitlePurchasImg") as BitmapImage;
                    // The purchasing group follows the same pattern as sales, but checks each
                    // child by its screen code (F, G, H) through IsValidityControl.
                    mts = new MenuTreeSource
                    {
                        name = (string)Application.Current.TryFindResource("MenuTitlePurchas"),
                        windowname = "",
                        imageVisible = true,
                        imageSource = imageSite,
                        IsExpanded = true,
                        child = new ObservableCollection<MenuTreeSourceChild>()
                    };

                    //発注
                    if (ControlAuthority.IsValidityControl("F"))
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleOrderPu"), windowname = "F" ,imageVisible=false});
                    }

                    //支払
                    if (ControlAuthority.IsValidityControl("G"))
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitlePayment"), windowname = "G", imageVisible = false });
                    }

                    //輸出信用状
                    if (ControlAuthority.IsValidityControl("H"))
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleGivings"), windowname = "H", imageVisible = false });
                    }

                    // Collapsed before adding, like the sales group.
                    mts.IsExpanded = false;

                    //なければ表示しない
                    if (mts.child.Count > 0)
                    {
                        // Added only if at least one of F, G or H is permitted.
                        menuTreeSources.Add(mts);
                    }
                }

                //帳票メニュー
                imageSite = Application.Current.TryFindResource("MenuTitleClosingImg") as BitmapImage;
                // Single-entry groups such as U, I, J, K, V and X_1 have a screen code of their
                // own and no children. Each one is added only when its own permission check
                // passes.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleClosing"),
                    windowname = "U",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                //権限設定
                if (ControlAuthority.IsValidityControl("U"))
                {
                    //権限が一つでもある時メニューを表示する
                    if (ControlAuthority.IsValidityControl("U_1") && ControlAuthority.IsReadOnlyControl("U_1") || ControlAuthority.IsValidityControl("U_2") || ControlAuthority.IsValidityControl("U_3"))
                    {
                        // In the condition above, && binds tighter than ||. The report entry is
                        // added when U is valid and either U_1 is both valid and read-only, or U_2
                        // is valid, or U_3 is valid. For example, U_1 valid but not read-only with
                        // U_2 and U_3 invalid leaves the entry out.
                        menuTreeSources.Add(mts);
                    }
                }

                //履歴
                imageSite = Application.Current.TryFindResource("MenuTitleHistoryImg") as BitmapImage;
                // The history group has no permission check. It is always added with three fixed
                // children.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleHistory"),
                    windowname = "M",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };
                //子フォルダ

                mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleElectro"), windowname = "M_1", imageVisible = false });
                // Children M_1, M_4 and M_5 are listed in this order. No other history codes are
                // added.
                mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleSenMail"), windowname = "M_4", imageVisible = false });
                mts.child.Add(new MenuTreeSourceChild { name = (string)Application.Current.TryFindResource("MenuTitleScanaSy"), windowname = "M_5", imageVisible = false });

                //履歴メニューは表示する
                menuTreeSources.Add(mts);

                //予算管理
                imageSite = Application.Current.TryFindResource("MenuTitleBudgetmImg") as BitmapImage;
                // Budget entry, added only when IsBudgetControlFeature returns true.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleBudgetm"),
                    windowname = "I",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                // The entry object is built before the check, and it is discarded when the check
                // fails.
                if (ControlAuthority.IsBudgetControlFeature())
                {
                    menuTreeSources.Add(mts);
                }

                //送金管理
                imageSite = Application.Current.TryFindResource("MenuTitlePerformImg") as BitmapImage;
                // Remittance entry with screen code J, controlled by IsAchievementControl.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitlePerform"),
                    windowname = "J",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                if (ControlAuthority.IsAchievementControl())
                {
                    menuTreeSources.Add(mts);
                }

                //勘定科目
                imageSite = Application.Current.TryFindResource("MenuTitleLedgermImg") as BitmapImage;
                // Ledger entry with screen code K, controlled by IsLedgerControl.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleLedgerm"),
                    windowname = "K",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                if (ControlAuthority.IsLedgerControl())
                {
                    menuTreeSources.Add(mts);
                }

                //顧客管理
                imageSite = Application.Current.TryFindResource("MenuTitleCustomeImg") as BitmapImage;
                // Customer entry with screen code V, controlled by IsCustomerManagement.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleCustome"),
                    windowname = "V",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                if (ControlAuthority.IsCustomerManagement())
                {
                    menuTreeSources.Add(mts);
                }

                //予定
                imageSite = Application.Current.TryFindResource("MenuTitleSchedulImg") as BitmapImage;
                // Schedule entry with screen code X_1, controlled by IsScheduleManagement.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleSchedul"),
                    windowname = "X_1",
                    imageVisible = true,
                    imageSource = imageSite,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };

                if (ControlAuthority.IsScheduleManagement())
                {
                    menuTreeSources.Add(mts);
                }

                //マスタ
                imageSite = Application.Current.TryFindResource("MenuTitleMastersImg") as BitmapImage;
                // The masters group has an empty windowname, so it only groups its children. Each
                // child Y_1 to Y_5 is checked by its own code, and the children use fixed labels
                // instead of resource strings.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleMasters"),
                    windowname = "",
                    imageVisible = true,
                    imageSource = imageSite,
                    IsExpanded = true,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };
                //子フォルダ

                if (ControlAuthority.IsValidityControl("Y_1"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "自社関連", windowname = "Y_1" ,imageVisible=false});
                }

                if (ControlAuthority.IsValidityControl("Y_2"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "取引先関連", windowname = "Y_2", imageVisible = false });
                }

                if (ControlAuthority.IsValidityControl("Y_3"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "案件関連", windowname = "Y_3", imageVisible = false });
                }

                if (ControlAuthority.IsValidityControl("Y_4"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "商品関連", windowname = "Y_4", imageVisible = false });
                }

                if (ControlAuthority.IsValidityControl("Y_5"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "名称関連", windowname = "Y_5", imageVisible = false });
                }
                // Collapsed before adding. The group is dropped when none of Y_1 to Y_5 is
                // permitted.
                mts.IsExpanded = false;
                if (mts.child.Count > 0)
                {
                    menuTreeSources.Add(mts);
                }


                //その他
                imageSite = Application.Current.TryFindResource("MenuTitleOtherssImg") as BitmapImage;
                // The last group uses the MenuTitleSystemm label with the MenuTitleOtherssImg
                // image and holds the settings screens Z_1_1 to Z_1_5.
                mts = new MenuTreeSource
                {
                    name = (string)Application.Current.TryFindResource("MenuTitleSystemm"),
                    windowname = "",
                    imageVisible = true,
                    imageSource = imageSite,
                    IsExpanded = true,
                    child = new ObservableCollection<MenuTreeSourceChild>()
                };
                //子フォルダ
                if (ControlAuthority.IsValidityControl("Z_1_1"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "オプション設定", windowname = "Z_1_1", imageVisible = false });
                }
                if (ControlAuthority.IsValidityControl("Z_1_2"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "システム設定", windowname = "Z_1_2", imageVisible = false });
                }
                if (ControlAuthority.IsValidityControl("Z_1_3"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "ユーザー設定", windowname = "Z_1_3", imageVisible = false });
                }
                // Z_1_4 needs both the permission and google_authentication_flag equal to 1 in the
                // login's system setting. If LoginInfo or the setting is null, the
                // null-conditional chain yields null, which is not equal to 1, so the entry is
                // left out.
                if (ControlAuthority.IsValidityControl("Z_1_4"))
                {
                    if (((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.google_authentication_flag == 1)
                    {
                        mts.child.Add(new MenuTreeSourceChild { name = "Googleアカウント認証", windowname = "Z_1_4", imageVisible = false });
                    }
                }

                if (ControlAuthority.IsValidityControl("Z_1_5"))
                {
                    mts.child.Add(new MenuTreeSourceChild { name = "データ取込", windowname = "Z_1_5", imageVisible = false });

                }
                // Collapsed, and added only if at least one settings child survived its checks.
                mts.IsExpanded = false;
                if (mts.child.Count > 0)
                {
                    menuTreeSources.Add(mts);
                }

            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// /サイドバーカテゴリマスタ情報取得
        /// </summary>
        private void GetSidebarCategoriesMasterInfo()
        {
            // Fetches the sidebar categories on a worker thread and handles the result in a
            // continuation. The method returns at once, and IsBusy reports progress.
            var apiServices = new SidebarCategoriesServices();
            // Replaced by the awaited result. If the call throws, it keeps this empty instance,
            // but the faulted branch below never reads it.
            ApiResultModel resultModel = new ApiResultModel();

            // Task.Run with an async lambda returns a task that finishes only when the awaited
            // request finishes or fails.
            var task = Task.Run(async () =>
            {
                resultModel = await apiServices.GetSidebarCategoriesMasterInfoAsync();
            });
            // ContinueWith runs the handler on a thread-pool thread, not the UI thread. For that
            // reason every message box below goes through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith((taskResult) =>
            {
                // A continuation only runs after its antecedent has finished, so this check passes
                // each time it is reached.
                if (taskResult.IsCompleted)
                {
                    // Faulted means the request itself threw. Only E0070 is shown, and IsBusy is
                    // still cleared below.
                    if (taskResult.IsFaulted)
                    {
                        // 異常終了
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070));
                    }
                    else
                    {
                        // Status codes are checked from the highest range down. For example, 503
                        // takes this branch, 404 takes the next one, and 200 or any code below 400
                        // is treated as success.
                        if (resultModel.StatusCode >= 500)
                        {
                            // サーバエラー
                            var errMsgList = new List<string>();
                            // For server errors, E0033 is filled with a fixed label naming the
                            // operation, and the server's error text is added as a second line.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "サイドバーカテゴリマスタ情報取得" }));
                            errMsgList.Add(resultModel.ErrorMessage);
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error));
                        }
                        else if (resultModel.StatusCode >= 400)
                        {
                            // 400系エラー
                            var errMsgList = new List<string>();
                            // For 4xx responses, E0033 is filled with the numeric status code
                            // instead, for example "404".
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { resultModel.StatusCode.ToString() }));
                            // The server message is used when one is present. Otherwise E0070
                            // fills the second line, so the dialog always has two lines.
                            if (!string.IsNullOrEmpty(resultModel.ErrorMessage))
                            {
                                errMsgList.Add(resultModel.ErrorMessage);
                            }
                            else
                            {
                                // Fallback text for a 4xx response whose ErrorMessage is null or
                                // empty.
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error));
                        }
                        else
                        {
                            // 正常終了
                            _m_sidebar_categories = JsonConvert.DeserializeObject<List<m_sidebar_categories>>(resultModel.ResponseBody).FirstOrDefault();
                            // 広告エリアURLをセットする
                            this.AdvertisingUrl = _m_sidebar_categories?.url_address;

                        }
                    }
                    // 処理中フラグ解除
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Z-5_2 バージョン情報
        /// </summary>
        ListenerCommand<OpenWindowParameter> _OpenVersionWindowCommand;
        /// <summary>
        /// Created on first access and cached. IsCanControlCheckZ_5_2 controls whether the command
        /// can run.
        /// </summary>
        public ListenerCommand<OpenWindowParameter> OpenVersionWindowCommand
        {
            get
            {
                if (_OpenVersionWindowCommand == null)
                    _OpenVersionWindowCommand = new ListenerCommand<OpenWindowParameter>(OpenVersionWindow, IsCanControlCheckZ_5_2);
                return _OpenVersionWindowCommand;
            }
        }

        /// <summary>
        /// Can-execute check for the version command, based on the Z_5_2 permission.
        /// </summary>
        private bool IsCanControlCheckZ_5_2()
        {
            return ControlAuthority.IsValidityControl("Z_5_2");
        }

        /// <summary>
        /// Raises a transition message with the key VersionCommand for the view to show. The Z_5_2
        /// view model is disposed as soon as Raise returns.
        /// </summary>
        public void OpenVersionWindow(OpenWindowParameter param)
        {
            using (var vm = new Z_5_2ViewModel())
            {
                //ウインドウ表示
                Messenger.Raise(new TransitionMessage(vm, "VersionCommand"));
            }
        }

        /// <summary>
        /// z-5-1 ユーザー一覧
        /// </summary>

        //ユーザー指定画面を実行制御
        ListenerCommand<OpenWindowParameter> _OpenUserWindowCommand;
        /// <summary>
        /// Created on first access and cached. The Z_5_1 permission controls whether it can run.
        /// </summary>
        public ListenerCommand<OpenWindowParameter> OpenUserWindowCommand
        {
            get
            {
                if (_OpenUserWindowCommand == null)
                    _OpenUserWindowCommand = new ListenerCommand<OpenWindowParameter>(OpenWindow, IsCanControlCheckZ_5_1);
                return _OpenUserWindowCommand;
            }
        }

        private bool IsCanControlCheckZ_5_1()
        {
            return ControlAuthority.IsValidityControl("Z_5_1");
        }


        /// <summary>
        /// Shows the user list through the UserCommand transition and reads return_cd from its view
        /// model once Raise returns, before disposing it.
        /// </summary>
        public void OpenWindow(OpenWindowParameter param)
        {
            string cd = "";
            using (var vm = new Z_5_1ViewModel())
            {
                //ウインドウ表示
                Messenger.Raise(new TransitionMessage(vm, "UserCommand"));
                // return_cd is read inside the using block, while the view model is not yet
                // disposed.
                cd = vm.return_cd.ToString();
            }
        }


        OpenWindowParameter _param;
        /// <summary>
        /// Change-notifying property. Setting the same reference again raises nothing.
        /// </summary>
        public OpenWindowParameter param
        {
            get { return _param; }
            set
            {
                if (_param == value)
                    return;
                _param = value;
                RaisePropertyChanged("param");
            }
        }

        /// <summary>
        /// プロダクトバージョン
        /// </summary>
        string _ProductVersion;
        /// <summary>
        /// Set once in the constructor from the assembly version. The setter raises a change only
        /// when the text differs.
        /// </summary>
        public string ProductVersion
        {
            get { return _ProductVersion; }
            set
            {
                if ((_ProductVersion == value))
                    return;
                _ProductVersion = value;
                RaisePropertyChanged("ProductVersion");
            }
        }

        /// <summary>
        /// タブ
        /// </summary>
        public string Title { get { return _title; } set { if (_title == value) return; _title = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Selecting a tab is deferred and may be refused. -1 means the last tab. The new index is
        /// applied only inside the action queued on the dispatcher, and detail tabs are reloaded
        /// when shown.
        /// </summary>
        public int TabPage
        {
            get { return _tabPage; }
            set
            {
                // Compared against the last applied index. A request made again before the queued
                // action runs is not filtered here.
                if (_tabPage == value)
                    return;
                // Remembers the tab being left so it can be reselected if the switch is refused.
                int Oldtab = _tabPage;
                int tabNo = value;
                // -1 maps to the last tab. For example, with 3 tabs, -1 becomes 2.
                if (tabNo == -1)
                {
                    tabNo = Tabs.Count - 1;
                }
                // The work is queued on the dispatcher of the thread running the setter. When
                // CheckIsEditing returns false for the previous tab, that tab is reselected, the
                // requested one is deselected, and the title reverts. _tabPage stays unchanged,
                // but TabPage is still raised so the binding snaps back.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {


                    //詳細を編集していた場合
                    if (Tabs.Count > Oldtab && Oldtab > -1 && !this.CheckIsEditing(Tabs[Oldtab].Uid, Oldtab))
                    {
                        //以前のTabを選択状態にする
                        Tabs[Oldtab].IsSelected = true;
                        //指示があったTabは選択状態を解除する
                        if (tabNo < Tabs.Count && Tabs[tabNo].IsSelected)
                        {
                            Tabs[tabNo].IsSelected = false;
                        }
                        this.Title = (string)Tabs[Oldtab].Header;
                        RaisePropertyChanged("TabPage");
                        //指示された画面をアクティブにしない
                        return;
                    }

                    // An index past the end is clamped. For example, 5 with 3 tabs becomes 2. This
                    // also covers tabs removed after the setter ran.
                    if (tabNo >= Tabs.Count)
                    {
                        tabNo = Tabs.Count - 1;
                    }

                    //ウィンドウをアクティブにする
                    string Headertittle = (string)Tabs[tabNo].Header;
                    // Headers containing "：明細" mark detail tabs. Their content is reloaded through
                    // detailReload each time they become active.
                    if (Headertittle.Contains("：明細"))
                    {
                        this.detailReload(Tabs[tabNo].Uid, tabNo);
                    }
                    this.Title = Headertittle;
                    // The index is committed only here, after the title update.
                    _tabPage = tabNo;
                    RaisePropertyChanged("TabPage");
                }));
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName == value)
                    return;
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (_companyName == value)
                    return;
                _companyName = value;
                RaisePropertyChanged("CompanyName");

            }
        }

        /// <summary>
        /// Computed on every read as the company name, a line break, then the user name. A null
        /// CompanyName becomes an empty string, so CompanyName null and UserName "A" gives a line
        /// break followed by "A". Neither the UserName nor the CompanyName setter raises a change
        /// for this property.
        /// </summary>
        public string UserNameWithCompanyName
        {
            get
            {
                return CompanyName + "\r\n" + UserName;
            }
        }

        /// <summary>
        /// Header image, set once from the embedded home.png resource in the constructor.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                if (_imageSource == value)
                    return;
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// 広告エリアURLの文字列
        /// </summary>
        public string AdvertisingUrl
        {
            get { return _advertisingUrl; }
            set
            {
                if (_advertisingUrl == value)
                    return;
                _advertisingUrl = value;
                RaisePropertyChanged("AdvertisingUrl");

            }
        }
        #region ヘッダ
        /// <summary>
        /// Lazily created and cached. It opens the URL stored in the application resource MyPage
        /// with the shell, and does nothing when that resource is missing or empty.
        /// </summary>
        public ViewModelCommand MyPageCommand
        {
            get
            {
                return _mypageCommand == null ? _mypageCommand = new ViewModelCommand(() =>
                {
                    var apligationUrl = (string)Application.Current.TryFindResource("MyPage");
                    if (!string.IsNullOrEmpty(apligationUrl))
                    {
                        System.Diagnostics.Process.Start(apligationUrl);
                    }
                }) : _mypageCommand;
            }
        }
        /// <summary>
        /// Same pattern as MyPageCommand, using the Question resource.
        /// </summary>
        public ViewModelCommand QuestionCommand
        {
            get
            {
                return _questionCommand == null ? _questionCommand = new ViewModelCommand(() =>
                {
                    var apligationUrl = (string)Application.Current.TryFindResource("Question");
                    if (!string.IsNullOrEmpty(apligationUrl))
                    {
                        System.Diagnostics.Process.Start(apligationUrl);

                    }
                }) : _questionCommand;
            }
        }
        /// <summary>
        /// Lazily created command that asks for the first tab through the TabPage setter. The
        /// switch itself happens later on the dispatcher.
        /// </summary>
        public ViewModelCommand HomeCommand
        {
            get
            {
                return _homeCommand == null ? _homeCommand = new ViewModelCommand(() =>
                {
                    TabPage = 0;
                    // Marks the tab at the index TabPage currently reports as selected right away,
                    // without waiting for the deferred setter action.
                    Tabs[TabPage].IsSelected = true;
                }) : _homeCommand;
            }
        }
        /// <summary>
        /// Lazily created command that runs allTabClose, including its confirmation dialogs.
        /// </summary>
        public ViewModelCommand AllTabCloseCommand
        {
            get
            {
                return _allTabCloseCommand == null ? _allTabCloseCommand = new ViewModelCommand(() =>
                {
                    this.allTabClose();
                }) : _allTabCloseCommand;
            }
        }

        /// <summary>
        /// Shows the Z_7_9 dialog through the CloseCommand transition and acts on the
        /// LogoutReturnType it returns. Any other result, including null, does nothing.
        /// </summary>
        public ViewModelCommand LogoutCommand
        {
            get
            {
                return _logoutCommand == null ? _logoutCommand = new ViewModelCommand(() =>
                {
                    using (var vm = new Z_7_9ViewModel())
                    {
                        Messenger.Raise(new TransitionMessage(vm, "CloseCommand"));
                        // DataClass is untyped. The checks below accept only a LogoutReturnType
                        // value.
                        var retunType = vm.ReturnModel.DataClass;

                        if (retunType == null)
                        {
                            return;
                        }

                        if (!(retunType is LogoutReturnType logoutReturnType))
                        {
                            return;
                        }

                        // Enum values other than Exit and Logout match no case and do nothing.
                        switch (logoutReturnType)
                        {
                            case LogoutReturnType.Exit:
                                // allTabClose closes every tab except B. A count of 1 afterwards
                                // means all other tabs were closed; a declined confirmation leaves
                                // more tabs and cancels the exit.
                                this.allTabClose();
                                if (Tabs.Count == 1)
                                {
                                    // Exit ends the process directly without going through
                                    // Logout, so the login flag is not cleared on this path.
                                    System.Environment.Exit(0);
                                }
                                break;
                            case LogoutReturnType.Logout:
                                // Same guard as Exit. If the user keeps any tab open, Logout is
                                // not called.
                                this.allTabClose();
                                if (Tabs.Count == 1)
                                {
                                    // Logout goes through Logout(), which relaunches the login
                                    // program.
                                    this.Logout();
                                }
                                break;
                        }
                    }
                }) : _logoutCommand;
            }
        }

        /// <summary>
        /// Clears the saved login flag and the in-memory LoginInfo first, then starts the login
        /// program with -logout, and closes this window only if that start succeeded.
        /// </summary>
        private void Logout()
        {
            // Settings are loaded before the change, so only login_flag differs from the stored
            // values when Save writes them back.
            SettingManager.Load();
            SettingManager.Config.UserInfo.login_flag = false;
            SettingManager.Save();

            // Runs before the file check, so LoginInfo is gone even if the login program is not
            // found below.
            PeldeRelWindow.CurrentProperties.Remove("LoginInfo");

            // The Login resource holds a path that is combined with the current working directory,
            // not with this assembly's folder.
            var apliPath = (string)Application.Current.TryFindResource("Login");
            var apliFilePath = Path.Combine(Directory.GetCurrentDirectory(), apliPath);

            // When the file is missing, an error is shown and this window stays open, even though
            // the login state was already cleared above.
            if (!File.Exists(apliFilePath))
            {
                ShowMessage.ShowErrorMessages(apliPath + "が所定のフォルダに存在しません");
                return;
            }
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = apliFilePath;
            // Shell execute starts the target through the operating system shell rather than as a
            // direct child process.
            myProcess.StartInfo.UseShellExecute = true;
            // The -logout argument tells the started login program that it was launched by a
            // logout.
            myProcess.StartInfo.Arguments = "-logout";

            // Process.Start returns true when a new process was started.
            var ans = myProcess.Start();

            Task.WaitAll();
            if (ans)
            {
                // Raises the Close window action for the view. This happens only when the start
                // returned true.
                Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
            }
        }



        /// <summary>
        /// Closes every tab except B after one Q0025 confirmation. Nothing happens when only one
        /// tab is open or the user does not answer Yes.
        /// </summary>
        private void allTabClose()
        {
            if (Tabs.Count() == 1)
            {
                return;
            }

            //確認メッセージ
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0025) == System.Windows.Forms.DialogResult.Yes)
            {
                ViewModelBase viewModel;
                // Walks from the last tab down, so RemoveAt never shifts a tab still waiting to be
                // visited.
                for (int index = Tabs.Count - 1; index >= 0; index--)
                {
                    viewModel = (Tabs[index].Content as UserControl)?.DataContext as ViewModelBase;
                    // The tab named B is never removed. The LogoutCommand check for a count of 1
                    // relies on this.
                    if (Tabs[index].Name == "B") continue;

                    if (viewModel.IsEditing())
                    {
                        // The editing tab is selected before any dialog, so the user sees which
                        // tab is affected.
                        Tabs[index].IsSelected = true;

                        //入金詳細：入金通知書作成確認メッセージ
                        if (Tabs[index].Uid.StartsWith("C_2"))
                        {
                            // Detail tabs whose Uid starts with C_2 are saved automatically with
                            // AutoRegistSaveData(null). A failure is only logged, and the tab is
                            // removed either way.
                            try
                            {
                                ((C_2ViewModel)(Tabs[index].Content as UserControl).DataContext).AutoRegistSaveData(null);
                            }
                            catch (Exception e)
                            {
                                Logger.Error(MethodInfo.GetCurrentMethod().Name + e.StackTrace);

                            }
                            // Removed whether or not the automatic save succeeded.
                            Tabs.RemoveAt(index);
                        }
                        else if (Tabs[index].Uid.StartsWith("F_2"))
                        {
                            //発注詳細
                            try
                            {
                                ((F_2ViewModel)(Tabs[index].Content as UserControl).DataContext).AutoRegistSaveData(null);
                            }
                            catch (Exception e)
                            {
                                Logger.Error(MethodInfo.GetCurrentMethod().Name + e.StackTrace);

                            }
                            // F_2 tabs follow the same rule as C_2: save automatically, log any
                            // failure, then remove.
                            Tabs.RemoveAt(index);
                        }
                        else
                        {
                            //データ取消確認
                            if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == System.Windows.Forms.DialogResult.No)
                            {
                                // Answering No stops the whole loop, so this tab and all tabs at
                                // lower indexes stay open. For example, with tabs B, X, Y
                                // (editing) and Z, Z is removed, then No on Y leaves B, X and Y,
                                // and a later logout sees a count above 1.
                                break;
                            }
                            Tabs.RemoveAt(index);
                        }
                    }
                    else
                    {
                        // Tabs without pending edits are removed with no further prompt.
                        Tabs.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the tab at tabInt only when its content's view model is editing and the user
        /// confirms the discard. If it is not editing, or the content has no ViewModelBase data
        /// context, the method returns without removing anything.
        /// </summary>
        public void checkTabClose(int tabInt)
        {
            // The content is cast directly to UserControl, and the pattern match requires a
            // ViewModelBase data context before IsEditing is called.
            if (((UserControl)Tabs[tabInt].Content).DataContext is ViewModelBase viewModel && viewModel.IsEditing())
            {
                //データ取消確認
                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == System.Windows.Forms.DialogResult.No)
                {
                    // No on the discard dialog keeps the tab and its edits.
                    return;
                }
                Tabs.RemoveAt(tabInt);
            }
        }

        #endregion

    }
}
