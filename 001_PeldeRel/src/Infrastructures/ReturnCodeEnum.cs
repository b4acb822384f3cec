using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// 画面の戻り値Enum
    /// </summary>
    public static class ReturnCodeEnum
    {
        /// <summary>
        /// ReturnModel.ReturnCodeと数値で比較する共通の戻り値（ReturnCodeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CommonReturnCode
        {
            // 確定
            [EnumDisplayName("確定")]
            Commit = (int)ReturnCode.OK,

            // キャンセル
            [EnumDisplayName("キャンセル")]
            Cancel = (int)ReturnCode.Cancel,
        }
    }
}
