using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 送信先の種類
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum SendTypes
    {
        /// <summary>
        /// 宛先
        /// </summary>
        [EnumDisplayName("宛先")]
        to,

        /// <summary>
        /// Cc
        /// </summary>
        [EnumDisplayName("Cc")]
        cc,

        /// <summary>
        /// Bcc
        /// </summary>
        [EnumDisplayName("Bcc")]
        bcc,

        /// <summary>
        /// 差出人
        /// </summary>
        [EnumDisplayName("差出人")]
        from,
    }
}
