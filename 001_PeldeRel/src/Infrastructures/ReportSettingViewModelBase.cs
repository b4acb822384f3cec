/*
 * Base class for report output setting screens. Each screen overrides CreateApiParameter to build
 * the key/value parameters sent to the report API.
 */
using PeldeRel.Enums;
using System.Collections.Generic;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// 帳票出力設定画面のViewModel基底クラス
    /// </summary>
    public class ReportSettingViewModelBase : ViewModelBase
    {
        /// <summary>
        /// 帳票APIのパラメータを作成します。
        /// </summary>
        /// <param name="reportType">帳票種類</param>
        /// <param name="targetId">対象ID</param>
        /// <returns>APIパラメータ</returns>
        public virtual Dictionary<string, string> CreateApiParameter(ReportTypes reportType, IList<int> targetId)
        {
            // The default returns an empty map, so a screen that does not override it sends no
            // parameters.
            return new Dictionary<string, string>();
        }
    }
}
