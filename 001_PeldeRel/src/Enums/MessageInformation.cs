/*
 * Catalogs information messages: each member has its EnumDisplayName text, some with
 * composite-format placeholders, and EnumDisplayNameConverter is attached through TypeConverter.
 * I0001 to I0023 run 1 to 23 without gaps. I9999 and Info9999 take 9999 and 9998, and three named
 * members take 9001 to 9003.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// インフォメーションメッセージ種別
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MessageInformation
    {
        [EnumDisplayName("処理が完了しました。")]
        I0001 = 1,

        [EnumDisplayName("端末「{0}」でログインされたため、アプリを終了します。")]
        I0002 = 2,

        [EnumDisplayName("仮パスワードを発行し、\r\nメールで送信しました。")]
        I0003 = 3,

        [EnumDisplayName("{0}の方でログインされたため、ログアウトしました。")]
        I0004 = 4,

        [EnumDisplayName("データのエクスポートが終了しました。")]
        I0005 = 5,

        [EnumDisplayName("新しいパスワードに変更しました。")]
        I0006 = 6,

        [EnumDisplayName("パスワードは数字と大文字・小文字のアルファベットを含む8文字以上で設定してください。")]
        I0007 = 7,

        [EnumDisplayName("{0}しました。")]
        I0008 = 8,

        [EnumDisplayName("作成可能枚数の限度数に達したので伝票は作成できません。")]
        I0009 = 9,

        [EnumDisplayName("あと{0}回、案件作成が可能です。")]
        I0010 = 10,

        [EnumDisplayName("取込処理が完了しました。")]
        I0011 = 11,

        [EnumDisplayName("同案件、同商品の発注があります。")]
        I0012 = 12,

        [EnumDisplayName("登録済みのデータです。該当データを呼出し編集しますか？")]
        I0013 = 13,

        [EnumDisplayName("与信限度額が未設定です。")]
        I0014 = 14,

        [EnumDisplayName("{0}が完了しました。")]
        I0015 = 15,

        [EnumDisplayName("{0}対象となる{1}が{2}されました。\r\n自社締めされたデータは{3}できません。")]
        I0016 = 16,

        /// <summary>
        /// Has seven placeholders, {0} to {6}, so seven arguments are needed if the text goes
        /// through string.Format; six would throw FormatException.
        /// </summary>
        [EnumDisplayName("{0}処理対象となる{1}の{2}より{3}に\r\n同じ{4}で{5}案件が存在します。\r\n処理が実行されると同時にその分も{6}ます。")]
        I0017 = 17,

        [EnumDisplayName("締日締めへの変更であるため初回残高設定を自動登録しました。\r\n初回残高設定にて登録内容を確認してください。")]
        I0018 = 18,

        [EnumDisplayName("Googleカレンダー未反映のイベントがありませんでした。")]
        I0019 = 19,

        [EnumDisplayName("{0}のため、{1}出来ません。")]
        I0020 = 20,

        [EnumDisplayName("既にその{0}は開いています。")]
        I0021 = 21,

        [EnumDisplayName("はじめに自社の情報を登録します。必須情報となっている赤文字の項目を中心に必要な情報を入力してください。")]
        I0022 = 22,

        [EnumDisplayName("権限設定により、{0}のみ{1}可能です。")]
        I0023 = 23,
        /// <summary>
        /// A bare {0} template whose message is the single argument; Info9999 below sits at 9998,
        /// so the two values stay distinct.
        /// </summary>
        [EnumDisplayName("{0}")]
        I9999 = 9999,

        /// <summary>
        /// ログインランチャーの名前で呼ばれるメッセージ
        /// </summary>
        [EnumDisplayName("{0}しました。")]
        Info9999 = 9998,

        /// <summary>
        /// 9001 to 9003 lie between 23 and 9998, so none of them overlaps an I-numbered member.
        /// </summary>
        [EnumDisplayName("パスワードを変更しました。")]
        AChanged = 9001,

        [EnumDisplayName("仮パスワードをメールで送信しました。")]
        AAuthMmailSend = 9002,

        [EnumDisplayName("仮パスワードを発行しました。")]
        InfoBRM003 = 9003
    }
}
