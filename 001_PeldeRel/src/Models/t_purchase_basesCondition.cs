/*
 * Extends t_purchase_bases with search-filter values for purchase records: from/to date pairs,
 * product and project keys, partial-match strings, a lock filter and five status check boxes. Each
 * setter stores its value and notifies only when the value changes, and the status setters also
 * set IsChanged. not_order drives the status boxes: turning it on forces order_status on and the
 * other four off, and turning it off clears order_status, while IsStatusEnabled exposes its
 * inverse. s_lock_flag is the one setter that reaches outside the object, writing its value into
 * the saved user settings before it notifies. PurchaseAllStatusFalse reports whether no status box
 * is selected.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using System;

namespace PeldeRel.Models
{
    public class t_purchase_basesCondition :  t_purchase_bases
    {
        #region [ステータス日付]
        private System.DateTime? _status_date_from;
        /// <summary>
        /// ステータス日付FROM
        /// </summary>
        public System.DateTime? status_date_from
        {
            set
            {
                // The DateTime? comparison is lifted, so clearing a set date to null counts as a
                // change and notifies.
                if (_status_date_from != value)
                {
                    _status_date_from = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _status_date_from;
            }
        }

        private System.DateTime? _status_date_to;
        /// <summary>
        /// ステータス日付TO
        /// </summary>
        public System.DateTime? status_date_to
        {
            set
            {
                if (_status_date_to != value)
                {
                    _status_date_to = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _status_date_to;
            }
        }
        #endregion

        #region [商品ID]
        private int? _m_product_id;
        /// <summary>商品ID</summary>
        /// <remarks>非表示領域だが毎回空白を入れるのも面倒なので加える</remarks>
        public int? m_product_id
        {
            set
            {
                // Under the int? comparison null and 0 differ, so clearing the ID after it held 0
                // still notifies.
                if (_m_product_id != value)
                {
                    _m_product_id = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _m_product_id;
            }
        }
        #endregion

        #region [商品コード]
        private string _product_cd;
        /// <summary>
        /// 商品コード
        /// </summary>
        public string product_cd
        {
            set
            {
                if (_product_cd != value)
                {
                    _product_cd = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _product_cd;
            }
        }
        #endregion

        #region [商品名称]
        private string _product_name;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string product_name
        {
            set
            {
                if (_product_name != value)
                {
                    _product_name = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _product_name;
            }
        }
        #endregion

        #region [商品コードの部分検索]
        private string _product_cd_Like;
        /// <summary>
        /// 部分検索となる商品コード
        /// </summary>
        public string product_cd_Like
        {
            set
            {
                if (_product_cd_Like != value)
                {
                    // This value is independent of product_cd: setting one never changes or clears
                    // the other, so an exact code and a partial-match text can both be held at
                    // once.
                    _product_cd_Like = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _product_cd_Like;
            }
        }
        #endregion

        #region [商品名称の部分検索]
        private string _product_name_Like;
        /// <summary>
        /// 部分検索となる商品名称
        /// </summary>
        public string product_name_Like
        {
            set
            {
                if (_product_name_Like != value)
                {
                    _product_name_Like = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _product_name_Like;
            }
        }
        #endregion

        #region [規格の部分検索]
        private string _standard_Like;
        /// <summary>
        /// 部分検索となる検索文字列
        /// </summary>
        public string standard_Like
        {
            set
            {
                if (_standard_Like != value)
                {
                    _standard_Like = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _standard_Like;
            }
        }
        #endregion

        #region [工事・案件ID]
        /// <summary>
        /// The project can be held by ID next to project_code and project_name, and none of these
        /// three setters touches the others.
        /// </summary>
        private int? _t_project_base_id;
        /// <summary>
        /// 工事・案件ID
        /// </summary>
        public int? t_project_base_id
        {
            set
            {
                if (_t_project_base_id != value)
                {
                    _t_project_base_id = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _t_project_base_id;
            }
        }
        #endregion

        #region [工事・案件コード]
        private string _project_code;
        /// <summary>
        /// 工事・案件コード
        /// </summary>
        public string project_code
        {
            set
            {
                if (_project_code != value)
                {
                    _project_code = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _project_code;
            }
        }
        #endregion

        #region [工事・案件名称]
        private string _project_name;
        /// <summary>
        /// 工事・案件名称
        /// </summary>
        public string project_name
        {
            set
            {
                if (_project_name != value)
                {
                    _project_name = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _project_name;
            }
        }
        #endregion

        #region [希望納期日付]
        private System.DateTime? _desired_delivery_date_from;
        /// <summary>
        /// 希望納期日付FROM
        /// </summary>
        public System.DateTime? desired_delivery_date_from
        {
            set
            {
                if (_desired_delivery_date_from != value)
                {
                    _desired_delivery_date_from = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _desired_delivery_date_from;
            }
        }

        /// <summary>
        /// This upper bound pairs with desired_delivery_date_from, but the two setters are
        /// independent, so each end is stored exactly as given.
        /// </summary>
        private System.DateTime? _desired_delivery_date_to;
        /// <summary>
        /// 希望納期日付TO
        /// </summary>
        public System.DateTime? desired_delivery_date_to
        {
            set
            {
                if (_desired_delivery_date_to != value)
                {
                    _desired_delivery_date_to = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _desired_delivery_date_to;
            }
        }
        #endregion

        #region [支払予定日付]
        private System.DateTime? _payment_expected_date_from;
        /// <summary>
        /// 支払予定日付FROM
        /// </summary>
        public System.DateTime? payment_expected_date_from
        {
            set
            {
                if (_payment_expected_date_from != value)
                {
                    _payment_expected_date_from = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _payment_expected_date_from;
            }
        }

        private System.DateTime? _payment_expected_date_to;
        /// <summary>
        /// 支払予定日付TO
        /// </summary>
        public System.DateTime? payment_expected_date_to
        {
            set
            {
                if (_payment_expected_date_to != value)
                {
                    _payment_expected_date_to = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _payment_expected_date_to;
            }
        }
        #endregion

        #region [ロックフラグ]
        private bool _s_lock_flag;
        /// <summary> 
        /// ロックフラグフィルタ
        /// </summary>  
        public bool s_lock_flag
        {
            get
            {
                return _s_lock_flag;
            }
            set
            {
                // When the value is unchanged the setter returns before touching the settings, so
                // reassigning the same flag causes no load and no save.
                if (_s_lock_flag == value)
                {
                    return;
                }
                // The settings are loaded, updated and saved before the field changes; if any of
                // these steps throws, _s_lock_flag keeps its old value and no notification is
                // raised.
                SettingManager.Load();
                // The value is written to Config.UserInfo.purchase_locked_flg, so the lock filter
                // last chosen is kept in the saved settings and not only in this object.
                SettingManager.Config.UserInfo.purchase_locked_flg = value;
                SettingManager.Save();
                _s_lock_flag = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region [その他]
        /// <summary>
        /// その他
        /// </summary>        
        private bool _not_order;
        public bool not_order
        {
            set
            {
                if (_not_order != value)
                {
                    _not_order = value;
                    // Example: with purchase_status and paymentClosed_status checked, setting
                    // not_order true leaves only order_status true; setting it false afterwards
                    // clears order_status, so all five are false and PurchaseAllStatusFalse
                    // returns true.
                    if (_not_order)
                    {
                        // Each assignment goes through its status setter, so any status that
                        // actually changes also sets IsChanged and raises its own notification.
                        this.order_status = true;
                        this.ordersCompleted_status = false;
                        this.purchase_status = false;
                        this.orderDiscard_status = false;
                        this.paymentClosed_status = false;

                    }
                    else
                    {
                        // Only order_status is cleared here; the other four keep whatever values
                        // they had when not_order is turned off.
                        this.order_status = false;
                    }
                    // These notifications are raised even for statuses whose setters found no
                    // change; IsStatusEnabled has no setter, so this is the only place it gets
                    // refreshed.
                    this.RaisePropertyChanged(()=>order_status);
                    this.RaisePropertyChanged(()=>ordersCompleted_status);
                    this.RaisePropertyChanged(()=>purchase_status);
                    this.RaisePropertyChanged(()=>orderDiscard_status);
                    this.RaisePropertyChanged(()=>paymentClosed_status);
                    this.RaisePropertyChanged(()=> IsStatusEnabled);
                    // not_order's own notification is raised last, after every status and
                    // IsStatusEnabled have already been updated.
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _not_order;
            }
        }
        /// <summary>
        /// 表示用
        /// </summary>
        public bool IsStatusEnabled
        {
            // Computed from not_order on each read, so it is true exactly when not_order is false.
            get
            {
                return !this.not_order;
            }
        }
        #endregion

        #region [受注ステータス]
        private bool _order_status;
        /// <summary>
        /// 受注
        /// </summary>
        public bool order_status
        {
            set
            {
                if (_order_status != value)
                {
                    _order_status = value;
                    // IsChanged is set on every real change of a status and is never cleared in
                    // this class; setting a status to its current value leaves IsChanged as it
                    // was.
                    IsChanged = true;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _order_status;
            }
        }
        #endregion

        #region [発注完了ステータス]
        private bool _ordersCompleted_status;
        /// <summary>
        /// 発注完了
        /// </summary>
        public bool ordersCompleted_status
        {
            set
            {
                if (_ordersCompleted_status != value)
                {
                    _ordersCompleted_status = value;
                    IsChanged = true;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _ordersCompleted_status;
            }
        }
        #endregion

        #region [仕入済みステータス]
        private bool _purchase_status;
        /// <summary>
        /// 仕入済み
        /// </summary>
        public bool purchase_status
        {
            set
            {
                if (_purchase_status != value)
                {
                    _purchase_status = value;
                    IsChanged = true;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _purchase_status;
            }
        }
        #endregion

        #region [発注破棄ステータス]
        private bool _orderDiscard_status;
        /// <summary>
        /// 発注破棄
        /// </summary>
        public bool orderDiscard_status
        {
            set
            {
                if (_orderDiscard_status != value)
                {
                    _orderDiscard_status = value;
                    IsChanged = true;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _orderDiscard_status;
            }
        }
        #endregion

        #region [支払締状態ステータス]
        private bool _paymentClosed_status;
        /// <summary>
        /// 支払締
        /// </summary>
        public bool paymentClosed_status
        {
            set
            {
                if (_paymentClosed_status != value)
                {
                    _paymentClosed_status = value;
                    IsChanged = true;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _paymentClosed_status;
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when all five status flags are false; for example, order_status alone
        /// being true makes it return false, and not_order is not part of the test.
        /// </summary>
        public bool PurchaseAllStatusFalse()//各ステータスがfalseの時true
        {
            return !order_status && !ordersCompleted_status && !purchase_status && !orderDiscard_status && !paymentClosed_status;//各ステータスがfalseの時true
        }
    }
}
