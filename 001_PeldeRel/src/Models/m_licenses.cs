/*
 * Stores a date range, a user count, a flag byte, an interval and audit values as properties that
 * notify listeners through Livet's NotificationObject when they change. Each setter ignores an
 * assignment equal to the current value and otherwise stores it and raises PropertyChanged under
 * the property's own name. The class makes no checks across fields: nothing here keeps
 * effective_period_from before effective_period_to or keeps max_user or check_interval above zero,
 * so a reader gets back exactly what was last set.
 */
using Livet;

namespace PeldeRel.Models
{
    public class m_licenses : NotificationObject
    {
        //PK
        private int _id;
        public int id
        {
            get
            { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }

        //m_contract_id
        private int _m_contract_id;
        public int m_contract_id
        {
            get
            { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        //effective_period_from
        private System.DateTime _effective_period_from;
        /// <summary>
        /// Not nullable, so until it is set this holds default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime effective_period_from
        {
            get
            { return _effective_period_from; }
            set
            {
                // On a new instance, assigning default(DateTime) matches the stored value and
                // returns here without raising an event; any other date is a change.
                if (_effective_period_from == value)
                    return;
                _effective_period_from = value;
                RaisePropertyChanged(nameof(effective_period_from));
            }
        }

        //effective_period_to
        private System.DateTime? _effective_period_to;
        public System.DateTime? effective_period_to
        {
            get
            { return _effective_period_to; }
            set
            {
                // Null here and a date there count as unequal, so setting an end date for the
                // first time, or clearing it back to null, always notifies; two dates are compared
                // by ticks, ignoring their DateTimeKind.
                if (_effective_period_to == value)
                    return;
                _effective_period_to = value;
                RaisePropertyChanged(nameof(effective_period_to));
            }
        }

        //max_user
        private int _max_user;
        public int max_user
        {
            get
            { return _max_user; }
            set
            {
                // Starts at 0 like the other int fields, and any int, zero or negative included,
                // is stored without a check.
                if (_max_user == value)
                    return;
                _max_user = value;
                RaisePropertyChanged(nameof(max_user));
            }
        }

        //first_license_flag
        private byte _first_license_flag;
        public byte first_license_flag
        {
            get
            { return _first_license_flag; }
            set
            {
                // Held as a byte rather than a bool, so the setter accepts every value from 0 to
                // 255 and does not limit it to two states.
                if (_first_license_flag == value)
                    return;
                _first_license_flag = value;
                RaisePropertyChanged(nameof(first_license_flag));
            }
        }

        //check_interval
        private int _check_interval;
        public int check_interval
        {
            get
            { return _check_interval; }
            set
            {
                // The unit of this interval is not fixed anywhere in this class; the value is
                // stored and announced exactly as given.
                if (_check_interval == value)
                    return;
                _check_interval = value;
                RaisePropertyChanged(nameof(check_interval));
            }
        }

        //created_user
        private int? _created_user;
        public int? created_user
        {
            get
            { return _created_user; }
            set
            {
                // With int?, null equals null, so clearing an empty value is a no-op, while null
                // to any number counts as a change.
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        //created_at
        private System.DateTime? _created_at;
        public System.DateTime? created_at
        {
            get
            { return _created_at; }
            set
            {
                // Nullable dates compare by their ticks when both are set, so two values for the
                // same instant but of different DateTimeKind do not raise the event.
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        //updated_user
        private int? _updated_user;
        public int? updated_user
        {
            get
            { return _updated_user; }
            set
            {
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        //updated_at
        private System.DateTime? _updated_at;
        public System.DateTime? updated_at
        {
            get
            { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        //deleted_at
        private System.DateTime? _deleted_at;
        public System.DateTime? deleted_at
        {
            get
            { return _deleted_at; }
            set
            {
                // Setting the same date again, or null when already null, returns here, so a
                // listener sees a notification only when the value actually changes.
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }
    }
}
