using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 原価注文の集計区分（gross_profit_calc_kubun。GrossProfitCalcKubunと同じ値）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum GrossProfitCalcKubunEnum
    {
        // 売上計上日ベース（受注請書）
        [EnumDisplayName("売上計")]
        Uriagekei = (int)GrossProfitCalcKubun.Sale,
    }
}
