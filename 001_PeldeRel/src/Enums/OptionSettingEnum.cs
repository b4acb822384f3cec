/*
 * Pairs two enums with the same sixteen numbers: one gives the short label of a detail display
 * pattern and the other a descriptive sentence. Because the numbers and names match, a pattern
 * value can be cast from one enum to the other to get its description. Both use
 * EnumDisplayNameConverter, so GetName returns the label or the sentence.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// オプション設定関連Enum
    /// </summary>
    public static class OptionSettingEnum
    {
        /// <summary>
        /// 明細表示パターン（m_slip_item_patterns_id）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DetailDisplayPattern
        {
            /// <summary>
            /// Numbers 1 to 8 are numbered patterns, 9 to 12 vertical and 13 to 16 horizontal, with
            /// no gaps.
            /// </summary>
            [EnumDisplayName("パターン1")]
            Pattern1 = 1,
            [EnumDisplayName("パターン2")]
            Pattern2 = 2,
            [EnumDisplayName("パターン3")]
            Pattern3 = 3,
            [EnumDisplayName("パターン4")]
            Pattern4 = 4,
            [EnumDisplayName("パターン5")]
            Pattern5 = 5,
            [EnumDisplayName("パターン6")]
            Pattern6 = 6,
            [EnumDisplayName("パターン7")]
            Pattern7 = 7,
            [EnumDisplayName("パターン8")]
            Pattern8 = 8,
            /// <summary>
            /// Vertical1 follows Pattern8 directly, so the vertical index is the value minus 8,
            /// e.g. Vertical3 = 11.
            /// </summary>
            [EnumDisplayName("縦1")]
            Vertical1 = 9,
            [EnumDisplayName("縦2")]
            Vertical2 = 10,
            [EnumDisplayName("縦3")]
            Vertical3 = 11,
            [EnumDisplayName("縦4")]
            Vertical4 = 12,
            /// <summary>
            /// The horizontal index is the value minus 12, e.g. Horizontal2 = 14.
            /// </summary>
            [EnumDisplayName("横1")]
            Horizontal1 = 13,
            [EnumDisplayName("横2")]
            Horizontal2 = 14,
            [EnumDisplayName("横3")]
            Horizontal3 = 15,
            [EnumDisplayName("横4")]
            Horizontal4 = 16,
        }

        /// <summary>
        /// 明細表示パターンの説明（DetailDisplayPatternと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DetailDisplayPatternBikou
        {
            /// <summary>
            /// Each member keeps the name and number of its DetailDisplayPattern counterpart;
            /// casting DetailDisplayPattern.Vertical1 (9) to this enum gives Vertical1 and its
            /// sentence, and adding a pattern needs a member in both enums.
            /// </summary>
            [EnumDisplayName("明細パターン1で表示します。")]
            Pattern1 = 1,
            [EnumDisplayName("明細パターン2で表示します。")]
            Pattern2 = 2,
            [EnumDisplayName("明細パターン3で表示します。")]
            Pattern3 = 3,
            [EnumDisplayName("明細パターン4で表示します。")]
            Pattern4 = 4,
            [EnumDisplayName("明細パターン5で表示します。")]
            Pattern5 = 5,
            [EnumDisplayName("明細パターン6で表示します。")]
            Pattern6 = 6,
            [EnumDisplayName("明細パターン7で表示します。")]
            Pattern7 = 7,
            [EnumDisplayName("明細パターン8で表示します。")]
            Pattern8 = 8,
            [EnumDisplayName("明細を縦に並べて表示します（縦1）。")]
            Vertical1 = 9,
            [EnumDisplayName("明細を縦に並べて表示します（縦2）。")]
            Vertical2 = 10,
            [EnumDisplayName("明細を縦に並べて表示します（縦3）。")]
            Vertical3 = 11,
            [EnumDisplayName("明細を縦に並べて表示します（縦4）。")]
            Vertical4 = 12,
            [EnumDisplayName("明細を横に並べて表示します（横1）。")]
            Horizontal1 = 13,
            [EnumDisplayName("明細を横に並べて表示します（横2）。")]
            Horizontal2 = 14,
            [EnumDisplayName("明細を横に並べて表示します（横3）。")]
            Horizontal3 = 15,
            [EnumDisplayName("明細を横に並べて表示します（横4）。")]
            Horizontal4 = 16,
        }
    }
}
