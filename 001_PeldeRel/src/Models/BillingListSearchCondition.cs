/*
 * Holds billing search filters as raw strings, and ToDictionary passes them on as four fixed
 * key/value pairs.
 */
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class BillingListSearchCondition
    {
        // 検索条件プロパティ
        public string t_billing_summary_id { get; set; }
        public string year_month { get; set; }
        public string day { get; set; }
        public string supplier_type { get; set; }

        // 検索条件をDictionary形式で取得するメソッド
        public Dictionary<string, string> ToDictionary()
        {
            // Always four entries with fixed keys, and a filter left unset goes in as a null value
            // rather than being left out.
            return new Dictionary<string, string>
            {
                { "t_billing_summary_id", t_billing_summary_id },
                { "year_month", year_month },
                { "day", day },
                { "supplier_type", supplier_type }
            };
        }
    }
}
