/*
 * Runs the purchase, payment-closing, payment-notice and outgoing-payment service classes through
 * real HTTP calls to the Web API that the shared ServerFixture provides, and checks the
 * closing-date rules on the condition models. Every test first gets static WebApi credentials and
 * a bearer token from the constructor, so the service classes themselves take no login arguments.
 * A typical test posts a record through a service, turns the ResponseBody JSON into a model or
 * reads it as JObject or JArray, then queries a list and asserts on the rows. When a service
 * getter reads its row limit from WPF login state, the test calls
 * ExcuteHttpClient.GetDataListAsync on the same URL and passes 0 as the limit. The private helper
 * PurchaseWithSlip builds a purchase with one purchase slip, and several closing tests use it as
 * their setup.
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
using PeldeRel.Service;
using PeldeRel.Tools;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 発注・支払・出金（F、G、H）：購買の基本情報・原価からの発注・一覧（F_1、F_1_1／F_1_2、F_3）、発注書・仕入書・送付状（F_2_1～F_2_3）、
    /// 支払締めと解除（G_2_1／G_2_2、G_3_1／G_3_2）、支払通知書（G_5_1／G_5_2）、支払一覧（G_6_1）、出金伝票の入力と一覧（H_2、H_3_1）の各画面が
    /// ViewModelから呼ぶサービスを、Web APIの代役に対して通す。締日の規則も確かめる。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaFGHTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It writes the
        /// user id, the password and a newly fetched access token into the static WebApi fields
        /// that the services here read.
        /// </summary>
        public AreaFGHTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // A constructor cannot be async, so the token task is waited on through Result. The
            // third argument is passed as null.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// G_2_1で締めた仕入先がG_3_1の解除一覧に（画面が解除に送る行の ID として）出て、解除すると一覧から消える
        /// </summary>
        [Fact]
        public async Task PaymentClosing_ThenBulkCancel()
        {
            // One fixed date is used for the closing, the cancel list and the final check, so all
            // three refer to the same closing run.
            var date = new DateTime(2026, 10, 20);
            var closing = await new PaymentClosingServices().GetPaymentClosingListAsync(new PaymentClosingCondition { payment_closing_date = date }, 0);
            Assert.Equal(200, closing.StatusCode);
            // First() throws on an empty list, so at least one supplier must be open for closing
            // on this date.
            var supplierId = JsonConvert.DeserializeObject<List<PaymentClosing>>(closing.ResponseBody).First().id;

            // The closing post takes nullable ids and the date as a yyyy-MM-dd string. The cancel
            // post below takes plain ints and a DateTime, which is why it uses supplierId.Value.
            Assert.Equal(200, (await new PaymentClosingServices().PostPaymentClosingAsync(new List<int?> { supplierId }, date.ToString("yyyy-MM-dd"))).StatusCode);

            var cancelServices = new PaymentClosingCancelServices();
            var closed = await cancelServices.GetPaymentClosingCancelListAsync(new PaymentClosingCancelCondition { payment_closing_date = date }, 0);
            // The cancel list is projected to its id field before the membership check.
            var closedIds = JsonConvert.DeserializeObject<List<PaymentClosingCancel>>(closed.ResponseBody).Select(x => x.id).ToList();
            Assert.Contains(supplierId, closedIds);

            Assert.Equal(200, (await cancelServices.PostPaymentClosingCancelAsync(new List<int> { supplierId.Value }, date)).StatusCode);
            var after = await cancelServices.GetPaymentClosingCancelListAsync(new PaymentClosingCancelCondition { payment_closing_date = date }, 0);
            // After cancelling, the remaining rows are checked on m_supplier_id, not on id, so the
            // supplier must be absent under that field.
            Assert.DoesNotContain(supplierId, JsonConvert.DeserializeObject<List<PaymentClosingCancel>>(after.ResponseBody).Select(x => x.m_supplier_id));
        }

        /// <summary>
        /// H_3_1：出金伝票一覧は仕入先で絞り込める
        /// </summary>
        [Fact]
        public async Task OutgoingPaymentList_FiltersBySupplier()
        {
            // Assert.All also passes on an empty list. The check therefore proves only that every
            // returned slip belongs to supplier 2.
            var result = await new PaymentLumpsServices().GetPaymentLumpsAllAsync(new t_payment_lumpsCondition { m_supplier_id = 2 }, 0);

            Assert.Equal(200, result.StatusCode);
            Assert.All(JsonConvert.DeserializeObject<List<t_payment_lumps>>(result.ResponseBody), x => Assert.Equal(2, x.m_supplier_id));
        }

        /// <summary>
        /// F_1／F_3：保存した購買は購買番号の前方一致で一覧に当たり、当たらない購買は返さない
        /// </summary>
        [Fact]
        public async Task PurchaseHeader_Save_SearchByCode()
        {
            var services = new PurchaseBaseServices();
            // Both purchases share the F1- prefix and differ after it, so the search below has one
            // match and one non-match.
            var saved = await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F1-T01", purchase_name = "外壁材発注", status = 1, m_supplier_id = 2 });
            Assert.Equal(200, saved.StatusCode);
            // This save is not asserted. It only provides a row that the prefix F1-T must exclude.
            await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F1-X02", purchase_name = "屋根材発注", status = 1, m_supplier_id = 2 });

            var result = await services.GetPurchaseBasesConditionAsync(new t_purchase_basesCondition { purchase_code = "F1-T" }, 0);
            // Comparing the whole name sequence against a one-element array fails if F1-X02 also
            // matched or if nothing matched.
            Assert.Equal(new[] { "外壁材発注" }, JsonConvert.DeserializeObject<List<t_purchase_bases>>(result.ResponseBody).Select(x => x.purchase_name));
        }

        /// <summary>
        /// F_1 のステータス：新規の購買はステータス未選択では登録できず、選択欄が書く PurchaseStatus で選ぶと登録の判定が status で通る
        /// </summary>
        [Fact]
        public void PurchaseHeader_NewNeedsStatusSelection()
        {
            // The string indexer takes a property name and returns a non-empty message while no
            // status has been chosen on a new purchase.
            var purchase = new PurchaseBases();
            Assert.NotEmpty(purchase["PurchaseStatus"]);

            // Setting the enum-typed PurchaseStatus writes the underlying byte status. Purchasing
            // maps to 4, which is the status the slip tests and PurchaseWithSlip pass directly.
            purchase.PurchaseStatus = PurchaseSlipEnum.Status.Purchasing;
            Assert.Equal((byte)4, purchase.status);
            // Once a status is set, the indexer returns an empty string, meaning no error remains
            // for that property.
            Assert.Empty(purchase["PurchaseStatus"]);
        }

        /// <summary>
        /// F_1／F_2_2：仕入先の初回残高の有無（仕入の登録可否）は、初回残高買掛額（Y_2_2_4）を保存すると有りになる。
        /// 取得（GetSuppliersByCodeAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public async Task SupplierInitialBalance_SetByOpeningPayable()
        {
            // Creates a new supplier with code 992701 and reads its id from the post response. The
            // staff list is passed as an empty list, not null.
            var supplierId = JsonConvert.DeserializeObject<m_suppliers_detail>((await new SupplierServices().PostSupplierAsync(new m_suppliers_detail
                { supplier_cd = "992701", supplier_name = "試験初回残高仕入先", supplier_type = 1, supplier_flag = 1, s_closing_date = 25, m_supplier_staffs = new List<m_supplier_staffs>() })).ResponseBody).id;
            // The same URL is read before and after the payable summary is saved, so the flag
            // change is the only difference between the two reads.
            var url = ApiSetting.BaseAddress + "/api/v1/m_suppliers/code/992701";
            // A newly created supplier has no opening balance, so is_initial_balance_supplier
            // starts as false.
            Assert.False(JsonConvert.DeserializeObject<m_suppliers>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody).is_initial_balance_supplier);

            // Posting one accounts-payable summary row for the new supplier is the only step
            // between the two reads. The server therefore sets the flag from this summary, not
            // from any field on the supplier.
            await new AccountsPayableSummaryServices().PostSummaries(new List<t_accounts_payable_summaries>
                { new t_accounts_payable_summaries { m_supplier_id = supplierId, current_accounts_payable_amount = 20000, current_closing_date = new DateTime(2024, 3, 31) } });
            Assert.True(JsonConvert.DeserializeObject<m_suppliers>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody).is_initial_balance_supplier);
        }

        /// <summary>
        /// F_2_2：仕入書の見出しと明細を画面と同じく SlipTool で登録モデルに組んで保存すると、購買明細に戻る
        /// </summary>
        [Fact]
        public async Task PurchaseSlip_Save_ThenReadBack()
        {
            // The purchase is saved with status 4, and its new id becomes the id of the
            // PurchaseDetails that SlipTool reads.
            var saved = await new PurchaseBaseServices().PostPurchaseBase(new PurchaseBases { purchase_code = "F2-T01", purchase_name = "床材仕入", status = 4, m_supplier_id = 2 });
            var detail = new PurchaseDetails { id = JsonConvert.DeserializeObject<PurchaseBases>(saved.ResponseBody).id };
            // The header total of 12000 equals the single line's quantity 4 × price 3000 = 12000.
            detail.t_purchase_slip_purchase_header = new t_project_slip_headers { slip_no = "P-001", total_amount = 12000 };
            detail.t_purchase_slip_purchase_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "フローリング材", quantity = 4, price = 3000, amount = 12000 },
            };
            // Only purchase_update_flag is set here. The order-slip test sets
            // purchase_order_update_flag instead.
            var model = new ProjectSlipRegistModel { purchase_update_flag = 1 };
            // SetRegistData copies the purchase-slip header and lines from detail into model for
            // the BuyStockingDoc type. The second argument is null and the dictionary is empty.
            SlipTool.SetRegistData(SlipEnum.Type.BuyStockingDoc, null, detail, model, new Dictionary<string, int>());
            // slip_type is assigned after SetRegistData, so this value is the one that gets
            // posted.
            model.slip_type = (int)SlipEnum.Type.BuyStockingDoc;
            var result = await new PurchaseDetailServices().PostSlipDetailsAsync(model);
            Assert.Equal(200, result.StatusCode);

            // 読込（GetPurchaseDetailsAsync）は明細の設定がWPFを読むため、登録が返す購買明細で確かめる
            var read = JObject.Parse(result.ResponseBody);
            // The save response echoes the stored purchase detail, so header and lines are read
            // from it as raw JSON.
            Assert.Equal("P-001", (string)read["t_purchase_slip_purchase_header"]["slip_no"]);
            Assert.Equal(new[] { "フローリング材" }, read["t_purchase_slip_purchase_details"].Select(x => (string)x["product_name"]));
        }

        /// <summary>
        /// H_2／H_3_1：出金No.を画面と同じく出金Noの採番で振って登録した出金伝票は、その番号で一覧に当たり、行の支払額が残る
        /// </summary>
        [Fact]
        public async Task OutgoingPayment_Save_ListByNo()
        {
            var services = new PaymentLumpsServices();
            // Takes the next withdrawal number from the numbering endpoint. NotEmpty makes sure a
            // number came back before it is used as the search key.
            var no = await new CommonUtility().GetNumberingAsync(NumberingEnum.Type.WithdrawalNo);
            Assert.NotEmpty(no);
            var saved = await services.PostPaymentLumpsAsync(new t_payment_lumps { withdrawal_no = no, withdrawal_date = new DateTime(2026, 6, 10), m_supplier_id = 2, withdrawal_amount_1 = 30000 });
            Assert.Equal(200, saved.StatusCode);

            // Filtering by that withdrawal number must return exactly one row, which ties the
            // number to the single saved slip.
            var result = await services.GetPaymentLumpsAllAsync(new t_payment_lumpsCondition { withdrawal_no = no }, 0);
            var found = Assert.Single(JsonConvert.DeserializeObject<List<t_payment_lumps>>(result.ResponseBody));
            // The id in the save response must equal the id in the list row, so the row found is
            // the slip just posted.
            Assert.Equal(JsonConvert.DeserializeObject<t_payment_lumps>(saved.ResponseBody).id, found.id);
            // withdrawal_amount_1 is a decimal, hence the m suffix.
            Assert.Equal(30000m, found.withdrawal_amount_1);
        }

        /// <summary>
        /// H_2（H_3_1 から開き直し）：支払先・自社担当者・銀行1を入れて登録した出金伝票を開き直すと、画面が各idで引くコードと名称が当たる
        /// （引き当ては ViewModel にあるため、画面が呼ぶ取得と銀行の一覧を通す。各idでの取得は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む）
        /// </summary>
        [Fact]
        public async Task OutgoingPaymentReopened_CodesAndNamesByIds()
        {
            var services = new PaymentLumpsServices();
            // Uses a fixed withdrawal number plus ids for supplier 3, staff 2 and bank 2, which
            // must already exist on the server.
            var saved = await services.PostPaymentLumpsAsync(new t_payment_lumps { withdrawal_no = "H2-T02", withdrawal_date = new DateTime(2026, 6, 11), m_supplier_id = 3, m_own_company_staff_id = 2, handling_bank_id1 = 2, withdrawal_amount_1 = 1000 });
            // Value throws if the save response carried no id.
            var id = JsonConvert.DeserializeObject<t_payment_lumps>(saved.ResponseBody).id.Value;

            // Local helper that sends a GET to /api/v1/ plus the path, with 0 as the limit, and
            // returns the raw body.
            Func<string, Task<string>> get = async path => (await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/" + path, null, 0)).ResponseBody;
            // The foreign ids come from the reopened record, not from the posted values, so the
            // lookups prove the ids survived the round trip.
            var opened = JsonConvert.DeserializeObject<t_payment_lumps>(await get("t_payment_lumps/" + id));
            var supplier = JsonConvert.DeserializeObject<m_suppliers>(await get("m_suppliers/" + opened.m_supplier_id));
            var staff = JsonConvert.DeserializeObject<m_own_company_staffs>(await get("m_own_company_staffs/" + opened.m_own_company_staff_id));
            // The bank is taken from the full bank list by id. Single throws if that id is missing
            // or appears twice. The false argument is passed as given.
            var bank = (await new CommonUtility().GetBankListAsync(false)).Single(x => x.id == opened.handling_bank_id1);
            // All six codes and names are compared in one array, so a single failure shows every
            // value at once.
            Assert.Equal(new[] { "000003", "株式会社サンプル商事", "0002", "田中 花子", "0005", "三菱ＵＦＪ銀行本店" },
                new[] { supplier.supplier_cd, supplier.supplier_name, staff.staff_cd, staff.staff_name, bank.bank_cd, bank.bank_branch_name });

            // Removes the slip this test created. Any status below 400 counts as success.
            Assert.True((await services.DeletePaymentLumps(new List<int> { id })).StatusCode < 400);
        }

        /// <summary>
        /// G_3_1の締日：未入力、確定済の締日以前、買掛締め済の日以前は解除できない
        /// </summary>
        [Fact]
        public void PaymentClosingCancelDate_Rules()
        {
            // Both guard dates are set and payment_closing_date is left unset, so the first check
            // covers the rule that a date is required.
            var condition = new PaymentClosingCancelCondition
            {
                LatestConfirmationProcessClosingDate = new DateTime(2026, 3, 31),
                RecentAccountPayableDate = new DateTime(2026, 5, 31),
            };
            Assert.False(condition.IsRegistValid());

            // A date equal to the latest confirmed closing date is refused, so the rule is "on or
            // before", not only "before".
            condition.payment_closing_date = new DateTime(2026, 3, 31);
            Assert.False(condition.IsRegistValid());

            // A date equal to the recent accounts-payable date, which lies after the confirmed
            // date, is refused by the same on-or-before rule.
            condition.payment_closing_date = new DateTime(2026, 5, 31);
            Assert.False(condition.IsRegistValid());

            // A date after both guard dates is the only case accepted.
            condition.payment_closing_date = new DateTime(2026, 6, 20);
            Assert.True(condition.IsRegistValid());
        }

        /// <summary>
        /// F_1_1／F_1_2：選んだ案件（複数）の原価明細（売上計上日ベース）は画面と同じ条件で原価発注の一覧に出て、
        /// 選んだ行を F_1 と同じく cost_detail_id で引き継ぐと仕入先が付く
        /// </summary>
        [Fact]
        public async Task CostOrder_ListsProjectCostRows_ThenHandover()
        {
            // Two projects are created and both are selected below, but only this one gets a cost
            // line.
            var saved = await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "F11-T01", project_name = "南棟改修工事", status = 3, m_supplier_id = 1 });
            var project = JsonConvert.DeserializeObject<ProjectBases>(saved.ResponseBody);
            var other = JsonConvert.DeserializeObject<ProjectBases>((await new ProjectBaseServices().PostProjectBaseAsync(new ProjectBases { project_code = "F11-T02", project_name = "北棟改修工事", status = 3, m_supplier_id = 1 })).ResponseBody);
            var cost = new List<t_project_slip_details> { new t_project_slip_details { name_type = 0, product_name = "石膏ボード", quantity = 4, price = 2000, amount = 8000 } };
            // 原価明細は C_2_7_4 の行単位原価入力で登録する（原価タブの SlipTool は WPF を読むため）
            Assert.Equal(200, (await new ProjectDetailServices().PostCostInputDetailsAsync(project.id.Value, cost, new List<t_project_slip_details>(), (int)GrossProfitCalcKubunEnum.Uriagekei)).StatusCode);

            // The enum values are cast to byte because the condition's flag fields are bytes.
            var condition = new ProjectSlipCostCondition
            {
                t_project_bases = new List<t_project_bases> { new t_project_bases { id = other.id }, new t_project_bases { id = project.id } },
                gross_profit_calc_kubun = (byte)GrossProfitCalcKubunEnum.Uriagekei,
                product_order_data_flag = (byte)OrderDataFlagCostItemTypeEnum.Like0,
                product_purchase_flag = (byte)ProductPurchaseFlagEnum.Kakutei,
            };
            // The second argument 0 is passed as in the other list calls here.
            var result = await new ProjectSlipCostDetailsServices().GetDetailesAsync(condition, 0);
            // 行のモデル（ProjectSlipCostDetailsOrderF11）は order_flag の設定で WPF を読むため、JSON のまま読む
            var row = Assert.Single(JArray.Parse(result.ResponseBody).Where(x => (int?)x["order_flag"] == null || (int?)x["order_flag"] == 0));
            Assert.Equal("石膏ボード", (string)row["product_name"]);

            // Sends the row's cost_detail_id together with supplier 2's id, code and name. The
            // response lists the updated cost lines.
            var handover = await new ProjectDetailServices().PostSlipCostDetailUpdateAsync(new List<int?> { (int?)row["cost_detail_id"] }, new m_suppliers { id = 2, supplier_cd = "000002", supplier_name = "サンプル資材株式会社" });
            // Exactly one line must come back, and it must carry supplier id 2.
            Assert.Equal(new int?[] { 2 }, JArray.Parse(handover.ResponseBody).Select(x => (int?)x["m_supplier_id"]));
        }

        /// <summary>
        /// F_2_1：発注書の見出しと明細を画面と同じく SlipTool で組んで保存すると、購買の発注書として戻る
        /// </summary>
        [Fact]
        public async Task PurchaseOrder_Save_ThenReadBack()
        {
            var saved = await new PurchaseBaseServices().PostPurchaseBase(new PurchaseBases { purchase_code = "F21-T01", purchase_name = "断熱材発注", status = 1, m_supplier_id = 2 });
            var detail = new PurchaseDetails { id = JsonConvert.DeserializeObject<PurchaseBases>(saved.ResponseBody).id };
            // 9000 = 3 × 3000, which matches the header total.
            detail.t_purchase_slip_order_header = new t_project_slip_headers { slip_no = "O-001", total_amount = 9000 };
            detail.t_purchase_slip_order_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "グラスウール", quantity = 3, price = 3000, amount = 9000 },
            };
            // Sets purchase_order_update_flag rather than the purchase_update_flag used for the
            // purchase slip.
            var model = new ProjectSlipRegistModel { purchase_order_update_flag = 1 };
            // Unlike the purchase-slip call, this one passes a trailing 1 for the BuyPurchaseOrder
            // type.
            SlipTool.SetRegistData(SlipEnum.Type.BuyPurchaseOrder, null, detail, model, new Dictionary<string, int>(), 1);
            model.slip_type = (int)SlipEnum.Type.BuyPurchaseOrder;
            var result = await new PurchaseDetailServices().PostSlipDetailsAsync(model);

            var read = JObject.Parse(result.ResponseBody);
            Assert.Equal("O-001", (string)read["t_purchase_slip_order_header"]["slip_no"]);
            Assert.Equal(new[] { "グラスウール" }, read["t_purchase_slip_order_details"].Select(x => (string)x["product_name"]));
            // Saving only the order slip leaves the purchase-slip detail list present but empty in
            // the response.
            Assert.Empty(read["t_purchase_slip_purchase_details"]);
        }

        /// <summary>
        /// F_2_3：送付状は新規登録で ID が振られ、その ID で保存し直すと同じ送付状が書き換わり、購買明細の読込に載る
        /// </summary>
        [Fact]
        public async Task CoverLetter_Save_ThenUpdate()
        {
            var services = new PurchaseBaseServices();
            var purchaseId = JsonConvert.DeserializeObject<PurchaseBases>((await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F23-T01", purchase_name = "窓枠発注", status = 1, m_supplier_id = 2 })).ResponseBody).id.Value;
            var letter = new t_purchase_slip_letters { t_purchase_base_id = purchaseId, slip_date = new DateTime(2026, 7, 1), summary = "ご査収ください" };
            // The first save has no id, so the server creates the letter and returns its new id as
            // a bare integer in the body.
            var first = await new PurchaseDetailServices().PostSlipLettersAsync(letter);
            letter.id = JsonConvert.DeserializeObject<int>(first.ResponseBody);
            letter.summary = "納期のご確認をお願いします";
            // Saving again with that id and a new summary must rewrite the same letter, not add a
            // second one.
            await new PurchaseDetailServices().PostSlipLettersAsync(letter);

            var read = JObject.Parse((await services.GetPurchaseBaseOfDetailByIdAsync(purchaseId)).ResponseBody);
            // The purchase reads back with exactly one letter in the list. The singular
            // t_purchase_slip_letter field holds the updated summary.
            Assert.Single(read["t_purchase_slip_letters"]);
            Assert.Equal("納期のご確認をお願いします", (string)read["t_purchase_slip_letter"]["summary"]);
        }

        /// <summary>
        /// F_3：購買のコピーは新しい購買番号で同じ内容の購買を作る
        /// </summary>
        [Fact]
        public async Task PurchaseCopy_NewCodeSameContents()
        {
            var services = new PurchaseBaseServices();
            var source = JsonConvert.DeserializeObject<PurchaseBases>((await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F3-T01", purchase_name = "塗料発注", status = 1, m_supplier_id = 2 })).ResponseBody);

            // The copy needs only the source id. The copy gets a new id and a different purchase
            // code, while the name is carried over.
            var copy = JsonConvert.DeserializeObject<PurchaseBases>((await services.PostPurchaseCopyAsync(source.id.Value)).ResponseBody);
            Assert.NotEqual(source.id, copy.id);
            Assert.NotEqual("F3-T01", copy.purchase_code);
            Assert.Equal("塗料発注", copy.purchase_name);
        }

        /// <summary>
        /// G_2_2／G_5_2／G_3_2：一見の支払締めは一覧の行（購買）を締め、個別の支払通知書の対象に締めとともに出て、
        /// 解除すると締めの対象に戻る
        /// </summary>
        [Fact]
        public async Task PaymentClosingOne_IssuingOne_ThenCancelOne()
        {
            var date = new DateTime(2037, 5, 20);
            // The slip is dated three days before the closing date, so it falls before the date
            // being closed.
            var purchaseId = await PurchaseWithSlip("G22-T01", "左官材仕入", 3, date.AddDays(-3), 15000);
            var closing = new PaymentClosingOneServices();
            // Lists supplier 3's rows that are open for one-off closing on that date. The row
            // found by purchase code has the purchase id as its id.
            var open = JsonConvert.DeserializeObject<List<PaymentClosingOne>>((await closing.GetPaymentClosingOneListAsync(new PaymentClosingOneCondition { payment_closing_date = date, m_supplier_id = 3 }, 0)).ResponseBody);
            var row = open.Single(x => x.purchase_code == "G22-T01");
            Assert.Equal(purchaseId, row.id);

            // The post takes purchase ids (purchase_flag 1) and outgoing-payment ids
            // (purchase_flag 0) as separate lists, with the date between them. Both lists are
            // built from the one chosen row, so only one of them holds its id.
            var closed = JsonConvert.DeserializeObject<ClosingReleaseResult>((await closing.PostPaymentClosingOneAsync(
                open.Where(x => x == row && x.purchase_flag == 1).Select(x => x.id).ToList(), date, open.Where(x => x == row && x.purchase_flag == 0).Select(x => x.id).ToList())).ResponseBody);
            // A success_count of 1 confirms that exactly one row was closed.
            Assert.Equal(1, closed.success_count);

            // After closing, the individual payment-notice list for the same supplier and date
            // shows the purchase with its 15000 slip amount as current_payment_amount.
            var issuing = JsonConvert.DeserializeObject<List<PaymentIssuingOne>>((await new PaymentIssuingServices().GetPaymentIssuingoneAsync(new PaymentIssuingOneCondition { payment_closing_date = date, m_supplier_id = 3 }, 0)).ResponseBody);
            Assert.Equal(15000m, issuing.Single(x => x.purchase_code == "G22-T01").current_payment_amount);

            var cancel = new PaymentClosingCancelOneServices();
            var targets = JsonConvert.DeserializeObject<List<PaymentClosingCancelOne>>((await cancel.GetPaymentClosingCancelOneListAsync(new PaymentClosingCancelOneCondition { payment_closing_date = date, m_supplier_id = 3 }, 0)).ResponseBody)
                .Where(x => x.purchase_code == "G22-T01").ToList();
            // For each side, the cancel post needs the row ids and their t_payment_summaries_id
            // values in the same order. Each pair of lists is therefore built from the same
            // filtered sequence.
            var released = JsonConvert.DeserializeObject<ClosingReleaseResult>((await cancel.PostPaymentClosingCancelOneAsync(
                targets.Where(x => x.purchase_flag == 1).Select(x => x.id).ToList(), targets.Where(x => x.purchase_flag == 1).Select(x => x.t_payment_summaries_id).ToList(), date,
                targets.Where(x => x.purchase_flag == 0).Select(x => x.id).ToList(), targets.Where(x => x.purchase_flag == 0).Select(x => x.t_payment_summaries_id).ToList())).ResponseBody);
            Assert.Equal(1, released.success_count);
            // After the release, the purchase appears again among the rows open for closing.
            var again = JsonConvert.DeserializeObject<List<PaymentClosingOne>>((await closing.GetPaymentClosingOneListAsync(new PaymentClosingOneCondition { payment_closing_date = date, m_supplier_id = 3 }, 0)).ResponseBody);
            Assert.Contains(again, x => x.purchase_code == "G22-T01");
        }

        /// <summary>
        /// G_2_2／G_3_2：出金伝票だけの一見の支払締めは出金の行（purchase_flag 0）を締めて支払額に数え、解除すると締めの対象に戻る
        /// </summary>
        [Fact]
        public async Task PaymentClosingOne_OfAnOutgoingPaymentOnly_ThenCancelOne()
        {
            var date = new DateTime(2037, 7, 20);
            // A new supplier is created, so its closing list holds only the outgoing payment
            // posted next.
            var supplierId = JsonConvert.DeserializeObject<m_suppliers_detail>((await new SupplierServices().PostSupplierAsync(new m_suppliers_detail
                { supplier_cd = "991501", supplier_name = "試験出金先", supplier_type = 2, s_closing_date = 20, m_supplier_staffs = new List<m_supplier_staffs>() })).ResponseBody).id;
            // The slip withdraws 8000 with a 440 transfer fee and is dated two days before the
            // closing date.
            await new PaymentLumpsServices().PostPaymentLumpsAsync(new t_payment_lumps { withdrawal_no = "G22-W01", withdrawal_date = date.AddDays(-2), m_supplier_id = supplierId, withdrawal_amount_1 = 8000, transfer_fee_1 = 440 });
            var closing = new PaymentClosingOneServices();
            var condition = new PaymentClosingOneCondition { payment_closing_date = date, m_supplier_id = supplierId };
            var open = JsonConvert.DeserializeObject<List<PaymentClosingOne>>((await closing.GetPaymentClosingOneListAsync(condition, 0)).ResponseBody);
            var row = open.Single(x => x.withdrawal_no == "G22-W01");
            // An outgoing-payment row comes back with purchase_flag 0.
            Assert.Equal(0, row.purchase_flag);

            // This time the whole open list is split by purchase_flag. With only the outgoing
            // payment present, the purchase list is empty and the withdrawal list holds its id.
            var closed = JsonConvert.DeserializeObject<ClosingReleaseResult>((await closing.PostPaymentClosingOneAsync(
                open.Where(x => x.purchase_flag == 1).Select(x => x.id).ToList(), date, open.Where(x => x.purchase_flag == 0).Select(x => x.id).ToList())).ResponseBody);
            Assert.Equal(1, closed.success_count);
            Assert.DoesNotContain(JsonConvert.DeserializeObject<List<PaymentClosingOne>>((await closing.GetPaymentClosingOneListAsync(condition, 0)).ResponseBody), x => x.withdrawal_no == "G22-W01");
            // Reads the payment summary for this supplier and closing date. Single requires
            // exactly one summary.
            var summary = JsonConvert.DeserializeObject<List<t_payment_summaries_list>>((await new PaymentSummaryServices().GetPaymentSummariesAsync(new t_payment_summariesCondition { m_supplier_id = supplierId, payment_closing_date2 = date }, 0)).ResponseBody).Single();
            // current_withdrawal_amount includes the transfer fee: 8000 + 440 = 8440.
            Assert.Equal(8440, summary.current_withdrawal_amount);

            var cancel = new PaymentClosingCancelOneServices();
            var targets = JsonConvert.DeserializeObject<List<PaymentClosingCancelOne>>((await cancel.GetPaymentClosingCancelOneListAsync(new PaymentClosingCancelOneCondition { payment_closing_date = date, m_supplier_id = supplierId }, 0)).ResponseBody);
            // The only outgoing-side cancel candidate has the same id as the row that was closed.
            Assert.Equal(row.id, targets.Single(x => x.purchase_flag == 0).id);
            var released = JsonConvert.DeserializeObject<ClosingReleaseResult>((await cancel.PostPaymentClosingCancelOneAsync(
                targets.Where(x => x.purchase_flag == 1).Select(x => x.id).ToList(), targets.Where(x => x.purchase_flag == 1).Select(x => x.t_payment_summaries_id).ToList(), date,
                targets.Where(x => x.purchase_flag == 0).Select(x => x.id).ToList(), targets.Where(x => x.purchase_flag == 0).Select(x => x.t_payment_summaries_id).ToList())).ResponseBody);
            Assert.Equal(1, released.success_count);
            Assert.Contains(JsonConvert.DeserializeObject<List<PaymentClosingOne>>((await closing.GetPaymentClosingOneListAsync(condition, 0)).ResponseBody), x => x.withdrawal_no == "G22-W01");
        }

        /// <summary>
        /// G_5_1／G_6_1：締めた仕入先は一括の支払通知書の対象に出て、発行すると支払一覧の「未発行のみ」から外れ、
        /// 全件では発行日とともに出る。一覧から支払明細（G_6_2）へは表示確認を通って進める
        /// </summary>
        [Fact]
        public async Task PaymentNotice_Issue_ThenPaymentList()
        {
            var date = new DateTime(2038, 2, 20);
            // A 7000 purchase for supplier 3, dated five days before closing, gives the supplier
            // something to close.
            await PurchaseWithSlip("G51-T01", "金物仕入", 3, date.AddDays(-5), 7000);
            // Closes supplier 3 in bulk for the date. The status is not asserted here.
            await new PaymentClosingServices().PostPaymentClosingAsync(new List<int?> { 3 }, date.ToString("yyyy-MM-dd"));

            var targets = JsonConvert.DeserializeObject<List<PaymentIssuing>>((await new PaymentIssuingServices().GetPaymentIssuingAsync(new PaymentIssuingCondition { payment_closing_date = date }, 0)).ResponseBody);
            // The supplier is picked from the bulk notice targets by its code. Single requires
            // exactly one target row for it.
            var target = targets.Single(x => x.supplier_cd == "000003");
            // Issuing sends only the summary id and an issue date. That date is what the payment
            // list shows afterwards.
            var issued = await new PaymentIssuingServices().PostPaymentIssueFlagAsync(new List<t_payment_summaries> { new t_payment_summaries { id = target.t_payment_summaries_id, payment_form_issuing_date = new DateTime(2038, 2, 25) } });
            Assert.Equal(200, issued.StatusCode);

            var summaries = new PaymentSummaryServices();
            // With not_print set to true, the list leaves out issued summaries, so after issuing
            // it must be empty.
            var notIssued = JsonConvert.DeserializeObject<List<t_payment_summaries_list>>((await summaries.GetPaymentSummariesAsync(new t_payment_summariesCondition { m_supplier_id = 3, payment_closing_date2 = date, not_print = true }, 0)).ResponseBody);
            Assert.Empty(notIssued);
            // Without that flag, the same query must return the single summary carrying the issue
            // date that was sent.
            var all = JsonConvert.DeserializeObject<List<t_payment_summaries_list>>((await summaries.GetPaymentSummariesAsync(new t_payment_summariesCondition { m_supplier_id = 3, payment_closing_date2 = date }, 0)).ResponseBody);
            var row = Assert.Single(all);
            Assert.Equal(new DateTime(2038, 2, 25), row.payment_form_issuing_date);
            // GetDetailDisplayCheck takes summary ids and must answer 200 for this row.
            Assert.Equal(200, (await summaries.GetDetailDisplayCheck(new List<int> { row.id.Value })).StatusCode);

            // Cancels the bulk closing for supplier 3 so the supplier does not stay closed on that
            // date. The result is not checked.
            await new PaymentClosingCancelServices().PostPaymentClosingCancelAsync(new List<int> { 3 }, date);
        }

        /// <summary>
        /// G_6_2：支払明細の仕入伝票は、それぞれ自分の購買の購買番号で並ぶ。
        /// 取得（GetPaymentSummariesByIdAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public async Task PaymentDetail_SlipsCarryTheirPurchaseCode()
        {
            var date = new DateTime(2038, 6, 25);
            var supplierId = JsonConvert.DeserializeObject<m_suppliers_detail>((await new SupplierServices().PostSupplierAsync(new m_suppliers_detail
                { supplier_cd = "992702", supplier_name = "試験支払明細先", supplier_type = 1, supplier_flag = 1, s_closing_date = 25, m_supplier_staffs = new List<m_supplier_staffs>() })).ResponseBody).id.Value;
            // The two slips are posted in reverse code order, with T02 before T01.
            await PurchaseWithSlip("G62-T02", "配管材仕入", supplierId, date.AddDays(-4), 5000);
            await PurchaseWithSlip("G62-T01", "電材仕入", supplierId, date.AddDays(-3), 6000);
            // The closing response is read as ClosingReleaseResult. Its id list must hold exactly
            // one summary id for this one supplier.
            var run = JsonConvert.DeserializeObject<ClosingReleaseResult>((await new PaymentClosingServices().PostPaymentClosingAsync(new List<int?> { supplierId }, date.ToString("yyyy-MM-dd"))).ResponseBody);

            // That single summary id is appended to the summaries URL. Single throws if the list
            // holds zero ids or more than one.
            var url = ApiSetting.BaseAddress + "/api/v1/t_payment_summaries/" + run.id.Single();
            var detail = JsonConvert.DeserializeObject<PaymentSummariesDetails>((await new ExcuteHttpClient().GetDataListAsync(url, null, 0)).ResponseBody);
            // The codes are sorted before the comparison, so the check is that each slip carries
            // its own purchase code, whatever order the server returns.
            Assert.Equal(new[] { "G62-T01", "G62-T02" }, detail.t_purchase_slip_purchase_headers.Select(x => x.purchase_code).OrderBy(x => x));
        }

        /// <summary>
        /// G_2_2／G_3_2：締め・解除の対象が購買にも出金にもなければ、送らずに断る
        /// </summary>
        [Fact]
        public async Task OneOffClosingAndCancel_WithoutTargets_AreRefused()
        {
            // Every id list is empty, and each post must throw ArgumentException. That is why the
            // assertion awaits an exception instead of checking a status code.
            await Assert.ThrowsAsync<ArgumentException>(() => new PaymentClosingOneServices().PostPaymentClosingOneAsync(new List<int>(), DateTime.Today, new List<int>()));
            await Assert.ThrowsAsync<ArgumentException>(() => new PaymentClosingCancelOneServices().PostPaymentClosingCancelOneAsync(new List<int>(), new List<int>(), DateTime.Today, new List<int>(), new List<int>()));
        }

        /// <summary>
        /// G_2_2・G_3_2・G_5_1 の締日：一見の締めは確定済の締日以前を、一見の解除は未入力と買掛締め済の日以前を、
        /// 一括の支払通知書は未入力を断る
        /// </summary>
        [Fact]
        public void OneOffAndNoticeClosingDate_Rules()
        {
            // Only the confirmed date is set for the one-off closing. A closing date equal to it
            // is refused, and a later date passes.
            var closing = new PaymentClosingOneCondition { LatestConfirmationProcessClosingDate = new DateTime(2026, 3, 31), payment_closing_date = new DateTime(2026, 3, 31) };
            Assert.False(closing.IsRegistValid());
            closing.payment_closing_date = new DateTime(2026, 4, 20);
            Assert.True(closing.IsRegistValid());

            // The one-off cancel gets only the payable date. A missing date is refused, a date
            // equal to it is refused, and a later date is accepted.
            var cancel = new PaymentClosingCancelOneCondition { RecentAccountPayableDate = new DateTime(2026, 5, 31) };
            Assert.False(cancel.IsRegistValid());
            cancel.payment_closing_date = new DateTime(2026, 5, 31);
            Assert.False(cancel.IsRegistValid());
            cancel.payment_closing_date = new DateTime(2026, 6, 20);
            Assert.True(cancel.IsRegistValid());

            // The bulk notice condition has no guard dates here, so only a missing date is
            // refused.
            Assert.False(new PaymentIssuingCondition().IsRegistValid());
            Assert.True(new PaymentIssuingCondition { payment_closing_date = new DateTime(2026, 6, 20) }.IsRegistValid());
        }

        /// <summary>仕入書（仕入日・金額）を持つ購買を仕入先に登録し、その ID を返す</summary>
        private static async Task<int> PurchaseWithSlip(string code, string name, int supplierId, DateTime slipDate, decimal amount)
        {
            // Status 4 is the value that PurchaseStatus.Purchasing writes, as the status test
            // shows.
            var saved = await new PurchaseBaseServices().PostPurchaseBase(new PurchaseBases { purchase_code = code, purchase_name = name, status = 4, m_supplier_id = supplierId });
            var detail = new PurchaseDetails { id = JsonConvert.DeserializeObject<PurchaseBases>(saved.ResponseBody).id };
            // slip_no reuses the purchase code, and slip_date is what places the slip before the
            // caller's closing date.
            detail.t_purchase_slip_purchase_header = new t_project_slip_headers { slip_no = code, slip_date = slipDate, total_amount = amount };
            detail.t_purchase_slip_purchase_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = name, quantity = 1, price = amount, amount = amount, display_flag = 1 },
            };
            var model = new ProjectSlipRegistModel { purchase_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.BuyStockingDoc, null, detail, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.BuyStockingDoc;
            // The save result is not checked. The helper returns the id from the purchase post, so
            // a failed slip save shows up only in the caller's later assertions.
            await new PurchaseDetailServices().PostSlipDetailsAsync(model);
            return detail.id.Value;
        }
    }
}
