/*
 * Groups slip-related enums: slip kinds, detail name types, a display flag, customer and supplier
 * flags, and a dialog result code. Every member has an explicit value, so reordering members
 * changes no number. Some NameType members are defined by casts from ProjectSlipEnum and
 * PurchaseSlipEnum members, so their values move whenever those members change.
 */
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
            /// 伝票明細からの品目登録（品目登録画面へ処理区分として渡す。0はSystemSettingEnum.ProcessingEnum.Insertと同じ）
            /// </summary>
            [EnumDisplayName("伝票")]
            SLIP = 0,

            /// <summary>
            /// The slip kinds are set explicitly starting at 1, so reordering members keeps their
            /// numbers. default(Type) is 0, which is SLIP, not a slip kind.
            /// </summary>
            [EnumDisplayName("案件：見積書")]
            estimate = 1,

            /// <summary>
            /// Within this enum, kinds 1 to 12 carry labels prefixed 案件 and 13 to 15 carry 購買, so a
            /// value above 12 is a purchasing slip kind.
            /// </summary>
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
            /// cost4 (10) follows cost1 to cost3 in numbering, but its label names per-line cost
            /// entry rather than a fourth cost sheet.
            /// </summary>
            [EnumDisplayName("案件：行単位原価入力")]
            cost4 = 10,

            [EnumDisplayName("案件：送付状")]
            ProSubmitLatter = 11,

            [EnumDisplayName("案件：発注履歴")]
            OrderHistory = 12,

            [EnumDisplayName("購買：発注書")]
            BuyPurchaseOrder = 13,

            [EnumDisplayName("購買：仕入書")]
            BuyStockingDoc = 14,

            [EnumDisplayName("購買：送付状")]
            BuySubmitLatter = 15,
        }

        /// <summary>
        /// 品名区分（明細のname_type）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum NameType
        {
            /// <summary>
            /// 通常品目 takes whatever value ProjectSlipEnum.ItemCategory.Detail has, so changing that
            /// member changes this one too.
            /// </summary>
            [EnumDisplayName("通常品目")]
            通常品目 = (int)ProjectSlipEnum.ItemCategory.Detail,

            /// <summary>
            /// 名称区分3:NP。NP・NPNP・NPExpは購買伝票の値引・注釈・改ページ行（PurchaseSlipEnum.ItemCategoryと同じ値）
            /// </summary>
            [EnumDisplayName("NP")]
            NP = (int)PurchaseSlipEnum.ItemCategory.Discount,

            [EnumDisplayName("NPNP")]
            NPNP = (int)PurchaseSlipEnum.ItemCategory.Annotation,

            [EnumDisplayName("NPExp")]
            NPExp = (int)PurchaseSlipEnum.ItemCategory.PageBreak,

            /// <summary>
            /// 見出行（7～11）
            /// </summary>
            [EnumDisplayName("手入力見出")]
            手入力見出 = 7,

            /// <summary>
            /// C# accepts duplicate enum values, so the compiler would not report a cast member
            /// above that equalled one of the literals 7 to 12.
            /// </summary>
            [EnumDisplayName("粗利対象外")]
            粗利対象外 = 8,

            [EnumDisplayName("原価対象外")]
            原価対象外 = 9,

            [EnumDisplayName("粗利対象見出")]
            粗利対象見出 = 10,

            [EnumDisplayName("原価対象見出")]
            原価対象見出 = 11,

            /// <summary>
            /// 付随経費（交通費の行と同じ12）
            /// </summary>
            [EnumDisplayName("不随経費")]
            不随経費 = 12,
        }

        /// <summary>
        /// 表示フラグ（明細のdisplay_flag）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DisplayFlag
        {
            /// <summary>
            /// 有効 is 1, so default(DisplayFlag), which is 0, matches no named member.
            /// </summary>
            [EnumDisplayName("有効")]
            有効 = 1,
        }

        /// <summary>
        /// 得意先フラグ（取引先のcustomer_flag）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CustomerFlags
        {
            /// <summary>
            /// isNotCustomer is 0, which is also the value of default(CustomerFlags).
            /// </summary>
            [EnumDisplayName("得意先以外")]
            isNotCustomer = 0,
        }

        /// <summary>
        /// 仕入先フラグ（取引先のsupplier_flag）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SupplierFlags
        {
            /// <summary>
            /// default(SupplierFlags) is 0, which has no name here.
            /// </summary>
            [EnumDisplayName("仕入先")]
            isSupplier = 1,
        }

        // 名称検索ダイアログの戻り値（SystemSettingEnum.ReturnTypeと同じ数値）
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DialogResult
        {
            [EnumDisplayName("OK")]
            OK = 0,
            /// <summary>
            /// OK is 0, so default(DialogResult) reads as OK; the values 1 to 8 have no name.
            /// </summary>
            [EnumDisplayName("キャンセル")]
            Cancel = 9,
        }
    }
}
