/*
 * Sets up the selection dialog for one menu entry: which choices it shows, how tall each
 * radio-button slot is, and which choices the user may pick. The menu constructor first fills
 * IsEnabled with a permission check for every DashBordDialog member. It then compares the menu
 * name with a series of resource titles. The first match turns on that group's visibility flags,
 * sets the four slot heights, overwrites selected IsEnabled slots with stricter rules and returns;
 * if no title matches, a default group is set up instead. Choosing an entry sets
 * RadioButtonSelectedType, which turns IsNextFlag on and makes OpenTabCommand re-query whether it
 * can run. OpenTabCommand closes the dialog with ReturnCode 0, while CloseCommand closes it
 * through DialogClose with ReturnCode 9.
 */
using Infragistics.Windows.Ribbon;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using Livet.Commands;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 新規登録画面(Z_12)のViewModelです。
    /// </summary>
    class Z_12ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Holds one permission result per DashBordDialog member, indexed by the member's integer
        /// value. Members start at 1, so slot 0 is never written and stays false. Only the menu
        /// constructor creates the array; after the parameterless constructor it is null.
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        /// Leaves IsEnabled null and every flag and height at its default (false or 0), because
        /// none of the permission or layout work of the other constructor runs.
        /// </summary>
        public Z_12ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="menuTree">選択したメニュー</param>
        public Z_12ViewModel(PeldeRel.Models.MenuTreeSource menuTree)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Sizes the array from the largest member value, not from the member count. With C_1 =
            // 1 and each later member one higher, the maximum is Z_1 = 26, so the array gets 27
            // slots and (int)status is a valid index for every member. Member values must stay
            // non-negative to be usable as indexes.
            int MaxEnumValue = (int)Enum.GetValues(typeof(DashBordDialog)).Cast<DashBordDialog>().Max();
            IsEnabled = new bool[MaxEnumValue + 1];

            // The first pass gives every member the plain validity check under its own name. The
            // menu branches below overwrite only the slots they handle, and every other slot keeps
            // this result.
            foreach (DashBordDialog status in Enum.GetValues(typeof(DashBordDialog)))
            {
                IsEnabled[(int)status] = true;

                // Enum.GetName returns the member identifier, for example "D_6_1", not the
                // EnumDisplayName text, so renaming a member changes the key passed to the
                // permission check.
                string name = Enum.GetName(typeof(DashBordDialog), status);
                IsEnabled[(int)status] = ControlAuthority.IsValidityControl(name);
            }

            // menuTree must not be null, because its name is read on the next line and is the only
            // input used to choose a branch below.
            var menuTreeSource = menuTree;
            this.DialogTitle = menuTreeSource.name;

            // Each branch compares the menu name with a string resource looked up at run time. If
            // the key is missing, TryFindResource returns null and the branch is skipped for any
            // non-null name. The first match sets up its group and returns, so at most one group
            // is made visible.
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleProject"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 65;
                RadioButtonHeight2 = 65;
                // Slots a group does not use get height 0. Two-entry groups use 2 × 65 = 130,
                // three-entry groups 3 × 43 = 129 and the four-entry masters group 4 × 33 = 132,
                // so the total height stays nearly the same.
                RadioButtonHeight3 = 0;
                RadioButtonHeight4 = 0;

                //プロジェクト
                ProjectRegisterVisibility = true;       //プロジェクト登録
                ProjectListVisibility = true;           //プロジェクト一覧

                // 参照権限の有無
                //プロジェクト登録
                bool isProjectRegister = ControlAuthority.IsNewDataProject;
                // Whether a new project may be registered depends on IsNewDataProject alone; this
                // replaces the loop's validity result for C_1.
                IsEnabled[(int)DashBordDialog.C_1] = isProjectRegister;
                //プロジェクト一覧
                bool isProjectList = ControlAuthority.IsValidityControl("C_3")
                                     && ControlAuthority.IsSalestManagement()
                                     && ControlAuthority.IsProjectManagement();
                // The project list needs three checks at once: the same validity check the loop
                // already stored for C_3, plus sales management and project management. If any of
                // them is false, the entry stays disabled.
                IsEnabled[(int)DashBordDialog.C_3] = isProjectList;

                // Returning here skips the default group at the end of the constructor, which
                // would otherwise also switch on its own flags and change the heights.
                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleBilling"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 65;
                RadioButtonHeight2 = 65;
                RadioButtonHeight3 = 0;
                RadioButtonHeight4 = 0;

                //請求
                BillingConsolidationVisibility = true;  //請求集計
                BillingVisibility = true;               //請求

                // Both billing entries need sales management and billing management, each combined
                // with the validity check for its own key.
                bool isBilling = ControlAuthority.IsValidityControl("D_1")
                                && ControlAuthority.IsSalestManagement()
                                && ControlAuthority.IsBillingManagement();
                IsEnabled[(int)DashBordDialog.D_1] = isBilling;

                bool isBillingDetails = ControlAuthority.IsValidityControl("D_6_1")
                                        && ControlAuthority.IsSalestManagement()
                                        && ControlAuthority.IsBillingManagement();
                IsEnabled[(int)DashBordDialog.D_6_1] = isBillingDetails;

                return;

            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleDeposit"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 65;
                RadioButtonHeight2 = 65;
                RadioButtonHeight3 = 0;
                RadioButtonHeight4 = 0;

                //入金
                DepositRegisterVisibility = true;        //入金登録
                DepositListVisibility = true;            //入金一覧

                bool DepositRegister = ControlAuthority.IsNewDataPayment;
                // New deposits follow IsNewDataPayment instead of the E_2 validity check the loop
                // stored.
                IsEnabled[(int)DashBordDialog.E_2] = DepositRegister;

                // This repeats the loop's check for E_5_1, so the slot's value does not change.
                bool Payment = ControlAuthority.IsValidityControl("E_5_1");
                IsEnabled[(int)DashBordDialog.E_5_1] = Payment;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleOrderPu"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 43;
                RadioButtonHeight2 = 43;
                RadioButtonHeight3 = 43;
                RadioButtonHeight4 = 0;

                //発注
                PurchaseRegisterVisibility = true;      //発注登録（個別）
                ProjectCostTransferVisibility = true;   //発注登録（一括）
                PurchaseListVisibility = true;          //発注一覧

                bool isPurchaseRegister = ControlAuthority.IsNewDataPurchase;
                // One flag controls both individual registration (F_1) and bulk registration
                // (F_1_1), so in this group the two entries are always enabled or disabled
                // together.
                IsEnabled[(int)DashBordDialog.F_1] = isPurchaseRegister;
                IsEnabled[(int)DashBordDialog.F_1_1] = isPurchaseRegister;

                // Besides the key "F_3", the purchase list needs purchasing management and the
                // validity check for the key "F".
                bool isPurchase = ControlAuthority.IsValidityControl("F_3")
                && ControlAuthority.IsPurchasingManagement()
                && ControlAuthority.IsValidityControl("F");
                IsEnabled[(int)DashBordDialog.F_3] = isPurchase;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitlePayment"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 65;
                RadioButtonHeight2 = 65;
                RadioButtonHeight3 = 0;
                RadioButtonHeight4 = 0;
                
                //支払
                PaymentConsolidationVisibility = true;  //支払集計
                PaymentAdviceVisibility = true;         //支払通知
                PaymentListVisibility = true;           //支払一覧

                // Both payment entries need purchasing management and the "G" key in addition to
                // their own keys.
                bool isPaymentConsolidation = ControlAuthority.IsValidityControl("G_1")
                                              && ControlAuthority.IsPurchasingManagement()
                                              && ControlAuthority.IsValidityControl("G");
                IsEnabled[(int)DashBordDialog.G_1] = isPaymentConsolidation;

                bool isPaymentAdvice = ControlAuthority.IsValidityControl("G_6_1")
                                        && ControlAuthority.IsPurchasingManagement()
                                        && ControlAuthority.IsValidityControl("G");
                IsEnabled[(int)DashBordDialog.G_6_1] = isPaymentAdvice;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleGivings"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 65;
                RadioButtonHeight2 = 65;
                RadioButtonHeight3 = 0;
                RadioButtonHeight4 = 0;
                
                //出金
                GivingRegisterVisibility = true;        //出金登録
                GivingListVisibility = true;            //出金一覧

                bool GivingRegister = ControlAuthority.IsNewDataWithdrawal;
                // New withdrawals follow IsNewDataWithdrawal instead of the H_2 validity check.
                IsEnabled[(int)DashBordDialog.H_2] = GivingRegister;

                // The withdrawal list uses the same purchasing-management check as the payment
                // entries, plus the keys "H_3_1" and "H".
                bool GivingList = ControlAuthority.IsValidityControl("H_3_1")
                                  && ControlAuthority.IsPurchasingManagement()
                                  && ControlAuthority.IsValidityControl("H");
                IsEnabled[(int)DashBordDialog.H_3_1] = GivingList;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleHistory"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 43;
                RadioButtonHeight2 = 43;
                RadioButtonHeight3 = 43;
                RadioButtonHeight4 = 0;

                //履歴
                ElectronicStorageManagementVisibility = true;   //電帳法スキャナ保存管理
                MailSendingManagementVisibility = true;         //メール送信管理
                ElectronicScannerStorageVisibility = true;      //電子取引の電子保存

                // 参照権限の有無
                //電帳法スキャナ保存管理
                bool isElectronicStorageManagement = ControlAuthority.IsReadOnlyControl("M_1");
                // For the history entries, the loop's validity check is replaced by
                // IsReadOnlyControl, so the read-only check decides M_1, M_4 and M_5.
                IsEnabled[(int)DashBordDialog.M_1] = isElectronicStorageManagement;
                //メール送信管理
                bool isMailSendingManagement = ControlAuthority.IsReadOnlyControl("M_4");
                IsEnabled[(int)DashBordDialog.M_4] = isMailSendingManagement;
                //電子取引の電子保存
                bool isElectronicScannerStorage = ControlAuthority.IsReadOnlyControl("M_5");
                IsEnabled[(int)DashBordDialog.M_5] = isElectronicScannerStorage;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleMasters"))
            {
                // This is the only branch that gives the fourth slot a non-zero height, because
                // this group shows four entries.
                RadioButtonHeight1 = 33;
                RadioButtonHeight2 = 33;
                RadioButtonHeight3 = 33;
                RadioButtonHeight4 = 33;

                //高機能マスタ
                OwnCompaniesVisibility = true;              //自社マスタ
                SuppliersVisibility = true;                 //取引先マスタ
                ProductsVisibility = true;                  //商品マスタ
                NamesVisibility = true;                     //名称マスタ

                // 参照権限の有無
                //自社マスタ
                bool isOwnCompanies = ControlAuthority.IsValidityControl("Y_1");
                // Each master entry recomputes exactly the check the loop stored under the same
                // name, so these assignments leave the Y_1, Y_2, Y_4 and Y_5 slots unchanged.
                IsEnabled[(int)DashBordDialog.Y_1] = isOwnCompanies;
                //取引先マスタ
                bool isSuppliers = ControlAuthority.IsValidityControl("Y_2");
                IsEnabled[(int)DashBordDialog.Y_2] = isSuppliers;
                //商品マスタ
                bool isProducts = ControlAuthority.IsValidityControl("Y_4");
                IsEnabled[(int)DashBordDialog.Y_4] = isProducts;
                //名称マスタ
                bool isNames = ControlAuthority.IsValidityControl("Y_5");
                IsEnabled[(int)DashBordDialog.Y_5] = isNames;

                return;
            }
            if (menuTreeSource.name == (string)Application.Current.TryFindResource("MenuTitleSummary"))
            {
                //ボタンサイズ調整
                RadioButtonHeight1 = 43;
                RadioButtonHeight2 = 43;
                RadioButtonHeight3 = 43;
                RadioButtonHeight4 = 0;

                //集計表
                PredictionVisibility = true;             //予実集計表
                AchievementVisibility = true;            //実績集計表
                LedgerVisibility = true;                 //台帳

                // 参照権限の有無
                //予実集計表
                bool isSummaryReport = ControlAuthority.IsBudgetControlFeature();
                // The summary entries use feature checks that take no screen key, replacing the
                // loop's validity results for I, J and K.
                IsEnabled[(int)DashBordDialog.I] = isSummaryReport;
                //実績集計表
                bool isCounter = ControlAuthority.IsAchievementControl();
                IsEnabled[(int)DashBordDialog.J] = isCounter;
                //台帳
                bool isGoodsBalance = ControlAuthority.IsLedgerControl();
                IsEnabled[(int)DashBordDialog.K] = isGoodsBalance;
            
                return;
            }

            //ボタンサイズ調整
            RadioButtonHeight1 = 43;
            RadioButtonHeight2 = 43;
            RadioButtonHeight3 = 43;
            RadioButtonHeight4 = 0;

            //その他
            CustomerVisibility = true;
            ScheduleVisibility = true;               //予定表
            SystemManagementVisibility = true;       //システム管理

            // 参照権限の有無
            //顧客管理
            bool isCustomer = ControlAuthority.IsCustomerManagement();
            // Customer and schedule entries use their own management checks. The system management
            // entry (Z_1) is shown but keeps the value from the first loop.
            IsEnabled[(int)DashBordDialog.V] = isCustomer;
            //予定表
            bool isSchedule = ControlAuthority.IsScheduleManagement();
            IsEnabled[(int)DashBordDialog.X_1] = isSchedule;
        }

        //メッセージ用プロパティ
        #region DialogTitle
        public string DialogTitle
        {
            get
            {
                return this._dialogTitle;
            }
            set
            {
                // Skips equal values so bindings are notified only on a real change. The event
                // uses the literal property name, which must be updated if the property is
                // renamed. Most bindable properties below follow the same guard-then-notify
                // pattern.
                if (this._dialogTitle == value)
                {
                    return;
                }
                this._dialogTitle = value;
                this.RaisePropertyChanged("DialogTitle");
            }
        }
        private string _dialogTitle;
        #endregion
        /// <summary>
        /// Height of the first radio-button slot. The constructor sets 65, 43 or 33 depending on
        /// how many entries the chosen group has.
        /// </summary>
        public int RadioButtonHeight1
        {
            get => _radioButtonHeight1;
            set
            {
                if (_radioButtonHeight1 == value) return;

                _radioButtonHeight1 = value;
                RaisePropertyChanged("RadioButtonHeight1");
            }
        }
        private int _radioButtonHeight1;

        public int RadioButtonHeight2
        {
            get => _radioButtonHeight2;
            set
            {
                if (_radioButtonHeight2 == value) return;

                _radioButtonHeight2 = value;
                RaisePropertyChanged("RadioButtonHeight2");
            }
        }
        private int _radioButtonHeight2;

        /// <summary>
        /// Set to 43 by the three-entry groups and to 33 by the masters group; every other path
        /// sets 0.
        /// </summary>
        public int RadioButtonHeight3
        {
            get => _radioButtonHeight3;
            set
            {
                if (_radioButtonHeight3 == value) return;

                _radioButtonHeight3 = value;
                RaisePropertyChanged("RadioButtonHeight3");
            }
        }
        private int _radioButtonHeight3;

        /// <summary>
        /// Non-zero only in the masters branch; every other constructor path sets it to 0.
        /// </summary>
        public int RadioButtonHeight4
        {
            get => _radioButtonHeight4;
            set
            {
                if (_radioButtonHeight4 == value) return;

                _radioButtonHeight4 = value;
                RaisePropertyChanged("RadioButtonHeight4");
            }
        }
        private int _radioButtonHeight4;

        #region IsNextFlag
        /// <summary>
        /// Starts false. Within this class it only changes from false to true, through
        /// changeNextButtonEnabled once a defined entry is chosen; nothing here sets it back to
        /// false.
        /// </summary>
        public bool IsNextFlag
        {
            get
            {
                return _isNextFlag;
            }
            set
            {
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                this.RaisePropertyChanged("IsNextFlag");
            }
        }
        private bool _isNextFlag;
        #endregion

        //新規プロジェクト
        #region ProjectRegisterVisibility
        public bool ProjectRegisterVisibility
        {
            get
            {
                return _projectRegisterVisibility;
            }
            set
            {
                if (_projectRegisterVisibility == value)
                    return;
                _projectRegisterVisibility = value;
                this.RaisePropertyChanged("ProjectRegisterVisibility");
            }
        }
        /// <summary>
        /// Set true only by the project branch of the constructor, together with
        /// ProjectListVisibility; stays false for every other menu.
        /// </summary>
        private bool _projectRegisterVisibility;
        #endregion

        #region ProjectListVisibility
        public bool ProjectListVisibility
        {
            get
            {
                return _projectListVisibility;
            }
            set
            {
                if (_projectListVisibility == value)
                    return;
                _projectListVisibility = value;
                this.RaisePropertyChanged("ProjectListVisibility");
            }
        }
        private bool _projectListVisibility;
        #endregion

        //新規請求
        #region BillingConsolidationVisibility
        public bool BillingConsolidationVisibility
        {
            get
            {
                return _billingConsolidationVisibility;
            }
            set
            {
                if (_billingConsolidationVisibility == value)
                    return;
                _billingConsolidationVisibility = value;
                this.RaisePropertyChanged("BillingConsolidationVisibility");
            }
        }
        /// <summary>
        /// Set true only by the billing branch, together with BillingVisibility.
        /// </summary>
        private bool _billingConsolidationVisibility;
        #endregion
        #region BillingVisibility
        public bool BillingVisibility
        {
            get
            {
                return _billingVisibility;
            }
            set
            {
                if (_billingVisibility == value)
                    return;
                _billingVisibility = value;
                this.RaisePropertyChanged("BillingVisibility");
            }
        }
        private bool _billingVisibility;
        #endregion

        //新規入金
        #region DepositRegisterVisibility
        public bool DepositRegisterVisibility
        {
            get
            {
                return _depositRegisterVisibility;
            }
            set
            {
                if (_depositRegisterVisibility == value)
                    return;
                _depositRegisterVisibility = value;
                this.RaisePropertyChanged("DepositRegisterVisibility");
            }
        }
        /// <summary>
        /// Set true only by the deposit branch, together with DepositListVisibility.
        /// </summary>
        private bool _depositRegisterVisibility;
        #endregion

        //入金一覧
        #region DepositListVisibility
        public bool DepositListVisibility
        {
            get
            {
                return _depositListVisibility;
            }
            set
            {
                if (_depositListVisibility == value)
                    return;
                _depositListVisibility = value;
                this.RaisePropertyChanged("DepositListVisibility");
            }
        }
        private bool _depositListVisibility;
        #endregion

        //新規発注
        #region PurchaseRegisterVisibility
        public bool PurchaseRegisterVisibility
        {
            get
            {
                return _purchaseRegisterVisibility;
            }
            set
            {
                if (_purchaseRegisterVisibility == value)
                    return;
                _purchaseRegisterVisibility = value;
                this.RaisePropertyChanged("PurchaseRegisterVisibility");
            }
        }
        /// <summary>
        /// Set true only by the purchase-order branch, together with the bulk-registration and list
        /// flags below.
        /// </summary>
        private bool _purchaseRegisterVisibility;
        #endregion

        #region ProjectCostTransferVisibility
        public bool ProjectCostTransferVisibility
        {
            get
            {
                return _projectCostTransferVisibility;
            }
            set
            {
                if (_projectCostTransferVisibility == value)
                    return;
                _projectCostTransferVisibility = value;
                this.RaisePropertyChanged("ProjectCostTransferVisibility");
            }
        }
        /// <summary>
        /// Shown together with PurchaseRegisterVisibility; its entry, F_1_1, is enabled by the same
        /// IsNewDataPurchase flag as F_1.
        /// </summary>
        private bool _projectCostTransferVisibility;
        #endregion

        #region PurchaseListVisibility
        public bool PurchaseListVisibility
        {
            get
            {
                return _purchaseListVisibility;
            }
            set
            {
                if (_purchaseListVisibility == value)
                    return;
                _purchaseListVisibility = value;
                this.RaisePropertyChanged("PurchaseListVisibility");
            }
        }
        private bool _purchaseListVisibility;
        #endregion

        //新規支払
        #region PaymentConsolidationVisibility
        public bool PaymentConsolidationVisibility
        {
            get
            {
                return _paymentConsolidationVisibility;
            }
            set
            {
                if (_paymentConsolidationVisibility == value)
                    return;
                _paymentConsolidationVisibility = value;
                this.RaisePropertyChanged("PaymentConsolidationVisibility");
            }
        }
        /// <summary>
        /// Set true only by the payment branch, together with PaymentAdviceVisibility and
        /// PaymentListVisibility.
        /// </summary>
        private bool _paymentConsolidationVisibility;
        #endregion

        #region PaymentAdviceVisibility
        public bool PaymentAdviceVisibility
        {
            get
            {
                return _paymentAdviceVisibility;
            }
            set
            {
                if (_paymentAdviceVisibility == value)
                    return;
                _paymentAdviceVisibility = value;
                this.RaisePropertyChanged("PaymentAdviceVisibility");
            }
        }
        private bool _paymentAdviceVisibility;
        #endregion

        //支払一覧
        #region PaymentListVisibility
        public bool PaymentListVisibility
        {
            get
            {
                return _paymentListVisibility;
            }
            set
            {
                if (_paymentListVisibility == value)
                    return;
                _paymentListVisibility = value;
                this.RaisePropertyChanged("PaymentListVisibility");
            }
        }
        private bool _paymentListVisibility;
        #endregion

        //出金
        #region GivingRegisterVisibility
        public bool GivingRegisterVisibility
        {
            get
            {
                return _givingRegisterVisibility;
            }
            set
            {
                if (_givingRegisterVisibility == value)
                    return;
                _givingRegisterVisibility = value;
                this.RaisePropertyChanged("GivingRegisterVisibility");
            }
        }
        /// <summary>
        /// Set true only by the withdrawal branch, together with GivingListVisibility.
        /// </summary>
        private bool _givingRegisterVisibility;
        #endregion
        #region GivingListVisibility
        public bool GivingListVisibility
        {
            get
            {
                return _givingListVisibility;
            }
            set
            {
                if (_givingListVisibility == value)
                    return;
                _givingListVisibility = value;
                this.RaisePropertyChanged("GivingListVisibility");
            }
        }
        private bool _givingListVisibility;
        #endregion

        //履歴          
        #region ElectronicStorageManagementVisibility
        public bool ElectronicStorageManagementVisibility
        {
            get
            {
                return _electronicStorageManagementVisibility;
            }
            set
            {
                if (_electronicStorageManagementVisibility == value)
                    return;
                _electronicStorageManagementVisibility = value;
                this.RaisePropertyChanged("ElectronicStorageManagementVisibility");
            }
        }
        /// <summary>
        /// Set true only by the history branch, where all three history flags are switched on
        /// together.
        /// </summary>
        private bool _electronicStorageManagementVisibility;
        #endregion

        #region MailSendingManagementVisibility
        public bool MailSendingManagementVisibility
        {
            get
            {
                return _mailSendingManagementVisibility;
            }
            set
            {
                if (_mailSendingManagementVisibility == value)
                    return;
                _mailSendingManagementVisibility = value;
                this.RaisePropertyChanged("MailSendingManagementVisibility");
            }
        }
        private bool _mailSendingManagementVisibility;
        #endregion

        #region ElectronicScannerStorageVisibility
        public bool ElectronicScannerStorageVisibility
        {
            get
            {
                return _electronicScannerStorageVisibility;
            }
            set
            {
                if (_electronicScannerStorageVisibility == value)
                    return;
                _electronicScannerStorageVisibility = value;
                this.RaisePropertyChanged("ElectronicScannerStorageVisibility");
            }
        }
        private bool _electronicScannerStorageVisibility;
        #endregion

        //高機能マスタ
        #region OwnCompaniesVisibility
        public bool OwnCompaniesVisibility
        {
            get
            {
                return _ownCompaniesVisibility;
            }
            set
            {
                if (_ownCompaniesVisibility == value)
                    return;
                _ownCompaniesVisibility = value;
                this.RaisePropertyChanged("OwnCompaniesVisibility");
            }
        }
        /// <summary>
        /// Set true only by the masters branch, where all four master flags are switched on
        /// together.
        /// </summary>
        private bool _ownCompaniesVisibility;
        #endregion

        #region SuppliersVisibility
        public bool SuppliersVisibility
        {
            get
            {
                return _suppliersVisibility;
            }
            set
            {
                if (_suppliersVisibility == value)
                    return;
                _suppliersVisibility = value;
                this.RaisePropertyChanged("SuppliersVisibility");
            }
        }
        private bool _suppliersVisibility;
        #endregion

        #region ProductsVisibility
        public bool ProductsVisibility
        {
            get
            {
                return _productsVisibility;
            }
            set
            {
                if (_productsVisibility == value)
                    return;
                _productsVisibility = value;
                this.RaisePropertyChanged("ProductsVisibility");
            }
        }
        private bool _productsVisibility;
        #endregion

        #region NamesVisibility
        public bool NamesVisibility
        {
            get
            {
                return _namesVisibility;
            }
            set
            {
                if (_namesVisibility == value)
                    return;
                _namesVisibility = value;
                this.RaisePropertyChanged("NamesVisibility");
            }
        }
        private bool _namesVisibility;
        #endregion

        //集計表
        #region PredictionVisibility
        public bool PredictionVisibility
        {
            get
            {
                return _predictionVisibility;
            }
            set
            {
                if (_predictionVisibility == value)
                    return;
                _predictionVisibility = value;
                this.RaisePropertyChanged("PredictionVisibility");
            }
        }
        /// <summary>
        /// Set true only by the summary branch, together with AchievementVisibility and
        /// LedgerVisibility.
        /// </summary>
        private bool _predictionVisibility;
        #endregion
        #region AchievementVisibility
        public bool AchievementVisibility
        {
            get
            {
                return _achievementVisibility;
            }
            set
            {
                if (_achievementVisibility == value)
                    return;
                _achievementVisibility = value;
                this.RaisePropertyChanged("AchievementVisibility");
            }
        }
        private bool _achievementVisibility;
        #endregion
        #region LedgerVisibility
        public bool LedgerVisibility
        {
            get
            {
                return _ledgerVisibility;
            }
            set
            {
                if (_ledgerVisibility == value)
                    return;
                _ledgerVisibility = value;
                this.RaisePropertyChanged("LedgerVisibility");
            }
        }
        private bool _ledgerVisibility;
        #endregion

        //その他
        #region CustomerVisibility
        public bool CustomerVisibility
        {
            get
            {
                return _customerVisibility;
            }
            set
            {
                if (_customerVisibility == value)
                    return;
                _customerVisibility = value;
                this.RaisePropertyChanged("CustomerVisibility");
            }
        }
        /// <summary>
        /// Set true only on the default path, reached when the menu name matches none of the
        /// resource titles.
        /// </summary>
        private bool _customerVisibility;
        #endregion
        #region ScheduleVisibility
        public bool ScheduleVisibility
        {
            get
            {
                return _scheduleVisibility;
            }
            set
            {
                if (_scheduleVisibility == value)
                    return;
                _scheduleVisibility = value;
                this.RaisePropertyChanged("ScheduleVisibility");
            }
        }
        private bool _scheduleVisibility;
        #endregion
        #region SystemManagementVisibility
        public bool SystemManagementVisibility
        {
            get
            {
                return _systemManagementVisibility;
            }
            set
            {
                if (_systemManagementVisibility == value)
                    return;
                _systemManagementVisibility = value;
                this.RaisePropertyChanged("SystemManagementVisibility");
            }
        }
        /// <summary>
        /// Turned on by the default path. Its Z_1 slot in IsEnabled is never overwritten, so it
        /// keeps the validity check from the first loop.
        /// </summary>
        private bool _systemManagementVisibility;
        #endregion

        #region RadioButtonSelectedType
        public DashBordDialog RadioButtonSelectedType
        {
            get { return _radioButtonSelectedType; }
            // Has no equality guard, so choosing the same value again still re-runs the
            // next-button check, raises the event and re-queries the command. The next-button
            // update runs before the notification, so IsNextFlag is already set when listeners
            // react. The last step uses _openTabCommand, which is assigned only when
            // OpenTabCommand is read, so that property must have been read before a selection is
            // made.
            set
            {
                _radioButtonSelectedType = value;
                changeNextButtonEnabled();
                RaisePropertyChanged("RadioButtonSelectedType");
                _openTabCommand.RaiseCanExecuteChanged();
            }
        }
        DashBordDialog _radioButtonSelectedType;

        /// <summary>
        /// Member values run from C_1 = 1 to Z_1 = 26 in declaration order and double as IsEnabled
        /// indexes, so inserting a member shifts the values of every later one. Each member's
        /// identifier is also the key passed to IsValidityControl. The default value 0 is not a
        /// member, and changeNextButtonEnabled relies on this.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        /// <summary>
        /// ダッシュボードウィンドウ内全てのEnum文字列を扱う
        /// </summary>
        public enum DashBordDialog
        {
            /// <summary>新規プロジェクト</summary>
            [EnumDisplayName("C_1")]
            C_1 = 1,
            /// <summary>プロジェクト一覧</summary>
            [EnumDisplayName("C_3")]
            C_3,
            /// <summary>新規請求</summary>
            [EnumDisplayName("D_1")]
            D_1,
            /// <summary>請求一覧</summary>
            [EnumDisplayName("D_6_1")]
            D_6_1,
            /// <summary>新規入金</summary>
            [EnumDisplayName("E_2")]
            E_2,
            /// <summary>入金一覧</summary>
            [EnumDisplayName("E_5_1")]
            E_5_1,
            /// <summary>'新規発注'登録（個別） ※F画面</summary>
            [EnumDisplayName("F_1")]
            F_1,
            /// <summary>'新規発注'登録（個別）に属する'外注費'登録（一括）  ※MV画面</summary>
            [EnumDisplayName("F_1_1")]
            F_1_1,
            /// <summary>発注一覧</summary>
            [EnumDisplayName("F_3")]
            F_3,
            /// <summary>支払集計</summary>
            [EnumDisplayName("G_1")]
            G_1,
            /// <summary>支払通知一覧</summary>
            [EnumDisplayName("G_6_1")]
            G_6_1,
            /// <summary>新規出金</summary>
            [EnumDisplayName("H_2")]
            H_2,
            /// <summary>出金一覧</summary>
            [EnumDisplayName("H_3_1")]
            H_3_1,
            /// <summary>電子帳簿スキャナ保存管理 ※履歴</summary>
            [EnumDisplayName("M_1")]
            M_1,
            /// <summary>送信済一覧 ※履歴</summary>
            [EnumDisplayName("M_4")]
            M_4,
            /// <summary>電子取引の電子保存一覧 ※履歴</summary>
            [EnumDisplayName("M_5")]
            M_5,
            /// <summary>自社マスタ</summary>
            [EnumDisplayName("Y_1")]
            Y_1,
            /// <summary>取引先マスタ</summary>
            [EnumDisplayName("Y_2")]
            Y_2,
            /// <summary>商品マスタ</summary>
            [EnumDisplayName("Y_4")]
            Y_4,
            /// <summary>名称マスタ</summary>
            [EnumDisplayName("Y_5")]
            Y_5,
            /// <summary>予実集計表</summary>
            [EnumDisplayName("I")]
            I,
            /// <summary>実績集計表</summary>
            [EnumDisplayName("J")]
            J,
            /// <summary>台帳</summary>
            [EnumDisplayName("K")]
            K,
            /// <summary>顧客</summary>
            [EnumDisplayName("V")]
            V,
            /// <summary>予定表</summary>
            [EnumDisplayName("X_1")]
            X_1,
            /// <summary>システム管理</summary>
            [EnumDisplayName("Z_1")]
            Z_1,
        }

        #endregion

        #region CloseCommand
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first read and reused afterwards. Running it goes through the
                // overridden DialogClose below, so the return code becomes 9.
                if (_closeCommand == null)

                    _closeCommand = new ViewModelCommand(
                        () =>
                        {
                            this.DialogClose(SystemSettingEnum.ReturnType.Close);
                        });
                return _closeCommand;
            }
        }
        private ViewModelCommand _closeCommand;
        #endregion
        public override void DialogClose(SystemSettingEnum.ReturnType param = SystemSettingEnum.ReturnType.Close)
        {
            // The value is written before handing off to the base close, so it is already in place
            // when the base close runs. Every close that goes through this method sets 9, whatever
            // ReturnType is passed.
            this.ReturnModel.ReturnCode = 9;
            base.DialogClose(param);
        }

        #region OpenTabCommand
        public ViewModelCommand OpenTabCommand
        {
            get
            {

                // Each read builds a new command and stores it in _openTabCommand, replacing the
                // previous instance. Running it sets ReturnCode 0 and asks the view to close
                // through a Livet WindowActionMessage with key "Close", without calling
                // DialogClose itself.
                _openTabCommand = new ViewModelCommand(
                    () =>
                    {
                        this.ReturnModel.ReturnCode = 0;
                        Messenger.Raise(new Livet.Messaging.Windows.WindowActionMessage(Livet.Messaging.Windows.WindowAction.Close, "Close"));
                    });
                return _openTabCommand;
            }
        }
        private ViewModelCommand _openTabCommand;
        #endregion

        /// <summary>ラジオボタン(%Enum 明細種別%)の変更時に'次へ'ボタンを使用可能にする</summary>
        private void changeNextButtonEnabled()
        {
            // The field defaults to 0, which is not a member because C_1 = 1, so this test fails
            // before any entry is chosen. When the test fails, IsNextFlag is left as it is rather
            // than cleared.
            if (Enum.IsDefined(typeof(DashBordDialog), this._radioButtonSelectedType))
            {
                this.IsNextFlag = true;
            }
        }
    }
}
