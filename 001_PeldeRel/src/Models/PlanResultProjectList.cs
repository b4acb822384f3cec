/*
 * Holds one project row of a listing, filled by Newtonsoft.Json through the JsonProperty keys. It
 * carries the same sales, cost, gross-profit and fluctuation figures as PlanResultManageNoList,
 * plus the project code, names and a sales date. Null or absent JSON values leave the nullable
 * properties null, and the one derived property formats the sales date for display.
 */
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    public class PlanResultProjectList
    {

        #region プロパティ
        /// <summary>
        /// 販売売上予実マスター確認画面で使用される工事一覧データ構造
        /// </summary>
        [JsonProperty("project_code")]
        public string project_code { get; set; }

        [JsonProperty("project_name")]
        public string project_name { get; set; }

        [JsonProperty("property_name")]
        public string property_name { get; set; }

        [JsonProperty("sales_date")]
        public System.DateTime? sales_date { get; set; }

        public string FormattedSalesDate
        {
            // FormattedSalesDate has no JsonProperty and no setter, so it is never read from JSON.
            // A null sales_date gives an empty string; otherwise the result is zero-padded
            // year/month/day, and the slash is the current culture's date separator rather than a
            // fixed character.
            get => sales_date.HasValue ? sales_date.Value.ToString("yyyy/MM/dd") : "";
        }

        [JsonProperty("sales_amount")]
        public long? sales_amount { get; set; }

        [JsonProperty("order_cost")]
        public long? order_cost { get; set; }

        [JsonProperty("gross_profit_amount")]
        public long? gross_profit_amount { get; set; }

        [JsonProperty("gross_profit_rate")]
        public double? gross_profit_rate { get; set; }

        [JsonProperty("sales_cost")]
        public long? sales_cost { get; set; }

        [JsonProperty("sales_gross_profit_amount")]
        public long? sales_gross_profit_amount { get; set; }

        [JsonProperty("sales_gross_profit_rate")]
        public double? sales_gross_profit_rate { get; set; }

        [JsonProperty("project_cost")]
        public long? project_cost { get; set; }

        [JsonProperty("purchase_cost")]
        public long? purchase_cost { get; set; }

        [JsonProperty("purchase_gross_profit_amount")]
        public long? purchase_gross_profit_amount { get; set; }

        [JsonProperty("purchase_gross_profit_rate")]
        public double? purchase_gross_profit_rate { get; set; }

        [JsonProperty("fluctuation_amount")]
        public long? fluctuation_amount { get; set; }

        [JsonProperty("fluctuation_rate")]
        public double? fluctuation_rate { get; set; }

        [JsonProperty("fluctuation_sign")]
        public string fluctuation_sign { get; set; }
        #endregion
    }
}
