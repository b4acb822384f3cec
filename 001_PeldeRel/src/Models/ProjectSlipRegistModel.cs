/*
 * Carries the data for registering one project slip. It holds the slip type, integer flags
 * choosing which documents to create and which cost coefficients apply, header and delivery-target
 * fields, tax-split totals, gross-profit and labor figures, and the detail rows in data. It has no
 * logic, attributes or validation, so every rule about these values is enforced by whatever fills
 * or reads it. The flags and kinds are plain ints, so any integer is accepted, and non-nullable
 * fields such as base_id read 0 when never set.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace PeldeRel.Models
{
    /// <summary>
    /// Number types differ between related fields. Totals, tax amounts and rates are nullable
    /// decimals, discount_amount is a nullable int, and project_gross_profit_amount is a nullable
    /// BigInteger, so combining them needs explicit conversion; BigInteger and decimal convert only
    /// explicitly in either direction. The data list has no initializer and is null until assigned,
    /// so it must be set before rows are added or it is iterated.
    /// </summary>
    public class ProjectSlipRegistModel
    {
        /// <summary> 伝票種類</summary>
        public int slip_type { get; set; }
        
        /// <summary> 御見積書 文書作成フラグ</summary>
        public int quotation_update_flag { get; set; }
        /// <summary> 受注書 文書作成フラグ</summary>
        public int order_update_flag { get; set; }
        /// <summary>　領収書 文書作成フラグ</summary>
        public int advance_received_update_flag { get; set; }
        /// <summary>　仮売上書 文書作成フラグ</summary>
        public int temporary_sales_update_flag { get; set; }
        /// <summary> 請求書 文書作成フラグ</summary>
        public int billing_update_flag { get; set; }
        /// <summary> 発注書 文書作成フラグ</summary>
        public int purchase_order_update_flag { get; set; }

        /// <summary>　原価書(1式) 文書作成フラグ </summary>
        public int cost_form_update_flag_1 { get; set; }
        /// <summary>　原価書(2式) 文書作成フラグ </summary>
        public int cost_form_update_flag_2 { get; set; }
        /// <summary>　原価書(3式) 文書作成フラグ</summary>
        public int cost_form_update_flag_3 { get; set; }
        /// <summary>　仕入書 文書作成フラグ</summary>
        public int purchase_update_flag { get; set; }

        /// <summary>元請:原価計数1 利用区分</summary>
        public int required_coefficient_flag_1 { get; set; }
        /// <summary>元請:原価計数2 利用区分</summary>
        public int required_coefficient_flag_2 { get; set; }
        /// <summary>元請:原価計数3 利用区分</summary>
        public int required_coefficient_flag_3 { get; set; }

        /// <summary>t_project_slip_base_id</summary>

        public int base_id { get; set; }
        /// <summary>伝票日付</summary>
        public DateTime? slip_date { get; set; }
        /// <summary>伝票番号</summary>
        public string slip_no { get; set; }
        /// <summary>取引条件</summary>
        public string trading_condition { get; set; }
        /// <summary>摘要</summary>
        public string summary { get; set; }

        /// <summary>納品先.納品先ID</summary>
        public int? d_target_id { get; set; }
        /// <summary>納品先.納品先種別</summary>
        public int? d_target_type { get; set; }
        /// <summary>納品先.郵便番号</summary>
        public string d_postal_code { get; set; }
        /// <summary>納品先.都道府県ID</summary>
        public int? d_m_prefecture_id { get; set; }
        /// <summary>納品先.住所1</summary>
        public string d_address_1 { get; set; }
        /// <summary>納品先.住所2</summary>
        public string d_address_2 { get; set; }

        /// <summary>請求の請求先情報</summary>
        public int? billing_transfer_target_information { get; set; }
        /// <summary>伝票集計.総合計</summary>
        public decimal? total_amount { get; set; }
        /// <summary>伝票集計.軽減合計</summary>
        public decimal? reduction_total_amount { get; set; }
        /// <summary>伝票集計.標準合計</summary>
        public decimal? standard_total_amount { get; set; }

        /// <summary>伝票集計.総合計（消費税）</summary>
        public decimal? total_tax_amount { get; set; }
        /// <summary>伝票集計.軽減合計（消費税）</summary>
        public decimal? reduction_tax_amount { get; set; }
        /// <summary>伝票集計.標準合計（消費税</summary>
        public decimal? standard_tax_amount { get; set; }
        /// <summary>伝票集計.総合計（税込）</summary>
        public decimal? total_amount_tax_included { get; set; }

        /// <summary>値引き（税抜き）</summary>
        public int? discount_amount { get; set; }

        /// <summary>工事粗利率</summary>
        public decimal? project_gross_profit_rate { get; set; }
        
        /// <summary>工事粗利額</summary>
        public BigInteger? project_gross_profit_amount { get; set; }

        /// <summary>平均労務単価 </summary>
        public decimal? average_labor_cost_amount { get; set; }
        
        /// <summary>平均作業員数 </summary>
        public decimal? average_labor_cost_rate { get; set; }
        
        /// <summary>社会保険比率 </summary>
        public decimal? social_insurance_charge_rate {get;set; }
        
        /// <summary>法定福利厚生額 </summary>
        public decimal? legal_welfare_expenses_amount {get;set; }

        /// <summary>粗利計算区分 </summary>
        public int? gross_profit_calc_kubun{get;set; }

        /// <summary>平均日単価  </summary>
        public decimal? average_daily_price { get; set;  }
        /// <summary>明細</summary>
        public List<SlipDetailModel> data { get; set; }

        /// <summary>納品伝票コード </summary>
        public string delivery_slip_code { get; set; }

        /// <summary>原価項目按分キー </summary>
        public string cost_input_key { get; set; }
        /// <summary>原価項目行番号 </summary>
        public int? cost_input_row_number { get; set; }

    }
}
