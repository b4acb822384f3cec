using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 本体の起動とシェル：起動時のサービス区分・ステータス（auth/me）、サイドバーカテゴリ、ダッシュボードの数値を
    /// Web API の代役に対して確かめる。
    /// 各サービスは件数上限を画面のログイン情報（WPF）から読むため、サービスと同じ URL・条件を上限0で呼ぶ。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class ShellTests
    {
        /// <summary>
        /// No token is fetched here. The stored ID and password let the client get one after a 401.
        /// </summary>
        public ShellTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
        }

        /// <summary>
        /// App_Startup（UserAuthorizationServices.getServiceKubun）：トークンのないまま auth/me を読み、
        /// 401 からトークンを取って再送し、契約のサービス区分（1 = IGBrushes2 のテーマ）と利用者のステータス（1 = 無効なID）を得る
        /// </summary>
        [Fact]
        public async Task Start_ReadsServiceKubunAndStatusWithoutToken()
        {
            // Clearing the token makes the first auth/me call answer 401, so the fetch-and-resend
            // path runs.
            WebApi.Token = null;

            var result = await new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/auth/me", null, 0);

            Assert.Equal(200, result.StatusCode);
            var me = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);
            Assert.Equal(1, me.m_contract.service_kubun);
            Assert.Equal((byte?)0, me.status);
        }

        /// <summary>
        /// PeldeRelViewModel.GetSidebarCategoriesMasterInfo：サイドバーカテゴリマスタの先頭の URL が広告エリアの URL になる
        /// </summary>
        [Fact]
        public async Task SidebarCategories_GiveTheAdvertisingUrl()
        {
            // Each test builds its URL from the same base as the screen's call (WebApi.server,
            // ApiSetting.BaseAddress or MHttpClient._apiHost), so all of them must reach the
            // server the fixture runs.
            var result = await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + @"/api/v1/m_sidebar_categories", null, 0);

            Assert.Equal(200, result.StatusCode);
            var category = JsonConvert.DeserializeObject<List<m_sidebar_categories>>(result.ResponseBody).FirstOrDefault();
            Assert.Equal("https://www.example.com/info", category?.url_address);
        }

        /// <summary>
        /// BViewModel.GetDashBoardBasis：ダッシュボード基本情報にサインインした利用者と契約が入る
        /// </summary>
        [Fact]
        public async Task DashboardBasis_GivesTheSignedInUserAndContract()
        {
            var result = await new ExcuteHttpClient().GetDataListAsync(MHttpClient._apiHost + "/api/v1/dashboard/basis", new Dictionary<string, string>(), 0);

            Assert.Equal(200, result.StatusCode);
            var basis = JsonConvert.DeserializeObject<DashboardBasis>(result.ResponseBody);
            Assert.Equal(ServerFixture.UserId, basis.m_login_users.login_id);
            Assert.Equal("サンプル工業株式会社", basis.m_contract.company_name);
        }

        /// <summary>
        /// BViewModel.GetDashBoardSalesTotal：期間の開始年・終了年を「一致」の条件で送ると、2年分（24か月）の月と売上が揃って返る。
        /// 画面は月の数だけ売上を読むため、数が揃わなければ表示できない
        /// </summary>
        [Fact]
        public async Task DashboardSalesTotal_GivesEveryMonthOfThePeriod()
        {
            // Example: in 2025 this sends start_year 2024 and end_year 2025, each prefixed with
            // the display name of Equal, and expects 24 months starting at "2024/".
            var year = DateTime.Today.Year;
            // DashBoardServices.GetDashboardSalesTotalAsync と同じ条件
            var cndConverter = new EnumDisplayNameConverter(typeof(Enums.ConditionTypes));
            var uPar = new Dictionary<string, string>
            {
                { "start_year", cndConverter.ConvertToString(Enums.ConditionTypes.Equal) + (year - 1).ToString() },
                { "end_year", cndConverter.ConvertToString(Enums.ConditionTypes.Equal) + year.ToString() },
            };

            var result = await new ExcuteHttpClient().GetDataListAsync(MHttpClient._apiHost + "/api/v1/dashboard/sales_total", uPar, 0);

            Assert.Equal(200, result.StatusCode);
            var salesTotal = JsonConvert.DeserializeObject<DashboardSalesTotal>(result.ResponseBody);
            // Months and results must have the same length, because the screen reads one sales
            // value per month.
            Assert.Equal(24, salesTotal.months.Count);
            Assert.Equal(24, salesTotal.results.Count);
            Assert.StartsWith((year - 1).ToString() + "/", salesTotal.months[0]);
        }

        /// <summary>
        /// BViewModel.GetDashBoardBudgetMonthly（目標予算の月別・今月のグラフ）：期の12か月の月・予算・実績が揃い、
        /// 今月の列（今月のグラフの点）がその中にある
        /// </summary>
        [Fact]
        public async Task DashboardBudgetMonthly_GivesTwelveMonthsWithThisMonth()
        {
            var result = await new ExcuteHttpClient().GetDataListAsync(MHttpClient._apiHost + "/api/v1/dashboard/budget/monthly", new Dictionary<string, string>(), 0);

            Assert.Equal(200, result.StatusCode);
            var budgetMonthly = JsonConvert.DeserializeObject<DashboardBudgetMonthly>(result.ResponseBody);
            Assert.Equal(12, budgetMonthly.months.Count);
            Assert.Equal(12, budgetMonthly.budgets.Count);
            Assert.Equal(12, budgetMonthly.results.Count);
            // Months are formatted "yyyy/MM", and the current month must fall inside the returned
            // 12-month period.
            Assert.Contains(DateTime.Today.ToString("yyyy/MM"), budgetMonthly.months);
        }

        /// <summary>
        /// BViewModel.NewsSearch（NewsServices.GetNewsAsync と同じ、サーバー設定から組んだアドレス）：お知らせが日付・題名・リンクとともに返る
        /// </summary>
        [Fact]
        public async Task News_ComeFromTheServerSetting()
        {
            var result = await new ExcuteHttpClient().GetDataListAsync(MHttpClient._apiHost + "/api/v1/news", null, 0);

            Assert.Equal(200, result.StatusCode);
            // Single fails if the title is missing or appears more than once.
            var news = JArray.Parse(result.ResponseBody).Single(x => (string)x["news_title"] == "システムメンテナンスのお知らせ");
            Assert.Equal("2024/04/01", (string)news["news_date"]);
            Assert.StartsWith("https://", (string)news["news_link"]);
        }

        /// <summary>
        /// 起動時の利用制限（PeldeRelViewModel：ControlAuthority.IsUsageLimit で 8 は E0102、9 は E0103）：auth/me の契約の
        /// usage_limit は、案件数が作成可能案件数の容量警告率（capacity_alert_percent）に届くと 8、作成可能案件数に届くと 9。
        /// 容量・ダウンロード（capacity_limit / download_limit）も保存された量ではなく、上限から遠ければ 0 の区分で返る
        /// </summary>
        [Fact]
        public async Task UsageLimit_NearAtTheAlertPercent_OverAtTheCreatableCount()
        {
            var client = new ExcuteHttpClient();
            var contract = ReadMe().m_contract;
            var alert = JsonConvert.DeserializeObject<List<m_service_settings>>((await client.GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_service_settings", null, 0)).ResponseBody)[0].capacity_alert_percent;
            // The thresholds below are reached only if the contract starts with capacity and
            // download far from their limits.
            Assert.Equal(0, contract.capacity_limit);
            Assert.Equal(0, contract.download_limit);
            // Integer arithmetic floors the result. For example, 15 creatable projects at 80
            // percent gives 12, so 12 are created first and 3 more afterwards.
            var near = contract.count_creatable_project * alert / 100;
            var ids = new List<int?>();
            // Each call posts one batch of count projects and keeps the returned ids, so the
            // finally block can delete them.
            Func<int, string, Task> create = async (count, name) => ids.AddRange(JArray.Parse((await client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_project_bases",
                JsonConvert.SerializeObject(Enumerable.Range(0, count).Select(i => new { project_name = name })))).ResponseBody).Select(x => (int?)x["id"]));
            try
            {
                await create(near, "上限近く");
                Assert.Equal((byte?)8, ReadMe().m_contract.usage_limit);
                // The two batches reach exactly count_creatable_project only if the server holds
                // no other projects when the test starts.
                await create(contract.count_creatable_project - near, "上限");
                Assert.Equal((byte?)9, ReadMe().m_contract.usage_limit);
            }
            finally
            {
                // Deleting in finally restores the project count even when an assertion fails, so
                // other tests see usage_limit 0.
                await new ProjectBaseServices().DeleteProjectBases(ids);
            }
            // Returning to 0 after the deletion shows that usage_limit follows the current project
            // count rather than a stored value.
            Assert.Equal((byte?)0, ReadMe().m_contract.usage_limit);
        }

        private static m_login_users ReadMe()
        {
            // This blocks on Result and sends whatever token WebApi holds at the time of the call.
            return JsonConvert.DeserializeObject<m_login_users>(new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/auth/me", null, 0).Result.ResponseBody);
        }
    }
}
