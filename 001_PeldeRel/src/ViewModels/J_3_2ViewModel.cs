#region using

using PeldeRel.Enums;
using System.ComponentModel;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入推移
    /// </summary>
    public partial class J_3_2ViewModel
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
    }
}
