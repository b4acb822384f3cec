/*
 * Carries one row of plan-versus-result figures read from JSON, where Newtonsoft fills each
 * property from the key in its JsonProperty attribute. Amounts are nullable longs and rates
 * nullable doubles, so a JSON null or absent key stays null instead of 0. Nothing in this class
 * computes or checks any value.
 */
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    public class PlanResultPropertyList
    {
        [JsonProperty("property_code")]
        public string property_code { get; set; }

        [JsonProperty("property_name")]
        public string property_name { get; set; }

        /// <summary>
        /// The JSON key and the property both use the spelling sales_priod, so the payload must
        /// carry that exact key for this value to be filled.
        /// </summary>
        [JsonProperty("sales_priod")]
        public string sales_priod { get; set; }

        [JsonProperty("sales_amount")]
        public long? sales_amount { get; set; }

        [JsonProperty("order_cost")]
        public long? order_cost { get; set; }

        [JsonProperty("gross_profit_amount")]
        public long? gross_profit_amount { get; set; }

        /// <summary>
        /// Rates are taken as sent with no scaling, so a rate keeps whatever scale the JSON uses.
        /// </summary>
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

        /// <summary>
        /// Kept as free text, and nothing here ties it to the sign of fluctuation_amount.
        /// </summary>
        [JsonProperty("fluctuation_sign")]
        public string fluctuation_sign { get; set; }
    }
}
