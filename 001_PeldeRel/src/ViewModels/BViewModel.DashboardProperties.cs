/*
 * Holds the commands and bindable properties of a dashboard view model. The commands start
 * loading, reloading, searching and price recalculation, mostly on thread-pool tasks guarded by
 * the shared IsBusy flag. The properties hold the data-model objects, amounts, chart rows and the
 * permission and visibility flags. Loading runs only while _IsInitialized is false, and reload
 * goes back to fetching company information when that information or its operation start date is
 * missing. The tax toggles cascade from the project side to the order side, visibility toggles are
 * saved on every real change, and the period year text and date properties keep each other in step
 * through pairs of reentrancy flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

//Livet
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.Threading.Tasks;
using PeldeRel.Helpers;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels {
    public partial class BViewModel : Infrastructures.ViewModelBase {

        #region 移行処理

        #region LoadedCommand

        /// <summary>
        /// Created on first read and cached in _LoadedCommand, so every binding receives the same
        /// command instance. The handler does nothing while IsBusy is true or once _IsInitialized
        /// is set. It leaves IsBusy true for the background work it starts.
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand {
            get {
                return _LoadedCommand ?? (
                    _LoadedCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (IsBusy || _IsInitialized) return;
                        // NewsSearch runs synchronously on the calling thread before any flag is
                        // set, so it finishes before any background task is queued.
                        NewsSearch();
                        // _IsInitialized is set before the tasks start, so a later Loaded call is
                        // ignored even after IsBusy has been cleared.
                        _IsInitialized = true;
                        IsBusy = true;

                        // Reset before either task is started, so the second task cannot read a
                        // true value left over from an earlier fetch. The two tasks run
                        // concurrently with no ordering between them, and this flag is the only
                        // shared state visible between them.
                        _IsCompletedOwnCompanies = false;
                        Task.Run(() => {
                            GetOwnCompanies();
                        });
                        Task.Run(() => {
                            WaitingCompleteGetOwnCompanies();
                        });

                        //更新日付的な物の一番古い物がこれ
                        Task.Run(() => {
                            // Started without awaiting, like the other tasks, so it runs in
                            // parallel with the company-information fetch and nothing here waits
                            // for it.
                            CheckCapacity();
                        });

                        Task.Run(() => {
                            // The task returned by Task.Run is discarded, so the handler neither
                            // waits for CheckDownload nor sees its result or any exception it
                            // throws.
                            return CheckDownload();
                        });

                        // Runs on the calling thread right after the tasks are queued, so it
                        // cannot rely on any of their results.
                        CheckExcelInstanceMessage();
                    })
                );
            }
        }
        #endregion
        #region ReloadCommand
        /// <summary>
        /// Ignored while IsBusy is true. Otherwise it sets IsBusy and either refetches company
        /// information or reloads the dashboard data.
        /// </summary>
        public Livet.Commands.ViewModelCommand ReloadCommand {
            get {
                return _ReloadCommand ?? (
                    _ReloadCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        IsBusy = true;

                        // With no company information, or with no operation start date in it,
                        // there is no period to load. The company-information fetch and its
                        // waiting task are restarted exactly as on load, and the data reload is
                        // skipped.
                        if (_m_own_companies == null || !_m_own_companies.operation_date_start.HasValue)
                        {
                            _IsCompletedOwnCompanies = false;
                            Task.Run(() => {
                                GetOwnCompanies();
                            });
                            Task.Run(() => {
                                WaitingCompleteGetOwnCompanies();
                            });
                            // Returns with IsBusy still true, leaving it to the restarted work.
                            return;
                        }

                        // Not awaited: ReloadAsync hands control back to this handler at its first
                        // await, so the command returns while GetData is still running.
                        ReloadAsync();
                    })
                );
            }
        }

        /// <summary>
        /// Declared async void so the command handler can start it without awaiting. Exceptions
        /// thrown after its await do not reach the caller.
        /// </summary>
        private async void ReloadAsync()
        {
            // Repeats the command's check. On failure it disables the period and tax toggles and
            // releases IsBusy, so the user can run the command again.
            if (_m_own_companies == null || !_m_own_companies.operation_date_start.HasValue)
            {
                // The IsProjectTaxIncludedEnabled setter already copies its value to
                // IsOrderTaxIncludedEnabled, so the next line reassigns a value that is already in
                // place.
                IsProjectTaxIncludedEnabled = false;
                IsOrderTaxIncludedEnabled = false;
                IsPeriodEnabled = false;
                IsBusy = false;
                return;
            }

            // DisplayDateStart becomes January 1 of _OperationDateStartYear. A year outside 1 to
            // 9999 would make the DateTime constructor throw ArgumentOutOfRangeException.
            DisplayDateStart = new DateTime(_OperationDateStartYear, 1, 1);
            var isErrorPeriod = false;
            // The period check runs once, on this thread, before the background work. The same
            // result goes to both InitializeCompletedGetData and GetData, so the two cannot
            // disagree about whether the period is in error.
            isErrorPeriod = IsErrorPeriod();

            InitializeCompletedGetData(isErrorPeriod);
            // As above, this one assignment also enables the order toggle through the cascade.
            IsProjectTaxIncludedEnabled = true;
            IsOrderTaxIncludedEnabled = true;
            IsPeriodEnabled = true;

            // Stamped with the local time at the start of the reload, not when GetData finishes.
            // The format gives a zero-padded year, month and day and a 24-hour hour and minute.
            LastUpdate = $"最終更新日 {DateTime.Now.ToString("yyyy年MM月dd日 HH時mm分")}";

            // GetData runs on the thread pool and is awaited, so the UI thread stays free. The
            // method ends after GetData without clearing IsBusy itself.
            await Task.Run(() =>
            {
                GetData(isErrorPeriod);
            });

        }

        #endregion

        #region ProjectPriceSwitchTaxCommand


        /// <summary>
        /// ProjectPriceSwitchTaxCommand
        /// </summary>
        public Livet.Commands.ViewModelCommand ProjectPriceSwitchTaxCommand
        {
            // Recomputes the project price synchronously on the calling thread. Like the order
            // switch, it skips while busy but does not set IsBusy, unlike SearchCommand.
            get
            {
                return _ProjectPriceSwitchTaxCommand ?? (
                    _ProjectPriceSwitchTaxCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        SetProjectPrice();
                    })
                );
            }
        }

        #endregion

        #region OrderPriceSwitchTaxCommand


        /// <summary>
        /// OrderPriceSwitchTaxCommand
        /// </summary>
        public Livet.Commands.ViewModelCommand OrderPriceSwitchTaxCommand
        {
            // Same pattern as the project switch, applied to the order price through
            // SetOrderPrice.
            get
            {
                return _OrderPriceSwitchTaxCommand ?? (
                    _OrderPriceSwitchTaxCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        SetOrderPrice();
                    })
                );
            }
        }
        #endregion


        #region SearchCommand

        public Livet.Commands.ViewModelCommand SearchCommand {
            get {
                return _SearchCommand ?? (
                    _SearchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // IsBusy is set on the calling thread before the task is queued, so a
                        // second click that arrives before Search starts is already rejected.
                        if (IsBusy) return;
                        IsBusy = true;
                        Task.Run(() => {
                            Search();
                        });
                    })
                );
            }
        }
        #endregion

        #region ProjectListStatusCommand


        /// <summary>
        /// 案件状況一覧コマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand ProjectListStatusCommand {
            get {
                if (_projectListStatusCommand == null) {
                    // Built with a can-execute delegate. Execution is allowed only when
                    // IsExistsAuthorityProjectEstimate is true and
                    // ControlAuthority.IsValidityControl returns true for listWindowName. The
                    // delegate is evaluated each time the command's availability is queried, so it
                    // reflects the flag's value at that moment.
                    _projectListStatusCommand = new Livet.Commands.ViewModelCommand(
                        ProjectListStatusSearch,
                        () =>
                            IsExistsAuthorityProjectEstimate
                                && ControlAuthority.IsValidityControl(
                                    listWindowName
                                ) == true
                    );
                }

                return _projectListStatusCommand;
            }
        }

        #endregion

        #region BillingListNotBillingCommand


        /// <summary>
        /// 未請求請求状況一覧コマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand BillingListNotBillingCommand {
            get {
                if (_billingListNotBillingCommand == null) {
                    // Same shape as the project-list command, gated on
                    // IsExistsAuthorityProjectInvoice and on the listWindowNameD control.
                    _billingListNotBillingCommand = new Livet.Commands.ViewModelCommand(
                        BillingListSearchNotBilling,
                        () =>
                            IsExistsAuthorityProjectInvoice
                                && ControlAuthority.IsValidityControl(
                                    listWindowNameD
                                ) == true
                    );
                }

                return _billingListNotBillingCommand;
            }
        }
        #endregion

        #region PurchaseListStatusCommand


        /// <summary>
        /// 請求書一覧状況一覧コマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand PurchaseListStatusCommand {
            get {
                if (_purchaseListStatusCommand == null) {
                    // Gated on IsExistsAuthorityOrderIssue and on the control key F_3. The key is
                    // given as a literal, while the other two list commands use fields.
                    _purchaseListStatusCommand = new Livet.Commands.ViewModelCommand(
                        PurchaseListStatusSearch,
                        () =>
                            IsExistsAuthorityOrderIssue
                                && ControlAuthority.IsValidityControl(
                                    "F_3"
                                ) == true
                    );
                }

                return _purchaseListStatusCommand;
            }
        }

        #endregion

        #region Open_R_4_Command
        public Livet.Commands.ViewModelCommand Open_R_4_Command {
            get {
                // Opens the J_1_4 window with no busy check and no can-execute condition, so it
                // can run at any time, including during a load.
                return _Open_R_4_Command ?? (
                    _Open_R_4_Command = new Livet.Commands.ViewModelCommand(() =>
                    {
                        OpenWindow("J_1_4");
                    })
                );
            }
        }
        #endregion

        #endregion

        #region IsVisibilityNews

        /// <summary>
        /// An unchanged value returns early, so the settings are saved only on a real change. On a
        /// change the user setting is written and SettingManager.Save runs before the change
        /// notification. The other visibility toggles below follow the same pattern, each with its
        /// own setting field.
        /// </summary>
        public bool IsVisibilityNews {
            get { return _IsVisibilityNews; }
            set {
                if (_IsVisibilityNews == value) return;
                _IsVisibilityNews = value;
                SettingManager.Config.UserInfo.visibility_news = value;
                SettingManager.Save();
                RaisePropertyChanged("IsVisibilityNews");
            }
        }
        #endregion

        #region IsVisibilityNavigater

        public bool IsVisibilityNavigater {
            get { return _IsVisibilityNavigater; }
            set {
                if (_IsVisibilityNavigater == value) return;
                _IsVisibilityNavigater = value;
                // Stored under visibility_navi, a name that differs from the property's own.
                SettingManager.Config.UserInfo.visibility_navi = value;
                SettingManager.Save();
                RaisePropertyChanged("IsVisibilityNavigater");
            }
        }
        #endregion

        #region IsVisibilityTarget

        public bool IsVisibilityTarget {
            get { return _IsVisibilityTarget; }
            set {
                if (_IsVisibilityTarget == value) return;
                _IsVisibilityTarget = value;
                SettingManager.Config.UserInfo.visibility_target = value;
                SettingManager.Save();
                RaisePropertyChanged("IsVisibilityTarget");
            }
        }
        #endregion

        #region IsVisibilityTargetBudget

        public bool IsVisibilityTargetBudget {
            get { return _IsVisibilityTargetBudget; }
            set {
                if (_IsVisibilityTargetBudget == value) return;
                _IsVisibilityTargetBudget = value;
                SettingManager.Config.UserInfo.visibility_target_budget = value;
                SettingManager.Save();
                RaisePropertyChanged("IsVisibilityTargetBudget");
            }
        }
        #endregion

        #region IsVisibilitySalesTotal

        public bool IsVisibilitySalesTotal {
            get { return _IsVisibilitySalesTotal; }
            set {
                if (_IsVisibilitySalesTotal == value) return;
                _IsVisibilitySalesTotal = value;
                SettingManager.Config.UserInfo.visibility_salesTotal = value;
                SettingManager.Save();
                RaisePropertyChanged("IsVisibilitySalesTotal");
            }
        }
        #endregion

        #region IsNotExistsAuthorityValue
        /// <summary>
        /// Always returns "-". With no setter and no backing field, it never raises a change
        /// notification.
        /// </summary>
        public string IsNotExistsAuthorityValue {
            get {
                return "-";
            }
        }
        #endregion

        #region IsExistsAuthorityProjectEstimate

        /// <summary>
        /// Unlike the visibility toggles, these authority setters have no equality check, so every
        /// assignment raises PropertyChanged even when the value is unchanged. This flag is also
        /// read by ProjectListStatusCommand's can-execute delegate.
        /// </summary>
        public Boolean IsExistsAuthorityProjectEstimate {
            get { return _IsExistsAuthorityProjectEstimate; }
            set {
                _IsExistsAuthorityProjectEstimate = value;
                RaisePropertyChanged("IsExistsAuthorityProjectEstimate");
            }
        }
        #endregion

        #region IsExistsAuthorityProjectInvoice

        /// <summary>
        /// Also read by BillingListNotBillingCommand's can-execute delegate.
        /// </summary>
        public Boolean IsExistsAuthorityProjectInvoice {
            get { return _IsExistsAuthorityProjectInvoice; }
            set {
                _IsExistsAuthorityProjectInvoice = value;
                RaisePropertyChanged("IsExistsAuthorityProjectInvoice");
            }
        }
        #endregion

        #region IsExistsAuthorityOrder

        public Boolean IsExistsAuthorityOrder {
            get { return _IsExistsAuthorityOrder; }
            set {
                _IsExistsAuthorityOrder = value;
                RaisePropertyChanged("IsExistsAuthorityOrder");
            }
        }
        #endregion

        #region IsExistsAuthorityOrderIssue

        /// <summary>
        /// Also read by PurchaseListStatusCommand's can-execute delegate.
        /// </summary>
        public Boolean IsExistsAuthorityOrderIssue {
            get { return _IsExistsAuthorityOrderIssue; }
            set {
                _IsExistsAuthorityOrderIssue = value;
                RaisePropertyChanged("IsExistsAuthorityOrderIssue");
            }
        }
        #endregion

        #region IsExistsAuthoritySalesGoal

        public Boolean IsExistsAuthoritySalesGoal {
            get { return _IsExistsAuthoritySalesGoal; }
            set {
                _IsExistsAuthoritySalesGoal = value;
                RaisePropertyChanged("IsExistsAuthoritySalesGoal");
            }
        }
        #endregion

        #region IsExistsAuthoritySales

        public Boolean IsExistsAuthoritySales {
            get { return _IsExistsAuthoritySales; }
            set {
                _IsExistsAuthoritySales = value;
                RaisePropertyChanged("IsExistsAuthoritySales");
            }
        }
        #endregion

        #region IsExistsAuthoritySalesProfitCase1

        public Boolean IsExistsAuthoritySalesProfitCase1 {
            get { return _IsExistsAuthoritySalesProfitCase1; }
            set {
                _IsExistsAuthoritySalesProfitCase1 = value;
                RaisePropertyChanged("IsExistsAuthoritySalesProfitCase1");
            }
        }
        #endregion

        #region IsExistsAuthoritySalesProfitCase2

        public Boolean IsExistsAuthoritySalesProfitCase2 {
            get { return _IsExistsAuthoritySalesProfitCase2; }
            set {
                _IsExistsAuthoritySalesProfitCase2 = value;
                RaisePropertyChanged("IsExistsAuthoritySalesProfitCase2");
            }
        }
        #endregion

        #region IsExistsAuthoritySalesProfitCase3

        /// <summary>
        /// 売上の権限を持っているかついずれかの売上合計の権限がある場合
        /// </summary>
        public Boolean IsExistsAuthoritySalesProfitCase3 {
            get { return _IsExistsAuthoritySalesProfitCase3; }
            set {
                _IsExistsAuthoritySalesProfitCase3 = value;
                RaisePropertyChanged("IsExistsAuthoritySalesProfitCase3");
            }
        }
        #endregion

        #region IsExistsAuthorityCredit

        public Boolean IsExistsAuthorityCredit {
            get { return _IsExistsAuthorityCredit; }
            set {
                _IsExistsAuthorityCredit = value;
                RaisePropertyChanged("IsExistsAuthorityCredit");
            }
        }
        #endregion

        #region IsExistsAuthorityCreditReceive

        public Boolean IsExistsAuthorityCreditReceive {
            get { return _IsExistsAuthorityCreditReceive; }
            set {
                _IsExistsAuthorityCreditReceive = value;
                RaisePropertyChanged("IsExistsAuthorityCreditReceive");
            }
        }
        #endregion

        #region IsExistsAuthorityCostOrder

        public Boolean IsExistsAuthorityCostOrder {
            get { return _IsExistsAuthorityCostOrder; }
            set {
                _IsExistsAuthorityCostOrder = value;
                RaisePropertyChanged("IsExistsAuthorityCostOrder");
            }
        }
        #endregion

        #region IsExistsAuthorityCostPurchasing

        public Boolean IsExistsAuthorityCostPurchasing {
            get { return _IsExistsAuthorityCostPurchasing; }
            set {
                _IsExistsAuthorityCostPurchasing = value;
                RaisePropertyChanged("IsExistsAuthorityCostPurchasing");
            }
        }
        #endregion

        #region IsExistsAuthorityCost

        public Boolean IsExistsAuthorityCost {
            get { return _IsExistsAuthorityCost; }
            set {
                _IsExistsAuthorityCost = value;
                RaisePropertyChanged("IsExistsAuthorityCost");
            }
        }
        #endregion

        #region IsExistsAuthorityBudgetChart

        public Boolean IsExistsAuthorityBudgetChart {
            get { return _IsExistsAuthorityBudgetChart; }
            set {
                _IsExistsAuthorityBudgetChart = value;
                RaisePropertyChanged("IsExistsAuthorityBudgetChart");
            }
        }
        #endregion

        #region IsExistsAuthoritySalesChart

        public Boolean IsExistsAuthoritySalesChart {
            get { return _IsExistsAuthoritySalesChart; }
            set {
                _IsExistsAuthoritySalesChart = value;
                RaisePropertyChanged("IsExistsAuthoritySalesChart");
            }
        }
        #endregion




        #region Basis(DataModel) SandBoxにて使用してください

        /// <summary>
        /// Stores whatever object is assigned, including null, and notifies. The data-model
        /// properties below follow the same pattern unless noted otherwise.
        /// </summary>
        public DashboardBasis Basis {
            get { return _Basis; }
            set {
                _Basis = value;
                RaisePropertyChanged("Basis");
            }
        }

        #endregion




        #region ProjectEstimate(DataModel) 案件の見積り状況

        public DashboardProjectEstimate ProjectEstimate {
            get { return _ProjectEstimate; }
            set {
                _ProjectEstimate = value;

                RaisePropertyChanged("ProjectEstimate");
            }
        }
        #endregion



        #region ProjectTaxIncluded
        /// <summary>
        /// Changing this recomputes the project price and then copies the value to
        /// OrderTaxIncluded, whose setter recomputes the order price, so one toggle switches both.
        /// Setting OrderTaxIncluded directly leaves this property unchanged. There is no equality
        /// check, so assigning the same value still recomputes both prices.
        /// </summary>
        public bool ProjectTaxIncluded {
            get { return _ProjectTaxIncluded; }
            set {
                _ProjectTaxIncluded = value;
                RaisePropertyChanged("ProjectTaxIncluded");
                // Runs after the field is stored, so SetProjectPrice sees the new setting.
                SetProjectPrice();
                OrderTaxIncluded = value;
            }
        }
        #endregion

        #region IsProjectTaxIncludedEnabled
        /// <summary>
        /// Cascades to IsOrderTaxIncludedEnabled so the two toggles are enabled or disabled
        /// together. The order toggle can still be set on its own afterwards.
        /// </summary>
        public bool IsProjectTaxIncludedEnabled {
            get { return _IsProjectTaxIncludedEnabled; }
            set {
                _IsProjectTaxIncludedEnabled = value;
                RaisePropertyChanged("IsProjectTaxIncludedEnabled");
                IsOrderTaxIncludedEnabled = value;
            }
        }
        #endregion

        #region EstimatingPrice
        public decimal EstimatingPrice {
            get { return _EstimatingPrice; }
            set {
                _EstimatingPrice = value;
                RaisePropertyChanged("EstimatingPrice");
            }
        }
        #endregion

        #region ExpiredEstimatePrice
        public decimal ExpiredEstimatePrice {
            get { return _ExpiredEstimatePrice; }
            set {
                _ExpiredEstimatePrice = value;
                RaisePropertyChanged("ExpiredEstimatePrice");
            }
        }
        #endregion




        #region ProjectInvoice(DataModel) 案件の請求状況

        public DashboardProjectInvoice ProjectInvoice {
            get { return _ProjectInvoice; }
            set {
                _ProjectInvoice = value;

                RaisePropertyChanged("ProjectInvoice");
            }
        }
        #endregion

        #region IsLastMonthUnbilled

        /// <summary>
        /// Also sets the inverse IsLastMonthUnbilledNot, whose notification is raised before this
        /// one. Setting IsLastMonthUnbilledNot directly does not update this property, so the pair
        /// stays consistent only when written through here.
        /// </summary>
        public Boolean IsLastMonthUnbilled {
            get { return _IsLastMonthUnbilled; }
            set {
                _IsLastMonthUnbilled = value;
                IsLastMonthUnbilledNot = !_IsLastMonthUnbilled;
                RaisePropertyChanged("IsLastMonthUnbilled");
            }
        }
        #endregion

        #region IsLastMonthUnbilledNot
        public Boolean IsLastMonthUnbilledNot {
            get { return _IsLastMonthUnbilledNot; }
            set {
                _IsLastMonthUnbilledNot = value;
                RaisePropertyChanged("IsLastMonthUnbilledNot");
            }
        }
        #endregion

        #region LastMonthUnbilledBilling

        public decimal LastMonthUnbilledBilling {
            get { return _LastMonthUnbilledBilling; }
            set {
                _LastMonthUnbilledBilling = value;
                RaisePropertyChanged("LastMonthUnbilledBilling");
            }
        }
        #endregion

        #region IsThisMonthUnbilled
        /// <summary>
        /// Has no inverse companion, unlike the last-month flag.
        /// </summary>
        public Boolean IsThisMonthUnbilled {
            get { return _IsThisMonthUnbilled; }
            set {
                _IsThisMonthUnbilled = value;
                RaisePropertyChanged("IsThisMonthUnbilled");
            }
        }
        #endregion

        #region ThisMonthUnbilledPrice

        public decimal ThisMonthUnbilledPrice {
            get { return _ThisMonthUnbilledPrice; }
            set {
                _ThisMonthUnbilledPrice = value;
                RaisePropertyChanged("ThisMonthUnbilledPrice");
            }
        }
        #endregion


        #region OrderPayment(DataModel) 発注の支払い状況

        public DashboardOrderPayment OrderPayment {
            get { return _OrderPayment; }
            set {
                _OrderPayment = value;

                RaisePropertyChanged("OrderPayment");
            }
        }
        #endregion

        #region OrderTaxIncluded
        public bool OrderTaxIncluded {
            get { return _OrderTaxIncluded; }
            set {
                _OrderTaxIncluded = value;
                RaisePropertyChanged("OrderTaxIncluded");
                SetOrderPrice();
            }
        }
        #endregion  

        #region IsOrderTaxIncludedEnabled
        public bool IsOrderTaxIncludedEnabled {
            get { return _IsOrderTaxIncludedEnabled; }
            set {
                _IsOrderTaxIncludedEnabled = value;
                RaisePropertyChanged("IsOrderTaxIncludedEnabled");
            }
        }
        #endregion  

        #region IsLastMonthUnpaid

        /// <summary>
        /// Same inverse-pair rule as IsLastMonthUnbilled, applied to IsLastMonthUnpaidNot.
        /// </summary>
        public Boolean IsLastMonthUnpaid {
            get { return _IsLastMonthUnpaid; }
            set {
                _IsLastMonthUnpaid = value;
                IsLastMonthUnpaidNot = !_IsLastMonthUnpaid;
                RaisePropertyChanged("IsLastMonthUnpaid");
            }
        }
        #endregion

        #region IsLastMonthUnpaidNot
        public Boolean IsLastMonthUnpaidNot {
            get { return _IsLastMonthUnpaidNot; }
            set {
                _IsLastMonthUnpaidNot = value;
                RaisePropertyChanged("IsLastMonthUnpaidNot");
            }
        }
        #endregion

        #region LastMonthUnpaidPayment

        public decimal LastMonthUnpaidPayment {
            get { return _LastMonthUnpaidPayment; }
            set {
                _LastMonthUnpaidPayment = value;
                RaisePropertyChanged("LastMonthUnpaidPayment");
            }
        }
        #endregion

        #region IsThisMonthUnpaid

        public Boolean IsThisMonthUnpaid {
            get { return _IsThisMonthUnpaid; }
            set {
                _IsThisMonthUnpaid = value;
                RaisePropertyChanged("IsThisMonthUnpaid");
            }
        }
        #endregion

        #region ThisMonthUnpaidPrice

        public decimal ThisMonthUnpaidPrice {
            get { return _ThisMonthUnpaidPrice; }
            set {
                _ThisMonthUnpaidPrice = value;
                RaisePropertyChanged("ThisMonthUnpaidPrice");
            }
        }
        #endregion



        #region OrderOrder(DataModel) 注文書発行状況

        public DashboardOrderOrder OrderOrder {
            get { return _OrderOrder; }
            set {
                _OrderOrder = value;

                RaisePropertyChanged("OrderOrder");
            }
        }
        #endregion

        #region IsUnissuedPurchaseOrder

        /// <summary>
        /// Same inverse-pair rule, applied to IsUnissuedPurchaseOrderNot.
        /// </summary>
        public Boolean IsUnissuedPurchaseOrder {
            get { return _IsUnissuedPurchaseOrder; }
            set {
                _IsUnissuedPurchaseOrder = value;
                IsUnissuedPurchaseOrderNot = !_IsUnissuedPurchaseOrder;
                RaisePropertyChanged("IsUnissuedPurchaseOrder");
            }
        }
        #endregion

        #region IsUnissuedPurchaseOrderNot
        public Boolean IsUnissuedPurchaseOrderNot {
            get { return _IsUnissuedPurchaseOrderNot; }
            set {
                _IsUnissuedPurchaseOrderNot = value;
                RaisePropertyChanged("IsUnissuedPurchaseOrderNot");
            }
        }
        #endregion

        #region UnissuedPurchaseOrderPrice

        public decimal UnissuedPurchaseOrderPrice {
            get { return _UnissuedPurchaseOrderPrice; }
            set {
                _UnissuedPurchaseOrderPrice = value;
                RaisePropertyChanged("UnissuedPurchaseOrderPrice");
            }
        }
        #endregion



        #region SalesSalesCost(DataModel) 売上原価売上

        public DashboardSalesSalesCost SalesSalesCost {
            get { return _SalesSalesCost; }
            set {
                _SalesSalesCost = value;

                RaisePropertyChanged("SalesSalesCost");
            }
        }
        #endregion



        #region SalesSalesTotal(DataModel) 売上原価合計

        public DashboardSalesSalesTotal SalesSalesTotal {
            get { return _SalesSalesTotal; }
            set {
                _SalesSalesTotal = value;
                // The setter dereferences the incoming object, so the value must not be null. Its
                // this_term_achievement_rate is replaced with the Null2Zero result before the
                // notification is raised.
                _SalesSalesTotal.this_term_achievement_rate = Null2Zero(_SalesSalesTotal.this_term_achievement_rate);

                RaisePropertyChanged("SalesSalesTotal");
            }
        }
        #endregion




        #region CreditAccountsReceivable(DataModel) 売掛金状況

        public DashboardCreditAccountsReceivable CreditAccountsReceivable {
            get { return _CreditAccountsReceivable; }
            set {
                _CreditAccountsReceivable = value;

                RaisePropertyChanged("CreditAccountsReceivable");
            }
        }
        #endregion

        #region ReceivableClosingDate

        public string ReceivableClosingDate {
            get { return _ReceivableClosingDate; }
            set {
                _ReceivableClosingDate = value;
                RaisePropertyChanged("ReceivableClosingDate");
            }
        }
        #endregion




        #region CreditAccountsPayable(DataModel) 買掛金状況

        public DashboardCreditAccountsPayable CreditAccountsPayable {
            get { return _CreditAccountsPayable; }
            set {
                _CreditAccountsPayable = value;

                RaisePropertyChanged("CreditAccountsPayable");
            }
        }
        #endregion

        #region PayableClosingDate

        public string PayableClosingDate {
            get { return _PayableClosingDate; }
            set {
                _PayableClosingDate = value;
                RaisePropertyChanged("PayableClosingDate");
            }
        }
        #endregion




        #region CostOrder(DataModel) 発注原価状況

        public DashboardCostOrder CostOrder {
            get { return _CostOrder; }
            set {
                _CostOrder = value;

                RaisePropertyChanged("CostOrder");
            }
        }
        #endregion

        #region CostPurchasing(DataModel) 仕入原価状況

        public DashboardCostPurchasing CostPurchasing {
            get { return _CostPurchasing; }
            set {
                _CostPurchasing = value;

                RaisePropertyChanged("CostPurchasing");
            }
        }
        #endregion

        #region CostCost(DataModel) 原価合計

        public DashboardCostCost CostCost {
            get { return _CostCost; }
            set {
                _CostCost = value;
                // Same rule as SalesSalesTotal: a non-null value is required, and
                // this_term_gross_profit_achievement_rate is passed through Null2Zero before
                // notifying.
                _CostCost.this_term_gross_profit_achievement_rate = Null2Zero(_CostCost.this_term_gross_profit_achievement_rate);

                RaisePropertyChanged("CostCost");
            }
        }
        #endregion




        #region BudgetMonthlyChartData

        public List<CategoryDataPoint> BudgetMonthlyChartData {
            get { return _BudgetMonthlyChartData; }
            set {
                _BudgetMonthlyChartData = value;
                RaisePropertyChanged("BudgetMonthlyChartData");
            }
        }
        #endregion

        #region 月別グラフのグリッドの値

        #region BudgetMonthlyGridMonths
        /// <summary>
        /// Swapping the months row also raises twelve display names,
        /// DispBudgetMonthlyGridMonthsCol0 through Col11, one per monthly column, so every column
        /// binding re-reads. A new column needs its own line here.
        /// </summary>
        public ChartGridData BudgetMonthlyGridMonths {
            get { return _BudgetMonthlyGridMonths; }
            set {
                _BudgetMonthlyGridMonths = value;
                RaisePropertyChanged("BudgetMonthlyGridMonths");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol0");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol1");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol2");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol3");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol4");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol5");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol6");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol7");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol8");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol9");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol10");
                RaisePropertyChanged("DispBudgetMonthlyGridMonthsCol11");
            }
        }
        #endregion

        #region BudgetMonthlyGridBudgets

        /// <summary>
        /// Same twelve-column notification set for the budgets row.
        /// </summary>
        public ChartGridData BudgetMonthlyGridBudgets {
            get { return _BudgetMonthlyGridBudgets; }
            set {
                _BudgetMonthlyGridBudgets = value;
                RaisePropertyChanged("BudgetMonthlyGridBudgets");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol0");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol1");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol2");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol3");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol4");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol5");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol6");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol7");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol8");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol9");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol10");
                RaisePropertyChanged("DispBudgetMonthlyGridBudgetsCol11");
            }
        }
        #endregion

        #region BudgetMonthlyGridResults

        /// <summary>
        /// Same twelve-column notification set for the results row.
        /// </summary>
        public ChartGridData BudgetMonthlyGridResults {
            get { return _BudgetMonthlyGridResults; }
            set {
                _BudgetMonthlyGridResults = value;
                RaisePropertyChanged("BudgetMonthlyGridResults");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol0");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol1");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol2");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol3");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol4");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol5");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol6");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol7");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol8");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol9");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol10");
                RaisePropertyChanged("DispBudgetMonthlyGridResultsCol11");
            }
        }
        #endregion

        #endregion




        #region BudgetThisMonthChartData

        public List<CategoryDataPoint> BudgetThisMonthChartData {
            get { return _BudgetThisMonthChartData; }
            set {
                _BudgetThisMonthChartData = value;
                RaisePropertyChanged("BudgetThisMonthChartData");
            }
        }
        #endregion

        #region 当月のグリッドの値

        #region BudgetThisMonthGridMonths
        /// <summary>
        /// The this-month grid raises a single display name per row instead of numbered columns.
        /// </summary>
        public ChartGridData BudgetThisMonthGridMonths {
            get { return _BudgetThisMonthGridMonths; }
            set {
                _BudgetThisMonthGridMonths = value;
                RaisePropertyChanged("BudgetThisMonthGridMonths");
                RaisePropertyChanged("DispBudgetThisMonthGridMonths");
            }
        }
        #endregion

        #region BudgetThisMonthGridBudgets

        public ChartGridData BudgetThisMonthGridBudgets {
            get { return _BudgetThisMonthGridBudgets; }
            set {
                _BudgetThisMonthGridBudgets = value;
                RaisePropertyChanged("BudgetThisMonthGridBudgets");
                RaisePropertyChanged("DispBudgetThisMonthGridBudgets");
            }
        }
        #endregion

        #region BudgetThisMonthGridResults

        public ChartGridData BudgetThisMonthGridResults {
            get { return _BudgetThisMonthGridResults; }
            set {
                _BudgetThisMonthGridResults = value;
                RaisePropertyChanged("BudgetThisMonthGridResults");
                RaisePropertyChanged("DispBudgetThisMonthGridResults");
            }
        }
        #endregion

        #endregion




        #region BudgetYearlyChartData

        public List<CategoryDataPoint> BudgetYearlyChartData {
            get { return _BudgetYearlyChartData; }
            set {
                _BudgetYearlyChartData = value;
                RaisePropertyChanged("BudgetYearlyChartData");
            }
        }
        #endregion

        #region 年別グラフのグリッドの値

        #region BudgetYearlyGridYears
        /// <summary>
        /// The yearly rows raise three column names, Col0 to Col2, in this setter and in the two
        /// below.
        /// </summary>
        public ChartGridData BudgetYearlyGridYears {
            get { return _BudgetYearlyGridYears; }
            set {
                _BudgetYearlyGridYears = value;
                RaisePropertyChanged("BudgetYearlyGridYears");
                RaisePropertyChanged("DispBudgetYearlyGridYearsCol0");
                RaisePropertyChanged("DispBudgetYearlyGridYearsCol1");
                RaisePropertyChanged("DispBudgetYearlyGridYearsCol2");
            }
        }
        #endregion

        #region BudgetYearlyGridBudgets

        public ChartGridData BudgetYearlyGridBudgets {
            get { return _BudgetYearlyGridBudgets; }
            set {
                _BudgetYearlyGridBudgets = value;
                RaisePropertyChanged("BudgetYearlyGridBudgets");
                RaisePropertyChanged("DispBudgetYearlyGridBudgetsCol0");
                RaisePropertyChanged("DispBudgetYearlyGridBudgetsCol1");
                RaisePropertyChanged("DispBudgetYearlyGridBudgetsCol2");
            }
        }
        #endregion

        #region BudgetYearlyGridResults

        public ChartGridData BudgetYearlyGridResults {
            get { return _BudgetYearlyGridResults; }
            set {
                _BudgetYearlyGridResults = value;
                RaisePropertyChanged("BudgetYearlyGridResults");
                RaisePropertyChanged("DispBudgetYearlyGridResultsCol0");
                RaisePropertyChanged("DispBudgetYearlyGridResultsCol1");
                RaisePropertyChanged("DispBudgetYearlyGridResultsCol2");
            }
        }
        #endregion

        #endregion



        /// <summary>
        /// 双方向バインド用変数
        /// </summary>
        #region IsPeriodEnabled
        public bool IsPeriodEnabled {
            // ReloadAsync sets this false after a failed reload and true after a successful one.
            get { return _IsPeriodEnabled; }
            set {
                _IsPeriodEnabled = value;
                RaisePropertyChanged("IsPeriodEnabled");
            }
        }
        #endregion

        #region DisplayDateStart
        /// <summary>
        /// Nullable. ReloadAsync fills it from the operation start year.
        /// </summary>
        public DateTime? DisplayDateStart {
            get { return _DisplayDateStart; }
            set {
                _DisplayDateStart = value;
                RaisePropertyChanged("DisplayDateStart");
            }
        }
        #endregion

        #region PeriodStartYearString


        /// <summary>
        /// Kept in two-way sync with PeriodStartYearDateTime. The text is stored through
        /// RemoveNotNumber and the date is derived from it with YearString2YearDateTime, while the
        /// date setter derives the text back. Each setter raises its own flag before notifying and
        /// skips the back-conversion while the other's flag is set, so a change crosses over once
        /// and stops. For example, typed text sets the text flag and assigns the date; the date
        /// setter sees the text flag, skips converting back and clears its own flag, and then the
        /// text flag is cleared.
        /// </summary>
        public string PeriodStartYearString {
            get { return _PeriodStartYearString; }
            set {
                // Drops any write that arrives while this setter is already running, such as a
                // binding pushing the value back during the notification below.
                if (_isPeriodStartYearStringChanging) return;
                // Compares the incoming raw text with the stored, filtered text rather than with
                // the previous raw input. Input that filters to the same text therefore still
                // passes this check and raises a notification.
                if (_PeriodStartYearString == value) return;
                _PeriodStartYearString = RemoveNotNumber(value);
                _isPeriodStartYearStringChanging = true;
                RaisePropertyChanged("PeriodStartYearString");
                // Skipped when the date setter started the chain, so the date is not recomputed
                // from text that was just derived from it.
                if (!_isPeriodStartYearDateTimeChanging)
                    PeriodStartYearDateTime = YearString2YearDateTime(_PeriodStartYearString);
                // Cleared only after the cross-update has finished. Until then, both the first
                // guard and the date setter's flag check block any write back into this property.
                _isPeriodStartYearStringChanging = false;

            }
        }
        #endregion

        #region PeriodStartYearDateTime
        public DateTime? PeriodStartYearDateTime {
            get { return _PeriodStartYearDateTime; }
            set {
                // Drops nested writes that arrive while this setter is running, matching the text
                // side.
                if (_isPeriodStartYearDateTimeChanging) return;
                // Compared with == on nullable DateTime, so assigning null over null is a no-op.
                if (_PeriodStartYearDateTime == value) return;
                _PeriodStartYearDateTime = value;
                _isPeriodStartYearDateTimeChanging = true;
                RaisePropertyChanged("PeriodStartYearDateTime");
                // Skipped when the text setter began the chain. Otherwise the text is regenerated
                // from the date and passes through the text setter's filtering.
                if (!_isPeriodStartYearStringChanging)
                    PeriodStartYearString = YearDate2YearString(_PeriodStartYearDateTime);
                _isPeriodStartYearDateTimeChanging = false;
            }
        }
        #endregion

        #region PeriodEndYearString
        /// <summary>
        /// Uses the same two-way pattern as the start year, paired with PeriodEndYearDateTime and
        /// its own pair of flags.
        /// </summary>
        public string PeriodEndYearString {
            get { return _PeriodEndYearString; }
            set {
                if (_isPeriodEndYearStringChanging) return;
                if (_PeriodEndYearString == value) return;
                _PeriodEndYearString = RemoveNotNumber(value);
                _isPeriodEndYearStringChanging = true;
                RaisePropertyChanged("PeriodEndYearString");
                // Skipped while _isPeriodEndYearDateTimeChanging is set, so a change that began on
                // the date side is not converted back into a date.
                if (!_isPeriodEndYearDateTimeChanging)
                    PeriodEndYearDateTime = YearString2YearDateTime(_PeriodEndYearString);
                _isPeriodEndYearStringChanging = false;

            }
        }
        #endregion


    }
}
