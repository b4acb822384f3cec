// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the number display fields of
// NumberCellType. They hold their settings; NumberCellType uses them to build a cell's text.
using System;
using System.Globalization;

namespace GrapeCity.Windows.SpreadGrid.Editors
{
    /// <summary>
    /// 数値セルの表示形式（整数部・小数部・符号）
    /// </summary>
    public class NumberFieldSet
    {
        public NumberFieldSet()
        {
        }

        /// <summary>
        /// 書式文字列から作成します。先頭の数値書式（例："###,##0.##"）の後ろに、
        /// カンマ区切りで符号の書式が続きます（例：",,,-,"）。
        /// </summary>
        public NumberFieldSet(string pattern)
        {
            // The number part ends where the first empty field (",,") starts; what follows are the
            // sign fields: positive prefix, positive suffix, negative prefix, negative suffix.
            int end = pattern.IndexOf(",,", StringComparison.Ordinal);
            string number = end < 0 ? pattern : pattern.Substring(0, end);
            string[] signs = end < 0 ? new string[0] : pattern.Substring(end + 1).Split(',');

            int point = number.IndexOf('.');
            string integer = point < 0 ? number : number.Substring(0, point);
            string fraction = point < 0 ? "" : number.Substring(point + 1);
            IntegerPart = new NumberIntegerPartField
            {
                MinDigits = integer.Length - integer.Replace("0", "").Length,
                MaxDigits = integer.Replace(",", "").Length,
                UsesGroupSeparator = integer.Contains(","),
            };
            DecimalPart = new NumberDecimalPartField
            {
                MinDigits = fraction.Length - fraction.Replace("0", "").Length,
                MaxDigits = fraction.Length,
            };
            SignPrefix = new NumberSignField
            {
                PositivePattern = signs.Length > 0 ? signs[0] : "",
                NegativePattern = signs.Length > 2 ? signs[2] : "-",
            };
            SignSuffix = new NumberSignSuffixField
            {
                PositivePattern = signs.Length > 1 ? signs[1] : "",
                NegativePattern = signs.Length > 3 ? signs[3] : "",
            };
        }

        /// <summary>整数部</summary>
        public NumberIntegerPartField IntegerPart { get; set; }

        /// <summary>小数部</summary>
        public NumberDecimalPartField DecimalPart { get; set; }

        /// <summary>符号（前）</summary>
        internal NumberSignField SignPrefix { get; set; }

        /// <summary>符号（後）</summary>
        public NumberSignField SignSuffix { get; set; }

        /// <summary>
        /// 値をこの書式の表示文字列にします。
        /// </summary>
        internal string Format(decimal value)
        {
            bool negative = value < 0;
            decimal abs = Math.Abs(value);
            int maxDecimals = DecimalPart?.MaxDigits ?? 0;
            int minDecimals = DecimalPart?.MinDigits ?? 0;
            int minIntegers = IntegerPart?.MinDigits ?? 1;
            bool group = IntegerPart?.UsesGroupSeparator ?? false;

            string format = (group ? "#," : "") + new string('#', Math.Max(0, 1 - minIntegers)) + new string('0', minIntegers);
            if (maxDecimals > 0)
            {
                format += "." + new string('0', minDecimals) + new string('#', Math.Max(0, maxDecimals - minDecimals));
            }

            string digits = abs.ToString(format, CultureInfo.InvariantCulture);
            if (digits.Length == 0)
            {
                return "";
            }

            string prefix = negative ? (SignPrefix?.NegativePattern ?? "-") : (SignPrefix?.PositivePattern ?? "");
            string suffix = negative ? (SignSuffix?.NegativePattern ?? "") : (SignSuffix?.PositivePattern ?? "");
            return prefix + digits + suffix;
        }
    }

    /// <summary>
    /// 整数部フィールド
    /// </summary>
    public class NumberIntegerPartField
    {
        public int MinDigits { get; set; } = 1;

        public int MaxDigits { get; set; } = 19;

        internal bool UsesGroupSeparator { get; set; }
    }

    /// <summary>
    /// 小数部フィールド
    /// </summary>
    public class NumberDecimalPartField
    {
        public int MinDigits { get; set; }

        public int MaxDigits { get; set; }
    }

    /// <summary>
    /// 符号フィールド
    /// </summary>
    public class NumberSignField
    {
        public string PositivePattern { get; set; } = "";

        public string NegativePattern { get; set; } = "-";
    }

    /// <summary>
    /// 後ろに付く符号フィールド
    /// </summary>
    public class NumberSignSuffixField : NumberSignField
    {
        public NumberSignSuffixField()
        {
            NegativePattern = "";
        }
    }
}
