/*
 * xUnit tests that drive the billing closing, invoice issuing, billing list and deposit services
 * against the server that all tests in the ServerCollection share, plus a few tests of the
 * condition models' validation and computed amounts that need no server. Each test instance logs
 * in through its constructor, and the helpers build one-off suppliers, projects with invoices, and
 * parse ids or lists out of responses. Server state persists across tests in the collection, so
 * tests that close the fixed suppliers 1, 2 and 3 use distinct closing dates. Tests that need a
 * clean history create a supplier of their own with NewSupplier. The static _seq counter keeps the
 * codes of the records they create unique.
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
using PeldeRel.Tools;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 請求（D）：請求締め（D_2_1・一見 D_2_2）と解除（D_2_3・一見 D_2_4）、請求書発行（一括 D_4_1・個別 D_5_1）、請求一覧（D_6_1）と請求明細（D_6_2）と、
    /// 入金（E）：一括入金伝票（E_3_1）と入金割振（E_3_2）、個別入金の案件一覧（E_4_1）と入金伝票（E_4_2）、入金伝票一覧（E_5_1）と、
    /// その締日・割振額の規則。
    /// 締めは取引先ごとに後の締めがあると断られるため、締めるテストは自分の取引先を作る（得意先フラグを立てると得意先の検索件数が変わるため立てない）。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaDETests
    {
        public AreaDETests(ServerFixture server)
        {
            // Each test gets a new class instance, so these statics and a fresh token are set
            // again before every test.
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // .Result blocks on the login, because a constructor cannot await.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// D_2_1：得意先の請求締めは1件成功し、同じ締日で再び締めると締め済みとして断られる
        /// </summary>
        [Fact]
        public async Task BillingClosing_ClosesOnce_SameDateRefused()
        {
            var services = new BillingClosingServices();
            // No other test in this class closes supplier 1 on this date, so the first closing
            // here is expected to succeed.
            var date = new DateTime(2031, 1, 31);

            // One supplier id is sent, so a successful closing counts exactly one success.
            var first = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingAsync(new List<int> { 1 }, date)).ResponseBody);
            Assert.Equal(1, first.success_count);

            // Same supplier and same date again: the server reports it as an error rather than as
            // a second success.
            var again = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingAsync(new List<int> { 1 }, date)).ResponseBody);
            Assert.Equal(0, again.success_count);
            Assert.Equal(1, again.error_count);
        }

        /// <summary>
        /// D_2_3：締めた得意先は解除一覧に得意先の ID の行で出て、画面と同じくその ID で解除すると請求一覧から消え、同じ締日の解除をもう一度すると締め済みなしとして断られる
        /// （2得意先を締めるのは、請求の ID が得意先の ID と偶々同じでも見分けるため）
        /// </summary>
        [Fact]
        public async Task BillingClosingCancel_RemovesTheSummaryOnce()
        {
            // This date is later than any other closing this class makes for suppliers 1 and 3.
            var date = new DateTime(2033, 1, 31);
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { 1, 3 }, date);
            var services = new BillingClosingCancelServices();
            // The cancel list for a date can hold rows of other suppliers closed on it, so only
            // ids 1 and 3 are kept. Assert.Equal then also checks that they come back in that
            // order.
            var ids = Read<BillingClosingCancel>(await services.GetBillingClosingCancelListAsync(new BillingClosingCancelCondition { billing_closing_date = date }, 0)).Select(x => x.id).Where(id => id == 1 || id == 3).ToList();
            Assert.Equal(new[] { 1, 3 }, ids);

            // Both rows are cancelled, so the count is 2, one per supplier.
            var cancel = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingCancelAsync(ids, date)).ResponseBody);
            Assert.Equal(2, cancel.success_count);
            // Any row still dated on the closing day would mean the cancel left the summary
            // behind.
            var list = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await new BillingSummaryServices().GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 3 }, 0)).ResponseBody);
            Assert.DoesNotContain(list, s => s.billing_closing_date?.Date == date);

            // Nothing is left to cancel for that date, so each of the two ids becomes an error.
            var again = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingCancelAsync(ids, date)).ResponseBody);
            Assert.Equal(2, again.error_count);
        }

        /// <summary>
        /// D_6_1：締めた請求は得意先で絞った請求一覧に現れ、他の得意先の一覧には現れない
        /// </summary>
        [Fact]
        public async Task BillingList_ShowsClosedSummaryOfItsSupplierOnly()
        {
            // Supplier 2 is closed only here, so this date is its only closing in the class.
            var date = new DateTime(2031, 2, 28);
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { 2 }, date);

            var services = new BillingSummaryServices();
            var mine = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 2 }, 0)).ResponseBody);
            // .Date drops any time part the server adds, so the match is on the day alone.
            Assert.Contains(mine, s => s.billing_closing_date?.Date == date);

            var others = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 3 }, 0)).ResponseBody);
            // The same closing must not leak into supplier 3's filtered list.
            Assert.DoesNotContain(others, s => s.billing_closing_date?.Date == date);
        }

        /// <summary>
        /// D_6_1：継続／一見の絞込は得意先の種別で、一見の得意先の請求は一見だけの一覧に出て、継続だけの一覧には出ない
        /// </summary>
        [Fact]
        public async Task BillingList_FiltersByTheCustomerKind()
        {
            // A fresh supplier has exactly one summary after the closing below, so Single and
            // Empty are exact checks.
            var supplierId = await NewSupplier();
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { supplierId }, new DateTime(2032, 10, 31));
            var services = new BillingSummaryServices();
            // Glimpse filter: the one summary of this supplier must be returned.
            Assert.Single(Read<t_billing_summaries>(await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = supplierId, is_supplier_type_Glimpse = 1 }, 0)));
            // Continuation filter on the same supplier must return nothing.
            Assert.Empty(Read<t_billing_summaries>(await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = supplierId, is_supplier_type_Continuation = 1 }, 0)));
        }

        /// <summary>
        /// E_3_1：一括入金伝票を登録すると ID が振られ、入金一覧（得意先・入金日で絞込）に入金額とともに出る（ID での読込は件数上限が WPF を読むため一覧で）
        /// </summary>
        [Fact]
        public async Task BulkDeposit_Save_ListedBySupplierAndDate()
        {
            var services = new DepositsServices();
            // Only the first of the three amount rows is filled; classification 1 goes with amount
            // 1.
            var deposit = new t_depositsCondition { deposit_date = new DateTime(2031, 3, 10), m_supplier_id = 3, deposit_classification_1 = 1, deposit_amount_1 = 12000m };

            var saved = await services.PostDepositSuppliers(deposit);
            // Anything below 300 counts as a saved record.
            Assert.True(saved.StatusCode < 300);
            // The response body echoes the saved deposit, and the new id is taken from it.
            var id = JsonConvert.DeserializeObject<t_depositsCondition>(saved.ResponseBody).id;
            Assert.True(id > 0);

            // The from/to pair is set to the same day, so it narrows the list to that single date.
            var list = await services.GetDepositAllAsync(new t_depositsCondition { m_supplier_id = 3, deposit_date_from = deposit.deposit_date, deposit_date_to = deposit.deposit_date }, 0);
            // Supplier 3 can hold other deposits on the same date from earlier runs of this test,
            // so the row is picked by id.
            var read = JsonConvert.DeserializeObject<List<t_depositsCondition>>(list.ResponseBody).Single(x => x.id == id);
            Assert.Equal(12000m, read.deposit_amount_1);
        }
    
        /// <summary>
        /// Shared by NewSupplier and NewInvoice and raised with Interlocked, so every code built
        /// from it differs within a test run.
        /// </summary>
        private static int _seq;

        /// <summary>
        /// Fails the test with the server's error message when the status is 400 or above, else
        /// returns the "id" field of the response body.
        /// </summary>
        private static int NewId(ApiResultModel result)
        {
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return (int)JObject.Parse(result.ResponseBody)["id"];
        }

        /// <summary>試験用の取引先（一見）</summary>
        private static async Task<int> NewSupplier()
        {
            // The counter is padded to at least two digits, e.g. 7 gives "991307"; from 100 on,
            // the code grows to three digits after "9913".
            var code = "9913" + System.Threading.Interlocked.Increment(ref _seq).ToString("00");
            // The supplier is one-off (supplier_type 2) and has an empty staff list.
            return NewId(await new SupplierServices().PostSupplierAsync(new m_suppliers_detail { supplier_cd = code, supplier_name = "試験" + code, supplier_type = 2, c_closing_date1 = 31, m_supplier_staffs = new List<m_supplier_staffs>() }));
        }

        /// <summary>取引先の案件と、その請求書（税10%、C_2 と同じく SlipTool で組んで保存）：案件 ID、請求書見出しの ID、案件No.</summary>
        private static async Task<(int baseId, int invoiceId, string code)> NewInvoice(int supplierId, DateTime slipDate, decimal amount, params t_project_slip_details[] rows)
        {
            // Example: supplier 12 with counter 5 gives "D-12-5", which is returned so tests can
            // filter by project code.
            var code = "D-" + supplierId + "-" + System.Threading.Interlocked.Increment(ref _seq);
            var baseId = NewId(await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = code, project_name = "試験工事" + code, status = 5, m_supplier_id = supplierId }));
            var detail = new ProjectDetails { id = baseId };
            // Tax is a tenth of the amount, so 10000 gives 1000 tax and 11000 including tax; later
            // tests rely on this for 11000, 8800 and 33000.
            detail.t_project_slip_invoice_header = new t_project_slip_headers { slip_date = slipDate, total_amount = amount, tax_amount = amount / 10, total_amount_tax_included = amount + amount / 10 };
            // The given detail rows become the invoice lines; with no rows the invoice has none.
            detail.t_project_slip_invoice_details = rows.ToList();
            var model = new ProjectSlipRegistModel();
            // SlipTool fills the registration model from the detail, as the C_2 screen does.
            SlipTool.SetRegistData(SlipEnum.Type.invoice, detail, null, model, new Dictionary<string, int>());
            // The slip type is set on the model before posting, marking this registration as an
            // invoice.
            model.slip_type = (int)SlipEnum.Type.invoice;
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            // The header id is read from the nested t_project_slip_invoice_header object in the
            // response, not from a top-level id.
            return (baseId, (int)JObject.Parse(result.ResponseBody)["t_project_slip_invoice_header"]["id"], code);
        }

        private static List<T> Read<T>(ApiResultModel result)
        {
            // Checks the status first, so a server error fails here with its message rather than
            // as a JSON parse error.
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return JsonConvert.DeserializeObject<List<T>>(result.ResponseBody);
        }

        /// <summary>
        /// D_2_2：一見の締め対象一覧に得意先の未締めの請求書が出て、選んだ案件だけを締めると、その案件は一覧から消え、選ばなかった案件は残る
        /// </summary>
        [Fact]
        public async Task OneOffClosing_ClosesTheChosenProjectOnly()
        {
            var supplierId = await NewSupplier();
            var chosen = await NewInvoice(supplierId, new DateTime(2032, 3, 10), 10000m);
            var other = await NewInvoice(supplierId, new DateTime(2032, 3, 12), 20000m);
            var services = new BillingClosingOneServices();
            var condition = new BillingClosingOneCondition { m_supplier_id = supplierId };
            // Both new projects are listed. The ids are sorted on both sides, so the order the
            // list returns does not matter.
            Assert.Equal(new[] { chosen.baseId, other.baseId }.OrderBy(x => x), Read<BillingClosingCancelOne>(await services.GetBillingClosingOneListAsync(condition, 0)).Select(x => x.t_project_base_id.Value).OrderBy(x => x));

            // Only the chosen project is sent. The two empty lists leave the method's last
            // argument without entries.
            var run = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingOneAsync(new List<int> { chosen.baseId }, new DateTime(2032, 3, 31), new List<int>())).ResponseBody);
            Assert.Equal(1, run.success_count);

            // After the closing, exactly the unchosen project remains.
            Assert.Equal(new int?[] { other.baseId }, Read<BillingClosingCancelOne>(await services.GetBillingClosingOneListAsync(condition, 0)).Select(x => x.t_project_base_id));
        }

        /// <summary>
        /// D_2_4：一見で締めた請求書は一見の解除一覧（画面と同じく締日は直近の売掛締めの翌日で、それ以後の締めが出る）に出て、解除すると（画面と同じく案件の行を案件・請求 ID で送る）再び締め対象に戻る
        /// </summary>
        [Fact]
        public async Task OneOffClosingCancel_ReturnsTheSlipToTheClosingList()
        {
            var supplierId = await NewSupplier();
            var invoice = await NewInvoice(supplierId, new DateTime(2032, 2, 10), 5000m);
            // A leap-year day, so the month end is 29 February.
            var date = new DateTime(2032, 2, 29);
            await new BillingClosingOneServices().PostBillingClosingOneAsync(new List<int> { invoice.baseId }, date, new List<int>());
            var services = new BillingClosingCancelOneServices();
            var rows = Read<BillingClosingCancelOne>(await services.GetBillingClosingCancelOneListAsync(new BillingClosingCancelOneCondition { m_supplier_id = supplierId, billing_closing_date = new DateTime(2032, 2, 1) }, 0));
            // The cancel list mixes row kinds; project_flag 1 keeps the project rows, which the
            // cancel call takes.
            var projects = rows.Where(x => x.project_flag == 1).ToList();
            Assert.Equal(new int?[] { invoice.baseId }, projects.Select(x => x.t_project_base_id));

            // Row ids and their summary ids go as two parallel lists in the same order, with empty
            // lists for the other rows.
            var run = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingCancelOneAsync(projects.Select(x => x.id).ToList(), projects.Select(x => x.t_billing_summaries_id).ToList(), date, new List<int>(), new List<int>())).ResponseBody);
            Assert.Equal(1, run.success_count);
            // Without a date condition the supplier's cancel list is now empty, so the cancel
            // removed the closing itself.
            Assert.Empty(Read<BillingClosingCancelOne>(await services.GetBillingClosingCancelOneListAsync(new BillingClosingCancelOneCondition { m_supplier_id = supplierId }, 0)));
            // The project is back among the closable invoices.
            Assert.Contains(Read<BillingClosingCancelOne>(await new BillingClosingOneServices().GetBillingClosingOneListAsync(new BillingClosingOneCondition { m_supplier_id = supplierId }, 0)), x => x.t_project_base_id == invoice.baseId);
        }

        /// <summary>
        /// D_4_1：締めた請求は一括発行の一覧（締日・得意先）に出て、発行すると請求一覧（D_6_1）の「未印刷のみ」から外れる
        /// </summary>
        [Fact]
        public async Task BulkInvoiceIssue_MarksTheSummaryIssued()
        {
            // 得意先 3 は D_2_3 のテストが 2033/01/31 に締めるため、それより前の締日で締める
            var date = new DateTime(2032, 6, 30);
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { 3 }, date);
            var services = new BillingIssuingServices();
            // Single: supplier 3 has exactly one summary on this date in the issuing list.
            var row = Read<t_billing_summaries>(await services.GetBillingIssuingListAsync(new BillingIssuingCondition { billing_closing_date = date, m_supplier_id = 3 }, 0)).Single();
            // not_print true asks the billing list for summaries not yet issued.
            var unprinted = new t_billing_summaries { m_supplier_id = 3, not_print = true };
            Assert.Contains(Read<t_billing_summaries>(await new BillingSummaryServices().GetBillingSummariesAsync(unprinted, 0)), s => s.id == row.id);

            // Sending the summary id with today as the issue date marks it issued.
            Assert.True((await services.PostBillingIssueFlagAsync(new List<t_billing_summaries> { new t_billing_summaries { id = row.id, billing_issue_date = DateTime.Today } })).StatusCode < 300);

            // The same query no longer returns the summary, so the issue flag reached the billing
            // list filter.
            Assert.DoesNotContain(Read<t_billing_summaries>(await new BillingSummaryServices().GetBillingSummariesAsync(unprinted, 0)), s => s.id == row.id);
        }

        /// <summary>
        /// D_5_1：一見で締めた請求書は個別発行の一覧に締めの請求 ID とともに出て（案件No. で絞れ、得意先なしの締日だけでも出る）、明細の確認は非表示の行がある請求だけを通さない（画面は警告を出す）
        /// </summary>
        [Fact]
        public async Task IndividualInvoiceIssue_ListsTheOneOffSummaries_DisplayCheckCatchesHiddenRows()
        {
            var supplierId = await NewSupplier();
            // display_flag 1: the line is shown on the invoice.
            var plain = await NewInvoice(supplierId, new DateTime(2032, 4, 5), 30000m, new t_project_slip_details { name_type = 0, product_name = "塗装", quantity = 1, price = 30000, amount = 30000, display_flag = 1 });
            // display_flag 0 hides this line; that is what the display check must catch.
            var hidden = await NewInvoice(supplierId, new DateTime(2032, 4, 6), 20000m, new t_project_slip_details { name_type = 0, product_name = "足場", quantity = 1, price = 20000, amount = 20000, display_flag = 0 });
            var closing = new BillingClosingOneServices();
            // Each project is closed by its own call, so each call returns exactly one summary id.
            var plainId = JsonConvert.DeserializeObject<ClosingReleaseResult>((await closing.PostBillingClosingOneAsync(new List<int> { plain.baseId }, new DateTime(2032, 4, 30), new List<int>())).ResponseBody).id.Single();
            var hiddenId = JsonConvert.DeserializeObject<ClosingReleaseResult>((await closing.PostBillingClosingOneAsync(new List<int> { hidden.baseId }, new DateTime(2032, 4, 30), new List<int>())).ResponseBody).id.Single();

            var rows = Read<BillingIssuingOne>(await new BillingIssuingOneServices().GetBillingIssuingOneListAsync(new BillingIssuingOneCondition { m_supplier_id = supplierId }, 0));
            Assert.Equal(new[] { plainId, hiddenId }.OrderBy(x => x), rows.Select(x => x.t_billing_summaries_id).OrderBy(x => x));
            // 30000 plus the 3000 tax that NewInvoice adds gives 33000.
            Assert.Equal(33000m, rows.Single(x => x.t_billing_summaries_id == plainId).billing_amount);
            // The project code filter keeps only the plain invoice's summary.
            Assert.Equal(new[] { plainId }, Read<BillingIssuingOne>(await new BillingIssuingOneServices().GetBillingIssuingOneListAsync(new BillingIssuingOneCondition { m_supplier_id = supplierId, project_code = plain.code }, 0)).Select(x => x.t_billing_summaries_id));
            // With only the closing date, other suppliers' summaries closed that day can also
            // appear, so only containment is checked.
            Assert.Contains(plainId, Read<BillingIssuingOne>(await new BillingIssuingOneServices().GetBillingIssuingOneListAsync(new BillingIssuingOneCondition { billing_closing_date = new DateTime(2032, 4, 30) }, 0)).Select(x => x.t_billing_summaries_id));

            var services = new BillingSummaryServices();
            // Only shown lines: the check passes with 200.
            Assert.Equal(200, (await services.GetDetailDisplayCheck(new List<int> { plainId })).StatusCode);
            // Adding the summary with a hidden line makes the check fail, with any status but 200.
            Assert.NotEqual(200, (await services.GetDetailDisplayCheck(new List<int> { plainId, hiddenId })).StatusCode);
        }

        /// <summary>
        /// D_6_2：請求明細は締めた請求書（案件No. 付き）と締めの期間の入金を持ち、今回請求額は前回請求額 − 入金 + 請求書（税込）。
        /// 取得（GetBillingSummariesByIdAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public async Task BillingDetail_HoldsTheClosedSlipsAndTheDepositsOfThePeriod()
        {
            // A fresh supplier has no earlier billing, so the previous billed amount is 0.
            var supplierId = await NewSupplier();
            var invoice = await NewInvoice(supplierId, new DateTime(2032, 5, 10), 10000m);
            // Deposit dated inside the closing period, before the 31 May closing date.
            var depositId = NewId(await new DepositsServices().PostDepositSuppliers(new t_depositsCondition { deposit_date = new DateTime(2032, 5, 20), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 4000m }));
            var run = JsonConvert.DeserializeObject<ClosingReleaseResult>((await new BillingClosingServices().PostBillingClosingAsync(new List<int> { supplierId }, new DateTime(2032, 5, 31))).ResponseBody);

            // The summary id comes from the closing result; the detail URL is built from it
            // directly.
            var url = ApiSetting.BaseAddress + "/api/v1/t_billing_summaries/" + run.id.Single();
            var detail = JsonConvert.DeserializeObject<BillingSummariesDetails>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody);
            Assert.Equal(new[] { invoice.code }, detail.t_project_slip_invoice_headers.Select(x => x.project_code));
            Assert.Equal(new int?[] { depositId }, detail.t_deposits.Select(x => x.id));
            Assert.Equal(4000m, detail.payment_amount);
            // Previous 0 − deposit 4000 + invoice 11000 including tax gives 7000.
            Assert.Equal(-4000m + 11000m, detail.billing_amount);
        }

        /// <summary>
        /// E_3_2：一括入金を請求書に割り振ると（画面と同じ本文）、その入金の割振先一覧で割振額と残額が出て、割り振り直すと置き換わる
        /// </summary>
        [Fact]
        public async Task Allocation_ShownForItsDeposit_ResaveReplacesIt()
        {
            var supplierId = await NewSupplier();
            // An 8000 invoice is 8800 including tax.
            var invoice = await NewInvoice(supplierId, new DateTime(2032, 7, 1), 8000m);
            var deposit = new t_depositsCondition { deposit_date = new DateTime(2032, 7, 10), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 10000m };
            deposit.id = NewId(await new DepositsServices().PostDepositSuppliers(deposit));
            var services = new DepositAllocationsServices();

            // Allocating twice to the same invoice checks that the second save replaces the first.
            foreach (var amount in new[] { 6000m, 5000m })
            {
                // The body is the JSON the allocation screen sends: the deposit id, plus one data
                // row naming the project, the invoice header and the amount.
                var body = "{\"t_deposit_id\":" + deposit.id + ",\"data\":[{\"t_project_base_id\":" + invoice.baseId + ",\"t_project_slip_invoice_header_id\":" + invoice.invoiceId + ",\"allocations_amount\":" + amount + "}]}";
                Assert.True((await services.PostDepositAllocationsSuppliers(body)).StatusCode < 300);

                // The allocation targets for this deposit are listed, and the invoice's row is
                // picked by its header id.
                var row = Read<t_project_slip_invoice_headersCondition>(await services.GetDepositAllocationsSuppliersAllAsync(deposit, 0)).Single(x => x.id == invoice.invoiceId);
                Assert.Equal(deposit.id, row.t_deposit_id);
                Assert.Equal(amount, row.dsp_allocations_amount);
                // After the second pass the total is 5000, not 11000, so the new allocation
                // replaced the old one instead of adding to it.
                Assert.Equal(amount, row.total_allocations_amount);
                // Example: 8800 − 5000 = 3800 left to allocate after the second pass.
                Assert.Equal(8800m - amount, row.assignment_remains);
            }
        }

        /// <summary>
        /// E_4_1／E_4_2：個別入金の案件一覧に得意先の請求書が出て、その請求書への入金伝票を（強制完了で）登録すると読み戻せ、一覧では入金済額と入金伝票と完了が付く。
        /// 読込（GetDepositDetailAsync・GetDepositAllocationsAllAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL・条件を上限0で読む
        /// </summary>
        [Fact]
        public async Task IndividualDeposit_OnAnInvoice_ReadBack_ProjectListShowsItPaid()
        {
            var supplierId = await NewSupplier();
            var invoice = await NewInvoice(supplierId, new DateTime(2032, 8, 1), 10000m);
            var services = new DepositsServices();
            // deposit_type 0 is used for the individual deposit list here and for the deposit
            // posted below.
            var condition = new t_project_slip_invoice_headersCondition { m_supplier_id = supplierId, deposit_type = 0 };
            // The fresh supplier has exactly this one invoice, so Single holds.
            var listed = Read<t_project_slip_invoice_headers>(await services.GetDepositProjectsAllAsync(condition, 0)).Single();
            Assert.Equal(invoice.invoiceId, listed.id);
            // Nothing is allocated before the deposit is posted.
            Assert.Equal(0m, listed.total_allocations_amount);

            // The deposit names the project and the invoice header, and is forced to completion.
            var id = NewId(await services.PostDepositProjects(new t_depositsCondition
            {
                deposit_type = 0, deposit_date = new DateTime(2032, 8, 20), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 11000m,
                t_project_base_id = invoice.baseId, t_project_slip_invoice_header_id = invoice.invoiceId, IsForcedCompletion = true,
            }));

            var read = JsonConvert.DeserializeObject<t_depositsCondition>((await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_deposits/" + id, null, 0)).ResponseBody);
            Assert.Equal(11000m, read.deposit_amount_1);
            Assert.Equal(supplierId, read.m_supplier_id);
            // The filter value uses the server's op:value form, here an equality on t_deposit_id;
            // the one allocation row is expected.
            var allocation = Read<t_project_slip_invoice_headersCondition>(await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_deposit_allocations", new Dictionary<string, string> { ["t_deposit_id"] = "eq:" + id }, 0)).Single();
            // The allocation row carries the invoice header id as its id, together with the
            // project id.
            Assert.Equal((invoice.invoiceId, invoice.baseId), (allocation.id, allocation.t_project_base_id.Value));
            Assert.Equal(11000m, allocation.dsp_allocations_amount);
            // Forced completion marks the payment as complete (flag 1).
            Assert.Equal(1, allocation.payment_complete_flag);

            // The project list now shows the allocated amount and the deposit that paid it.
            listed = Read<t_project_slip_invoice_headers>(await services.GetDepositProjectsAllAsync(condition, 0)).Single();
            Assert.Equal(11000m, listed.total_allocations_amount);
            Assert.Equal(id, listed.t_deposit_id);
        }

        /// <summary>
        /// E_4_1：案件・自社担当者の条件（画面の CodeNameBox が入れる ID）で絞ると、その案件の請求書だけが出て、ほかの担当者の案件は出ない
        /// </summary>
        [Fact]
        public async Task DepositProjects_FilteredByProjectAndStaff()
        {
            var supplierId = await NewSupplier();
            var invoice = await NewInvoice(supplierId, new DateTime(2032, 10, 1), 1000m);
            // A second invoice for the same supplier, so the project filter must actually exclude
            // something.
            await NewInvoice(supplierId, new DateTime(2032, 10, 2), 2000m);
            var services = new DepositsServices();

            // Filtering by the first project's id leaves only its invoice.
            Assert.Equal(new[] { invoice.invoiceId }, Read<t_project_slip_invoice_headers>(await services.GetDepositProjectsAllAsync(new t_project_slip_invoice_headersCondition { m_supplier_id = supplierId, t_project_base_id = invoice.baseId, deposit_type = 0 }, 0)).Select(x => x.id));
            // The projects were created without an own-company staff, so filtering by staff id 1
            // must return nothing.
            Assert.Empty(Read<t_project_slip_invoice_headers>(await services.GetDepositProjectsAllAsync(new t_project_slip_invoice_headersCondition { m_supplier_id = supplierId, m_own_company_staff_id = 1, deposit_type = 0 }, 0)));
        }

        /// <summary>
        /// E_4_2：案件への前受金（入金種別 1）の入金伝票は、画面と同じく割振の読込を前受の行に組むと案件の総合計と今回の入金額で読み戻せる
        /// </summary>
        [Fact]
        public async Task AdvanceReceivedDeposit_ReadBackWithTheProjectTotals()
        {
            var supplierId = await NewSupplier();
            // A project with totals but no invoice; the advance deposit is read back against these
            // totals.
            var baseId = NewId(await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases
                { project_code = "E42-ADV", project_name = "前受工事", status = 3, m_supplier_id = supplierId, total_amount = 50000m, tax_amount = 5000m, total_amount_tax_included = 55000m }));
            // deposit_type 1 with invoice header id 0: the deposit is tied to the project only.
            var id = NewId(await new DepositsServices().PostDepositProjects(new t_depositsCondition
            {
                deposit_type = 1, deposit_date = new DateTime(2032, 9, 5), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 20000m,
                t_project_base_id = baseId, t_project_slip_invoice_header_id = 0,
            }));

            // Read as raw JSON so the row can be passed to SetUpdateAdvanceReceived as the screen
            // receives it.
            var rows = JArray.Parse((await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_deposit_allocations", new Dictionary<string, string> { ["t_deposit_id"] = "eq:" + id }, 0)).ResponseBody);
            var advance = new t_project_slip_invoice_headersCondition();
            advance.SetUpdateAdvanceReceived(rows.Single());
            // Project code and totals come from the project, not from the deposit.
            Assert.Equal(("E42-ADV", 50000m, 55000m), (advance.t_project_base_project_code, advance.total_amount, advance.total_amount_tax_included));
            Assert.Equal(20000m, advance.dsp_allocations_amount);
        }

        /// <summary>
        /// E_5_1：入金伝票一覧は入金方法（個別 0・一括 1）で絞れ、削除した入金伝票は一覧から消える
        /// </summary>
        [Fact]
        public async Task DepositList_FiltersByMethod_DeleteRemovesIt()
        {
            var supplierId = await NewSupplier();
            var services = new DepositsServices();
            // Posted through the supplier (bulk) endpoint.
            var bulk = NewId(await services.PostDepositSuppliers(new t_depositsCondition { deposit_date = new DateTime(2032, 9, 1), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 1000m }));
            // Posted through the project (individual) endpoint with no project, so the list filter
            // is what tells the two apart.
            var single = NewId(await services.PostDepositProjects(new t_depositsCondition { deposit_type = 0, deposit_date = new DateTime(2032, 9, 2), m_supplier_id = supplierId, deposit_classification_1 = 1, deposit_amount_1 = 2000m }));

            // The individual filter returns only the deposit posted through the project endpoint.
            Assert.Equal(new int?[] { single }, Read<t_depositsCondition>(await services.GetDepositAllAsync(new t_depositsCondition { m_supplier_id = supplierId, deposit_method_individual = true }, 0)).Select(x => x.id));
            Assert.Equal(new int?[] { bulk }, Read<t_depositsCondition>(await services.GetDepositAllAsync(new t_depositsCondition { m_supplier_id = supplierId, deposit_method_bulk = true }, 0)).Select(x => x.id));

            Assert.True((await services.DeleteDeposits(new List<int> { single })).StatusCode < 300);
            // Without a method filter, only the bulk deposit remains after the delete.
            Assert.Equal(new int?[] { bulk }, Read<t_depositsCondition>(await services.GetDepositAllAsync(new t_depositsCondition { m_supplier_id = supplierId }, 0)).Select(x => x.id));
        }

        /// <summary>
        /// 請求締日：必須で、直近の売掛締め（月次）の日以前は断られ、その翌日からは通る
        /// </summary>
        [Fact]
        public void BillingClosingDate_IsRequired_AndMustFollowTheLastMonthlyClosing()
        {
            var last = new DateTime(2032, 3, 31);
            // Without a closing date, the only error is the required-field message naming the
            // date.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "請求締日") }, new BillingClosingCondition { LatestConfirmationProcessClosingDate = last }.RegistValid());
            // A date equal to the last monthly closing is refused with E0125 alone.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0125) }, new BillingClosingCondition { billing_closing_date = last, LatestConfirmationProcessClosingDate = last }.RegistValid());
            // The day after the last closing passes.
            Assert.True(new BillingClosingCondition { billing_closing_date = last.AddDays(1), LatestConfirmationProcessClosingDate = last }.IsRegistValid());
        }

        /// <summary>
        /// 入金額の合計（E_3_1・E_3_2・E_4_2）：行ごとに入金額＋手数料＋調整額、入金総額はその3行の和（空欄は 0）
        /// </summary>
        [Fact]
        public void DepositTotals_FollowEachAmount()
        {
            var deposit = new t_depositsCondition { deposit_amount_1 = 10000m, transfer_commission_1 = 440m, adjustment_amount_1 = -200m, deposit_amount_3 = 5000m };
            // Row 1 is 10000 + 440 − 200 = 10240; row 2 is empty so it counts as 0; row 3 is 5000;
            // the sum is 15240.
            Assert.Equal(new decimal?[] { 10240m, 0m, 5000m, 15240m }, new[] { deposit.total_payment_1, deposit.total_payment_2, deposit.total_payment_3, deposit.total_payment_sum });
        }

        /// <summary>
        /// 割振の残額：税込額 − 他の入金の割振額 − 今回の割振額。割り振りすぎは警告ありのとき赤、0 にすると選択が外れる
        /// </summary>
        [Fact]
        public void AllocationRemains_TotalLessOtherDepositsLessThisOne()
        {
            var row = new t_project_slip_invoice_headersCondition { alertFlag = true, total_amount_tax_included = 110000m, total_allocations_amount = 80000m, allocations_amount = 50000m };
            // The total allocations include this deposit's 50000, so other deposits have allocated
            // 80000 − 50000 = 30000.
            Assert.Equal(30000m, row.other_allocations_amount);
            // 110000 − 30000 − 50000 = 30000.
            Assert.Equal(30000m, row.assignment_remains);
            Assert.True(row.IsChecked);

            // Setting the displayed amount changes the remaining amount, so it feeds the same
            // calculation: 110000 − 30000 − 90000 = −10000.
            row.dsp_allocations_amount = 90000m;
            Assert.Equal(-10000m, row.assignment_remains);
            // Red because the remainder is negative and alertFlag is set.
            Assert.Equal("Red", row.FontColor);

            // Clearing the amount to 0 unchecks the row.
            row.dsp_allocations_amount = 0m;
            Assert.False(row.IsChecked);
        }

        /// <summary>
        /// 割振額の符号：請求書が正なら負の割振を、赤伝（負）なら正の割振を断る
        /// </summary>
        [Theory]
        [InlineData(11000, -1, false)]
        [InlineData(11000, 1, true)]
        [InlineData(-11000, 1, false)]
        [InlineData(-11000, -1, true)]
        public void AllocationAmount_SignFollowsTheInvoice(int total, int amount, bool valid)
        {
            // Each case pairs an invoice total with an allocation amount; the int values become
            // decimals here. Only an allocation with the invoice's sign is valid: 11000 with 1,
            // and −11000 with −1.
            var row = new t_project_slip_invoice_headersCondition { total_amount_tax_included = total, dsp_allocations_amount = amount };
            Assert.Equal(valid, row.IsRegistValid());
        }
    }
}
