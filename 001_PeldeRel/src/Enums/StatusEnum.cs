using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 品目の登録状態（status。0:仮登録 1:本登録）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum StatusEnum
    {
        // 有効（本登録）
        [EnumDisplayName("有効")]
        Effective = 1,
    }
}
