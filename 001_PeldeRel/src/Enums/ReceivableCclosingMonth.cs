/*
 * Lists closing months 1 to 12, each member having the month number as both its value and its
 * display text, and registers EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 自社の締日
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ReceivableCclosingMonth
    {
        /// <summary>
        /// Because the value equals the month, a month number can be cast straight to this enum. 0
        /// and numbers above 12 have no member, and default(ReceivableCclosingMonth) is 0.
        /// </summary>
        [EnumDisplayName("1")]
        ReceivableCclosingMonth1 = 1,
        [EnumDisplayName("2")]
        ReceivableCclosingMonth2 = 2,
        [EnumDisplayName("3")]
        ReceivableCclosingMonth3 = 3,
        [EnumDisplayName("4")]
        ReceivableCclosingMonth4 = 4,
        [EnumDisplayName("5")]
        ReceivableCclosingMonth5 = 5,
        [EnumDisplayName("6")]
        ReceivableCclosingMonth6 = 6,
        [EnumDisplayName("7")]
        ReceivableCclosingMonth7 = 7,
        [EnumDisplayName("8")]
        ReceivableCclosingMonth8 = 8,
        [EnumDisplayName("9")]
        ReceivableCclosingMonth9 = 9,
        [EnumDisplayName("10")]
        ReceivableCclosingMonth10 = 10,
        [EnumDisplayName("11")]
        ReceivableCclosingMonth11 = 11,
        [EnumDisplayName("12")]
        ReceivableCclosingMonth12 = 12,
    }
}
