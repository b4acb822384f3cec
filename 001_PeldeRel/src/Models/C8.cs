/*
 * Carries one sales row read with Newtonsoft.Json, where each JsonProperty maps a snake_case key
 * to a property. SupplierStaffName reads the staff_name key and OwnCampanyStaffName reads
 * own_campany_staff_name as spelled. All amounts are nullable longs, so a missing or null key
 * leaves them null rather than zero.
 */
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    public class C8
    {
        /// <summary>
        /// 案件コード
        /// </summary>
        [JsonProperty("project_code")]
        public string ProjectCode { get; set; }

        /// <summary>
        /// 案件管理コード
        /// </summary>
        [JsonProperty("project_manage_code")]
        public string ProjectManageCode { get; set; }

        /// <summary>
        /// 売上日
        /// </summary>
        [JsonProperty("sales_date")]
        public System.DateTime? SalesDate { get; set; }

        /// <summary>
        /// 案件名
        /// </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// 取引先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 担当者名
        /// </summary>
        [JsonProperty("staff_name")]
        public string SupplierStaffName { get; set; }

        /// <summary>
        /// 売上金額
        /// </summary>
        [JsonProperty("total_amount")]
        public long? TotalAmount { get; set; }

        /// <summary>
        /// 値引き
        /// </summary>
        [JsonProperty("discount_amount")]
        public long? DiscountAmount { get; set; }

        /// <summary>
        /// 消費税
        /// </summary>
        [JsonProperty("tax_amount")]
        public long? TaxAmount { get; set; }

        /// <summary>
        /// 合計
        /// </summary>
        [JsonProperty("total_amount_tax_included")]
        public long? TotalAmountTaxIncluded { get; set; }

        /// <summary>
        /// 自社担当者
        /// </summary>
        [JsonProperty("own_campany_staff_name")]
        public string OwnCampanyStaffName { get; set; }


        /// <summary>
        /// 表示用の日付形式の文字列を返すプロパティ
        /// </summary>
        public string FormattedSalesDate
        {
            get
            {
                // Returns null when SalesDate is null, otherwise year, month and day padded to
                // four, two and two digits, with each '/' replaced by the current culture's date
                // separator. Because it has a public getter and no JsonIgnore, Newtonsoft also
                // writes it when the object is serialized.
                return SalesDate?.ToString("yyyy/MM/dd");
            }
        }
    }
}
