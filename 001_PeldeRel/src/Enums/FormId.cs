/*
 * Screen IDs for the operation log; each label repeats the member name and each number is copied
 * from ScreenTypes, so the two enums stay aligned.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 操作ログに記録する画面ID（ScreenTypesと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FormId
    {
        [EnumDisplayName("OUT_F_4")]
        OUT_F_4 = (int)ScreenTypes.OUT_F_4,

        [EnumDisplayName("OUT_Q_6")]
        OUT_Q_6 = (int)ScreenTypes.OUT_Q_6,
    }
}
