using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入伝票ヘッダ
    /// </summary>
    public class t_purchase_slip_purchase_headers
    {
        /// <summary>
        /// 資材番号
        /// </summary>
        public string purchase_code { get; set; }
    }
}
