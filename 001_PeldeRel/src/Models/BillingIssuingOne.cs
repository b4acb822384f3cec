/*
 * Holds the data of one billing record that is offered for issuing, plus a flag for selecting it.
 * Every property uses the same setter pattern. The setter compares the new value with its backing
 * field and returns early when they are equal. Otherwise it stores the value and calls Livet's
 * RaisePropertyChanged with the property name, so bound WPF views refresh only on real changes. No
 * property reads another, so the properties can be set in any order.
 */
using System;

namespace PeldeRel.Models
{
    #region BillingIssuingOne
    /// <summary>
    /// 請求発行対象データ ※2021/09/29追加
    /// </summary>
    public class BillingIssuingOne : Livet.NotificationObject
    {
        #region id
        /// <summary>
        /// Nullable, so a row can exist before it has a billing ID. The lifted == in the setter
        /// treats null to null as no change, but null to 0 counts as a change and notifies.
        /// </summary>
        private int? _id;
        /// <summary>
        /// 請求情報ID
        /// </summary>
        public int? id
        {
            get { return this._id; }
            set
            {
                if (this._id == value)
                    return;

                this._id = value;
                // The string passed must match the property name exactly, because binding
                // listeners match on it. A mismatch leaves bound controls showing the old value.
                RaisePropertyChanged("id");
            }
        }
        #endregion

        #region project_code
        private string _project_code;
        /// <summary>
        /// プロジェクトコード
        /// </summary>
        public string project_code
        {
            get { return this._project_code; }
            set
            {
                if (this._project_code == value)
                    return;

                this._project_code = value;
                RaisePropertyChanged("project_code");
            }
        }
        #endregion

        #region project_name
        private string _project_name;
        /// <summary>
        /// プロジェクト名
        /// </summary>
        public string project_name
        {
            get { return this._project_name; }
            set
            {
                if (this._project_name == value)
                    return;

                this._project_name = value;
                RaisePropertyChanged("project_name");
            }
        }
        #endregion

        #region sales_date
        private DateTime? _sales_date;
        /// <summary>
        /// 売上日
        /// </summary>
        public DateTime? sales_date
        {
            get { return this._sales_date; }
            set
            {
                // The lifted == is true when both values are null or both hold the same ticks.
                // DateTime compares ticks only, so a value that differs only in Kind is treated as
                // unchanged and is not stored.
                if (this._sales_date == value)
                    return;

                this._sales_date = value;
                RaisePropertyChanged("sales_date");
            }
        }
        #endregion

        #region supplier_cd
        private string _supplier_cd;
        /// <summary>
        /// 取引先コード
        /// </summary>
        public string supplier_cd
        {
            get { return this._supplier_cd; }
            set
            {
                if (this._supplier_cd == value)
                    return;

                this._supplier_cd = value;
                RaisePropertyChanged("supplier_cd");
            }
        }
        #endregion

        #region supplier_name
        private string _supplier_name;
        /// <summary>
        /// 取引先名
        /// </summary>
        public string supplier_name
        {
            get { return this._supplier_name; }
            set
            {
                if (this._supplier_name == value)
                    return;

                this._supplier_name = value;
                RaisePropertyChanged("supplier_name");
            }
        }
        #endregion

        #region billing_amount
        private decimal _billing_amount;
        /// <summary>
        /// 請求金額
        /// </summary>
        public decimal billing_amount
        {
            get { return this._billing_amount; }
            set
            {
                // decimal == compares the numeric value, not the scale. Changing 1000m to 1000.00m
                // therefore returns here without storing the new scale or raising a notification.
                if (this._billing_amount == value)
                    return;

                this._billing_amount = value;
                RaisePropertyChanged("billing_amount");
            }
        }
        #endregion

        #region billing_closing_date
        /// <summary>
        /// Not nullable, so a new instance holds DateTime.MinValue until this is assigned.
        /// </summary>
        private DateTime _billing_closing_date;
        /// <summary>
        ///請求締日
        /// </summary>
        public DateTime billing_closing_date
        {
            get { return this._billing_closing_date; }
            set
            {
                if (this._billing_closing_date == value)
                    return;

                this._billing_closing_date = value;
                RaisePropertyChanged("billing_closing_date");
            }
        }
        #endregion

        #region t_billing_summaries_id
        /// <summary>
        /// Not nullable, so it reads 0 until assigned, and assigning 0 to a fresh instance raises
        /// no notification.
        /// </summary>
        private int _t_billing_summaries_id;
        /// <summary>
        /// 請求書用紐付けキーID
        /// </summary>
        public int  t_billing_summaries_id
        {
            get { return this._t_billing_summaries_id; }
            set
            {
                if (this._t_billing_summaries_id == value)
                    return;

                this._t_billing_summaries_id = value;
                RaisePropertyChanged("t_billing_summaries_id");
            }
        }
        #endregion

        #region IsChecked
        /// <summary>
        /// Starts false. Unlike the IsChecked overrides in the order row types, this setter accepts
        /// true or false without any condition.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 選択項目
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                if (this._IsChecked == value)
                    return;

                this._IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        #endregion
    }
    #endregion
}
