namespace PeldeRel.Enums
{
    /// <summary>
    /// 画面（ダイアログ）の戻り値。ReturnModel.ReturnCode と数値で比較します
    /// （SystemSettingEnum.ReturnType と同じ数値。0:OK、1:新規画面、2:登録、9:キャンセル）。
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// キャンセル
        /// </summary>
        Cancel = 9,
        /// <summary>
        /// OK
        /// </summary>
        OK = 0,
        /// <summary>
        /// 登録
        /// </summary>
        Registered = 2,
        /// <summary>
        /// 新規画面
        /// </summary>
        NewWindow = 1,
        /// <summary>
        /// 結果なし
        /// </summary>
        None = -1,
        /// <summary>
        /// 結果なし（Noneの別名）
        /// </summary>
        結果なし = None,
        /// <summary>
        /// NG
        /// </summary>
        NG = -2,
    }
}
