/*
 * Holds one imported price-rate row; price and rate are nullable, so either can be null, which
 * stays distinct from zero.
 */
namespace PeldeRel.Models {
    // MassPriceRatesデータのインポートデータ受け取りに使うクラス
    public class m_price_rates_import {
        public int mode { get; set; }            // 0：全列、1：指定列
        public string supplier_cd { get; set; }  // 取引先コード
        public string product_cd { get; set; }   // 材料コード/作業コード/商材コード
        public string variety_code { get; set; } // 品種コード
        public decimal? price { get; set; }      // 価格
        public decimal? rate { get; set; }       // 標準価格に対する率
    }
}
