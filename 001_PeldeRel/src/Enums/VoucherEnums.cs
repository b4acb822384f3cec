/*
 * Re-exposes the heading kinds of a detail line's name_type under report display names. Each
 * number is cast from ProjectSlipEnum.ItemCategory, so report code compares directly with stored
 * values.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票出力Enum
    /// </summary>
    public static class VoucherEnums
    {
        /// <summary>
        /// 明細の品名区分（name_type）のうち見出の行（ProjectSlipEnum.ItemCategoryと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ClassificationEnum
        {
            [EnumDisplayName("見出累計")]
            HeadingTotal = (int)ProjectSlipEnum.ItemCategory.HeadingSubtotal,

            [EnumDisplayName("見出")]
            Heading = (int)ProjectSlipEnum.ItemCategory.Heading,

            /// <summary>
            /// The member numbers are offset from the source names: Heading1 is the page-break
            /// heading, and Heading2 to Heading4 are ranks 1 to 3.
            /// </summary>
            [EnumDisplayName("見出改")]
            Heading1 = (int)ProjectSlipEnum.ItemCategory.HeadingPageBreak,

            [EnumDisplayName("見出階層１")]
            Heading2 = (int)ProjectSlipEnum.ItemCategory.HeadingRank1,

            [EnumDisplayName("見出階層２")]
            Heading3 = (int)ProjectSlipEnum.ItemCategory.HeadingRank2,

            [EnumDisplayName("見出階層３")]
            Heading4 = (int)ProjectSlipEnum.ItemCategory.HeadingRank3,
        }
    }
}
