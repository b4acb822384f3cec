using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 端数処理位置（TaxRelatedEnum.AmountRoundDigitsと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum Fractionals
    {
        // 3桁目（100円単位）
        [EnumDisplayName("100円単位")]
        ThreeDigits = (int)TaxRelatedEnum.AmountRoundDigits.HundredYenUnit,
    }
}
