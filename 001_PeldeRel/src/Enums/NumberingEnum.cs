/*
 * Holds the enums that describe a numbering setting: which number or code is issued (Type), the
 * pattern of the generated value (Rules) and whether extra text is attached before or after it
 * (Conjunction). Each enum is registered with EnumDisplayNameConverter and keeps its own
 * numbering.
 */
using System;
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 採番処理Enum
    /// </summary>
    public static class NumberingEnum
    {
        /// <summary>
        /// 種別
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Type
        {
            [EnumDisplayName("案件No")]
            ProjectNo = 1,

            [EnumDisplayName("購買No")]
            PurchasingNo = 2,

            [EnumDisplayName("入金No")]
            DepositNo = 3,

            [EnumDisplayName("出金No")]
            WithdrawalNo = 4,

            [EnumDisplayName("取引先コード")]
            ClientCode = 5,

            [EnumDisplayName("物件コード")]
            PropertyCode = 6,
            
            [EnumDisplayName("請求No")]
            BillingNo = 7,
            
            [EnumDisplayName("支払No")]
            PaymentNo = 8,

            [EnumDisplayName("自社品番")]
            ProductCode = 9,
        }

        /// <summary>
        /// 規則
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Rules
        {
            /// <summary>
            /// The display texts describe the patterns: a plain sequence, YY followed by the
            /// sequence, or YY and MM followed by the sequence.
            /// </summary>
            [EnumDisplayName("連番")]
            Seq = 1,

            [EnumDisplayName("YY＋連番")]
            YYSeq = 2,

            [EnumDisplayName("YY＋MM＋連番")]
            YYMMSeq = 3,
        }

        /// <summary>
        /// 接続詞
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Conjunction
        {
            /// <summary>
            /// Conjunction starts at 0 with None, so an unset (default) value of this enum is None.
            /// This differs from Type and Rules, whose default 0 matches no member.
            /// </summary>
            [EnumDisplayName("なし")]
            None = 0,

            [EnumDisplayName("接頭辞")]
            Prefix = 1,

            [EnumDisplayName("接尾辞")]
            Suffix = 2,
        }
    }
}
