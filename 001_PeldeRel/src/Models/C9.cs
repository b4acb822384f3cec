using System;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 原価集計・売上総利益集計の表示データモデルクラス
    /// </summary>
    public class C9
    {
        /// <summary> ご依頼No </summary>
        [JsonProperty("project_code")]
        public string ProjectCode { get; set; }

        /// <summary> ご発注No </summary>
        [JsonProperty("project_manage_code")]
        public string ProjectManageCode { get; set; }

        /// <summary> 発注日 </summary>
        [JsonProperty("sales_date")]
        public DateTime? SalesDate { get; set; }

        /// <summary> サービス名 </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary> 業者名 </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary> 売上総額 </summary>
        [JsonProperty("sales_total_amount")]
        public long? SalesTotalAmount { get; set; }

        /// <summary> 原価総額 </summary>
        [JsonProperty("cost_total_amount")]
        public long? CostTotalAmount { get; set; }

        /// <summary> 原価率 </summary>
        [JsonProperty("cost_rate")]
        public double? CostRate { get; set; }

        /// <summary> 売上総利益金額 </summary>
        [JsonProperty("gross_profit_amount")]
        public long? GrossProfitAmount { get; set; }

        /// <summary> 売上総利益率 </summary>
        [JsonProperty("gross_profit_rate")]
        public double? GrossProfitRate { get; set; }

        /// <summary>
        /// 発注日（表示用文字列）
        /// </summary>
        public string FormattedSalesDate => SalesDate?.ToString("yyyy/MM/dd");
    }
}
