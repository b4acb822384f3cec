using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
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
        public AreaOUTTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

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
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var baseId = await Post("t_project_bases", new Dictionary<string, string> { { "project_manage_code", "OUTC8-01" }, { "project_name", "売上一覧の案件" } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "sales_date", month.AddDays(2).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "5" }, { "t_project_base_id", baseId.ToString() }, { "sales_date", month.AddMonths(-2).ToString("yyyy-MM-dd") } });
            // 画面を開いたときと同じ条件（今月1日～月末）に管理番号を入れる
            var condition = new OUT_C_8WindowViewModel.SearchCondition { From = month, To = month.AddMonths(1).AddDays(-1), ProjectManageCode = "OUTC8" };

            var result = await new C8Service().SearchAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("OUTC8-01", row.ProjectManageCode);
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
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "quote_date", month.AddDays(3).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "1" }, { "t_project_base_id", baseId.ToString() }, { "quote_date", month.AddMonths(-3).ToString("yyyy-MM-dd") } });
            var condition = new OUT_A_4WindowViewModel.SearchCondition { quote_date_from = month, quote_date_to = month.AddMonths(1).AddDays(-1), project_manage_code = "OUTA4" };

            var result = await new QuoteServices().SearchQuoteAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            Assert.Equal("OUTA4-01", Assert.Single(result.Results).project_manage_code);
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
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "6" }, { "t_project_base_id", checkedId.ToString() }, { "order_date", month.AddYears(-1).ToString("yyyy-MM-dd") } });
            await Post("t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "6" }, { "t_project_base_id", otherId.ToString() }, { "order_date", month.ToString("yyyy-MM-dd") } });
            var condition = new OUT_B_2ViewModel.vw { FilteredItems = new List<(int? Id, string Name)> { (checkedId, "OUTB2-01") } };
            condition.Clear();

            var result = await new ProjectBaseServices().SearchProjectAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            Assert.Equal("OUTB2-01", Assert.Single(result.Results).ProjectManageCode);
        }

        /// <summary>
        /// OUT_I_4 発注一覧表：購買一覧（F_3）でチェックした購買の発注書だけが出る
        /// </summary>
        [Fact]
        public async Task PurchaseOrderList_FromCheckedPurchases_ListsOnlyTheirOrders()
        {
            var checkedId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTI4-01" }, { "purchase_manage_code", "OUTI4-01" } });
            var otherId = await Post("t_purchase_bases", new Dictionary<string, string> { { "purchase_code", "OUTI4-02" } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", checkedId.ToString() }, { "order_date", DateTime.Today.ToString("yyyy-MM-dd") } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "14" }, { "t_purchase_base_id", checkedId.ToString() } });
            await Post("t_purchase_slip_headers", new Dictionary<string, string> { { "slip_type", "13" }, { "t_purchase_base_id", otherId.ToString() } });
            var condition = new OUT_I_4WindowViewModel.Conditionクラス { FilteredList = new List<(int?, string)> { (checkedId, "OUTI4-01") } };

            var result = await new I4Service().SearchAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("OUTI4-01", row.PurchaseManageCode);
            Assert.Equal(DateTime.Today, row.OrderDate);
        }

        /// <summary>
        /// OUT_G_2 入金一覧表：入金画面（E_5_1）でチェックがなければ今月の入金日の入金が、チェックがあればその入金だけが出る
        /// </summary>
        [Fact]
        public async Task DepositList_ThisMonthWithoutCheckedRows_OnlyCheckedOtherwise()
        {
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG2-01" }, { "deposit_date", month.AddDays(4).ToString("yyyy-MM-dd") } });
            var checkedId = await Post("t_deposits", new Dictionary<string, string> { { "deposit_code", "OUTG2-02" }, { "deposit_date", month.AddMonths(-1).ToString("yyyy-MM-dd") } });
            var condition = new OUT_G_2WindowViewModel.wb { DepositDateFrom = month, DepositDateTo = month.AddMonths(1).AddDays(-1) };

            var result = await new DepositsServices().SearchDepositsAsync(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            Assert.Contains(result.Results, d => d.DepositCode == "OUTG2-01");
            Assert.DoesNotContain(result.Results, d => d.DepositCode == "OUTG2-02");

            // チェックした入金があれば、日付によらずその入金だけが出る
            condition.FilteredDeposits = new List<(int? codes, string name)> { (checkedId, "OUTG2-02") };
            Assert.Equal("OUTG2-02", Assert.Single((await new DepositsServices().SearchDepositsAsync(condition)).Results).DepositCode);
        }

        /// <summary>
        /// OUT_L_3 支払一覧表：支払一覧（G_6_1）でチェックした支払の集計だけが、仕入先の名前付きで出る
        /// </summary>
        [Fact]
        public async Task PaymentList_FromCheckedPayments_ListsOnlyThose()
        {
            var supplierId = await Post("m_suppliers", new Dictionary<string, string> { { "supplier_cd", "OUTL3" }, { "supplier_name", "支払一覧の仕入先" }, { "supplier_flag", "1" } });
            var checkedId = await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_no", "OUTL3-01" }, { "payment_closing_date", "2020-01-31" } });
            await Post("t_payment_summaries", new Dictionary<string, string> { { "m_supplier_id", supplierId.ToString() }, { "payment_no", "OUTL3-02" }, { "payment_closing_date", "2020-02-29" } });
            var condition = new OUT_L_3ViewModel.PaymentConditionL3 { FilteredItems = new List<(int? ClosingDate, string ColumnName)> { (checkedId, "OUTL3-01") } };

            var result = await new PaymentSummaryServices().SearchPaymentL3Async(condition);

            Assert.Equal(System.Net.HttpStatusCode.OK, result.StatusCode);
            var row = Assert.Single(result.Results);
            Assert.Equal("支払一覧の仕入先", row.SupplierName);
            Assert.Equal(new DateTime(2020, 1, 31), row.PaymentClosingDate);
        }

        /// <summary>
        /// OUT_W_1 自社担当者一覧：状態（有効）で絞り、担当者コードの降順で出る（件数上限超過後の再検索と同じく上限0で読む）
        /// </summary>
        [Fact]
        public async Task OwnStaffList_FiltersByStatus_SortsDescending()
        {
            await Post("m_own_company_staffs", new Dictionary<string, string> { { "staff_cd", "W1T-A" }, { "staff_name", "有効の担当" }, { "invalid_flag", "0" } });
            await Post("m_own_company_staffs", new Dictionary<string, string> { { "staff_cd", "W1T-B" }, { "staff_name", "無効の担当" }, { "invalid_flag", "1" } });
            var condition = new OwnCompanyStaffsList { h_status = 0, descending = true };

            var result = await new OwnCompanyStaffListServices().GetOwnCompanyStaffListAllAsync(condition, 0);

            Assert.Equal(200, result.StatusCode);
            var codes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OwnCompanyStaffsList>>(result.ResponseBody).Select(x => x.staff_cd).ToList();
            Assert.Contains("W1T-A", codes);
            Assert.DoesNotContain("W1T-B", codes);
            Assert.Equal(codes.OrderByDescending(c => c, StringComparer.Ordinal).ToList(), codes);
        }
    }
}
