/*
 * Names the two supplier types for display. Each number comes from SupplierRelatedEnum.Type, so a
 * cast between the two enums keeps the same value.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 取引先種別（supplier_type。SupplierRelatedEnum.Typeと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum SupplierType
    {
        [EnumDisplayName("継続")]
        Continuation = (int)SupplierRelatedEnum.Type.Continuation,

        [EnumDisplayName("一見")]
        Glimpse = (int)SupplierRelatedEnum.Type.Glimpse,
    }
}
