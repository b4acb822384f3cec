/*
 * Holds quote search filters as raw strings, with dates kept as text, and ToDictionary passes them
 * on as five fixed key/value pairs.
 */
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class QuoteSearchCondition
    {
        // 検索条件プロパティ
        public string t_project_base_id { get; set; }
        public string project_manage_code { get; set; }
        public string quote_date_from { get; set; }
        public string quote_date_to { get; set; }
        public string m_supplier_id { get; set; }

        // 検索条件をDictionary形式で取得するメソッド
        public Dictionary<string, string> ToDictionary()
        {
            // Keys match the property names, and unset filters are stored as null values rather
            // than being left out.
            return new Dictionary<string, string>
            {
                { "t_project_base_id", t_project_base_id },
                { "project_manage_code", project_manage_code },
                { "quote_date_from", quote_date_from },
                { "quote_date_to", quote_date_to },
                { "m_supplier_id", m_supplier_id }
            };
        }
    }
}
