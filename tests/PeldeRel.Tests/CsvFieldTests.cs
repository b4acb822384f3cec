/*
 * Checks how CommonStringUtil.EncloseDoubleQuotesIfNeed turns values into CSV fields.
 */
using PeldeRel.Helpers;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// CSV出力の項目の囲み方（CommonStringUtil）
    /// </summary>
    public class CsvFieldTests
    {
        [Fact]
        public void TextIsQuotedWithEmbeddedQuotesDoubled_NumbersPlain_NullAndBoolEmpty()
        {
            // The embedded quote is doubled and the whole text wrapped, so ab"c becomes "ab""c".
            Assert.Equal("\"ab\"\"c\"", CommonStringUtil.EncloseDoubleQuotesIfNeed("ab\"c"));
            Assert.Equal("12", CommonStringUtil.EncloseDoubleQuotesIfNeed(12));
            // Both null and a bool come out as an empty field, while a number is written bare.
            Assert.Equal("", CommonStringUtil.EncloseDoubleQuotesIfNeed(null));
            Assert.Equal("", CommonStringUtil.EncloseDoubleQuotesIfNeed(true));
        }
    }
}
