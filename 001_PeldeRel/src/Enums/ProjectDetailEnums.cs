/*
 * Defines the two estimate-progress values that the estimate screen can set on a project. Each
 * takes its number from ProjectSlipEnum.Status, so a cast to or from the stored status keeps the
 * same value.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 案件詳細Enum
    /// </summary>
    public static class ProjectDetailEnums
    {
        /// <summary>
        /// 見積の進捗（案件のstatus。ProjectSlipEnum.Statusと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum EstimateProgress
        {
            /// <summary>
            /// Because of the cast, changing a number in ProjectSlipEnum.Status moves this value
            /// with it.
            /// </summary>
            [EnumDisplayName("見積中")]
            Estimating = (int)ProjectSlipEnum.Status.Estimating,

            // 見積書の画面で状態を変えられるもう一方の状態（受注請書の受注・失注と対）
            [EnumDisplayName("見積破棄")]
            Submitted = (int)ProjectSlipEnum.Status.Discard,
        }
    }
}
