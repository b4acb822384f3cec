/*
 * Describes one row of a purchase order list, filled by Newtonsoft.Json through the JsonProperty
 * field names. The order date and desired delivery date are also offered as yyyy/MM/dd text for
 * display.
 */
using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 一覧
    /// </summary>
    public class I4
    {
        /// <summary>
        /// 発注番号
        /// </summary>
        [JsonProperty("purchase_code")]
        public string PurchaseCode { get; set; }

        /// <summary>
        /// 発注管理番号
        /// </summary>
        [JsonProperty("purchase_manage_code")]
        public string PurchaseManageCode { get; set; }

        /// <summary>
        /// 発注日
        /// </summary>
        [JsonProperty("order_date")]
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// The null-conditional call gives null, not an empty string, when no order date was sent;
        /// the slashes follow the current culture's date separator.
        /// </summary>
        public string FormattedOrderDate => OrderDate?.ToString("yyyy/MM/dd");

        /// <summary>
        /// 仕入先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 仕入先担当者名
        /// </summary>
        [JsonProperty("staff_name")]
        public string SupplierStaffName { get; set; }

        /// <summary>
        /// 納入希望日
        /// </summary>
        [JsonProperty("desired_delivery_date")]
        public DateTime? DesiredDeliveryDate { get; set; }
        /// <summary>
        /// Same rule as FormattedOrderDate: null when no desired delivery date arrived, and
        /// recomputed on every read.
        /// </summary>
        public string FormattedDesiredDeliveryDate => DesiredDeliveryDate?.ToString("yyyy/MM/dd");

        /// <summary>
        /// 見積納入先_住所
        /// </summary>
        [JsonProperty("d_address_full")]
        public string AddressFull { get; set; }

        /// <summary>
        /// Amounts are nullable longs, so a missing or null JSON value stays null instead of
        /// becoming zero.
        /// </summary>
        [JsonProperty("total_amount")]
        public long? TotalAmount { get; set; }
        [JsonProperty("tax_amount")]
        public long? TaxAmount { get; set; }
        /// <summary>
        /// The reduced-rate tax arrives as its own field; nothing here adds it to TaxAmount or
        /// derives the tax-included total.
        /// </summary>
        [JsonProperty("reduction_tax_amount")]
        public long? ReductionTaxAmount { get; set; }

        /// <summary>
        /// 合計金額（税込）
        /// </summary>
        [JsonProperty("total_amount_tax_included")]
        public long? TotalAmountTaxInclude { get; set; }

        /// <summary>
        /// 自社担当者
        /// </summary>
        [JsonProperty("own_campany_staff_name")]
        public string OwnCampanyStaffName { get; set; }
    }
}
