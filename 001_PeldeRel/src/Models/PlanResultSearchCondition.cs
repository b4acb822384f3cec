/*
 * Holds the year-month range and supplier filters and turns them into a string dictionary keyed by
 * the property names.
 */
using System.Collections.Generic;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    public class PlanResultSearchCondition
    {
        /// <summary>
        ///  年月（FROM）
        /// </summary>
        public string target_ym_from { get; set; }

        /// <summary>
        ///  年月（TO）
        /// </summary>
        public string target_ym_to { get; set; }

        /// <summary>
        ///  取引先検索条件
        /// </summary>
        public string supplier_id { get; set; }

        /// <summary>
        /// Dictionary型に変換します。
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            // Values pass through as they are, so an unset filter becomes a key with a null value
            // rather than a missing key, and the reader of the dictionary must handle those nulls.
            return new Dictionary<string, string> {
                { "target_ym_from",target_ym_from}
                ,{ "target_ym_to" ,target_ym_to}
                ,{ "supplier_id" ,supplier_id}
            };
        }
    }
}
