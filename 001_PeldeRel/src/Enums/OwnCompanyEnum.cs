/*
 * Lists the choices for the company's secret question settings, split into three separate sets of
 * six questions, plus the result codes of a usage limit check. Every set numbers its questions 1
 * to 6. A stored question number therefore identifies a question only together with the set it
 * belongs to. Each enum is registered with EnumDisplayNameConverter.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 自社情報Enum
    /// </summary>
    public static class OwnCompanyEnum
    {
        /// <summary>
        /// 秘密の質問集合1
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SecretQuestion1
        {
            [EnumDisplayName("母親の旧姓は")]
            Question1 = 1,
            [EnumDisplayName("初めて飼ったペットの名前は")]
            Question2 = 2,
            [EnumDisplayName("憧れの職業は")]
            Question3 = 3,
            [EnumDisplayName("小学生の担任の先生は")]
            Question4 = 4,
            [EnumDisplayName("子供の頃のニックネームは")]
            Question5 = 5,
            [EnumDisplayName("出生地は")]
            Question6 = 6,
        }

        /// <summary>
        /// 秘密の質問集合2
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SecretQuestion2
        {
            /// <summary>
            /// Question1 here has the value 1 just as in SecretQuestion1, but the text is
            /// different.
            /// </summary>
            [EnumDisplayName("両親が出会った町の名前は")]
            Question1 = 1,
            [EnumDisplayName("好きな食べ物は")]
            Question2 = 2,
            [EnumDisplayName("嫌いな食べ物は")]
            Question3 = 3,
            [EnumDisplayName("初めて買った車の名前は")]
            Question4 = 4,
            [EnumDisplayName("子供の頃の親友の名前は")]
            Question5 = 5,
            [EnumDisplayName("好きな動物の名前は")]
            Question6 = 6,
        }

        /// <summary>
        /// 秘密の質問集合3
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SecretQuestion3
        {
            [EnumDisplayName("思い出の場所は")]
            Question1 = 1,
            [EnumDisplayName("尊敬する人は")]
            Question2 = 2,
            [EnumDisplayName("初めて飛行機で行った場所は")]
            Question3 = 3,
            [EnumDisplayName("好きなスポーツチームは")]
            Question4 = 4,
            [EnumDisplayName("卒業した学校の名前は")]
            Question5 = 5,
            [EnumDisplayName("好きな町の名前は")]
            Question6 = 6,
        }

        /// <summary>
        /// 利用制限区分及び残数確認結果コード
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum UseLimit
        {
            /// <summary>
            /// UseLimit is not contiguous: 0 means usable, 8 means a threshold has been exceeded
            /// and 9 means the upper limit has been exceeded. The numbers 1 to 7 match no member.
            /// </summary>
            [EnumDisplayName("利用可能")]
            Available = 0,
            [EnumDisplayName("閾値超")]
            ThresholdSuper = 8,
            [EnumDisplayName("上限超")]
            MaxSuper = 9,
        }
    }
}
