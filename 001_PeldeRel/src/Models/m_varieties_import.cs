/*
 * Holds one imported variety row; mode and variety_type are non-nullable ints, so either holds 0
 * when never set.
 */
namespace PeldeRel.Models {
    // MassVarietiesデータのインポートデータ受け取りに使うクラス
    public class m_varieties_import {
        public int mode { get; set; }            // 0：全列、1：指定列
        public int variety_type { get; set; }    // 品種タイプ（0：通常、1：細目）
        public string variety_code { get; set; } // 品種コード
        public string variety_name { get; set; } // 品種名
    }
}
