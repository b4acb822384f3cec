namespace PeldeRel.Service
{
    /// <summary>
    /// PDF出力（FAX送信）
    /// </summary>
    public static class ZpdfService
    {
        /// <summary>
        /// 出力方法（t_electric_storages.output_method）。
        /// 1:PDF、2:印刷、3:メール（t_electric_storagesの定数）に続く値。
        /// </summary>
        public enum ZpdfOutputMethod
        {
            FAX送信 = 4,
        }
    }
}
