/*
 * Wraps the SearchTypes enum in a static class; with no explicit values, Purchase is 0, the
 * default, and Project is 1.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    public static class I3SearchTypes
    {
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SearchTypes
        {
            [EnumDisplayName("仕入先別")]
            Purchase,

            [EnumDisplayName("案件別")]
            Project
        }

    }
}
