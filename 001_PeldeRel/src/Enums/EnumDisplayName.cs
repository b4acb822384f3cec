using System;

namespace PeldeRel.Enums
{
    /// <summary>
    /// Enum値の表示名（EnumDisplayName属性）を取得します。
    /// </summary>
    public static class EnumDisplayName
    {
        /// <summary>
        /// Enum値の表示名を返却します。
        /// </summary>
        /// <param name="value">Enum値</param>
        /// <returns>表示名（属性が無い場合は値の名前）</returns>
        public static string GetName(this Enum value)
        {
            return new EnumDisplayNameConverter(value.GetType()).ConvertToString(value);
        }

        /// <summary>
        /// 指定したEnumタイプの値の表示名を返却します。
        /// </summary>
        /// <typeparam name="T">Enumタイプ</typeparam>
        /// <param name="value">Enum値</param>
        /// <returns>表示名（属性が無い場合は値の名前）</returns>
        public static string GetName<T>(T value) where T : Enum
        {
            return new EnumDisplayNameConverter(typeof(T)).ConvertToString(value);
        }
    }
}
