/*
 * Defines the row kinds and states of purchase slips. Status also adds alias names and range
 * bounds that share the values of its base members. Both enums are registered with
 * EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 購買伝票Enum
    /// </summary>
    public static class PurchaseSlipEnum
    {
        /// <summary>
        /// 見積区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ItemCategory
        {
            /// <summary>
            /// Reuses the numbers of ProjectSlipEnum.ItemCategory for detail (0), discount (3),
            /// annotation (5) and page break (6), and has no members for the other row kinds.
            /// </summary>
            [EnumDisplayName("明細")]
            Detail = 0,

            [EnumDisplayName("値引")]
            Discount = 3,

            [EnumDisplayName("注釈")]
            Annotation = 5,

            [EnumDisplayName("改ページ")]
            PageBreak = 6,
        }

        /// <summary>
        /// 状態
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Status
        {
            /// <summary>
            /// Order (1) and Ordered (2) are separate stored states.
            /// </summary>
            /// <summary>
            /// ステータス未設定
            /// </summary>
            [EnumDisplayName("")]
            None = 0,

            [EnumDisplayName("発注")]
            Order = 1,

            [EnumDisplayName("発注済")]
            Ordered = 2,

            [EnumDisplayName("発注破棄")]
            Discard = 3,

            [EnumDisplayName("仕入")]
            Purchasing = 4,

            /// <summary>
            /// 購買一覧の状態チェックボックス（発注済・発注完了・発注破棄・仕入完了）に対応する別名。
            /// 表示名は元の値と同じ。
            /// </summary>
            [EnumDisplayName("発注")]
            発注済 = Order,

            /// <summary>
            /// Each alias has the same value as a base member, so 発注完了 equals Ordered (2). Alias
            /// names sit one step away from their display texts; for example, 発注済 is Order (1) and
            /// is displayed as 発注.
            /// </summary>
            [EnumDisplayName("発注済")]
            発注完了 = Ordered,

            [EnumDisplayName("発注破棄")]
            発注破棄 = Discard,

            [EnumDisplayName("仕入")]
            仕入完了 = Purchasing,

            /// <summary>
            /// 設定されている状態の最小値・最大値（コピーできる伝票の状態）
            /// </summary>
            [EnumDisplayName("発注")]
            MIN_STATUS = Order,

            /// <summary>
            /// MIN_STATUS equals Order (1) and MAX_STATUS equals Purchasing (4). A check between
            /// the two bounds accepts 1 to 4 and excludes None (0).
            /// </summary>
            [EnumDisplayName("仕入")]
            MAX_STATUS = Purchasing,
        }
    }
}
