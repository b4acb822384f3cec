/*
 * Small numeric enums for screen results, the mode a registration screen was opened in, log action
 * names, shared-property keys and a few setting codes. Callers mostly compare them as plain
 * integers with return codes or flags, so the explicit numbers matter more than the names.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// 登録画面の実行結果（ReturnCode。1:新規登録、2:更新、3:削除、9:閉じる）
    /// </summary>
    public enum ExecuteResultEnum
    {
        /// <summary>
        /// Values 1, 2, 3 and 9 line up with SystemSettingEnum.ReturnType AddNew, Change, Delete
        /// and Close.
        /// </summary>
        ExecuteResult_AddNew = 1,
        ExecuteResult_Update = 2,
        ExecuteResult_Delete = 3,
        ExecuteResult_Close = 9,
    }

    /// <summary>
    /// 登録画面（モーダル）の戻り値（1:保存、3:削除、9:閉じる）
    /// </summary>
    public enum _ModalReturnResultFlag
    {
        Save = 1,
        Delete = 3,
        Close = 9,
    }

    /// <summary>
    /// 出力設定画面の戻り値（5:出力）
    /// </summary>
    public enum UpdateSectionState
    {
        Select = 5,
    }

    /// <summary>
    /// 登録画面を開いた処理（ProcessingFlag。0:新規、2:参照して新規）
    /// </summary>
    public enum ProcessingSelect
    {
        Register = 0,
        ImportReference = 2,
    }

    /// <summary>
    /// 登録画面を開いた処理（ProcessingFlag。0:新規、2:複写）
    /// </summary>
    public enum ShoriFlag
    {
        Insert = 0,
        Copy = 2,
    }

    /// <summary>
    /// 操作ログの操作種別（名前をそのまま記録します）
    /// </summary>
    public enum ClickEvents
    {
        /// <summary>
        /// The member name itself is what gets recorded, so renaming Save or Delete changes the
        /// logged text.
        /// </summary>
        Save,
        Delete,
    }

    /// <summary>
    /// 画面間で共有する値（PeldeRelWindow.CurrentProperties）のキー
    /// </summary>
    public enum CurrentProperty
    {
        /// <summary>
        /// The member name LoginInfo matches the "LoginInfo" string key that IsIxravoVisible reads.
        /// </summary>
        LoginInfo,
    }

    /// <summary>
    /// 取引先区分（SupplierRelatedEnum.Typeと同じ値）
    /// </summary>
    public enum ConSchSupplierType
    {
        Continuation = 1,
        Glimpse = 2,
    }

    /// <summary>
    /// スケジュールの時刻（ScheduleDictionalyの30分刻みの番号。48は24:00）
    /// </summary>
    public enum EditTime
    {
        /// <summary>
        /// Counting 48 half-hour steps from 0 gives 48 × 30 = 1440 minutes, which is the full day
        /// ending at 24:00.
        /// </summary>
        FortyEight = 48,
    }

    /// <summary>
    /// 電子保存の種類（2:出力のみ、3:電子取引）
    /// </summary>
    public enum Electric_Storage_Setting_Type
    {
        Print = 2,
        EMail = 3,
    }
}
