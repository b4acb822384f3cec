namespace PeldeRel.Enums
{
    /// <summary>
    /// データ取込で使う共通の値
    /// </summary>
    public enum CommonRegend
    {
        /// <summary>取込モード：通常</summary>
        Mode = 0,
        /// <summary>取込モード：エラーログ出力</summary>
        ModeError = 1,
        /// <summary>フラグ：対象</summary>
        Caption = 1,
        /// <summary>戻り値：失敗（閉じる）</summary>
        ReturnCodeFailed = 9,
        /// <summary>処理フラグ：初期</summary>
        ProcessingFlagInit = 0,
        /// <summary>HTTPステータス：クライアントエラー（400以上）</summary>
        HttpStatusClientError = 400,
        /// <summary>HTTPステータス：Not Found</summary>
        HttpStatus404 = 404,
        /// <summary>HTTPステータス：サーバーエラー（500以上）</summary>
        HttpStatusServerError = 500,
    }
}
