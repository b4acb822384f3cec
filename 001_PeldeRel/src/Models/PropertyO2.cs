/*
 * Receives one property's JSON record with its project count and amount totals, mapped from
 * snake_case keys by the JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace PeldeRel.Models {
    public class PropertyO2 {

        [JsonProperty("property_code")]
        public string PropertyCode { get; set; }

        [JsonProperty("property_name")]
        public string PropertyName { get; set; }

        /// <summary>
        /// Counts and amounts are nullable, so a missing key or a JSON null reads as null rather
        /// than zero.
        /// </summary>
        [JsonProperty("project_count")]
        public long? ProjectCount { get; set; }

        [JsonProperty("estimate_amount")]
        public long? EstimateAmount { get;set; }

        [JsonProperty("order_amount")]
        public long? OrderAmount { get; set; }

        [JsonProperty("purchase_order_amount")]
        public long? PurchaseOrderAmount { get; set; }

        [JsonProperty("purchase_amount")]
        public long? PurchaseAmount { get; set; }

        [JsonProperty("sale_amount")]
        public long? SaleAmount { get; set; }
    }
}
