/*
 * Names the failed outcome of a closing run as value 2, with its label shown through
 * EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 締処理の実行結果（ReturnModel.ProcessingFlag）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ExecutionResult
    {
        [EnumDisplayName("失敗")]
        失敗 = 2,
    }
}
