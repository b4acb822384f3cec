/*
 * Defines the enums for project slips: the cost tabs, the kind of each detail row, the legal
 * welfare cost output patterns, the slip status, the document tabs and the lock flag. Every enum
 * is nested in the static class and registered with EnumDisplayNameConverter. Status and
 * ItemCategory here are separate types from those in PurchaseSlipEnum, even where member names and
 * values match.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 案件伝票Enum
    /// </summary>
    public static class ProjectSlipEnum
    {
        /// <summary>
        /// 原価タブID
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CostTab
        {
            /// <summary>
            /// The member names Tab1 to Tab3 only number the tabs. The display text says which cost
            /// each tab holds: materials, work or other expenses.
            /// </summary>
            [EnumDisplayName("材料原価")]
            Tab1 = 1,

            [EnumDisplayName("作業原価")]
            Tab2 = 2,

            [EnumDisplayName("その他経費")]
            Tab3 = 3,
        }

        /// <summary>
        /// 明細項目区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ItemCategory
        {
            /// <summary>
            /// Detail is 0, so a default ItemCategory is a plain detail row. The other row kinds
            /// take 1 to 15.
            /// </summary>
            [EnumDisplayName("明細")]
            Detail = 0,

            [EnumDisplayName("見出小計")]
            Subtotal = 1,

            /// <summary>
            /// Member names and display texts do not pair one to one. Subtotal (1) shows 見出小計,
            /// HeadingSubtotal (2) shows 見出累計 and SubtotalNew (15) shows 小計, so rows must be
            /// matched by value.
            /// </summary>
            [EnumDisplayName("見出累計")]
            HeadingSubtotal = 2,

            [EnumDisplayName("値引")]
            Discount = 3,

            [EnumDisplayName("値引後小計")]
            SubtotalAfterDiscount = 4,

            [EnumDisplayName("注釈")]
            Annotation = 5,

            [EnumDisplayName("改ページ")]
            PageBreak = 6,

            [EnumDisplayName("見出")]
            Heading = 7,

            [EnumDisplayName("見出改")]
            HeadingPageBreak = 8,

            /// <summary>
            /// HeadingRank1 to HeadingRank3 (9 to 11) are three heading levels. They are followed
            /// by three total row kinds, HierarchyTotal, HierarchySubTotal and HierarchyAllTotal
            /// (12 to 14).
            /// </summary>
            [EnumDisplayName("見出階層１")]
            HeadingRank1 = 9,

            [EnumDisplayName("見出階層２")]
            HeadingRank2 = 10,

            [EnumDisplayName("見出階層３")]
            HeadingRank3 = 11,

            [EnumDisplayName("階層計")]
            HierarchyTotal = 12,

            [EnumDisplayName("中計")]
            HierarchySubTotal = 13,

            [EnumDisplayName("合計")]
            HierarchyAllTotal = 14,

            [EnumDisplayName("小計")]
            SubtotalNew = 15,

        }

        /// <summary>
        /// 法定福利費出力パターン
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LegalBenefitsPattern
        {
            /// <summary>
            /// A to C take 1 to 3 and there is no zero member, so default(LegalBenefitsPattern) is
            /// none of them.
            /// </summary>
            [EnumDisplayName("Aパターン")]
            A = 1,

            [EnumDisplayName("Bパターン")]
            B = 2,

            [EnumDisplayName("Cパターン")]
            C = 3,
        }
        
        /// <summary>
        /// 状態
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Status
        {
            /// <summary>
            /// Status numbers are stored, so the order 1 to 5 does not have to be the order of the
            /// workflow.
            /// </summary>
            /// <summary>
            /// 待機中（ステータス未設定）
            /// </summary>
            [EnumDisplayName("")]
            Waitting = 0,

            /// <summary>
            /// Estimating through Ceeds take 1 to 5. The value 0 belongs to both Waitting and All.
            /// Converting 0 back to a name therefore cannot tell which one was meant, and both
            /// carry the same empty display text.
            /// </summary>
            [EnumDisplayName("見積中")]
            Estimating = 1,

            [EnumDisplayName("見積破棄")]
            Discard = 2,

            [EnumDisplayName("受注")]
            OrdersReceived = 3,

            [EnumDisplayName("失注")]
            StOrder = 4,

            [EnumDisplayName("売上")]
            Ceeds = 5,

            /// <summary>
            /// 検索条件の全て（状態で絞らない。Waittingと同じ0）
            /// </summary>
            [EnumDisplayName("")]
            All = Waitting,
        }
        
        /// <summary>
        /// 案件伝票タブ
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TabID
        {
            /// <summary>
            /// 見積書
            /// </summary>
            [EnumDisplayName("見積書")]
            Estimates = 1,

            /// <summary>
            /// 受注請書
            /// </summary>
            [EnumDisplayName("受注請書")]
            Order = 2,

            /// <summary>
            /// 前受金請求書
            /// </summary>
            [EnumDisplayName("前受金請求書")]
            AdvanceBill = 3,

            /// <summary>
            /// 仮売上請求書
            /// </summary>
            [EnumDisplayName("仮売上請求書")]
            TemporarySales = 4,

            /// <summary>
            /// 請求書
            /// </summary>
            [EnumDisplayName("請求書")]
            BillingSpecification = 5,

            /// <summary>
            /// 発注書
            /// </summary>
            [EnumDisplayName("発注書")]
            PurchaseOrder = 6,

            /// <summary>
            /// 原価書１
            /// </summary>
            [EnumDisplayName("原価書１")]
            CostForm1 = 7,

            /// <summary>
            /// 原価書２
            /// </summary>
            [EnumDisplayName("原価書２")]
            CostForm2 = 8,

            /// <summary>
            /// 原価書３
            /// </summary>
            [EnumDisplayName("原価書３")]
            CostForm3 = 9,

            /// <summary>
            /// 送付状
            /// </summary>
            [EnumDisplayName("送付状")]
            SubmissionLetter = 10,
        }

        /// <summary>
        /// ロックフラグ（lock_flag）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LockFlag
        {
            /// <summary>
            /// Maps the stored 0 and 1 to No and Yes. Any other stored number has no member.
            /// </summary>
            [EnumDisplayName("なし")]
            No = 0,
            [EnumDisplayName("ロック")]
            Yes = 1,
        }
    }
}
