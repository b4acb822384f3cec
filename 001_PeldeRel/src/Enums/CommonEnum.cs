/*
 * Classifies slip detail rows for amount totals, with display labels supplied through
 * EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 共通Enum
    /// </summary>
    public static class CommonEnum
    {
        /// <summary>
        /// 伝票明細の金額集計上の行種別（明細のname_type。明細・見出小計・値引・値引後小計はProjectSlipEnum.ItemCategoryと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SlipSubTotalType
        {
            /// <summary>
            /// Values are not consecutive: 2 and 5 to 15 have no member, and the non-taxable
            /// subtotal kinds sit at 16 and 17.
            /// </summary>
            [EnumDisplayName("明細")]
            NormalAmount = 0,
            [EnumDisplayName("小計")]
            SubtotalAmount = 1,
            [EnumDisplayName("値引")]
            DiscountAmount = 3,
            [EnumDisplayName("値引後小計")]
            AfterDiscountAmount = 4,
            [EnumDisplayName("小計（非課税）")]
            SubtotalNoneTaxAmount = 16,
            [EnumDisplayName("値引後小計（非課税）")]
            AfterDiscountNoneTaxAmount = 17,
        }
    }
}
