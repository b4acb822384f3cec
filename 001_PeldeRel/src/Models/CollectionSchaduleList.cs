/*
 * Describes one row of the collection schedule as read from JSON, with a nullable dates and amount
 * and read-only display strings derived from the dates.
 */
using Newtonsoft.Json;
using System;

namespace PeldeRel.Models
{
    public class CollectionSchaduleList
    {
        [JsonProperty("seq_no")]
        public int? seq_no { get; set; }
        [JsonProperty("m_supplier_name")]
        public string m_supplier_name { get; set; }
        [JsonProperty("billing_closing_date")]
        public DateTime? billing_closing_date { get; set; }
        /// <summary>請求締日のフォマット</summary>
        public string FormattedBillingClosingDate
        {
            get
            {
                // An unset date yields an empty string rather than null, so the displayed cell is
                // blank. A set date renders as zero-padded year/month/day.
                if (billing_closing_date.HasValue)
                {
                    return billing_closing_date.Value.ToString("yyyy/MM/dd");
                }
                else
                {
                    return "";
                }
            }
        }
        [JsonProperty("payment_date")]
        public DateTime? payment_date { get; set; }
        /// <summary>フォマット入金日</summary>
        public string FormattedPaymentDate
        {
            get
            {
                if (payment_date.HasValue)
                {
                    return payment_date.Value.ToString("yyyy/MM/dd");
                }
                else
                {
                    return "";
                }
            }
        }

        [JsonProperty("staff")]
        public string staff { get; set; }

        [JsonProperty("payment_amount")]
        public long? payment_amount { get; set; }

        public string CheckText
        {
            get
            {
                // Returns a fixed character and has no setter, so every row gives the same value
                // and nothing in this class changes it.
                return "□";
            }
        }
    }
}
