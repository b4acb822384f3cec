/*
 * Holds one imported payables balance row. The amount and closing date are nullable, so either can
 * be null rather than zero or DateTime.MinValue.
 */
using System;

namespace PeldeRel.Models {
    // MassAccountsPayableSummariesデータのインポートデータ受け取りに使うクラス
    public class t_accounts_payable_summaries_import {
        public int mode { get; set; }              // 0：全列、1：指定列
        public string balance_type { get; set; }
        public string supplier_cd { get; set; }
        public decimal? current_accounts_payable_amount { get; set; }
        public DateTime? current_closing_date { get; set; }
    }
}
