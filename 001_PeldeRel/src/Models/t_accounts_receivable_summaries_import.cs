/*
 * Holds one imported receivables balance row. The amount and closing date are nullable, so either
 * can be null instead of zero or a default date.
 */
using System;

namespace PeldeRel.Models {
    // MassAccountsReceivableSummariesデータのインポートデータ受け取りに使うクラス
    public class t_accounts_receivable_summaries_import {
        public int mode { get; set; }                  // 0：全列、1：指定列
        public string balance_type { get; set; }
        public string supplier_cd { get; set; }
        public decimal? current_accounts_receivable_amount { get; set; }
        public DateTime? current_closing_date { get; set; }
    }
}
