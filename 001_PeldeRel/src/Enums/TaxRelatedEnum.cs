using System.ComponentModel;

namespace PeldeRel.Enums
{
    // 消費税率関連
    public static class TaxRelatedEnum
    {
        // 金額端数単位
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum AmountRoundDigits
        {
            // 1円
            [EnumDisplayName("1円単位")]
            OneYenUnit = 1,

            // 10円
            [EnumDisplayName("10円単位")]
            TenYenUnit,

            // 100円
            [EnumDisplayName("100円単位")]
            HundredYenUnit
        }

        // 消費税率区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxKbn
        {
            // 内税
            [EnumDisplayName("内税")]
            Included = 1,

            // 外税
            [EnumDisplayName("外税")]
            Excluded,

            //非課税
            [EnumDisplayName("非課税")]
            NonTaxable
        }

        // 金額端数区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum AmountRounding
        {
            // 切り上げ
            [EnumDisplayName("切り上げ")]
            RoundUp = 1,

            // 切り捨て
            [EnumDisplayName("切り捨て")]
            RoundDown,

            // 四捨五入
            [EnumDisplayName("四捨五入")]
            RoundHalfUp
        }

        // 消費税端数区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxRounding
        {
            // 切り上げ
            [EnumDisplayName("切り上げ")]
            RoundUp = 1,

            // 切り捨て
            [EnumDisplayName("切り捨て")]
            RoundDown,

            // 四捨五入
            [EnumDisplayName("四捨五入")]
            RoundHalfUp
        }

        // 請求時消費税計算区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxationUnit
        {
            // 明細単位
            [EnumDisplayName("明細単位")]
            DetailUnit = 1,

            // 伝票単位
            [EnumDisplayName("伝票単位")]
            SlipUnit,

            // 請求単位
            [EnumDisplayName("請求単位")]
            BillingUnit
        }

        /// <summary>
        /// 明細の品名区分（name_type）のうち、消費税・粗利集計で区別する行（ProjectSlipEnum.ItemCategoryと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum NameType
        {
            // 明細
            [EnumDisplayName("明細")]
            EXPENSES = (int)ProjectSlipEnum.ItemCategory.Detail,

            // 見出小計
            [EnumDisplayName("見出小計")]
            DETAIL = (int)ProjectSlipEnum.ItemCategory.Subtotal,

            // 値引（差し引く行）
            [EnumDisplayName("値引")]
            Header = (int)ProjectSlipEnum.ItemCategory.Discount,

            // 値引後小計
            [EnumDisplayName("値引後小計")]
            ACCESSORY = (int)ProjectSlipEnum.ItemCategory.SubtotalAfterDiscount,
        }

        // 仕入時消費税計算区分
        public enum sTaxationUnit
        {
            // 明細単位
            [EnumDisplayName("明細単位")]
            DetailUnit = 1,


            // 伝票単位
            [EnumDisplayName("伝票単位")]
            SlipUnit,

            // 支払単位
            [EnumDisplayName("支払単位")]
            BillingUnit
        }
    }
}
