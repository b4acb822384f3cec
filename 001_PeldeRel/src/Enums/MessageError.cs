/*
 * Catalogs error messages: each member's EnumDisplayName holds the Japanese message text, and
 * TypeConverter points TypeDescriptor at EnumDisplayNameConverter for the type. Many texts are
 * templates with composite-format placeholders such as {0} and {1}. In the first block, member
 * values follow the digits in the name (E0001 is 1), with gaps where a number is unused. A second
 * block from 9000 up holds short-named members and named errors, whose values stay clear of the
 * first block.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// エラーメッセージ種別
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MessageError
    {
        /// <summary>
        /// If this text is filled with string.Format, every placeholder index needs an argument:
        /// {0} here takes one, and a call with none throws FormatException.
        /// </summary>
        [EnumDisplayName("{0}が未入力です。")]
        E0001 = 1,

        [EnumDisplayName("{0}が存在しません。")]
        E0002 = 2,

        [EnumDisplayName("{0}を選択してください。")]
        E0003 = 3,

        /// <summary>
        /// Texts without placeholders, like this one, need no arguments; string.Format ignores any
        /// extra ones passed.
        /// </summary>
        [EnumDisplayName("マスタに登録されていません。")]
        E0004 = 4,

        [EnumDisplayName("入力されたコードは現在使用できません。")]
        E0005 = 5,

        [EnumDisplayName("入力されたコードはマスタに存在しません。")]
        E0006 = 6,

        [EnumDisplayName("入力された値に誤りがあります。")]
        E0007 = 7,

        [EnumDisplayName("対象データが存在しません。")]
        E0008 = 8,

        [EnumDisplayName("ログインＩＤまたはパスワードが違います。")]
        E0009 = 9,

        [EnumDisplayName("ログインＩＤが違います。")]
        E0010 = 10,

        [EnumDisplayName("ライセンスの有効期限内ではありません。")]
        E0011 = 11,

        [EnumDisplayName("秘密の質問の答えが違います。")]
        E0012 = 12,

        [EnumDisplayName("データが選択されていません。")]
        E0013 = 13,

        [EnumDisplayName("複数のデータが選択されています。")]
        E0014 = 14,

        [EnumDisplayName("入力されたコードは既に存在しています。")]
        E0015 = 15,

        [EnumDisplayName("請求サマリが存在しているため、削除処理を取り消します。")]
        E0016 = 16,

        [EnumDisplayName("支払サマリが存在しているため、削除処理を取り消します。")]
        E0017 = 17,

        [EnumDisplayName("該当データが参照設定されているため、削除処理を取り消します。")]
        E0018 = 18,

        [EnumDisplayName("締日以前に支払月と支払日が設定されているため、削除処理を取り消します。")]
        E0019 = 19,

        [EnumDisplayName("同日締日を設定しているため、削除処理を取り消します。")]
        E0020 = 20,

        [EnumDisplayName("仮パスワードの有効期限が切れています。")]
        E0021 = 21,

        [EnumDisplayName("{0}の指定が不足しています。")]
        E0022 = 22,

        [EnumDisplayName("{0}が数字ではありません。")]
        E0023 = 23,

        [EnumDisplayName("{0}が日付ではありません。")]
        E0024 = 24,

        [EnumDisplayName("{0}は{1}文字以内で指定してください。")]
        E0025 = 25,

        [EnumDisplayName("重複するデータが既に登録されています。")]
        E0026 = 26,

        [EnumDisplayName("対象のデータは存在しませんでした。")]
        E0027 = 27,

        [EnumDisplayName("締日の設定が昇順以外のため、削除処理を取り消します。")]
        E0028 = 28,

        [EnumDisplayName("該当する取引先の件数が、システム設定の「{0}」より多いため、検索を中止します。")]
        E0029 = 29,

        [EnumDisplayName("該当する商品の件数が、システム設定の「{0}」より多いため、検索を中止します。")]
        E0030 = 30,

        [EnumDisplayName("開始が終了より後になっています。")]
        E0031 = 31,

        [EnumDisplayName("新しいパスワードと確認用が一致しません。")]
        E0032 = 32,

        [EnumDisplayName("{0}処理に失敗しました。")]
        E0033 = 33,

        [EnumDisplayName("{0}が登録済の値と一致しません。")]
        E0034 = 34,

        [EnumDisplayName("読込まれたファイルに{0}が有りません。ファイルを選択し直してください。")]
        E0035 = 35,

        [EnumDisplayName("{0}への接続を解除します。")]
        E0036 = 36,

        [EnumDisplayName("パスワードと確認用が一致しません。")]
        E0037 = 37,

        [EnumDisplayName("{0}に{1}以外が入力されています。")]
        E0038 = 38,

        [EnumDisplayName("{0}が{1}では{2}は選択できません。")]
        E0039 = 39,

        [EnumDisplayName("{0}以下で設定してください。")]
        E0040 = 40,

        [EnumDisplayName("{0}の入力値は{1}ではありません。")]
        E0041 = 41,

        [EnumDisplayName("{0}は締めが行われているため登録または更新できません。")]
        E0042 = 42,

        [EnumDisplayName("{0}は締めが行われているため削除できません。")]
        E0043 = 43,

        [EnumDisplayName("採番値が最大のため採番できませんでした。")]
        E0044 = 44,

        /// <summary>
        /// Three arguments fill {0}, {1} and {2} in order; with only two, string.Format throws
        /// because index 2 has no argument.
        /// </summary>
        [EnumDisplayName("{0}は{1}から{2}で設定してください。")]
        E0045 = 45,

        [EnumDisplayName("{0}は有りません。{1}")]
        E0046 = 46,

        [EnumDisplayName("{0}の桁数が規定範囲内ではありません。")]
        E0047 = 47,

        [EnumDisplayName("{0}を登録できませんでした。")]
        E0048 = 48,

        [EnumDisplayName("{0}は処理失敗（{1}）")]
        E0049 = 49,

        [EnumDisplayName("{0}と{1}が一致しません。")]
        E0050 = 50,

        [EnumDisplayName("{0}に複数の{1}が有ります。いづれか一つを選択してください。")]
        E0051 = 51,

        [EnumDisplayName("{0}以外のファイルが選択されています。{0}のファイルを選択してください。")]
        E0052 = 52,

        [EnumDisplayName("既定のフォーマットと一致しませんでした。")]
        E0053 = 53,

        [EnumDisplayName("{0}コード入力直後のため登録・検索が出来ませんでした。\r\n再度、登録または検索ボタンをクリックしてください。")]
        E0054 = 54,

        [EnumDisplayName("{0}できません。{1}")]
        E0055 = 55,

        [EnumDisplayName("{0}の{1}が存在しません。")]
        E0056 = 56,

        [EnumDisplayName("{0}の権限がありません。")]
        E0057 = 57,

        [EnumDisplayName("取引先に登録された締日を選択してください。")]
        E0058 = 58,

        [EnumDisplayName("{0}{1}の{2}を選択してください。")]
        E0059 = 59,

        [EnumDisplayName("締処理から作成された{0}サマリが存在するため、{1}処理ができませんでした。")]
        E0060 = 60,

        [EnumDisplayName("{0}削除できません。")]
        E0061 = 61,

        [EnumDisplayName("この伝票はステータスが「仮売上」のため、他伝票の登録または更新を行えません。")]
        E0062 = 62,

        [EnumDisplayName("自社締期間内なので伝票を作成することができません。\r\n伝票を作成する場合は自社締を解除してください。")]
        E0063 = 63,

        [EnumDisplayName("{0}以前の日付で{1}は作成できません。")]
        E0064 = 64,

        [EnumDisplayName("列{0}:{1}に誤りがあります。")]
        E0065 = 65,

        [EnumDisplayName("{0}締処理の期間内のため、伝票を作成することができません。")]
        E0066 = 66,

        [EnumDisplayName("選択された値は既に削除または変更されています。")]
        E0067 = 67,

        [EnumDisplayName("{0}以上で入力してください。")]
        E0068 = 68,

        [EnumDisplayName("{0}に正しい値を入力してください。")]
        E0069 = 69,

        /// <summary>
        /// Has no placeholders but contains a \r\n break, so it shows as a two-line message.
        /// </summary>
        [EnumDisplayName("エラーが発生しました。\r\n作成中のデータなどを保存した上で、システムの再起動をお願いします。")]
        E0070 = 70,

        [EnumDisplayName("締処理で作成されたサマリが存在するため処理を取り消します。")]
        E0071 = 71,

        [EnumDisplayName("{0}の{1}が存在するため締日の変更はできません。")]
        E0072 = 72,

        [EnumDisplayName("変更後のユーザー数が現在の設定済ユーザー数より少ないため処理を取り消します。")]
        E0073 = 73,

        [EnumDisplayName("初回残高が設定されていない取引先が存在します。\r\n初回残高を設定してください。")]
        E0074 = 74,

        [EnumDisplayName("締作業で作成されたサマリが存在するため処理を取り消します。")]
        E0075 = 75,

        [EnumDisplayName("見積有効期限切れのため、伝票を登録または更新することができません。")]
        E0076 = 76,

        [EnumDisplayName("{0}が重複しています。")]
        E0077 = 77,

        [EnumDisplayName("{0}列目に{1}が設定されていません。")]
        E0078 = 78,

        [EnumDisplayName("ファイルを閉じてやり直してください。")]
        E0079 = 79,

        [EnumDisplayName("コピー元と同じ行です。別の行を選択してください。")]
        E0080 = 80,

        [EnumDisplayName("締日1＜締日２＜締日３となるように設定してください。")]
        E0081 = 81,

        [EnumDisplayName("{0}より大きい{1}は設定できません。")]
        E0082 = 82,

        [EnumDisplayName("{0}は{1}での要尺計算はできません。")]
        E0083 = 83,


        /// <summary>
        /// No members exist for 84 and 85, so casting either number gives an unnamed value with no
        /// label.
        /// </summary>
        [EnumDisplayName("データ取込みの最大ファイルサイズ{0}KBを超えているため処理を取り消します。")]
        E0086 = 86,

        [EnumDisplayName("対象ファイルが開かれているため、処理を取り消します。")]
        E0087 = 87,

        [EnumDisplayName("{0}に不正な値が選択されたため登録できません。")]
        E0088 = 88,

        [EnumDisplayName("データがありません。")]
        E0089 = 89,

        [EnumDisplayName("{0}の開始日が終了日の後になっています。")]
        E0090 = 90,

        [EnumDisplayName("{0}の終了日が開始日の前になっています。")]
        E0091 = 91,

        [EnumDisplayName("{0}が{1}内ではありません。")]
        E0092 = 92,

        [EnumDisplayName("「値引後小計」は、直前の「小計」「見出小計」から現在行までの間に、\r\n「値引」行しかない時のみ指定可能です。")]
        E0093 = 93,

        [EnumDisplayName("同一データを取込み中のため処理を取り消します。")]
        E0094 = 94,

        [EnumDisplayName("データ取込みの同時実行数が{0}を超えているため処理を取り消します。")]
        E0095 = 95,

        [EnumDisplayName("使用中{0}のため削除できません。")]
        E0096 = 96,

        /// <summary>
        /// The letters YYYYMM in the text are plain characters, not a placeholder; only {0} is
        /// filled.
        /// </summary>
        [EnumDisplayName("{0}がYYYYMMの形式ではありません。")]
        E0097 = 97,

        [EnumDisplayName("{0}は12ヵ月以内で指定してください。")]
        E0098 = 98,

        /// <summary>
        /// {1} appears before {0}, so the second argument is printed first; argument order follows
        /// the index, not the position in the text.
        /// </summary>
        [EnumDisplayName("{1}は{0}と同じものを指定できません。")]
        E0099 = 99,

        [EnumDisplayName("ご契約のプランでは利用できません。")]
        E0100 = 100,

        [EnumDisplayName("ご利用のユーザーはアクセス権限がありません。")]
        E0101 = 101,

        [EnumDisplayName("ご利用可能の上限数が近づいてきています。\r\n不要なデータを削除してください。")]
        E0102 = 102,
        [EnumDisplayName("ご利用可能の上限数を超えています。新規のデータの登録ができません。\r\n不要なデータを削除してください。")]
        E0103 = 103,

        [EnumDisplayName("{0}の終了年月が開始年月の前になっています。")]
        E0104 = 104,

        /// <summary>
        /// Value 105 is unused, as are 123 and 136 further down, and Enum.IsDefined reports false
        /// for them.
        /// </summary>
        [EnumDisplayName("システム設定画面の「フォルダ設定」－「保存先の設定」に正しいフォルダを設定してください。")]
        E0106 = 106,

        [EnumDisplayName("割振残額がマイナスになっています。")]
        E0107 = 107,

        [EnumDisplayName("{0}が{1}とは異なります。")]
        E0108 = 108,

        [EnumDisplayName("秘密の質問と答えは１～３すべて設定してください。")]
        E0109 = 109,

        [EnumDisplayName("今のパスワードが違います。")]
        E0110 = 110,

        [EnumDisplayName("認証トークンが無効です。ログインをやり直してください。")]
        E0111 = 111,


        [EnumDisplayName("{0}は{1}以外を入力できません。")]
        E0112 = 112,

        [EnumDisplayName("Googleアカウント認証操作に失敗しました。\r\n再度認証操作を行ってください。")]
        E0113 = 113,

        [EnumDisplayName("反映対象の「GoogleカレンダーID」が存在しません。\r\nシステム設定画面の「GoogleカレンダーID」に正しい値を設定してください。")]
        E0114 = 114,

        [EnumDisplayName("Googleアカウント認証されていない、または解除されています。\r\nGoogleアカウント認証画面で認証操作を行って下さい。")]
        E0115 = 115,

        [EnumDisplayName("Googleアカウント認証が未使用の設定になっています。\r\nシステム設定画面の「Googleアカウント認証を使用する」をONにし\r\n「カレンダーID」を設定して下さい。")]
        E0116 = 116,

        [EnumDisplayName("Googleカレンダー操作が一定時間内処理上限を超えているようです。\r\nしばらく立ってから再度操作してください。")]
        E0117 = 117,

        [EnumDisplayName("該当するイベントは変更または削除された可能性があります。")]
        E0118 = 118,

        [EnumDisplayName("他の端末で対象のイベントが変更または削除された可能性があります。\r\n再度「Googleカレンダーに反映」を操作してください。")]
        E0119 = 119,

        [EnumDisplayName("他の端末でGoogleカレンダー反映操作が行われた可能性があります。\r\n再度「Googleカレンダーに反映」を操作してください。")]
        E0120 = 120,

        [EnumDisplayName("重複する{0}が{1}として既に登録されています。")]
        E0121 = 121,

        [EnumDisplayName("{0}が開かれています。\r\nファイルを閉じて再度出力をやり直してください。")]
        E0122 = 122,

        [EnumDisplayName("同一日で時刻を指定する場合、30分間隔で指定してください。")]
        E0124 = 124,

        [EnumDisplayName("自社締めされている日は指定できません。")]
        E0125 = 125,

        /// <summary>
        /// Uses four placeholders, {0} to {3}, with {1} appearing twice. It breaks lines with \n
        /// rather than \r\n, as E0127 and E0130 also do.
        /// </summary>
        [EnumDisplayName("この{0}は{1}に{2}が行われているため、入力されている{3}は設定できません。\n{1}以降の日付を指定してください。")]
        E0126 = 126,

        [EnumDisplayName("{0}には次の文字は使えません。\n{1}")]
        E0127 = 127,

        [EnumDisplayName("単価マトリクスの設定がありません。")]
        E0128 = 128,

        [EnumDisplayName("要尺の設定がありません。")]
        E0129 = 129,

        [EnumDisplayName("GoogleDriveエラー。\n{0}")]
        E0130 = 130,

        [EnumDisplayName("バージョンアップ期限を過ぎているためバージョンアップができません。")]
        E0131 = 131,

        [EnumDisplayName("「値引」は、現在行より前に、「明細」行が存在する時のみ指定可能です。")]
        E0132 = 132,

        [EnumDisplayName("管理番号が変更されているため、処理を取り消します。")]
        E0133 = 133,

        [EnumDisplayName("{0}が{1}より後になっています。")]
        E0134 = 134,

        [EnumDisplayName("内容が変更されていますが登録されていません。\r\n処理を続行するには登録を行ってください。")]
        E0135 = 135,

        [EnumDisplayName("契約期間内ではありません。")]
        E0137 = 137,

        [EnumDisplayName("現在、前月までの利用料金のお支払が確認されていないため\r\n利用が制限されております。\r\n\r\n利用再開の際はお問い合わせ窓口よりメールにてお問い合わせください。\r\n\r\nメールはGoolipのWebサイトよりチャット経由で頂くか、\r\nGoolipのWebページ最下部の「お問い合わせ」からお送りください。\r\nhttps://www.ixravo.example/contact/")]
        E0138 = 138,

        [EnumDisplayName("軽減税率の行が混在する場合計算できません。")]
        E0139 = 139,

        [EnumDisplayName("この案件は請求済のため、\r\n開始日時 / 終了日時は編集できません。")]
        E0140 = 140,

        [EnumDisplayName("選択可能な出力項目は６項目となります。")]
        E0141 = 141,

        /// <summary>
        /// Same text as E0054 except that the word コード after {0} is absent.
        /// </summary>
        [EnumDisplayName("{0}入力直後のため登録・検索が出来ませんでした。\r\n再度、登録または検索ボタンをクリックしてください。")]
        E0142 = 142,

        /// <summary>
        /// A bare {0} template: the whole message is the single argument, so it can carry any text
        /// that has no member of its own.
        /// </summary>
        [EnumDisplayName("{0}")]
        E9999 = 9999,

        /// <summary>
        /// ログインランチャーの名前で呼ばれるメッセージ
        /// </summary>
        [EnumDisplayName("ログインＩＤまたはパスワードが違います。")]
        E009 = 9009,

        /// <summary>
        /// Short-named members take 9000 plus the digits of their name, so E009 is 9009 and does
        /// not collide with E0009 (9). This holds even where both members have the same text, as
        /// E009 and E0009 or E021 and E0021 do.
        /// </summary>
        [EnumDisplayName("ご契約が終了しています。")]
        E137 = 9137,

        [EnumDisplayName("ライセンスの有効期限が切れています。")]
        E011 = 9011,

        [EnumDisplayName("{0}できませんでした。{1}")]
        E055 = 9055,

        [EnumDisplayName("仮パスワードの有効期限が切れています。")]
        E021 = 9021,

        [EnumDisplayName("{0}できませんでした。")]
        E033 = 9033,

        /// <summary>
        /// Follows the same short-name rule at 9070; its text differs from that of E0070.
        /// </summary>
        [EnumDisplayName("サービス設定の取得に失敗しました。")]
        E070 = 9070,

        /// <summary>
        /// Named errors take 9100 to 9105 in order, and none of them collides with a short-named
        /// value, the highest of which is 9137.
        /// </summary>
        [EnumDisplayName("データの処理中にエラーが発生しました。")]
        DataExceptionError = 9100,

        [EnumDisplayName("サーバーとの通信でエラーが発生しました。（{0}）")]
        WebApiError = 9101,

        /// <summary>
        /// E055, NetworkConnectionError and ErrorBRW054 share one two-placeholder text, so the
        /// shown message does not reveal which of the three was used.
        /// </summary>
        [EnumDisplayName("{0}できませんでした。{1}")]
        NetworkConnectionError = 9102,

        [EnumDisplayName("該当するデータがありません。")]
        NotApplicableData = 9103,

        [EnumDisplayName("{0}できませんでした。{1}")]
        ErrorBRW054 = 9104,

        [EnumDisplayName("通信エラーが発生しました。")]
        ErrorBRW069 = 9105,

        /// <summary>
        /// 9999 belongs to E9999, so this value of 9998 keeps the two members distinct; a member at
        /// 9999 would alias E9999, and Enum.ToString could return either name.
        /// </summary>
        [EnumDisplayName("{0}")]
        WARN9999 = 9998
    }
}
