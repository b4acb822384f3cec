/*
 * Defines the numbered confirmation questions that can be put to the user, each member carrying
 * its Japanese message text in EnumDisplayName, and registers EnumDisplayNameConverter as the
 * enum's TypeConverter. The texts can contain composite placeholders such as {0}, which the caller
 * fills in, and CRLF pairs that split the question over several lines.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// メッセージ(質問)
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MessageQuestion
    {
        /// <summary>
        /// Each value equals the digits of its name (Q0001 = 1). No member has the value 11 or 13
        /// to 16, so casting one of those numbers gives a value with no member and no attached
        /// text.
        /// </summary>
        [EnumDisplayName("端末「{0}」がログイン中です。\r\n強制ログインしますか？")]
        Q0001 = 1, 

        [EnumDisplayName("内容が変更されていますが登録されていません。\r\n登録をせず画面を閉じますか？")]
        Q0002 = 2, 

        /// <summary>
        /// Takes two values in order: {0} is the object of the action and {1} is the action itself,
        /// so swapping the arguments breaks the sentence.
        /// </summary>
        [EnumDisplayName("{0}を{1}します。\r\nよろしいですか？")]
        Q0003 = 3, 

        [EnumDisplayName("選択された{0}を削除します。\r\nよろしいですか？")]
        Q0004 = 4,
        
        /// <summary>
        /// Takes three values, {0} to {2}, in the order they appear in the sentence.
        /// </summary>
        [EnumDisplayName("{0}の{1}を{2}します。\r\nよろしいですか？")]
        Q0005 = 5, 

        [EnumDisplayName("内容が変更されていますが登録されていません。\r\n処理を続行しますか？")]
        Q0006 = 6,

        [EnumDisplayName("既存のデータが存在しています。\r\n上書きしてよろしいですか？")]
        Q0007 = 7,

        [EnumDisplayName("入金総額が更新前より少なくなっています。\r\n入金割振情報を解除しますがよろしいですか？")]
        Q0008 = 8,

        [EnumDisplayName("必要係数単位で計算します。\r\nよろしいですか？")]
        Q0009 = 9,

        [EnumDisplayName("原価書は、必要係数で計算しますか？")]
        Q0010 = 10,

        [EnumDisplayName("部門が存在しています。\r\n削除してよろしいですか？")]
        Q0012 = 12,
        
        [EnumDisplayName("登録後、\r\n取引先種別「{0}」から「{1}」への変更はできません。\r\n登録してもよろしいですか？")]
        Q0017 = 17,

        /// <summary>
        /// {0} is a row count here. Q0038 asks the same question with the subject passed as {0} and
        /// the count moved to {1}.
        /// </summary>
        [EnumDisplayName("データが{0}件以上存在しています。全て表示してよろしいですか？")]
        Q0018 = 18,

        [EnumDisplayName("取引先種別の変更を行います。\r\n登録処理を続行しますがよろしいですか？")]
        Q0019 = 19,

        [EnumDisplayName("登録済みのデータです。該当データを呼出し編集しますか？")]
        Q0020 = 20,

        [EnumDisplayName("データが存在しています。コピーデータで上書きしますか？")]
        Q0021 = 21,

        [EnumDisplayName("{0}から{1}までの期間のデータを削除します。よろしいですか？")]
        Q0022 = 22,

        [EnumDisplayName("現在の明細をクリアして、{0}件のデータで上書きします。\r\n処理を続行してもよろしいですか？")]
        Q0023 = 23,

        /// <summary>
        /// The trailing {0} sits in brackets on its own line after the question, below the fixed
        /// text.
        /// </summary>
        [EnumDisplayName("内容が変更されている伝票が存在しています。\r\n処理を続行してもよろしいですか？\r\n[{0}]")]
        Q0024 = 24,

        [EnumDisplayName("全てのタブを閉じます。よろしいですか？")]
        Q0025 = 25,

        [EnumDisplayName("ログアウトします。よろしいですか？")]
        Q0026 = 26,

        [EnumDisplayName("内容が変更されていますが登録されていません。\r\n登録せずに目標予算を切り替えますか？")]
        Q0027 = 27,

        [EnumDisplayName("内容が変更されていますが登録されていません。\r\n登録せずに{0}しますか？")]
        Q0028 = 28,

        [EnumDisplayName("Googleアカウント認証を行います。よろしいですか？")]
        Q0029 = 29,

        [EnumDisplayName("Googleアカウント認証を解除します。よろしいですか？")]
        Q0030 = 30,

        [EnumDisplayName("Googleカレンダーにスケジュールを反映します。よろしいですか？")]
        Q0031 = 31,

        [EnumDisplayName("開始時刻・終了時刻ともに00:00のため終日設定に変更します。\r\nよろしいですか？")]
        Q0032 = 32,

        [EnumDisplayName("過剰発注アラート。\r\n商品「{0}」は、指定された期間内に同じ案件で発注されています。\r\n保存してよろしいですか？")]
        Q0033 = 33,
        
        [EnumDisplayName("登録していない変更内容は破棄されます。\r\n処理を続行しますか？")]
        Q0034 = 34,

        [EnumDisplayName("保存されていない変更は破棄されますが、このまま閉じてもよろしいですか？")]
        Q0035 = 35,

        [EnumDisplayName("ファイルを出力しました\r\n開きますか？")]
        Q0036 = 36,

        [EnumDisplayName("現在のタブの明細がすべてクリアされます。\r\nよろしいですか？")]
        Q0037 = 37,

        [EnumDisplayName("{0}が{1}件以上存在しています。全て表示してよろしいですか？")]
        Q0038 = 38,

        /// <summary>
        /// Q9999 and ConfirmPath consist of nothing but {0}, so the caller supplies the whole
        /// question. ConfirmPath is declared after Q9999 but has the lower value 9001; declaration
        /// order does not affect enum values.
        /// </summary>
        [EnumDisplayName("{0}")]
        Q9999 = 9999,

        /// <summary>
        /// 起動中のプログラムの確認（ログインランチャー）
        /// </summary>
        [EnumDisplayName("{0}")]
        ConfirmPath = 9001,
    }
}
