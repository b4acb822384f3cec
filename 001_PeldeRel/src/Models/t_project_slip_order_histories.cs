/*
 * Holds one order history header for a project slip, extending slip_headers with IDs, the
 * materials deadline, materials number, supplier, amount, form row count, ordering user and audit
 * columns. Each setter returns early on an equal value; otherwise it stores the value and raises
 * change notification. The setters for handover_time, purchase_code, purchase_supplier_name and
 * order_login_user_name also set the inherited IsChangedHeader flag, so the flag tracks edits to
 * those fields. No code here clears the flag, so it stays true once set.
 */
using System;

namespace PeldeRel.Models
{
    public class t_project_slip_order_histories : slip_headers
    {
        #region id
        /// <summary>
        /// Every ID here is nullable, so a header built before saving can carry null IDs. The
        /// lifted == treats null to null as no change.
        /// </summary>
        private int? _id;

        /// <summary>
        /// 【キー】
        /// </summary>
        public int? id
        {
            get { return _id; }
            set
            {
                if (this._id == value)
                    return;

                this._id = value;
                RaisePropertyChanged("id");
            }
        }
        #endregion

        #region m_contract_id
        private int? _m_contract_id;

        /// <summary>
        /// 契約管理ID
        /// </summary>
        public int? m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                    return;

                this._m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }
        #endregion

        #region t_project_base_id
        private int? _t_project_base_id;

        /// <summary>
        /// プロジェクト概要ID
        /// </summary>
        public int? t_project_base_id
        {
            get { return _t_project_base_id; }
            set
            {
                if (this._t_project_base_id == value)
                    return;

                this._t_project_base_id = value;
                RaisePropertyChanged("t_project_base_id");
            }
        }
        #endregion

        #region handover_time
        private DateTime? _handover_time;

        /// <summary>
        /// 資材履行期限
        /// </summary>
        public DateTime? handover_time
        {
            get { return _handover_time; }
            set
            {
                if (this._handover_time == value)
                    return;

                this._handover_time = value;
                // Set before the notification, so any PropertyChanged handler already sees the
                // header marked as changed. The early return above keeps the flag untouched when
                // the same deadline is assigned again.
                IsChangedHeader = true;
                RaisePropertyChanged("handover_time");
            }
        }
        #endregion

        #region t_purchase_base_id
        private int? _t_purchase_base_id;

        /// <summary>
        /// 資材発注書ID
        /// </summary>
        public int? t_purchase_base_id
        {
            get { return _t_purchase_base_id; }
            set
            {
                if (this._t_purchase_base_id == value)
                    return;

                this._t_purchase_base_id = value;
                // Unlike the four marking setters, this one does not touch IsChangedHeader, so
                // changing the purchase order ID alone leaves the flag as it was.
                RaisePropertyChanged("t_purchase_base_id");
            }
        }
        #endregion

        #region purchase_code
        private string _purchase_code;

        /// <summary>
        /// 資材番号
        /// </summary>
        public string purchase_code
        {
            get { return _purchase_code; }
            set
            {
                if (this._purchase_code == value)
                    return;

                this._purchase_code = value;
                // Example: changing purchase_code from "A1" to "A2" sets IsChangedHeader to true
                // and notifies. Assigning "A2" again returns before this line and changes nothing.
                IsChangedHeader = true;
                RaisePropertyChanged("purchase_code");
            }
        }
        #endregion

        #region purchase_supplier_id
        private int? _purchase_supplier_id;

        /// <summary>
        /// 資材業者ID
        /// </summary>
        public int? purchase_supplier_id
        {
            get { return _purchase_supplier_id; }
            set
            {
                if (this._purchase_supplier_id == value)
                    return;

                this._purchase_supplier_id = value;
                // Changing the supplier ID does not mark the header; only the supplier name setter
                // below does.
                RaisePropertyChanged("purchase_supplier_id");
            }
        }
        #endregion

        #region purchase_supplier_name
        private string _purchase_supplier_name;

        /// <summary>
        /// 資材業者名
        /// </summary>
        public string purchase_supplier_name
        {
            get { return _purchase_supplier_name; }
            set
            {
                if (this._purchase_supplier_name == value)
                    return;

                this._purchase_supplier_name = value;
                // Marks the header as changed whenever the supplier name changes, including a
                // change to or from null.
                IsChangedHeader = true;
                RaisePropertyChanged("purchase_supplier_name");
            }
        }
        #endregion

        #region col_count
        private int? _col_count;

        /// <summary>
        /// 発注書帳票印刷フォーマットの行数
        /// </summary>
        public int? col_count
        {
            get { return _col_count; }
            set
            {
                // No range is enforced, so any int or null is stored as given.
                if (this._col_count == value)
                    return;

                this._col_count = value;
                RaisePropertyChanged("col_count");
            }
        }
        #endregion

        #region amount
        private decimal? _amount;

        /// <summary>
        /// 発注金額
        /// </summary>
        public decimal? amount
        {
            get { return _amount; }
            set
            {
                // decimal? equality compares value, not scale, so 500m and 500.00m count as equal
                // and do not notify. Null and 0 are treated as different.
                if (this._amount == value)
                    return;

                this._amount = value;
                RaisePropertyChanged("amount");
            }
        }
        #endregion

        #region order_login_id
        private int? _order_login_id;

        /// <summary>
        /// 発注ログインID
        /// </summary>
        public int? order_login_id
        {
            get { return _order_login_id; }
            set
            {
                // The login ID alone does not mark the header; only the user name setter below
                // does.
                if (this._order_login_id == value)
                    return;

                this._order_login_id = value;
                RaisePropertyChanged("order_login_id");
            }
        }
        #endregion

        #region order_login_user_name
        private string _order_login_user_name;

        /// <summary>
        /// 発注ログイン氏名
        /// </summary>
        public string order_login_user_name
        {
            get { return _order_login_user_name; }
            set
            {
                if (this._order_login_user_name == value)
                    return;

                this._order_login_user_name = value;
                // Changing the user name marks the header, while a change to order_login_id above
                // does not.
                IsChangedHeader = true;
                RaisePropertyChanged("order_login_user_name");
            }
        }
        #endregion

        #region created_user
        private int? _created_user;

        /// <summary>
        /// 作成ユーザID
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                // The audit columns from here on notify on change but never set IsChangedHeader.
                if (this._created_user == value)
                    return;

                this._created_user = value;
                RaisePropertyChanged("created_user");
            }
        }
        #endregion

        #region created_at
        private DateTime? _created_at;

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (this._created_at == value)
                    return;

                this._created_at = value;
                RaisePropertyChanged("created_at");
            }
        }
        #endregion

        #region updated_user
        private int? _updated_user;

        /// <summary>
        /// 更新ユーザID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (this._updated_user == value)
                    return;

                this._updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }
        #endregion

        #region updated_at
        private DateTime? _updated_at;

        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (this._updated_at == value)
                    return;

                this._updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }
        #endregion

        #region deleted_at
        private DateTime? _deleted_at;

        /// <summary>
        /// 削除日時
        /// </summary>
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                // Assigning null clears the deletion time. Like the other audit setters, it leaves
                // IsChangedHeader unchanged.
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }
        #endregion
    }
}
