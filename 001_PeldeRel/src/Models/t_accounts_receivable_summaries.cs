using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 売掛集計
    /// </summary>
    public class t_accounts_receivable_summaries
    {
        public int? id { get; set; }

        public decimal? current_accounts_receivable_amount { get; set; }

        /// <summary>
        /// 前回買掛日
        /// </summary>
        public DateTime? current_closing_date { get; set; }

        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id { get; set; }
    }
}
