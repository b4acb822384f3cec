/*
 * Carries one quote row read from JSON, with Newtonsoft filling each snake_case property from its
 * JsonProperty key. Money fields are nullable longs that stay null when omitted or sent as null.
 * Two read-only properties turn quote_date and expiration_date into yyyy/MM/dd display text.
 */
using Livet;
using System;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 見積リストクラス
    /// </summary>
    public class QuoteList
    {

        #region プロパティ

        // ID
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Recomputed on each get from quote_date, and it has no setter or JsonProperty attribute.
        /// </summary>
        public string FormattedQuoteDate
        {
            get
            {
                // A missing quote date shows as an empty string rather than a default date.
                return quote_date.HasValue ? quote_date.Value.ToString("yyyy/MM/dd") : "";
            }
        }

        /// <summary>
        /// Same pattern as FormattedQuoteDate, driven by expiration_date.
        /// </summary>
        public string FormattedExpirationDate
        {
            get
            {
                // An unset expiration date shows as an empty string, never a placeholder date;
                // month 3 and day 5 come out as 03 and 05.
                return expiration_date.HasValue ? expiration_date.Value.ToString("yyyy/MM/dd") : "";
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

        // 担当者
        [JsonProperty("m_supplier_staff_name")]
        public string m_supplier_staff_name { get; set; }

        // 金額
        [JsonProperty("total_amount")]
        public long? total_amount { get; set; }

        // 値引き
        [JsonProperty("discount_amount")]
        public long? discount_amount { get; set; }

        // 消費税
        [JsonProperty("tax_amount")]
        public long? tax_amount { get; set; }

        // 税込合計
        [JsonProperty("total_amount_tax_included")]
        public long? total_amount_tax_included { get; set; }

        // 自社担当者
        [JsonProperty("own_campany_staff_name")]
        public string own_campany_staff_name { get; set; }

        // 有効期限
        [JsonProperty("expiration_date")]
        public DateTime? expiration_date { get; set; }

        #endregion
    }
}
