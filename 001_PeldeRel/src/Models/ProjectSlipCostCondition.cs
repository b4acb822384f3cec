/*
 * Extends ProjectSlipCostDetails with four extra values: a list of t_project_bases records, two
 * attachment flags and a gross-profit calculation kind. Each setter raises the inherited change
 * notification when its value changes. All four properties carry Json.NET's JsonIgnore, so that
 * library leaves them out when it serializes or deserializes this object.
 */
using PeldeRel.Helpers;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace PeldeRel.Models
{
    public class ProjectSlipCostCondition : ProjectSlipCostDetails
    {
        /// <summary>
        /// 売上・仕入T
        /// </summary>
        private List<t_project_bases> _t_project_bases;
        [Newtonsoft.Json.JsonIgnore]
        public List<t_project_bases> t_project_bases
        {
            get { return this._t_project_bases; }
            set
            {
                // This is reference equality: assigning the same list instance raises nothing, and
                // adding or removing items inside the list raises no change from this property.
                if (_t_project_bases == value)
                    return;
                this._t_project_bases = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 製品発注書ﾃﾞｰﾀ添付フラグ
        /// </summary>
        private Byte? _product_order_data_flag;
        [Newtonsoft.Json.JsonIgnore]
        public Byte? product_order_data_flag
        {
            get { return this._product_order_data_flag; }
            set
            {
                // Nullable byte equality treats null and 0 as different, so clearing a flag to
                // null still raises a change; the same holds for the two properties below.
                if (_product_order_data_flag == value)
                    return;
                this._product_order_data_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 製品仕入請求書添付フラグ
        /// </summary>
        private Byte? _product_purchase_flag;
        [Newtonsoft.Json.JsonIgnore]
        public Byte? product_purchase_flag
        {
            get { return this._product_purchase_flag; }
            set
            {
                if(_product_purchase_flag == value)
                    return;
                this._product_purchase_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 粗利計算区分
        /// </summary>
        private Byte? _gross_profit_calc_kubun;
        [Newtonsoft.Json.JsonIgnore]
        public Byte? gross_profit_calc_kubun
        {
            get { return this._gross_profit_calc_kubun; }
            set
            {
                if(_gross_profit_calc_kubun == value)
                    return;
                this._gross_profit_calc_kubun = value;
                RaisePropertyChanged();
            }
        }
    }
}
