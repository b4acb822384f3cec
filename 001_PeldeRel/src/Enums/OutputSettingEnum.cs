/*
 * Defines the delivery target and honorific choices for master output settings, each registered
 * with EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// マスタ出力設定一覧Enum
    /// </summary>
    public static class OutputSettingEnum
    {
        /// <summary>
        /// 納入先
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Destination
        {
            [EnumDisplayName("得意先")]
            Supplier = 1,

            [EnumDisplayName("納入先")]
            Dest = 2,

            /// <summary>
            /// The display texts of Owner and Sama end in a full-width space, which is part of the
            /// string wherever the text is used.
            /// </summary>
            [EnumDisplayName("施主　")]
            Owner = 3,
        }
        /// <summary>
        /// 敬称
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Title
        {
            [EnumDisplayName("御中")]
            Onchu = 1,

            [EnumDisplayName("様　")]
            Sama = 2,
        }
    }
}
