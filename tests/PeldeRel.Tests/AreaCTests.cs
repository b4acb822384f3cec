/*
 * Drives the project area end to end through the client's service classes against a running API
 * server. Most async tests follow one order: post a ProjectBases header, read the new id from the
 * response body, attach that id to a ProjectDetails or slip model, build the model with
 * SlipTool.SetRegistData as a screen would, set slip_type and post it, then parse the response or
 * re-read the project to check what was stored. All tests share the static WebApi login set in the
 * constructor and one server through the xUnit collection, so searches narrow by distinctive
 * project names instead of assuming empty tables. The synchronous tests check client-side rules
 * only: RegistValid messages, the name-type display property and the list condition's status
 * checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Common;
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
    /// 案件（C）：基本情報の登録・参照・削除（C_1）、見積書の登録（C_2）、案件一覧の検索と検索パターン（C_3）と、その登録可否・検索条件の規則
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaCTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test and injects the collection's ServerFixture, so
        /// this login runs before every test; tests in one collection do not run in parallel, which
        /// keeps the static WebApi fields from being overwritten mid-test.
        /// </summary>
        public AreaCTests(ServerFixture server)
        {
            // The service classes read credentials and token from these static WebApi fields, so
            // they must be set before any service call below.
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // A constructor cannot await, so the token task is waited on with Result; only
            // access_token is kept, and later requests send it.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// C_1／C_3：保存した案件は名前の一部で一覧に当たり（当たらない案件は返さず）、削除すると当たらなくなる。
        /// ID での読込は件数上限を画面のログイン情報から読むため（WPF）、一覧の検索（上限0）で確かめる。
        /// </summary>
        [Fact]
        public async Task ProjectHeader_Save_SearchByNamePart_Delete()
        {
            // Shared by both saves, both searches and the delete, so every call goes through the
            // same client path.
            var services = new ProjectBaseServices();
            // A minimal header with code, name and status 1; the server's reply body is the saved
            // record, including its new id.
            var saved = await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T01", project_name = "北棟外壁塗装", status = 1 });
            Assert.Equal(200, saved.StatusCode);
            // The id comes only from the deserialized response, and the delete below needs it.
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id;
            Assert.True(id > 0);
            // A second project whose name lacks the search word; it makes the negative assertion
            // below meaningful.
            await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T02", project_name = "南棟屋根防水", status = 1 });

            // The search term is the middle of the first name, so a hit shows partial matching and
            // not an exact or prefix match.
            var names = await SearchNames(services, "外壁");
            Assert.Contains("北棟外壁塗装", names);
            Assert.DoesNotContain("南棟屋根防水", names);

            // Any status below 300 counts as success, so a 200 or 204 reply both pass.
            Assert.True((await services.DeleteProjectBases(new List<int?> { id })).StatusCode < 300);
            // The same search after the delete must no longer return the removed project, proving
            // the delete acts on the list and not just the response.
            Assert.DoesNotContain("北棟外壁塗装", await SearchNames(services, "外壁"));
        }

        /// <summary>
        /// C_3：一覧の検索は状態のチェック、日付（ステータス日付）の範囲、明細の品名で案件を絞る
        /// </summary>
        [Fact]
        public async Task ProjectList_NarrowsByStatusBoxDateAndSlipProduct()
        {
            var services = new ProjectBaseServices();
            // Local helper: saves one project with a status, a status date and a single estimate
            // line, giving the three filters below something different to tell apart.
            async Task Add(string name, byte status, DateTime statusDate, string product)
            {
                // All three projects share the code C3-T4; only the name, status, status date and
                // product differ.
                var project = new ProjectBases { project_code = "C3-T4", project_name = name, status = status, status_date = statusDate, m_supplier_id = 1 };
                // Posts the header and takes the returned id in one step, so the estimate is
                // attached to the project just created.
                var estimate = new ProjectDetails { id = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectBaseAsync(project)).ResponseBody).id };
                estimate.t_project_slip_estimate_header = new t_project_slip_headers();
                // One detail line whose product_name is what the product filter searches.
                estimate.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = product, amount = 1000 } };
                var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
                // An empty column map is enough for an estimate; only the cost-sheet test passes a
                // real one.
                SlipTool.SetRegistData(SlipEnum.Type.estimate, estimate, null, model, new Dictionary<string, int>());
                // slip_type is set after SetRegistData in every save here, so the posted model
                // always names the slip it carries.
                model.slip_type = (int)SlipEnum.Type.estimate;
                await new ProjectDetailServices().PostSlipDetailsAsync(model);
            }
            // Two status-3 projects in different months and one status-1 project in the first
            // month: each filter below keeps a different pair.
            await Add("絞込T4受注五月", 3, new DateTime(2026, 5, 10), "サイディング");
            await Add("絞込T4受注六月", 3, new DateTime(2026, 6, 10), "瓦");
            await Add("絞込T4見積五月", 1, new DateTime(2026, 5, 20), "サイディング");

            async Task<string[]> Search(t_project_basesCondition condition)
            {
                // Every search is pinned to the shared name prefix, so rows left by other tests on
                // the same server cannot enter the results.
                condition.project_name = "絞込T4";
                // Row limit 0 is passed to the list search, as in the other list reads in this
                // class.
                var result = await services.GetProjectBasesConditionAsync(condition, 0);
                // Names are sorted so the comparison does not depend on the server's row order.
                return JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody).Select(x => x.project_name).OrderBy(x => x).ToArray();
            }
            // The received-orders checkbox keeps the two status-3 projects and drops the status-1
            // one.
            Assert.Equal(new[] { "絞込T4受注五月", "絞込T4受注六月" }, await Search(new t_project_basesCondition { ordersReceived_status = true }));
            // A range covering only the first month keeps both projects dated in it, whatever
            // their status, and drops the later one.
            Assert.Equal(new[] { "絞込T4受注五月", "絞込T4見積五月" }, await Search(new t_project_basesCondition { status_date_from = new DateTime(2026, 5, 1), status_date_to = new DateTime(2026, 5, 31) }));
            // The product filter matches on detail lines, keeping the two projects whose estimate
            // line holds that product.
            Assert.Equal(new[] { "絞込T4受注五月", "絞込T4見積五月" }, await Search(new t_project_basesCondition { product_name_Like = "サイディング" }));
        }

        /// <summary>
        /// C_3：状態「見積中」（status 1）と見積中のチェックに有効期限の範囲を合わせても検索でき、期限内の案件が当たる
        /// </summary>
        [Fact]
        public async Task ProjectList_EstimatingStatusAndBoxWithExpirationRange()
        {
            var services = new ProjectBaseServices();
            // One status-1 project whose expiration date falls inside the range searched below.
            var id = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T61", project_name = "期限T6見積", status = 1, expiration_date = new DateTime(2026, 7, 15), m_supplier_id = 1 })).ResponseBody).id;

            // Combines status 1, the estimating checkbox and an expiration range in one condition;
            // the test checks that these together still return a row.
            var result = await services.GetProjectBasesConditionAsync(new t_project_basesCondition { project_name = "期限T6", status = 1, estimating_status = true, expiration_date_from = new DateTime(2026, 7, 1), expiration_date_to = new DateTime(2026, 7, 31) }, 0);
            // Exactly one name must come back, so the combination neither fails nor widens the
            // result.
            Assert.Equal(new[] { "期限T6見積" }, JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody).Select(x => x.project_name));

            // The project is removed afterwards so it does not remain in later searches by name.
            Assert.True((await services.DeleteProjectBases(new List<int?> { id })).StatusCode < 300);
        }

        /// <summary>
        /// C_1：納品先住所（郵便番号は書式を確かめ、7桁はハイフン付きで持つ・都道府県・住所1／2）は保存され、一覧の検索で返る
        /// </summary>
        [Fact]
        public async Task ProjectHeader_DeliveryAddress_SavedAndReadBack()
        {
            var services = new ProjectBaseServices();
            // Every required field for status 1 is filled (quote date, expiration, customer), so
            // the postal code is the only thing that can fail.
            var project = new ProjectBases { project_code = "C1-T91", project_name = "納品先試験", status = 1, quote_date = new DateTime(2026, 6, 1), expiration_date = new DateTime(2026, 6, 30), supplier_cd = "S001", m_supplier_id = 1, d_postal_code = "53-0001", d_m_prefecture_id = 27, d_address_1 = "大阪市北区梅田1-1", d_address_2 = "梅田ビル3F" };
            // A code split two digits, hyphen, four digits yields exactly one message, E0069 for
            // the postal code field.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0069, "郵便番号") }, project.RegistValid());
            project.d_postal_code = "5300001";
            // Seven bare digits pass validation, so the stored hyphenated form comes from the save
            // path.
            Assert.Empty(project.RegistValid());

            Assert.Equal(200, (await services.PostProjectBaseAsync(project)).StatusCode);

            // Reads the project back through the list search, since the list rows carry the
            // delivery fields.
            var result = await services.GetProjectBasesConditionAsync(new t_project_basesCondition { project_name = "納品先試験" }, 0);
            // Assert.Single both fails on zero or several hits and returns the one row.
            var found = Assert.Single(JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody));
            // The seven digits come back split three and four with a hyphen; prefecture and both
            // address lines return unchanged.
            Assert.Equal(("530-0001", (int?)27, "大阪市北区梅田1-1", "梅田ビル3F"), (found.d_postal_code, found.d_m_prefecture_id, found.d_address_1, found.d_address_2));
        }

        /// <summary>
        /// Shared by the first test: returns project names whose name matches the given part, with
        /// row limit 0.
        /// </summary>
        private static async Task<List<string>> SearchNames(ProjectBaseServices services, string namePart)
        {
            var result = await services.GetProjectBasesConditionAsync(new t_project_basesCondition { project_name = namePart }, 0);
            // Names are left in server order; callers only test for presence or absence.
            return JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody).Select(x => x.project_name).ToList();
        }

        /// <summary>
        /// C_2：見積書の見出しと明細を画面と同じく SlipTool で登録モデルに組んで保存すると、案件明細に戻る
        /// </summary>
        [Fact]
        public async Task EstimateSlip_Save_ThenReadBack()
        {
            // A fresh status-1 project gives the estimate a parent id.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T01", project_name = "東棟内装工事", status = 1, m_supplier_id = 1 });
            var detail = new ProjectDetails { id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id };
            // The header total 50000 equals the one line below: quantity 10 times price 5000 gives
            // amount 50000.
            detail.t_project_slip_estimate_header = new t_project_slip_headers { slip_no = "E-001", total_amount = 50000 };
            detail.t_project_slip_estimate_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "壁紙張替", quantity = 10, price = 5000, amount = 50000 },
            };
            // quotation_update_flag 1 marks the estimate slip as the one to write.
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, detail, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            // The reply body of the slip save holds the project's details, which the asserts below
            // read.
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);
            Assert.Equal(200, result.StatusCode);

            // 読込（GetProjectDetailsAsync）は明細の設定がWPFを読むため、登録が返す案件明細で確かめる
            var read = JObject.Parse(result.ResponseBody);
            // The header's slip number survives the round trip.
            Assert.Equal("E-001", (string)read["t_project_slip_estimate_header"]["slip_no"]);
            // Exactly one line comes back, with its product name intact.
            Assert.Equal(new[] { "壁紙張替" }, read["t_project_slip_estimate_details"].Select(x => (string)x["product_name"]));
        }

        /// <summary>
        /// C_2：波括弧を含む見積書の摘要もそのまま保存される
        /// </summary>
        [Fact]
        public async Task EstimateSlip_SummaryWithBraces_IsReadBack()
        {
            var services = new ProjectBaseServices();
            var id = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectBaseAsync(new ProjectBases { project_code = "C2-T02", project_name = "摘要括弧案件", status = 1, m_supplier_id = 1 })).ResponseBody).id;
            // A summary holding braces checks that the text is stored as given and not treated as
            // a format pattern along the way.
            var detail = new ProjectDetails { id = id, t_project_slip_estimate_header = new t_project_slip_headers { summary = "{a}" } };
            detail.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "床材", amount = 1000 } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, detail, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);

            // The stored summary must equal the literal text, braces included.
            Assert.Equal("{a}", (string)JObject.Parse(result.ResponseBody)["t_project_slip_estimate_header"]["summary"]);
            // Removes the project so its name does not stay on the shared server.
            Assert.True((await services.DeleteProjectBases(new List<int?> { id })).StatusCode < 300);
        }

        /// <summary>
        /// C_2→Z_7_4：画面の明細から保存した雛形を一覧で読むと、各行の品種が雛形明細の名前（m_varietie_id／variety_name）で戻る。
        /// ID での読込は件数上限を画面のログイン情報から読むため（WPF）、Z_7_4 の再検索と同じ上限0の一覧で確かめる
        /// </summary>
        [Fact]
        public async Task TemplateSelect_RowsCarryTheirVariety()
        {
            var services = new SlipTemplateService();
            // The template line is posted with m_variety_id and m_variety_name; the read side
            // below exposes them under other property names.
            await services.PostTemplateAsync(new SlipDetailForCondition
            {
                SlipType = SlipEnum.Type.estimate,
                TemplateName = "C2-T74雛形品種",
                SlipDetailModelList = new List<t_project_slip_details> { new t_project_slip_details { row_number = 1, name_type = 0, product_name = "床張替", m_variety_id = 74, m_variety_name = "クッションフロア" } },
            });

            // The estimate template list is read with row limit 0 and deserialized into the header
            // model with its detail rows.
            var list = JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>((await services.GetTemplateListAsync(SlipEnum.Type.estimate, 0)).ResponseBody);
            // Finds the template by its unique name, then requires it to hold exactly one detail
            // row.
            var row = Assert.Single(list.Single(x => x.template_name == "C2-T74雛形品種").t_project_slip_template_details);
            // The variety id 74 and its name must come back as m_varietie_id and variety_name on
            // that row.
            Assert.Equal((74, "クッションフロア"), (row.m_varietie_id, row.variety_name));
        }

        /// <summary>
        /// C_2_5：請求書の保存で見出しに得意先の締日からの請求締対象日が付き（締日30日の2月は月末）、
        /// 締め後に変更できる期限（3か月後）は月末なら3か月後の月末になる
        /// </summary>
        [Fact]
        public async Task InvoiceSlip_Save_ClosingTargetDateAndChangeDeadline()
        {
            // Status 5 is the billing stage, which this invoice belongs to.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T51", project_name = "請求案件", status = 5, m_supplier_id = 1 });
            var detail = new ProjectDetails { id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id };
            // A mid-February slip date; with a closing day of 30 the target date cannot be the
            // 30th of that month.
            detail.t_project_slip_invoice_header = new t_project_slip_headers { slip_date = new DateTime(2026, 2, 16), total_amount = 5000 };
            detail.t_project_slip_invoice_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "補修", amount = 5000 } };
            // billing_update_flag marks the invoice slip for writing, as quotation_update_flag
            // does for estimates.
            var model = new ProjectSlipRegistModel { billing_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.invoice, detail, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.invoice;
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);

            // Only the invoice header is converted to the model, to read its two computed dates.
            var header = JObject.Parse(result.ResponseBody)["t_project_slip_invoice_header"].ToObject<t_project_slip_headers>();
            // February has no 30th, so the closing target date falls on the last day of February.
            Assert.Equal(new DateTime(2026, 2, 28), header.billing_closing_target_date);
            // Three months on from a month-end date gives the last day of that later month (end of
            // May), not the same day number.
            Assert.Equal(new DateTime(2026, 5, 31), header.billing_closing_target_date_addMonths3);
        }

        /// <summary>
        /// C_2_7_1～3：原価表は画面と同じく粗利計算区分（見積=1）の見出し・明細から組まれ、原価だけの行は送られず、
        /// 取引先コードのない仕入先は外される。区分ごとに保存され、請求（5）の原価表を保存しても見積の原価表は残る
        /// </summary>
        [Fact]
        public async Task CostSlip_SavedPerGrossProfitKubun()
        {
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T71", project_name = "西棟原価", status = 1, m_supplier_id = 1 });
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id;
            // Maps each key of Const.ProjectSlipItemList to its position, so the first key maps to
            // 0, the second to 1, and so on; the cost sheet build reads columns through it.
            var columns = Const.ProjectSlipItemList.Select((item, index) => (item.Key, index)).ToDictionary(x => x.Key, x => x.index);

            // Sheet 1 with suffix 1 holds the cost sheet of gross profit kubun 1 (estimate).
            var estimate = new ProjectDetails { id = id, t_project_slip_cost1_header1 = new t_project_slip_headers { total_amount = 30000 } };
            estimate.t_project_slip_cost1_details1 = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "下地材", quantity = 3, price = 10000, amount = 30000, purchase_supplier_id = 2, purchase_supplier_cd = " ", purchase_supplier_name = "サンプル資材" },
                new t_project_slip_details { name_type = 0, cost_unit_price_material = 500 },
            };
            // Saving for kubun 1 writes into the ...cost1_details1 collection read next.
            var read = await SaveCost(estimate, 1);
            var rows = read["t_project_slip_cost1_details1"];
            // Only the named line comes back, so the cost-only line was left out.
            Assert.Equal(new[] { "下地材" }, rows.Select(x => (string)x["product_name"]));
            // The supplier id is gone because its code held only a space.
            Assert.Null((int?)rows[0]["purchase_supplier_id"]);

            // 受注（2）の原価表は発注済フラグの設定がログイン情報（WPF）を読むため、請求（5）で確かめる
            var invoice = new ProjectDetails { id = id, t_project_slip_cost1_header5 = new t_project_slip_headers { total_amount = 8000 } };
            // The same project now gets a kubun 5 sheet, in the header5 and details5 fields.
            invoice.t_project_slip_cost1_details5 = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "養生材", amount = 8000 } };
            read = await SaveCost(invoice, 5);
            // The kubun 5 sheet holds its own line.
            Assert.Equal(new[] { "養生材" }, read["t_project_slip_cost1_details5"].Select(x => (string)x["product_name"]));
            // The kubun 1 sheet saved earlier is still there, so each save replaces only the sheet
            // of its own kubun.
            Assert.Equal(new[] { "下地材" }, read["t_project_slip_cost1_details1"].Select(x => (string)x["product_name"]));

            // Local function declared after its uses, which C# allows; it captures the column map
            // built above.
            async Task<JObject> SaveCost(ProjectDetails detail, int kubun)
            {
                // cost_form_update_flag_1 selects cost sheet 1 for writing.
                var model = new ProjectSlipRegistModel { cost_form_update_flag_1 = 1 };
                // Unlike the estimate saves, this build gets the real column map and the kubun,
                // which picks which numbered header and details fields are read.
                SlipTool.SetRegistData(SlipEnum.Type.cost1, detail, null, model, columns, kubun);
                model.slip_type = (int)SlipEnum.Type.cost1;
                // The kubun is also sent on the model itself, so the server files the sheet under
                // it.
                model.gross_profit_calc_kubun = kubun;
                var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);
                Assert.Equal(200, result.StatusCode);
                return JObject.Parse(result.ResponseBody);
            }
        }

        /// <summary>
        /// C_2_7_4：原価明細入力は行の原価明細と親明細（見積の明細）を区分つきで送る。
        /// 案件明細の原価明細には区分の違う明細も揃って戻り（画面が区分で絞る）、親明細の原価キーと原価合計が残る
        /// </summary>
        [Fact]
        public async Task CostDetailEntry_Save_ReadBackWithParentRow()
        {
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T74", project_name = "南棟原価明細", status = 1, m_supplier_id = 1 });
            // Value unwraps the nullable id; the later calls need a plain int.
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id.Value;
            var estimate = new ProjectDetails { id = id, t_project_slip_estimate_header = new t_project_slip_headers { total_amount = 20000 } };
            estimate.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "外壁塗装", amount = 20000 } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, estimate, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            // 明細のモデルへの読込は発注済フラグの設定がWPFを読むため、画面の親明細は返った行から組む
            var stored = JObject.Parse((await new ProjectDetailServices().PostSlipDetailsAsync(model)).ResponseBody)["t_project_slip_estimate_details"][0];
            // Rebuilds the parent row from the server's values so the cost rows below link to the
            // same stored line.
            var parent = new t_project_slip_details { id = (int)stored["id"], row_number = (int)stored["row_number"], name_type = 0, product_name = "外壁塗装", amount = 20000, cost_input_key = (string)stored["cost_input_key"] };
            // The server assigns a 20-character cost_input_key to the saved estimate line.
            Assert.Equal(20, parent.cost_input_key.Length);

            var services = new ProjectDetailServices();
            // The parent's line cost total is set to the amount of its one cost row, 12000.
            parent.line_cost_total_amount = 12000;
            // The cost row carries the parent's key and kubun 1, tying it to that estimate line.
            var cost = new t_project_slip_details { tab_id = 1, product_name = "塗料", amount = 12000, cost_input_key = parent.cost_input_key, cost_input_row_number = 1, gross_profit_calc_kubun = 1 };
            // Sends the cost rows, their parent rows and kubun 1 in one call.
            Assert.Equal(200, (await services.PostCostInputDetailsAsync(id, new List<t_project_slip_details> { cost }, new List<t_project_slip_details> { parent }, 1)).StatusCode);
            // A second cost row under kubun 2 with its own key and no parent rows.
            var sale = new t_project_slip_details { tab_id = 2, product_name = "足場", amount = 3000, cost_input_key = "K2", cost_input_row_number = 1, gross_profit_calc_kubun = 2 };
            // An empty parent list is accepted for this kubun.
            Assert.Equal(200, (await services.PostCostInputDetailsAsync(id, new List<t_project_slip_details> { sale }, new List<t_project_slip_details>(), 2)).StatusCode);

            // Reads the full project to see every cost row, whichever kubun it belongs to.
            var read = JObject.Parse((await new ProjectBaseServices().GetProjectBaseOfDetailByIdAsync(id)).ResponseBody);
            // Ordering by whether the name is the kubun 2 row puts false before true, so the kubun
            // 1 row comes first regardless of server order.
            Assert.Equal(new[] { "塗料", "足場" }, read["t_project_slip_cost_details"].Select(x => (string)x["product_name"]).OrderBy(x => x == "足場"));
            // Single also asserts the estimate still has exactly one line.
            var row = read["t_project_slip_estimate_details"].Single();
            // The parent line keeps the key the cost row points to.
            Assert.Equal(parent.cost_input_key, (string)row["cost_input_key"]);
            // The 12000 line total set on the parent is stored on the estimate line.
            Assert.Equal(12000m, (decimal)row["line_cost_total_amount"]);
        }

        /// <summary>
        /// C_2→Z_7_5（保存先選択）：見積タブから受注と発注を選んで保存すると、画面と同じ文書作成フラグで見積の明細が受注請書と発注書にも書かれ、
        /// 選ばない請求書には書かれない
        /// </summary>
        [Fact]
        public async Task SaveToSelectedSlips_WritesTheSlipUnderEachChosenType()
        {
            // Flags for the order acknowledgement and the purchase order are set; the helper adds
            // the estimate's own flag.
            var read = await SaveEstimateWithFlags("C2-T75", "保存先選択案件", new ProjectSlipRegistModel { order_update_flag = 1, purchase_order_update_flag = 1 });

            // The same one line must appear under estimate, sale and order details.
            foreach (var slip in new[] { "estimate", "sale", "order" })
                Assert.Equal(new[] { "床材" }, read[$"t_project_slip_{slip}_details"].Select(x => (string)x["product_name"]));
            // The invoice flag was not set, so no rows are written there.
            Assert.Empty(read["t_project_slip_invoice_details"]);
        }

        /// <summary>
        /// C_2→Z_7_6（原価へ保存）：選んだ原価表（原価2）に見積の粗利計算区分（1）で見積の明細が書かれ、必要係数の指定が見出しに残る。他の原価表は空のまま
        /// </summary>
        [Fact]
        public async Task SaveToCost_WritesTheChosenCostSheetOfTheKubun()
        {
            // Selects cost sheet 2 and sets its required-coefficient flag.
            var read = await SaveEstimateWithFlags("C2-T76", "原価へ保存案件", new ProjectSlipRegistModel { cost_form_update_flag_2 = 1, required_coefficient_flag_2 = 1 });

            // Rows land in sheet 2 under kubun 1, the kubun the helper sends.
            Assert.Equal(new[] { "床材" }, read["t_project_slip_cost2_details1"].Select(x => (string)x["product_name"]));
            // The coefficient flag is stored on that sheet's header.
            Assert.Equal(1, (int)read["t_project_slip_cost2_header1"]["required_coefficient_flag_2"]);
            // Sheet 1 was not selected, so it stays empty.
            Assert.Empty(read["t_project_slip_cost1_details1"]);
        }

        /// <summary>
        /// 見積タブの保存（RegistSaveData）：選んだ伝票のフラグに見積自身のフラグを足し、見積の明細と粗利計算区分1で送る
        /// </summary>
        private static async Task<JObject> SaveEstimateWithFlags(string code, string name, ProjectSlipRegistModel model)
        {
            // Each call creates its own project, so the two tests using this helper do not share
            // rows.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = code, project_name = name, status = 1, m_supplier_id = 1 });
            var detail = new ProjectDetails { id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id, t_project_slip_estimate_header = new t_project_slip_headers { total_amount = 7000 } };
            detail.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "床材", amount = 7000 } };
            // The caller's model is changed in place: the estimate flag is added to whatever flags
            // were passed in.
            model.quotation_update_flag = 1;
            // Unlike the plain estimate saves, kubun 1 is passed to the build so cost sheets
            // picked by the flags are filled for that kubun.
            SlipTool.SetRegistData(SlipEnum.Type.estimate, detail, null, model, new Dictionary<string, int>(), 1);
            model.slip_type = (int)SlipEnum.Type.estimate;
            // The same kubun is sent on the model for the server side.
            model.gross_profit_calc_kubun = 1;
            var result = await new ProjectDetailServices().PostSlipDetailsAsync(model);
            // Asserted here so both callers fail at the save and not at a later lookup.
            Assert.Equal(200, result.StatusCode);
            return JObject.Parse(result.ResponseBody);
        }

        /// <summary>
        /// C_2_8：送付状は保存で番号が返り、その番号で保存し直すと同じ送付状が書き換わる
        /// </summary>
        [Fact]
        public async Task CoverLetter_Save_ThenUpdateSameLetter()
        {
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "C2-T81", project_name = "送付状案件", status = 1, m_supplier_id = 1 });
            var projectId = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id.Value;
            var services = new ProjectDetailServices();
            // A cover letter tied to the project by t_project_base_id, with a date and a summary.
            var letter = new t_project_slip_letters { t_project_base_id = projectId, slip_date = new DateTime(2026, 4, 1), summary = "見積書を送付します" };

            // The reply body is only the letter's id as a JSON number, hence deserializing to int.
            letter.id = JsonConvert.DeserializeObject<int>((await services.PostSlipLettersAsync(letter)).ResponseBody);
            letter.summary = "請求書を送付します";
            // Posting again with that id set must return the same id, meaning the letter was
            // updated rather than a second one created.
            Assert.Equal(letter.id, JsonConvert.DeserializeObject<int>((await services.PostSlipLettersAsync(letter)).ResponseBody));

            var read = JObject.Parse((await new ProjectBaseServices().GetProjectBaseOfDetailByIdAsync(projectId)).ResponseBody);
            // The letters list still holds one entry after two saves.
            Assert.Single(read["t_project_slip_letters"]);
            // The single letter field carries the second summary, the last one saved.
            Assert.Equal("請求書を送付します", (string)read["t_project_slip_letter"]["summary"]);
        }

        /// <summary>
        /// C_2（ステータス変更）→C_2_2：見積から受注へ進めると、画面と同じく基本情報を受注で保存してから内部コピーし、
        /// 見積の明細が受注請書に、見積の原価明細が受注の区分（2）に写る。別の利用者がステータスを変えていれば（前も後も違う）内部コピーは拒まれる
        /// </summary>
        [Fact]
        public async Task StatusChange_ToOrderReceived_CopiesEstimateRowsToSale()
        {
            var baseServices = new ProjectBaseServices();
            var project = new ProjectBases { project_code = "C2-T22", project_name = "受注案件", status = 1, m_supplier_id = 1 };
            // The project is saved first as an estimate (status 1), so the estimate slip and cost
            // rows can be attached.
            var id = JsonConvert.DeserializeObject<ProjectBases>((await baseServices.PostProjectBaseAsync(project)).ResponseBody).id.Value;
            var estimate = new ProjectDetails { id = id, t_project_slip_estimate_header = new t_project_slip_headers { total_amount = 9000 } };
            estimate.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "防水工事", amount = 9000 } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, estimate, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            await new ProjectDetailServices().PostSlipDetailsAsync(model);
            // A kubun 1 cost row tied to the estimate, which the copy below should duplicate under
            // kubun 2.
            var cost = new t_project_slip_details { tab_id = 1, product_name = "防水シート", amount = 4000, cost_input_key = "K22", cost_input_row_number = 1, gross_profit_calc_kubun = 1 };
            await new ProjectDetailServices().PostCostInputDetailsAsync(id, new List<t_project_slip_details> { cost }, new List<t_project_slip_details>(), 1);

            // Setting the id makes the next header post update this project instead of creating
            // one.
            project.id = id;
            project.status = 3;
            // Status 3 requires an order date to pass validation, so it is set along with the
            // status.
            project.order_date = new DateTime(2026, 4, 1);
            // The header must be saved with the new status before the internal copy is asked for.
            Assert.Equal(200, (await baseServices.PostProjectBaseAsync(project)).StatusCode);
            // Asks for the copy with the status values of this change; the server must accept it.
            Assert.Equal(200, (await baseServices.PostProjectInternalCopyAsync(id, 0, 1, 3, 1, 1)).StatusCode);

            var read = JObject.Parse((await baseServices.GetProjectBaseOfDetailByIdAsync(id)).ResponseBody);
            Assert.Equal(new[] { "防水工事" }, read["t_project_slip_sale_details"].Select(x => (string)x["product_name"]));
            // Two cost rows now exist, kubun 1 from before and kubun 2 from the copy; sorting
            // makes the order fixed.
            Assert.Equal(new[] { 1, 2 }, read["t_project_slip_cost_details"].Select(x => (int)x["gross_profit_calc_kubun"]).OrderBy(x => x));
            // A second copy whose status arguments no longer agree with the saved status 3 must
            // get an error code of 400 or above.
            Assert.True((await baseServices.PostProjectInternalCopyAsync(id, 0, 1, 2, 1, 0)).StatusCode >= 400);
        }

        /// <summary>
        /// C_3（コピー）：通常のコピーは新しい案件番号、同一案件の枝番コピーは同じ番号で次の枝番になり、どちらも明細を持つ
        /// </summary>
        [Fact]
        public async Task ProjectCopy_NewCode_Or_SameCodeNextBranch()
        {
            var services = new ProjectBaseServices();
            // The source starts at branch number "0", so the branch copy below is expected to get
            // "1".
            var source = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectBaseAsync(new ProjectBases { project_code = "C3-T31", branch_number = "0", project_name = "複写元案件", status = 1, m_supplier_id = 1 })).ResponseBody);
            var estimate = new ProjectDetails { id = source.id, t_project_slip_estimate_header = new t_project_slip_headers { total_amount = 1000 } };
            estimate.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "点検", amount = 1000 } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, estimate, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            // The estimate line is saved on the source so both copies can be checked for it.
            await new ProjectDetailServices().PostSlipDetailsAsync(model);

            // false asks for an ordinary copy, which must get a different project code.
            var copy = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectCopyAsync(source.id.Value, false)).ResponseBody);
            // true asks for a branch copy of the same project.
            var branch = JsonConvert.DeserializeObject<ProjectBases>((await services.PostProjectCopyAsync(source.id.Value, true)).ResponseBody);

            Assert.NotEqual("C3-T31", copy.project_code);
            // The branch copy keeps the source code and takes the next branch number, "0" to "1".
            Assert.Equal(("C3-T31", "1"), (branch.project_code, branch.branch_number));
            // Each copy is read back by its own id, and each must carry the source's estimate
            // line.
            foreach (var id in new[] { copy.id.Value, branch.id.Value })
            {
                var read = JObject.Parse((await services.GetProjectBaseOfDetailByIdAsync(id)).ResponseBody);
                Assert.Equal(new[] { "点検" }, read["t_project_slip_estimate_details"].Select(x => (string)x["product_name"]));
            }
        }

        /// <summary>
        /// C_3：登録した検索パターンは案件一覧の種別（1）で読め、他の一覧の種別では読めず、削除すると消える
        /// </summary>
        [Fact]
        public async Task SearchPattern_Save_ListByType_Delete()
        {
            var services = new SearchConditionsServices();
            // search_type 1 is the project list; value2 holds the saved search text.
            var saved = await services.PostSearchConditionsAsync(new t_search_conditions { search_type = 1, search_name = "外壁案件", value2 = "外壁" });
            Assert.Equal(200, saved.StatusCode);
            var id = JsonConvert.DeserializeObject<t_search_conditions>(saved.ResponseBody).id;

            // The pattern is listed under type 1.
            Assert.Contains("外壁案件", await PatternNames(services, 1));
            // It is not listed under type 2, so patterns are kept apart by list type.
            Assert.DoesNotContain("外壁案件", await PatternNames(services, 2));

            // Deleting by the id taken from the save reply must succeed with a status below 300.
            Assert.True((await services.DeleteSearchConditionsAsync(id)).StatusCode < 300);
            Assert.DoesNotContain("外壁案件", await PatternNames(services, 1));
        }

        private static async Task<List<string>> PatternNames(SearchConditionsServices services, int searchType)
        {
            // Returns only pattern names for the given list type.
            var result = await services.GetSearchConditionsAsync(searchType);
            return JsonConvert.DeserializeObject<List<t_search_conditions>>(result.ResponseBody).Select(x => x.search_name).ToList();
        }

        /// <summary>
        /// 削除対象のない削除は送信前に拒む
        /// </summary>
        [Fact]
        public async Task ProjectDelete_WithoutTargets_IsRefused()
        {
            // An empty id list must raise ArgumentException in the client, before any request is
            // sent.
            await Assert.ThrowsAsync<ArgumentException>(() => new ProjectBaseServices().DeleteProjectBases(new List<int?>()));
        }

        /// <summary>
        /// 基本情報の登録可否：案件名・ステータス・得意先は必須
        /// </summary>
        [Fact]
        public void ProjectHeader_NameStatusAndCustomer_AreRequired()
        {
            // A name of only a space counts as empty, status 0 is invalid, and no customer code is
            // given.
            var project = new ProjectBases { project_name = " ", status = 0 };

            // Assert.Equal on sequences also checks order: name, status, then customer.
            Assert.Equal(new[]
            {
                ShowMessage.GetErrorMessage(MessageError.E0001, "案件名"),
                ShowMessage.GetErrorMessage(MessageError.E0003, "ステータス"),
                ShowMessage.GetErrorMessage(MessageError.E0001, "得意先"),
            }, project.RegistValid());
        }

        /// <summary>
        /// 基本情報の登録可否：ステータスごとにその段階の日付が必須（見積は見積日と有効期限、受注は受注日、売上は請求予定日と売上日、失注は失注日）
        /// </summary>
        [Theory]
        [InlineData(1, new[] { "見積日", "有効期限" })]
        [InlineData(3, new[] { "受注日" })]
        [InlineData(4, new[] { "失注日" })]
        [InlineData(5, new[] { "請求予定日", "売上日" })]
        public void ProjectHeader_StageDates_AreRequiredByStatus(byte status, string[] missing)
        {
            // Name and customer are filled, so each case reports only the dates its status
            // requires.
            var project = new ProjectBases { project_name = "本社改修工事", status = status, supplier_cd = "S001" };

            // The messages must match the listed fields in the listed order.
            Assert.Equal(missing.Select(m => ShowMessage.GetErrorMessage(MessageError.E0001, m)), project.RegistValid());
        }

        /// <summary>
        /// 基本情報の登録可否：管理番号はフォルダ名に使えない文字を含められない
        /// </summary>
        [Fact]
        public void ProjectHeader_ManageCode_RejectsFolderPathChars()
        {
            // Every other required field for status 1 is filled, so only the slash in the manage
            // code can fail.
            var project = new ProjectBases { project_name = "本社改修工事", status = 1, supplier_cd = "S001", quote_date = new DateTime(2026, 4, 1), expiration_date = new DateTime(2026, 4, 30), project_manage_code = "A/01" };

            // The E0127 message names the field and the full set of forbidden characters.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0127, "管理番号", "\\/:*?\"<>|") }, project.RegistValid());
            project.project_manage_code = "A-01";
            // A hyphen is allowed, so the same project now passes.
            Assert.True(project.IsRegistValid());
        }

        /// <summary>
        /// 明細の品名区分：表示欄を空や数字でない文字にしても落ちず、品名区分も表示も元のまま
        /// </summary>
        [Fact]
        public void SlipDetail_NameTypeTextNotANumber_KeepsNameType()
        {
            var detail = new t_project_slip_details { name_type = 1 };

            // Both assignments, empty text and a non-digit character, must not throw.
            detail.disp_name_type = "";
            detail.disp_name_type = "材";
            // name_type stays 1 and the display text reads back as its digit, so the invalid
            // inputs were not kept.
            Assert.Equal((1, "1"), (detail.name_type, detail.disp_name_type));
        }

        /// <summary>
        /// 一覧の検索条件：帳票連携なしを選ぶと状態は「納品済」だけに絞られ、外すと状態は全て未選択になる
        /// </summary>
        [Fact]
        public void ListCondition_NotInvoice_NarrowsStatusesToDelivered()
        {
            var condition = new t_project_basesCondition();
            // Starts from every status checkbox on, so the change below has something to turn off.
            condition.SetAllProjectStatuses(true);

            // Turning not_invoice on leaves only the delivered checkbox set.
            condition.not_invoice = true;
            Assert.True(condition.ceeds_status);
            Assert.False(condition.estimating_status || condition.discard_status || condition.ordersReceived_status
                         || condition.stOrder_status || condition.billingClosed_status);

            // Turning it off clears every status, which ProjectAllStatusFalse reports as true.
            condition.not_invoice = false;
            Assert.True(condition.ProjectAllStatusFalse());
        }

        /// <summary>
        /// C_2 の売上の登録可否：得意先の初回残高の有無は、初回残高売掛額（Y_2_2_2）を保存すると有りになり、締日を消して保存すると無しに戻る。
        /// 取得（GetSuppliersByCodeAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public async Task CustomerInitialBalance_SetByOpeningReceivable()
        {
            // A customer with closing day 25 and an empty staff list; the new id comes from the
            // save reply.
            var customerId = JsonConvert.DeserializeObject<m_suppliers_detail>((await new SupplierServices().PostSupplierAsync(new m_suppliers_detail
                { supplier_cd = "992501", supplier_name = "試験初回残高得意先", supplier_type = 1, customer_flag = 1, c_closing_date1 = 25, m_supplier_staffs = new List<m_supplier_staffs>() })).ResponseBody).id;
            var receivable = new AccountsReceivableSummaryServices();
            // An opening receivable row with an amount and a closing date marks the customer as
            // having an initial balance.
            await receivable.PostSummaries(new List<t_accounts_receivable_summaries>
                { new t_accounts_receivable_summaries { m_supplier_id = customerId, current_accounts_receivable_amount = 15000, current_closing_date = new DateTime(2024, 3, 31) } });
            // The supplier-by-code address is built by hand from the base address so it can be
            // read with limit 0.
            var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/code/992501";
            // The customer read back by code now has the initial-balance flag set.
            Assert.True(JsonConvert.DeserializeObject<m_suppliers>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody).is_initial_balance_customer);

            // Reads the one summary row back, with its id, so the next post changes that row.
            var row = JsonConvert.DeserializeObject<List<t_accounts_receivable_summaries>>((await receivable.GetSummariesAsync(new t_accounts_receivable_summaries { m_supplier_id = customerId }, 0)).ResponseBody).Single();
            // Clearing the closing date is what turns the flag off.
            row.current_closing_date = null;
            await receivable.PostSummaries(new List<t_accounts_receivable_summaries> { row });
            // The same read by code now reports no initial balance.
            Assert.False(JsonConvert.DeserializeObject<m_suppliers>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody).is_initial_balance_customer);
        }
    }
}
