/*
 * Lists the three own-company transfer accounts, numbered 1 to 3, with the labels shown for each
 * through EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 自社の銀行口座コード（bank_account_code。部門の口座は4～6）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BankType
    {
        [EnumDisplayName("振込先1")]
        Bank1 = 1,
        [EnumDisplayName("振込先2")]
        Bank2 = 2,
        [EnumDisplayName("振込先3")]
        Bank3 = 3,
    }
}
