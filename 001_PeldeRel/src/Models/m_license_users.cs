/*
 * Holds one set of values as properties that notify listeners when they change, by deriving from
 * Livet's NotificationObject so that WPF bindings or other PropertyChanged subscribers see
 * updates. Every setter follows the same steps: compare the new value with the backing field,
 * return early when they are equal, and otherwise store it and raise PropertyChanged under the
 * property's own name. No setter validates or converts its value, and no property reads another,
 * so they can be assigned in any order.
 */
using Livet;

namespace PeldeRel.Models
{
    public class m_license_users : NotificationObject
    {
        //PK
        private int _id;
        public int id
        {
            get
            { return _id; }
            set
            {
                // Returning on an equal value means a repeated assignment raises no event, so
                // listeners hear only about real changes; without this guard every write, even of
                // the same value, would trigger a notification and any work bound to it.
                if (_id == value)
                    return;
                _id = value;
                // nameof ties the notified name to this property, so renaming the property keeps
                // the event pointed at it rather than at a stale string.
                RaisePropertyChanged(nameof(id));
            }
        }

        //m_license_id
        private int _m_license_id;
        public int m_license_id
        {
            get
            { return _m_license_id; }
            set
            {
                if (_m_license_id == value)
                    return;
                _m_license_id = value;
                RaisePropertyChanged(nameof(m_license_id));
            }
        }

        //m_login_users_staff_id
        private int _m_login_users_staff_id;
        public int m_login_users_staff_id
        {
            get
            { return _m_login_users_staff_id; }
            set
            {
                if (_m_login_users_staff_id == value)
                    return;
                _m_login_users_staff_id = value;
                RaisePropertyChanged(nameof(m_login_users_staff_id));
            }
        }

        //level
        private byte _level;
        public byte level
        {
            get
            { return _level; }
            set
            {
                // Any byte from 0 to 255 is accepted as is; nothing here narrows the range.
                if (_level == value)
                    return;
                _level = value;
                RaisePropertyChanged(nameof(level));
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
                // Lifted equality on int? treats two nulls as equal and null versus a number as
                // unequal, so going from null to 5, or from 5 back to null, raises the event.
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
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind counts as no change and raises no event.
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
                // Clearing an already null value returns here, so only an actual change between
                // null and a date, or between two dates, is announced.
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }
    }
}
