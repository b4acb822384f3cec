namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// 画面共通の定数
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// フラグON（検索画面の新規作成ボタンを表示する等）
        /// </summary>
        public const int FLAG_ON = 1;
    }
}
