/*
 * Same implicit numbering as OperationType, Search 0 and Export 1, with Export labeled as Excel
 * output.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 操作ログに記録する操作種類（出力画面）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OperationTypes
    {
        [EnumDisplayName("検索")]
        Search,

        [EnumDisplayName("Excel出力")]
        Export,
    }
}
