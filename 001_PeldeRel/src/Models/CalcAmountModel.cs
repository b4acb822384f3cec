using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 金額計算組込モデル
    /// </summary>
    public class CalcAmountModel : NotificationObject
    {
        /// <summary>
        /// 合計金額(税抜)
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// 合計の消費税額
        /// </summary>
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// 合計金額(税込)
        /// </summary>
        public decimal TotalAmount_tax_included { get; set; }
        /// <summary>
        /// 値引き
        /// </summary>
        public int DiscountAmount { get; set; }
        /// <summary>
        /// 案件粗利率明細
        /// </summary>
        public decimal ProjectGrossProfitRate { get; set; }
        /// <summary>
        /// 案件粗利金額
        /// </summary>
        public int ProjectGrossProfitAmount { get; set; }
    }
}
