/*
 * Groups small numeric codes, each as a nested Type enum inside a static class: screen return
 * codes, the open mode of a registration screen, an invalid flag and a department flag. None
 * carries a display converter, so they convert by member name.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// 登録画面の戻り値（呼出し元は0を選択、1を登録として扱う）
    /// </summary>
    public static class PageReturnCodeEnum
    {
        /// <summary>
        /// Numbers skip 2 and 4 to 8, so a raw value such as 2 matches no member.
        /// </summary>
        public enum Type
        {
            /// <summary>選択された</summary>
            CHECKED = 0,
            /// <summary>登録された</summary>
            HAS_REGIST_DATA = 1,
            /// <summary>削除された</summary>
            HAS_DELETE_DATA = 3,
            /// <summary>何もせず閉じた</summary>
            NONE = 9,
        }
    }

    /// <summary>
    /// 登録画面を開いた処理（ProcessingFlag。0:新規作成、2:複写）
    /// </summary>
    public static class ProcessingFlagEnum
    {
        /// <summary>
        /// 1 has no member here; only 0 and 2 are named.
        /// </summary>
        public enum Type
        {
            CREATE = 0,
            COPY = 2,
        }
    }

    /// <summary>
    /// 無効フラグ（invalid_flag）
    /// </summary>
    public static class StatusFlagEnum
    {
        /// <summary>
        /// VALIDITY is 0, so a default field of this type reads as valid.
        /// </summary>
        public enum Type
        {
            VALIDITY = 0,
            INVALIDITY = 1,
        }
    }

    /// <summary>
    /// 部門を使うか（システム設定のdepartment_flag）
    /// </summary>
    public static class DepartmentDdlFlagEnum
    {
        public enum Type
        {
            INVALID = 0,
            VALID = 1,
        }
    }
}
