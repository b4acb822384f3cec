/*
 * Search-condition holder that extends the storage record type with range bounds and a lock flag,
 * each exposed as a change-notifying property. The From/To pairs only store the bounds. Nothing
 * here checks that From precedes To or that both sides are set, so any combination, including
 * one-sided ranges, reaches whatever consumes the object. The notification method is inherited
 * from the base record type.
 */
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 指定条件SELECT文生成用の検索条件内容格納クラス(電子保管庫専用)
    /// </summary>
    public class t_electric_storagesCondition : t_electric_storages
    {
        /// <summary>
        /// status_date_from is stored in _plan_construction_period_from, not in a field named after
        /// it, so anyone searching or renaming must follow the property rather than the field name.
        /// </summary>
        private DateTime? _plan_construction_period_from;
        private DateTime? _status_date_to;
        private DateTime? _receipt_date_from;
        private DateTime? _receipt_date_to;
        private DateTime? _expiration_date_from;
        private DateTime? _expiration_date_to;
        /// <summary>
        /// Amount bounds are kept as raw strings, so empty text, commas or non-numeric input are
        /// held unchanged and must be parsed by the consumer.
        /// </summary>
        private string _amount_price_from;
        private string _amount_price_to;
        /// <summary>
        /// Defaults to false, so a fresh condition object starts with the lock flag off.
        /// </summary>
        private bool _s_lock_flag;

        /// <summary>
        /// 状態日(From)
        /// </summary>
        public System.DateTime? status_date_from
        {
            get { return this._plan_construction_period_from; }
            set
            {
                // Uses the lifted != on DateTime?: null over null is unchanged, while replacing a
                // date with null notifies and clears that side of the range.
                if ((_plan_construction_period_from != value))
                {
                    this._plan_construction_period_from = value;
                    RaisePropertyChanged(nameof(status_date_from));
                }
            }
        }

        /// <summary>
        /// 状態日(To)
        /// </summary>
        public System.Nullable<System.DateTime> status_date_to
        {
            get { return this._status_date_to; }
            set
            {
                if ((_status_date_to != value))
                {
                    this._status_date_to = value;
                    RaisePropertyChanged(nameof(status_date_to));
                }
            }
        }

        /// <summary>
        /// 受領日(From)
        /// </summary>
        public System.Nullable<System.DateTime> receipt_date_from
        {
            get { return this._receipt_date_from; }
            set
            {
                if ((_receipt_date_from != value))
                {
                    this._receipt_date_from = value;
                    RaisePropertyChanged(nameof(receipt_date_from));
                }
            }
        }

        /// <summary>
        /// 受領日(To)
        /// </summary>
        public System.Nullable<System.DateTime> receipt_date_to
        {
            get { return this._receipt_date_to; }
            set
            {
                // DateTime equality ignores Kind, so the same ticks with a different Kind neither
                // notify nor replace the stored value.
                if ((_receipt_date_to != value))
                {
                    this._receipt_date_to = value;
                    RaisePropertyChanged(nameof(receipt_date_to));
                }
            }
        }

        /// <summary>
        /// 有効期限(From)
        /// </summary>
        public System.Nullable<System.DateTime> expiration_date_from
        {
            get { return this._expiration_date_from; }
            set
            {
                if ((_expiration_date_from != value))
                {
                    this._expiration_date_from = value;
                    RaisePropertyChanged(nameof(expiration_date_from));
                }
            }
        }

        /// <summary>
        /// 有効期限(To)
        /// </summary>
        public System.Nullable<System.DateTime> expiration_date_to
        {
            get { return this._expiration_date_to; }
            set
            {
                // As with the other bounds, this To date is not checked against
                // expiration_date_from.
                if ((_expiration_date_to != value))
                {
                    this._expiration_date_to = value;
                    RaisePropertyChanged(nameof(expiration_date_to));
                }
            }
        }

        /// <summary>
        /// 金額(From)
        /// </summary>
        public string amount_price_from
        {
            get { return this._amount_price_from; }
            set
            {
                // String != compares contents, so "100" replacing "100" raises nothing, while
                // "100" replacing "0100" does notify even though both read as the same number.
                if ((_amount_price_from != value))
                {
                    this._amount_price_from = value;
                    RaisePropertyChanged(nameof(amount_price_from));
                }
            }
        }

        /// <summary>
        /// 金額(To)
        /// </summary>
        public string amount_price_to
        {
            get { return this._amount_price_to; }
            set
            {
                if ((_amount_price_to != value))
                {
                    this._amount_price_to = value;
                    RaisePropertyChanged(nameof(amount_price_to));
                }
            }
        }

        /// <summary>
        /// s_lock_flag
        /// </summary>
        public bool s_lock_flag
        {
            get { return this._s_lock_flag; }
            set
            {
                if ((_s_lock_flag != value))
                {
                    this._s_lock_flag = value;
                    this.RaisePropertyChanged(nameof(s_lock_flag));
                }
            }
        }
    }
}
