/*
 * Numbers six product varieties explicitly from 1 to 6, each with its Japanese label.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    public static class VarietyEnum
    {
        // 商品種別
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum VarietyType
        {
            /// <summary>
            /// default(VarietyType) is 0, which matches no member.
            /// </summary>
            [EnumDisplayName("クロスA")]
            CrossA = 1,

            [EnumDisplayName("クロスB")]
            CrossB = 2,

            [EnumDisplayName("クッションフロア")]
            Cushion = 3,

            [EnumDisplayName("巾木")]
            Baseboard = 4,

            [EnumDisplayName("Pタイル")]
            PTile = 5,

            [EnumDisplayName("タイルカーペット")]
            TileCarpet = 6
        }
    }
}
