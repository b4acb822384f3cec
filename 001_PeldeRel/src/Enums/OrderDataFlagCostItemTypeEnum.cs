using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 原価明細の発注データ作成フラグ（product_order_data_flag）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OrderDataFlagCostItemTypeEnum
    {
        // 0:発注データ作成済のみ
        [EnumDisplayName("発注データ作成済")]
        Like0 = 0,
    }
}
