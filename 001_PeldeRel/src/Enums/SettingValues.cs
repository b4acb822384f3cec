/*
 * Groups setting-related enums whose numbers are compared with stored flags and dialog results:
 * the mode a screen was opened in, a task wait limit, usage and capacity flags, and yes/no
 * settings.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面の設定値・状態の区分
    /// </summary>
    public static class SettingValues
    {
        /// <summary>
        /// 画面を開いた処理（ProcessingFlag。0:新規、1:参照、2:検索画面からの新規）
        /// </summary>
        public enum ProcessingFlagsEnum
        {
            New = 0,
            Reference = 1,
            Search = 2,
        }

        /// <summary>
        /// 待ち時間（ミリ秒）
        /// </summary>
        public enum TimeoutsEnum
        {
            /// <summary>Task.WaitAllの待ち時間（20秒）</summary>
            WaitTaskAll = 20000,
        }

        /// <summary>
        /// システム設定の機能の使用状況（各機能のフラグ）
        /// </summary>
        public enum CurrentUsageStatus
        {
            NotUse = 0,
            Estimate = 1,
        }

        /// <summary>
        /// 登録画面の戻り値（呼出し元は1を登録として扱う）
        /// </summary>
        public enum ShowMessageReturnTypeEnum
        {
            /// <summary>
            /// Regist shares 1 with ReturnType.AddNew, and Delete shares 3 with ReturnType.Delete.
            /// </summary>
            Regist = 1,
            Delete = 3,
        }

        /// <summary>
        /// 保存容量の上限超過（capacity_limit：上限に届くと9）
        /// </summary>
        public enum ContainerCapacityExceeded
        {
            NotExceeded = 0,
            /// <summary>
            /// Only 0 and 9 have names here; any other stored capacity_limit value matches neither
            /// member.
            /// </summary>
            Exceeded = 9,
        }

        /// <summary>
        /// 設定のあり・なし
        /// </summary>
        public enum Settings
        {
            No = 0,
            Yes = 1,
        }
    }
}
