using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// サービスの一覧取得（BaseService 派生のサービス → ExcuteHttpClient → Web API の代役 → 結果）
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class ServiceTests
    {
        /// <summary>
        /// The WebApi fields are static and shared by every test class in this collection, so each
        /// constructor sets them again before its tests run.
        /// </summary>
        public ServiceTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // A constructor cannot await, so the token is fetched by blocking on Result.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// 取引先検索：得意先で絞り、指定した並び（-id = ID 降順）が既定のコード順に代わり、総件数（x-total）も返る
        /// </summary>
        [Fact]
        public async Task SupplierSearch_FiltersCustomers_CallersSortReplacesCodeOrder_WithTotal()
        {
            var result = await new SupplierServices().GetSuppliersAllAsync(new m_suppliersCondition { customer_flag = 1, sort = "-id" }, 0);

            Assert.Equal(200, result.StatusCode);
            var ids = JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody).Select(x => x.id).ToArray();
            // The order 3 then 1 shows descending id, so the caller's "-id" sort replaced the
            // default code order.
            Assert.Equal(new int?[] { 3, 1 }, ids);
            Assert.Equal(2, result.TotalCount);
        }
    }
}
