using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 請求先別案件情報画面 検索結果モデル
    /// </summary>
    public class ProjectB3
    {
        /// <summary>
        /// 案件番号
        /// </summary>
        [JsonProperty("project_code")]
        public string ProjectCode { get; set; }

        /// <summary>
        /// 案件管理番号
        /// </summary>
        [JsonProperty("project_manage_code")]
        public string ProjectManageCode { get; set; }

        /// <summary>
        /// Empty string when OrderDate is null. CostRate and GrossProfitRate are decimal?, so the
        /// service's rate values keep their fraction instead of being truncated to a whole number.
        /// </summary>
        public string FormattedOrderDate => OrderDate.HasValue ? OrderDate.Value.ToString("yyyy/MM/dd") : "";
        /// <summary>
        /// 受注日
        /// </summary>
        [JsonProperty("order_date")]
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 案件名
        /// </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// 仕入先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 受注合計額
        /// </summary>
        [JsonProperty("order_total_amount")]
        public long? OrderTotalAmount { get; set; }

        /// <summary>
        /// 原価合计金额
        /// </summary>
        [JsonProperty("cost_total_amount")]
        public long? CostTotalAmount { get; set; }

        /// <summary>
        /// 原価率
        /// </summary>
        [JsonProperty("cost_rate")]
        public decimal? CostRate { get; set; }

        /// <summary>
        /// 粗利金額
        /// </summary>
        [JsonProperty("gross_profit_amount")]
        public long? GrossProfitAmount { get; set; }

        /// <summary>
        /// 粗利率
        /// </summary>
        [JsonProperty("gross_profit_rate")]
        public decimal? GrossProfitRate { get; set; }
    }
}
