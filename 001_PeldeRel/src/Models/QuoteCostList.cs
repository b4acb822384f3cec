/*
 * Carries one quote-cost row read from JSON, with Newtonsoft filling each snake_case property from
 * its JsonProperty key. Nullable amounts and rates stay null when the JSON omits them or sends
 * null. FormattedQuoteDate renders quote_date for display.
 */
using Livet;
using System;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 見積原価リストクラス
    /// </summary>
    public class QuoteCostList
    {

        #region プロパティ

        // ID
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Read-only and recomputed on each get, so it always matches the current quote_date.
        /// </summary>
        public string FormattedQuoteDate
        {
            get
            {
                // Null yields an empty string; otherwise the text is the year, a zero-padded month
                // and a zero-padded day, joined by the current culture's date separator.
                return quote_date.HasValue ? quote_date.Value.ToString("yyyy/MM/dd") : "";
            }
        }

        // 案件コード
        [JsonProperty("project_code")]
        public string project_code { get; set; }

        // 案件管理コード
        [JsonProperty("project_manage_code")]
        public string project_manage_code { get; set; }

        // 見積日
        [JsonProperty("quote_date")]
        public DateTime? quote_date { get; set; }

        // 案件名
        [JsonProperty("project_name")]
        public string project_name { get; set; }

        // 協力会社名
        [JsonProperty("supplier_name")]
        public string supplier_name { get; set; }

        // 見積金額
        [JsonProperty("estimate_total_amount")]
        public long? estimate_total_amount { get; set; }

        // 原価金額
        [JsonProperty("cost_total_amount")]
        public long? cost_total_amount { get; set; }

        // 原価率
        [JsonProperty("cost_rate")]
        public double? cost_rate { get; set; }

        // 粗利金額
        [JsonProperty("gross_profit_amount")]
        public long? gross_profit_amount { get; set; }

        // 粗利率
        [JsonProperty("gross_profit_rate")]
        public double? gross_profit_rate { get; set; }

        #endregion
    }
}
