using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 原価明細の仕入フラグ（product_purchase_flag）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ProductPurchaseFlagEnum
    {
        // 1:確定のみ
        [EnumDisplayName("確定")]
        Kakutei = 1,
    }
}
