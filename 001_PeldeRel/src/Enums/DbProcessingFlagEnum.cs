using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 登録処理の種類（CommonEnums.ProcessingFlagと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DbProcessingFlagEnum
    {
        // 更新
        [EnumDisplayName("更新")]
        Update = (int)CommonEnums.ProcessingFlag.CHANGE,
    }
}
