/*
 * Describes one supplier row on the payment data selection screen, filled by Newtonsoft.Json from
 * the JsonProperty names. It covers supplier code and name, the payment closing date, and the
 * amounts from the previous payment through this one. All amounts are nullable longs, so fields
 * absent from the JSON stay null, and nothing here computes one amount from the others.
 */
using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 支払データ管理 選択画面モデル
    /// </summary>
    public class PaymentL3
    {
        /// <summary>
        /// 支払先コード
        /// </summary>
        [JsonProperty("supplier_cd")]
        public string SupplierCd { get; set; }

        /// <summary>
        /// 支払先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// Reads PaymentClosingDate on each access, so declaring it before that property changes
        /// nothing. A missing date shows as an empty string; a present date formats as yyyy/MM/dd
        /// with the culture's separator.
        /// </summary>
        public string FormattedPaymentClosingDate => PaymentClosingDate.HasValue ? PaymentClosingDate.Value.ToString("yyyy/MM/dd") : "";

        /// <summary>
        /// 支払締日
        /// </summary>
        [JsonProperty("payment_closing_date")]
        public DateTime? PaymentClosingDate { get; set; }

        /// <summary>
        /// 前回支払額
        /// </summary>
        [JsonProperty("last_payment_amount")]
        public long? LastPaymentAmount { get; set; }

        /// <summary>
        /// 今回引出額
        /// </summary>
        [JsonProperty("current_withdrawal_amount")]
        public long? CurrentWithdrawalAmount { get; set; }

        /// <summary>
        /// 当月繰越額
        /// </summary>
        [JsonProperty("brought_forward_amount")]
        public long? BroughtForwardAmount { get; set; }

        /// <summary>
        /// 今回入荷額
        /// </summary>
        [JsonProperty("current_stocking_amount")]
        public long? CurrentStockingAmount { get; set; }

        /// <summary>
        /// 消費税額
        /// </summary>
        [JsonProperty("tax_amount")]
        public long? TaxAmount { get; set; }

        /// <summary>
        /// 仕入金額合計
        /// </summary>
        [JsonProperty("purchase_sum")]
        public long? PurchaseSum { get; set; }

        /// <summary>
        /// 今回支払額
        /// </summary>
        [JsonProperty("current_payment_amount")]
        public long? CurrentPaymentAmount { get; set; }

    }
}
