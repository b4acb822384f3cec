/*
 * Opens screens as tabs, fills the dashboard with fixed or random placeholder figures, and exposes
 * chart grid columns as separate string properties for binding. OpenWindow builds a view from a
 * screen name, then either reselects the tab with that name or adds a new styled, closable tab to
 * Tabs. The data-filling SetDmy methods return at once unless _IsSetDmyData is set, and they write
 * straight into the shared summary objects and chart/grid properties of the class. The Disp
 * properties read those grid objects through GetColText, which turns an index past the end into an
 * empty string, so cells show text only once the ChartGridData properties hold columns.
 */
using Infragistics.Windows.Controls;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {
        #region 各画面起動


        /// <summary>
        /// Shows the screen named windowName as a tab in Tabs. If a tab with the same Name exists
        /// it is selected; otherwise a new tab is added and selected. Exceptions are caught and
        /// logged and never reach the caller.
        /// </summary>
        private void OpenWindow(string windowName)
        {
            try
            {
                // The view type is resolved by name from the PeldeRel.Views namespace with a
                // "Window" suffix. The name must also parse as a ScreenTypes member, or an
                // exception is thrown and only logged. Type.GetType with a name that is not
                // assembly-qualified searches only the calling assembly and mscorlib.
                Type objType = Type.GetType("PeldeRel.Views." + windowName + "Window");
                // The view is constructed before the tab lookup, so its constructor runs even when
                // an existing tab is only reselected; the new instance is then not used. If the
                // type was not found, objType is null and CreateInstance throws, which lands in
                // the catch below.
                object objInstance = Activator.CreateInstance(objType);
                // The converter turns the parsed ScreenTypes value into the display string used as
                // the tab Header, while windowName itself becomes the tab Name that later lookups
                // match on.
                EnumDisplayNameConverter eeditype = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes type = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                string displayname = eeditype.ConvertToString(type);
                // Tabs are matched by Name with case-sensitive string equality, so repeating a
                // call with the same windowName reselects the tab rather than adding a second one.
                if (Tabs.Where(w => w.Name == windowName).Count() > 0)
                {
                    // Selecting the found tab brings it forward and leaves its existing content in
                    // place.
                    Tabs.Where(w => w.Name == windowName).FirstOrDefault().IsSelected = true;
                }
                else
                {
                    // A fresh FrameworkElement outside any visual tree serves only as a lookup
                    // point, so TryFindResource searches application and theme resources rather
                    // than any window's own. If myCustomTab is not found, the result is null and
                    // the tab keeps its default style.
                    FrameworkElement frameworkElement = new FrameworkElement();
                    var compactTabStyle = (Style)frameworkElement.TryFindResource("myCustomTab");
                    // The new tab is selected when it is created and shows a close button, and its
                    // Content holds the view built above.
                    Tabs.Add(new TabItemEx()
                    {
                        Header = displayname,
                        Name = windowName,
                        Content = objInstance,
                        IsSelected = true,
                        CloseButtonVisibility = TabItemCloseButtonVisibility.Visible,
                        Style = compactTabStyle
                    });
                }
            }
            catch (Exception e)
            {
                // Only the stack trace and message are written. The exception is swallowed, so
                // callers cannot tell whether the tab opened.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion
        #region ダミーデータ

        /// <summary>
        /// 基準ダミーデータ作成
        /// </summary>
        private void SetDmyBasis()
        {
            // Returns without touching Basis when dummy data is off, so callers can invoke every
            // SetDmy method unconditionally. The same guard opens each data-filling method below.
            if (!_IsSetDmyData) return;
            Basis.budget_name = ("目標基準名");
        }

        /// <summary>
        /// 見積管理ダミーデータ作成
        /// </summary>
        private void SetDmyProjectEstimate()
        {
            if (!_IsSetDmyData) return;
            // Fixed literals overwrite the estimate sums and header counts on the shared
            // ProjectEstimate object. No existing value is read, so any loaded figures in these
            // fields are replaced.
            ProjectEstimate.total_amount_tax_sum = 1100001;
            ProjectEstimate.total_amount_tax_included_sum = 1100002;
            ProjectEstimate.t_project_slip_estimate_headers_count = 1103;
            ProjectEstimate.expired_total_amount_tax_sum = 1200004;
            ProjectEstimate.expired_total_amount_tax_included_sum = 1200005;
            ProjectEstimate.expired_t_project_slip_estimate_headers_count = 1206;
        }

        /// <summary>
        /// 請求管理ダミーデータ作成
        /// </summary>
        private void SetDmyProjectInvoice()
        {
            if (!_IsSetDmyData) return;
            // Sets both the last_ and this_ groups of sums and counts on ProjectInvoice, each
            // field to its own fixed value.
            ProjectInvoice.last_total_amount_tax_sum = 2100001;
            ProjectInvoice.last_total_amount_tax_included_sum = 2100002;
            ProjectInvoice.last_t_billing_summaries_count = 2103;
            ProjectInvoice.this_total_amount_tax_sum = 2200004;
            ProjectInvoice.this_total_amount_tax_included_sum = 2200005;
            ProjectInvoice.this_t_billing_summaries_count = 2206;
        }

        /// <summary>
        /// 発注支払管理ダミーデータ作成
        /// </summary>
        private void SetDmyOrderPayment()
        {
            if (!_IsSetDmyData) return;
            // The tax sums carry a month_ segment in their names while the tax-included sums do
            // not, so each field must be matched by its exact name when editing.
            OrderPayment.last_month_total_amount_tax_sum = 3100001;
            OrderPayment.last_total_amount_tax_included_sum = 3100002;
            OrderPayment.last_t_purchase_slip_purchase_headers_count = 3103;
            OrderPayment.this_month_total_amount_tax_sum = 3200004;
            OrderPayment.this_total_amount_tax_included_sum = 3200005;
            OrderPayment.this_t_purchase_slip_purchase_headers_count = 3206;
        }

        /// <summary>
        /// 発注運用管理ダミーデータ作成
        /// </summary>
        private void SetDmyOrderOrder()
        {
            if (!_IsSetDmyData) return;
            // OrderOrder has a single group of fields, so only three values are set here.
            OrderOrder.month_total_amount_tax_sum = 4100001;
            OrderOrder.total_amount_tax_included_sum = 4100002;
            OrderOrder.t_purchase_slip_purchase_headers_count = 4103;
        }

        /// <summary>
        /// 売上原価管理ダミーデータ作成
        /// </summary>
        private void SetDmySalesSalesCost()
        {
            if (!_IsSetDmyData) return;
            // Achievement rates are float literals written directly. They are not computed from
            // the cost and budget values set alongside them, so changing an amount leaves its rate
            // unchanged.
            SalesSalesCost.this_month_sales_cost = 5100001;
            SalesSalesCost.this_month_sales_budget = 5100002;
            SalesSalesCost.this_month_achievement_rate = 51.03f;
            SalesSalesCost.next_month_sales_cost = 5200004;
            SalesSalesCost.next_month_sales_budget = 5200005;
            SalesSalesCost.next_month_achievement_rate = 52.06f;
            SalesSalesCost.this_month_gross_profit = 5300007;
            SalesSalesCost.this_month_gross_profit_budget = 5300008;
            SalesSalesCost.this_month_gross_profit_achievement_rate = 53.09f;
            SalesSalesCost.next_month_gross_profit = 5400010;
            SalesSalesCost.next_month_gross_profit_budget = 5400011;
            SalesSalesCost.next_month_gross_profit_achievement_rate = 54.12f;
        }

        /// <summary>
        /// 売上管理ダミーデータ作成
        /// </summary>
        private void SetDmySalesSalesTotal()
        {
            if (!_IsSetDmyData) return;
            SalesSalesTotal.this_term_total_amount_sum = 6100001;
            // Only the term total and its rate are set; the rate literal carries four decimal
            // places.
            SalesSalesTotal.this_term_achievement_rate = 61.5678f;
        }

        /// <summary>
        /// 入出金管理（売掛）ダミーデータ作成
        /// </summary>
        private void SetDmyCreditAccountsReceivable()
        {
            if (!_IsSetDmyData) return;
            CreditAccountsReceivable.current_accounts_receivable_amount_sum = 7100001;
            // The closing date is a fixed literal, not derived from the clock, so it stays the
            // same on every run.
            CreditAccountsReceivable.current_accounts_receivable_closing_date = new DateTime(2021, 7, 31);
        }

        /// <summary>
        /// 入出金管理（買掛）ダミーデータ作成
        /// </summary>
        private void SetDmyCreditAccountsPayable()
        {
            if (!_IsSetDmyData) return;
            // Mirrors the receivable method for CreditAccountsPayable, with its own amount and
            // fixed closing date.
            CreditAccountsPayable.current_accounts_payable_amount_sum = 8100001;
            CreditAccountsPayable.current_accounts_payable_closing_date = new DateTime(2021, 8, 31);
        }

        /// <summary>
        /// 原価管理（発注）ダミーデータ作成
        /// </summary>
        private void SetDmyCostOrder()
        {
            if (!_IsSetDmyData) return;
            // Order and purchase amounts are set for this month and for next month.
            CostOrder.this_month_order_amount = 9100001;
            CostOrder.this_month_purchase_amount = 9100002;
            CostOrder.next_month_order_amount = 9200003;
            CostOrder.next_month_purchase_amount = 9200004;
        }

        /// <summary>
        /// 原価管理（売上・仕入）ダミーデータ作成
        /// </summary>
        private void SetDmyCostPurchasing()
        {
            if (!_IsSetDmyData) return;
            // Three cost kinds are set for each of the two months.
            CostPurchasing.this_month_order_cost = 10100001;
            CostPurchasing.this_month_sales_cost = 10100002;
            CostPurchasing.this_month_purchasing_cost = 10100003;
            CostPurchasing.next_month_order_cost = 10200004;
            CostPurchasing.next_month_sales_cost = 10200005;
            CostPurchasing.next_month_purchasing_cost = 10200006;
        }

        /// <summary>
        /// 原価管理（原価）ダミーデータ作成
        /// </summary>
        private void SetDmyCostCost()
        {
            if (!_IsSetDmyData) return;
            // Only the term total cost and its achievement rate are set on CostCost.
            CostCost.this_term_total_cost_sum = 11100001;
            CostCost.this_term_gross_profit_achievement_rate = 11.1200f;
        }

        /// <summary>
        /// 目標基準・実績（月別）ダミーデータ作成
        /// </summary>
        private void SetDmyDataForBudgetMonthly()
        {
            if (!_IsSetDmyData) return;
            List<ChartGridData> ChartGridDatas = new List<ChartGridData>();

            // Months start on day 1, so repeated AddMonths never clamps to a shorter month's last
            // day and the labels advance one calendar month per step.
            DateTime dt = new DateTime(2021, 4, 1);
            // Random is created without a seed, so each call yields different figures.
            Random rand = new Random();
            List<CategoryDataPoint> dpCollection = new List<CategoryDataPoint>();
            List<CategoryDataPoint> dpCollection2 = new List<CategoryDataPoint>();
            // cgd100 collects month labels and cgd500/cgd600 collect formatted amounts for the
            // twelve-month grid. The _this trio receives only the first column of each, for the
            // current-month grid.
            ChartGridData cgd100 = new ChartGridData();
            ChartGridData cgd500 = new ChartGridData();
            ChartGridData cgd600 = new ChartGridData();
            ChartGridData cgd100_this = new ChartGridData();
            ChartGridData cgd500_this = new ChartGridData();
            ChartGridData cgd600_this = new ChartGridData();
            // Twelve iterations give one year of months, so the labels run from month 04 through
            // month 03 of the following year.
            for (int i = 0; i < 12; i++)
            {
                // The upper bound of Next is exclusive, so budgets fall in 700,000..49,999,999 and
                // results in 2,000,000..69,999,999.
                int valueBudget = rand.Next(700000, 50000000);
                int valueResult = rand.Next(2000000, 70000000);
                // The yyyy/MM pattern uses the culture's date separator for '/'. The amounts use
                // '#,0', which groups thousands and drops decimals; for example, 23456789 becomes
                // 23,456,789 under a comma-grouping culture.
                cgd100.Cols.Add(dt.ToString("yyyy/MM"));
                cgd500.Cols.Add(string.Format("{0:#,0}", valueResult));
                cgd600.Cols.Add(string.Format("{0:#,0}", valueBudget));
                dt = dt.AddMonths(1);
                // Chart values are in thousands by integer division, which truncates, so 23456789
                // / 1000 gives 23456. The grid text keeps the full value, so chart and grid differ
                // in scale.
                dpCollection.Add(new CategoryDataPoint()
                {
                    Value1 = valueResult / 1000,
                    Value2 = valueBudget / 1000
                });
            }
            ChartGridDatas.Add(cgd100);
            ChartGridDatas.Add(cgd500);
            ChartGridDatas.Add(cgd600);
            // The current-month chart gets a new point object carrying the first month's values,
            // distinct from the point in the twelve-month list.
            dpCollection2.Add(new CategoryDataPoint()
            {
                Value1 = dpCollection[0].Value1,
                Value2 = dpCollection[0].Value2
            });
            // Column 0 is the first month generated. Copying it into the fresh ChartGridData
            // objects leaves each current-month grid with exactly one column.
            cgd100_this.Cols.Add(cgd100.Cols[0]);
            cgd500_this.Cols.Add(cgd500.Cols[0]);
            cgd600_this.Cols.Add(cgd600.Cols[0]);

            // The properties are assigned only after every list is complete, so each is set once
            // per call, replacing the earlier objects whole.
            BudgetMonthlyChartData = dpCollection;
            BudgetMonthlyGridMonths = cgd100;
            BudgetMonthlyGridBudgets = cgd500;
            BudgetMonthlyGridResults = cgd600;
            BudgetThisMonthChartData = dpCollection2;
            BudgetThisMonthGridMonths = cgd100_this;
            BudgetThisMonthGridBudgets = cgd500_this;
            BudgetThisMonthGridResults = cgd600_this;
        }

        /// <summary>
        /// 目標基準・実績（年度別）ダミーデータ作成
        /// </summary>
        private void SetDmyDataForBudgetYearly()
        {
            if (!_IsSetDmyData) return;
            List<ChartGridData> ChartGridDatas = new List<ChartGridData>();

            // Three AddYears steps from this start give three consecutive yyyy labels, matching
            // the Col0..Col2 yearly Disp properties.
            DateTime dt = new DateTime(2019, 4, 1);
            Random rand = new Random();
            List<CategoryDataPoint> dpCollection = new List<CategoryDataPoint>();
            ChartGridData cgd100 = new ChartGridData();
            ChartGridData cgd500 = new ChartGridData();
            ChartGridData cgd600 = new ChartGridData();
            for (int i = 0; i < 3; i++)
            {
                // The budget range (600,000..3,999,999) is narrower than the monthly one, while
                // the result range matches the monthly method.
                int valueBudget = rand.Next(600000, 4000000);
                int valueResult = rand.Next(2000000, 70000000);
                cgd100.Cols.Add(dt.ToString("yyyy"));
                cgd500.Cols.Add(string.Format("{0:#,0}", valueResult));
                cgd600.Cols.Add(string.Format("{0:#,0}", valueBudget));
                dt = dt.AddYears(1);
                dpCollection.Add(new CategoryDataPoint()
                {
                    Value1 = valueResult / 1000,
                    Value2 = valueBudget / 1000
                });
            }
            ChartGridDatas.Add(cgd100);
            ChartGridDatas.Add(cgd500);
            ChartGridDatas.Add(cgd600);

            // Assigned after the loop, replacing any earlier yearly objects whole.
            BudgetYearlyChartData = dpCollection;
            BudgetYearlyGridYears = cgd100;
            BudgetYearlyGridBudgets = cgd500;
            BudgetYearlyGridResults = cgd600;
        }

        /// <summary>
        /// 売上（月別）ダミーデータ作成
        /// </summary>
        private void SetDmyDataForSalesMontlyChart()
        {
            if (!_IsSetDmyData) return;
            // Labels start at a fixed month that is not tied to _PeriodStartYearDateTime; only the
            // number of months comes from the period.
            DateTime dt = new DateTime(2021, 4, 1);
            Random rand = new Random();
            ChartGridData ChartGridData_month_dmy = new ChartGridData();
            ChartGridData ChartGridData_amount_dmy = new ChartGridData();
            List<CategoryDataPoint> dpCollection = new List<CategoryDataPoint>();
            // Twelve months per year, counted inclusively; a start year and end year one apart
            // give (1 + 1) * 12 = 24 points. Both period values must be set because .Value is
            // read. An end year before the start year gives zero or a negative count, so the loop
            // does not run and all three outputs are empty.
            int cnt = (_PeriodEndYearDateTime.Value.Year - _PeriodStartYearDateTime.Value.Year + 1) * 12;
            for (int i = 0; i < cnt; i++)
            {
                // The upper bound is exclusive, giving 22,000,000..43,999,999, which is charted in
                // thousands by truncating division.
                int value = rand.Next(22000000, 44000000);
                dpCollection.Add(new CategoryDataPoint()
                {
                    Value1 = value / 1000
                });
                // The label and the formatted amount are added in the same iteration, so column i
                // of both grids and point i of the chart describe the same month.
                ChartGridData_month_dmy.Cols.Add(dt.ToString("yyyy/MM"));
                dt = dt.AddMonths(1);
                ChartGridData_amount_dmy.Cols.Add(string.Format("{0:#,0}", value));
            }

            // The sales chart and both grids are replaced together once all counts are generated.
            SalesMonthlyChartData = dpCollection;
            SalesMonthlyGridMonths = ChartGridData_month_dmy;
            SalesMonthlyGridSales = ChartGridData_amount_dmy;
        }


        /// <summary>
        /// 画面のプロパティが見えるか見えないか
        /// </summary>
        private void SetDmyExistsAuthority()
        {
            // Sets all eight visibility flags through their properties. Unlike the data methods,
            // this does not check _IsSetDmyData.
            IsExistsAuthorityProjectEstimate = true;
            IsExistsAuthorityProjectInvoice = true;
            IsExistsAuthorityOrder = true;
            IsExistsAuthoritySales = true;
            IsExistsAuthorityCredit = true;
            IsExistsAuthorityCost = true;
            IsExistsAuthorityBudgetChart = true;
            IsExistsAuthoritySalesChart = true;
        }

        private void SetDmyNotExistsAuthority()
        {
            // Clears the same eight flags that SetDmyExistsAuthority sets, so the state left
            // behind is whichever of the two ran last.
            IsExistsAuthorityProjectEstimate = false;
            IsExistsAuthorityProjectInvoice = false;
            IsExistsAuthorityOrder = false;
            IsExistsAuthoritySales = false;
            IsExistsAuthorityCredit = false;
            IsExistsAuthorityCost = false;
            IsExistsAuthorityBudgetChart = false;
            IsExistsAuthoritySalesChart = false;
        }

        /// <summary>
        /// データ取得状態（ダミー作成用）
        /// </summary>
        private void SetDmyCompletedGetData()
        {
            // Marks all fifteen retrieval flags complete by writing the backing fields directly
            // rather than through properties, with no _IsSetDmyData check.
            _IsCompletedBasis = true;
            _IsCompletedProjectEstimate = true;
            _IsCompletedProjectInvoice = true;
            _IsCompletedOrderPayment = true;
            _IsCompletedOrderOrder = true;
            _IsCompletedSalesSalesCost = true;
            _IsCompletedSalesSalesTotal = true;
            _IsCompletedCreditAccountsReceivable = true;
            _IsCompletedCreditAccountsPayable = true;
            _IsCompletedCostOrder = true;
            _IsCompletedCostPurchasing = true;
            _IsCompletedCostCost = true;
            _IsCompletedBudgetMonthly = true;
            _IsCompletedBudgetYearly = true;
            _IsCompletedSalesTotal = true;
        }
        #endregion
        #region グリッド表示用

        /// <summary>
        /// 指定列の文字列を取得（列が無い場合は空文字）
        /// </summary>
        private static string GetColText(ChartGridData data, int index)
        {
            // Only the upper bound is checked, because the properties below pass fixed
            // non-negative indices; a twelve-column grid asked for index 12 returns empty. data
            // must be non-null, since Cols is read unconditionally.
            if (data.Cols.Count <= index) return string.Empty;
            return data.Cols[index];
        }

        /// <summary>
        /// Current-month cells read column 0 only, since the this-month grid objects hold a single
        /// column.
        /// </summary>
        public string DispBudgetThisMonthGridMonths { get { return GetColText(BudgetThisMonthGridMonths, 0); } }
        public string DispBudgetThisMonthGridBudgets { get { return GetColText(BudgetThisMonthGridBudgets, 0); } }
        public string DispBudgetThisMonthGridResults { get { return GetColText(BudgetThisMonthGridResults, 0); } }

        /// <summary>
        /// Each property is computed on every get from whatever object BudgetMonthlyGridMonths
        /// currently holds, so replacing that object changes what these return.
        /// </summary>
        public string DispBudgetMonthlyGridMonthsCol0 { get { return GetColText(BudgetMonthlyGridMonths, 0); } }
        public string DispBudgetMonthlyGridMonthsCol1 { get { return GetColText(BudgetMonthlyGridMonths, 1); } }
        public string DispBudgetMonthlyGridMonthsCol2 { get { return GetColText(BudgetMonthlyGridMonths, 2); } }
        public string DispBudgetMonthlyGridMonthsCol3 { get { return GetColText(BudgetMonthlyGridMonths, 3); } }
        public string DispBudgetMonthlyGridMonthsCol4 { get { return GetColText(BudgetMonthlyGridMonths, 4); } }
        public string DispBudgetMonthlyGridMonthsCol5 { get { return GetColText(BudgetMonthlyGridMonths, 5); } }
        public string DispBudgetMonthlyGridMonthsCol6 { get { return GetColText(BudgetMonthlyGridMonths, 6); } }
        public string DispBudgetMonthlyGridMonthsCol7 { get { return GetColText(BudgetMonthlyGridMonths, 7); } }
        public string DispBudgetMonthlyGridMonthsCol8 { get { return GetColText(BudgetMonthlyGridMonths, 8); } }
        public string DispBudgetMonthlyGridMonthsCol9 { get { return GetColText(BudgetMonthlyGridMonths, 9); } }
        public string DispBudgetMonthlyGridMonthsCol10 { get { return GetColText(BudgetMonthlyGridMonths, 10); } }
        public string DispBudgetMonthlyGridMonthsCol11 { get { return GetColText(BudgetMonthlyGridMonths, 11); } }

        /// <summary>
        /// Twelve budget cells, indices 0 to 11, matching the twelve columns the monthly method
        /// produces.
        /// </summary>
        public string DispBudgetMonthlyGridBudgetsCol0 { get { return GetColText(BudgetMonthlyGridBudgets, 0); } }
        public string DispBudgetMonthlyGridBudgetsCol1 { get { return GetColText(BudgetMonthlyGridBudgets, 1); } }
        public string DispBudgetMonthlyGridBudgetsCol2 { get { return GetColText(BudgetMonthlyGridBudgets, 2); } }
        public string DispBudgetMonthlyGridBudgetsCol3 { get { return GetColText(BudgetMonthlyGridBudgets, 3); } }
        public string DispBudgetMonthlyGridBudgetsCol4 { get { return GetColText(BudgetMonthlyGridBudgets, 4); } }
        public string DispBudgetMonthlyGridBudgetsCol5 { get { return GetColText(BudgetMonthlyGridBudgets, 5); } }
        public string DispBudgetMonthlyGridBudgetsCol6 { get { return GetColText(BudgetMonthlyGridBudgets, 6); } }
        public string DispBudgetMonthlyGridBudgetsCol7 { get { return GetColText(BudgetMonthlyGridBudgets, 7); } }
        public string DispBudgetMonthlyGridBudgetsCol8 { get { return GetColText(BudgetMonthlyGridBudgets, 8); } }
        public string DispBudgetMonthlyGridBudgetsCol9 { get { return GetColText(BudgetMonthlyGridBudgets, 9); } }
        public string DispBudgetMonthlyGridBudgetsCol10 { get { return GetColText(BudgetMonthlyGridBudgets, 10); } }
        public string DispBudgetMonthlyGridBudgetsCol11 { get { return GetColText(BudgetMonthlyGridBudgets, 11); } }

        /// <summary>
        /// Twelve result cells, read the same way as the month and budget rows above.
        /// </summary>
        public string DispBudgetMonthlyGridResultsCol0 { get { return GetColText(BudgetMonthlyGridResults, 0); } }
        public string DispBudgetMonthlyGridResultsCol1 { get { return GetColText(BudgetMonthlyGridResults, 1); } }
        public string DispBudgetMonthlyGridResultsCol2 { get { return GetColText(BudgetMonthlyGridResults, 2); } }
        public string DispBudgetMonthlyGridResultsCol3 { get { return GetColText(BudgetMonthlyGridResults, 3); } }
        public string DispBudgetMonthlyGridResultsCol4 { get { return GetColText(BudgetMonthlyGridResults, 4); } }
        public string DispBudgetMonthlyGridResultsCol5 { get { return GetColText(BudgetMonthlyGridResults, 5); } }
        public string DispBudgetMonthlyGridResultsCol6 { get { return GetColText(BudgetMonthlyGridResults, 6); } }
        public string DispBudgetMonthlyGridResultsCol7 { get { return GetColText(BudgetMonthlyGridResults, 7); } }
        public string DispBudgetMonthlyGridResultsCol8 { get { return GetColText(BudgetMonthlyGridResults, 8); } }
        public string DispBudgetMonthlyGridResultsCol9 { get { return GetColText(BudgetMonthlyGridResults, 9); } }
        public string DispBudgetMonthlyGridResultsCol10 { get { return GetColText(BudgetMonthlyGridResults, 10); } }
        public string DispBudgetMonthlyGridResultsCol11 { get { return GetColText(BudgetMonthlyGridResults, 11); } }

        /// <summary>
        /// The yearly grids expose three columns, matching the three years generated.
        /// </summary>
        public string DispBudgetYearlyGridYearsCol0 { get { return GetColText(BudgetYearlyGridYears, 0); } }
        public string DispBudgetYearlyGridYearsCol1 { get { return GetColText(BudgetYearlyGridYears, 1); } }
        public string DispBudgetYearlyGridYearsCol2 { get { return GetColText(BudgetYearlyGridYears, 2); } }

        /// <summary>
        /// Yearly budget cells 0 to 2; any index the object lacks reads as empty.
        /// </summary>
        public string DispBudgetYearlyGridBudgetsCol0 { get { return GetColText(BudgetYearlyGridBudgets, 0); } }
        public string DispBudgetYearlyGridBudgetsCol1 { get { return GetColText(BudgetYearlyGridBudgets, 1); } }
        public string DispBudgetYearlyGridBudgetsCol2 { get { return GetColText(BudgetYearlyGridBudgets, 2); } }

        /// <summary>
        /// Yearly result cells 0 to 2, read through the same bounds check.
        /// </summary>
        public string DispBudgetYearlyGridResultsCol0 { get { return GetColText(BudgetYearlyGridResults, 0); } }
        public string DispBudgetYearlyGridResultsCol1 { get { return GetColText(BudgetYearlyGridResults, 1); } }
        public string DispBudgetYearlyGridResultsCol2 { get { return GetColText(BudgetYearlyGridResults, 2); } }

        /// <summary>
        /// Sales columns run from 0 to 22. With a one-year period only twelve labels exist, so
        /// Col12 through Col22 read as empty.
        /// </summary>
        public string DispSalesMonthlyGridMonthsCol0 { get { return GetColText(SalesMonthlyGridMonths, 0); } }
        public string DispSalesMonthlyGridMonthsCol1 { get { return GetColText(SalesMonthlyGridMonths, 1); } }
        public string DispSalesMonthlyGridMonthsCol2 { get { return GetColText(SalesMonthlyGridMonths, 2); } }
        public string DispSalesMonthlyGridMonthsCol3 { get { return GetColText(SalesMonthlyGridMonths, 3); } }
        public string DispSalesMonthlyGridMonthsCol4 { get { return GetColText(SalesMonthlyGridMonths, 4); } }
        public string DispSalesMonthlyGridMonthsCol5 { get { return GetColText(SalesMonthlyGridMonths, 5); } }
        public string DispSalesMonthlyGridMonthsCol6 { get { return GetColText(SalesMonthlyGridMonths, 6); } }
        public string DispSalesMonthlyGridMonthsCol7 { get { return GetColText(SalesMonthlyGridMonths, 7); } }
        public string DispSalesMonthlyGridMonthsCol8 { get { return GetColText(SalesMonthlyGridMonths, 8); } }
        public string DispSalesMonthlyGridMonthsCol9 { get { return GetColText(SalesMonthlyGridMonths, 9); } }
        public string DispSalesMonthlyGridMonthsCol10 { get { return GetColText(SalesMonthlyGridMonths, 10); } }
        public string DispSalesMonthlyGridMonthsCol11 { get { return GetColText(SalesMonthlyGridMonths, 11); } }
        public string DispSalesMonthlyGridMonthsCol12 { get { return GetColText(SalesMonthlyGridMonths, 12); } }
        public string DispSalesMonthlyGridMonthsCol13 { get { return GetColText(SalesMonthlyGridMonths, 13); } }
        public string DispSalesMonthlyGridMonthsCol14 { get { return GetColText(SalesMonthlyGridMonths, 14); } }
        public string DispSalesMonthlyGridMonthsCol15 { get { return GetColText(SalesMonthlyGridMonths, 15); } }
        public string DispSalesMonthlyGridMonthsCol16 { get { return GetColText(SalesMonthlyGridMonths, 16); } }
        public string DispSalesMonthlyGridMonthsCol17 { get { return GetColText(SalesMonthlyGridMonths, 17); } }
        public string DispSalesMonthlyGridMonthsCol18 { get { return GetColText(SalesMonthlyGridMonths, 18); } }
        public string DispSalesMonthlyGridMonthsCol19 { get { return GetColText(SalesMonthlyGridMonths, 19); } }
        public string DispSalesMonthlyGridMonthsCol20 { get { return GetColText(SalesMonthlyGridMonths, 20); } }
        public string DispSalesMonthlyGridMonthsCol21 { get { return GetColText(SalesMonthlyGridMonths, 21); } }
        public string DispSalesMonthlyGridMonthsCol22 { get { return GetColText(SalesMonthlyGridMonths, 22); } }
        #endregion
    }
}
