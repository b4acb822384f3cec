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
    /// 発注・支払・出金（F、G、H）：購買の基本情報と一覧（F_1、F_3）、仕入書（F_2_2）、支払締め（G_2_1）と支払解除（G_3_1）、出金伝票の入力と一覧（H_2、H_3_1）の各画面が
    /// ViewModelから呼ぶサービスを、Web APIの代役に対して通す。支払解除の締日の規則も確かめる。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaFGHTests
    {
        public AreaFGHTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// G_2_1で締めた仕入先がG_3_1の解除一覧に出て、解除すると一覧から消える
        /// </summary>
        [Fact]
        public async Task PaymentClosing_ThenBulkCancel()
        {
            var date = new DateTime(2026, 10, 20);
            var closing = await new PaymentClosingServices().GetPaymentClosingListAsync(new PaymentClosingCondition { payment_closing_date = date }, 0);
            Assert.Equal(200, closing.StatusCode);
            var supplierId = JsonConvert.DeserializeObject<List<PaymentClosing>>(closing.ResponseBody).First().id;

            Assert.Equal(200, (await new PaymentClosingServices().PostPaymentClosingAsync(new List<int?> { supplierId }, date.ToString("yyyy-MM-dd"))).StatusCode);

            var cancelServices = new PaymentClosingCancelServices();
            var closed = await cancelServices.GetPaymentClosingCancelListAsync(new PaymentClosingCancelCondition { payment_closing_date = date }, 0);
            var closedIds = JsonConvert.DeserializeObject<List<PaymentClosingCancel>>(closed.ResponseBody).Select(x => x.m_supplier_id).ToList();
            Assert.Contains(supplierId, closedIds);

            Assert.Equal(200, (await cancelServices.PostPaymentClosingCancelAsync(new List<int> { supplierId.Value }, date)).StatusCode);
            var after = await cancelServices.GetPaymentClosingCancelListAsync(new PaymentClosingCancelCondition { payment_closing_date = date }, 0);
            Assert.DoesNotContain(supplierId, JsonConvert.DeserializeObject<List<PaymentClosingCancel>>(after.ResponseBody).Select(x => x.m_supplier_id));
        }

        /// <summary>
        /// H_3_1：出金伝票一覧は仕入先で絞り込める
        /// </summary>
        [Fact]
        public async Task OutgoingPaymentList_FiltersBySupplier()
        {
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
            var saved = await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F1-T01", purchase_name = "外壁材発注", status = 1, m_supplier_id = 2 });
            Assert.Equal(200, saved.StatusCode);
            await services.PostPurchaseBase(new PurchaseBases { purchase_code = "F1-X02", purchase_name = "屋根材発注", status = 1, m_supplier_id = 2 });

            var result = await services.GetPurchaseBasesConditionAsync(new t_purchase_basesCondition { purchase_code = "F1-T" }, 0);
            Assert.Equal(new[] { "外壁材発注" }, JsonConvert.DeserializeObject<List<t_purchase_bases>>(result.ResponseBody).Select(x => x.purchase_name));
        }

        /// <summary>
        /// F_2_2：仕入書の見出しと明細を画面と同じく SlipTool で登録モデルに組んで保存すると、購買明細に戻る
        /// </summary>
        [Fact]
        public async Task PurchaseSlip_Save_ThenReadBack()
        {
            var saved = await new PurchaseBaseServices().PostPurchaseBase(new PurchaseBases { purchase_code = "F2-T01", purchase_name = "床材仕入", status = 4, m_supplier_id = 2 });
            var detail = new PurchaseDetails { id = JsonConvert.DeserializeObject<PurchaseBases>(saved.ResponseBody).id };
            detail.t_purchase_slip_purchase_header = new t_project_slip_headers { slip_no = "P-001", total_amount = 12000 };
            detail.t_purchase_slip_purchase_details = new List<t_project_slip_details>
            {
                new t_project_slip_details { name_type = 0, product_name = "フローリング材", quantity = 4, price = 3000, amount = 12000 },
            };
            var model = new ProjectSlipRegistModel { purchase_update_flag = 1 };
            SlipTool.SetRegistData(SlipEnum.Type.BuyStockingDoc, null, detail, model, new Dictionary<string, int>());
            model.slip_type = (int)SlipEnum.Type.BuyStockingDoc;
            var result = await new PurchaseDetailServices().PostSlipDetailsAsync(model);
            Assert.Equal(200, result.StatusCode);

            // 読込（GetPurchaseDetailsAsync）は明細の設定がWPFを読むため、登録が返す購買明細で確かめる
            var read = JObject.Parse(result.ResponseBody);
            Assert.Equal("P-001", (string)read["t_purchase_slip_purchase_header"]["slip_no"]);
            Assert.Equal(new[] { "フローリング材" }, read["t_purchase_slip_purchase_details"].Select(x => (string)x["product_name"]));
        }

        /// <summary>
        /// H_2／H_3_1：登録した出金伝票は出金番号の前方一致で一覧に当たり、行の支払額が残る
        /// </summary>
        [Fact]
        public async Task OutgoingPayment_Save_ListByNo()
        {
            var services = new PaymentLumpsServices();
            var saved = await services.PostPaymentLumpsAsync(new t_payment_lumps { withdrawal_no = "H2-T01", withdrawal_date = new DateTime(2026, 6, 10), m_supplier_id = 2, withdrawal_amount_1 = 30000 });
            Assert.Equal(200, saved.StatusCode);

            var result = await services.GetPaymentLumpsAllAsync(new t_payment_lumpsCondition { withdrawal_no = "H2-T" }, 0);
            var found = Assert.Single(JsonConvert.DeserializeObject<List<t_payment_lumps>>(result.ResponseBody));
            Assert.Equal(JsonConvert.DeserializeObject<t_payment_lumps>(saved.ResponseBody).id, found.id);
            Assert.Equal(30000m, found.withdrawal_amount_1);
        }

        /// <summary>
        /// G_3_1の締日：未入力、確定済の締日以前、買掛締め済の日以前は解除できない
        /// </summary>
        [Fact]
        public void PaymentClosingCancelDate_Rules()
        {
            var condition = new PaymentClosingCancelCondition
            {
                LatestConfirmationProcessClosingDate = new DateTime(2026, 3, 31),
                RecentAccountPayableDate = new DateTime(2026, 5, 31),
            };
            Assert.False(condition.IsRegistValid());

            condition.payment_closing_date = new DateTime(2026, 3, 31);
            Assert.False(condition.IsRegistValid());

            condition.payment_closing_date = new DateTime(2026, 5, 31);
            Assert.False(condition.IsRegistValid());

            condition.payment_closing_date = new DateTime(2026, 6, 20);
            Assert.True(condition.IsRegistValid());
        }
    }
}
