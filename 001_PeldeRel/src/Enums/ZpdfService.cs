using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票PDFの出力Enum
    /// </summary>
    public static class ZpdfService
    {
        /// <summary>
        /// 電子保存の出力方法（output_method。2:印刷 3:メールはElectric_Storage_Setting_Typeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ZpdfOutputMethod
        {
            // ファクス送信
            [EnumDisplayName("FAX送信")]
            FAX送信 = 4,
        }
    }
}
