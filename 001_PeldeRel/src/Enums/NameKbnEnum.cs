/*
 * Groups the name category codes for several master lists under one static class: system items,
 * customer-related items, headings and aggregation categories. Each nested enum is numbered from 1
 * on its own and is registered with EnumDisplayNameConverter. The same integer therefore means
 * something different depending on which enum it is read as; for example, 2 is Unit in
 * SystemRelated but ClientRank in CustomerRelated.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 名称区分Enum
    /// </summary>
    public static class NameKbnEnum
    {
        /// <summary>
        /// システム関連の区分値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SystemRelated
        {
            /// <summary>
            /// Values 1 to 5 run without gaps, and there is no zero member, so
            /// default(SystemRelated) matches no member.
            /// </summary>
            [EnumDisplayName("メーカー")]
            Maker = 1, // メーカー

            [EnumDisplayName("単位")]
            Unit = 2, // 単位

            [EnumDisplayName("取引条件")]
            TradeCondition = 3, // 取引条件

            [EnumDisplayName("失注理由")]
            FailureCause = 4, // 失注理由

            [EnumDisplayName("受注キャンセル")]
            OrderCancel = 5, // 受注キャンセル
        }

        /// <summary>
        /// 顧客関連マスタの区分値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CustomerRelated
        {
            [EnumDisplayName("情報源")]
            InfoSource = 1, // 情報源

            [EnumDisplayName("取引先ランク")]
            ClientRank = 2, // 取引先ランク

            /// <summary>
            /// The five customer attribute items take the values 3 to 7, so AttributeItemN has the
            /// value N + 2: AttributeItem1 = 3, AttributeItem5 = 7.
            /// </summary>
            [EnumDisplayName("顧客属性項目１")]
            AttributeItem1 = 3, // 顧客属性項目１

            [EnumDisplayName("顧客属性項目２")]
            AttributeItem2 = 4, // 顧客属性項目２

            [EnumDisplayName("顧客属性項目３")]
            AttributeItem3 = 5, // 顧客属性項目３

            [EnumDisplayName("顧客属性項目４")]
            AttributeItem4 = 6, // 顧客属性項目４

            [EnumDisplayName("顧客属性項目５")]
            AttributeItem5 = 7, // 顧客属性項目５
        }

        /// <summary>
        /// 見出関連の区分値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Heading
        {
            /// <summary>
            /// Heading has a single member, value 1.
            /// </summary>
            [EnumDisplayName("工事")]
            ConstructionType = 1, //  1	工事
        }
        
        /// <summary>
        /// 集計区分の区分値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum AggregateKubun
        {
            /// <summary>
            /// Values 1 to 4 are the four slip header categories and 5 to 6 the two product master
            /// categories, so ProductMasterN has the value N + 4.
            /// </summary>
            [EnumDisplayName("伝票ヘッダ集計区分１")]
            SlipHeader1 = 1, //  伝票ヘッダ集計区分１
            [EnumDisplayName("伝票ヘッダ集計区分２")]
            SlipHeader2 = 2, //  伝票ヘッダ集計区分２
            [EnumDisplayName("伝票ヘッダ集計区分３")]
            SlipHeader3 = 3, //  伝票ヘッダ集計区分３
            [EnumDisplayName("伝票ヘッダ集計区分４")]
            SlipHeader4 = 4, //  伝票ヘッダ集計区分４
            [EnumDisplayName("商品マスタ集計区分１")]
            ProductMaster1 = 5, //  商品マスタ集計区分１
            [EnumDisplayName("商品マスタ集計区分２")]
            ProductMaster2 = 6, //  商品マスタ集計区分２

        }
    }
}
