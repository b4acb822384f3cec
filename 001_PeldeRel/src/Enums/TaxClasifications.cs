using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 消費税区分（TaxRelatedEnum.TaxKbnと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum TaxClasifications
    {
        // 外税
        [EnumDisplayName("外税")]
        External = (int)TaxRelatedEnum.TaxKbn.Excluded,
    }
}
