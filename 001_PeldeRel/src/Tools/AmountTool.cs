/*
 * Decimal arithmetic for amounts: rounding to a 1, 10 or 100 yen unit by ceiling, floor or
 * half-away-from-zero, and working out a discount from a target gross profit rate or from a markup
 * rate. A null input gives 0 from the rounding method and null from the discount methods.
 */
using PeldeRel.Enums;
using System;
using System.ComponentModel;

namespace PeldeRel.Tools
{
    /// <summary>
    /// 金額計算（端数処理・値引額）
    /// </summary>
    public static class AmountTool
    {
        /// <summary>
        /// 金額端数単位（TaxRelatedEnum.AmountRoundDigitsと同じ値）
        /// </summary>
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

        /// <summary>
        /// 金額を端数単位で端数処理した値を返します。
        /// </summary>
        /// <param name="amount">金額</param>
        /// <param name="roundingFractional">端数単位（1：1円, 2：10円, 3：100円。それ以外は端数処理なし）</param>
        /// <param name="fractionalProcessing">端数処理（1：切上, 2：切捨, それ以外：四捨五入）</param>
        /// <returns>端数処理した値（nullの場合は0を返す）</returns>
        public static decimal RoundTheAmount(decimal? amount, byte roundingFractional, byte fractionalProcessing)
        {
            if (amount == null)
            {
                return 0M;
            }

            decimal unit;
            // The byte is cast straight to the enum, so only 1, 2 and 3 pick a unit. Zero or any
            // other value returns the amount with no rounding.
            switch ((AmountRoundDigits)roundingFractional)
            {
                case AmountRoundDigits.OneYenUnit:
                    unit = 1M;
                    break;
                case AmountRoundDigits.TenYenUnit:
                    unit = 10M;
                    break;
                case AmountRoundDigits.HundredYenUnit:
                    unit = 100M;
                    break;
                default:
                    return (decimal)amount;
            }

            // Dividing by the unit moves the rounding point. With the 10 yen unit, 1234 becomes
            // 123.4: floor gives 1230, ceiling 1240, and the default rounding 1230. 1235 gives
            // 1240, because midpoints round away from zero.
            decimal value = (decimal)amount / unit;
            switch (fractionalProcessing)
            {
                case 1:
                    value = Math.Ceiling(value);
                    break;
                case 2:
                    value = Math.Floor(value);
                    break;
                default:
                    value = Math.Round(value, MidpointRounding.AwayFromZero);
                    break;
            }
            return value * unit;
        }

        /// <summary>
        /// 指定した粗利率になる値引額を返します。
        /// （明細金額 - 値引額 - 原価）/（明細金額 - 値引額）= 粗利率
        /// </summary>
        /// <param name="detailAmount">明細金額</param>
        /// <param name="costAmount">原価</param>
        /// <param name="grossProfitRate">粗利率（%）</param>
        /// <returns>値引額（端数処理前）</returns>
        public static decimal? DiscountAmountFromGrossProfit(decimal? detailAmount, decimal? costAmount, double? grossProfitRate)
        {
            if (detailAmount == null || costAmount == null || grossProfitRate == null)
            {
                return null;
            }
            // Division binds before subtraction, so this is detail minus cost/(1 - rate/100).
            // Detail 1000, cost 600 and rate 25 give 1000 - 800 = 200, and (1000-200-600)/800 is
            // 25%. A rate of exactly 100 makes the divisor zero and throws DivideByZeroException.
            return detailAmount - costAmount / (1M - (decimal)grossProfitRate / 100M);
        }

        /// <summary>
        /// 値引後の金額が明細金額の掛率になる値引額を返します。
        /// </summary>
        /// <param name="detailAmount">明細金額</param>
        /// <param name="markupRate">掛率（%）</param>
        /// <returns>値引額（端数処理前）</returns>
        public static decimal? DiscountAmountFromMarkupRate(decimal? detailAmount, double? markupRate)
        {
            if (detailAmount == null || markupRate == null)
            {
                return null;
            }
            // Detail 1000 at 80% gives a discount of 1000 * 0.2 = 200, which leaves 800. A rate of
            // 100 gives no discount, and 0 discounts the whole amount.
            return detailAmount * (1M - (decimal)markupRate / 100M);
        }
    }
}
