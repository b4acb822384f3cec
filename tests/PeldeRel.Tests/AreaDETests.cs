using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 請求（D）：請求締め（D_2_1）と解除（D_2_3）、請求一覧（D_6_1）と、入金（E）：一括入金伝票（E_3_1）
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaDETests
    {
        public AreaDETests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// D_2_1：得意先の請求締めは1件成功し、同じ締日で再び締めると締め済みとして断られる
        /// </summary>
        [Fact]
        public async Task BillingClosing_ClosesOnce_SameDateRefused()
        {
            var services = new BillingClosingServices();
            var date = new DateTime(2031, 1, 31);

            var first = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingAsync(new List<int> { 1 }, date)).ResponseBody);
            Assert.Equal(1, first.success_count);

            var again = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingAsync(new List<int> { 1 }, date)).ResponseBody);
            Assert.Equal(0, again.success_count);
            Assert.Equal(1, again.error_count);
        }

        /// <summary>
        /// D_2_3：締めた請求を解除すると請求一覧から消え、同じ締日の解除をもう一度すると締め済みなしとして断られる
        /// </summary>
        [Fact]
        public async Task BillingClosingCancel_RemovesTheSummaryOnce()
        {
            var date = new DateTime(2033, 1, 31);
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { 3 }, date);
            var services = new BillingClosingCancelServices();

            var cancel = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingCancelAsync(new List<int> { 3 }, date)).ResponseBody);
            Assert.Equal(1, cancel.success_count);
            var list = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await new BillingSummaryServices().GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 3 }, 0)).ResponseBody);
            Assert.DoesNotContain(list, s => s.billing_closing_date?.Date == date);

            var again = JsonConvert.DeserializeObject<ClosingReleaseResult>((await services.PostBillingClosingCancelAsync(new List<int> { 3 }, date)).ResponseBody);
            Assert.Equal(1, again.error_count);
        }

        /// <summary>
        /// D_6_1：締めた請求は得意先で絞った請求一覧に現れ、他の得意先の一覧には現れない
        /// </summary>
        [Fact]
        public async Task BillingList_ShowsClosedSummaryOfItsSupplierOnly()
        {
            var date = new DateTime(2031, 2, 28);
            await new BillingClosingServices().PostBillingClosingAsync(new List<int> { 2 }, date);

            var services = new BillingSummaryServices();
            var mine = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 2 }, 0)).ResponseBody);
            Assert.Contains(mine, s => s.billing_closing_date?.Date == date);

            var others = JsonConvert.DeserializeObject<List<t_billing_summaries>>((await services.GetBillingSummariesAsync(new t_billing_summaries { m_supplier_id = 3 }, 0)).ResponseBody);
            Assert.DoesNotContain(others, s => s.billing_closing_date?.Date == date);
        }

        /// <summary>
        /// E_3_1：一括入金伝票を登録すると ID が振られ、入金一覧（得意先・入金日で絞込）に入金額とともに出る（ID での読込は件数上限が WPF を読むため一覧で）
        /// </summary>
        [Fact]
        public async Task BulkDeposit_Save_ListedBySupplierAndDate()
        {
            var services = new DepositsServices();
            var deposit = new t_depositsCondition { deposit_date = new DateTime(2031, 3, 10), m_supplier_id = 3, deposit_classification_1 = 1, deposit_amount_1 = 12000m };

            var saved = await services.PostDepositSuppliers(deposit);
            Assert.True(saved.StatusCode < 300);
            var id = JsonConvert.DeserializeObject<t_depositsCondition>(saved.ResponseBody).id;
            Assert.True(id > 0);

            var list = await services.GetDepositAllAsync(new t_depositsCondition { m_supplier_id = 3, deposit_date_from = deposit.deposit_date, deposit_date_to = deposit.deposit_date }, 0);
            var read = JsonConvert.DeserializeObject<List<t_depositsCondition>>(list.ResponseBody).Single(x => x.id == id);
            Assert.Equal(12000m, read.deposit_amount_1);
        }
    }
}
