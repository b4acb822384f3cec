using System.Collections.Generic;
using System.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 状態リスト（別名を持つEnum）など、ビルド後に見つかった不具合の修正
    /// </summary>
    public class S3FixTests
    {
        [Fact]
        public void StatusList_EnumWithAliases_EachValueOnce()
        {
            // 案件の状態は全て（All）がWaittingと同じ0、購買の状態は発注済・MIN_STATUSなどが同じ値の別名
            var project = (List<KeyValuePair<string, int?>>)EnumHelper.ToCollection(typeof(ProjectSlipEnum.Status));
            var purchase = (List<KeyValuePair<string, int?>>)EnumHelper.ToCollection(typeof(PurchaseSlipEnum.Status), new int[] { }, true);

            Assert.Equal(new int?[] { 0, 1, 2, 3, 4, 5 }, project.Select(x => x.Value).ToArray());
            Assert.Equal(new int?[] { null, 0, 1, 2, 3, 4 }, purchase.Select(x => x.Value).ToArray());
            Assert.Equal("発注済", purchase.Single(x => x.Value == 2).Key);
        }
    }
}
