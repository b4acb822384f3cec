/*
 * Groups small enums for dialog results, screen modes, search actions and return targets, each
 * with a display label through EnumDisplayNameConverter. Other enums take their numbers from some
 * of these, so the integer values, not only the names, must stay stable.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 共通Enum
    /// </summary>
    public static class CommonEnums
    {
        /// <summary>
        /// ダイアログの戻り値（SystemSettingEnum.ReturnTypeと同じ数値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DialogReturnCode
        {
            /// <summary>
            /// Cancel is 9, leaving a gap after 1; the top-level DialogReturnCode enum uses the
            /// same 0, 1 and 9 and adds 5.
            /// </summary>
            [EnumDisplayName("戻る")]
            Return = 0,
            [EnumDisplayName("新規")]
            New = 1,
            [EnumDisplayName("キャンセル")]
            Cancel = 9,
        }

        /// <summary>
        /// 画面の処理フラグ（SystemSettingEnum.ProcessingEnumと同じ数値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingFlags
        {
            /// <summary>
            /// New is 0 here while DialogReturnCode.New is 1, so the two New members are not
            /// interchangeable as integers.
            /// </summary>
            [EnumDisplayName("新規")]
            New = 0,
            [EnumDisplayName("参照")]
            Reference = 1,
            [EnumDisplayName("通常")]
            Normal = 2,
        }

        /// <summary>
        /// 検索画面の処理
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SearchProcFlag
        {
            [EnumDisplayName("開く")]
            Open = 0,
            [EnumDisplayName("削除")]
            Delete = 1,
        }

        /// <summary>
        /// 登録画面の戻り値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ReturnType
        {
            [EnumDisplayName("登録")]
            Register = 0,
            [EnumDisplayName("削除")]
            Delete = 1,
            [EnumDisplayName("廃止")]
            Abolition = 2,
        }

        /// <summary>
        /// 追加・変更の区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingFlag
        {
            /// <summary>
            /// DbProcessingFlagEnum.Update takes its value from CHANGE, so renumbering CHANGE
            /// renumbers Update.
            /// </summary>
            [EnumDisplayName("追加")]
            ADD = 0,
            [EnumDisplayName("変更")]
            CHANGE = 1,
        }

        /// <summary>
        /// 戻り先画面
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ReturnPages
        {
            /// <summary>
            /// The only member is 0, which is also the default of any field of this type;
            /// ReturnSearchPages below follows the same pattern.
            /// </summary>
            [EnumDisplayName("マスタへ戻る")]
            ReturnMaster = 0,
        }

        /// <summary>
        /// 戻り先での処理
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ReturnSearchPages
        {
            [EnumDisplayName("検索")]
            IsSearch = 0,
        }
    }
}
