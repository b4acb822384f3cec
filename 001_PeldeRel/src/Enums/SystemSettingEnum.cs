/*
 * Collects the display-named enums that screens use for dialog results, export formats, opening
 * modes, processing flags, search and login results, and logout choices. ReturnType is the central
 * one: DialogClose stores its number in ReturnModel.ReturnCode, and callers compare that number,
 * so many members share a value and act as aliases. Other enums copy these numbers by cast
 * (WindowReturn.Ret) or by literal (ExecuteResultEnum), so changing a value here can shift their
 * meaning too.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// システム設定関連Enum
    /// </summary>
    public static class SystemSettingEnum
    {
        /// <summary>
        /// 画面（ダイアログ）の戻り値。DialogCloseで ReturnModel.ReturnCode に設定されます。
        /// 呼出し元は ReturnCode を数値でも比較します（0:選択・確定、1:新規登録、5:出力、9:閉じる）。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ReturnType
        {
            /// <summary>
            /// Seven members from OK to Add share 0, as does OrderInicial further down. A returned
            /// 0 cannot tell which one a dialog meant, and Enum.ToString on 0 gives only one of
            /// these names.
            /// </summary>
            [EnumDisplayName("OK")]
            OK = 0,
            [EnumDisplayName("確定")]
            Commit = 0,
            [EnumDisplayName("確定")]
            CommitData = 0,
            [EnumDisplayName("はい")]
            Yes = 0,
            [EnumDisplayName("戻る")]
            Return = 0,
            [EnumDisplayName("選択")]
            Select = 0,
            [EnumDisplayName("追加")]
            Add = 0,

            /// <summary>
            /// AddNew, Change and Delete use 1 to 3, the same numbers as ExecuteResultEnum AddNew,
            /// Update and Delete.
            /// </summary>
            [EnumDisplayName("新規登録")]
            AddNew = 1,
            [EnumDisplayName("変更")]
            Change = 2,
            [EnumDisplayName("削除")]
            Delete = 3,

            /// <summary>
            /// Print, Preview and Homon all return 5, so the number alone does not say which of the
            /// three was chosen.
            /// </summary>
            [EnumDisplayName("出力")]
            Print = 5,
            [EnumDisplayName("プレビュー")]
            Preview = 5,
            [EnumDisplayName("本紙")]
            Homon = 5,

            /// <summary>
            /// Close, Cancel and CommitData_Cancel share 9, which is what DialogClose sends when it
            /// is called with no argument.
            /// </summary>
            [EnumDisplayName("閉じる")]
            Close = 9,
            [EnumDisplayName("キャンセル")]
            Cancel = 9,
            [EnumDisplayName("キャンセル")]
            CommitData_Cancel = 9,

            /// <summary>
            /// From 10 upward each member has its own number, except OrderInicial.
            /// </summary>
            [EnumDisplayName("いいえ")]
            No = 10,
            [EnumDisplayName("特殊")]
            Speial = 11,
            [EnumDisplayName("印刷のみ")]
            PrintOnly = 12,
            [EnumDisplayName("印刷と電子保存")]
            PrintandseizureStiff = 13,
            [EnumDisplayName("再作成")]
            Renew = 14,
            [EnumDisplayName("変更（修正）")]
            ChangeAsModified = 15,
            [EnumDisplayName("新規登録（修正）")]
            AddNewAsModified = 16,
            [EnumDisplayName("処理なしで終了")]
            EndWithNoProcess = 17,
            /// <summary>
            /// OrderInicial is 0, so it compares equal to OK, Commit and the other 0 members.
            /// </summary>
            [EnumDisplayName("受注初期")]
            OrderInicial = 0,
            [EnumDisplayName("参照で開く")]
            OpenReadOnly = 19,
            [EnumDisplayName("更新日時の競合")]
            UpdateDateConflictError = 20,
            /// <summary>
            /// Back (21) and CLOSE2 (24) carry the same display names as Return (0) and Close (9)
            /// but are separate numbers, so a check against 9 does not catch CLOSE2.
            /// </summary>
            [EnumDisplayName("戻る")]
            Back = 21,
            [EnumDisplayName("実行")]
            Execute = 22,
            [EnumDisplayName("挿入")]
            Insert = 23,
            [EnumDisplayName("閉じる")]
            CLOSE2 = 24,
            [EnumDisplayName("この画面で変更")]
            YChangeOnThisScreen = 25,
            [EnumDisplayName("別の画面で変更")]
            YChangeOnAnotherScreen = 26,
            [EnumDisplayName("変更なし")]
            YNotChange = 27,
            [EnumDisplayName("削除済み")]
            YDeleted = 28,
            [EnumDisplayName("エラー終了")]
            ErrorExit = 29,
            /// <summary>
            /// ZSelect (30) shares its display name with Select (0) but not its number.
            /// </summary>
            [EnumDisplayName("選択")]
            ZSelect = 30,
        }

        /// <summary>
        /// 出力形式
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ExportTypes
        {
            /// <summary>
            /// Excel is 1 and CSV is 2; 0 matches no member.
            /// </summary>
            [EnumDisplayName("Excel")]
            Excel = 1,
            [EnumDisplayName("CSV")]
            CSV = 2,
        }

        /// <summary>
        /// 画面を開く種類（0:新規、1:編集）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum OpenType
        {
            /// <summary>
            /// New is 0 and Edit is 1, the same numbers as ProcessingFlag Insert and Reference.
            /// </summary>
            [EnumDisplayName("新規")]
            New = 0,
            [EnumDisplayName("編集")]
            Edit = 1,
        }

        /// <summary>
        /// 画面の処理フラグ（ViewModelBase.ProcessingFlag）。操作ログに名前と表示名を残します。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingFlag
        {
            /// <summary>
            /// The values 0 to 3 match ProcessingEnum member for member, so casting between the two
            /// keeps the mode. Only the display names differ: for example, 2 shows 複写 here and 参照新規
            /// there.
            /// </summary>
            [EnumDisplayName("新規作成")]
            Insert = 0,
            [EnumDisplayName("明細表示")]
            Reference = 1,
            [EnumDisplayName("複写")]
            ReferenceInsert = 2,
            [EnumDisplayName("参照")]
            ModeRef = 3,
        }

        /// <summary>
        /// 処理区分（ProcessingFlagに設定する値。0:新規、1:参照、2:参照新規、3:参照モード）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingEnum
        {
            [EnumDisplayName("新規")]
            Insert = 0,
            [EnumDisplayName("参照")]
            Reference = 1,
            [EnumDisplayName("参照新規")]
            ReferenceInsert = 2,
            [EnumDisplayName("参照モード")]
            ModeRef = 3,
        }

        /// <summary>
        /// 検索ダイアログの処理種類
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProcessingType
        {
            [EnumDisplayName("一覧表示のみ")]
            OnlyListDisplay = 0,
            [EnumDisplayName("選択検索")]
            SeltctionSearch = 1,
        }

        /// <summary>
        /// ログイン画面の戻り値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LoginReturnCd
        {
            /// <summary>
            /// ScreenEnd 0 and AccountChange 1 reuse the numbers of ReturnType OK and AddNew, so
            /// they mean something only when compared with a login result.
            /// </summary>
            [EnumDisplayName("画面終了")]
            ScreenEnd = 0,
            [EnumDisplayName("アカウント切替")]
            AccountChange = 1,
        }

        /// <summary>
        /// システム名称の区分（NameKbnEnum.SystemRelatedと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SystemNameType
        {
            [EnumDisplayName("メーカー")]
            Maker = 1,
        }

        /// <summary>
        /// ログアウト確認の戻り値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LogoutReturnType
        {
            /// <summary>
            /// Exit 0 through Logout 4 are consecutive and belong to the logout prompt alone,
            /// although 0 and 1 also appear in ReturnType.
            /// </summary>
            [EnumDisplayName("終了")]
            Exit = 0,
            [EnumDisplayName("戻る")]
            Return = 1,
            [EnumDisplayName("編集中のタブ")]
            EditTab = 2,
            [EnumDisplayName("確認中のタブ")]
            ConfirmTab = 3,
            [EnumDisplayName("ログアウト")]
            Logout = 4,
        }
    }
}
