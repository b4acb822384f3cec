using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 入力ダイアログの戻り値（ReturnCodeと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum E_CommonReturnStatus
    {
        // OK
        [EnumDisplayName("OK")]
        OK_CLICKED = (int)ReturnCode.OK,

        // キャンセル
        [EnumDisplayName("キャンセル")]
        CANCEL = (int)ReturnCode.Cancel,
    }
}
