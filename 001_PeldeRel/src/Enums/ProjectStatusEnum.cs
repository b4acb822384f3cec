/*
 * Gives display names to the five project states. Each number is borrowed from
 * ProjectSlipEnum.Status, so casting between the two enums keeps the meaning.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 案件状態Enum
    /// </summary>
    public static class ProjectStatusEnum
    {
        /// <summary>
        /// 案件の状態（ProjectSlipEnum.Statusと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Status
        {
            [EnumDisplayName("見積中")]
            Quotation = (int)ProjectSlipEnum.Status.Estimating,

            [EnumDisplayName("見積破棄")]
            Discard = (int)ProjectSlipEnum.Status.Discard,

            [EnumDisplayName("受注")]
            Order = (int)ProjectSlipEnum.Status.OrdersReceived,

            /// <summary>
            /// Failure reuses the StOrder number, so comparisons against either enum see the same
            /// integer.
            /// </summary>
            [EnumDisplayName("失注")]
            Failure = (int)ProjectSlipEnum.Status.StOrder,

            [EnumDisplayName("売上")]
            Sales = (int)ProjectSlipEnum.Status.Ceeds,
        }
    }
}
