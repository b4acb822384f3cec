/*
 * Describes one row of the payment data edit screen as deserialized by Newtonsoft.Json. It holds a
 * sequence number, supplier name, staff, expected amount, and a closing date and expected date
 * that each have a yyyy/MM/dd text form.
 */
using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 支払データ管理 編集画面モデル
    /// </summary>
    public class PaymentL4
    {
        /// <summary>
        /// 支払先No
        /// </summary>
        [JsonProperty("seq_no")]
        public int? SeqNo { get; set; }

        /// <summary>
        /// 支払先
        /// </summary>
        [JsonProperty("m_supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// An absent closing date yields an empty string rather than null, so this display text is
        /// never null.
        /// </summary>
        public string FormattedPaymentClosingDate => PaymentClosingDate.HasValue ? PaymentClosingDate.Value.ToString("yyyy/MM/dd") : "";
        /// <summary>
        /// 支払締日
        /// </summary>
        [JsonProperty("payment_closing_date")]
        public DateTime? PaymentClosingDate { get; set; }

        /// <summary>
        /// Same empty-string rule applied to the expected payment date.
        /// </summary>
        public string FormattedPaymentExpectedDate => PaymentExpectedDate.HasValue ? PaymentExpectedDate.Value.ToString("yyyy/MM/dd") : "";
        /// <summary>
        /// 支払予定日
        /// </summary>
        [JsonProperty("payment_expected_date")]
        public DateTime? PaymentExpectedDate { get; set; }

        /// <summary>
        /// 担当
        /// </summary>
        [JsonProperty("staff")]
        public string Staff { get; set; }

        /// <summary>
        /// 支払予定額
        /// </summary>
        [JsonProperty("payment_expected_amount")]
        public long? PaymentExpectedAmount { get; set; }
    }
}
