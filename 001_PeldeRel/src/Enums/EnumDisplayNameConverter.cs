/*
 * Extends EnumConverter so enums marked with it show the EnumDisplayName text in bindings and
 * conversions and parse that text back. ConvertTo finds the field name of a value and returns its
 * attribute text, ConvertFrom scans the public static fields for an exactly matching label, and
 * anything unmatched goes to the base EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace PeldeRel.Enums
{
    /// <summary>
    /// Enum値と、EnumDisplayName属性の表示名とを相互に変換します。
    /// 属性の無い値はEnumConverterの変換（値の名前）になります。
    /// </summary>
    public class EnumDisplayNameConverter : EnumConverter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">Enumタイプ</param>
        public EnumDisplayNameConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// Enum値（または基になる整数値）を表示名に変換します。
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A string is passed to the base unchanged; an enum or integer value goes through
            // Enum.GetName to find its field.
            if (destinationType == typeof(string) && value != null && !(value is string))
            {
                // For aliases sharing one number, such as NameType.Detail, DetailsItem and
                // Product, Enum.GetName may return any of the names, so the aliases carry the same
                // label.
                var attribute = GetAttribute(Enum.GetName(EnumType, value));
                if (attribute != null)
                {
                    return attribute.Name;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// 表示名をEnum値に変換します。表示名に無い文字列は値の名前として変換します。
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Labels are compared exactly; when several fields share a label, as the three
                // detail aliases of NameType do, the first one met is returned, and they hold the
                // same number.
                foreach (var field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var attribute = field.GetCustomAttribute<EnumDisplayNameAttribute>();
                    if (attribute != null && attribute.Name == text)
                    {
                        return field.GetValue(null);
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private EnumDisplayNameAttribute GetAttribute(string fieldName)
        {
            // Enum.GetName returns null for a number with no member, so the lookup stops here and
            // the base converter handles the value.
            if (fieldName == null)
            {
                return null;
            }
            return EnumType.GetField(fieldName)?.GetCustomAttribute<EnumDisplayNameAttribute>();
        }
    }
}
