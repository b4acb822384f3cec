using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票シート（SelectedSheet.id）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ReportIndexEnum
    {
        // 内訳書（軽減税率）
        [EnumDisplayName("内訳書（軽減）")]
        ItemizedReport_Reduction = 1,

        // 段組（軽減税率）
        [EnumDisplayName("段組（軽減）")]
        ColumnarReport_Reduction = 2,
    }
}
