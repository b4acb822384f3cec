/*
 * Carries one billing row read from JSON. Newtonsoft fills each property from the key named in its
 * JsonProperty attribute. Amounts are nullable longs, so a JSON null or absent key stays null
 * instead of becoming 0. FormattedBillingClosingDate turns the closing date into display text each
 * time it is read.
 */
using Livet;
using System;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 請求一覧クラス
    /// </summary>
    public class BillingList
    {

        #region プロパティ

        // ID
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Recomputed on each get from billing_closing_date, and it has no setter or JsonProperty
        /// attribute of its own.
        /// </summary>
        public string FormattedBillingClosingDate
        {
            get
            {
                // A null date yields an empty string; otherwise month 3 and day 5 render as 03 and
                // 05, and '/' in a .NET custom format is the current culture's date separator.
                return billing_closing_date.HasValue ? billing_closing_date.Value.ToString("yyyy/MM/dd") : "";
            }
        }

        // 協力会社コード
        [JsonProperty("supplier_cd")]
        public string supplier_cd { get; set; }

        // 会社名
        [JsonProperty("supplier_name")]
        public string supplier_name { get; set; }

        // 請求締め日
        [JsonProperty("billing_closing_date")]
        public DateTime? billing_closing_date { get; set; }

        // 前月請求
        [JsonProperty("last_billing_amount")]
        public long? last_billing_amount { get; set; }

        // 入金額
        [JsonProperty("payment_amount")]
        public long? payment_amount { get; set; }

        // 繰越金額
        [JsonProperty("brought_forward_amount")]
        public long? brought_forward_amount { get; set; }

        // 金額
        [JsonProperty("total_amount")]
        public long? total_amount { get; set; }

        // 消費税
        [JsonProperty("tax_amount")]
        public long? tax_amount { get; set; }

        // 税込合計
        [JsonProperty("total_amount_tax_included")]
        public long? total_amount_tax_included { get; set; }

        // 請求額
        [JsonProperty("billing_amount")]
        public long? billing_amount { get; set; }

        #endregion
    }
}
