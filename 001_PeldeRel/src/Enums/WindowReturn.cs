using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面（ダイアログ）の戻り値
    /// </summary>
    public static class WindowReturn
    {
        /// <summary>
        /// ReturnModel.ReturnCodeと数値で比較する戻り値（SystemSettingEnum.ReturnTypeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Ret
        {
            // 確定
            [EnumDisplayName("確定")]
            NORMAL = (int)SystemSettingEnum.ReturnType.Commit,

            // 新規登録（Shift）
            [EnumDisplayName("新規登録")]
            SHIFT = (int)SystemSettingEnum.ReturnType.AddNew,

            // キャンセル
            [EnumDisplayName("キャンセル")]
            CANCEL = (int)SystemSettingEnum.ReturnType.Cancel,
        }
    }
}
