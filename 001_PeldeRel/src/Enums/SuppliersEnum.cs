using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 取引先マスタEnum
    /// </summary>
    public static class SuppliersEnum
    {
        /// <summary>
        /// 消費税区分（c_tax_classification・s_tax_classification。TaxRelatedEnum.TaxKbnと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxClassification
        {
            // 非課税
            [EnumDisplayName("非課税")]
            NotTaxable = (int)TaxRelatedEnum.TaxKbn.NonTaxable,
        }

        /// <summary>
        /// 課税単位（TaxRelatedEnum.TaxationUnitと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxableUnit
        {
            // 請求明細
            [EnumDisplayName("明細単位")]
            BillDetail = (int)TaxRelatedEnum.TaxationUnit.DetailUnit,
        }
    }
}
