/*
 * Gathers slip-entry constants: grid column names aliased from Const, plus small enums for
 * name-search kinds, the stock purchase flag and the product search new-button flag. Aliasing
 * keeps one spelling per column.
 */
using PeldeRel.Common;
using PeldeRel.Enums;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// 伝票入力で使う定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 伝票明細グリッドの列名（Const の列名と同じ）
        /// </summary>
        public static class SlipColumn
        {
            /// <summary>
            /// Each is a const equal to its Const field, so grid code comparing column names
            /// against either gets the same result.
            /// </summary>
            public const string NameType = Const.nameType;
            public const string ProductCd = Const.productCd;
            public const string MakerCd = Const.makerCd;
            public const string MakerName = Const.makerName;
            public const string ProductName = Const.productName;
            public const string Standard = Const.standard;
            /// <summary>
            /// MVarietyName maps to Const.varietyName; only the member name differs.
            /// </summary>
            public const string MVarietyName = Const.varietyName;
            public const string UnitName = Const.unitName;
            public const string Price = Const.price;
        }

        /// <summary>
        /// 名称検索の名称区分（NameKbnEnum.SystemRelatedと同じ値）
        /// </summary>
        public enum SlipNameType
        {
            // メーカー
            Maker = (int)NameKbnEnum.SystemRelated.Maker,

            // 単位
            Unit = (int)NameKbnEnum.SystemRelated.Unit,
        }

        /// <summary>
        /// 品目の仕入商品フラグ（purchase_flag）
        /// </summary>
        public enum ProdutcPurchaseFlag
        {
            // 在庫品（仕入商品）
            Stock = 1,
        }

        /// <summary>
        /// 品目検索画面の新規作成ボタンフラグ（0:非表示 1:表示）
        /// </summary>
        public enum ProductSortiedFlag
        {
            // 表示
            Active = 1,
        }
    }
}
