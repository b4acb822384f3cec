using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 諸掛・割戻関連Enum
    /// </summary>
    public static class ClosingreasonEnum
    {
        /// <summary>
        /// 明細の品名区分（name_type。PurchaseSlipEnum.ItemCategoryと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum NameType
        {
            // 3:諸掛/割戻（金額のみ入力する行）
            [EnumDisplayName("諸掛/割戻")]
            N3_Amount = (int)PurchaseSlipEnum.ItemCategory.Discount,
        }
    }
}
