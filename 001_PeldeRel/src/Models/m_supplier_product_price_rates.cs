/*
 * Holds one supplier price-and-rate row for a product as a Livet NotificationObject. It pairs the
 * contract, type, supplier and product keys and the nullable price and rate with audit stamps,
 * plus code and name strings for the supplier, product and variety. Every property follows one
 * pattern: the setter returns early when the new value equals the stored one, and otherwise stores
 * it and raises PropertyChanged with its own name, so bound views refresh only on a real change.
 * No property touches another and nothing is validated here, so values can be set in any
 * combination and any order.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    public class m_supplier_product_price_rates : NotificationObject
    {
        #region メンバ変数
        /// <summary>
        /// Zero until assigned, since int defaults to 0, so assigning 0 to a fresh instance returns
        /// early and raises no notification.
        /// </summary>
        private int _id;                   // インサートした行のID

        private int _m_contract_id;

        /// <summary>
        /// A byte, so the type key can only hold 0 to 255, and callers holding an int must cast it
        /// before assigning.
        /// </summary>
        private byte _type_id;

        private int _m_supplier_id;

        private int _m_product_id;         // 品番ID

        /// <summary>
        /// Nullable so a row can carry no price at all; null and 0 are different values here, so
        /// moving from null to 0 counts as a change and raises a notification.
        /// </summary>
        private Nullable<decimal> _price;

        private Nullable<decimal> _rate;   // 品番レート

        /// <summary>
        /// Nothing in this class fills the audit stamps; they hold whatever the caller assigns and
        /// stay null otherwise.
        /// </summary>
        private Nullable<int> _created_user;
        private Nullable<DateTime> _created_at;

        private Nullable<int> _updated_user;
        private Nullable<DateTime> _updated_at;
        private Nullable<DateTime> _deleted_at;

        /// <summary>
        /// Display strings kept beside the ids. No setter keeps them in step with m_supplier_id,
        /// m_product_id or any other key, so changing an id leaves the matching code and name as
        /// they were.
        /// </summary>
        private string _m_supplier_code;
        private string _m_supplier_name;
        private string _m_product_code;
        private string _m_product_name;
        private string _m_variety_code;
        private string _m_variety_name;
        #endregion

        #region プロパティー
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }

        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                {
                    return;
                }
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        public byte type_id
        {
            get { return _type_id; }
            set
            {
                if (_type_id == value)
                {
                    return;
                }
                _type_id = value;
                RaisePropertyChanged(nameof(type_id));
            }
        }

        public int m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                {
                    return;
                }
                _m_supplier_id = value;
                RaisePropertyChanged(nameof(m_supplier_id));
            }
        }

        public int m_product_id
        {
            get { return _m_product_id; }
            set
            {
                if (_m_product_id == value)
                {
                    return;
                }
                _m_product_id = value;
                RaisePropertyChanged(nameof(m_product_id));
            }
        }

        public Nullable<decimal> price
        {
            get { return _price; }
            set
            {
                // Lifted decimal equality compares numeric value, not scale: with 1.0 stored,
                // assigning 1.00 returns here, raises nothing and keeps 1.0. Two nulls are equal
                // too, so clearing an already null price is silent.
                if (_price == value)
                {
                    return;
                }
                _price = value;
                RaisePropertyChanged(nameof(price));
            }
        }

        public Nullable<decimal> rate
        {
            get { return _rate; }
            set
            {
                // Same comparison as price: a rate of 0.5 replaced by 0.50 is not a change, while
                // null replaced by 0 is.
                if (_rate == value)
                {
                    return;
                }
                _rate = value;
                RaisePropertyChanged(nameof(rate));
            }
        }

        public Nullable<int> created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                {
                    return;
                }
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        public Nullable<DateTime> created_at
        {
            get { return _created_at; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind is treated as unchanged and the stored Kind is
                // kept.
                if (_created_at == value)
                {
                    return;
                }
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        public Nullable<int> updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                {
                    return;
                }
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        public Nullable<DateTime> updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                {
                    return;
                }
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        public Nullable<DateTime> deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                {
                    return;
                }
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }


        public string m_supplier_code
        {
            get { return _m_supplier_code; }
            set
            {
                // String == compares content ordinally, so equal text in a different string
                // instance is not a change, while null and the empty string differ and switching
                // between them raises a notification.
                if (_m_supplier_code == value)
                {
                    return;
                }
                _m_supplier_code = value;
                RaisePropertyChanged(nameof(m_supplier_code));
            }
        }

        public string m_supplier_name
        {
            get { return _m_supplier_name; }
            set
            {
                if (_m_supplier_name == value)
                {
                    return;
                }
                _m_supplier_name = value;
                RaisePropertyChanged(nameof(m_supplier_name));
            }
        }

        public string m_product_code
        {
            get { return _m_product_code; }
            set
            {
                if (_m_product_code == value)
                {
                    return;
                }
                _m_product_code = value;
                RaisePropertyChanged(nameof(m_product_code));
            }
        }

        public string m_product_name
        {
            get { return _m_product_name; }
            set
            {
                if (_m_product_name == value)
                {
                    return;
                }
                _m_product_name = value;
                RaisePropertyChanged(nameof(m_product_name));
            }
        }

        public string m_variety_code
        {
            get { return _m_variety_code; }
            set
            {
                if (_m_variety_code == value)
                {
                    return;
                }
                _m_variety_code = value;
                RaisePropertyChanged(nameof(m_variety_code));
            }
        }

        public string m_variety_name
        {
            get { return _m_variety_name; }
            set
            {
                if (_m_variety_name == value)
                {
                    return;
                }
                _m_variety_name = value;
                RaisePropertyChanged(nameof(m_variety_name));
            }
        }
        #endregion
    }
}
