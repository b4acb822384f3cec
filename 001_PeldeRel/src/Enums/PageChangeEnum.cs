using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面遷移の戻り値（ReturnCodeと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PageChangeEnum
    {
        // 選択前（結果なし）
        [EnumDisplayName("選択前")]
        BeforeData = (int)ReturnCode.None,
    }
}
