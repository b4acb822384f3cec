using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票PDFの出力Enum
    /// </summary>
    public static class ZpdfService
    {
        /// <summary>
        /// 電子保存の出力方法（output_method。Electric_Storage_Setting_Typeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ZpdfOutputMethod
        {
            // 送信（メール）：Z_6_1/Z_6_2の送信処理が渡す値（Electric_Storage_Setting_Type.EMail）
            [EnumDisplayName("FAX送信")]
            FAX送信 = 3,
        }
    }
}
