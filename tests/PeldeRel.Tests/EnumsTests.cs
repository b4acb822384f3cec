/*
 * Checks the helpers that map enum members to display text. EnumDisplayNameConverter goes from a
 * member, or its underlying integer, to the text and back, and refuses text no member carries.
 * EnumHelper.ToCollection builds text–value pairs for lists, with an optional blank first row and
 * values to leave out, listing each value once even when an enum has aliases. It also pins the
 * numeric value of the full-storage flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// Enumの表示名（EnumDisplayName属性）の変換
    /// </summary>
    public class EnumsTests
    {
        [Fact]
        public void DisplayText_FromValueAndBack()
        {
            // The converter is built for one enum type, so only that enum's members and texts are
            // matched.
            var converter = new EnumDisplayNameConverter(typeof(ScheduleEnum.BackGround));

            Assert.Equal("#FF33B679", converter.ConvertToString(ScheduleEnum.BackGround.sage));
            // ConvertFrom is the reverse lookup, returning the member whose display text equals
            // the string.
            Assert.Equal(ScheduleEnum.BackGround.sage, converter.ConvertFrom("#FF33B679"));
            // 基になる整数値からも表示名になる（タブ見出しは画面番号の数値から作られる）
            Assert.Equal("#FF7986CB", converter.ConvertToString((short)1));
        }

        [Fact]
        public void ToCollection_DisplayNamesWithValues_ExcludesAndBlankFirst()
        {
            // Excluding 2 and asking for a blank row gives a blank row with a null value, then the
            // only remaining member, Excel with value 1.
            var list = ((List<KeyValuePair<string, int?>>)EnumHelper.ToCollection(typeof(SystemSettingEnum.ExportTypes), new[] { 2 }, true)).ToList();

            // 空行（値null）が先頭、除外した値は入らない
            Assert.Equal(new[] { "", "Excel" }, list.Select(x => x.Key).ToArray());
            Assert.Equal(new int?[] { null, 1 }, list.Select(x => x.Value).ToArray());
        }

        [Fact]
        public void UnknownDisplayText_IsRefused()
        {
            var converter = new EnumDisplayNameConverter(typeof(ScheduleEnum.BackGround));

            // Text that no member displays has no reverse match, so conversion throws rather than
            // returning a default.
            Assert.ThrowsAny<Exception>(() => converter.ConvertFrom("#00000000"));
        }

        [Fact]
        public void StatusList_EnumWithAliases_EachValueOnce()
        {
            // 案件の状態は全て（All）がWaittingと同じ0、購買の状態は発注済・MIN_STATUSなどが同じ値の別名
            var project = (List<KeyValuePair<string, int?>>)EnumHelper.ToCollection(typeof(ProjectSlipEnum.Status));
            var purchase = (List<KeyValuePair<string, int?>>)EnumHelper.ToCollection(typeof(PurchaseSlipEnum.Status), new int[] { }, true);

            // Six values appear even though All and Waitting share 0, so an alias adds no second
            // row.
            Assert.Equal(new int?[] { 0, 1, 2, 3, 4, 5 }, project.Select(x => x.Value).ToArray());
            Assert.Equal(new int?[] { null, 0, 1, 2, 3, 4 }, purchase.Select(x => x.Value).ToArray());
            // Among the aliases that share the value 2, the row is labelled 発注済.
            Assert.Equal("発注済", purchase.Single(x => x.Value == 2).Key);
        }

        /// <summary>
        /// F_1 のスキャナ保存は契約の capacity_limit を ContainerCapacityExceeded.Exceeded と比べて Z_10 を出す：その値は auth/me が
        /// 保存容量の上限で返し、他の画面（BViewModel・ViewModelBase）が超過と読む 9（8 は警告率に届いただけ）
        /// </summary>
        [Fact]
        public void CapacityExceeded_IsTheFlagOfAFullStorage()
        {
            Assert.Equal(9, (int)SettingValues.ContainerCapacityExceeded.Exceeded);
        }
    }
}
