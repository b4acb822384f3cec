using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面共通Enum
    /// </summary>
    public static class Commons
    {
        /// <summary>
        /// 画面の処理種類（ReturnModel.ProcessingFlag）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingType
        {
            // 読込中（処理前）
            [EnumDisplayName("読込中")]
            Loading = 1,
        }
    }
}
