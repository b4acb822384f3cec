/*
 * A single detail item value, equal to ProjectSlipEnum.ItemCategory.Detail and labeled like
 * NameType.Detail.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 明細の品名区分（name_type）。この値以下の行が通常の明細行
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum NameTypeEnum
    {
        [EnumDisplayName("明細")]
        Normal = (int)ProjectSlipEnum.ItemCategory.Detail,
    }
}
