namespace PeldeRel.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// 条件タイプの列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ConditionTypes
    {
        /// <summary>中身が等しい</summary>
        [EnumDisplayName("eq:")]
        Equal = 0,

        /// <summary>中身が等しくない</summary>
        [EnumDisplayName("neq:")]
        NotEquals = 1,

        /// <summary>大きい</summary>
        [EnumDisplayName("gt:")]
        GreeaterThan = 2,

        /// <summary>以上</summary>
        [EnumDisplayName("gte:")]
        GreaterThanOrEqualsTo = 3,

        /// <summary>小さい</summary>
        [EnumDisplayName("lt:")]
        LessThan = 4,

        /// <summary>以下</summary>
        [EnumDisplayName("lte:")]
        LessThanOrEqualsTo = 5,

        /// <summary>複数指定</summary>
        [EnumDisplayName("in:")]
        IN = 6,

        /// <summary>複数指定で含まない</summary>
        [EnumDisplayName("nin:")]
        NotIN = 7,

        /// <summary>範囲指定</summary>
        [EnumDisplayName("btn:")]
        Between = 8,

        /// <summary>%を付けて文字検索</summary>
        [EnumDisplayName("like:")]
        Like = 9,

        /// <summary>後ろに%を付けて文字検索</summary>
        [EnumDisplayName("ps:")]
        PrefixSearch = 10,

        /// <summary>前に%を付けて文字検索</summary>
        [EnumDisplayName("ss:")]
        SuffixSearch = 11,

        /// <summary>NULLフィールド</summary>
        [EnumDisplayName("nul:")]
        IsNull = 12,

        /// <summary>NULLフィールドを含まない</summary>
        [EnumDisplayName("nnul:")]
        IsNotNull = 13,

        /// <summary>%を付けて文字検索、複数指定</summary>
        [EnumDisplayName("likes:")]
        Likes = 14,
    }
}
