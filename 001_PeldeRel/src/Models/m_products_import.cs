/*
 * Holds one imported product row with codes, names, flags, prices, costs and size values for
 * several product groups. Text fields are strings, flags are nullable bytes and most numbers are
 * nullable decimals, so a field left unset stays null and can be told apart from zero. The class
 * only carries values and checks no range or consistency between fields.
 */
namespace PeldeRel.Models {
    // ProductsとMassProductsDataのインポートデータ受け取りに使うクラス
    public class m_products_import {
        /// <summary>
        /// A plain int, not nullable, so an instance whose mode is never set holds 0.
        /// </summary>
        public int mode { get; set; }                                // 0：全列、1：指定列
        public string product_cd { get; set; }                       // 商材コード
        public string maker_cd { get; set; }                         // メーカーコード
        public string product_name { get; set; }                     // 商材名
        public string product_kana { get; set; }                     // ヨミガナ
        public string product_abbreviation { get; set; }             // 商材略称
        public string standard { get; set; }                         // 規格
        public string unit { get; set; }                             // 数量単位
        public string jan_code { get; set; }                         // JANコード
        /// <summary>
        /// These IDs are kept as strings next to the code fields, so no numeric parsing happens at
        /// this level.
        /// </summary>
        public string maker_id { get; set; }                         // メーカーID
        public string m_variety_id { get; set; }                     // 品種ID
        public string standard_supplier_id { get; set; }             // 規定卸ID
        public string products_aggregation_category1 { get; set; }  // 集計分類1
        public string products_aggregation_category2 { get; set; }  // 集計分類2
        /// <summary>
        /// Nullable bytes: any value from 0 to 255 fits, and nothing here limits a flag to two
        /// states.
        /// </summary>
        public byte? order_data_flag { get; set; }                   // 発注データ受付フラグ
        public byte? over_order_alert_flag { get; set; }             // 過発注アラートフラグ
        public byte? sale_flag { get; set; }                         // 販売フラグ
        public byte? purchase_flag { get; set; }                     // 購入フラグ
        /// <summary>
        /// Tax-excluded and tax-included prices are separate fields. This class does not derive one
        /// from the other, so both must be set if both are used.
        /// </summary>
        public decimal? retail_price_unit_price_tax_excluded { get; set; }    // 本体小売価格単価（税抜）
        public decimal? retail_price_unit_price_tax_included { get; set; }    // 本体小売価格単価（税込）
        public decimal? sale_price_tax_excluded { get; set; }                 // 売価（税抜）
        public decimal? sale_price_tax_included { get; set; }                 // 売価（税込）
        public int? sales_tax_rate_kubun { get; set; }                        // 売上用税率区分
        public decimal? purchase_price_unit_price_tax_excluded { get; set; }   // 購入価格単価（税抜）
        public decimal? purchase_price_unit_price_tax_included { get; set; }   // 購入価格単価（税込）
        public decimal? purchase_price_p_unit_price_tax_excluded { get; set; } // 購入価格参考単価（税抜）
        public decimal? purchase_price_p_unit_price_tax_included { get; set; } // 購入価格参考単価（税込）
        public string purchase_unit { get; set; }                              // 購入単位
        public decimal? cost_unit_price_material { get; set; }                 // 原価単価（材料）
        public decimal? cost_unit_price_work { get; set; }                     // 原価単価（作業）
        public decimal? cost_unit_price_other { get; set; }                    // 原価単価（その他）
        public decimal? minimum_order_quantity { get; set; }                   // 最小発注数
        public int? quantity { get; set; }                                     // 入数
        public int? purchase_tax_rate_kubun { get; set; }                      // 仕入用税率区分
        public decimal? reference_unit_price { get; set; }                     // 基準単価
        /// <summary>
        /// The cr_, bb_ and pt_ prefixes group values for separate product kinds, as their comments
        /// say. A row may leave the groups that do not apply null.
        /// </summary>
        public decimal? cr_effective_width { get; set; }                       // 壁紙・クッションフロア用_有効巾
        public decimal? cr_buy_unit { get; set; }                              // 壁紙・クッションフロア用_発注単位
        public decimal? cr_repeat { get; set; }                                // 壁紙・クッションフロア用_リピート
        public decimal? cr_cutting_allowance { get; set; }                     // 壁紙・クッションフロア用_切込代
        public decimal? bb_effective_width { get; set; }                       // ボード用_有効巾
        public decimal? bb_cutting_allowance { get; set; }                     // ボード用_切込代
        public decimal? bb_case_quantity { get; set; }                         // ボード用_ケース数量
        public decimal? pt_width { get; set; }                                 // 畳用_巾
        /// <summary>
        /// Length and minimum cut width are int?, while width and the quantities are decimal?, so
        /// only the latter can hold fractions.
        /// </summary>
        public int? pt_length { get; set; }                                    // 畳用_長さ
        public int? pt_min_cut_width { get; set; }                             // 畳用_最小カット巾
        public decimal? pt_case_quantity { get; set; }                         // 畳用_ケース数量
        public decimal? pt_deemed_quantity { get; set; }                       // 畳用_みなし数量
        /// <summary>
        /// float? rather than decimal?, so these factors are binary floating point and can lose
        /// exactness that the decimal fields keep.
        /// </summary>
        public float? required_factor_cost_1 { get; set; }                     // 必要係数【1】
        public float? required_factor_cost_2 { get; set; }                     // 必要係数【2】
        public float? required_factor_cost_3 { get; set; }                     // 必要係数【3】
        public byte? discontinued_flag { get; set; }                           // 廃番フラグ
        /// <summary>
        /// A nullable byte; the class accepts any byte value, not only the two listed in the
        /// comment.
        /// </summary>
        public byte? status { get; set; }                                      // 状態（1：有効、4：無効）
        public decimal? average_productivity_rate { get; set; }                // 平均生産性（品種設定用）
    }
}
