/*
 * Defines the aggregation units one report screen offers, shown through EnumDisplayNameConverter
 * by their display names; numbering starts at 1, so Customer is 1, Department 2 and Staff 3.
 */
#region using

using PeldeRel.Enums;
using System.ComponentModel;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件状況別集計表の列挙値
    /// </summary>
    public class J_1_4ViewModel
    {
        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            [EnumDisplayName("得意先")]
            Customer = 1,
            [EnumDisplayName("部門")]
            Department,
            [EnumDisplayName("自社担当者")]
            Staff
        }
    }
}
