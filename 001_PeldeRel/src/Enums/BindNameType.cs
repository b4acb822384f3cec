/*
 * Keys Japanese column names, numbered 0 to 10, to snake_case identifiers in EnumDisplayName.
 * BindType holds the same pairs reversed but numbered 1 to 11, so one column's number differs by
 * one between them: 品番 is 2 here and product_cd is 3 there.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// バインド方式の列名の列挙
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BindNameType
    {
        [EnumDisplayName("event_place")]
        場所 = 0,
        [EnumDisplayName("place")]
        箇所 = 1,
        [EnumDisplayName("product_cd")]
        品番 = 2,
        [EnumDisplayName("maker_name")]
        メーカー名 = 3,
        [EnumDisplayName("product_name")]
        品名 = 4,
        [EnumDisplayName("standard")]
        規格 = 5,
        [EnumDisplayName("quantity")]
        数量 = 6,
        [EnumDisplayName("unit_name")]
        単位 = 7,
        [EnumDisplayName("price")]
        単価 = 8,
        [EnumDisplayName("amount")]
        金額 = 9,
        [EnumDisplayName("remark")]
        備考 = 10,
    }
}
