/*
 * Pairs each snake_case column identifier, numbered 1 to 11, with its Japanese label in
 * EnumDisplayName. No member has value 0, so default(BindType) matches none of them.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// バインド方式の列名の列挙
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BindType
    {
        [EnumDisplayName("場所")]
        event_place = 1,
        [EnumDisplayName("箇所")]
        place = 2,
        [EnumDisplayName("品番")]
        product_cd = 3,
        [EnumDisplayName("メーカー名")]
        maker_name = 4,
        [EnumDisplayName("品名")]
        product_name = 5,
        [EnumDisplayName("規格")]
        standard = 6,
        [EnumDisplayName("数量")]
        quantity = 7,
        [EnumDisplayName("単位")]
        unit_name = 8,
        [EnumDisplayName("単価")]
        price = 9,
        [EnumDisplayName("金額")]
        amount = 10,
        [EnumDisplayName("備考")]
        remark = 11,
    }
}
