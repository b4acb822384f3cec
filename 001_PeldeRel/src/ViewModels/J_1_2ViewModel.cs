#region using

using PeldeRel.Enums;
using System.ComponentModel;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 売上原価集計表の列挙値
    /// </summary>
    public class J_1_2ViewModel
    {
        /// <summary>
        /// 粗利計算
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_gross_profit_calc
        {
            /// <summary>案件原価</summary>
            [EnumDisplayName("案件原価")]
            ProjectSlipCost,
            /// <summary>実績原価</summary>
            [EnumDisplayName("実績原価")]
            ActualCost
        }

        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>全て</summary>
            [EnumDisplayName("全て")]
            all,
            /// <summary>得意先</summary>
            [EnumDisplayName("得意先")]
            customer,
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
    }
}
