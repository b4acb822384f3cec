/*
 * Holds one schedule entry as a set of bindable properties. Every setter compares the incoming
 * value with its backing field and returns early when they are equal; otherwise it stores the
 * value and calls Livet's RaisePropertyChanged, which takes the property name from the calling
 * member. As a result, a binding hears only real changes, and code that writes a backing field
 * directly skips notification. No property reads or updates another, so no call order is needed.
 * Nothing here checks values against each other, for example an end date against a start date.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// スケジュール（予定）
    /// </summary>
    public class t_events : NotificationObject
    {
        private int _id;
        /// <summary>
        /// Non-nullable int, so a new instance starts at 0, and assigning 0 to it raises no
        /// notification because the guard sees no change.
        /// </summary>
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private int _delete_flg;
        public int delete_flg
        {
            get { return _delete_flg; }
            set
            {
                if (_delete_flg == value) return;
                _delete_flg = value;
                RaisePropertyChanged();
            }
        }

        private string _event_bg_color;
        public string event_bg_color
        {
            get { return _event_bg_color; }
            set
            {
                // String == compares content, so assigning an equal but separate string instance
                // does nothing, and null over null does nothing either.
                if (_event_bg_color == value) return;
                _event_bg_color = value;
                RaisePropertyChanged();
            }
        }

        private DateTime _event_date_end;
        /// <summary>
        /// Non-nullable, so this and event_date_start hold DateTime.MinValue until assigned and
        /// cannot be cleared back to null.
        /// </summary>
        public DateTime event_date_end
        {
            get { return _event_date_end; }
            set
            {
                // DateTime == compares ticks only, so a value that differs just in Kind (Local
                // versus Utc with the same ticks) counts as equal and is neither stored nor
                // notified.
                if (_event_date_end == value) return;
                _event_date_end = value;
                RaisePropertyChanged();
            }
        }

        private DateTime _event_date_start;
        public DateTime event_date_start
        {
            get { return _event_date_start; }
            set
            {
                if (_event_date_start == value) return;
                _event_date_start = value;
                RaisePropertyChanged();
            }
        }

        private string _event_font_color;
        public string event_font_color
        {
            get { return _event_font_color; }
            set
            {
                if (_event_font_color == value) return;
                _event_font_color = value;
                RaisePropertyChanged();
            }
        }

        private int _event_is_daylong;
        public int event_is_daylong
        {
            get { return _event_is_daylong; }
            set
            {
                if (_event_is_daylong == value) return;
                _event_is_daylong = value;
                RaisePropertyChanged();
            }
        }

        private string _event_place;
        /// <summary>
        /// 摘要
        /// </summary>
        public string event_place
        {
            get { return _event_place; }
            set
            {
                if (_event_place == value) return;
                _event_place = value;
                RaisePropertyChanged();
            }
        }

        private int? _event_time_end;
        public int? event_time_end
        {
            get { return _event_time_end; }
            set
            {
                // Lifted == on int?: null equals null and differs from every number, so clearing a
                // set time notifies once and clearing it again does nothing.
                if (_event_time_end == value) return;
                _event_time_end = value;
                RaisePropertyChanged();
            }
        }

        private int? _event_time_start;
        public int? event_time_start
        {
            get { return _event_time_start; }
            set
            {
                if (_event_time_start == value) return;
                _event_time_start = value;
                RaisePropertyChanged();
            }
        }

        private string _event_title;
        public string event_title
        {
            get { return _event_title; }
            set
            {
                if (_event_title == value) return;
                _event_title = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Byte, so any value is 0 to 255 and the default is 0.
        /// </summary>
        private byte _event_type;
        public byte event_type
        {
            get { return _event_type; }
            set
            {
                if (_event_type == value) return;
                _event_type = value;
                RaisePropertyChanged();
            }
        }

        private string _google_id;
        public string google_id
        {
            get { return _google_id; }
            set
            {
                if (_google_id == value) return;
                _google_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// No setter in this class assigns IsChanged, so editing other properties does not flip it;
        /// it stays false until other code sets it.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        private int _lock_flag;
        /// <summary>
        /// 編集可否フラグ
        /// </summary>
        public int lock_flag
        {
            get { return _lock_flag; }
            set
            {
                if (_lock_flag == value) return;
                _lock_flag = value;
                RaisePropertyChanged();
            }
        }

        private int _m_contract_id;
        /// <summary>
        /// マスタ契約ID
        /// </summary>
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value) return;
                _m_contract_id = value;
                RaisePropertyChanged();
            }
        }

        private string _memo;
        /// <summary>
        /// メモ
        /// </summary>
        public string memo
        {
            get { return _memo; }
            set
            {
                if (_memo == value) return;
                _memo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable byte, so it holds null or 0 to 255, and null differs from 0 for the change
        /// guard.
        /// </summary>
        private byte? _status;
        public byte? status
        {
            get { return _status; }
            set
            {
                if (_status == value) return;
                _status = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, so an entry can carry no id here at all rather than the 0 an int would default
        /// to.
        /// </summary>
        private int? _t_project_base_id;
        /// <summary>
        /// 工事ID
        /// </summary>
        public int? t_project_base_id
        {
            get { return _t_project_base_id; }
            set
            {
                if (_t_project_base_id == value) return;
                _t_project_base_id = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }
    }
}
