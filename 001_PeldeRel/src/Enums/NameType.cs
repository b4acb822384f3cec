/*
 * Item-type codes for slip detail rows, each number taken from ProjectSlipEnum.ItemCategory except
 * Blank at -1, with labels shown through EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 伝票明細の品名区分（明細のname_type。ProjectSlipEnum.ItemCategoryと同じ値、空行は-1）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum NameType
    {
        /// <summary>
        /// 空行
        /// </summary>
        [EnumDisplayName("")]
        Blank = -1,

        /// <summary>
        /// 明細（通常品）。DetailsItem・Productは同じ値の別名
        /// </summary>
        [EnumDisplayName("明細")]
        Detail = (int)ProjectSlipEnum.ItemCategory.Detail,

        /// <summary>
        /// An alias with the same number as Detail; ToString or Enum.GetName may return any of the
        /// three names for that number, so compare values, not names.
        /// </summary>
        [EnumDisplayName("明細")]
        DetailsItem = Detail,

        [EnumDisplayName("明細")]
        Product = Detail,

        /// <summary>
        /// 見出小計
        /// </summary>
        [EnumDisplayName("見出小計")]
        DetailsSubtotal = (int)ProjectSlipEnum.ItemCategory.Subtotal,

        /// <summary>
        /// 値引
        /// </summary>
        [EnumDisplayName("値引")]
        Discount = (int)ProjectSlipEnum.ItemCategory.Discount,

        /// <summary>
        /// 値引後小計
        /// </summary>
        [EnumDisplayName("値引後小計")]
        DetailsSubtotalDiscount = (int)ProjectSlipEnum.ItemCategory.SubtotalAfterDiscount,

        /// <summary>
        /// 注釈
        /// </summary>
        [EnumDisplayName("注釈")]
        Remark = (int)ProjectSlipEnum.ItemCategory.Annotation,
    }
}
