/*
 * Describes one row of a purchasing list, deserialized by Newtonsoft.Json through the JsonProperty
 * names, with the purchase date also exposed as display text.
 */
using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入一覧
    /// </summary>
    public class J3
    {
        /// <summary>
        /// 仕入番号
        /// </summary>
        [JsonProperty("purchase_code")]
        public string PurchaseCode { get; set; }

        /// <summary>
        /// 仕入管理番号
        /// </summary>
        [JsonProperty("purchase_manage_code")]
        public string PurchaseManageCode { get; set; }

        /// <summary>
        /// 仕入日
        /// </summary>
        [JsonProperty("purchase_date")]
        public DateTime? PurchaseDate { get; set; }
        /// <summary>
        /// Returns null rather than an empty string when PurchaseDate is null; it is computed on
        /// each read, so it follows later changes to PurchaseDate.
        /// </summary>
        public string FormattedPurchaseDate => PurchaseDate?.ToString("yyyy/MM/dd");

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
        /// Nullable so that an absent amount stays null; nothing in this class derives the
        /// tax-included total from these three values.
        /// </summary>
        [JsonProperty("total_amount")]
        public long? TotalAmount { get; set; }
        [JsonProperty("tax_amount")]
        public long? TaxAmount { get; set; }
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
