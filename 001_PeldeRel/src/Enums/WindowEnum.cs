using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面関連Enum
    /// </summary>
    public static class WindowEnum
    {
        /// <summary>
        /// テンプレート保存画面の戻り値（ReturnCodeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DialogResult
        {
            // 登録
            [EnumDisplayName("OK")]
            OK = (int)ReturnCode.Registered,

            // キャンセル
            [EnumDisplayName("キャンセル")]
            Cancel = (int)ReturnCode.Cancel,
        }
    }
}
