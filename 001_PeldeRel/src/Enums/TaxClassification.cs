using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 伝票の消費税区分（c_tax_classification。TaxRelatedEnum.TaxKbnと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum TaxClassification
    {
        // 消費税無し
        [EnumDisplayName("非課税")]
        Untaxed = (int)TaxRelatedEnum.TaxKbn.NonTaxable,
    }
}
