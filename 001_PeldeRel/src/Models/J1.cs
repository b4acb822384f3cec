using Livet;
using Newtonsoft.Json;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// An order list row read from JSON. Properties without a setter are never filled by
    /// deserializing; they are worked out from other fields on each read.
    /// </summary>
    public class J1
    {
        /// <summary>
        /// チェック
        /// </summary>
        public string CheckText
        {
            // Always the same box character, whatever the row holds; it carries no checked state.
            get { return "□"; }
        }

        /// <summary>
        /// 受注日
        /// </summary>
        [JsonProperty("order_date")]
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 受注日（yyyy/MM/dd形式の文字列）
        /// </summary>
        public string FormattedOrderDate
        {
            // Null when OrderDate is null. "/" is replaced by the current culture's date
            // separator, so slashes appear only where that separator is "/".
            get { return OrderDate?.ToString("yyyy/MM/dd"); }
        }

        /// <summary>
        /// 発注日
        /// </summary>
        [JsonProperty("purchase_date")]
        public DateTime? PurchaseDate { get; set; }

        /// <summary>
        /// 発注日（yyyy/MM/dd形式の文字列）
        /// </summary>
        public string FormattedPurchaseDate
        {
            // Same rule for PurchaseDate: null stays null, and the separator follows the culture.
            get { return PurchaseDate?.ToString("yyyy/MM/dd"); }
        }

        /// <summary>
        /// 案件名
        /// </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// 案件ステーータス
        /// </summary>
        [JsonProperty("project_status")]
        public string ProjectStatus { get; set; }

        /// <summary>
        /// 発注形式
        /// </summary>
        [JsonProperty("purchase_name")]
        public string PurchaseName { get; set; }

        /// <summary>
        /// 発注先
        /// </summary>
        [JsonProperty("m_supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 製品コード
        /// </summary>
        [JsonProperty("product_cd")]
        public string ProductCode { get; set; }

        /// <summary>
        /// 製品名
        /// </summary>
        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [JsonProperty("quantity")]
        public double? Quantity { get; set; }

        /// <summary>
        /// 単位
        /// </summary>
        [JsonProperty("unit_name")]
        public string UnitName { get; set; }

        /// <summary>
        /// 単価
        /// </summary>
        [JsonProperty("price")]
        public long? Price { get; set; }

        /// <summary>
        /// 金額
        /// </summary>
        [JsonProperty("amount")]
        public long? Amount { get; set; }
    }
}
