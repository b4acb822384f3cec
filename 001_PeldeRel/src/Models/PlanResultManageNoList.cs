/*
 * Holds one row of sales, cost, gross-profit and fluctuation figures for a project manage code and
 * sales period. Newtonsoft.Json fills it from the snake_case keys given in each JsonProperty
 * attribute. Amounts are nullable longs and rates are nullable doubles, so a key that is absent or
 * null in the JSON leaves its property null rather than 0. The class has no logic of its own.
 */
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    public class PlanResultManageNoList
    {
        [JsonProperty("project_manage_code")]
        public string project_manage_code { get; set; }

        /// <summary>
        /// The key is spelled sales_priod and must match the payload letter for letter, or this
        /// property stays null after deserialization.
        /// </summary>
        [JsonProperty("sales_priod")]
        public string sales_priod { get; set; }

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
    }
}
