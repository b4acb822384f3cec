/*
 * Reflects over an enum type and returns one name/value pair per member. Callers can bind the
 * pairs to a list such as a combo box: the display text comes from ToString, which gives the
 * member name, and the selected item carries the typed enum value.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace PeldeRel.Framework.Utility
{
    /// <summary>
    /// 表示名と定数を紐づける時に使うやーつ
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 指定したEnumTypeの表示名と値のセットを取得する。
        /// </summary>
        public static EnumValue<TEnum>[] GetValues<TEnum>()
        {
            // TEnum has no enum constraint, so non-enum types are rejected here at run time rather
            // than at compile time.
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException($"{nameof(TEnum)} is not an enum type.");
            }

            // public staticなフィールドから表示名と値のセットを作ります。
            var enumInfo = typeof(TEnum)
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .ToArray();

            // Only an enum's members are public static fields, so the array holds one entry per
            // declared member, aliases with the same value included.
            var ret = new EnumValue<TEnum>[enumInfo.Length];
            for (int i = 0; i < ret.Length; i++)
            {
                var name = enumInfo[i].Name;
                // GetValue takes null because the fields are static, and the boxed value is
                // unboxed straight back to TEnum.
                var value = (TEnum)enumInfo[i].GetValue(null);
                ret[i] = new EnumValue<TEnum>(name, value);
            }
            return ret;
        }
    }

    /// <summary>
    /// DBで使われてる定数と紐づいた表示名
    /// 例) コンボボックの選択肢は表示名をだして、値は DB になんかしら定数を入れて保存してたりするじゃん。
    /// あの値と表示名のセットを使うとき用に作ったー。
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    public struct EnumValue<TEnum>
    {
        public readonly string Name;
        public readonly TEnum Value;

        /// <summary>
        /// The constructor is internal, so code outside this assembly only receives pairs from
        /// GetValues.
        /// </summary>
        internal EnumValue(string name, TEnum value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Returning the name lets controls that show an item's ToString display the member name
        /// without a display-member setting.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
