/*
 * Defines a deposit search condition and the Deposit row type. The search condition turns its two
 * date bounds into a string map of request parameters. Newtonsoft.Json fills each Deposit row from
 * server fields named in its JsonProperty attributes, and the row adds a display form of the
 * deposit date.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace PeldeRel.Models
{
    public class DepositSearchCondition
    {
        /// <summary>
        /// Both bounds are plain strings, so whatever date format the caller chooses is passed
        /// along unchanged.
        /// </summary>
        public string deposit_date_from { get; set; }
        public string deposit_date_to { get; set; }

        /// <summary>
        /// Keys repeat the property names; null bounds are kept as null values rather than left
        /// out, and the date strings pass through unformatted.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>
            {
                { "deposit_date_from", deposit_date_from},
                { "deposit_date_to", deposit_date_to},
            };
        }
    }
    /// <summary>
    /// 一覧
    /// </summary>
    public class Deposit
    {
        /// <summary>
        /// Each JsonProperty name must match the server's field spelling; the .NET property name
        /// may differ from it.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        /// <summary>
        /// DepositDate is not nullable, so a row without a deposit date keeps DateTime.MinValue and
        /// shows 0001/01/01. The slashes in the pattern are the current culture's date separator.
        /// </summary>
        public string FormattedDepositDate => DepositDate.ToString("yyyy/MM/dd");

        /// <summary>
        /// 入金日
        /// </summary>
        [JsonProperty("deposit_date")]
        public DateTime DepositDate { get; set; }

        /// <summary>
        /// 入金NO
        /// </summary>
        [JsonProperty("deposit_code")]
        public string DepositCode { get; set; }

        /// <summary>
        /// 請求先名
        /// </summary>
        [JsonProperty("supplier_name")]
        public string SupplierName { get; set; }

        /// <summary>
        /// 手数料
        /// </summary>
        [JsonProperty("sum_fee")]
        public long? SumFee { get; set; }

        /// <summary>
        /// 調整額
        /// </summary>
        [JsonProperty("sum_adjustment")]
        public long? SumAdjustment { get; set; }

        /// <summary>
        /// 値引・割引
        /// </summary>
        [JsonProperty("sum_horizontal")]
        public long? SumHorizontal { get; set; }

        /// <summary>
        /// 現金
        /// </summary>
        [JsonProperty("sum_cash")]
        public long? SumCash { get; set; }

        /// <summary>
        /// 小切手
        /// </summary>
        [JsonProperty("sum_check")]
        public long? SumCheck { get; set; }

        /// <summary>
        /// 手形
        /// </summary>
        [JsonProperty("sum_bill")]
        public long? SumBill { get; set; }

        /// <summary>
        /// クレジット
        /// </summary>
        [JsonProperty("sum_credit")]
        public long? SumCredit { get; set; }

        /// <summary>
        /// 相殺・調整
        /// </summary>
        [JsonProperty("sum_offset")]
        public long? SumOffset { get; set; }

        /// <summary>
        /// 振り込み
        /// </summary>
        [JsonProperty("sum_transfer")]
        public long? SumTransfer { get; set; }

        /// <summary>
        /// その他
        /// </summary>
        [JsonProperty("sum_others")]
        public long? SumOthers { get; set; }

    }

}
