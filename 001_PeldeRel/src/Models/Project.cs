/*
 * Describes one row of the project list, filled by Newtonsoft.Json from the JsonProperty names.
 * The order date and delivery date are also offered as yyyy/MM/dd display text. Amounts arrive as
 * separate nullable fields, with the tax-included total bound to TotalAmountAaxIncluded; nothing
 * here computes it from the total, discount and tax.
 */
using System;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    /// <summary>
    /// 一覧
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 案件コード
        /// </summary>
        [JsonProperty("project_code")]
        public string ProjectCode { get; set; }

        /// <summary>
        /// 案件管理番号
        /// </summary>
        [JsonProperty("project_manage_code")]
        public string ProjectManageCode { get; set; }

        /// <summary>
        /// Gives an empty string, not null, when OrderDate is absent, and is evaluated on each read
        /// so it follows later changes to OrderDate; the slashes are the current culture's date
        /// separator.
        /// </summary>
        public string FormattedOrderDate => OrderDate.HasValue ? OrderDate.Value.ToString("yyyy/MM/dd") : "";
        /// <summary>
        /// 発注日
        /// </summary>
        [JsonProperty("order_date")]
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 案件名
        /// </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// 仕入先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 仕入先担当者名
        /// </summary>
        [JsonProperty("m_supplier_staff_name")]
        public string SupplierStaffName { get; set; }

        /// <summary>
        /// 合計金額
        /// </summary>
        [JsonProperty("total_amount")]
        public long? TotalAmount { get; set; }

        /// <summary>
        /// 値引金額
        /// </summary>
        [JsonProperty("discount_amount")]
        public long? DiscountAmount { get; set; }

        /// <summary>
        /// 消費税額
        /// </summary>
        [JsonProperty("tax_amount")]
        public long? TaxAmount { get; set; }

        /// <summary>
        /// 合計金額（税込）
        /// </summary>
        [JsonProperty("total_amount_tax_included")]
        public long? TotalAmountAaxIncluded { get; set; }

        /// <summary>
        /// 自社担当者
        /// </summary>
        [JsonProperty("own_campany_staff_name")]
        public string OwnCampanyStaffName { get; set; }

        /// <summary>
        /// Same rule as FormattedOrderDate for the delivery date: blank when no date was sent.
        /// </summary>
        public string FormattedDeliveryDate => DeliveryDate.HasValue ? DeliveryDate.Value.ToString("yyyy/MM/dd") : "";
        /// <summary>
        /// 納期
        /// </summary>
        [JsonProperty("delivery_date")]
        public DateTime? DeliveryDate { get; set; }
    }
}
