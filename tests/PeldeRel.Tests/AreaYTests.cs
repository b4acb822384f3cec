using System.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// マスタ画面（Y）の登録可否を決める入力規則
    /// </summary>
    public class AreaYTests
    {
        /// <summary>
        /// 自社担当者（Y_1_2_2）：コードは必須・20文字以下・半角英数字、最初に外れた規則だけを返す
        /// </summary>
        [Theory]
        [InlineData(null, MessageError.E0001, new[] { "担当者コード" })]
        [InlineData("123456789012345678901", MessageError.E0045, new[] { "担当者コード", "1", "20" })]
        [InlineData("担当01", MessageError.E0038, new[] { "担当者コード", "半角英数字" })]
        public void StaffRecord_CodeRules_BlockRegistration(string staffCd, MessageError expected, string[] values)
        {
            var staff = new m_own_company_staffs { staff_cd = staffCd, staff_name = "山田" };

            Assert.False(staff.IsRegistValid());
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(expected, values) }, staff.RegistValid());
        }

        /// <summary>
        /// 自社担当者：任意項目は空なら通り、E-Mailは長さの誤りが書式の誤りに優先する
        /// </summary>
        [Fact]
        public void StaffRecord_OptionalFields_PassWhenEmpty_AndEmailLengthWins()
        {
            var staff = new m_own_company_staffs { staff_cd = "S01", staff_name = "山田" };
            Assert.True(staff.IsRegistValid());

            staff.email = new string('a', 257);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0045, "E-Mail", "1", "256") }, staff.RegistValid());
        }

        /// <summary>
        /// 物件（Y_3_1_2）：コードと名称は空白だけでも未入力
        /// </summary>
        [Fact]
        public void PropertyRecord_CodeAndName_AreRequired()
        {
            var property = new m_properties { property_code = " ", property_name = "本社ビル" };

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "物件コード") }, property.RegistValid());
            property.property_code = "P01";
            Assert.True(property.IsRegistValid());
        }

        /// <summary>
        /// 要尺（Y_4_4）：未入力と負の値は保存できず、0は通る
        /// </summary>
        [Fact]
        public void Lengths_MissingOrNegativeWidth_BlocksSave_ZeroPasses()
        {
            var lengths = new m_lengths();
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0001, "クロス-有効巾"), lengths.RegistValid());

            lengths.cr_effective_width = -1;
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0068, "クロス-有効巾は0"), lengths.RegistValid());

            lengths.cr_effective_width = 0;
            Assert.DoesNotContain(lengths.RegistValid(), m => m.Contains("クロス-有効巾"));
        }
    }
}
