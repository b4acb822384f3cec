/*
 * Defines a chain of three row types for the cost-detail lines of a project slip.
 * ProjectSlipCostDetails adds a project ID, tab name, cost-details ID and standard product code to
 * t_project_slip_details, each raising change notification. ProjectSlipCostDetailsOrder adds
 * order-state data and overrides IsChecked so that a row can be ticked only when it is eligible
 * for ordering. ProjectSlipCostDetailsOrderF11 relaxes that check by dropping the supplier-name
 * condition. Unchecking is allowed in both overrides.
 */
using System;

namespace PeldeRel.Models
{
    #region ProjectSlipCostDetails
    public class ProjectSlipCostDetails : t_project_slip_details
    {
        #region t_project_id
        /// <summary>
        /// Nullable&lt;int&gt; is the same type as int?, so the setter's lifted == treats two nulls
        /// as equal.
        /// </summary>
        private Nullable<int> _t_project_id;

        /// <summary>
        /// プロジェクトID
        /// </summary>
        public Nullable<int> t_project_id
        {
            get { return _t_project_id; }
            set
            {
                if (this._t_project_id == value)
                    return;

                this._t_project_id = value;
                RaisePropertyChanged("t_project_id");
            }
        }
        #endregion

        #region tab_name
        private string _tab_name;

        /// <summary>
        /// タブ名
        /// </summary>
        public string tab_name
        {
            get { return _tab_name; }
            set
            {
                if (this._tab_name == value)
                    return;

                this._tab_name = value;
                RaisePropertyChanged("tab_name");
            }
        }
        #endregion

        #region t_project_slip_cost_details_id
        private Nullable<int> _t_project_slip_cost_details_id;

        /// <summary>
        /// 所要数一覧ID
        /// </summary>
        public Nullable<int> t_project_slip_cost_details_id
        {
            get { return _t_project_slip_cost_details_id; }
            set
            {
                if (this._t_project_slip_cost_details_id == value)
                    return;

                this._t_project_slip_cost_details_id = value;
                RaisePropertyChanged("t_project_slip_cost_details_id");
            }
        }
        #endregion

        #region product_cd_standard
        private string _product_cd_standard;

        /// <summary>
        /// 標準商品コード
        /// </summary>
        public string product_cd_standard
        {
            get { return _product_cd_standard; }
            set
            {
                if (this._product_cd_standard == value)
                    return;

                this._product_cd_standard = value;
                RaisePropertyChanged("product_cd_standard");
            }
        }

        #endregion
    }
    #endregion 

    #region ProjectSlipCostDetailsOrder
    /// <summary>
    /// Rows offered for ordering. order_data_flag, cost_detail_id, IsError and IsCheckVisible are
    /// auto-properties, so unlike the other properties they raise no PropertyChanged when assigned.
    /// </summary>
    public class ProjectSlipCostDetailsOrder : ProjectSlipCostDetails
    {
        #region order_data_flag
        /// <summary>
        /// 発注書保存フラグ
        /// </summary>
        public Nullable<byte> order_data_flag
        {
            get;
            set;
        }
        #endregion

        #region cost_detail_id
        /// <summary>
        /// 所要数DetailsID
        /// </summary>
        public int cost_detail_id
        {
            get;
            set;
        }
        #endregion

        #region IsError
        /// <summary>
        /// エラーを表しているか
        /// </summary>
        public bool IsError
        {
            get;
            set;
        }
        #endregion

        #region error_tooltip

        /// <summary>
        /// Starts as an empty string rather than null, so a tooltip bound to it shows nothing until
        /// an error text is set.
        /// </summary>
        private string _error_tooltip= string.Empty;
        
        /// <summary>
        /// エラーのフローティング表示を行うにあたっての入力値
        /// </summary>
        public string error_tooltip
        {
            get { return _error_tooltip; }
            set
            {
                if (this._error_tooltip == value)
                    return;

                this._error_tooltip = value;
                RaisePropertyChanged("error_tooltip");
            }
        }
        #endregion

        #region IsCheckVisible
        /// <summary>
        /// データのチェックボックスを表示するかどうか
        /// </summary>
        public bool IsCheckVisible
        {
            // The property initializer sets this to true, so the checkbox is shown unless code
            // sets it to false.
            get;
            set;
        } = true;
        #endregion

        #region IsChecked
        /// <summary>
        /// Overrides the base IsChecked and writes the inherited _IsChecked field directly. It
        /// raises the notification itself, and only when the value actually changes.
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                if (this._IsChecked == value)
                    return;

                // Only turning the check on is guarded. Setting false is always stored, so any row
                // can be unchecked.
                if (value)
                {
                    // A row whose purchase supplier name is null or empty cannot be checked.
                    if (string.IsNullOrEmpty(this.purchase_supplier_name))
                    {
                        return;
                    }

                    // Rejects rows whose order_flag is 1, purchase_flag is 0 or order_data_flag is
                    // 1. A null order_data_flag compares unequal to 1 and does not block. For
                    // example, a row with a supplier name, order_flag 0, purchase_flag 1 and
                    // order_data_flag null is accepted.
                    if (order_flag == 1 ||
                            purchase_flag == 0 ||
                            order_data_flag == 1)
                    {
                        // Returning here leaves _IsChecked false and raises no notification.
                        return;
                    }
                }
                this._IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        #endregion
    }
    #endregion

    #region ProjectSlipCostDetailsOrderF11
    public class ProjectSlipCostDetailsOrderF11 : ProjectSlipCostDetailsOrder
    {
        #region IsChecked
        /// <summary>
        /// Uses the same guard as the parent override minus the supplier-name check. In this
        /// variant a row with no purchase supplier name can still be checked, as long as the flag
        /// conditions pass.
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                if (this._IsChecked == value)
                    return;

				if (value)
				{
                    if (order_flag == 1 ||
                            purchase_flag == 0 ||
                            order_data_flag == 1)
                    {
                        return;
                    }
				}
				this._IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        #endregion
    }
    #endregion
}
