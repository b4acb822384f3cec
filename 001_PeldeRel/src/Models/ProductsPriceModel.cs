using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 商品単価モデル
    /// </summary>
    public class ProductsPriceModel
    {
        /// <summary>
        /// 単価
        /// </summary>
        public Nullable<decimal> price { get; set; }

        /// <summary>
        /// メーカー名
        /// </summary>
        public string maker_name { get; set; }

        /// <summary>
        /// 単位名
        /// </summary>
        public string unit_name { get; set; }

        /// <summary>
        /// 仕入数量単位
        /// </summary>
        public string purchase_unit { get; set; }

        /// <summary>
        /// 入数
        /// </summary>
        public Nullable<decimal> rate { get; set; }

        /// <summary>
        /// 上代
        /// </summary>
        public Nullable<decimal> retail_price_unit_price { get; set; }
    }
}
