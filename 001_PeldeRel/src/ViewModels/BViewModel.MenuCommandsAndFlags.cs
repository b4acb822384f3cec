/*
 * Provides the main view model's menu and dashboard commands, plus the boolean flags that show or
 * enable dashboard entries. Direct tab commands either build a MenuTreeSource and pass it to
 * OpenClick, or pass a bare screen code to OpenClick2. Each category command opens the shared Z_12
 * selection dialog through the Livet Messenger, with a title taken from an application resource.
 * Once Raise returns, it reads the dialog's ReturnModel and RadioButtonSelectedType and runs one
 * of this class's other commands, including OpenTabKCommand, OpenTabVCommand, OpenTabX1Command,
 * OpenTabZ1Command and ProjectSearchCommand from this file. Every flag property follows one
 * pattern: store the value only when it changed, then raise PropertyChanged under its own name.
 */
using System.Windows;
using System.Windows.Threading;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.ViewModels;
using PeldeRel.Views;
using PeldeRel.Helpers;
using Livet;
using PeldeRel.Enums;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {
        #region コマンド
        /// <summary>
        /// Every read of this property builds a new command and overwrites _openTabKCommand, so the
        /// returned instance is never reused between reads. OpenDialogSummaryCommand reads it and
        /// calls Execute in one step when the user picks K.
        /// </summary>
        public ViewModelCommand OpenTabKCommand
        {
            get
            {
                _openTabKCommand = new ViewModelCommand(() =>
                    {
                        // The node carries a fixed label, window code "K" and imageVisible set to
                        // true. OpenClick receives the whole node rather than just a screen code,
                        // unlike the OpenClick2 route used for X_1 and U_1.
                        MenuTreeSource nodeSource = new MenuTreeSource() { name = "台帳管理", windowname = "K", imageVisible = true };
                        OpenClick(nodeSource);
                    });
                return _openTabKCommand;
            }
        }
        /// <summary>
        /// Same shape as OpenTabKCommand but with window code "V" and its own label. The Others
        /// dialog routes its V choice here.
        /// </summary>
        public ViewModelCommand OpenTabVCommand
        {
            get
            {
                _openTabVCommand = new ViewModelCommand(() =>
                    {
                        MenuTreeSource nodeSource = new MenuTreeSource() { name = "顧客管理", windowname = "V", imageVisible = true };
                        OpenClick(nodeSource);
                    });
                return _openTabVCommand;
            }
        }
        /// <summary>
        /// No MenuTreeSource is built here; only the screen code "X_1" goes to OpenClick2. The
        /// getter rebuilds the command on every read, like the K, V and Z_1 commands.
        /// </summary>
        public ViewModelCommand OpenTabX1Command
        {
            get
            {
                _openTabX1Command = new ViewModelCommand(() =>
                    {
                        OpenClick2("X_1");
                    });
                return _openTabX1Command;
            }
        }
        /// <summary>
        /// Built the same way as OpenTabKCommand with window code "Z_1". It is reached from the
        /// Others dialog when the user picks Z_1.
        /// </summary>
        public ViewModelCommand OpenTabZ1Command
        {
            get
            {
                _openTabZ1Command = new ViewModelCommand(() =>
                {
                    MenuTreeSource nodeSource = new MenuTreeSource() { name = "システム設定", windowname = "Z_1", imageVisible = true };
                    OpenClick(nodeSource);
                });
                return _openTabZ1Command;
            }
        }
        //ダイアログを開くボタンクリックイベント定義
        #region OpenDialog2
        public ViewModelCommand OpenDialog2Command
        {
            get
            {
                // Unlike the tab commands above, this getter caches: the command is created on the
                // first read and the same instance is returned after that. It wraps
                // OpenDialog2Window as a method group.
                if (_openDialog2Command == null)
                {
                    _openDialog2Command = new ViewModelCommand(OpenDialog2Window);
                }
                return _openDialog2Command;
            }
        }

        public void OpenDialog2Window()
        {
            // The dialog view model exists only for the duration of Raise; the using block
            // disposes it once the message returns. The key "OpenDialog2Command" must match the
            // key the view listens for, or no dialog is shown.
            using (var vm = new U_2ViewModel())
            {
                // ダイアログを表示する
                Messenger.Raise(new TransitionMessage(vm, "OpenDialog2Command"));
            }
        }
        #endregion
        #region OpenDialog3
        public ViewModelCommand OpenDialog3Command
        {
            get
            {
                // Lazily created and cached in the same way as OpenDialog2Command.
                if (_openDialog3Command == null)
                {
                    _openDialog3Command = new ViewModelCommand(OpenDialog3Window);
                }
                return _openDialog3Command;
            }
        }

        public void OpenDialog3Window()
        {
            // Same flow as OpenDialog2Window but with U_3ViewModel and the key
            // "OpenDialog3Command". Nothing is read back from the view model before it is
            // disposed.
            using (var vm = new U_3ViewModel())
            {
                // ダイアログを表示する
                Messenger.Raise(new TransitionMessage(vm, "OpenDialog3Command"));
            }
        }
        #endregion
        public ViewModelCommand OpenTabConfimCommand
        {
            get
            {
                // Sends the screen code "U_1" to OpenClick2, the same route as OpenTabX1Command. A
                // new command is built on every read of the property.
                _openTabConfimCommand = new ViewModelCommand(() =>
                    {
                        OpenClick2("U_1");
                    });
                return _openTabConfimCommand;
            }
        }
        /// <summary>
        /// This is the first of the category commands that share one flow. Each builds a node
        /// titled from a resource, opens Z_12 with it, checks that a choice was confirmed, and then
        /// runs another command for the selected radio button.
        /// </summary>
        public ViewModelCommand OpenDialogProjectCommand
        {
            get
            {
                _openDialogProjectCommand = new ViewModelCommand(() =>
                {
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    // TryFindResource returns null instead of throwing when the key is missing, so
                    // the cast then yields a null title rather than an exception.
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleProject");
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    // The using block keeps the dialog view model alive until the follow-up
                    // command has run, and only then disposes it. The switch below can therefore
                    // still read RadioButtonSelectedType safely.
                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        // The result is read right after Raise returns. The user's choice is only
                        // visible here if the view shows the dialog modally, so that it has closed
                        // by the time Raise returns.
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        // Cancel and null both mean no choice was confirmed. Because a lifted
                        // comparison makes null != Cancel true, the explicit null test is what
                        // keeps a null code from reaching the switch.
                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            // Only the listed choices act. Any other selection falls to default,
                            // and no further screen opens.
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.C_1:
                                    // The AddNew value becomes the command parameter for
                                    // OpenTabWinthParamNoCheckCommand. The Purchase (F_1) and
                                    // Giving (H_2) dialogs follow the same pattern with their own
                                    // commands.
                                    Enums.SystemSettingEnum.ReturnType retuType1 = Enums.SystemSettingEnum.ReturnType.AddNew;
                                    this.OpenTabWinthParamNoCheckCommand.Execute(retuType1); //新規売上プロジェクト作成 
                                    break;
                                case Z_12ViewModel.DashBordDialog.C_3:
                                    // C_3 runs ProjectListCommand without a parameter.
                                    this.ProjectListCommand.Execute();//現場進行管理
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogProjectCommand;
            }
        }
        /// <summary>
        /// Billing category, with the title key "MenuTitleBilling". D_1 runs
        /// OpenManagementDialogCommand and D_6_1 runs BillingListCommand. Any other choice does
        /// nothing.
        /// </summary>
        public ViewModelCommand OpenDialogInvoiceCommand
        {
            get
            {
                _openDialogInvoiceCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleBilling");// "売上メニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        // Same confirmation rule as the project dialog: a Cancel or null return
                        // code skips the dispatch entirely.
                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.D_1:
                                    this.OpenManagementDialogCommand.Execute();//請求書発行
                                    break;
                                case Z_12ViewModel.DashBordDialog.D_6_1:
                                    //売掛金照会
                                    this.BillingListCommand.Execute();
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogInvoiceCommand;
            }
        }
        /// <summary>
        /// Deposit category. E_2 runs OpenPaymentManagementDialogCommand, while E_5_1 passes its
        /// code as a string parameter to the generic OpenTabCommand.
        /// </summary>
        public ViewModelCommand OpenDialogDepositCommand
        {
            get
            {
                _openDialogDepositCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleDeposit");
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.E_2:
                                    this.OpenPaymentManagementDialogCommand.Execute();//入金消込
                                    break;
                                case Z_12ViewModel.DashBordDialog.E_5_1:
                                    // The string passed here is the screen code itself, so it must
                                    // stay in step with the codes OpenTabCommand understands.
                                    this.OpenTabCommand.Execute("E_5_1");//入金照会
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogDepositCommand;
            }
        }
        /// <summary>
        /// Purchase category, with three routes. F_1 opens with AddNew through
        /// OpenTabWinthFParamNoCheckCommand, F_1_1 runs ProjectSearchCommand, and F_3 runs
        /// PurchaseListCommand.
        /// </summary>
        public ViewModelCommand OpenDialogPurchaseCommand
        {
            get
            {
                _openDialogPurchaseCommand = new ViewModelCommand(() =>
                {
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleOrderPu"); // "発注メニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.F_1:
                                    Enums.SystemSettingEnum.ReturnType retuTypeF1 = Enums.SystemSettingEnum.ReturnType.AddNew;
                                    this.OpenTabWinthFParamNoCheckCommand.Execute(retuTypeF1); //発注書作成
                                    break;
                                case Z_12ViewModel.DashBordDialog.F_1_1:
                                    // ProjectSearchCommand is defined at the end of this file. Its
                                    // action returns without searching while IsBusy is true, so
                                    // choosing F_1_1 can end with nothing opening.
                                    this.ProjectSearchCommand.Execute();//プロジェクト検索
                                    break;
                                case Z_12ViewModel.DashBordDialog.F_3:
                                    this.PurchaseListCommand.Execute();//未納発注一覧表
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogPurchaseCommand;
            }
        }
        /// <summary>
        /// Payment category. G_1 runs OpenPayOffManagementDialogCommand and G_6_1 runs
        /// PaymentListCommand.
        /// </summary>
        public ViewModelCommand OpenDialogPaymentCommand
        {
            get
            {
                _openDialogPaymentCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitlePayment");
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.G_1:
                                    this.OpenPayOffManagementDialogCommand.Execute();//支払管理
                                    break;
                                case Z_12ViewModel.DashBordDialog.G_6_1:
                                    //買掛金照会
                                    this.PaymentListCommand.Execute();
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogPaymentCommand;
            }
        }
        /// <summary>
        /// Giving category. H_2 passes AddNew to OpenTabWinthPMParamNoCheckCommand, and H_3_1 opens
        /// by code through OpenTabCommand.
        /// </summary>
        public ViewModelCommand OpenDialogGivingCommand
        {
            get
            {
                _openDialogGivingCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleGivings");// "給与メニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.H_2:
                                    Enums.SystemSettingEnum.ReturnType retuType2 = Enums.SystemSettingEnum.ReturnType.AddNew;
                                    this.OpenTabWinthPMParamNoCheckCommand.Execute(retuType2); //日報登録
                                    break;
                                case Z_12ViewModel.DashBordDialog.H_3_1:
                                    // Like E_5_1, this relies on OpenTabCommand accepting the raw
                                    // code string "H_3_1".
                                    this.OpenTabCommand.Execute("H_3_1");
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogGivingCommand;
            }
        }
        /// <summary>
        /// History category. M_1 and M_4 open tabs by code through OpenTabCommand, and M_5 runs
        /// ScanCommand with no parameter.
        /// </summary>
        public ViewModelCommand OpenDialogHistoryCommand
        {
            get
            {
                _openDialogHistoryCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleHistory");// "履歴メニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.M_1:
                                    this.OpenTabCommand.Execute("M_1");//宛名別
                                    break;
                                case Z_12ViewModel.DashBordDialog.M_4:
                                    this.OpenTabCommand.Execute("M_4");//日付別
                                    break;
                                case Z_12ViewModel.DashBordDialog.M_5:
                                    this.ScanCommand.Execute();//スキャン検索
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogHistoryCommand;
            }
        }
        /// <summary>
        /// Master category. Y_1, Y_2, Y_4 and Y_5 each map to a dedicated parameterless command.
        /// Y_3 has no case, so selecting it falls to default.
        /// </summary>
        public ViewModelCommand OpenDialogMasterCommand
        {
            get
            {
                _openDialogMasterCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleMasters");// "マスターメニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.Y_1:
                                    this.OpenTabOwnCommand.Execute();
                                    break;
                                case Z_12ViewModel.DashBordDialog.Y_2:
                                    this.OpenTabSupCommand.Execute(); 
                                    break;
                                case Z_12ViewModel.DashBordDialog.Y_4:
                                    this.OpenTabProdCommand.Execute();
                                    break;
                                case Z_12ViewModel.DashBordDialog.Y_5:
                                    this.OpenTabNameCommand.Execute();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogMasterCommand;
            }
        }
        public ViewModelCommand OpenDialogSummaryCommand
        {
            get
            {
                _openDialogSummaryCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleSummary");//"集計・チェック"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.I:
                                    this.OpenTabICommand.Execute(); //集計Ⅰ
                                    break;
                                case Z_12ViewModel.DashBordDialog.J:
                                    this.OpenTabJCommand.Execute(); //集計Ⅱ
                                    break;
                                case Z_12ViewModel.DashBordDialog.K:
                                    this.OpenTabKCommand.Execute(); //台帳管理
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogSummaryCommand;
            }
        }
        /// <summary>
        /// Others category. All three choices, V, X_1 and Z_1, run commands defined in this file:
        /// two build a MenuTreeSource for OpenClick, and X_1 sends a code to OpenClick2.
        /// </summary>
        public ViewModelCommand OpenDialogOthersCommand
        {
            get
            {
                _openDialogOthersCommand = new ViewModelCommand(() =>
                {
                    //ダイアログ呼び出し
                    MenuTreeSource nodeCode = new MenuTreeSource();
                    // The resource key is spelled "MenuTitleOtherss" and must match the resource
                    // dictionary exactly. Otherwise TryFindResource returns null and the dialog
                    // gets no title.
                    nodeCode.name = (string)Application.Current.TryFindResource("MenuTitleOtherss"); // "その他のメニュー"; 
                    nodeCode.windowname = "Z_12";
                    nodeCode.imageVisible = true;

                    using (var vm = new Z_12ViewModel(nodeCode))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "Z_12OpenCommand")); // ダイアログを表示する

                        if (vm.ReturnModel.ReturnCode != (int)ReturnCode.Cancel && vm.ReturnModel.ReturnCode != null)
                        {
                            switch (vm.RadioButtonSelectedType)
                            {
                                case Z_12ViewModel.DashBordDialog.V:
                                    this.OpenTabVCommand.Execute(); //顧客管理
                                    break;
                                case Z_12ViewModel.DashBordDialog.X_1:
                                    this.OpenTabX1Command.Execute(); //変更・削除
                                    break;
                                case Z_12ViewModel.DashBordDialog.Z_1:
                                    this.OpenTabZ1Command.Execute(); //システム設定
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                });
                return _openDialogOthersCommand;
            }
        }
        #endregion

        #region プロパティ定義
        //売上
        public bool IsProjectManagement
        {
            // Like every flag in this region, the setter returns early on an unchanged value, so
            // no redundant PropertyChanged is raised. The string given to RaisePropertyChanged
            // must equal the property name, or bound targets will not refresh.
            get { return _isProjectManagement; }
            set
            {
                if (_isProjectManagement == value) return;
                _isProjectManagement = value;
                this.RaisePropertyChanged("IsProjectManagement");
            }
        }
        /// <summary>
        /// Same change-checked pattern, notifying as "IsBillingManagement".
        /// </summary>
        public bool IsBillingManagement
        {
            get { return _isBillingManagement; }
            set
            {
                if (_isBillingManagement == value) return;
                _isBillingManagement = value;
                this.RaisePropertyChanged("IsBillingManagement");
            }
        }
        /// <summary>
        /// Same change-checked pattern, notifying as "IsDepositManagement".
        /// </summary>
        public bool IsDepositManagement
        {
            get { return _isDepositManagement; }
            set
            {
                if (_isDepositManagement == value) return;
                _isDepositManagement = value;
                this.RaisePropertyChanged("IsDepositManagement");
            }
        }
        //発注
        public bool IsValidityControlF
        {
            // Flag for the order (発注) group. Setting it to its current value raises no
            // notification.
            get { return _isValidityControlF; }
            set
            {
                if (_isValidityControlF == value) return;
                _isValidityControlF = value;
                this.RaisePropertyChanged("IsValidityControlF");
            }
        }
        /// <summary>
        /// Same pattern as IsValidityControlF, applied to the G flag.
        /// </summary>
        public bool IsValidityControlG
        {
            get { return _isValidityControlG; }
            set
            {
                if (_isValidityControlG == value) return;
                _isValidityControlG = value;
                this.RaisePropertyChanged("IsValidityControlG");
            }
        }

        //給与　;売上ボタン 3．給与確定
        public bool IsValidityControlH
        {
            // Same change-checked setter. The preceding comment ties this flag to the third sales
            // button.
            get { return _isValidityControlH; }
            set
            {
                if (_isValidityControlH == value) return;
                _isValidityControlH = value;
                this.RaisePropertyChanged("IsValidityControlH");
            }
        }

        /// <summary>
        /// Flag for the U group. It is kept apart from the IsVisible_U_* flags, which control
        /// individual U entries.
        /// </summary>
        public bool IsValidityControlU
        {
            get { return _isValidityControlU; }
            set
            {
                if (_isValidityControlU == value) return;
                _isValidityControlU = value;
                this.RaisePropertyChanged("IsValidityControlU");
            }
        }

        #region ダッシュボード 表示制御
        //請求, 入金,発注
        /// <summary>
        /// This single flag covers the billing, deposit and order buttons as a group. The per-item
        /// flags below control individual entries.
        /// </summary>
        public bool IsVisible_CDE
        {
            get { return _isVisible_CDE; }
            set
            {
                if (_isVisible_CDE == value) return;
                _isVisible_CDE = value;
                this.RaisePropertyChanged("IsVisible_CDE");
            }
        }

        //支払,宛名
        /// <summary>
        /// This is a group flag for the payment and addressee buttons, kept separate from the
        /// per-item visibility flags.
        /// </summary>
        public bool IsVisible_FGH
        {
            get { return _isVisible_FGH; }
            set
            {
                if (_isVisible_FGH == value) return;
                _isVisible_FGH = value;
                this.RaisePropertyChanged("IsVisible_FGH");
            }
        }

        //認証API
        public bool IsVisible_U
        {
            // Group visibility for the U entries. IsVisible_U_1 through IsVisible_U_3 below still
            // hold their own values independently of this one.
            get { return _isVisible_U; }
            set
            {
                if (_isVisible_U == value) return;
                _isVisible_U = value;
                this.RaisePropertyChanged("IsVisible_U");
            }
        }

        //新規売上プロジェクト作成
        /// <summary>
        /// The visible and enabled flags for C_1 are independent. A button can be shown but
        /// disabled when only IsVisible_C_1 is true.
        /// </summary>
        public bool IsVisible_C_1
        {
            get { return _isVisible_C_1; }
            set
            {
                if (_isVisible_C_1 == value) return;
                _isVisible_C_1 = value;
                this.RaisePropertyChanged("IsVisible_C_1");
            }
        }
        /// <summary>
        /// Separate enabled flags exist only for C_1, E_2, F_1, F_3, G_1 and H_2. Every other entry
        /// in this region has a visibility flag alone.
        /// </summary>
        public bool IsEnabled_C_1
        {
            get { return _isEnabled_C_1; }
            set
            {
                if (_isEnabled_C_1 == value) return;
                _isEnabled_C_1 = value;
                this.RaisePropertyChanged("IsEnabled_C_1");
            }
        }

        //現場進行管理
        public bool IsVisible_C_3
        {
            // Visibility for the C_3 choice, which the project dialog routes to
            // ProjectListCommand.
            get { return _isVisible_C_3; }
            set
            {
                if (_isVisible_C_3 == value) return;
                _isVisible_C_3 = value;
                this.RaisePropertyChanged("IsVisible_C_3");
            }
        }

        //請求書発行
        public bool IsVisible_D_1
        {
            // Visibility for D_1, the choice that the billing dialog sends to
            // OpenManagementDialogCommand.
            get { return _isVisible_D_1; }
            set
            {
                if (_isVisible_D_1 == value) return;
                _isVisible_D_1 = value;
                this.RaisePropertyChanged("IsVisible_D_1");
            }
        }
        //請求一覧表
        public bool IsVisible_D_3
        {
            get { return _isVisible_D_3; }
            set
            {
                if (_isVisible_D_3 == value) return;
                _isVisible_D_3 = value;
                this.RaisePropertyChanged("IsVisible_D_3");
            }
        }
        //売掛金照会
        public bool IsVisible_D_6_1
        {
            // Visibility for D_6_1, which the billing dialog routes to BillingListCommand.
            get { return _isVisible_D_6_1; }
            set
            {
                if (_isVisible_D_6_1 == value) return;
                _isVisible_D_6_1 = value;
                this.RaisePropertyChanged("IsVisible_D_6_1");
            }
        }

        //入金消込
        public bool IsVisible_E_2
        {
            get { return _isVisible_E_2; }
            set
            {
                if (_isVisible_E_2 == value) return;
                _isVisible_E_2 = value;
                this.RaisePropertyChanged("IsVisible_E_2");
            }
        }
        /// <summary>
        /// Pairs with IsVisible_E_2. An entry can be shown yet disabled when this flag is false.
        /// </summary>
        public bool IsEnabled_E_2
        {
            get { return _isEnabled_E_2; }
            set
            {
                if (_isEnabled_E_2 == value) return;
                _isEnabled_E_2 = value;
                this.RaisePropertyChanged("IsEnabled_E_2");
            }
        }
        //入金照会
        public bool IsVisible_E_5_1
        {
            // Visibility for E_5_1, which opens through OpenTabCommand by its code string.
            get { return _isVisible_E_5_1; }
            set
            {
                if (_isVisible_E_5_1 == value) return;
                _isVisible_E_5_1 = value;
                this.RaisePropertyChanged("IsVisible_E_5_1");
            }
        }

        //発注書作成
        public bool IsVisible_F_1
        {
            get { return _isVisible_F_1; }
            set
            {
                if (_isVisible_F_1 == value) return;
                _isVisible_F_1 = value;
                this.RaisePropertyChanged("IsVisible_F_1");
            }
        }
        /// <summary>
        /// Enabled state for F_1. It is independent of IsVisible_F_1, in the same way as the C_1
        /// pair.
        /// </summary>
        public bool IsEnabled_F_1
        {
            get { return _isEnabled_F_1; }
            set
            {
                if (_isEnabled_F_1 == value) return;
                _isEnabled_F_1 = value;
                this.RaisePropertyChanged("IsEnabled_F_1");
            }
        }

        //プロジェクト検索
        bool _isVisible_F_1_1 = false;

        //未納発注一覧表
        public bool IsVisible_F_3
        {
            get { return _isVisible_F_3; }
            set
            {
                if (_isVisible_F_3 == value) return;
                _isVisible_F_3 = value;
                this.RaisePropertyChanged("IsVisible_F_3");
            }
        }
        /// <summary>
        /// Enabled state for F_3, which the purchase dialog routes to PurchaseListCommand.
        /// </summary>
        public bool IsEnabled_F_3
        {
            get { return _isEnabled_F_3; }
            set
            {
                if (_isEnabled_F_3 == value) return;
                _isEnabled_F_3 = value;
                this.RaisePropertyChanged("IsEnabled_F_3");
            }
        }

        //支払管理
        public bool IsVisible_G_1
        {
            get { return _isVisible_G_1; }
            set
            {
                if (_isVisible_G_1 == value) return;
                _isVisible_G_1 = value;
                this.RaisePropertyChanged("IsVisible_G_1");
            }
        }
        /// <summary>
        /// Enabled state for G_1, which the payment dialog routes to
        /// OpenPayOffManagementDialogCommand.
        /// </summary>
        public bool IsEnabled_G_1
        {
            get { return _isEnabled_G_1; }
            set
            {
                if (_isEnabled_G_1 == value) return;
                _isEnabled_G_1 = value;
                this.RaisePropertyChanged("IsEnabled_G_1");
            }
        }
        //支払一覧表
        public bool IsVisible_G_4
        {
            get { return _isVisible_G_4; }
            set
            {
                if (_isVisible_G_4 == value) return;
                _isVisible_G_4 = value;
                this.RaisePropertyChanged("IsVisible_G_4");
            }
        }
        //買掛金照会
        public bool IsVisible_G_6_1
        {
            get { return _isVisible_G_6_1; }
            set
            {
                if (_isVisible_G_6_1 == value) return;
                _isVisible_G_6_1 = value;
                this.RaisePropertyChanged("IsVisible_G_6_1");
            }
        }

        //日報登録
        public bool IsVisible_H_2
        {
            get { return _isVisible_H_2; }
            set
            {
                if (_isVisible_H_2 == value) return;
                _isVisible_H_2 = value;
                this.RaisePropertyChanged("IsVisible_H_2");
            }
        }
        /// <summary>
        /// Enabled state for H_2, the giving choice that opens with AddNew.
        /// </summary>
        public bool IsEnabled_H_2
        {
            get { return _isEnabled_H_2; }
            set
            {
                if (_isEnabled_H_2 == value) return;
                _isEnabled_H_2 = value;
                this.RaisePropertyChanged("IsEnabled_H_2");
            }
        }
        //日報照会
        public bool IsVisible_H_3_1
        {
            // Visibility for H_3_1, which opens through OpenTabCommand by code.
            get { return _isVisible_H_3_1; }
            set
            {
                if (_isVisible_H_3_1 == value) return;
                _isVisible_H_3_1 = value;
                this.RaisePropertyChanged("IsVisible_H_3_1");
            }
        }

        //決算依頼
        public bool IsVisible_U_1
        {
            // U_1 is also the code that OpenTabConfimCommand passes to OpenClick2.
            get { return _isVisible_U_1; }
            set
            {
                if (_isVisible_U_1 == value) return;
                _isVisible_U_1 = value;
                this.RaisePropertyChanged("IsVisible_U_1");
            }
        }
        //受信一覧
        public bool IsVisible_U_2
        {
            // U_2 corresponds to the dialog that OpenDialog2Command opens through U_2ViewModel.
            get { return _isVisible_U_2; }
            set
            {
                if (_isVisible_U_2 == value) return;
                _isVisible_U_2 = value;
                this.RaisePropertyChanged("IsVisible_U_2");
            }
        }
        //履歴一覧
        public bool IsVisible_U_3
        {
            // U_3 corresponds to the dialog that OpenDialog3Command opens through U_3ViewModel.
            get { return _isVisible_U_3; }
            set
            {
                if (_isVisible_U_3 == value) return;
                _isVisible_U_3 = value;
                this.RaisePropertyChanged("IsVisible_U_3");
            }
        }

        //スキャン
        bool _isVisible_S_1 = false;

        //マスター
        //得意先マスター
        public bool IsVisible_Y_1
        {
            // Y_1 is routed by the master dialog to OpenTabOwnCommand.
            get { return _isVisible_Y_1; }
            set
            {
                if (_isVisible_Y_1 == value) return;
                _isVisible_Y_1 = value;
                this.RaisePropertyChanged("IsVisible_Y_1");
            }
        }
        //仕入先マスター
        public bool IsVisible_Y_2
        {
            // Y_2 is routed by the master dialog to OpenTabSupCommand.
            get { return _isVisible_Y_2; }
            set
            {
                if (_isVisible_Y_2 == value) return;
                _isVisible_Y_2 = value;
                this.RaisePropertyChanged("IsVisible_Y_2");
            }
        }
        //商品名マスター
        public bool IsVisible_Y_3
        {
            get { return _isVisible_Y_3; }
            set
            {
                if (_isVisible_Y_3 == value) return;
                _isVisible_Y_3 = value;
                this.RaisePropertyChanged("IsVisible_Y_3");
            }
        }
        //商品マスター
        public bool IsVisible_Y_4
        {
            // Y_4 is routed by the master dialog to OpenTabProdCommand.
            get { return _isVisible_Y_4; }
            set
            {
                if (_isVisible_Y_4 == value) return;
                _isVisible_Y_4 = value;
                this.RaisePropertyChanged("IsVisible_Y_4");
            }
        }
        //宛名マスター
        public bool IsVisible_Y_5
        {
            // Y_5 is routed by the master dialog to OpenTabNameCommand.
            get { return _isVisible_Y_5; }
            set
            {
                if (_isVisible_Y_5 == value) return;
                _isVisible_Y_5 = value;
                this.RaisePropertyChanged("IsVisible_Y_5");
            }
        }
        //集計Ⅰ
        public bool IsVisible_I
        {
            get { return _isVisible_I; }
            set
            {
                if (_isVisible_I == value) return;
                _isVisible_I = value;
                this.RaisePropertyChanged("IsVisible_I");
            }
        }
        //集計Ⅱ
        public bool IsVisible_J
        {
            get { return _isVisible_J; }
            set
            {
                if (_isVisible_J == value) return;
                _isVisible_J = value;
                this.RaisePropertyChanged("IsVisible_J");
            }
        }
        //台帳管理
        public bool IsVisible_K
        {
            // K can be reached both from the summary dialog and by executing OpenTabKCommand
            // directly.
            get { return _isVisible_K; }
            set
            {
                if (_isVisible_K == value) return;
                _isVisible_K = value;
                this.RaisePropertyChanged("IsVisible_K");
            }
        }

        //顧客管理
        public bool IsVisible_V
        {
            // V is the Others choice that runs OpenTabVCommand.
            get { return _isVisible_V; }
            set
            {
                if (_isVisible_V == value) return;
                _isVisible_V = value;
                this.RaisePropertyChanged("IsVisible_V");
            }
        }
        //変更・削除画面(Popup)
        public bool IsVisible_X_1
        {
            // X_1 is the Others choice that runs OpenTabX1Command, which passes the code to
            // OpenClick2.
            get { return _isVisible_X_1; }
            set
            {
                if (_isVisible_X_1 == value) return;
                _isVisible_X_1 = value;
                this.RaisePropertyChanged("IsVisible_X_1");
            }
        }
        //システム設定
        public bool IsVisible_Z_1
        {
            // Z_1 is the Others choice that runs OpenTabZ1Command.
            get { return _isVisible_Z_1; }
            set
            {
                if (_isVisible_Z_1 == value) return;
                _isVisible_Z_1 = value;
                this.RaisePropertyChanged("IsVisible_Z_1");
            }
        }

        #endregion

        #endregion

        #region 別画面で必要な関数
        #region プロジェクト検索
        public ViewModelCommand ProjectSearchCommand
        {
            get
            {
                // Unlike most commands in this file, this one is cached after the first read. It
                // is built with a can-execute delegate, so its CanExecute reflects
                // IsCanControlCheckF_1_1.
                if (_projectSearchCommand == null)
                    _projectSearchCommand = new ViewModelCommand(() =>
                                                                    {
                                                                        // The busy check sits inside the action, so it also
                                                                        // applies when the purchase dialog calls Execute
                                                                        // directly. While IsBusy is true, the command
                                                                        // silently does nothing.
                                                                        if (IsBusy) return;
                                                                        ProjectSearch();
                                                                    }, IsCanControlCheckF_1_1);
                return _projectSearchCommand;
            }
        }
        /// <summary>
        /// Can-execute for ProjectSearchCommand. The command counts as runnable only when
        /// ControlAuthority.IsReadOnlyControl returns true for the control code "F_1_1".
        /// </summary>
        private bool IsCanControlCheckF_1_1()
        {
            return ControlAuthority.IsReadOnlyControl("F_1_1");
        }
        #endregion
        #endregion
    }
}
