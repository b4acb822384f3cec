/*
 * Holds the collection schedule search filters as plain strings with no change notification.
 * ToDictionary copies them into a dictionary whose keys equal the property names.
 */
namespace PeldeRel.Models
{
    /// <summary>
    /// 入金予定表ウィンドウの検索条件モデル
    /// </summary>
    public class CollectionScheduleSearchCondition
    {
        /// <summary>
        /// 取引先種別
        /// </summary>
        public string supplier_type { get; set; }

        /// <summary>
        /// 仕入先マスタID
        /// </summary>
        public string m_supplier_id { get; set; }

        /// <summary>
        /// 自社担当者
        /// </summary>
        public string m_own_company_staff_id { get; set; }

        /// <summary>
        /// 対象年月
        /// </summary>
        public string collect_ym { get; set; }

        /// <summary>
        ///  Dictionaryで返す
        /// <returns name="Dictionary<string, string>">bodyに渡すDictionary</returns>
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ToDictionary()
        {
            // All four keys are always added, and an unset filter appears as a null value under
            // its key instead of being left out. A new dictionary is built on every call, so later
            // property changes do not affect one already returned.
            return new System.Collections.Generic.Dictionary<string, string>
            {
                {"supplier_type", this.supplier_type},
                {"m_supplier_id", this.m_supplier_id},
                {"m_own_company_staff_id", this.m_own_company_staff_id},
                {"collect_ym", this.collect_ym},
            };
        }
    }
}
