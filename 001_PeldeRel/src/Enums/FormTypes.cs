/*
 * Screen kind for the operation log, its number taken from ScreenTypes and its label equal to its
 * name.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 操作ログに記録する画面種類（ScreenTypesと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FormTypes
    {
        [EnumDisplayName("OUT_I_4")]
        OUT_I_4 = (int)ScreenTypes.OUT_I_4,
    }
}
