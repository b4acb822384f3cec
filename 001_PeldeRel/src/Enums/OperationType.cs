/*
 * Operation kinds for the log with implicit numbers, Search 0 and Exec 1, so reordering the
 * members changes their values.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 操作ログに記録する操作種類
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OperationType
    {
        [EnumDisplayName("検索")]
        Search,

        [EnumDisplayName("実行")]
        Exec,
    }
}
