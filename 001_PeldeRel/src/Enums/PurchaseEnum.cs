using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 購買関連Enum
    /// </summary>
    public static class PurchaseEnum
    {
        /// <summary>
        /// 購買伝票の表示区分（PurchaseSlipEnum.Statusと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PurchaseSlipDisplayKbn
        {
            // 仕入書を表示（支払締の対象）
            [EnumDisplayName("仕入")]
            Display = (int)PurchaseSlipEnum.Status.Purchasing,
        }
    }
}
