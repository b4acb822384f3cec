using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 金額端数処理（TaxRelatedEnum.AmountRoundingと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MonetaryFractionals
    {
        // 切り捨て
        [EnumDisplayName("切り捨て")]
        RoundDown = (int)TaxRelatedEnum.AmountRounding.RoundDown,
    }
}
