using System.ComponentModel;

namespace PeldeRel.Enums
{
    // 伝票種別
    public static class SlipEnum
    {
        // 伝票種別
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Type
        {
            /// <summary>
            /// Every value is set explicitly starting at 1, so reordering members keeps their
            /// numbers. default(Type) is 0, which names no member.
            /// </summary>
            [EnumDisplayName("案件：見積書")]
            estimate = 1,

            [EnumDisplayName("案件：受注請書")]
            sale = 2,

            [EnumDisplayName("案件：前受金請求書")]
            advance = 3,

            [EnumDisplayName("案件：仮売上請求書")]
            temporary = 4,

            [EnumDisplayName("案件：請求書")]
            invoice = 5,

            [EnumDisplayName("案件：発注書")]
            order = 6,

            [EnumDisplayName("案件：原価1")]
            cost1 = 7,

            [EnumDisplayName("案件：原価2")]
            cost2 = 8,

            [EnumDisplayName("案件：原価3")]
            cost3 = 9,

            /// <summary>
            /// cost4 is labelled 行単位原価入力, not 原価4, even though it continues cost1 to cost3.
            /// </summary>
            [EnumDisplayName("案件：行単位原価入力")]
            cost4 = 10,

            [EnumDisplayName("案件：送付状")]
            ProSubmitLatter = 11,

            [EnumDisplayName("案件：発注履歴")]
            OrderHistory = 12,

            /// <summary>
            /// The purchase slips continue the numbering at 13 rather than restarting at 1, so
            /// every slip kind has a distinct number.
            /// </summary>
            [EnumDisplayName("購買：発注書")]
            BuyPurchaseOrder = 13,

            [EnumDisplayName("購買：仕入書")]
            BuyStockingDoc = 14,

            [EnumDisplayName("購買：送付状")]
            BuySubmitLatter = 15,
        }

        // 名称検索ダイアログの戻り値（SystemSettingEnum.ReturnTypeと同じ数値）
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DialogResult
        {
            [EnumDisplayName("OK")]
            OK = 0,
            [EnumDisplayName("キャンセル")]
            Cancel = 9,
        }
    }
}
