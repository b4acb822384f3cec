using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// テンプレート選択画面の戻り値（ReturnCodeと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ViewModelReturnCode
    {
        // 伝票に取込
        [EnumDisplayName("OK")]
        OK = (int)ReturnCode.OK,

        // 伝票書式登録
        [EnumDisplayName("登録")]
        Save = (int)ReturnCode.NewWindow,

        // キャンセル
        [EnumDisplayName("キャンセル")]
        Cancel = (int)ReturnCode.Cancel,
    }
}
