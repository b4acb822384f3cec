using System;

namespace PeldeRel.Enums
{
    /// <summary>
    /// Enum値の表示名を指定します。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDisplayNameAttribute : Attribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">表示名</param>
        public EnumDisplayNameAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Name { get; }
    }
}
