/*
 * Exercises report and list searches against a running web API. Each test first creates its own
 * rows through the API's POST endpoints, using distinctive codes and names. It then builds the
 * condition object or raw parameter dictionary a screen would send, calls the matching service and
 * asserts on the rows that come back. The constructor signs in before each test and stores the
 * user, password and token in WebApi's static fields before any request is made. Post creates a
 * row and returns its new id, so later rows can point at earlier ones. Other rows may already
 * exist on the server, so assertions either pick rows by the codes created here or use Single only
 * where the filters narrow the result to this test's data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 帳票出力タブ（OUT_*）：各タブが検索に使う帳票サービスを、ViewModelが組み立てる条件で
    /// Web APIの代役に対して通す（Excel出力は画面側のため対象外）。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaOUTTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this sign-in runs before each one. The
        /// Collection attribute shares one ServerFixture across the collection and keeps its tests
        /// from running in parallel with each other. That matters because the credentials set here
        /// live in static fields.
        /// </summary>
        public AreaOUTTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // A constructor cannot await, so the token task is waited on with Result. A failing
            // sign-in therefore surfaces here as an exception, before the test body runs.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// Posts the values to the named resource under /api/v1/ and returns the id from the JSON
        /// response body. Tests chain it: parent rows are created first and their ids are passed to
        /// child rows. If the body has no id that converts to int, the cast throws and the test
        /// stops during setup.
        /// </summary>
        private static async Task<int> Post(string resource, Dictionary<string, string> values)
        {
            var created = await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + resource, values);
            return (int)JObject.Parse(created.ResponseBody)["id"];
        }

        /// <summary>
        /// OUT_C_8 売上一覧表：今月の売上日と管理番号の前方一致で、請求書の伝票が案件の管理番号付きで出る
        /// </summary>
        [Fact]
        public async Task SalesList_FiltersBySalesDateAndManageCode()
        {
            // First day of the current month. Every slip date below is derived from it, so the
            // data lands inside or outside the month range the screen opens with, as each case
            // intends.
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_manage_code", "OUTC8-01" }, { "project_name", "売上一覧の案件" } });
            // Two slips on one project. The first is dated the third day of this month, inside the
            // range; the second is two months earlier, outside it. The Single assertion below
            // proves the date filter drops the second.
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "sales_date", month.AddDays(2).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "sales_date", month.AddMonths(-2).ToString("yyyy-MM-dd") } });
            // 画面を開いたときと同じ条件（今月1日～月末）に管理番号を入れる
            var condition = new OUT_C_8WindowViewModel.SearchCondition { From = month, To = month.AddMonths(1).AddDays(-1), ProjectManageCode = "OUTC8" };

            // The range ends at AddMonths(1).AddDays(-1), the month's last day (day 30 in a 30-day
            // month). ProjectManageCode "OUTC8" matches "OUTC8-01" only as a prefix.
            var result = await new C8Service().SearchAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            // Single also fails if any other row this month shares the OUTC8 prefix, so that
            // prefix has to stay unique to this test.
            var row = Assert.Single(result.Results);
            Assert.Equal("OUTC8-01", row.ProjectManageCode);
            // The expected value has no time part, so the returned sales date must be exactly
            // midnight of that day.
            Assert.Equal(month.AddDays(2), row.SalesDate);
        }

        /// <summary>
        /// OUT_A_4 案件見積一覧表：今月の見積日と管理番号の前方一致で、見積書の伝票が出る
        /// </summary>
        [Fact]
        public async Task QuoteList_FiltersByQuoteDateAndManageCode()
        {
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_manage_code", "OUTA4-01" } });
            // Same pattern as the sales list: one slip on the fourth day of this month, one three
            // months back that the date filter must drop.
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "quote_date", month.AddDays(3).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "quote_date", month.AddMonths(-3).ToString("yyyy-MM-dd") } });
            var condition = new OUT_A_4WindowViewModel.SearchCondition { quote_date_from = month, quote_date_to = month.AddMonths(1).AddDays(-1), project_manage_code = "OUTA4" };

            // project_manage_code "OUTA4" reaches "OUTA4-01" only by prefix.
            var result = await new QuoteServices().SearchQuoteAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            Assert.Equal("OUTA4-01", Assert.Single(result.Results).project_manage_code);
        }

        /// <summary>
        /// OUT_A_5 案件見積原価一覧表・OUT_C_9 案件売上原価一覧表：伝票の合計と案件の原価総額から、粗利と原価率・粗利率（割合）が出る
        /// （C_9 は売上総額も）
        /// </summary>
        [Fact]
        public async Task CostLists_ComputeGrossProfitAndRatesFromTheTotals()
        {
            var day = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // The project's cost_total_amount of 600 feeds both cost lists. The quote slip below
            // carries a total of 1000 and the sales slip 800.
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_manage_code", "OUTA5-01" }, { "cost_total_amount", "600" } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "quote_date", day.ToString("yyyy-MM-dd") }, { "total_amount", "1000" } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "sales_date", day.ToString("yyyy-MM-dd") }, { "total_amount", "800" } });

            // Both searches use a one-day range on the first of the month, the date both slips
            // carry. The project code filter narrows each result to this test's single project.
            var quote = Assert.Single((await new QuoteServices().SearchQuoteCostAsync(new OUT_A_5WindowViewModel.SearchCondition { quote_date_from = day, quote_date_to = day, project_manage_code = "OUTA5" })).Results);
            var sale = Assert.Single((await new C9Service().SearchAsync(new OUT_C_9WindowViewModel.vi { From = day, To = day, ProjectManageCode = "OUTA5" })).Results);

            // Quote list: gross profit is 1000 − 600 = 400.
            Assert.Equal(new long?[] { 1000, 600, 400 }, new[] { quote.estimate_total_amount, quote.cost_total_amount, quote.gross_profit_amount });
            // Rates are fractions, not percentages: 600 / 1000 = 0.6 and 400 / 1000 = 0.4. They
            // are compared exactly, with no tolerance.
            Assert.Equal(new double?[] { 0.6, 0.4 }, new[] { quote.cost_rate, quote.gross_profit_rate });
            // Sales list: the same 600 cost against 800 in sales gives 800 − 600 = 200.
            Assert.Equal(new long?[] { 800, 600, 200 }, new[] { sale.SalesTotalAmount, sale.CostTotalAmount, sale.GrossProfitAmount });
            // 600 / 800 = 0.75 and 200 / 800 = 0.25.
            Assert.Equal(new double?[] { 0.75, 0.25 }, new[] { sale.CostRate, sale.GrossProfitRate });
        }

        /// <summary>
        /// Z_6_1 見積書（A_1）の帳票データ：印刷する案件の見積の明細1行ごとに、伝票と案件の項目を合わせた行が出る
        /// </summary>
        [Fact]
        public async Task EstimateReport_OneRowPerDetailLine_WithHeaderAndProject()
        {
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "Z61-A1" }, { "project_name", "見積帳票の案件" } });
            var headerId = await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "slip_no", "Z61-A1-1" } });
            // The details are created in this order, and the assertion expects the report rows in
            // the same order, so row order is checked as well.
            foreach (var (product, quantity) in new[] { ("床材", "12"), ("施工費", "1") })
                await Post("t_project_slip_details", new Dictionary<string, string> { { "t_project_slip_headers_id", headerId.ToString() }, { "t_project_base_id", baseId.ToString() }, { "slip_type", "1" }, { "product_name", product }, { "quantity", quantity } });
            // 案件一覧から印刷するときの条件（FixedReportViewModel が案件 ID を in: で送る）
            var condition = new Dictionary<string, string> { { "t_project_base_id", "in:" + baseId } };

            // The "in:" condition carries just this test's project id, so every returned row
            // belongs to the two details created above.
            var report = await new ReportServices().GetAllAsync(ReportTypes.A_1ProjectSlipEstimateReport, condition);

            // Json.NET's DataTable converter turns the JSON array into a table with one column per
            // property, so fields are read by name without a model class.
            var rows = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(report.ResponseBody).AsEnumerable().ToList();
            // Values are compared through string interpolation, so quantity matches "12" and "1"
            // whether the column arrives as text or as a number.
            Assert.Equal(new[] { "床材/12", "施工費/1" }, rows.Select(r => $"{r["product_name"]}/{r["quantity"]}"));
            // Each detail row must repeat the header's slip_no and the project's code and name.
            Assert.All(rows, r => Assert.Equal("Z61-A1-1/Z61-A1/見積帳票の案件", $"{r["slip_no"]}/{r["project_code"]}/{r["project_name"]}"));
        }

        /// <summary>
        /// Z_6_1 の伝票帳票が読む伝票：前受金請求書（C_1）は前受金、請求書（C_3）は仮売上の画面から（output_type 2）なら仮売上・ほかは請求、
        /// 材料原価書（D_2）は原価1（粗利計算区分ごと）の明細。明細のメーカー品番・規格は maker_cd_standard にもつながる。
        /// 合計請求書（F_1）は D_5_1 で選んだ請求締めを読む
        /// </summary>
        [Fact]
        public async Task SlipReports_ReadTheSlipsTheirScreensPrint()
        {
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "Z61-SLIPS" } });
            // Four slips, each with one detail whose product name identifies which slip_type it
            // came from. Each report's result can then be traced back to the slip it read.
            foreach (var (type, product) in new[] { ("3", "前受金"), ("4", "仮売上"), ("5", "請求"), ("7", "材料") })
            {
                // The shared dictionary gives the header and its detail the same slip_type,
                // project id and gross_profit_calc_kubun "1". That kubun matches the eq:1 filter
                // used for D_2.
                var slip = new Dictionary<string, string> { { "slip_type", type }, { "t_project_base_id", baseId.ToString() }, { "gross_profit_calc_kubun", "1" } };
                // The header is posted before its id is added, so the header body does not contain
                // t_project_slip_headers_id. The detail copy made next does carry it.
                slip.Add("t_project_slip_headers_id", (await Post("t_project_slip_headers", slip)).ToString());
                // A copy of slip plus product, maker code and standard; the copy leaves slip
                // itself unchanged.
                await Post("t_project_slip_details", new Dictionary<string, string>(slip) { { "product_name", product }, { "maker_cd", "MK1" }, { "standard", "W900" } });
            }
            var summaryId = await Post("t_billing_summaries", new Dictionary<string, string> { { "billing_no", "Z61-F1" } });
            // FixedReportViewModel.CreateApiParameter の条件（案件 ID、請求書の output_type、原価書の gross_profit_calc_kubun、合計請求書は請求締めの ID）
            async Task<DataTable> Rows(ReportTypes type, string key, string value) => Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(
                (await new ReportServices().GetAllAsync(type, new Dictionary<string, string> { { "t_project_base_id", "in:" + baseId }, { key, value } })).ResponseBody);

            // Each table is joined into one comma-separated string. A report that reads an extra
            // slip would show a second product, and one that reads the wrong slip would show the
            // wrong product; either way its string no longer matches.
            var slips = new[] { await Rows(ReportTypes.C_1ProjectSlipSaleReport, "sort", "project_code"), await Rows(ReportTypes.C_3ProjectSlipSaleReport, "output_type", "eq:2"),
                await Rows(ReportTypes.C_3ProjectSlipSaleReport, "output_type", "eq:1"), await Rows(ReportTypes.D_2MaterialCostReport, "gross_profit_calc_kubun", "eq:1") };
            // This request starts here and is awaited only inside the final assertion. It is keyed
            // by the billing summary id rather than by project.
            var totals = new ReportServices().GetAllAsync(ReportTypes.F_1TotalBillingSlipStandardReport, new Dictionary<string, string> { { "id", "in:" + summaryId } });

            // maker_cd_standard is expected to be maker_cd and standard joined by one space: "MK1"
            // and "W900" give "MK1 W900".
            Assert.Equal(new[] { "前受金/MK1 W900", "仮売上/MK1 W900", "請求/MK1 W900", "材料/MK1 W900" }, slips.Select(t => string.Join(",", t.AsEnumerable().Select(r => $"{r["product_name"]}/{r["maker_cd_standard"]}"))));
            // The F_1 body is read as a plain JArray. Single requires exactly one summary for the
            // chosen id.
            Assert.Equal("Z61-F1", (string)Assert.Single(JArray.Parse((await totals).ResponseBody))["billing_no"]);
        }

        /// <summary>
        /// OUT_B_2 受注一覧表：案件一覧（C_3）でチェックした案件だけが、日付によらず受注伝票として出る
        /// </summary>
        [Fact]
        public async Task OrderList_FromCheckedProjects_ListsOnlyThose()
        {
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var checkedId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTB2-01" }, { "project_manage_code", "OUTB2-01" } });
            var otherId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTB2-02" }, { "project_manage_code", "OUTB2-02" } });
            // The checked project's order is dated a year back, while the unchecked one's falls in
            // this month. A date filter would therefore return the wrong project, which shows the
            // check list alone decides the result.
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "2" }, { "t_project_base_id", checkedId.ToString() }, { "order_date", month.AddYears(-1).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "2" }, { "t_project_base_id", otherId.ToString() }, { "order_date", month.ToString("yyyy-MM-dd") } });
            // Only the first project is in FilteredItems, as an (id, display code) pair.
            var condition = new OUT_B_2ViewModel.vw { FilteredItems = new List<(int? Id, string Name)> { (checkedId, "OUTB2-01") } };
            condition.Clear();

            var result = await new ProjectBaseServices().SearchProjectAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            // Single together with the code shows the unchecked project is dropped even though its
            // date is current.
            Assert.Equal("OUTB2-01", Assert.Single(result.Results).ProjectManageCode);
        }

        /// <summary>
        /// OUT_I_4 発注一覧表・OUT_J_3 仕入一覧表：購買一覧（F_3）でチェックした購買の発注書・仕入伝票だけが出る
        /// </summary>
        [Fact]
        public async Task PurchaseOrderList_FromCheckedPurchases_ListsOnlyTheirOrders()
        {
            var checkedId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTI4-01" }, { "purchase_manage_code", "OUTI4-01" } });
            var otherId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTI4-02" } });
            // Three headers: slip_type 13 and 14 on the checked purchase, and 13 on the unchecked
            // one. Only the first should reach the order list.
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", checkedId.ToString() }, { "order_date", DateTime.Today.ToString("yyyy-MM-dd") } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "14" }, { "t_purchase_base_id", checkedId.ToString() } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", otherId.ToString() } });
            // FilteredList holds the checked purchase's id and code.
            var condition = new OUT_I_4WindowViewModel.Conditionクラス { FilteredList = new List<(int?, string)> { (checkedId, "OUTI4-01") } };

            var result = await new I4Service().SearchAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            // Single shows that both the unchecked purchase's header and the checked purchase's
            // slip_type 14 header are excluded here.
            var row = Assert.Single(result.Results);
            Assert.Equal("OUTI4-01", row.PurchaseManageCode);
            // The order date was stored as Today, with no time part, so it must come back
            // unchanged.
            Assert.Equal(DateTime.Today, row.OrderDate);

            // OUT_J_3 仕入一覧表も同じチェックで、その購買の仕入伝票だけが出る
            var purchases = await new J3Service().SearchAsync(new OUT_J_3WindowViewModel.Conditionクラス { FilteredList = condition.FilteredList });
            // The same FilteredList drives the purchase list. Again exactly one row comes back,
            // and it is tied to the checked purchase.
            Assert.Equal("OUTI4-01", Assert.Single(purchases.Results).PurchaseManageCode);
        }

        /// <summary>
        /// OUT_G_2 入金一覧表：入金画面（E_5_1）でチェックがなければ今月の入金日の入金が、チェックがあればその入金だけが出る
        /// </summary>
        [Fact]
        public async Task DepositList_ThisMonthWithoutCheckedRows_OnlyCheckedOtherwise()
        {
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG2-01" }, { "deposit_date", month.AddDays(4).ToString("yyyy-MM-dd") } });
            // One deposit on the fifth day of this month and a checked one in the previous month,
            // outside the default range.
            var checkedId = await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG2-02" }, { "deposit_date", month.AddMonths(-1).ToString("yyyy-MM-dd") } });
            // The range runs from the first day to the last day of this month, the same as the
            // list opens with.
            var condition = new OUT_G_2WindowViewModel.wb { DepositDateFrom = month, DepositDateTo = month.AddMonths(1).AddDays(-1) };

            var result = await new DepositsServices().SearchDepositsAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            // Contains and DoesNotContain are used because other deposits on the server may also
            // fall in this month.
            Assert.Contains(result.Results, d => d.DepositCode == "OUTG2-01");
            Assert.DoesNotContain(result.Results, d => d.DepositCode == "OUTG2-02");

            // チェックした入金があれば、日付によらずその入金だけが出る
            condition.FilteredDeposits = new List<(int? codes, string name)> { (checkedId, "OUTG2-02") };
            // The condition keeps its date range, yet the result is the previous month's deposit
            // alone. The check list therefore replaces the date range rather than combining with
            // it.
            Assert.Equal("OUTG2-02", Assert.Single((await new DepositsServices().SearchDepositsAsync(condition)).Results).DepositCode);
        }

        /// <summary>
        /// OUT_L_3 支払一覧表：支払一覧（G_6_1）でチェックした支払の集計だけが、仕入先の名前付きで出る
        /// </summary>
        [Fact]
        public async Task PaymentList_FromCheckedPayments_ListsOnlyThose()
        {
            // A supplier is created so the test can check that its name is joined onto the summary
            // row.
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTL3" }, { "supplier_name", "支払一覧の仕入先" }, { "supplier_flag", "1" } });
            var checkedId = await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_no", "OUTL3-01" }, { "payment_closing_date", "2020-01-31" } });
            // A second summary for the same supplier that is not checked and must be left out.
            await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_no", "OUTL3-02" }, { "payment_closing_date", "2020-02-29" } });
            // The first tuple element carries the checked summary id, whatever its name says.
            var condition = new OUT_L_3ViewModel.PaymentConditionL3 { FilteredItems = new List<(int? ClosingDate, string ColumnName)> { (checkedId, "OUTL3-01") } };

            var result = await new PaymentSummaryServices().SearchPaymentL3Async(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("支払一覧の仕入先", row.SupplierName);
            // The closing date returned is that of the checked summary, not the other one.
            Assert.Equal(new DateTime(2020, 1, 31), row.PaymentClosingDate);
        }

        /// <summary>
        /// OUT_W_1 自社担当者一覧：状態（有効）で絞り、担当者コードの降順で出る（件数上限超過後の再検索と同じく上限0で読む）
        /// </summary>
        [Fact]
        public async Task OwnStaffList_FiltersByStatus_SortsDescending()
        {
            await Post("m_own_company_staffs", new Dictionary<string, string> { { "staff_cd", "W1T-A" }, { "staff_name", "有効の担当" }, { "invalid_flag", "0" } });
            // Two staff rows differ only by invalid_flag. h_status 0 must keep the one with flag 0
            // and drop the other.
            await Post("m_own_company_staffs", new Dictionary<string, string> { { "staff_cd", "W1T-B" }, { "staff_name", "無効の担当" }, { "invalid_flag", "1" } });
            var condition = new OwnCompanyStaffsList { h_status = 0, descending = true };

            // The second argument 0 is the limit mentioned in the summary above.
            var result = await new OwnCompanyStaffListServices().GetOwnCompanyStaffListAllAsync(condition, 0);

            Assert.Equal(200, result.StatusCode);
            // The response body is deserialized into the same OwnCompanyStaffsList type that
            // served as the condition, and only staff_cd is kept.
            var codes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OwnCompanyStaffsList>>(result.ResponseBody).Select(x => x.staff_cd).ToList();
            Assert.Contains("W1T-A", codes);
            Assert.DoesNotContain("W1T-B", codes);
            // The list must equal itself sorted descending by ordinal comparison, so any pair out
            // of order fails, and culture rules play no part in the expected order.
            Assert.Equal(codes.OrderByDescending(c => c, StringComparer.Ordinal).ToList(), codes);
        }

        /// <summary>
        /// OUT_G_3 入金チェックリスト：対象年月の入金が得意先名付きで出て、前月の入金は出ない（OUT_M_3 出金チェックリストも同じ組み立て）
        /// </summary>
        [Fact]
        public async Task DepositCheckList_ListsTheMonthsDepositsWithTheCustomer()
        {
            // A fixed target month keeps this test independent of the day it runs.
            var month = new DateTime(2021, 3, 1);
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTG3" }, { "supplier_name", "入金チェックの得意先" }, { "customer_flag", "1" }, { "supplier_type", "1" } });
            await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG3-01" }, { "m_supplier_id", supplierId.ToString() }, { "deposit_date", "2021-03-31" } });
            // The first deposit falls on the target month's last day and this one on the previous
            // month's last day. The month boundary is tested on the inside and on the outside.
            await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG3-02" }, { "m_supplier_id", supplierId.ToString() }, { "deposit_date", "2021-02-28" } });

            var result = await new DepositsCheckListServices().GetDepositCheckListAllAsync(new DepositsCheckListCondition { target_ym = month, IsContinuation = true }, 0);

            Assert.Equal(200, result.StatusCode);
            // The predicate picks this customer's rows. Single then requires the previous month's
            // deposit to be absent.
            var row = Assert.Single(Newtonsoft.Json.JsonConvert.DeserializeObject<List<DepositsCheckListCondition>>(result.ResponseBody), r => r.m_supplier_name == "入金チェックの得意先");
            Assert.Equal(new DateTime(2021, 3, 31), row.deposit_date);
        }

        /// <summary>
        /// OUT_I_3 発注チェックリスト：対象期間（年月）の発注日の発注書が出て、期間外は出ない
        /// </summary>
        [Fact]
        public async Task PurchaseOrderCheckList_ListsTheOrdersOfThePeriod()
        {
            var baseId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTI3-01" }, { "purchase_manage_code", "OUTI3-01" } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", baseId.ToString() }, { "order_date", "2022-05-20" } });
            // Two orders on one purchase: one inside the target month and one two months later,
            // which must be dropped.
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", baseId.ToString() }, { "order_date", "2022-07-02" } });
            // From and To are both the first of the month, yet an order dated later in that month
            // is expected. The period therefore works by year and month, not by exact day.
            var condition = new OUT_I_3WindowViewModel.hb { From = new DateTime(2022, 5, 1), To = new DateTime(2022, 5, 1) };

            var result = await new I3Service().SearchAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            Assert.Equal(new DateTime(2022, 5, 20), Assert.Single(result.Results).OrderDate);
        }

        /// <summary>
        /// OUT_I_3 発注チェックリスト：仕入先で絞ると、その仕入先の発注書の明細が1行ずつ、商品・数量・単価・金額と仕入先名・案件付きで出る。
        /// OUT_J_1 仕入チェックリスト：案件別で案件を選ぶとその案件の購買の仕入が、「案件に紐づかないもの」では案件のない購買の仕入だけが出る
        /// </summary>
        [Fact]
        public async Task PurchaseCheckLists_ListTheLinesOfTheSupplierOrProject()
        {
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTI3S" }, { "supplier_name", "発注チェックの仕入先" }, { "supplier_flag", "1" } });
            var projectId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTI3-P" }, { "project_name", "発注チェックの案件" } });
            var linked = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_name", "案件の購買" }, { "t_project_base_id", projectId.ToString() } });
            // One purchase is linked to the project and one has no project, for the two J1 cases
            // below.
            var unlinked = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_name", "案件のない購買" } });
            // Four headers: linked/13 with the chosen supplier, linked/13 with a different
            // supplier id, linked/14 with the chosen supplier, and unlinked/14 with the chosen
            // supplier. Each gets the same detail line of 3 × 1200 = 3600.
            foreach (var (baseId, type, supplier) in new[] { (linked, "13", supplierId), (linked, "13", 2), (linked, "14", supplierId), (unlinked, "14", supplierId) })
            {
                // Order and purchase dates both fall in the searched month, so only the supplier,
                // slip_type and project decide which headers appear.
                var headerId = await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", type }, { "t_purchase_base_id", baseId.ToString() }, { "m_supplier_id", supplier.ToString() }, { "order_date", "2023-11-05" }, { "purchase_date", "2023-11-05" } });
                await Post("t_purchase_slip_details", new Dictionary<string, string> { { "t_purchase_slip_headers_id", headerId.ToString() }, { "t_purchase_base_id", baseId.ToString() }, { "product_name", "合板" }, { "quantity", "3" }, { "price", "1200" }, { "amount", "3600" } });
            }
            var month = new DateTime(2023, 11, 1);

            // Single: of the four headers, only the linked slip_type 13 header with the chosen
            // supplier appears in the order check list.
            var order = Assert.Single((await new I3Service().SearchAsync(new OUT_I_3WindowViewModel.hb { From = month, To = month, SupplierId = supplierId })).Results);
            var ofProject = await new J1Service().SearchAsync(new OUT_J_1WindowViewModel.SearchCondition { From = month, To = month, IsSearchTypeProject = true, ProjectId = projectId });
            // No ProjectId is set here. IsUnrelatedProject selects the purchases without a project
            // instead.
            var ofNone = await new J1Service().SearchAsync(new OUT_J_1WindowViewModel.SearchCondition { From = month, To = month, IsSearchTypeProject = true, IsUnrelatedProject = true });

            // The detail's product, quantity, price and amount come back as stored. The supplier
            // name comes from the header's supplier and the project name through the purchase's
            // project.
            Assert.Equal("合板/3/1200/3600/発注チェックの仕入先/発注チェックの案件", $"{order.ProductName}/{order.Quantity}/{order.Price}/{order.Amount}/{order.SupplierName}/{order.ProjectName}");
            // Of the linked purchase's three headers, only one yields a purchase check-list row.
            Assert.Equal("案件の購買", Assert.Single(ofProject.Results).PurchaseName);
            Assert.Contains(ofNone.Results, r => r.PurchaseName == "案件のない購買");
            // Contains is used because other purchases without a project may exist on the server.
            // The linked purchase must not appear.
            Assert.DoesNotContain(ofNone.Results, r => r.PurchaseName == "案件の購買");
        }

        /// <summary>
        /// OUT_G_4 入金割振表：対象年月と得意先で、その月の入金の割振が案件ごとに割振額付きで出る
        /// </summary>
        [Fact]
        public async Task DepositAllocationTable_ListsTheMonthsAllocationsOfTheCustomer()
        {
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTG4" }, { "supplier_name", "割振表の得意先" }, { "customer_flag", "1" } });
            var projectId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTG4-P" }, { "project_name", "割振表の案件" } });
            var inMonth = await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG4-01" }, { "m_supplier_id", supplierId.ToString() }, { "deposit_date", "2023-08-10" } });
            var lastMonth = await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG4-02" }, { "m_supplier_id", supplierId.ToString() }, { "deposit_date", "2023-07-10" } });
            await Post("t_deposit_allocations", new Dictionary<string, string> { { "t_deposit_id", inMonth.ToString() }, { "t_project_base_id", projectId.ToString() }, { "allocations_amount", "3000" } });
            // The 3000 allocation belongs to the deposit in the target month and the 500 one to
            // the deposit the month before. Both point to the same project.
            await Post("t_deposit_allocations", new Dictionary<string, string> { { "t_deposit_id", lastMonth.ToString() }, { "t_project_base_id", projectId.ToString() }, { "allocations_amount", "500" } });
            // TargetYm picks the month, and SupplierId limits the rows to this customer's
            // deposits.
            var condition = new OUT_G_4ViewModel.gr { TargetYm = new DateTime(2023, 8, 1), SupplierId = supplierId };

            var result = await new DepositsServices().SearchDepositsG4Async(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("OUTG4-01", row.DepositCode);
            Assert.Equal("OUTG4-P", row.ProjectCode);
            Assert.Equal("割振表の得意先", row.SupplierName);
            // Only the 3000 allocation remains; the previous month's 500 is dropped.
            Assert.Equal(3000L, row.AllocationsAmount);
        }

        /// <summary>
        /// OUT_O_2 物件状況一覧表：物件一覧（Y_3_1_1）でチェックした物件の案件数と、対象年月の見積・受注（受注請書）・売上・発注金額が出る
        /// </summary>
        [Fact]
        public async Task PropertyStatus_OfCheckedProperty_SumsTheMonthsSlips()
        {
            var propertyId = await Post("m_properties", new Dictionary<string, string> { { "property_code", "OUTO2" }, { "property_name", "状況一覧の物件" } });
            // A second property that is not checked and must not produce a row.
            await Post("m_properties", new Dictionary<string, string> { { "property_code", "OUTO2-X" } });
            var projectId = await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTO2-P1" }, { "m_property_id", propertyId.ToString() } });
            // Two projects on the checked property give a ProjectCount of 2, although slips are
            // attached only to the first.
            await Post("t_project_bases", new Dictionary<string, string> { { "project_code", "OUTO2-P2" }, { "m_property_id", propertyId.ToString() } });
            var purchaseId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTO2-B1" }, { "m_property_id", propertyId.ToString() } });
            // Five slips on one project. The 999 slip is dated the first day of the following
            // month and must not be counted.
            foreach (var (type, date, amount) in new[] { ("1", "2024-09-02", "1000"), ("2", "2024-09-05", "900"), ("6", "2024-09-06", "500"), ("5", "2024-09-30", "800"), ("5", "2024-10-01", "999") })
                await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", type }, { "t_project_base_id", projectId.ToString() }, { "slip_date", date }, { "total_amount", amount } });
            // A purchase header of 300 on the property's purchase falls inside the month.
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", purchaseId.ToString() }, { "slip_date", "2024-09-15" }, { "total_amount", "300" } });
            var condition = new OUT_O_2ViewModel.ho { TargetYm = new DateTime(2024, 9, 1), FilteredItems = new List<(int? Id, string Name)> { (propertyId, "OUTO2") } };

            var result = await new PropertyServices().SearchPropertyO2Async(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("状況一覧の物件", row.PropertyName);
            // Trace: 2 projects, estimate 1000, order 900 and sale 800 (the 999 falls outside the
            // month), purchase order 300, and purchase 0 because no other purchase slip exists.
            // The 500 slip shows up in none of these columns.
            Assert.Equal(new long?[] { 2, 1000, 900, 800, 300, 0 }, new[] { row.ProjectCount, row.EstimateAmount, row.OrderAmount, row.SaleAmount, row.PurchaseOrderAmount, row.PurchaseAmount });
        }

        /// <summary>
        /// OUT_L_4 支払予定表：仕入先の支払月（翌月）・支払日（月末）から出した支払予定日がその年月の支払が、
        /// 予定日・支払予定額・担当・番号付きで出る（締日がその年月でも予定日が翌月なら出ない）
        /// </summary>
        [Fact]
        public async Task PaymentPlan_ListsThePaymentsDueInTheMonth()
        {
            // The supplier's payment month and day define the due date, as the summary above
            // explains. It also points to an own-company staff member, whose name the row carries.
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTL4" }, { "supplier_name", "支払予定の仕入先" }, { "supplier_flag", "1" }, { "s_payment_month", "2" }, { "s_payment_day", "30" }, { "s_m_own_company_staff_id", "2" } });
            await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_closing_date", "2025-01-31" }, { "current_payment_amount", "5000" } });
            // The second summary closes in the target month, so its due date falls in the month
            // after and it must be left out.
            await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_closing_date", "2025-02-28" }, { "current_payment_amount", "7000" } });
            var condition = new OUT_L_4ViewModel.Conditions { TargetYm = new DateTime(2025, 2, 1), SupplierId = supplierId };

            var result = await new PaymentSummaryServices().SearchPaymentL4Async(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            // The summary closed at the end of the previous month falls due at the end of the
            // target month, day 28 in this case. The day value 30 therefore ends up on the month's
            // last day.
            Assert.Equal(new DateTime(2025, 2, 28), row.PaymentExpectedDate);
            Assert.Equal(5000L, row.PaymentExpectedAmount);
            Assert.Equal("支払予定の仕入先", row.SupplierName);
            // Staff is the name of the staff member the supplier points to through
            // s_m_own_company_staff_id.
            Assert.Equal("田中 花子", row.Staff);
            // The only row gets sequence number 1.
            Assert.Equal(1, row.SeqNo);
        }

        /// <summary>
        /// OUT_M_3 出金チェックリスト：対象年月の出金が、継続の仕入先のものだけ、前回締めの支払額と
        /// それまでの出金を引いた支払残付きで出る（一見の仕入先の出金は出ない）
        /// </summary>
        [Fact]
        public async Task PaymentCheckList_ListsTheMonthsPaymentsWithWhatIsLeftToPay()
        {
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTM3" }, { "supplier_name", "出金チェックの仕入先" }, { "supplier_flag", "1" }, { "supplier_type", "1" } });
            // A second supplier with a different supplier_type, whose withdrawal must not be
            // listed.
            var onceId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTM3-X" }, { "supplier_name", "一見の仕入先" }, { "supplier_flag", "1" }, { "supplier_type", "2" } });
            // The previous month's closing, whose 10000 becomes the expected payment amount on
            // every row of the target month.
            await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_closing_date", "2026-04-30" }, { "current_payment_amount", "10000" } });
            await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "withdrawal_date", "2026-05-10" }, { "total_amount", "3000" } });
            // Two withdrawals in the target month, 3000 and then 4000, so the balance left to pay
            // can be traced row by row.
            await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "withdrawal_date", "2026-05-20" }, { "total_amount", "4000" } });
            await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", onceId.ToString() }, { "withdrawal_date", "2026-05-20" }, { "total_amount", "500" } });

            var result = await new PaymentLumpsCheckListServices().GetPaymentLumpsAllAsync(new PaymentLumpsCheckListCondition { target_ym = new DateTime(2026, 5, 1), IsContinuation = true }, 0);

            Assert.Equal(200, result.StatusCode);
            var all = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PaymentLumpsCheckListCondition>>(result.ResponseBody);
            Assert.DoesNotContain(all, r => r.m_supplier_name == "一見の仕入先");
            // The rows are ordered by date in the test, so the check does not depend on the order
            // the server returns them in.
            var rows = all.Where(r => r.m_supplier_name == "出金チェックの仕入先").OrderBy(r => r.withdrawal_date).ToList();
            Assert.Equal(new DateTime?[] { new DateTime(2026, 5, 10), new DateTime(2026, 5, 20) }, rows.Select(r => r.withdrawal_date));
            Assert.Equal(new decimal?[] { 10000, 10000 }, rows.Select(r => r.payment_expected_amount));
            // Remaining to pay: 10000 − 3000 = 7000 after the first withdrawal, then 7000 − 4000 =
            // 3000 after the second.
            Assert.Equal(new decimal?[] { 7000, 3000 }, rows.Select(r => r.unpaid_amount));
        }

        /// <summary>
        /// OUT_M_2 出金一覧表（H_3_1 から）：出金日の範囲の出金が、仕入先名と区分ごと・手数料・横計の合計付きで出て【合計】行で終わり、
        /// 出金を選んで開くとその出金だけが出る。該当する出金がなければ行はなく（【合計】行もない）、画面は E0008 を出す
        /// （条件の型は WPF を読むため、サービスと同じ条件を直接送る）
        /// </summary>
        [Fact]
        public async Task WithdrawalList_SumsEachMethodWithinTheDates_OrTheChosenOnes()
        {
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTM2" }, { "supplier_name", "出金一覧の仕入先" }, { "supplier_flag", "1" } });
            // This withdrawal falls inside the searched range. It carries 1000 under kubun 1, and
            // 5000 under kubun 6 with a transfer fee of 440.
            await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "withdrawal_no", "OUTM2-01" }, { "withdrawal_date", "2027-06-10" }, { "kubun_1", "1" }, { "withdrawal_amount_1", "1000" }, { "kubun_2", "6" }, { "withdrawal_amount_2", "5000" }, { "transfer_fee_2", "440" } });
            // The chosen withdrawal lies outside that range and carries 999 under kubun 3. It is
            // reached only through its id.
            var chosen = await Post("t_payment_lumps", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "withdrawal_no", "OUTM2-02" }, { "withdrawal_date", "2027-07-01" }, { "kubun_1", "3" }, { "withdrawal_amount_1", "999" } });
            // Search adds the sort keys to the dictionary it receives, so each call must pass a
            // new dictionary. Reusing one would throw on the duplicate key in Add.
            async Task<List<JObject>> Search(Dictionary<string, string> condition)
            {
                condition.Add("sort_item", "eq:withdrawal_no");
                condition.Add("sort_order", "eq:asc");
                // Calls the M2 report endpoint directly and parses each element of the body as a
                // JObject.
                return JArray.Parse((await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/reports/M2", condition, 0)).ResponseBody).Cast<JObject>().ToList();
            }

            // The gte:/lte: range covers only the first withdrawal's month.
            var ofDates = await Search(new Dictionary<string, string> { { "payment_from", "gte:2027/06/01" }, { "payment_to", "lte:2027/06/30" } });
            var ofChosen = await Search(new Dictionary<string, string> { { "payment_id", "in:" + chosen } });
            // The range lies long before any data created here, so nothing matches.
            var ofNone = await Search(new Dictionary<string, string> { { "payment_from", "gte:1999/06/01" }, { "payment_to", "lte:1999/06/30" } });

            var row = Assert.Single(ofDates, r => (string)r["m_supplier_name"] == "出金一覧の仕入先");
            // 1000 lands in sum_cash, 5000 in sum_transfer and 440 in sum_fee. The horizontal
            // total is 1000 + 5000 + 440 = 6440.
            Assert.Equal(new decimal[] { 1000, 5000, 440, 6440 }, new[] { "sum_cash", "sum_transfer", "sum_fee", "sum_horizontal" }.Select(k => (decimal)row[k]));
            // The final row of the range search is the total row.
            Assert.Equal("【合計】", (string)ofDates.Last()["m_supplier_name"]);
            // The chosen search yields exactly two rows: the chosen withdrawal, then a total row
            // whose withdrawal_no is null.
            Assert.Equal(new[] { "OUTM2-02", null }, ofChosen.Select(r => (string)r["withdrawal_no"]));
            // The 999 under kubun 3 is summed into sum_bill.
            Assert.Equal(999m, (decimal)ofChosen[0]["sum_bill"]);
            // With no matching withdrawals the result is empty, and no total row appears either.
            Assert.Empty(ofNone);
        }
    }
}
