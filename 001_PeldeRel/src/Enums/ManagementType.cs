/*
 * Two-way setting with DoNot as 0, the default value, and Do as 1.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ManagementType
    {
        [EnumDisplayName("しない")]
        DoNot = 0,

        [EnumDisplayName("する")]
        Do = 1
    }
}
