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
using PeldeRel.Tools;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 案件（C）：基本情報の登録・参照・削除（C_1）、見積書の登録（C_2）、案件一覧の検索と検索パターン（C_3）と、その登録可否・検索条件の規則
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaCTests
    {
        public AreaCTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// C_1／C_3：保存した案件は名前の一部で一覧に当たり（当たらない案件は返さず）、削除すると当たらなくなる。
        /// ID での読込は件数上限を画面のログイン情報から読むため（WPF）、一覧の検索（上限0）で確かめる。
        /// </summary>
        [Fact]
        public async Task ProjectHeader_Save_SearchByNamePart_Delete()
        {
            var services = new ProjectBaseServices();
            var saved = await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T01", project_name = "北棟外壁塗装", status = 1 });
            Assert.Equal(200, saved.StatusCode);
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id;
            Assert.True(id > 0);
            await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T02", project_name = "南棟屋根防水", status = 1 });

            var names = await SearchNames(services, "外壁");
            Assert.Contains("北棟外壁塗装", names);
            Assert.DoesNotContain("南棟屋根防水", names);

            Assert.True((await services.DeleteProjectBases(new List<int?> { id })).StatusCode < 300);
            Assert.DoesNotContain("北棟外壁塗装", await SearchNames(services, "外壁"));
        }

        private static async Task<List<string>> SearchNames(ProjectBaseServices services, string namePart)
        {
            var result = await services.GetProjectBasesConditionAsync(new t_project_basesCondition { project_name = namePart }, 0);
            return JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody).Select(x => x.project_name).ToList();
        }

        /// <summary>
        /// C_2：見積書の見出しと明細を画面と同じく SlipTool で登録モデルに組んで保存すると、案件明細に戻る
        /// </summary>
        [Fact]
        public async Task EstimateSlip_Save_ThenReadBack()
        {
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T01", project_name = "東棟内装工事", status = 1, m_supplier_id = 1 });
            var detail = new ProjectDetails { id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id };
            detail.t_project_slip_estimate_header = new t_project_slip_headers { slip_no = "E-001", total_amount = 50000 };
            detail.t_project_slip_estimate_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "壁紙張替", quantity = 10, price = 5000, amount = 50000 },
            };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, detail, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);
            Assert.Equal(200, result.StatusCode);

            // 読込（GetProjectDetailsAsync）は明細の設定がWPFを読むため、登録が返す案件明細で確かめる
            var read = JObject.Parse(result.ResponseBody);
            Assert.Equal("E-001", (string)read["t_project_slip_estimate_header"]["slip_no"]);
            Assert.Equal(new[] { "壁紙張替" }, read["t_project_slip_estimate_details"].Select(x => (string)x["product_name"]));
        }

        /// <summary>
        /// C_3：登録した検索パターンは案件一覧の種別（1）で読め、他の一覧の種別では読めず、削除すると消える
        /// </summary>
        [Fact]
        public async Task SearchPattern_Save_ListByType_Delete()
        {
            var services = new SearchConditionsServices();
            var saved = await services.PostSearchConditionsAsync(new t_search_conditions { search_type = 1, search_name = "外壁案件", value2 = "外壁" });
            Assert.Equal(200, saved.StatusCode);
            var id = JsonConvert.DeserializeObject<t_search_conditions>(saved.ResponseBody).id;

            Assert.Contains("外壁案件", await PatternNames(services, 1));
            Assert.DoesNotContain("外壁案件", await PatternNames(services, 2));

            Assert.True((await services.DeleteSearchConditionsAsync(id)).StatusCode < 300);
            Assert.DoesNotContain("外壁案件", await PatternNames(services, 1));
        }

        private static async Task<List<string>> PatternNames(SearchConditionsServices services, int searchType)
        {
            var result = await services.GetSearchConditionsAsync(searchType);
            return JsonConvert.DeserializeObject<List<t_search_conditions>>(result.ResponseBody).Select(x => x.search_name).ToList();
        }

        /// <summary>
        /// 削除対象のない削除は送信前に拒む
        /// </summary>
        [Fact]
        public async Task ProjectDelete_WithoutTargets_IsRefused()
        {
            await Assert.ThrowsAsync<ArgumentException>(() => new ProjectBaseServices().DeleteProjectBases(new List<int?>()));
        }

        /// <summary>
        /// 基本情報の登録可否：案件名・ステータス・得意先は必須
        /// </summary>
        [Fact]
        public void ProjectHeader_NameStatusAndCustomer_AreRequired()
        {
            var project = new ProjectBases { project_name = " ", status = 0 };

            Assert.Equal(new[]
            {
                ShowMessage.GetErrorMessage(MessageError.E0001, "案件名"),
                ShowMessage.GetErrorMessage(MessageError.E0003, "ステータス"),
                ShowMessage.GetErrorMessage(MessageError.E0001, "得意先"),
            }, project.RegistValid());
        }

        /// <summary>
        /// 基本情報の登録可否：ステータスごとにその段階の日付が必須（受注は受注日、売上は請求予定日と売上日、失注は失注日）
        /// </summary>
        [Theory]
        [InlineData(3, new[] { "受注日" })]
        [InlineData(4, new[] { "失注日" })]
        [InlineData(5, new[] { "請求予定日", "売上日" })]
        public void ProjectHeader_StageDates_AreRequiredByStatus(byte status, string[] missing)
        {
            var project = new ProjectBases { project_name = "本社改修工事", status = status, supplier_cd = "S001" };

            Assert.Equal(missing.Select(m => ShowMessage.GetErrorMessage(MessageError.E0001, m)), project.RegistValid());
        }

        /// <summary>
        /// 基本情報の登録可否：管理番号はフォルダ名に使えない文字を含められない
        /// </summary>
        [Fact]
        public void ProjectHeader_ManageCode_RejectsFolderPathChars()
        {
            var project = new ProjectBases { project_name = "本社改修工事", status = 1, supplier_cd = "S001", quote_date = new DateTime(2026, 4, 1), project_manage_code = "A/01" };

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0127, "管理番号", "\\/:*?\"<>|") }, project.RegistValid());
            project.project_manage_code = "A-01";
            Assert.True(project.IsRegistValid());
        }

        /// <summary>
        /// 一覧の検索条件：帳票連携なしを選ぶと状態は「納品済」だけに絞られ、外すと状態は全て未選択になる
        /// </summary>
        [Fact]
        public void ListCondition_NotInvoice_NarrowsStatusesToDelivered()
        {
            var condition = new t_project_basesCondition();
            condition.SetAllProjectStatuses(true);

            condition.not_invoice = true;
            Assert.True(condition.ceeds_status);
            Assert.False(condition.estimating_status || condition.discard_status || condition.ordersReceived_status
                         || condition.stOrder_status || condition.billingClosed_status);

            condition.not_invoice = false;
            Assert.True(condition.ProjectAllStatusFalse());
        }
    }
}
