using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PeldeRel.Helpers;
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
    }
}
