/*
 * Extends the project record type with search-condition fields: From/To date pairs, Like text for
 * code, name and dimensions, product and trading-condition filters, a lock flag and six
 * project-status checkboxes. Each setter returns early on an unchanged value; otherwise it stores
 * the value and raises PropertyChanged. The status setters, trading_condition and
 * same_project_branch_number_copy also set IsChanged, which comes from the base type. The six
 * statuses are linked. Turning not_invoice on forces ceeds_status on and the rest off while
 * IsStatusEnabled turns false. ProjectAllStatusFalse and SetAllProjectStatuses read or write all
 * six together. Changing s_lock_flag also writes the value into the saved user settings through
 * SettingManager.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// Derives from t_project_bases, so the record's own members, including IsChanged and
    /// RaisePropertyChanged, are used alongside these condition fields.
    /// </summary>
    public class t_project_basesCondition : t_project_bases
    {
        #region メンバ定義

        /// <summary> 登録期間From </summary>
        private DateTime? _status_date_from;

        /// <summary> 登録期間To </summary>
        private DateTime? _status_date_to;

        /// <summary> プロジェクトNo Like </summary>
        private string _product_cd_Like;

        /// <summary> 名称 Like </summary>
        private string _product_name_Like;

        /// <summary> 形状寸法 Like </summary>
        private string _standard_Like;

        /// <summary> 有効期限（見積日）From </summary>
        private DateTime? _expiration_date_from;

        /// <summary> 有効期限（見積日）To </summary>
        private DateTime? _expiration_date_to;

        /// <summary> 完納日（納品日）From </summary>
        private DateTime? _delivery_date_from;

        /// <summary> 完納日（納品日）To </summary>
        private DateTime? _delivery_date_to;

        /// <summary> 売上予定日 From </summary>
        private DateTime? _billing_expected_date_from;

        /// <summary> 売上予定日 To </summary>
        private DateTime? _billing_expected_date_to;

        /// <summary>商品ID</summary>
        private int? _m_product_id;

        /// <summary>品番（JAN） like</summary>
        private string _product_cd;

        /// <summary>品名</summary>
        private string _product_name;

        /// <summary>取引条件</summary>
        private byte? _trading_condition = 0;

        /// <summary>取引条件</summary>
        private string _trading_condition_name;
        /// <summary>ロック</summary>
        private bool _s_lock_flag;

        /// <summary>帳票連携の有無</summary>
        private bool _not_invoice;

        /// <summary>見積中</summary>
        private bool _estimating_status;

        /// <summary>破棄</summary>
        private bool _discard_status;

        /// <summary>受注済</summary>
        private bool _ordersReceived_status;

        /// <summary>発注中</summary>
        private bool _stOrder_status;

        /// <summary>納品済</summary>
        private bool _ceeds_status;

        /// <summary>完納済</summary>
        private bool _billingClosed_status;

        /// <summary>同一プロジェクトの枝番号を複写する</summary>
        private bool _same_project_branch_number_copy;

        #endregion

        #region プロパティ

        /// <summary>登録期間From</summary>
        public DateTime? status_date_from
        {
            get
            {
                return this._status_date_from;
            }
            set
            {
                // Value比較
                if ((this._status_date_from == value) ||
                    (this._status_date_from != null && value != null && this._status_date_from.Value == value.Value))
                {
                    // Reached when both are null or both hold the same date and time. DateTime
                    // equality compares ticks, so the same day with a different time of day still
                    // counts as a change.
                    return;
                }
                // Stored as given, time part included. Nothing in this class trims it to a date or
                // relates it to status_date_to.
                this._status_date_from = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }
        
        /// <summary> 登録期間To </summary>
        public DateTime? status_date_to
        {
            get
            {
                return this._status_date_to;
            }
            set
            {
                // Value比較
                if ((this._status_date_to == value) ||
                    (this._status_date_to != null && value != null && this._status_date_to.Value == value.Value))
                {
                    // Same comparison as status_date_from: two nulls or two identical DateTime
                    // values count as unchanged.
                    return;
                }
                this._status_date_to = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> プロジェクトNo Like </summary>
        public string product_cd_Like
        {
            get
            {
                return this._product_cd_Like;
            }
            set
            {
                // String equality compares content and treats null and an empty string as
                // different values, so a change between them still notifies.
                if (this._product_cd_Like == value)
                {
                    return;
                }
                this._product_cd_Like = value;

                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 名称 Like </summary>
        public string product_name_Like
        {
            get
            {
                return this._product_name_Like;
            }
            set
            {
                if (this._product_name_Like == value)
                {
                    return;
                }
                this._product_name_Like = value;

                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 形状寸法 Like </summary>
        public string standard_Like
        {
            get
            {
                return this._standard_Like;
            }
            set
            {
                if (this._standard_Like == value)
                {
                    return;
                }
                this._standard_Like = value;

                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 有効期限（見積日）From</summary>
        public DateTime? expiration_date_from
        {
            get
            {
                return this._expiration_date_from;
            }
            set
            {
                // Value比較
                if ((this._expiration_date_from == value) ||
                    (this._expiration_date_from != null && value != null && this._expiration_date_from.Value == value.Value))
                {
                    // Same ticks-based comparison as the other date bounds; a time-of-day
                    // difference counts as a change.
                    return;
                }
                this._expiration_date_from = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 有効期限（見積日）To </summary>
        public DateTime? expiration_date_to
        {
            get
            {
                return this._expiration_date_to;
            }
            set
            {
                // Value比較
                if ((this._expiration_date_to == value) ||
                    (this._expiration_date_to != null && value != null && this._expiration_date_to.Value == value.Value))
                {
                    return;
                }
                this._expiration_date_to = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 完納日（納品日）From</summary>
        public DateTime? delivery_date_from
        {
            get
            {
                return this._delivery_date_from;
            }
            set
            {
                // Value比較
                if ((this._delivery_date_from == value) ||
                    (this._delivery_date_from != null && value != null && this._delivery_date_from.Value == value.Value))
                {
                    return;
                }
                this._delivery_date_from = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 完納日（納品日）To </summary>
        public DateTime? delivery_date_to
        {
            get
            {
                return this._delivery_date_to;
            }
            set
            {
                // Value比較
                if ((this._delivery_date_to == value) ||
                    (this._delivery_date_to != null && value != null && this._delivery_date_to.Value == value.Value))
                {
                    return;
                }
                this._delivery_date_to = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 売上予定日 From </summary>
        public DateTime? billing_expected_date_from
        {
            get
            {
                return this._billing_expected_date_from;
            }
            set
            {
                // Value比較
                if ((this._billing_expected_date_from == value) ||
                    (this._billing_expected_date_from != null && value != null && this._billing_expected_date_from.Value == value.Value))
                {
                    // Same unchanged-value rule as the other date pairs. The From and To bounds
                    // are stored independently, so a From later than its To is kept as is.
                    return;
                }
                this._billing_expected_date_from = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary> 売上予定日 To </summary>
        public DateTime? billing_expected_date_to
        {
            get
            {
                return this._billing_expected_date_to;
            }
            set
            {
                // Value比較
                if ((this._billing_expected_date_to == value) ||
                    (this._billing_expected_date_to != null && value != null && this._billing_expected_date_to.Value == value.Value))
                {
                    return;
                }
                this._billing_expected_date_to = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary>商品ID</summary>
        public int? m_product_id
        {
            get
            {
                return this._m_product_id;
            }
            set
            {
                // Value比較
                if (this._m_product_id == value)
                {
                    return;
                }
                this._m_product_id = value;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary>品番（JAN） like</summary>
        public string product_cd
        {
            get
            {
                return this._product_cd;
            }
            set
            {
                if(this._product_cd == value)
                {
                    return;
                }
                this._product_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>品名</summary>
        public string product_name
        {
            get
            {
                return this._product_name;
            }
            set
            {
                if(this._product_name == value)
                {
                    return;
                }
                this._product_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>取引条件</summary>
        public byte? trading_condition
        {
            get
            {
                // Starts at 0 from the field initializer rather than null, so an untouched
                // condition returns 0.
                return this._trading_condition;
            }
            set
            {
                // Value比較
                if (this._trading_condition == value)
                {
                    return;
                }
                this._trading_condition = value;

                // Among the plain filters, only this setter marks IsChanged. The date, Like,
                // product, name and lock setters notify without touching it.
                this.IsChanged = true;
                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary>取引条件</summary>
        public string trading_condition_name
        {
            get
            {
                return this._trading_condition_name;
            }
            set
            {
                if(this._trading_condition_name == value)
                {
                    return;
                }
                this._trading_condition_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>ロック</summary>
        public bool s_lock_flag
        {
            get
            {
                return this._s_lock_flag;
            }
            set
            {
                if (this._s_lock_flag == value)
                { return; }

                // Load runs before the write and Save right after it, on every actual change and
                // before the field itself changes. If either call throws, _s_lock_flag keeps its
                // old value and no notification is raised.
                PeldeRel.Infrastructures.SettingManager.Load();
                PeldeRel.Infrastructures.SettingManager.Config.UserInfo.project_locked_flg = value;
                PeldeRel.Infrastructures.SettingManager.Save();

                this._s_lock_flag = value;

                // 値変更を通知
                RaisePropertyChanged();
            }
        }

        /// <summary>帳票連携の有無</summary>
        public bool not_invoice
        {
            get
            {
                return this._not_invoice;
            }
            set
            {
                if (this._not_invoice == value)
                { return; }
                this._not_invoice = value;

                // Turning not_invoice on forces ceeds_status on and the other five off through
                // their setters. Each one that actually changes sets IsChanged and raises its own
                // notification; not_invoice itself does not set IsChanged.
                if (this._not_invoice == true)
                {
                    // 「納品済み」を選択時  
                    this.ceeds_status = true;
                    this.discard_status = false;
                    this.ordersReceived_status = false;
                    this.stOrder_status = false;
                    this.billingClosed_status = false;
                    this.estimating_status = false;
                }
                else
                {
                    // Turning it off clears only ceeds_status and leaves the other five as they
                    // are. An on-then-off toggle therefore leaves all six false, and
                    // ProjectAllStatusFalse then returns true.
                    this.ceeds_status = false;
                }

                // プロジェクト状態できないよう、「納品済み」以外選択不可にして色も変更する
                RaisePropertyChanged("ceeds_status");
                // These names are raised again even when a status setter returned early for an
                // unchanged value, so bound checkboxes and IsStatusEnabled refresh after every
                // real not_invoice change.
                RaisePropertyChanged("estimating_status");
                RaisePropertyChanged("discard_status");
                RaisePropertyChanged("ordersReceived_status");
                RaisePropertyChanged("stOrder_status");
                RaisePropertyChanged("billingClosed_status");
                RaisePropertyChanged("IsStatusEnabled");
                RaisePropertyChanged();
            }
        }

        public bool IsStatusEnabled
        {
            get
            {
                // Computed from not_invoice on each read. It has no field and is notified only by
                // the not_invoice setter.
                return !this.not_invoice;
            }
        }

        /// <summary>見積中</summary>
        public bool estimating_status
        {
            get
            {
                return this._estimating_status;
            }
            set
            {
                if(this._estimating_status == value)
                {
                    return;
                }
                this._estimating_status = value;
                // IsChanged is set only on a real change, because an equal value has already
                // returned above.
                IsChanged = true;
                // IsExpirationDateVisible just returns this flag, so its notification is raised
                // here; without it, a bound expiration-date field would not follow the checkbox.
                RaisePropertyChanged("IsExpirationDateVisible");
                RaisePropertyChanged();
            }
        }

        /// <summary>見積中チェックがオンの時表示可能</summary>
        public bool IsExpirationDateVisible
        {
            get
            {
                return this.estimating_status;
            }
        }

        /// <summary>破棄</summary>
        public bool discard_status
        {
            get
            {
                return this._discard_status;
            }
            set
            {
                if (this._discard_status == value)
                {
                    return;
                }
                this._discard_status = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>受注済</summary>
        public bool ordersReceived_status
        {
            get
            {
                return this._ordersReceived_status;
            }
            set
            {
                if(this._ordersReceived_status == value)
                {
                    return;
                }
                this._ordersReceived_status = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>発注中</summary>
        public bool stOrder_status
        {
            get
            {
                return this._stOrder_status;
            }
            set
            {
                if(this._stOrder_status == value)
                {
                    return;
                }
                this._stOrder_status = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>納品済</summary>
        public bool ceeds_status
        {
            get
            {
                return this._ceeds_status;
            }
            set
            {
                if (this._ceeds_status == value)
                {
                    return;
                }
                this._ceeds_status = value;
                // ceeds_status is the one status the not_invoice setter turns on, and the only one
                // it clears again when not_invoice goes off.
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>完納済</summary>
        public bool billingClosed_status
        {
            get
            {
                return this._billingClosed_status;
            }
            set
            {
                if(this._billingClosed_status == value)
                {
                    return;
                }
                this._billingClosed_status = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>プロジェクト状態6個がfalseになっているか</summary>
        public bool ProjectAllStatusFalse()
        {
            // 6個のinvoice状態を判定
            if (this.estimating_status == false && this.discard_status == false
                 && this.ordersReceived_status == false && this.stOrder_status == false
                    && this.ceeds_status == false && this.billingClosed_status == false)
            {
                // Example: a fresh condition with all six unset returns true, while setting only
                // discard_status makes the method return false.
                return true;
            }

            return false;
        }

        /// <summary>プロジェクト状態を全て指定された値にする</summary>
        /// <param name="value">もとになる変更状態</param>
        public void SetAllProjectStatuses(bool value)
        {
            // Each assignment goes through its setter, so only statuses that actually change set
            // IsChanged and notify; calling with the current values does nothing.
            // estimating_status also notifies IsExpirationDateVisible. not_invoice is not touched,
            // so IsStatusEnabled keeps its value.
            this.estimating_status = value;
            this.discard_status = value;
            this.ordersReceived_status = value;
            this.stOrder_status = value;
            this.ceeds_status = value;
            this.billingClosed_status = value;
        }

        /// <summary>同一プロジェクトの枝番号を複写する</summary>
        public bool same_project_branch_number_copy
        {
            get
            {
                return this._same_project_branch_number_copy;
            }
            set
            {
                if(this._same_project_branch_number_copy == value)
                {
                    return;
                }
                this._same_project_branch_number_copy = value;

                // Marks IsChanged but raises no PropertyChanged, so a binding reading this flag
                // sees the new value only when it reads again.
                this.IsChanged = true;
            }
        }
        #endregion
    }
}
