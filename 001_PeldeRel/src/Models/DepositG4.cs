using Livet;
using Newtonsoft.Json;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// A deposit list row filled from JSON. It is not a NotificationObject, so edits after loading
    /// do not update the screen.
    /// </summary>
    public class DepositG4
    {
        /// <summary>
        /// 入金日（yyyy/MM/dd形式の文字列）
        /// </summary>
        public string FormattedDepositDate
        {
            // Null when DepositDate is null. The "/" in the format is the current culture's date
            // separator, so the separator shown depends on culture.
            get { return DepositDate?.ToString("yyyy/MM/dd"); }
        }

        /// <summary>
        /// 入金日
        /// </summary>
        [JsonProperty("deposit_date")]
        public DateTime? DepositDate { get; set; }

        /// <summary>
        /// 入金コード
        /// </summary>
        [JsonProperty("deposit_code")]
        public string DepositCode { get; set; }

        /// <summary>
        /// 入金元
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// Index
        /// </summary>
        public int Idx { get; set; }

        /// <summary>
        /// 案件No
        /// </summary>
        [JsonProperty("project_code")]
        public string ProjectCode { get; set; }

        /// <summary>
        /// 案件名称
        /// </summary>
        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// 入金額
        /// </summary>
        [JsonProperty("payment_sum")]
        public long? PaymentSum { get; set; }

        /// <summary>
        /// 入金済金額
        /// </summary>
        [JsonProperty("allocations_amount")]
        public long? AllocationsAmount { get; set; }

        /// <summary>
        /// 未入金額
        /// </summary>
        [JsonProperty("sum_horizontal")]
        public long? UnallocatedAmount { get; set; }
    }
}
