/*
 * Numbers document kinds 1 to 13 without gaps, each with a display label. Labels of 1 to 10 begin
 * with one group prefix and labels of 11 to 13 with another, both ending in a full-width colon.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum GrossProfitCalcKubun
    {
        [EnumDisplayName("案件：見積書")]
        Estimate = 1,

        [EnumDisplayName("案件：受注請書")]
        Sale = 2,

        [EnumDisplayName("案件：前受金請求書")]
        Advance = 3,

        [EnumDisplayName("案件：仮売上請求書")]
        Temporary = 4,

        [EnumDisplayName("案件：請求書")]
        Invoice = 5,

        [EnumDisplayName("案件：発注書")]
        Order = 6,

        [EnumDisplayName("案件：原価1")]
        Cost1 = 7,

        [EnumDisplayName("案件：原価2")]
        Cost2 = 8,

        [EnumDisplayName("案件：原価3")]
        Cost3 = 9,

        [EnumDisplayName("案件：送付状")]
        Letter = 10,

        [EnumDisplayName("購買：発注書")]
        PurchaceOrder = 11,

        [EnumDisplayName("購買：仕入書")]
        Purchase = 12,

        [EnumDisplayName("購買：送付状")]
        PurchaseLetter = 13
    }
}
