/*
 * Integration tests that drive the application's client-side services against a running Web API,
 * checking fixed reports, slip templates, carpet sizing, invoice bank accounts and custom sheets.
 * The constructor logs in once per test and stores the user, password and token in WebApi's static
 * members, which the later service calls in the same test run with. Most report tests follow the
 * same path: create data through ExcuteHttpClient or a service, fetch report rows with
 * ReportServices.GetAllAsync, and turn the JSON into a DataTable. They then check that table's
 * columns and values, or load a layout through Layout into a SectionReport and export it. Tests in
 * ServerCollection share one ServerFixture, so the data each one posts stays on the same server;
 * codes such as Z6-P01 keep each test's rows apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ClosedXML.Excel;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Export.Excel.Section;
using GrapeCity.ActiveReports.Export.Pdf.Section;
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
    /// 固定帳票（Z_6_1／Z_6_2）と伝票ダイアログ（Z_7_x）：帳票データ・印刷時刻・振込先・カスタム帳票、雛形の保存と選択で
    /// ViewModelから呼ぶサービスをWeb APIの代役に対して通し、寸法計算の規則を確かめる。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaZ6Tests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this login runs before every test; the
        /// fixture is supplied by the collection.
        /// </summary>
        public AreaZ6Tests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // GetToken is awaited with .Result, so the token is already set when the test body
            // starts; its null third argument is passed as the code has it.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// 見積書（A_1）を印刷すると、画面は帳票データの行の伝票ヘッダID（案件のIDではない）を送り、印刷した伝票に印刷時刻が記録される
        /// </summary>
        [Fact]
        public async Task EstimatePrint_RecordsPrintTimeOnThePrintedSlip()
        {
            // 先にある別の伝票（伝票ヘッダIDが案件IDとずれる）
            await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_project_slip_headers", new Dictionary<string, string> { { "slip_type", "10" } });
            // The header posted just before this makes the next header ID differ from the project
            // ID, so sending the project ID instead of the header ID would fail the final
            // assertion.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "Z6-P01", project_name = "Z6印刷", status = 1, m_supplier_id = 1 });
            // The new project's ID is read back from the POST response body, not from the request
            // object.
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id;
            // Only the estimate header and one estimate detail line are filled; SetRegistData then
            // copies this into the registration model that PostSlipDetailsAsync saves.
            var detail = new ProjectDetails { id = id, t_project_slip_estimate_header = new t_project_slip_headers { slip_no = "Z6-T01" }, t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "Z6印刷明細" } } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1, slip_type = (int)SlipEnum.Type.estimate };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, detail, null, model, new Dictionary<string, int>());
            await new ProjectDetailServices().PostSlipDetailsAsync(model);
            var services = new ReportServices();
            var parameters = new Dictionary<string, string> { { "t_project_base_id", "in:" + id } };
            // A local function rather than a stored table, so each call queries the server again;
            // the second call sees the print time written in between.
            DataTable Rows() => JsonConvert.DeserializeObject<DataTable>(services.GetAllAsync(ReportTypes.A_1ProjectSlipEstimateReport, parameters).Result.ResponseBody);

            // Z_6_1ViewModel.UpdatePrintTimeAsync（WPF のため Mono では通せない）と同じく、出力した行の t_project_slip_headers_id
            var headerIds = Rows().Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["t_project_slip_headers_id"])).Distinct().ToList();
            Assert.True(await services.UpdatePrintTimeAsync(ReportTypes.A_1ProjectSlipEstimateReport, headerIds));

            // Single also asserts that the project has exactly one report row, meaning one slip
            // with one detail line.
            Assert.False(Rows().Rows.Cast<DataRow>().Single().IsNull("print_time"));
        }

        /// <summary>
        /// 案件の見積書（A_1）と購買の発注書（I_1）の印刷：同じ伝票ヘッダIDの伝票が案件と購買の両方にあっても、印刷した種類の伝票にだけ印刷時刻が記録される
        /// </summary>
        [Fact]
        public async Task ProjectAndPurchasePrint_RecordPrintTimeOnlyOnThePrintedKind()
        {
            var services = new ReportServices();
            // Posts an empty header of the given table and returns its new ID, which advances that
            // table's ID sequence by one.
            async Task<int> Pad(string table) => (int)JObject.Parse((await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + table, new Dictionary<string, string> { { "slip_type", "0" } })).ResponseBody)["id"];
            // Fetches the report rows for one base record by filtering the given base key column
            // with "in:" and the ID.
            DataTable Rows(ReportTypes type, string baseKey, int? id) => JsonConvert.DeserializeObject<DataTable>(services.GetAllAsync(type, new Dictionary<string, string> { { baseKey, "in:" + id } }).Result.ResponseBody);
            // A table without a print_time column counts as not printed instead of throwing.
            bool Printed(DataTable rows) => rows.Columns.Contains("print_time") && !rows.Rows.Cast<DataRow>().Single().IsNull("print_time");
            // Two passes: n = 2 prints the estimate, n = 3 prints the purchase order, and each
            // pass creates its own project and purchase.
            foreach (var n in new[] { 2, 3 })
            {
                // 案件と購買の伝票ヘッダの次のIDを揃え、見積書と発注書を同じIDで保存する
                int project = await Pad("t_project_slip_headers"), purchase = await Pad("t_purchase_slip_headers");
                while (project < purchase) project = await Pad("t_project_slip_headers");
                while (purchase < project) purchase = await Pad("t_purchase_slip_headers");
                var projectId = JsonConvert.DeserializeObject<ProjectBases>((await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "Z6-P0" + n, project_name = "Z6印刷案件", status = 1, m_supplier_id = 1 })).ResponseBody).id;
                var estimate = new ProjectSlipRegistModel { quotation_update_flag = 1, slip_type = (int)SlipEnum.Type.estimate };
                SlipTool.SetRegistData(SlipEnum.Type.estimate, new ProjectDetails { id = projectId, t_project_slip_estimate_header = new t_project_slip_headers { slip_no = "Z6-T0" + n }, t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "Z6見積明細" } } }, null, estimate, new Dictionary<string, int>());
                await new ProjectDetailServices().PostSlipDetailsAsync(estimate);
                var purchaseId = JsonConvert.DeserializeObject<PurchaseBases>((await new PurchaseBaseServices().PostPurchaseBase(new PurchaseBases { purchase_code = "Z6-O0" + n, purchase_name = "Z6印刷発注", status = 1, m_supplier_id = 2 })).ResponseBody).id;
                var order = new ProjectSlipRegistModel { purchase_order_update_flag = 1 };
                SlipTool.SetRegistData(SlipEnum.Type.BuyPurchaseOrder, null, new PurchaseDetails { id = purchaseId, t_purchase_slip_order_header = new t_project_slip_headers { slip_no = "Z6-O0" + n }, t_purchase_slip_order_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "Z6発注明細" } } }, order, new Dictionary<string, int>(), 1);
                // slip_type is set on the model after SetRegistData has filled it and before the
                // purchase detail service posts it.
                order.slip_type = (int)SlipEnum.Type.BuyPurchaseOrder;
                await new PurchaseDetailServices().PostSlipDetailsAsync(order);
                var estimateRows = Rows(ReportTypes.A_1ProjectSlipEstimateReport, "t_project_base_id", projectId);
                var orderRows = Rows(ReportTypes.I_1PurchaseOrderReport, "t_purchase_base_id", purchaseId);
                // Confirms that the setup worked and that both kinds of slip now share one header
                // ID, so the checks below can tell the two kinds apart.
                Assert.Equal(Convert.ToInt32(estimateRows.Rows[0]["t_project_slip_headers_id"]), Convert.ToInt32(orderRows.Rows[0]["t_purchase_slip_headers_id"]));

                // 1回目は見積書、2回目は発注書を、Z_6_1ViewModel.UpdatePrintTimeAsync と同じく出力した行の伝票ヘッダIDで印刷する
                var purchasePrint = n == 3;
                // Picks the report type, its rows and the header-ID column of the kind being
                // printed in this pass.
                var (type, rows, column) = purchasePrint ? (ReportTypes.I_1PurchaseOrderReport, orderRows, "t_purchase_slip_headers_id") : (ReportTypes.A_1ProjectSlipEstimateReport, estimateRows, "t_project_slip_headers_id");
                Assert.True(await services.UpdatePrintTimeAsync(type, new List<int> { Convert.ToInt32(rows.Rows[0][column]) }));
                // Only the printed kind may show a print time, even though the other kind has a
                // slip with the same header ID.
                Assert.Equal(!purchasePrint, Printed(Rows(ReportTypes.A_1ProjectSlipEstimateReport, "t_project_base_id", projectId)));
                Assert.Equal(purchasePrint, Printed(Rows(ReportTypes.I_1PurchaseOrderReport, "t_purchase_base_id", purchaseId)));
            }
        }

        /// <summary>
        /// 見積書・請求書（A_1／C_3）のプレビュー・PDF・Excel・メール：画面と同じく保存した伝票の帳票データを、画面が組む名前
        /// （明細パターン1）のレイアウトで流すと、ページに伝票の値が載り、PDF（印刷・メールの添付も同じ）と Excel にも出る
        /// </summary>
        [Fact]
        public async Task EstimateAndInvoice_TheirLayoutsGivePagesWithTheSlipsValues()
        {
            // Status 5 is the value this project is saved with; both slips below belong to this
            // one project.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "Z6-R01", project_name = "Z6帳票東棟", status = 5, m_supplier_id = 1 });
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id;
            // Each tuple pairs a slip kind with its slip number and the report that prints it: the
            // estimate goes to A_1 and the invoice goes to C_3.
            foreach (var (slipType, slipNo, reportType) in new[] { (SlipEnum.Type.estimate, "Z6-E01", ReportTypes.A_1ProjectSlipEstimateReport), (SlipEnum.Type.invoice, "Z6-C01", ReportTypes.C_3ProjectSlipSaleReport) })
            {
                var header = new t_project_slip_headers { slip_no = slipNo, slip_date = new DateTime(2026, 4, 1), total_amount = 50000 };
                var details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "Z6壁紙張替", quantity = 10, price = 5000, amount = 50000 } };
                // The same header and detail list go into either the estimate or the invoice pair
                // of properties, depending on the kind.
                var detail = slipType == SlipEnum.Type.estimate
                    ? new ProjectDetails { id = id, t_project_slip_estimate_header = header, t_project_slip_estimate_details = details }
                    : new ProjectDetails { id = id, t_project_slip_invoice_header = header, t_project_slip_invoice_details = details };
                // Only the update flag that matches the slip kind is 1, so each pass saves only
                // that slip.
                var model = new ProjectSlipRegistModel { quotation_update_flag = slipType == SlipEnum.Type.estimate ? 1 : 0, billing_update_flag = slipType == SlipEnum.Type.invoice ? 1 : 0 };
                SlipTool.SetRegistData(slipType, detail, null, model, new Dictionary<string, int>());
                model.slip_type = (int)slipType;
                await new ProjectDetailServices().PostSlipDetailsAsync(model);

                // FixedReportViewModel.CreateApiParameter の既定（並び順、対象案件、請求書は本請求）
                var parameters = new Dictionary<string, string> { { "sort", "project_code" }, { "t_project_base_id", "in:" + id } };
                // The invoice report also filters on output_type eq:1, and only the C_3 pass adds
                // it.
                if (reportType == ReportTypes.C_3ProjectSlipSaleReport) parameters.Add("output_type", "eq:1");
                var rows = JsonConvert.DeserializeObject<DataTable>((await new ReportServices().GetAllAsync(reportType, parameters)).ResponseBody);
                // Z_6_1 は頁を空行で埋めるとき（SetFixedRow → _setEmptyRow、WPF のため Mono では通せない）この列に書く。ないと例外で止まる
                Assert.All(new[] { "heading_flag", "maker_cd", "name_type", "product_name", "quantity", "price", "unit_name", "amount", "remark", "maker_cd_standard", "event_place", "place", "maker_name" }, c => Assert.True(rows.Columns.Contains(c), c));
                var report = new SectionReport();
                // The first three characters of the report type name give the folder; for example,
                // A_1ProjectSlipEstimateReport gives
                // /Reports/A_1/A_1ProjectSlipEstimateReport_V_1.rpx.
                report.LoadLayout(Layout($"/Reports/{reportType.ToString().Substring(0, 3)}/{reportType}_V_1.rpx"));
                report.DataSource = rows;
                // Run lays out the pages into report.Document, which both exports below read.
                report.Run();

                var excel = new MemoryStream();
                new XlsExport().Export(report.Document, excel);
                // Collects the text of every used cell on every sheet of the exported workbook.
                var cells = new XLWorkbook(excel).Worksheets.SelectMany(sheet => sheet.CellsUsed()).Select(cell => cell.GetString()).ToList();
                var pdf = new MemoryStream();
                new PdfExport().Export(report.Document, pdf);
                foreach (var value in new[] { "Z6帳票東棟", slipNo, "50000" })
                {
                    Assert.Contains(value, cells);
                    // The value is written as UTF-16 big-endian hex and searched for in the raw
                    // PDF bytes. For example, "50000" becomes 00350030003000300030.
                    Assert.Contains(string.Concat(Encoding.BigEndianUnicode.GetBytes(value).Select(b => b.ToString("X2"))), Encoding.ASCII.GetString(pdf.ToArray()));
                }
            }
        }

        /// <summary>
        /// 帳票レイアウト：画面が帳票種類ごとに組む名前（明細パターン V_n／H_n、窓あき封筒 _W、表紙 _H、内訳 _U、合計 _T、縦 _V）が
        /// どれもプログラムのリソースにあり、レイアウトとして読める（ないとプレビュー・印刷・出力が E0070 で止まる）
        /// </summary>
        [Fact]
        public void EveryLayoutNameTheScreensBuild_IsAResourceThatLoads()
        {
            // Slip reports: each one gets the eight detail patterns with and without _W, plus V_H,
            // H_H, V_U, H_U, V_T and H_T, which makes 22 names each. The names sit in a folder
            // named after the first three characters.
            var slips = new[] { ReportTypes.A_1ProjectSlipEstimateReport, ReportTypes.B_1OrderAcknowledgmentReport, ReportTypes.C_1ProjectSlipSaleReport, ReportTypes.C_2ProjectSlipSaleReport, ReportTypes.C_3ProjectSlipSaleReport, ReportTypes.D_1PurchaseOrderReport, ReportTypes.D_2MaterialCostReport, ReportTypes.D_3WorkingCostReport, ReportTypes.D_4OtherExpensesReport, ReportTypes.I_1PurchaseOrderReport, ReportTypes.I_2WorkingDirectionsReport, ReportTypes.J_2PurchaseReport };
            // Ledger reports use only the eight pattern names and sit directly under /Reports.
            var ledgers = new[] { ReportTypes.V_1CustomerLedgerReport, ReportTypes.V_2ConstructionLedgerReport, ReportTypes.V_5CustomerLedgerReport, ReportTypes.V_6SupplierLedgerReport };
            var parts = new[] { "V_1", "V_2", "V_3", "V_4", "H_1", "H_2", "H_3", "H_4" };
            // For example, D_2MaterialCostReport with H_3_W gives
            // /Reports/D_2/D_2MaterialCostReport_H_3_W.rpx.
            var names = slips.SelectMany(t => parts.SelectMany(p => new[] { p, p + "_W" }).Concat(new[] { "V_H", "H_H", "V_U", "H_U", "V_T", "H_T" })
                    .Select(p => $"/Reports/{t.ToString().Substring(0, 3)}/{t}_{p}.rpx"))
                .Concat(ledgers.SelectMany(t => parts.Select(p => $"/Reports/{t}_{p}.rpx")))
                .Concat(new[] { ReportTypes.E_1SubmissionLetterReport, ReportTypes.E_2ProjectReportCost, ReportTypes.F_1TotalBillingSlipStandardReport, ReportTypes.F_2TotalBillingSlipDetailReport, ReportTypes.H_1FrontAllocationPaymentReport, ReportTypes.H_2AccountsReceivableItemManagementReport, ReportTypes.K_1SubmissionLetterReport, ReportTypes.L_1TotalPaymentFormStandardReport, ReportTypes.L_2TotalPaymentFormDetailReport, ReportTypes.N_1AccountsPayableManagementReport, ReportTypes.N_2AccountsPayableBalanceAggregateReport, ReportTypes.O_1PropertyLedgerReport, ReportTypes.X_1DMLabelReport }.Select(t => $"/Reports/{t}.rpx"))
                .Concat(new[] { "/Reports/F_1TotalBillingSlipStandardReport_V.rpx", "/Reports/F_2TotalBillingSlipDetailReport_V.rpx" });

            foreach (var name in names)
            {
                var report = new SectionReport();
                report.LoadLayout(Layout(name));
                // A layout that loads but has no sections counts as a failure; the name is the
                // message.
                Assert.True(report.Sections.Count > 0, name);
            }
        }

        /// <summary>
        /// 台帳・送付状・売掛／買掛管理表（K の V_n・O_1、C_2_8 の E_1、F_2_3 の K_1、U_2_3 の H_n、U_3_3 の N_n）：画面が送る条件の帳票データに、
        /// そのレイアウトが DataField で読む列（頁を空行で埋めるときに書く列も同じ名前）がそろう
        /// </summary>
        [Fact]
        public async Task LedgerLetterAndManagementLayouts_BindTheColumnsTheirRowsCarry()
        {
            // Turns "key=value,key=value" into form fields. A value that contains a comma or '='
            // would split wrongly, and a repeated key makes ToDictionary throw. The quotes around
            // the response body are trimmed.
            async Task<string> Post(string resource, string values) => (await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + resource,
                values.Split(',').Select(v => v.Split('=')).ToDictionary(v => v[0], v => v[1]))).ResponseBody.Trim('"');
            // Returns the ID as a string so it can be put straight into the next field lists.
            string Id(string body) => (string)JObject.Parse(body)["id"];
            var party = Id(await Post("m_suppliers", "supplier_cd=Z6-LAYOUT,supplier_name=Z6帳票の取引先,customer_flag=1,supplier_flag=1"));
            var property = Id(await Post("m_properties", "property_code=Z6-LAYOUT,property_name=Z6帳票の物件"));
            var project = Id(await Post("t_project_bases", $"project_code=Z6-LAYOUT,project_name=Z6帳票の案件,status=5,m_property_id={property},m_supplier_id={party}"));
            var purchase = Id(await Post("t_purchase_bases", $"purchase_code=Z6-LAYOUT,purchase_name=Z6帳票の購買,t_project_base_id={project},m_supplier_id={party}"));
            // The slips, letters and summaries are all dated March 2052, the month that every
            // condition below asks for.
            await Post("t_project_slip_headers", $"slip_type=5,slip_no=Z6-L5,slip_date=2052-03-10,total_amount=700,total_amount_tax_included=770,t_project_base_id={project},m_supplier_id={party}");
            await Post("t_purchase_slip_headers", $"slip_type=14,slip_no=Z6-L14,slip_date=2052-03-12,total_amount=300,total_amount_tax_included=330,t_purchase_base_id={purchase},m_supplier_id={party}");
            await Post("t_project_slip_letters", $"slip_date=2052-03-01,summary=Z6送付,t_project_base_id={project}");
            await Post("t_purchase_slip_letters", $"slip_date=2052-03-01,summary=Z6送付,t_purchase_base_id={purchase}");
            await Post("t_accounts_receivable_summaries", $"current_closing_date=2052-03-31,previous_balance=0,current_month_sales_amount=700,current_month_deposit_amount=0,current_accounts_receivable_amount=770,m_supplier_id={party}");
            await Post("t_accounts_payable_summaries", $"current_closing_date=2052-03-31,previous_balance=0,current_month_stocking_amount=300,current_month_withdrawal_amount=0,current_accounts_payable_amount=330,m_supplier_id={party}");
            // Z_6_1（FixedReportViewModel.CreateApiParameter と各帳票の CreateApiParam）が送る条件
            var month = $"target_ym_from=eq:2052/03,target_ym_to=eq:2052/03,supplier_id=eq:{party},sort_item=eq:0,sort_order=eq:0";
            var conditions = new Dictionary<ReportTypes, string>
            {
                { ReportTypes.V_1CustomerLedgerReport, month }, { ReportTypes.V_6SupplierLedgerReport, month },
                { ReportTypes.V_5CustomerLedgerReport, $"target_ymd_from=eq:2052/03/01,target_ymd_to=eq:2052/03/31,customer_id=eq:{party}" },
                { ReportTypes.V_2ConstructionLedgerReport, $"property_id=eq:{property},target_ym_from=eq:2052/03,target_ym_to=eq:2052/03,gross_profit_calc=eq:1,status=eq:5" },
                { ReportTypes.O_1PropertyLedgerReport, $"target_ym_from=gte:205203,target_ym_to=lte:205203,gross_profit_calc=eq:1,property_id=eq:{property}" },
                { ReportTypes.E_1SubmissionLetterReport, $"project_base_id=in:{project}" }, { ReportTypes.K_1SubmissionLetterReport, $"purchase_base_id=in:{purchase}" },
                { ReportTypes.H_1FrontAllocationPaymentReport, $"target_yearmonth=eq:205203,supplier_id=eq:{party}" }, { ReportTypes.H_2AccountsReceivableItemManagementReport, $"target_yearmonth=eq:205203,supplier_id=eq:{party}" },
                { ReportTypes.N_1AccountsPayableManagementReport, $"target_yearmonth=eq:205203,supplier_id=eq:{party}" }, { ReportTypes.N_2AccountsPayableBalanceAggregateReport, $"target_yearmonth=eq:205203,supplier_id=eq:{party}" },
            };

            foreach (var condition in conditions)
            {
                // Condition strings are split into query fields the same way Post splits its
                // values.
                var rows = JsonConvert.DeserializeObject<DataTable>((await new ReportServices().GetAllAsync(condition.Key, condition.Value.Split(',').Select(v => v.Split('=')).ToDictionary(v => v[0], v => v[1]))).ResponseBody);
                // Only V_ ledgers get the _V_1 suffix: V_1CustomerLedgerReport becomes
                // /Reports/V_1CustomerLedgerReport_V_1.rpx, and E_1SubmissionLetterReport stays
                // /Reports/E_1SubmissionLetterReport.rpx.
                var layout = System.Xml.Linq.XDocument.Load(Layout($"/Reports/{condition.Key}{(condition.Key.ToString().StartsWith("V_") ? "_V_1" : "")}.rpx"));
                // Empty rows would let the column check pass without proving the condition matched
                // the posted data.
                Assert.True(rows.Rows.Count > 0, condition.Key.ToString());
                // Every DataField attribute anywhere in the layout must be a column of the rows.
                Assert.All(layout.Descendants().Select(e => (string)e.Attribute("DataField")).Where(f => f != null), f => Assert.True(rows.Columns.Contains(f), $"{condition.Key}: {f}"));
            }
        }

        /// <summary>
        /// 合計請求書・支払明細書（D_5_1 の F_1、G_5_x の L_1）：締めの帳票データは、その締めの伝票と期間（前回の締めの後から締日まで）の入金・出金を
        /// 1行ずつ締めの列を付けて並べ（入金・出金の行は is_deposit／is_paymentlump が 1）、レイアウトが読む列と頁を空行で埋めるときに書く列がそろう
        /// </summary>
        [Fact]
        public async Task BillingAndPaymentStatements_ListTheClosingsSlipsAndMoneyOfItsPeriod()
        {
            async Task<string> Post(string resource, string values) => (await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + resource,
                values.Split(',').Select(v => v.Split('=')).ToDictionary(v => v[0], v => v[1]))).ResponseBody.Trim('"');
            // Here the ID is an int, since the deposit and closing services take numbers.
            int Id(string body) => (int)JObject.Parse(body)["id"];
            var party = Id(await Post("m_suppliers", "supplier_cd=Z6-STATEMENT,supplier_name=Z6明細の取引先,customer_flag=1,supplier_flag=1"));
            var project = Id(await Post("t_project_bases", $"project_code=Z6-STATEMENT,project_name=Z6明細の案件,status=5,m_supplier_id={party}"));
            var purchase = Id(await Post("t_purchase_bases", $"purchase_code=Z6-STATEMENT,purchase_manage_code=Z6管理,t_project_base_id={project},m_supplier_id={party}"));
            await Post("t_project_slip_headers", $"slip_type=5,slip_no=Z6-S5,slip_date=2053-03-10,total_amount=800,t_project_base_id={project},m_supplier_id={party}");
            await Post("t_purchase_slip_headers", $"slip_type=14,slip_no=Z6-S14,slip_date=2053-03-12,total_amount=400,t_purchase_base_id={purchase},m_supplier_id={party}");
            var deposits = new DepositsServices();
            // The February deposit is closed by the February 28 closing. This puts it in the
            // previous period, so the March statement must leave it out.
            await deposits.PostDepositSuppliers(new t_depositsCondition { deposit_date = new DateTime(2053, 2, 20), m_supplier_id = party, deposit_classification_1 = 1, deposit_amount_1 = 200m });
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { party }, new DateTime(2053, 2, 28));
            await deposits.PostDepositSuppliers(new t_depositsCondition { deposit_date = new DateTime(2053, 3, 15), m_supplier_id = party, deposit_classification_1 = 1, deposit_amount_1 = 300m });
            await new PaymentLumpsServices().PostPaymentLumpsAsync(new t_payment_lumps { withdrawal_no = "Z6-W01", withdrawal_date = new DateTime(2053, 3, 20), m_supplier_id = party, kubun_1 = 1, withdrawal_amount_1 = 150 });
            // The March 31 billing closing returns a list of IDs; Single requires exactly one.
            var billing = JsonConvert.DeserializeObject<ClosingReleaseResult>((await new BillingClosingServices().PostBillingClosingAsync(new List<int> { party }, new DateTime(2053, 3, 31))).ResponseBody).id.Single();
            // The payment closing takes the supplier as a nullable int and the date as a string,
            // unlike the billing closing.
            var payment = JsonConvert.DeserializeObject<ClosingReleaseResult>((await new PaymentClosingServices().PostPaymentClosingAsync(new List<int?> { party }, "2053-03-31")).ResponseBody).id.Single();
            // Z_6_1 が頁を空行で埋めるとき（_setFixedRowSimple_erow の F_1／L_1、WPF のため Mono では通せない）に書く列
            var statements = new[]
            {
                (ReportTypes.F_1TotalBillingSlipStandardReport, billing, "is_deposit sales_amount deposit_amount_1", "0 800 |1  300",
                    "date,no,project_code,project_name,deposit_classification_1,deposit_classification_2,deposit_classification_3,sales_amount,deposit_amount_1,deposit_amount_2,deposit_amount_3,transfer_commission_1,transfer_commission_2,transfer_commission_3,adjustment_amount_1,adjustment_amount_2,adjustment_amount_3,summary,is_deposit"),
                (ReportTypes.L_1TotalPaymentFormStandardReport, payment, "is_paymentlump purchase_amount withdrawal_amount_1", "0 400 |1  150",
                    "date,no,purchase_manage_code,delivery_slip_code,kubun_1,kubun_2,kubun_3,purchase_amount,purchase_tax,total_amount_tax_included,withdrawal_amount_1,withdrawal_amount_2,withdrawal_amount_3,transfer_fee_1,transfer_fee_2,transfer_fee_3,adjustment_amount_1,adjustment_amount_2,adjustment_amount_3,summary,recital_1,recital_2,recital_3"),
            };

            foreach (var (type, id, columns, lines, padding) in statements)
            {
                // D_5_1／G_5_x が送る条件（FixedReportViewModel.CreateApiParameter：選んだ締めの ID）
                var rows = JsonConvert.DeserializeObject<DataTable>((await new ReportServices().GetAllAsync(type, new Dictionary<string, string> { { "id", "in:" + id } })).ResponseBody);
                var layout = System.Xml.Linq.XDocument.Load(Layout($"/Reports/{type}.rpx")).Descendants().Select(e => (string)e.Attribute("DataField")).Where(f => f != null);
                // Columns read by the layout and columns written by padding must both exist.
                Assert.All(layout.Concat(padding.Split(',')), f => Assert.True(rows.Columns.Contains(f), $"{type}: {f}"));
                // Compared as strings, so the number type the JSON gives the id column does not
                // matter.
                Assert.All(rows.AsEnumerable(), r => Assert.Equal(id.ToString(), r["id"].ToString()));
                // 締めの伝票（入金・出金の印なし）、今期の入金・出金（前回の締めの期間の入金は載らない）
                Assert.Equal(lines.Split('|'), rows.AsEnumerable().Select(r => string.Join(" ", columns.Split(' ').Select(c => r[c]))));
            }
        }

        /// <summary>
        /// 案件原価書（C_3 の E_2、原価の表示「見積」）：原価明細入力（C_2_7_4）で見積の明細に入れた原価明細が親明細の後に1行ずつ並び、親明細の品名・金額・
        /// 原価合計（タブごと）・粗利と伝票の金額・原価合計・粗利率を持ち、親明細のない原価明細は原価のみとして後に並ぶ。レイアウトが読む列と頁を空行で埋めるときに書く列がそろう
        /// </summary>
        [Fact]
        public async Task ProjectCostReport_CostLinesFollowTheirParentLineWithTheirTotals()
        {
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "Z6-COST", project_name = "Z6原価書の案件", status = 1, m_supplier_id = 1 });
            // id is nullable on ProjectBases, so Value unwraps it for the int parameter below.
            var id = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody).id.Value;
            var estimate = new ProjectDetails { id = id, t_project_slip_estimate_header = new t_project_slip_headers { total_amount = 10000 } };
            estimate.t_project_slip_estimate_details = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "Z6外壁塗装", amount = 10000 } };
            var model = new ProjectSlipRegistModel { quotation_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.estimate, estimate, null, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.estimate;
            // The first saved estimate line comes back with its server-assigned id, row_number and
            // cost_input_key, and the parent below must carry those to link the cost lines.
            var stored = JObject.Parse((await new ProjectDetailServices().PostSlipDetailsAsync(model)).ResponseBody)["t_project_slip_estimate_details"][0];
            var parent = new t_project_slip_details { id = (int)stored["id"], row_number = (int)stored["row_number"], name_type = 0, product_name = "Z6外壁塗装", amount = 10000, cost_input_key = (string)stored["cost_input_key"] };
            // Two cost lines share the parent's key. The third uses the key Z6-ONLY, which matches
            // no estimate line, so it becomes a cost-only row.
            var costs = new List<t_project_slip_details>
            {
                new t_project_slip_details { tab_id = 1, product_name = "Z6塗料", amount = 6000, cost_input_key = parent.cost_input_key, cost_input_row_number = 1, gross_profit_calc_kubun = 1 },
                new t_project_slip_details { tab_id = 2, product_name = "Z6足場", amount = 2000, cost_input_key = parent.cost_input_key, cost_input_row_number = 2, gross_profit_calc_kubun = 1 },
                new t_project_slip_details { tab_id = 3, product_name = "Z6運搬", amount = 500, cost_input_key = "Z6-ONLY", cost_input_row_number = 1, gross_profit_calc_kubun = 1 },
            };
            // The cost lines and their parent list are saved for the project; the last argument is
            // passed as 1.
            await new ProjectDetailServices().PostCostInputDetailsAsync(id, costs, new List<t_project_slip_details> { parent }, 1);

            // FixedReportViewModel.CreateApiParameter が送る条件（並び順、対象案件、原価の表示「見積」）
            var rows = JsonConvert.DeserializeObject<DataTable>((await new ReportServices().GetAllAsync(ReportTypes.E_2ProjectReportCost,
                new Dictionary<string, string> { { "sort", "project_code" }, { "t_project_base_id", "in:" + id }, { "gross_profit_calc_kubun", "eq:1" } })).ResponseBody);
            // Z_6_1 が頁を空行で埋めるとき（_setFixedRowSimple_erow の E_2）に書く列
            var padding = "cost_only_title,cost_input_key,parent_product_name,parent_quantity,parent_unit_name,parent_price,parent_amount,detail_amount,cost_total_amount,cost_total_material,cost_total_work,cost_total_other,line_gross_profit,parent_detail_amount,parent_cost_total_amount,parent_cost_total_material,parent_cost_total_work,parent_cost_total_other,parent_line_gross_profit_amount,parent_line_gross_profit,tab_id,tab_name,purchase_supplier_name,product_name,quantity,price,unit_name,amount";
            // Same DataField scan as the other layout tests, here for the cost report.
            var layout = System.Xml.Linq.XDocument.Load(Layout("/Reports/E_2ProjectReportCost.rpx")).Descendants().Select(e => (string)e.Attribute("DataField")).Where(f => f != null);
            Assert.All(layout.Concat(padding.Split(',')), f => Assert.True(rows.Columns.Contains(f), f));
            // The parent's cost lines come first in their cost_input_row_number order, and the
            // cost-only line comes last.
            Assert.Equal(new[] { "Z6塗料", "Z6足場", "Z6運搬" }, rows.AsEnumerable().Select(r => r["product_name"].ToString()));
            string Values(DataRow row, string columns) => string.Join(" ", columns.Split(',').Select(c => row[c]));
            // Parent: amount 10000, cost 6000+2000=8000, with tab 1 as material 6000, tab 2 as
            // work 2000 and other 0; profit 2000 is 20 percent. Slip: amount 10000, cost 8500
            // including the 500 cost-only line, so (10000-8500)/10000 gives 15 percent.
            Assert.Equal("Z6外壁塗装 10000 8000 6000 2000 0 2000 20 10000 8500 15", Values(rows.Rows[0], "parent_product_name,parent_detail_amount,parent_cost_total_amount,parent_cost_total_material,parent_cost_total_work,parent_cost_total_other,parent_line_gross_profit_amount,parent_line_gross_profit,detail_amount,cost_total_amount,line_gross_profit"));
            // The cost-only row has no parent, so its parent columns are null, and the tab name
            // takes the title's place.
            Assert.True(rows.Rows[2].IsNull("parent_product_name"));
            Assert.False(rows.Rows[2].IsNull("tab_name"));
            Assert.Equal(rows.Rows[2]["tab_name"], rows.Rows[2]["cost_only_title"]);
        }

        /// <summary>
        /// 画面と同じ名前（/Reports/….rpx）のレイアウトを、ビルドがプログラムに埋め込んだリソースから開く（画面は WPF の
        /// Application.GetResourceStream で開くが、テストは WPF を使えないため同じリソースを直に読む）
        /// </summary>
        private static XmlReader Layout(string name)
        {
            // Opens the resource set the build embeds in the application's assembly under
            // PeldeRel.g.resources.
            using (var resources = new ResourceSet(typeof(ReportServices).Assembly.GetManifestResourceStream("PeldeRel.g.resources")))
            {
                var layout = new MemoryStream();
                ((Stream)resources.GetObject(name.TrimStart('/').ToLowerInvariant())).CopyTo(layout);
                // Rewinds after the copy; without this the reader would start at the end and read
                // nothing.
                layout.Position = 0;
                return XmlReader.Create(layout);
            }
        }

        /// <summary>
        /// Z_7_3 雛形保存：保存した雛形は名前で見つかり、その1件目の先頭項目（ID）を付けて保存し直すと同じ雛形が上書きされる
        /// </summary>
        [Fact]
        public async Task TemplateSave_FoundByName_ResaveWithItsIdOverwrites()
        {
            // SlipTemplateService here saves and searches by name, unlike the SlipTemplateServices
            // used in the next test.
            var services = new SlipTemplateService();
            var condition = new SlipDetailForCondition
            {
                SlipType = SlipEnum.Type.estimate,
                TemplateName = "Z7-3雛形",
                SlipDetailModelList = new List<t_project_slip_details> { new t_project_slip_details { row_number = 1, name_type = 1, amount = 1000m } },
            };
            Assert.Equal(200, (await services.PostTemplateAsync(condition)).StatusCode);

            var found = await services.GetTemplateAsync(condition);
            // One match proves the name search finds the template just saved.
            Assert.Equal(1, found.TotalCount);
            // Z_7_3 は検索結果の1件目の先頭項目をIDとして読む
            condition.TemplateId = (int)((JObject)JArray.Parse(found.ResponseBody)[0]).Properties().First().Value;
            // Changing the amount before resaving lets the check below tell an overwrite from a
            // second template.
            condition.SlipDetailModelList[0].amount = 2000m;
            Assert.Equal(200, (await services.PostTemplateAsync(condition)).StatusCode);

            var saved = await services.GetTemplateAsync(condition);
            // Still one match after the resave, so the save with an ID replaced the template
            // instead of adding one.
            Assert.Equal(1, saved.TotalCount);
            Assert.Equal(2000m, (decimal)JArray.Parse(saved.ResponseBody)[0]["t_project_slip_template_details"][0]["amount"]);
        }

        /// <summary>
        /// Z_7_4 雛形選択：案件の伝票区分の一覧に出て、削除すると一覧から消える。購買の雛形は案件の一覧に、二桁の区分の雛形は一桁の区分の一覧に出ない
        /// </summary>
        [Fact]
        public async Task TemplateSelect_ListsAndDeletes_PurchaseKeptApart()
        {
            var services = new SlipTemplateServices();
            // An order template with one detail line. Its product code is checked after listing to
            // show that the details come back with the header.
            await services.PostTemplateAsync(new SlipDetailForCondition { SlipType = SlipEnum.Type.order, TemplateName = "Z7-4雛形", SlipDetailModelList = new List<t_project_slip_details> { new t_project_slip_details { row_number = 1, name_type = 1, product_cd = "Z74-P" } } });
            // A purchase order template with no lines, used only to check that it stays out of the
            // project list.
            await services.PostTemplateAsync(new SlipDetailForCondition { SlipType = SlipEnum.Type.BuyPurchaseOrder, TemplateName = "Z7-4購買雛形", SlipDetailModelList = new List<t_project_slip_details>() });

            // The second argument 0 is passed the same way the screens pass it.
            var list = JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>((await services.GetTemplateListAsync(SlipEnum.Type.order, 0)).ResponseBody);
            var template = list.Single(x => x.template_name == "Z7-4雛形");
            Assert.Equal("Z74-P", Assert.Single(template.t_project_slip_template_details).product_cd);
            Assert.DoesNotContain(list, x => x.template_name == "Z7-4購買雛形");
            // The purchase template is fetched from its own resource to show it was saved, just
            // outside the project list.
            var purchase = await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_purchase_slip_template", null, 0);
            Assert.Contains(JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>(purchase.ResponseBody), x => x.template_name == "Z7-4購買雛形");
            // 見積書(1)の一覧に行単位原価入力(10)の雛形は出ない
            await services.PostTemplateAsync(new SlipDetailForCondition { SlipType = SlipEnum.Type.cost4, TemplateName = "Z7-4原価雛形", SlipDetailModelList = new List<t_project_slip_details>() });
            Assert.DoesNotContain(JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>((await services.GetTemplateListAsync(SlipEnum.Type.estimate, 0)).ResponseBody), x => x.template_name == "Z7-4原価雛形");

            // Any status below 400 counts as success.
            Assert.True((await services.DeleteTemplateAsync(SlipEnum.Type.order, template.id)).StatusCode < 400);
            // Checked by ID, since another template could share the name.
            Assert.DoesNotContain(JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>((await services.GetTemplateListAsync(SlipEnum.Type.order, 0)).ResponseBody), x => x.id == template.id);
        }

        /// <summary>
        /// 寸法計算（Z_7_1）カーペット：実面積は仕上幅×長さ×枚数、集計は仕上幅がなければ寸法で代え、ロスは率を上乗せ。
        /// 部屋寸法のときは縦×横
        /// </summary>
        [Fact]
        public void Carpet_IntegrationFallsBackToSizing_RoomUsesItsSides()
        {
            // A loss rate of 10 adds 10 percent to the loss results.
            var setting = new ScaleCalculationSetting { LossRate = 10 };
            var rows = new List<ScaleDimension>
            {
                new ScaleDimension { FinishWidth = 0, Sizing = 100, LengthCarpet = 200, NumberCarpet = 2 },
                new ScaleDimension { FinishWidth = 300, LengthCarpet = 100, NumberCarpet = 1 },
            };

            // The first row has no finish width, so it adds 0; the second gives 300×100×1 = 30000,
            // which comes out as 3. All results are compared to six decimal places.
            Assert.Equal(3, ScaleCalculationTool.Carpet((int)Dlengths.CaCalculatingType.Actual, 0, setting, rows), 6);
            // 3 plus 10 percent gives 3.3.
            Assert.Equal(3.3, ScaleCalculationTool.Carpet((int)Dlengths.CaCalculatingType.Loss, 0, setting, rows), 6);
            // The first row falls back to its sizing: 100×200×2 = 40000 gives 4, and with the
            // second row's 3 the total is 7.
            Assert.Equal(7, ScaleCalculationTool.Carpet((int)Dlengths.CaCalculatingType.Integration, 0, setting, rows), 6);
            // 7 plus 10 percent gives 7.7.
            Assert.Equal(7.7, ScaleCalculationTool.Carpet((int)Dlengths.CaCalculatingType.IntegrationLoss, 0, setting, rows), 6);
            var room = new List<ScaleDimension> { new ScaleDimension { RoomVerticalSunRoom = 300, RoomHorizontalSunRoom = 200 } };
            // The trailing false switches to room sides: 300×200 = 60000 gives 6.
            Assert.Equal(6, ScaleCalculationTool.Carpet((int)Dlengths.CaCalculatingType.Actual, 0, setting, room, false), 6);
        }

        /// <summary>
        /// Z_6_1 請求書の振込先：銀行名のある口座だけが銀行コード順に出る（画面は件数上限なしで読むため0を渡す）
        /// </summary>
        [Fact]
        public async Task InvoiceBankAccounts_OnlyWithABank_InBankCodeOrder()
        {
            var client = new ExcuteHttpClient();
            // This account has a bank ID, so it should appear; the next one has none and should
            // not.
            await client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_bank_accounts", new Dictionary<string, string> { { "m_bank_id", "2" }, { "bank_account_number", "Z61-0005" } });
            await client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_bank_accounts", new Dictionary<string, string> { { "bank_account_number", "Z61-NOBANK" } });
            // The bank_name filter value nnul is passed as the screen sends it; the sort puts bank
            // code first.
            var queries = new Dictionary<string, string> { { "bank_name", "nnul" }, { "sort", "bank_cd,branch_cd,deposit_type,bank_account_number" } };

            // A limit of 0 is passed, as the screen does.
            var result = await new BankAccountServices().GetBanksAccountAsync(queries, 0);

            Assert.Equal(200, result.StatusCode);
            var accounts = JArray.Parse(result.ResponseBody).Select(a => (string)a["bank_account_number"]).ToList();
            Assert.Contains("Z61-0005", accounts);
            Assert.DoesNotContain("Z61-NOBANK", accounts);
            // The account numbered 1234567 must sort before the new one, in bank code order.
            Assert.True(accounts.IndexOf("1234567") < accounts.IndexOf("Z61-0005"));
        }

        /// <summary>
        /// Z_6_1 カスタム帳票：帳票種類の先頭3文字（見積書なら A_1）の雛形シートだけが出る（画面は件数上限なしで読むため0を渡す）
        /// </summary>
        [Fact]
        public async Task CustomSheets_OfTheReportsDocumentTypeOnly()
        {
            var client = new ExcuteHttpClient();
            // Two sheets of different document types, so the filter below has one to keep and one
            // to drop.
            await client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_custom_sheets", new Dictionary<string, string> { { "document_type", "A_1" }, { "sheet_id", "1" }, { "sheet_name", "Z61見積雛形" } });
            await client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_custom_sheets", new Dictionary<string, string> { { "document_type", "B_1" }, { "sheet_id", "2" }, { "sheet_name", "Z61注文雛形" } });

            // Substring(0, 3) of A_1ProjectSlipEstimateReport gives A_1, the document_type of the
            // first sheet.
            var result = await new CustomSheetServices().GetCustomSheetsListAsync(ReportTypes.A_1ProjectSlipEstimateReport.ToString().Substring(0, 3), 0);

            var sheets = JsonConvert.DeserializeObject<List<t_custom_sheets>>(result.ResponseBody).Select(x => x.sheet_name).ToList();
            Assert.Contains("Z61見積雛形", sheets);
            Assert.DoesNotContain("Z61注文雛形", sheets);
        }
    }
}
