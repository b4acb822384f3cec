/*
 * Integration tests that seed rows through the create API and then call the services and condition
 * objects used by the cost-comparison, report, electronic-storage, mail and closing screens,
 * checking the totals, filters and order in each response. Each test creates its own projects,
 * purchases, slips, deposits or stored documents through Post and the Invoice and Purchase
 * helpers, mostly in a month or year of its own so rows from other tests stay out of the
 * aggregates. Report bodies are read either as lists of the condition type or, for fixed reports,
 * as a DataTable through ReportRows. Storage calls go through reflection in Storage. Closing tests
 * reopen every month they close in finally blocks, and the last two tests check only client-side
 * validation of the purchase-transition condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 原価比較（OUT_Q）・実績レポート（J）・電子保存とメール（M）・締め（U）の各画面が ViewModel から呼ぶサービスを、
    /// 画面と同じ条件で Web API の代役に対して通す。仕入推移レポート（J_3_2）の検索条件の規則も確かめる。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaIJKMUTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one: it writes the
        /// fixture's credentials and a freshly fetched token into WebApi's static fields, blocking
        /// on the token request through Result, before any service call in the test.
        /// </summary>
        public AreaIJKMUTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// Creates one row of the named resource by posting the form values under the versioned API
        /// path and returns the id parsed from the JSON body. Every seeding step in this class goes
        /// through it, so the id of one row can be passed on as a foreign key of the next.
        /// </summary>
        private static async Task<int> Post(string resource, Dictionary<string, string> values)
        {
            var created = await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + resource, values);
            return (int)JObject.Parse(created.ResponseBody)["id"];
        }

        /// <summary>案件と、その請求書（売上）の伝票を1件登録する</summary>
        private static async Task Invoice(string projectCode, int customerId, DateTime salesDate, decimal amount = 0)
        {
            // The project base is created first so its id can link the slip. slip_type 5 is the
            // invoice (sales) slip, and its slip_date decides which report period the sale falls
            // in.
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", projectCode }, { "m_supplier_id", customerId.ToString() } });
            // The amount defaults to zero, which is enough for tests that only check which rows
            // appear.
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "m_supplier_id", customerId.ToString() }, { "slip_date", salesDate.ToString("yyyy-MM-dd") }, { "total_amount", amount.ToString() } });
        }

        /// <summary>購買と、その仕入書の伝票を1件登録する</summary>
        private static async Task Purchase(string purchaseCode, int supplierId, DateTime purchaseDate, decimal amount = 0)
        {
            // Same shape as Invoice on the purchase side: slip_type 14 is the purchase-invoice
            // slip tied to the purchase base and dated by purchaseDate.
            var baseId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", purchaseCode }, { "m_supplier_id", supplierId.ToString() } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "14" }, { "t_purchase_base_id", baseId.ToString() }, { "m_supplier_id", supplierId.ToString() }, { "slip_date", purchaseDate.ToString("yyyy-MM-dd") }, { "total_amount", amount.ToString() } });
        }

        /// <summary>
        /// OUT_Q_1 原価比較（案件別）：期間の年月と得意先で、その月に売上のあった得意先の案件だけが出る
        /// （OUT_Q_2～6 も同じ条件を同じサービスで送る）
        /// </summary>
        [Fact]
        public async Task CostComparison_ListsTheMonthsInvoicedProjectsOfTheCustomer()
        {
            // Only Q1-IN should match: Q1-OTHER is customer 3 in the same month and Q1-LATER is
            // customer 1 two months later, so the customer filter and the month filter each rule
            // out one row.
            await Invoice("Q1-IN", 1, new DateTime(2036, 5, 10));
            await Invoice("Q1-OTHER", 3, new DateTime(2036, 5, 12));
            await Invoice("Q1-LATER", 1, new DateTime(2036, 7, 1));
            // 画面は日付を選ぶが、年月だけを送る
            var condition = new OUT_Q_1WindowViewModel.iv { target_ym_from = new DateTime(2036, 5, 20), target_ym_to = new DateTime(2036, 5, 20), m_supplier_id = "1" };

            // Only year and month of the chosen day count, so a condition dated the 20th still
            // covers invoices on the 10th and 12th.
            var result = await new PlanResultServices().SearchPlanResultProjectAsync(condition, "Q1");

            Assert.Equal("Q1-IN", Assert.Single(result.Results).project_code);
        }

        /// <summary>
        /// OUT_Q_1：売上と、受注請書・請求書の原価伝票の原価から、受注原価・売上原価とその粗利・率（割合）・変動が出る。
        /// OUT_Q_6（物件別）：物件のコードと名前、案件原価（請求書の原価）と購買の仕入による購買原価の変動が出る
        /// </summary>
        [Fact]
        public async Task CostComparison_ComputesEachCostAndItsFluctuation()
        {
            // Builds one property with one project under it, an invoice of 1000 in the target
            // month, two undated cost slips (slip_type 10) and a purchase linked to the project
            // with one purchase slip of 800.
            var propertyId = await Post("m_properties", new Dictionary<string, string> { { "property_code", "Q6-PROP" }, { "property_name", "原価比較の物件" } });
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "Q-FIG" }, { "m_supplier_id", "1" }, { "m_property_id", propertyId.ToString() } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "m_supplier_id", "1" }, { "slip_date", "2037-08-10" }, { "total_amount", "1000" } });
            // gross_profit_calc_kubun separates the two cost slips: the assertions expect the 600
            // slip back as order cost and the 700 slip as sales cost.
            foreach (var (kubun, amount) in new[] { ("2", "600"), ("5", "700") })
                await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "10" }, { "t_project_base_id", baseId.ToString() }, { "gross_profit_calc_kubun", kubun }, { "total_amount", amount } });
            var purchaseId = await Post("t_purchase_bases", new Dictionary<string, string> { { "t_project_base_id", baseId.ToString() } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "14" }, { "t_purchase_base_id", purchaseId.ToString() }, { "total_amount", "800" } });
            var month = new DateTime(2037, 8, 1);

            // Both searches cover only the invoice's month. The cost slips and the purchase slip
            // carry no date, yet their amounts are expected in the figures, reached through the
            // project.
            var project = Assert.Single((await new PlanResultServices().SearchPlanResultProjectAsync(new OUT_Q_1WindowViewModel.iv { target_ym_from = month, target_ym_to = month, m_supplier_id = "1" }, "Q1")).Results);
            var property = Assert.Single((await new PlanResultServices().SearchPlanResultPropertyAsync(new OUT_Q_6WindowViewModel.SearchCondition { target_ym_from = month, target_ym_to = month, m_supplier_id = "1" }, "Q6")).Results);

            // Traced: gross profit 1000 − 600 = 400, sales gross profit 1000 − 700 = 300,
            // fluctuation 700 − 600 = 100.
            Assert.Equal(new long?[] { 1000, 600, 400, 700, 300, 100 }, new[] { project.sales_amount, project.order_cost, project.gross_profit_amount, project.sales_cost, project.sales_gross_profit_amount, project.fluctuation_amount });
            // Profit rates are fractions of sales: 400 / 1000 = 0.4 and 300 / 1000 = 0.3. The
            // fluctuation rate 0.1667 matches 100 / 600 rounded to four places, so it is taken
            // relative to order cost.
            Assert.Equal(new double?[] { 0.4, 0.3, 0.1667 }, new[] { project.gross_profit_rate, project.sales_gross_profit_rate, project.fluctuation_rate });
            // With sales cost above order cost the sign comes back as +.
            Assert.Equal("+", project.fluctuation_sign);
            Assert.Equal(new[] { "Q6-PROP", "原価比較の物件" }, new[] { property.property_code, property.property_name });
            // For the property, project cost is the 700 sales-cost slip and purchase cost the 800
            // purchase slip: 1000 − 800 = 200 purchase gross profit and 800 − 700 = 100
            // fluctuation.
            Assert.Equal(new long?[] { 700, 800, 200, 100 }, new[] { property.project_cost, property.purchase_cost, property.purchase_gross_profit_amount, property.fluctuation_amount });
        }

        /// <summary>
        /// J_4_3_1 売上月報・J_2_1 得意先別原価チェックリスト：得意先で集計すると、対象月（期間）からの
        /// その得意先の売上だけが出る（J_4_2_1 売上日報の条件は WPF の型を読むため Mono では作れない）
        /// </summary>
        [Fact]
        public async Task SalesReports_ListTheCustomersSalesOfThePeriod()
        {
            // 他のテストの伝票が集計に入らないよう、どのテストよりも後の年にする
            await Invoice("J4-IN", 1, new DateTime(2045, 3, 10));
            // Customer 3 in the same month and customer 1 two months earlier must both drop out,
            // leaving exactly one row in each report.
            await Invoice("J4-OTHER", 3, new DateTime(2045, 3, 10));
            await Invoice("J4-BEFORE", 1, new DateTime(2045, 1, 10));
            var month = new DateTime(2045, 3, 10);

            // The monthly report gets only a start month, the per-customer flag and the customer
            // id. The check list gets an explicit first-to-last-day range, an empty variety object
            // and the customer as a nested m_suppliers carrying only the id.
            var monthly = await new SalesMonthlyReportServices().GetSalesMonthlyReportAllAsync(new SalesMonthlyReportCondition { target_ym_from = month, aggregate_unit_supplier = true, supplier_id = 1 }, 0);
            var check = await new SalesCostCheckListBySupplierServices().GetSalesCostCheckListBySupplierAllAsync(
                new SalesCostCheckListBySupplierCondition { target_ym_from = new DateTime(2045, 3, 1), target_ym_to = new DateTime(2045, 3, 31), m_suppliers = new m_suppliers { id = 1 }, m_varieties = new m_varieties() }, 0);

            // Both bodies are lists of the condition type itself; Single fails the test if the
            // other customer's or the earlier month's invoice leaks in.
            Assert.Equal("000001", Assert.Single(JsonConvert.DeserializeObject<List<SalesMonthlyReportCondition>>(monthly.ResponseBody)).supplier_cd);
            Assert.Equal("株式会社サンプル建設", Assert.Single(JsonConvert.DeserializeObject<List<SalesCostCheckListBySupplierCondition>>(check.ResponseBody)).supplier_name);
        }

        /// <summary>
        /// J_4_3_2 仕入月報・J_2_2 仕入先別原価チェックリスト：仕入先で集計すると、対象月（期間）からの
        /// その仕入先の仕入だけが出る（J_4_2_2 仕入日報の条件は WPF の型を読むため Mono では作れない）
        /// </summary>
        [Fact]
        public async Task PurchaseReports_ListTheSuppliersPurchasesOfThePeriod()
        {
            // Mirror of the sales test: supplier 2 in April is the only expected row, while
            // supplier 3 and the February purchase must be filtered out.
            await Purchase("J4P-IN", 2, new DateTime(2045, 4, 10));
            await Purchase("J4P-OTHER", 3, new DateTime(2045, 4, 10));
            await Purchase("J4P-BEFORE", 2, new DateTime(2045, 2, 10));
            var month = new DateTime(2045, 4, 10);

            var monthly = await new PurchaseMonthlyReportServices().GetPurchaseMonthlyReportAllAsync(new PurchaseMonthlyReportCondition { target_ym_from = month, aggregate_unit_supplier = true, supplier_id = 2 }, 0);
            var check = await new PurchaseCostCheckListBySupplierServices().GetPurchaseCostCheckListBySupplierAllAsync(
                new PurchaseCostCheckListBySupplierCondition { target_ym_from = new DateTime(2045, 4, 1), target_ym_to = new DateTime(2045, 4, 30), m_suppliers = new m_suppliers { id = 2 }, m_varieties = new m_varieties() }, 0);

            Assert.Equal("000002", Assert.Single(JsonConvert.DeserializeObject<List<PurchaseMonthlyReportCondition>>(monthly.ResponseBody)).supplier_cd);
            Assert.Equal("サンプル資材株式会社", Assert.Single(JsonConvert.DeserializeObject<List<PurchaseCostCheckListBySupplierCondition>>(check.ResponseBody)).supplier_name);
        }

        /// <summary>
        /// J_1_3 売上推移・J_3_2 仕入推移：取引先で集計すると、期間の月ごとの合計と前年同月の合計が
        /// 月の見出しの行（row_type 0）に続く2行で出る
        /// </summary>
        [Fact]
        public async Task Transition_TotalsEachMonthAndTheYearBefore()
        {
            // Customer 1 has 100 in April and 200 in May of the period and 50 in April of the year
            // before. Customer 3's 999 and supplier 3's 999 must show up in neither total.
            await Invoice("R3-APR", 1, new DateTime(2039, 4, 3), 100);
            await Invoice("R3-MAY", 1, new DateTime(2039, 5, 30), 200);
            await Invoice("R3-LASTYEAR", 1, new DateTime(2038, 4, 15), 50);
            await Invoice("R3-OTHER", 3, new DateTime(2039, 4, 3), 999);
            await Purchase("T2-APR", 2, new DateTime(2039, 4, 3), 70);
            await Purchase("T2-OTHER", 3, new DateTime(2039, 4, 3), 999);
            // The end is the first of May, so the period spans two month columns, April and May.
            DateTime from = new DateTime(2039, 4, 1), to = new DateTime(2039, 5, 1);

            // The sales condition passes only customer_id, while the purchase condition also sets
            // supplier_cd, which the validation tests at the end show is required for per-supplier
            // aggregation.
            var sales = JsonConvert.DeserializeObject<List<ProjectBasesTransitionCondition>>((await new ProjectBasesTransitionServices().GetProjectBasesTransitionAllAsync(
                new ProjectBasesTransitionCondition { target_ym_from = from, target_ym_to = to, aggregate_unit_customer = true, customer_id = "1" }, 0)).ResponseBody);
            var purchases = JsonConvert.DeserializeObject<List<PurchaseBasesTransitionCondition>>((await new PurchaseBasesTransitionServices().GetPurchaseBasesTransitionAllAsync(
                new PurchaseBasesTransitionCondition { target_ym_from = from, target_ym_to = to, aggregate_unit_supplier = true, supplier_id = "2", supplier_cd = "000002" }, 0)).ResponseBody);

            // Exactly three rows: the month header, then this period's amounts, then the same
            // months of the year before.
            Assert.Equal(new[] { 0, 1, 2 }, sales.Select(x => x.row_type));
            Assert.Equal(new[] { "2039/04", "2039/05" }, new[] { sales[0].salesmonth, sales[0].salesmonth1 });
            // Period row: April 100, May 200, sum 300.
            Assert.Equal(new decimal?[] { 100, 200, 300 }, new[] { sales[1].sales_amount, sales[1].sales_amount1, sales[1].sum_sale_amount });
            // Previous-year row: the 50 lands under April, May has nothing and shows 0 rather than
            // null, so the sum is 50.
            Assert.Equal(new decimal?[] { 50, 0, 50 }, new[] { sales[2].sales_amount, sales[2].sales_amount1, sales[2].sum_sale_amount });
            // Index 1 is supplier 2's period row: 70 in April and 0 in May.
            Assert.Equal(new decimal?[] { 70, 0 }, new[] { purchases[1].purchase_amount, purchases[1].purchase_amount1 });
        }

        /// <summary>
        /// J_1_10 売上レポート：得意先別にすると、期間の売上が得意先ごとに合計され、選んだ項目の降順に並ぶ
        /// </summary>
        [Fact]
        public async Task SalesReport_TotalsPerCustomerInTheChosenOrder()
        {
            // Customer 1 has 100 on the first and 50 on the last day of June, so both ends of the
            // month are inside. Customer 3 has 250 in June and 1000 in July, which is outside.
            await Invoice("R10-A", 1, new DateTime(2040, 6, 1), 100);
            await Invoice("R10-B", 1, new DateTime(2040, 6, 30), 50);
            await Invoice("R10-C", 3, new DateTime(2040, 6, 15), 250);
            await Invoice("R10-LATER", 3, new DateTime(2040, 7, 1), 1000);
            var month = new DateTime(2040, 6, 1);

            // sort_item names the column to order by, and descending reverses that order.
            var result = await new InvoiceSummaryReportService().GetInvoiceSummaryReportAllAsync(new InvoiceSummaryReportCondition
            {
                target_ym_from = month,
                target_ym_to = month,
                aggregate_unit = J_1_10ViewModel.enum_aggregate_unit.Customer,
                sort_item = "sum_total",
                descending = true,
            }, 0);

            var rows = JsonConvert.DeserializeObject<List<InvoiceSummaryReportCondition>>(result.ResponseBody);
            // Sums: customer 3 = 250 and customer 1 = 100 + 50 = 150, so descending order puts
            // customer 3 first.
            Assert.Equal(new[] { "000003", "000001" }, rows.Select(x => x.supplier_cd));
            Assert.Equal(new decimal?[] { 250, 150 }, rows.Select(x => x.sum_total));
        }

        /// <summary>
        /// J_3_3 仕入ステータス別集計：仕入先で集計すると、その仕入先の購買がステータスごとに
        /// 状態日の月の列へ（発注は発注額、仕入は仕入額で）合計される
        /// </summary>
        [Fact]
        public async Task PurchaseByStatus_TotalsEachStatusPerMonth()
        {
            // Local helper that posts a purchase base with no slips, carrying the status, the date
            // that status was reached and the amount under the key the caller picks, either the
            // order total or the purchase total.
            async Task Base(int supplierId, int status, DateTime statusDate, string amountKey, int amount) =>
                await Post("t_purchase_bases", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "status", status.ToString() }, { "status_date", statusDate.ToString("yyyy-MM-dd") }, { amountKey, amount.ToString() } });
            // Supplier 2 has status 1 with an order total of 100 in February and status 4 with a
            // purchase total of 80 in March. Supplier 3's row fails the supplier filter and the
            // May row falls outside the period.
            await Base(2, 1, new DateTime(2041, 2, 10), "order_total_amount", 100);
            await Base(2, 4, new DateTime(2041, 3, 5), "purchase_total_amount", 80);
            await Base(3, 1, new DateTime(2041, 2, 10), "order_total_amount", 999);
            await Base(2, 1, new DateTime(2041, 5, 1), "order_total_amount", 999);
            // m_suppliers is not set in the initializer but is dereferenced on the next line, so
            // that line relies on the condition's constructor having created it; a null there
            // would throw before any request.
            var condition = new PurchaseBasesByStatusSummaryReportCondition { target_ym_from = new DateTime(2041, 2, 1), target_ym_to = new DateTime(2041, 3, 1), aggregate_unit_supplier = true, supplier_cd = "000002" };
            condition.m_suppliers.id = 2;

            var result = await new PurchaseBasesByStatusSummaryReportService().GetPurchaseBasesByStatusSummaryReportAllAsync(condition, 0);

            var rows = JsonConvert.DeserializeObject<List<PurchaseBasesByStatusSummaryReportCondition>>(result.ResponseBody);
            // The month labels are read from the first row, and each status row carries one amount
            // per month column plus their sum.
            Assert.Equal(new[] { "2041/02", "2041/03" }, new[] { rows[0].month, rows[0].month1 });
            var ordered = rows.Single(x => x.status == "発注");
            var purchased = rows.Single(x => x.status == "仕入");
            // Status 1 comes back as 発注 with 100 in February, 0 in March and 100 in total; status
            // 4 comes back as 仕入 with 80 in March only. The amounts arrive as strings.
            Assert.Equal(new[] { "100", "0", "100" }, new[] { ordered.status_amount, ordered.status_amount1, ordered.sum_status_amount });
            Assert.Equal(new[] { "0", "80", "80" }, new[] { purchased.status_amount, purchased.status_amount1, purchased.sum_status_amount });
        }

        /// <summary>
        /// J_1_5 売上クロス集計：縦に得意先、横に部門を選ぶと、期間の売上が得意先と部門の組ごとに合計される
        /// </summary>
        [Fact]
        public async Task SalesCross_TotalsEachCustomerAndDepartmentPair()
        {
            // Local helper like Invoice, but the project base carries a department instead of a
            // project code.
            async Task Sale(int customerId, int departmentId, DateTime salesDate, int amount)
            {
                var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "m_supplier_id", customerId.ToString() }, { "m_department_id", departmentId.ToString() } });
                await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "m_supplier_id", customerId.ToString() }, { "slip_date", salesDate.ToString("yyyy-MM-dd") }, { "total_amount", amount.ToString() } });
            }
            // Customer 1 in department 1 gets 100 and 20 on the first and last day of March; the
            // 999 in May is outside the period.
            await Sale(1, 1, new DateTime(2042, 3, 1), 100);
            await Sale(1, 1, new DateTime(2042, 3, 31), 20);
            await Sale(1, 2, new DateTime(2042, 3, 10), 40);
            await Sale(3, 1, new DateTime(2042, 3, 10), 70);
            await Sale(1, 1, new DateTime(2042, 5, 1), 999);
            var month = new DateTime(2042, 3, 1);

            // aggregate_item_ver and aggregate_item_hor pick the row and column items. The
            // expected strings put customer names in the vertical position and department names in
            // the horizontal one.
            var result = await new ProjectBaseSalesResultServices().GetSalesResultAllAsync(new ProjectBasesSalesResult
            {
                target_ym_from = month,
                target_ym_to = month,
                IsSale = true,
                aggregate_item_ver = 5,
                aggregate_item_hor = 6,
            }, 0);

            // The response order is not relied on: rows are sorted by vertical id, then horizontal
            // id, before being formatted as vertical name/horizontal name/sum.
            var rows = JsonConvert.DeserializeObject<List<ProjectBasesSalesResult>>(result.ResponseBody)
                .OrderBy(x => x.aggregate_id_ver).ThenBy(x => x.aggregate_id_hor)
                .Select(x => $"{x.aggregate_name_ver}/{x.aggregate_name_hor}/{x.sum_amount}");
            // Expected totals: 100 + 20 = 120 for customer 1 in department 1, 40 in department 2,
            // and 70 for customer 3 in department 1. Pairs with no sales must not appear, since
            // the sequence is compared exactly.
            Assert.Equal(new[] { "株式会社サンプル建設/営業部/120", "株式会社サンプル建設/工事部/40", "株式会社サンプル商事/営業部/70" }, rows);
        }

        /// <summary>帳票データ（Z_6_1 と同じく表として読む）</summary>
        private static async Task<List<System.Data.DataRow>> ReportRows(ReportTypes type, Dictionary<string, string> parameters) =>
            System.Data.DataTableExtensions.AsEnumerable(JsonConvert.DeserializeObject<System.Data.DataTable>((await new ReportServices().GetAllAsync(type, parameters)).ResponseBody)).ToList();

        /// <summary>
        /// K_1 得意先元帳（Z_6_1 の V_1）：期間前の売上と入金の差が繰越になり、期間の売上・入金が日付順に、その後の残高付きで出る。
        /// K_5 仕入先元帳（V_6）は仕入と支払で同じく出る
        /// </summary>
        [Fact]
        public async Task Ledgers_CarryTheBalance_ThenSlipsAndMoneyByDate()
        {
            // New customer and supplier masters keep other tests' slips out of both ledgers,
            // because each ledger is filtered by party id.
            var customer = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "K1-LEDGER" }, { "supplier_name", "元帳の得意先" }, { "customer_flag", "1" } });
            var supplier = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "K5-LEDGER" }, { "supplier_name", "元帳の仕入先" }, { "supplier_flag", "1" } });
            // The January invoice of 500 lies before the February period, so it only feeds the
            // carried-over balance.
            await Invoice("K1-BEFORE", customer, new DateTime(2046, 1, 20), 500);
            await Invoice("K1-IN", customer, new DateTime(2046, 2, 10), 1000);
            // The deposit on the 5th comes before the invoice on the 10th, and the lump payment on
            // the 25th comes after the purchase on the 3rd, which fixes the row order checked
            // below.
            await Post("t_deposits", new Dictionary<string, string> { { "m_supplier_id", customer.ToString() }, { "deposit_date", "2046-02-05" }, { "total_amount", "1200" } });
            await Purchase("K5-IN", supplier, new DateTime(2046, 2, 3), 400);
            await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", supplier.ToString() }, { "withdrawal_date", "2046-02-25" }, { "total_amount", "150" } });
            // Z_6_1 が V_1・V_6 で送る条件
            Dictionary<string, string> Condition(int party) => new Dictionary<string, string> { { "target_ym_from", "eq:2046/02" }, { "target_ym_to", "eq:2046/02" }, { "supplier_id", "eq:" + party }, { "sort_item", "eq:0" }, { "sort_order", "eq:0" } };

            // Both ledgers are read as DataRows, so columns are looked up by name and compared
            // through string formatting.
            var customerRows = await ReportRows(ReportTypes.V_1CustomerLedgerReport, Condition(customer));
            var supplierRows = await ReportRows(ReportTypes.V_6SupplierLedgerReport, Condition(supplier));

            // Trace: carry 500; the deposit on the 5th gives 500 − 1200 = −700; the invoice on the
            // 10th gives −700 + 1000 = 300. Rows follow date order, not slip type.
            Assert.Equal(new[] { "繰越/500", "入金/-700", "売上/300" }, customerRows.Select(r => $"{r["summary"]}/{r["balance"]}"));
            // The sales row carries the project code of its invoice.
            Assert.Equal("K1-IN", customerRows[2]["project_code"]);
            // Supplier side: nothing before the period, so carry 0; purchase 400 gives 400;
            // payment 150 gives 400 − 150 = 250.
            Assert.Equal(new[] { "繰越/0", "仕入/400", "支払/250" }, supplierRows.Select(r => $"{r["summary"]}/{r["balance"]}"));
        }

        /// <summary>
        /// K_6 物件台帳（Z_6_1 の O_1）：物件の案件の期間の売上（請求書）と、粗利を購買で計算するときは購買の仕入が原価として、
        /// 物件コード付きで出る（期間外の売上は出ない）
        /// </summary>
        [Fact]
        public async Task PropertyLedger_ListsTheProjectsSalesAndCostsWithTheProperty()
        {
            // One property with one project, which gets invoices of 900 in April and 999 in June,
            // plus a purchase linked to the project with a 400 slip in April.
            var propertyId = await Post("m_properties", new Dictionary<string, string> { { "property_code", "K6-PROP" }, { "property_name", "台帳の物件" } });
            var projectId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "K6-P1" }, { "m_property_id", propertyId.ToString() } });
            foreach (var (date, amount) in new[] { ("2047-04-10", "900"), ("2047-06-10", "999") })
                await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", projectId.ToString() }, { "slip_date", date }, { "total_amount", amount } });
            var purchaseId = await Post("t_purchase_bases", new Dictionary<string, string> { { "t_project_base_id", projectId.ToString() } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "14" }, { "t_purchase_base_id", purchaseId.ToString() }, { "slip_date", "2047-04-20" }, { "total_amount", "400" } });
            // FixedReportViewModel が O_1 で送る条件（粗利計算：購買）
            var condition = new Dictionary<string, string> { { "target_ym_from", "gte:204704" }, { "target_ym_to", "lte:204704" }, { "gross_profit_calc", "eq:1" }, { "property_id", "eq:" + propertyId } };

            // Only April is in the range, so the June invoice of 999 must not appear.
            var rows = await ReportRows(ReportTypes.O_1PropertyLedgerReport, condition);

            // Exactly one row: 900 in sales, 400 in purchase cost and 900 − 400 = 500 gross
            // profit, tagged with the property and project codes.
            Assert.Equal(new[] { "K6-PROP/K6-P1/900/400/500" }, rows.Select(r => $"{r["property_code"]}/{r["project_code"]}/{r["sale_amount"]}/{r["purchase_cost"]}/{r["gross_profit_amount"]}"));
        }

        /// <summary>電子保存サービス（アセンブリ内部のクラスのため、画面と同じメソッドをリフレクションで呼ぶ）</summary>
        private static ApiResultModel Storage(string method, t_electric_storages model)
        {
            // The service type is looked up by name in the assembly that holds BaseService, and
            // CreateInstance with true allows a non-public constructor.
            var type = typeof(BaseService).Assembly.GetType("PeldeRel.Service.ElectricStorageService");
            // Invokes the named method with the model as its only argument and blocks on the
            // returned task through Result, so callers get the ApiResultModel synchronously. A
            // name that does not exist makes GetMethod return null and the call throw.
            return ((Task<ApiResultModel>)type.GetMethod(method).Invoke(Activator.CreateInstance(type, true), new object[] { model })).Result;
        }

        /// <summary>電子保存の1件（一覧・PDF表示の取得は件数上限で WPF を読むため、件数上限なしで直接読む）</summary>
        private static JObject StoredDocument(int id) => JObject.Parse(new ExcuteHttpClient().GetDataListAsync(
            ApiSetting.BaseAddress + "/api/v1/t_electric_storages/pdf", new Dictionary<string, string> { { "id", id.ToString() }, { "is_NotDownLoad", "1" } }, 0).Result.ResponseBody);

        /// <summary>
        /// M_5 スキャン・アップロード：PDFを書類の情報と取引先付きで電子保存し、
        /// M_1 電子保存管理で摘要を書き換えると、その書類の摘要だけが変わる
        /// </summary>
        [Fact]
        public void Upload_ThenSummaryEdit()
        {
            // is_ScanSave marks a scan upload, and s3_path carries the file content as a base64
            // string that the later read returns unchanged as s3_path_base64.
            var uploaded = Storage("PostElectricStorageAsync", new t_electric_storages
            {
                is_ScanSave = true,
                s3_path = "JVBERi0xLjQ=",
                document_type = "A-1",
                document_name = "スキャンした見積書",
                supplier_id = 1,
                supplier_cd = "000001",
                summary = "受領分",
            });
            Assert.Equal(200, uploaded.StatusCode);
            // The create response is a JSON array; Single asserts that one upload yields exactly
            // one stored row.
            var id = (int)JArray.Parse(uploaded.ResponseBody).Single()["id"];

            // The summary update sends only id and summary.
            var edited = Storage("PostElectricStorageAsyncUpdateSummary", new t_electric_storages { id = id, summary = "差し替え済" });

            Assert.Equal(200, edited.StatusCode);
            var document = StoredDocument(id);
            // Only the summary changed: the document name and the content read back as uploaded.
            Assert.Equal("差し替え済", (string)document["summary"]);
            Assert.Equal("スキャンした見積書", (string)document["document_name"]);
            Assert.Equal("JVBERi0xLjQ=", (string)document["s3_path_base64"]);
        }

        /// <summary>
        /// M_3 作成したメールの再送：元のメールの宛先・件名・本文が、新しい電子保存として登録される
        /// </summary>
        [Fact]
        public void MailResend_StoresACopyWithTheMailFields()
        {
            // An earlier stored document, used only to show that the resend gets an id of its own.
            var first = (int)JArray.Parse(Storage("PostElectricStorageAsync", new t_electric_storages { s3_path = "JVBERi0xLjQ=", document_type = "D-1" }).ResponseBody)[0]["id"];
            // M_3 は開いた電子保存情報の id と出力者を消して登録し直す
            var resend = Storage("PostElectricStorageAsync", new t_electric_storages
            {
                is_ScanSave = true,
                s3_path = "JVBERi0xLjQ=",
                document_type = "D-1",
                to_mail_address = "tanaka@example.com",
                cc_mail_address = "cc@example.com",
                mail_title = "請求書の再送",
                mail_body = "再送いたします。",
            });

            Assert.Equal(200, resend.StatusCode);
            var id = (int)JArray.Parse(resend.ResponseBody).Single()["id"];
            // A different id shows that the resend created a new row instead of overwriting one.
            Assert.NotEqual(first, id);
            var document = StoredDocument(id);
            // All four mail fields read back exactly as sent.
            Assert.Equal("tanaka@example.com", (string)document["to_mail_address"]);
            Assert.Equal("cc@example.com", (string)document["cc_mail_address"]);
            Assert.Equal("請求書の再送", (string)document["mail_title"]);
            Assert.Equal("再送いたします。", (string)document["mail_body"]);
        }

        /// <summary>
        /// M_4 メール送信管理：Z_6_1 がメールで出力した帳票は、伝票ごとの電子保存として登録されて配列で返り
        /// （Z_6_1・M_3 が配列で読む）、Z_8 で送信した後、M_4 の条件（出力方法名「メール」）で見つかる。
        /// 印刷で出力した帳票は見つからない
        /// </summary>
        [Fact]
        public void MailHistory_FindsTheMailedDocuments_NotThePrinted()
        {
            // Z_6_1 の出力：出力方法のコードだけを送る（3:メール、2:印刷）
            var mailed = JArray.Parse(Storage("PostElectricStorageAsync", new t_electric_storages { document_type = "D-1", document_id_list = "41,42", s3_path = "JVBERi0xLjQ=", output_method = 3, property_name = "電子取引" }).ResponseBody);
            // Output method 3 with two ids in document_id_list yields one stored row per id;
            // method 2 with one id yields a single row.
            var printed = JArray.Parse(Storage("PostElectricStorageAsync", new t_electric_storages { document_type = "D-1", document_id_list = "43", s3_path = "JVBERi0xLjQ=", output_method = 2, property_name = "電子保存(出力)" }).ResponseBody);
            // Each element's document_id is one entry of the comma-separated list, in list order.
            Assert.Equal(new[] { "41", "42" }, mailed.Select(x => (string)x["document_id"]));
            // Posting again with an existing id updates that row: each mailed row gets a
            // recipient, a title and send_status 2.
            foreach (var entry in mailed)
                Assert.Equal(200, Storage("PostElectricStorageAsync", new t_electric_storages { id = (int)entry["id"], to_mail_address = "sato@example.com", mail_title = "請求書", send_status = 2 }).StatusCode);

            // M_4 の一覧取得と同じ条件 output_method_name = メール（件数上限は WPF を読むため、上限なしで直接読む）
            var condition = new Dictionary<string, string> { { "output_method_name", EnumDisplayName.GetName(ConditionTypes.Equal) + "メール" } };
            // The list is read with no row limit and deserialized into the storage model so the
            // ids can be collected.
            var found = JsonConvert.DeserializeObject<List<t_electric_storages>>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_electric_storages/list", condition, 0).Result.ResponseBody);

            var ids = found.Select(x => x.id).ToList();
            // Rows mailed by other tests can also be listed, so the checks test membership, not
            // equality.
            Assert.All(mailed, x => Assert.Contains((int?)x["id"], ids));
            Assert.DoesNotContain((int?)printed.Single()["id"], ids);
        }

        /// <summary>
        /// M_1 電子保存管理：案件の帳票を選ぶと、案件の書類種別（A-1|B-1|…の一つの値で送る）のどれかの書類が出て、
        /// 購買の書類は出ない（件数上限は WPF を読むため、同じ条件を上限なしで直接送る）
        /// </summary>
        [Fact]
        public void StorageList_ProjectKinds_ListsAnyOfThem()
        {
            // Stores one document of the given kind and returns the id of the first element of the
            // array response.
            int Stored(string kind) => (int)JArray.Parse(Storage("PostElectricStorageAsync", new t_electric_storages { s3_path = "JVBERi0xLjQ=", document_type = kind }).ResponseBody)[0]["id"];
            var estimate = Stored("A-1");
            var invoice = Stored("D-1");
            // I-1 is not among the kinds sent in the condition, so this row must be left out.
            var purchaseOrder = Stored("I-1");

            // One parameter holds all project kinds joined with |, and any one of them is expected
            // to match.
            var condition = new Dictionary<string, string> { { "document_type", "A-1|B-1|C-1|C-2|C-3|D-1|E-1" } };
            var ids = JsonConvert.DeserializeObject<List<t_electric_storages>>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_electric_storages/list", condition, 0).Result.ResponseBody).Select(x => x.id).ToList();

            // Membership checks again, because rows from other tests share the same table.
            Assert.Contains(estimate, ids);
            Assert.Contains(invoice, ids);
            Assert.DoesNotContain(purchaseOrder, ids);
        }

        /// <summary>
        /// U_2_1・U_3_2：直近の売掛・買掛の締日は、締めた月のうち最も新しい月（1件だけ新しい順に取る）
        /// </summary>
        [Fact]
        public async Task RecentClosingDate_IsTheLatestClosedMonth()
        {
            // Two receivable months and two payable months are closed, so the latest one has an
            // earlier closed month to be chosen over.
            var receivable = new AccountsReceivableSummaryServices();
            var payable = new AccountsPayableSummaryServices();
            await receivable.PostClosing(new DateTime(2038, 1, 31).ToShortDateString());
            await receivable.PostClosing(new DateTime(2038, 2, 28).ToShortDateString());
            await payable.PostClosing(new DateTime(2038, 3, 31).ToShortDateString());
            await payable.PostClosing(new DateTime(2038, 4, 30).ToShortDateString());

            try
            {
                var processes = new ConfirmationProcessesServices();
                // The null-conditional turns a missing result into null, which fails the equality
                // instead of throwing; Date drops any time part.
                Assert.Equal(new DateTime(2038, 2, 28), (await processes.GetRecentAccountClosingDate())?.Date);
                Assert.Equal(new DateTime(2038, 4, 30), (await processes.GetRecentAccountPayableDate())?.Date);
            }
            finally
            {
                // 後の月が締まったままだと、他のテストの月を締められない
                await receivable.PostClosingCancel(new DateTime(2038, 2, 28).ToShortDateString());
                // Cancellation runs newest month first on each side, the reverse of the closing
                // order.
                await receivable.PostClosingCancel(new DateTime(2038, 1, 31).ToShortDateString());
                await payable.PostClosingCancel(new DateTime(2038, 4, 30).ToShortDateString());
                await payable.PostClosingCancel(new DateTime(2038, 3, 31).ToShortDateString());
            }
        }

        /// <summary>締め・解除の結果（件数上限のない取得は WPF を読むため、実行結果の件数で確かめる）</summary>
        private static ClosingReleaseResult Run(ApiResultModel result) => JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);

        /// <summary>
        /// U_2_1 売掛締め：同じ月は二度締められず、U_2_2 で解除でき、解除は一度きり
        /// </summary>
        [Fact]
        public async Task ReceivableClosing_ThenCancel()
        {
            // ToShortDateString formats with the current culture, so the exact date string sent
            // depends on the machine's settings.
            var services = new AccountsReceivableSummaryServices();
            var month = new DateTime(2035, 1, 31).ToShortDateString();

            // The first close reports no errors; closing the same month again reports one error.
            Assert.Equal(0, Run(await services.PostClosing(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosing(month)).error_count);

            // Cancel mirrors it: the first cancel reopens the month, and a second finds nothing to
            // cancel and reports one error. The month ends open again.
            Assert.Equal(0, Run(await services.PostClosingCancel(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosingCancel(month)).error_count);
        }

        /// <summary>
        /// U_3_1 買掛締め：同じ月は二度締められず、U_3_2 で解除でき、解除は一度きり
        /// </summary>
        [Fact]
        public async Task PayableClosing_ThenCancel()
        {
            // Same sequence as the receivable test, for payables and in a different month, so the
            // two tests never touch each other's month.
            var services = new AccountsPayableSummaryServices();
            var month = new DateTime(2035, 2, 28).ToShortDateString();

            Assert.Equal(0, Run(await services.PostClosing(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosing(month)).error_count);

            Assert.Equal(0, Run(await services.PostClosingCancel(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosingCancel(month)).error_count);
        }

        /// <summary>
        /// U_2_3 売掛管理表（H_1）・U_3_3 買掛管理表（N_1）：締めた月の売掛・買掛の行が、取引先で絞って対象年月付きで出る
        /// </summary>
        [Fact]
        public async Task ManagementReports_ListTheClosedMonthsRowsOfTheParty()
        {
            var receivable = new AccountsReceivableSummaryServices();
            var payable = new AccountsPayableSummaryServices();
            var month = new DateTime(2051, 3, 31);
            // Both sides close the month so the management reports have rows for it; the finally
            // block reopens both whatever the asserts do.
            await receivable.PostClosing(month.ToShortDateString());
            await payable.PostClosing(month.ToShortDateString());

            try
            {
                // Z_6_1 が U_2_3・U_3_3 から開かれたときに送る条件
                Dictionary<string, string> Condition(int party) => new Dictionary<string, string> { { "target_yearmonth", "eq:205103" }, { "supplier_id", "eq:" + party }, { "target_data", "eq:1" } };
                // The condition selects the closed month as yyyyMM with the same eq: prefix; party
                // 1 is read for receivables and party 2 for payables.
                var receivables = await ReportRows(ReportTypes.H_1FrontAllocationPaymentReport, Condition(1));
                var payables = await ReportRows(ReportTypes.N_1AccountsPayableManagementReport, Condition(2));

                Assert.Equal("000001", Assert.Single(receivables)["supplier_cd"]);
                // target_yearmonth comes back as the month-end closing date, not the first of the
                // month.
                Assert.Equal(month, Convert.ToDateTime(receivables[0]["target_yearmonth"]));
                Assert.Equal("000002", Assert.Single(payables)["supplier_cd"]);
            }
            finally
            {
                await receivable.PostClosingCancel(month.ToShortDateString());
                await payable.PostClosingCancel(month.ToShortDateString());
            }
        }

        /// <summary>
        /// 仕入推移：選んだ集計単位が送信する集計単位になり、その単位のコードが必須になる
        /// </summary>
        [Fact]
        public void PurchaseTransition_AggregateUnit_SetsUnitAndRequiresItsCode()
        {
            // Only the supplier flag is set; the matching aggregate_unit is expected to be derived
            // from it.
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2027, 3, 1),
                aggregate_unit_supplier = true,
            };

            Assert.Equal(J_3_2ViewModel.enum_aggregate_unit.supplier, condition.aggregate_unit);
            // With no supplier_cd, RegistValid returns exactly one message, the required-field
            // error naming 仕入先, so this twelve-month period raises nothing by itself.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "仕入先") }, condition.RegistValid());
            condition.supplier_cd = "S001";
            // Setting supplier_cd clears the only error, so the April-to-March period is accepted.
            Assert.True(condition.IsRegistValid());
        }

        /// <summary>
        /// 仕入推移：期間は開始以降で、1年未満まで
        /// </summary>
        [Fact]
        public void PurchaseTransition_Period_MustBeOrderedAndUnderOneYear()
        {
            // aggregate_unit_all needs no code, so only period errors can appear here.
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2026, 3, 1),
                aggregate_unit_all = true,
            };
            // An end before the start gives exactly one message, E0031.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, condition.RegistValid());

            condition.target_ym_to = new DateTime(2027, 4, 1);
            // April to April of the next year spans thirteen months counted inclusively and gives
            // E0098 on the end month, while April to March passed in the previous test, so twelve
            // months is the longest period allowed.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0098, "期間終了", "終了年月") }, condition.RegistValid());
        }
    }
}
