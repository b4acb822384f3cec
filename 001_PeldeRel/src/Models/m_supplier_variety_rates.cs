/*
 * Holds one supplier rate row keyed by variety rather than by product, as a Livet
 * NotificationObject. It carries contract, type, supplier and variety ids, a nullable rate, audit
 * stamps, and a supplier code with variety code and name. Every setter returns early when the
 * incoming value equals the stored one, and otherwise stores it and raises PropertyChanged with
 * its own property name. Properties are independent of one another and nothing is validated, so
 * values may be set in any order.
 */
using System;
using Livet;

namespace PeldeRel.Models
{
    public class m_supplier_variety_rates : NotificationObject
    {
        #region メンバ変数
        private int _id;               // インサートした行のID

        private int _m_contract_id;

        /// <summary>
        /// A byte key, so only 0 to 255 fit.
        /// </summary>
        private byte _type_id;

        private int _m_supplier_id;

        /// <summary>
        /// Zero until assigned; a 0 here cannot be told apart from an id that was never set, and
        /// assigning 0 to a fresh instance raises nothing.
        /// </summary>
        private int _m_variety_id;     // 品種ID

        /// <summary>
        /// Nullable so a row can exist without a rate; null and 0 are distinct, so replacing null
        /// with 0 is a change.
        /// </summary>
        private Nullable<decimal> _rate;  // 品種レート

        private Nullable<int> _created_user;
        private Nullable<DateTime> _created_at;
        
        private Nullable<int> _updated_user;
        private Nullable<DateTime> _updated_at;
        private Nullable<DateTime> _deleted_at;
        
        /// <summary>
        /// None of these strings follow changes to m_supplier_id or m_variety_id; they keep
        /// whatever was last assigned.
        /// </summary>
        private string _m_supplier_cd;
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

        public int m_variety_id
        {
            get { return _m_variety_id; }
            set
            {
                if (_m_variety_id == value)
                {
                    return;
                }
                _m_variety_id = value;
                RaisePropertyChanged(nameof(m_variety_id));
            }
        }

        public Nullable<decimal> rate
        {
            get { return _rate; }
            set
            {
                // Decimal equality compares value, not scale, so with 1.5 stored, assigning 1.50
                // returns here, raises nothing and keeps 1.5. Two nulls are equal as well.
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
                // Equality on DateTime? uses ticks only, so the same instant with a different Kind
                // counts as unchanged and the old Kind stays.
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

        public string m_supplier_cd
        {
            get { return _m_supplier_cd; }
            set
            {
                // Ordinal content comparison: equal text is no change, but null versus "" is.
                if (_m_supplier_cd == value)
                {
                    return;
                }
                _m_supplier_cd = value;
                RaisePropertyChanged(nameof(m_supplier_cd));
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
