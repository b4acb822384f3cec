using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 区分値Enum
    /// </summary>
    public static class LowLevelCodeEnum
    {
        /// <summary>
        /// 購買伝票の進捗状態（PurchaseSlipEnum.Statusと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PurchaseOrderProgressStatus
        {
            // 仕入（仕入先の初回残高が要る）
            [EnumDisplayName("仕入")]
            InitialStock = (int)PurchaseSlipEnum.Status.Purchasing,
        }
    }
}
