#region using

using PeldeRel.Enums;
using System.ComponentModel;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入集計表の列挙値
    /// </summary>
    public class J_3_6ViewModel
    {
        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>全て</summary>
            [EnumDisplayName("全て")]
            all,
            /// <summary>仕入先</summary>
            [EnumDisplayName("仕入先")]
            supplier,
            /// <summary>部門</summary>
            [EnumDisplayName("部門")]
            department,
            /// <summary>自社担当者</summary>
            [EnumDisplayName("自社担当者")]
            staff
        }

        /// <summary>
        /// 集計区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_type
        {
            /// <summary>集計区分１</summary>
            [EnumDisplayName("集計区分１")]
            Aggregate1 = 1,
            /// <summary>集計区分２</summary>
            [EnumDisplayName("集計区分２")]
            Aggregate2 = 2,
            /// <summary>集計区分３</summary>
            [EnumDisplayName("集計区分３")]
            Aggregate3 = 3,
            /// <summary>集計区分４</summary>
            [EnumDisplayName("集計区分４")]
            Aggregate4 = 4
        }

        /// <summary>
        /// 並び順
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_sort_order
        {
            /// <summary>昇順</summary>
            [EnumDisplayName("昇順")]
            asc,
            /// <summary>降順</summary>
            [EnumDisplayName("降順")]
            desc
        }
    }
}
