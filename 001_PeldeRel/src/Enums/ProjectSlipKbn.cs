using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 案件の状態ごとの伝票区分（ProjectSlipEnum.Statusと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ProjectSlipKbn
    {
        // 見積書（見積中）
        [EnumDisplayName("見積書")]
        ESTIMATE = (int)ProjectSlipEnum.Status.Estimating,

        // 受注請書（受注）
        [EnumDisplayName("受注請書")]
        SALE = (int)ProjectSlipEnum.Status.OrdersReceived,

        // 請求書（売上）
        [EnumDisplayName("請求書")]
        INVOICE = (int)ProjectSlipEnum.Status.Ceeds,
    }
}
