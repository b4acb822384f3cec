/*
 * Holds one imported billing balance row. balance_type stays a string, and the amount and date are
 * nullable so either can be null.
 */
using System;

namespace PeldeRel.Models {
    public class t_billing_summaries_import {
        public int mode { get; set; }                      // 0：全列、1：指定列
        public string balance_type { get; set; }
        public string supplier_cd { get; set; }
        public decimal? billing_amount { get; set; }
        public DateTime? billing_closing_date { get; set; }
    }
}
