/*
 * Exposes the detail-line display flag under a display name. A cast keeps its number identical to
 * SlipEnum.DisplayFlag.有効.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 伝票共通Enum
    /// </summary>
    public static class ShipmentCommonEnum
    {
        /// <summary>
        /// 明細の表示フラグ（display_flag。SlipEnum.DisplayFlagと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DisplayFlag
        {
            [EnumDisplayName("表示")]
            Display = (int)SlipEnum.DisplayFlag.有効,
        }
    }
}
