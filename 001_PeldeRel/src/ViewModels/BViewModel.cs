/*
 * Holds the state of a dashboard screen: layout constants for a sales-trend chart that has a
 * 12-month form and a 24-month form, window-name constants, backing fields for Livet commands,
 * permission flags for menus and panels, and dashboard data objects that are each paired with a
 * loaded flag. The constructor is the only method shown, and it sets up in a fixed order: reset
 * the open-window parameter, load settings, capture the dispatcher, derive menu flags from
 * ControlAuthority, copy the user's panel visibility settings, seed a one-year period, then derive
 * the panel permission flags. Both chart forms keep the same total width: 12 columns of 114 and 24
 * columns of 57 each come to 1368. The layout fields start in the 24-month form.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using NLog;
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {
        /// <summary>
        /// 売上推移（月別）最大表示月数12
        /// </summary>
        private const string SalesMonthlyMonthsThickness12 = @"1,1,1,0";

        /// <summary>
        /// 売上推移（月別）最大表示月数12
        /// </summary>
        private const string SalesMonthlySalesThicknes12 = @"1,1,1,1";

        /// <summary>
        /// 売上推移（月別）最大表示月数12
        /// </summary>
        private const double SalesMonthlyWidth12 = 114;

        /// <summary>
        /// 売上推移（月別）最大表示月数24
        /// </summary>
        private const string SalesMonthlyMonthsThickness24 = @"1,1,0,0";

        /// <summary>
        /// 売上推移（月別）最大表示月数24
        /// </summary>
        private const string SalesMonthlySalesThicknes24 = @"1,1,0,1";

        /// <summary>
        /// 売上推移（月別）最大表示月数24
        /// </summary>
        private const double SalesMonthlyWidth24 = 57;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private const int SalesTotalHeight24 = 510;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private const int GraphChartHeight24 = 490;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private const int MonthlySalesHeight24 = 95;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private const int SalesChart1Height24 = 105;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private const int SalesChart2Height24 = 50;

        /// <summary>
        /// 売上推移高さ（HT1080/W1920対応）
        /// </summary>
        private const int SalesTotalHeight12 = 485;

        /// <summary>
        /// 売上推移高さ（HT1080/W1920対応）
        /// </summary>
        private const int GraphChartHeight12 = 465;

        /// <summary>
        /// 売上推移高さ（HT1080/W1920対応）
        /// </summary>
        private const int MonthlySalesHeight12 = 70;

        /// <summary>
        /// 売上推移高さ（HT1080/W1920対応）
        /// </summary>
        private const int SalesChart1Height12 = 80;

        /// <summary>
        /// 売上推移高さ（HT1080/W1920対応）
        /// </summary>
        private const int SalesChart2Height12 = 25;

        /// <summary>
        /// 権限無し時の表示値
        /// </summary>
        private const string _IsNotExistsAuthorityValue = @"-";

        /// <summary>
        /// 自ウィンドウ名称
        /// </summary>
        private const string myWindowName = @"B";

        /// <summary>
        /// 見積一覧画面 ウィンドウ名称
        /// </summary>
        private const string nextWindowName = @"C_1";

        /// <summary>
        /// 工事伝票一覧画面 ウィンドウ名称
        /// </summary>
        private const string listWindowName = @"C_3";

        /// <summary>
        /// 売上伝票一覧 ウィンドウ名称 
        /// </summary>
        private const string listWindowNameD = @"D_6_1";

        /// <summary>
        /// 発注一覧画面 ウィンドウ名称
        /// </summary>
        private const string nextWindowNameF = @"F_1";

        /// <summary>
        /// 発注情報一覧メニュー名称
        /// </summary>
        private const string listWindowNameG = @"G_6_1";

        /// <summary>
        /// 個人別売上画面 ウィンドウ名称
        /// </summary>
        private const string nextWindowNamePM = @"H_2";


        /// <summary>
        /// Backing field for a Livet ViewModelCommand. It has no initializer, so it stays null
        /// until it is assigned. The same holds for every command field in this class. It sits next
        /// to _IsInitialized, which starts false.
        /// </summary>
        private ViewModelCommand _LoadedCommand;

        /// <summary>
        /// 初回起動済みフラグ
        /// </summary>
        private bool _IsInitialized = false;

        /// <summary>
        /// Command backing field for reloading. The constructor does not assign it, so it is null
        /// after construction.
        /// </summary>
        private ViewModelCommand _ReloadCommand;

        /// <summary>
        /// Command field whose name matches _ProjectTaxIncluded and _IsProjectTaxIncludedEnabled.
        /// The constructor touches neither flag, so they keep their defaults of false and true.
        /// </summary>
        private ViewModelCommand _ProjectPriceSwitchTaxCommand;

        /// <summary>
        /// Counterpart of the project tax switch for order amounts. It matches _OrderTaxIncluded,
        /// which defaults to false, and _IsOrderTaxIncludedEnabled, which defaults to true.
        /// </summary>
        private ViewModelCommand _OrderPriceSwitchTaxCommand;

        /// <summary>
        /// Command backing field. Like the project search command below, it has no initializer and
        /// the constructor does not set it.
        /// </summary>
        private ViewModelCommand _SearchCommand;

        private ViewModelCommand _projectSearchCommand;

        /// <summary>
        /// Command backing field, named as it stands. It is null until assigned.
        /// </summary>
        private ViewModelCommand _Open_R_4_Command;

        /// <summary>
        /// First of four dialog command fields: management, print, pay-off management and pay-off
        /// print. None of them is set by the constructor.
        /// </summary>
        private ViewModelCommand _openManagementDialogCommand;

        private ViewModelCommand _openPrintDialogCommand;

        private ViewModelCommand _openPayOffManagementDialogCommand;

        private ViewModelCommand _openPrintPayOffDialogCommand;

        /// <summary>
        /// Set by the constructor from SettingManager.Config.UserInfo.visibility_news. That read
        /// only happens after SettingManager.Load has run, so this flag reflects the loaded user
        /// settings rather than its default of false.
        /// </summary>
        private bool _IsVisibilityNews;

        /// <summary>
        /// Filled from visibility_navi in the same constructor step as the news flag.
        /// </summary>
        private bool _IsVisibilityNavigater;

        /// <summary>
        /// Filled from visibility_target. The flag below comes from visibility_target_budget.
        /// </summary>
        private bool _IsVisibilityTarget;

        private bool _IsVisibilityTargetBudget;

        /// <summary>
        /// Filled from visibility_salesTotal. This is the last of the five display settings copied
        /// from the user configuration.
        /// </summary>
        private bool _IsVisibilitySalesTotal;

        /// <summary>
        /// 見積権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityProjectEstimate = true;

        /// <summary>
        /// 請求権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityProjectInvoice = true;

        /// <summary>
        /// 発注(支払)権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityOrder = true;

        /// <summary>
        /// 発注(発注)権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityOrderIssue = true;

        /// <summary>
        /// 売上目標権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySalesGoal = true;

        /// <summary>
        /// 売上実績権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySales = true;

        /// <summary>
        /// 売上実績権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySalesProfitCase1 = true;

        /// <summary>
        /// 売上実績権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySalesProfitCase2 = true;

        /// <summary>
        /// 売上実績権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySalesProfitCase3 = true;

        /// <summary>
        /// 与信情報権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityCredit = true;

        /// <summary>
        /// 与信情報権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityCreditReceive = true;

        /// <summary>
        /// 原価管理(発注進捗)権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityCostOrder = true;

        /// <summary>
        /// 原価管理(発注進捗)権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityCostPurchasing = true;

        /// <summary>
        /// 原価管理(原価)権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityCost = true;

        /// <summary>
        /// 月度予算権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthorityBudgetChart = true;

        /// <summary>
        /// 売上推移権限表示フラグ
        /// </summary>
        private bool _IsExistsAuthoritySalesChart = true;

        /// <summary>
        /// 自社データ
        /// </summary>
        private m_own_companies _m_own_companies;

        /// <summary>
        /// 自社データ読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedOwnCompanies;

        /// <summary>
        /// 案件金額税込表示可
        /// </summary>
        private bool _IsProjectTaxIncludedEnabled = true;

        /// <summary>
        /// 発注金額税込表示可
        /// </summary>
        private bool _IsOrderTaxIncludedEnabled = true;

        /// <summary>
        /// 予実管理期間選択可フラグ
        /// </summary>
        private bool _IsPeriodEnabled = true;

        /// <summary>
        /// 基準日
        /// </summary>
        private DashboardBasis _Basis = new DashboardBasis();

        /// <summary>
        /// 基準日読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedBasis;

        /// <summary>
        /// 案件金額税込別表示
        /// </summary>
        private bool _ProjectTaxIncluded;

        /// <summary>
        /// 案件見積情報
        /// </summary>
        private DashboardProjectEstimate _ProjectEstimate = new DashboardProjectEstimate();

        /// <summary>
        /// 案件見積情報読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedProjectEstimate;

        /// <summary>
        /// 見積作成案件額
        /// </summary>
        private decimal _EstimatingPrice;

        /// <summary>
        /// 見積期限切れ案件額
        /// </summary>
        private decimal _ExpiredEstimatePrice;

        /// <summary>
        /// 案件情報
        /// </summary>
        private DashboardProjectInvoice _ProjectInvoice = new DashboardProjectInvoice();

        /// <summary>
        /// 案件情報読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedProjectInvoice;

        /// <summary>
        /// 前月未請求フラグ
        /// </summary>
        private bool _IsLastMonthUnbilled;

        /// <summary>
        /// 前月未請求額
        /// </summary>
        private decimal _LastMonthUnbilledBilling;

        /// <summary>
        /// 当月未請求フラグ
        /// </summary>
        private bool _IsThisMonthUnbilled;

        /// <summary>
        /// 当月未請求額
        /// </summary>
        private decimal _ThisMonthUnbilledPrice;

        /// <summary>
        /// 発注金額税込別表示
        /// </summary>
        private bool _OrderTaxIncluded;

        /// <summary>
        /// 発注(支払)情報
        /// </summary>
        private DashboardOrderPayment _OrderPayment = new DashboardOrderPayment();

        /// <summary>
        /// 発注(支払)情報読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedOrderPayment;

        /// <summary>
        /// 前月未払フラグ
        /// </summary>
        private bool _IsLastMonthUnpaid;

        /// <summary>
        /// 前月未払額
        /// </summary>
        private decimal _LastMonthUnpaidPayment;

        /// <summary>
        /// 当月未払フラグ
        /// </summary>
        private bool _IsThisMonthUnpaid;

        /// <summary>
        /// 当月未払額
        /// </summary>
        private decimal _ThisMonthUnpaidPrice;

        /// <summary>
        /// 発注(発注)情報
        /// </summary>
        private DashboardOrderOrder _OrderOrder = new DashboardOrderOrder();

        /// <summary>
        /// 発注(発注)情報読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedOrderOrder;

        /// <summary>
        /// 当月未配布フラグ
        /// </summary>
        private bool _IsUnissuedPurchaseOrder;

        /// <summary>
        /// 当月未配布額
        /// </summary>
        private decimal _UnissuedPurchaseOrderPrice;

        /// <summary>
        /// 売上原価
        /// </summary>
        private DashboardSalesSalesCost _SalesSalesCost = new DashboardSalesSalesCost();

        /// <summary>
        /// 売上原価読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedSalesSalesCost;

        /// <summary>
        /// 売上年度累計
        /// </summary>
        private DashboardSalesSalesTotal _SalesSalesTotal = new DashboardSalesSalesTotal();

        /// <summary>
        /// 売上年度累計読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedSalesSalesTotal;

        /// <summary>
        /// 売掛残高
        /// </summary>
        private DashboardCreditAccountsReceivable _CreditAccountsReceivable = new DashboardCreditAccountsReceivable();


        /// <summary>
        /// 売掛残高読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedCreditAccountsReceivable;

        /// <summary>
        /// 売掛締日
        /// </summary>
        private string _ReceivableClosingDate = @"";

        /// <summary>
        /// 支払残高
        /// </summary>
        private DashboardCreditAccountsPayable _CreditAccountsPayable = new DashboardCreditAccountsPayable();


        /// <summary>
        /// 支払残高読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedCreditAccountsPayable;

        /// <summary>
        /// 買掛締日
        /// </summary>
        private string _PayableClosingDate = @"";

        /// <summary>
        /// 工事原価
        /// </summary>
        private DashboardCostOrder _CostOrder = new DashboardCostOrder();

        /// <summary>
        /// 工事原価読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedCostOrder;

        /// <summary>
        /// 発注原価
        /// </summary>
        private DashboardCostPurchasing _CostPurchasing = new DashboardCostPurchasing();

        /// <summary>
        /// 発注原価読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedCostPurchasing;

        /// <summary>
        /// 原価管理
        /// </summary>
        private DashboardCostCost _CostCost = new DashboardCostCost();

        /// <summary>
        /// 原価管理読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedCostCost;

        /// <summary>
        /// 月度予算
        /// </summary>
        private DashboardBudgetMonthly _BudgetMonthly = new DashboardBudgetMonthly();

        /// <summary>
        /// 月度予算読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedBudgetMonthly;

        /// <summary>
        /// グラフデータ
        /// </summary>
        private List<CategoryDataPoint> _BudgetMonthlyChartData;

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetMonthlyGridMonths = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetMonthlyGridBudgets = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetMonthlyGridResults = new ChartGridData();

        /// <summary>
        /// 年度予算
        /// </summary>
        private DashboardBudgetYearly _BudgetYearly = new DashboardBudgetYearly();

        /// <summary>
        /// 年度予算読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedBudgetYearly;

        /// <summary>
        /// グラフデータ
        /// </summary>
        private List<CategoryDataPoint> _BudgetYearlyChartData;

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetYearlyGridYears = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetYearlyGridBudgets = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetYearlyGridResults = new ChartGridData();

        /// <summary>
        /// グラフデータ
        /// </summary>
        private List<CategoryDataPoint> _BudgetThisMonthChartData;

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetThisMonthGridMonths = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetThisMonthGridBudgets = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _BudgetThisMonthGridResults = new ChartGridData();

        /// <summary>
        /// 基準年度
        /// </summary>
        private int _OperationDateStartYear = DateTime.Today.Year;

        /// <summary>
        /// Nullable, and the constructor never sets it, unlike the period fields below. It stays
        /// null until something assigns it.
        /// </summary>
        private DateTime? _DisplayDateStart;

        /// <summary>
        /// Start year of the period as text. The constructor writes it straight to this field,
        /// together with _PeriodStartYearDateTime, so both hold the same year. For a current year
        /// Y, this holds the digits of Y.
        /// </summary>
        private string _PeriodStartYearString;

        /// <summary>
        /// The same start year as a DateTime on January 1. It is nullable, but the constructor
        /// always gives it a value.
        /// </summary>
        private DateTime? _PeriodStartYearDateTime;

        /// <summary>
        /// isPeriodStartYearStringChanging
        /// </summary>
        private bool _isPeriodStartYearStringChanging;

        /// <summary>
        /// isPeriodStartYearDateTimeChanging
        /// </summary>
        private bool _isPeriodStartYearDateTimeChanging;

        /// <summary>
        /// End year of the period as text. The constructor sets it to one more than the start year,
        /// so for a current year Y it holds the digits of Y+1.
        /// </summary>
        private string _PeriodEndYearString;

        /// <summary>
        /// The end year as a DateTime on January 1 of the following year. Start and end are
        /// therefore exactly one year apart after construction.
        /// </summary>
        private DateTime? _PeriodEndYearDateTime;

        /// <summary>
        /// isPeriodEndYearStringChanging
        /// </summary>
        private bool _isPeriodEndYearStringChanging;

        /// <summary>
        /// isPeriodEndYearDateTimeChanging
        /// </summary>
        private bool _isPeriodEndYearDateTimeChanging;

        /// <summary>
        /// 年度累計
        /// </summary>
        private DashboardSalesTotal _SalesTotal = new DashboardSalesTotal();

        /// <summary>
        /// 年度累計読み込み済みフラグ
        /// </summary>
        private bool _IsCompletedSalesTotal;

        /// <summary>
        /// グラフデータ
        /// </summary>
        private List<CategoryDataPoint> _SalesMonthlyChartData;

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _SalesMonthlyGridMonths = new ChartGridData();

        /// <summary>
        /// 表示データ
        /// </summary>
        private ChartGridData _SalesMonthlyGridSales = new ChartGridData();

        /// <summary>
        /// 売上推移月別グラフの表示状態
        /// </summary>
        private string _SalesMonthlyVisiblity = Visibility.Visible.ToString();

        /// <summary>
        /// 売上推移月別グラフの最後尾月の枠線太さ
        /// </summary>
        private string _SalesMonthlyMonthsThickness = SalesMonthlyMonthsThickness24;

        /// <summary>
        /// 売上推移月別グラフの最後尾月の枠線太さ
        /// </summary>
        private string _SalesMonthlySalesThickness = SalesMonthlySalesThicknes24;

        /// <summary>
        /// 売上推移月別グラフの横幅指定
        /// </summary>
        private double _SalesMonthlyWidth = SalesMonthlyWidth24;

        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private int _SalesTotalHeight = SalesTotalHeight24;
        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private int _GraphChartHeight = GraphChartHeight24;
        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private int _MonthlySalesHeight = MonthlySalesHeight24;
        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private int _SalesChart1Height = SalesChart1Height24;
        /// <summary>
        /// 売上推移高さ（HT1600/W1200対応）
        /// </summary>
        private int _SalesChart2Height = SalesChart2Height24;

        /// <summary>
        /// Command backing field for a project list with a status in its name. It is null until
        /// assigned, like _projectListCommand further down.
        /// </summary>
        private ViewModelCommand _projectListStatusCommand;

        /// <summary>
        /// Command backing field for a billing list filtered to unbilled entries. Its name pairs it
        /// with the unbilled flags such as _IsLastMonthUnbilledNot.
        /// </summary>
        private ViewModelCommand _billingListNotBillingCommand;


        /// <summary>
        /// Command backing field for a purchase list with a status. It pairs by name with
        /// _IsUnissuedPurchaseOrderNot.
        /// </summary>
        private ViewModelCommand _purchaseListStatusCommand;

        /// <summary>
        /// 前月未請求フラグ
        /// </summary>
        private bool _IsLastMonthUnbilledNot;

        /// <summary>
        /// 前月未払フラグ
        /// </summary>
        private bool _IsLastMonthUnpaidNot;

        /// <summary>
        /// 当月未払フラグ
        /// </summary>
        private bool _IsUnissuedPurchaseOrderNot;

        /// <summary>
        /// DB最終更新
        /// </summary>
        private string _lastUpdate = string.Empty;

        /// <summary>
        /// DMゼロフラグ
        /// </summary>
        private bool _IsSetDmyData = false;

        /// <summary>
        /// Unfiltered list command fields start here: project, billing and payment management. Each
        /// is null until assigned.
        /// </summary>
        private ViewModelCommand _projectListCommand;

        private ViewModelCommand _billingListCommand;

        private ViewModelCommand _openPaymentManagementDialogCommand;

        /// <summary>
        /// 共通処理（工事伝票一覧・売上一覧--発注一覧を開きます。
        /// </summary>
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenTabWinthFParamNoCheckCommand;

        /// <summary>
        /// Purchase and payment list command fields. The next one adds a not-paid search to the
        /// payment list.
        /// </summary>
        private ViewModelCommand _purchaseListCommand;

        private ViewModelCommand _paymentListCommand;

        /// <summary>
        /// Command field for the payment list restricted to unpaid items. Its name pairs it with
        /// the _IsLastMonthUnpaidNot flag above.
        /// </summary>
        private ViewModelCommand _paymentListSearchNotPaymentCommand;

        /// <summary>
        /// 共通処理（入金管理を開きます。
        /// </summary>
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenTabWinthPMParamNoCheckCommand;

        /// <summary>
        /// A Livet ListenerCommand whose execute callback receives a string argument. It is
        /// protected, unlike the private ViewModelCommand fields around it.
        /// </summary>
        protected ListenerCommand<string> _openNewTabCommand;

        /// <summary>
        /// From here to _openTabZ1Command, each command field is named by a menu suffix that
        /// matches one of the _isVisible_ or _isValidityControl flags below. Examples are Own, Sup,
        /// Pro, Prod, Name, C to K, U, V, X1 and Z1.
        /// </summary>
        private ViewModelCommand _openTabOwnCommand;

        private ViewModelCommand _openTabSupCommand;

        private ViewModelCommand _openTabProCommand;

        private ViewModelCommand _openTabProdCommand;

        private ViewModelCommand _openTabNameCommand;

        /// <summary>
        /// The C, D and E tab commands line up with the IsProjectManagement, IsBillingManagement
        /// and IsDepositManagement flags. The constructor computes those flags from menus "C", "D"
        /// and "E".
        /// </summary>
        private ViewModelCommand _openTabCCommand;

        private ViewModelCommand _openTabDCommand;

        private ViewModelCommand _openTabECommand;

        /// <summary>
        /// The F, G and H tab commands line up with IsValidityControlF, IsValidityControlG and
        /// IsValidityControlH. Each of those is a single ControlAuthority.IsValidityControl check
        /// in the constructor.
        /// </summary>
        private ViewModelCommand _openTabFCommand;

        private ViewModelCommand _openTabGCommand;

        private ViewModelCommand _openTabHCommand;

        /// <summary>
        /// U tab command. Its matching flag IsValidityControlU needs "U" plus at least one of the
        /// U_1, U_2 or U_3 conditions.
        /// </summary>
        private ViewModelCommand _openTabUCommand;

        private ViewModelCommand _openTabICommand;

        private ViewModelCommand _openTabJCommand;

        private ViewModelCommand _openTabKCommand;

        private ViewModelCommand _openTabVCommand;

        private ViewModelCommand _openTabX1Command;

        private ViewModelCommand _openTabZ1Command;

        /// <summary>
        /// Dialog command fields, numbered 2 and 3. They are followed by a confirm tab command and
        /// a run of dialogs named project, invoice, deposit, purchase, payment, giving, history,
        /// master, summary and others.
        /// </summary>
        private ViewModelCommand _openDialog2Command;

        private ViewModelCommand _openDialog3Command;

        private ViewModelCommand _openTabConfimCommand;

        /// <summary>
        /// Dialog command fields named after business areas. Each is null until assigned, and none
        /// is set by the constructor.
        /// </summary>
        private ViewModelCommand _openDialogProjectCommand;

        private ViewModelCommand _openDialogInvoiceCommand;

        private ViewModelCommand _openDialogDepositCommand;

        private ViewModelCommand _openDialogPurchaseCommand;

        private ViewModelCommand _openDialogPaymentCommand;

        private ViewModelCommand _openDialogGivingCommand;

        private ViewModelCommand _openDialogHistoryCommand;

        private ViewModelCommand _openDialogMasterCommand;

        private ViewModelCommand _openDialogSummaryCommand;

        private ViewModelCommand _openDialogOthersCommand;


        /// <summary>
        /// プロジェクト管理権限フラグ
        /// </summary>
        private bool _isProjectManagement = true;

        /// <summary>
        /// 請求管理権限フラグ
        /// </summary>
        private bool _isBillingManagement = true;

        /// <summary>
        /// 入金管理権限フラグ
        /// </summary>
        private bool _isDepositManagement = true;

        /// <summary>
        /// 仕入管理表示権限フラグ
        /// </summary>
        private bool _isValidityControlF = true;

        /// <summary>
        /// 支払管理権限フラグ
        /// </summary>
        private bool _isValidityControlG = true;

        /// <summary>
        /// 個人別入金権限フラグ
        /// </summary>
        private bool _isValidityControlH = true;

        /// <summary>
        /// 与信情報表示権限フラグ
        /// </summary>
        private bool _isValidityControlU = true;

        /// <summary>
        /// CDE系メニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_CDE = true;

        /// <summary>
        /// FGH系メニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_FGH = true;

        /// <summary>
        /// Uメニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_U = true;

        /// <summary>
        /// 見積登録権限フラグ
        /// </summary>
        private bool _isVisible_C_1 = true;

        /// <summary>
        /// 見積登録権限フラグ
        /// </summary>
        private bool _isEnabled_C_1 = true;

        /// <summary>
        /// 見積登録権限フラグ
        /// </summary>
        private bool _isVisible_C_3 = true;

        /// <summary>
        /// 工事伝票登録権限フラグ
        /// </summary>
        private bool _isVisible_D_1 = true;

        /// <summary>
        /// 工事伝票登録権限フラグ
        /// </summary>
        private bool _isVisible_D_3 = true;

        /// <summary>
        /// 工事伝票一覧権限フラグ
        /// </summary>
        private bool _isVisible_D_6_1 = true;

        /// <summary>
        /// 売上伝票登録権限フラグ
        /// </summary>
        private bool _isVisible_E_2 = true;

        /// <summary>
        /// 売上伝票登録権限フラグ
        /// </summary>
        private bool _isEnabled_E_2 = true;

        /// <summary>
        /// 売上伝票登録権限フラグ
        /// </summary>
        private bool _isVisible_E_5_1 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isVisible_F_1 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isEnabled_F_1 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isVisible_F_3 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isEnabled_F_3 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isVisible_G_1 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isEnabled_G_1 = true;

        /// <summary>
        /// 発注情報登録権限フラグ
        /// </summary>
        private bool _isVisible_G_4 = true;

        /// <summary>
        /// 発注情報一覧権限フラグ
        /// </summary>
        private bool _isVisible_G_6_1 = true;

        /// <summary>
        /// 個人別入金情報登録権限フラグ
        /// </summary>
        private bool _isVisible_H_2 = true;

        /// <summary>
        /// 個人別入金情報登録権限フラグ
        /// </summary>
        private bool _isEnabled_H_2 = true;

        /// <summary>
        /// 個人別入金情報登録権限フラグ
        /// </summary>
        private bool _isVisible_H_3_1 = true;

        /// <summary>
        /// 与信登録権限フラグ
        /// </summary>
        private bool _isVisible_U_1 = true;

        /// <summary>
        /// 売掛残高メニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_U_2 = true;

        /// <summary>
        /// 買掛残高メニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_U_3 = true;

        /// <summary>
        /// 案件情報検索権限フラグ
        /// </summary>
        private bool _isVisible_Y_1 = true;

        /// <summary>
        /// 工事伝票検索権限フラグ
        /// </summary>
        private bool _isVisible_Y_2 = true;

        /// <summary>
        /// 売上伝票検索権限フラグ
        /// </summary>
        private bool _isVisible_Y_3 = true;

        /// <summary>
        /// 発注情報検索権限フラグ
        /// </summary>
        private bool _isVisible_Y_4 = true;

        /// <summary>
        /// 個人別入金検索権限フラグ
        /// </summary>
        private bool _isVisible_Y_5 = true;

        /// <summary>
        /// 予実管理権限フラグ
        /// </summary>
        private bool _isVisible_I = true;

        /// <summary>
        /// 実績管理権限フラグ
        /// </summary>
        private bool _isVisible_J = true;

        /// <summary>
        /// 売上元帳権限フラグ
        /// </summary>
        private bool _isVisible_K = true;

        /// <summary>
        /// 顧客管理権限フラグ
        /// </summary>
        private bool _isVisible_V = true;

        /// <summary>
        /// スケジュール管理権限フラグ
        /// </summary>
        private bool _isVisible_X_1 = true;

        /// <summary>
        /// Z_1メニュー表示権限フラグ
        /// </summary>
        private bool _isVisible_Z_1 = true;

        /// <summary>
        /// 集計表出力フラグ
        /// </summary>
        private bool _isVisible_M_1 = true;

        /// <summary>
        /// 集計表出力フラグ
        /// </summary>
        private bool _isVisible_M_4 = true;

        /// <summary>
        /// 集計表出力フラグ
        /// </summary>
        private bool _isVisible_M_5 = true;

        /// <summary>
        /// 更新情報リスト
        /// </summary>
        private List<t_news> _dspList = new List<t_news>();

        /// <summary>
        /// Command backing field for scanning. It is the last command field declared, and the
        /// constructor leaves it null.
        /// </summary>
        private ViewModelCommand _scanCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BViewModel()
        {
            // Replaces the inherited open-window parameter with one whose id is null before any
            // other setup. Later code that reads openParam therefore sees no target id.
            openParam = new OpenWindowParameter() { id = null };
            // Must run before the display-setting reads further down. Those reads dereference
            // SettingManager.Config.UserInfo, which this call loads.
            PeldeRel.Infrastructures.SettingManager.Load();
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread and
            // creates one if none exists. The view model must therefore be constructed on the UI
            // thread for CurrentDispatcher to be the UI dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // メニュー権限
            IsProjectManagement = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsProjectManagement();
            // Each of the C, D and E management flags needs both the menu code to be valid and a
            // separate management check. For example, IsBillingManagement is false if
            // IsValidityControl("D") is true but IsBillingManagement() is false.
            IsBillingManagement = ControlAuthority.IsValidityControl("D") && ControlAuthority.IsBillingManagement();
            IsDepositManagement = ControlAuthority.IsValidityControl("E") && ControlAuthority.IsDepositManagement();
            // The F, G and H flags are a plain IsValidityControl check with no extra management
            // condition, unlike C, D and E above.
            IsValidityControlF = ControlAuthority.IsValidityControl("F");
            IsValidityControlG = ControlAuthority.IsValidityControl("G");
            IsValidityControlH = ControlAuthority.IsValidityControl("H");
            // True only when "U" is valid and at least one of three conditions holds: U_1 valid
            // and IsReadOnlyControl("U_1"), U_2 valid, or U_3 valid. For example, if "U" and U_1
            // are valid but IsReadOnlyControl("U_1") is false, and U_2 and U_3 are invalid, the
            // result is false.
            IsValidityControlU = ControlAuthority.IsValidityControl("U")
                && ((ControlAuthority.IsValidityControl("U_1") && ControlAuthority.IsReadOnlyControl("U_1"))
                    || ControlAuthority.IsValidityControl("U_2")
                    || ControlAuthority.IsValidityControl("U_3"));

            // Taken from the IsNewDataProject property rather than a menu-code check. The E_2, F_1
            // and H_2 flags below come from the IsNewDataPayment, IsNewDataPurchase and
            // IsNewDataWithdrawal properties in the same way.
            IsVisible_C_1 = ControlAuthority.IsNewDataProject;
            // Uses the listWindowName constant "C_3", so the check follows that constant if it is
            // changed. It needs both IsSalestManagement and IsProjectManagement as well.
            IsVisible_C_3 = ControlAuthority.IsValidityControl(listWindowName) && ControlAuthority.IsSalestManagement() && ControlAuthority.IsProjectManagement();
            // D_1, D_3 and D_6_1 each need their own code plus IsSalestManagement and
            // IsBillingManagement. None of them checks the parent "D" code.
            IsVisible_D_1 = ControlAuthority.IsValidityControl("D_1") && ControlAuthority.IsSalestManagement() && ControlAuthority.IsBillingManagement();
            IsVisible_D_3 = ControlAuthority.IsValidityControl("D_3") && ControlAuthority.IsSalestManagement() && ControlAuthority.IsBillingManagement();
            // Uses listWindowNameD, "D_6_1", as the menu code, so this flag and that window name
            // stay in step.
            IsVisible_D_6_1 = ControlAuthority.IsValidityControl(listWindowNameD) && ControlAuthority.IsSalestManagement() && ControlAuthority.IsBillingManagement();
            IsVisible_E_2 = ControlAuthority.IsNewDataPayment;
            // A single validity check. This is the one E-group flag with no extra management or
            // plan condition.
            IsVisible_E_5_1 = ControlAuthority.IsValidityControl("E_5_1");
            IsVisible_F_1 = ControlAuthority.IsNewDataPurchase;
            // F_3 and the G items need their own code, IsPurchasingManagement, and the parent code
            // "F" or "G". Dropping the parent check would show the item even when the whole F or G
            // menu is invalid.
            IsVisible_F_3 = ControlAuthority.IsValidityControl("F_3") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("F");
            IsVisible_G_1 = ControlAuthority.IsValidityControl("G_1") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("G");
            IsVisible_G_4 = ControlAuthority.IsValidityControl("G_4") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("G");
            // Uses listWindowNameG, "G_6_1", as the menu code, with the same three-part condition
            // as G_1 and G_4.
            IsVisible_G_6_1 = ControlAuthority.IsValidityControl(listWindowNameG) && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("G");
            IsVisible_H_2 = ControlAuthority.IsNewDataWithdrawal;
            // H_3_1 is gated by IsPurchasingManagement and the parent "H", following the F and G
            // pattern rather than the E one.
            IsVisible_H_3_1 = ControlAuthority.IsValidityControl("H_3_1") && ControlAuthority.IsPurchasingManagement() && ControlAuthority.IsValidityControl("H");
            // The Y_1 to Y_5 search entries each depend only on their own IsValidityControl code.
            IsVisible_Y_1 = ControlAuthority.IsValidityControl("Y_1");
            IsVisible_Y_2 = ControlAuthority.IsValidityControl("Y_2");
            IsVisible_Y_3 = ControlAuthority.IsValidityControl("Y_3");
            IsVisible_Y_4 = ControlAuthority.IsValidityControl("Y_4");
            IsVisible_Y_5 = ControlAuthority.IsValidityControl("Y_5");
            // I, J, K, V and X_1 each come from a single dedicated ControlAuthority method instead
            // of a menu code.
            IsVisible_I = ControlAuthority.IsBudgetControlFeature();
            IsVisible_J = ControlAuthority.IsAchievementControl();
            IsVisible_K = ControlAuthority.IsLedgerControl();
            IsVisible_V = ControlAuthority.IsCustomerManagement();
            IsVisible_X_1 = ControlAuthority.IsScheduleManagement();
            // Same condition as the U_1 part of IsValidityControlU above. The two must change
            // together, or the U menu and its U_1 item would disagree.
            IsVisible_U_1 = ControlAuthority.IsValidityControl("U_1") && ControlAuthority.IsReadOnlyControl("U_1");
            IsVisible_U_2 = ControlAuthority.IsValidityControl("U_2");
            IsVisible_U_3 = ControlAuthority.IsValidityControl("U_3");
            // The M_1, M_4 and M_5 flags use only IsReadOnlyControl, with no IsValidityControl
            // check.
            IsVisible_M_1 = ControlAuthority.IsReadOnlyControl("M_1");
            IsVisible_M_4 = ControlAuthority.IsReadOnlyControl("M_4");
            IsVisible_M_5 = ControlAuthority.IsReadOnlyControl("M_5");

            // Group flag: true when any item in the C, D or E group is visible, for example when
            // only E_5_1 is. It reads the property values set above, so these lines must stay
            // after the individual assignments.
            IsVisible_CDE = IsVisible_C_1 || IsVisible_C_3 || IsVisible_D_1 || IsVisible_D_3 || IsVisible_D_6_1 || IsVisible_E_2 || IsVisible_E_5_1;
            // Same OR rule over the seven F, G and H items.
            IsVisible_FGH = IsVisible_F_1 || IsVisible_F_3 || IsVisible_G_1 || IsVisible_G_4 || IsVisible_G_6_1 || IsVisible_H_2 || IsVisible_H_3_1;
            // The U group is visible when any of U_1, U_2 or U_3 is visible.
            IsVisible_U = IsVisible_U_1 || IsVisible_U_2 || IsVisible_U_3;

            // 表示設定
            IsVisibilityNews = PeldeRel.Infrastructures.SettingManager.Config.UserInfo.visibility_news;
            // Reads the user configuration loaded by SettingManager.Load at the start of the
            // constructor. If that load call were moved below these lines, they would read
            // configuration that has not been loaded yet.
            IsVisibilityNavigater = PeldeRel.Infrastructures.SettingManager.Config.UserInfo.visibility_navi;
            IsVisibilityTarget = PeldeRel.Infrastructures.SettingManager.Config.UserInfo.visibility_target;
            IsVisibilityTargetBudget = PeldeRel.Infrastructures.SettingManager.Config.UserInfo.visibility_target_budget;
            IsVisibilitySalesTotal = PeldeRel.Infrastructures.SettingManager.Config.UserInfo.visibility_salesTotal;

            // Captures Dispatcher.CurrentDispatcher again. On the same thread this returns the
            // same object, so CurrentDispatcher keeps the value set near the top.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 予実管理期間の初期値
            var now = DateTime.Now;
            // These four writes go straight to the backing fields and bypass the property setters.
            // Together they give a period from January 1 of the current year to January 1 of the
            // next.
            _PeriodStartYearString = now.Year.ToString();
            _PeriodStartYearDateTime = new DateTime(now.Year, 1, 1);
            _PeriodEndYearString = (now.Year + 1).ToString();
            _PeriodEndYearDateTime = new DateTime(now.Year + 1, 1, 1);

            // ダッシュボード表示権限
            IsExistsAuthorityProjectEstimate = ControlAuthority.IsValidityControl(nextWindowName);
            // The project estimate flag on the line above uses nextWindowName, "C_1". This one
            // needs only "D".
            IsExistsAuthorityProjectInvoice = ControlAuthority.IsValidityControl("D");
            // IsExistsAuthorityOrder and IsExistsAuthorityCostPurchasing further down use the
            // identical condition: "F" and "F_2_2". Editing one line does not change the other.
            IsExistsAuthorityOrder = ControlAuthority.IsValidityControl("F") && ControlAuthority.IsValidityControl("F_2_2");
            // Same single "F" check as IsExistsAuthorityCostOrder below.
            IsExistsAuthorityOrderIssue = ControlAuthority.IsValidityControl("F");
            // Needs "C" and IsProfessionalPlan. IsExistsAuthorityBudgetChart below uses exactly
            // this condition.
            IsExistsAuthoritySalesGoal = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsProfessionalPlan();
            // Sales, SalesProfitCase3 and SalesChart each depend only on "C".
            IsExistsAuthoritySales = ControlAuthority.IsValidityControl("C");
            // Cases 1 and 2 both need "C" and "C_2_7_1". They differ only in the plan check:
            // IsProfessionalPlan for case 1 and IsStandardPlanOver for case 2.
            IsExistsAuthoritySalesProfitCase1 = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsValidityControl("C_2_7_1") && ControlAuthority.IsProfessionalPlan();
            IsExistsAuthoritySalesProfitCase2 = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsValidityControl("C_2_7_1") && ControlAuthority.IsStandardPlanOver();
            IsExistsAuthoritySalesProfitCase3 = ControlAuthority.IsValidityControl("C");
            // Credit checks "U_2" and CreditReceive checks "U_3", matching the IsVisible_U_2 and
            // IsVisible_U_3 menu flags.
            IsExistsAuthorityCredit = ControlAuthority.IsValidityControl("U_2");
            IsExistsAuthorityCreditReceive = ControlAuthority.IsValidityControl("U_3");
            IsExistsAuthorityCostOrder = ControlAuthority.IsValidityControl("F");
            IsExistsAuthorityCostPurchasing = ControlAuthority.IsValidityControl("F") && ControlAuthority.IsValidityControl("F_2_2");
            // Identical to the SalesProfitCase2 condition: "C", "C_2_7_1" and IsStandardPlanOver.
            IsExistsAuthorityCost = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsValidityControl("C_2_7_1") && ControlAuthority.IsStandardPlanOver();
            IsExistsAuthorityBudgetChart = ControlAuthority.IsValidityControl("C") && ControlAuthority.IsProfessionalPlan();
            // The last of the 16 panel permission flags. Each _IsExistsAuthority field has exactly
            // one matching assignment in this block.
            IsExistsAuthoritySalesChart = ControlAuthority.IsValidityControl("C");
        }
    }
}
