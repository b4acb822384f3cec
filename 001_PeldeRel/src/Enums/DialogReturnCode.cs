/*
 * Dialog close codes with display labels, sharing 0, 1 and 9 with CommonEnums.DialogReturnCode and
 * adding 5.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// ダイアログの戻り値（SystemSettingEnum.ReturnTypeと同じ数値。5:出力）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DialogReturnCode
    {
        [EnumDisplayName("戻る")]
        Return = 0,
        [EnumDisplayName("新規")]
        New = 1,
        [EnumDisplayName("出力")]
        Save = 5,
        [EnumDisplayName("キャンセル")]
        Cancel = 9,
    }
}
