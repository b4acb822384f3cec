using Livet;
using System.Collections.Generic;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 検索条件の基底クラスです。
    /// </summary>
    public abstract class ConditionBase : NotificationObject
    {
        /// <summary>
        /// 現在の検索条件情報をディクショナリに変換して返します。
        /// </summary>
        /// <returns>現在の検索条件情報（結果件数上限を除く）</returns>
        public abstract Dictionary<string, string> ToDictionary();

        /// <summary>
        /// ソート順を取得します。
        /// </summary>
        /// <returns>ソート順</returns>
        public abstract string SortOrder();

        /// <summary>
        /// 結果表示件数の上限を取得/設定します。
        /// </summary>
        public int Limit { get; set; }
    }
}
