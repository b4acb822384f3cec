/*
 * Lists the amounts a purchase report can aggregate, purchase or gross profit, with explicit
 * values 1 and 2 and display names read by EnumDisplayNameConverter.
 */
#region using

using PeldeRel.Enums;
using System.ComponentModel;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入実績の列挙値
    /// </summary>
    public class J_3_4ViewModel
    {
        /// <summary>
        /// 集計金額
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_amount
        {
            [EnumDisplayName("仕入")]
            Purchase = 1,
            [EnumDisplayName("粗利")]
            GrossProfit = 2,
        }
    }
}
