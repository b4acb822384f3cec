using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 実績レポート（J）：仕入推移レポート（J_3_2）の検索条件の規則と、売掛締め（U_2_1）・解除（U_2_2）、買掛締め（U_3_1）・解除（U_3_2）
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaIJKMUTests
    {
        public AreaIJKMUTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>締め・解除の結果（件数上限のない取得は WPF を読むため、実行結果の件数で確かめる）</summary>
        private static ClosingReleaseResult Run(ApiResultModel result) => JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);

        /// <summary>
        /// U_2_1 売掛締め：同じ月は二度締められず、U_2_2 で解除でき、解除は一度きり
        /// </summary>
        [Fact]
        public async Task ReceivableClosing_ThenCancel()
        {
            var services = new AccountsReceivableSummaryServices();
            var month = new DateTime(2035, 1, 31).ToShortDateString();

            Assert.Equal(0, Run(await services.PostClosing(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosing(month)).error_count);

            Assert.Equal(0, Run(await services.PostClosingCancel(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosingCancel(month)).error_count);
        }

        /// <summary>
        /// U_3_1 買掛締め：同じ月は二度締められず、U_3_2 で解除でき、解除は一度きり
        /// </summary>
        [Fact]
        public async Task PayableClosing_ThenCancel()
        {
            var services = new AccountsPayableSummaryServices();
            var month = new DateTime(2035, 2, 28).ToShortDateString();

            Assert.Equal(0, Run(await services.PostClosing(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosing(month)).error_count);

            Assert.Equal(0, Run(await services.PostClosingCancel(month)).error_count);
            Assert.Equal(1, Run(await services.PostClosingCancel(month)).error_count);
        }

        /// <summary>
        /// 仕入推移：選んだ集計単位が送信する集計単位になり、その単位のコードが必須になる
        /// </summary>
        [Fact]
        public void PurchaseTransition_AggregateUnit_SetsUnitAndRequiresItsCode()
        {
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2027, 3, 1),
                aggregate_unit_supplier = true,
            };

            Assert.Equal(J_3_2ViewModel.enum_aggregate_unit.supplier, condition.aggregate_unit);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "仕入先") }, condition.RegistValid());
            condition.supplier_cd = "S001";
            Assert.True(condition.IsRegistValid());
        }

        /// <summary>
        /// 仕入推移：期間は開始以降で、1年未満まで
        /// </summary>
        [Fact]
        public void PurchaseTransition_Period_MustBeOrderedAndUnderOneYear()
        {
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2026, 3, 1),
                aggregate_unit_all = true,
            };
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, condition.RegistValid());

            condition.target_ym_to = new DateTime(2027, 4, 1);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0098, "期間終了", "終了年月") }, condition.RegistValid());
        }
    }
}
