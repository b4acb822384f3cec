/*
 * Names the limit dialog to show, in plain, add-option and download forms for each of two limits;
 * with no access modifier the enum is internal.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    enum DialogType
    {
        /// <summary>
        /// Members 0, 2 and 4 share one label and 1, 3 and 5 share the other, so the label alone
        /// does not tell which member it came from.
        /// </summary>
        [EnumDisplayName("閾値越えダイアログ")]
        Hreshold_limit_add_option = 0,
        [EnumDisplayName("最大容量超えダイアログ")]
        Upper_limit_add_option = 1,
        [EnumDisplayName("閾値越えダイアログ")]
        Threshold_limit = 2,
        [EnumDisplayName("最大容量超えダイアログ")]
        Upper_limit = 3,
        [EnumDisplayName("閾値越えダイアログ")]
        Download_threshold_limit = 4,
        [EnumDisplayName("最大容量超えダイアログ")]
        Download_upper_limit = 5
    }
}
