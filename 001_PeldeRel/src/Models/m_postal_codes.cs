/*
 * Holds one postal-code row (id, postal code, prefecture name, address) plus a checked flag, as a
 * Livet NotificationObject. Each setter compares the new value with the stored one and returns
 * early when they are equal. Otherwise it stores the value and raises PropertyChanged for that
 * property. There is no validation and no derived value, and every field is set independently.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 郵便番号マスタ
    /// </summary>
    public class m_postal_codes : NotificationObject
    {
        private int _id;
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

        private string _address;
        /// <summary>
        /// 住所
        /// </summary>
        public string address
        {
            get { return _address; }
            set
            {
                if (_address == value) return;
                _address = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Re-checking a row that is already checked returns before notifying, so handlers
                // bound to IsChecked see only real transitions, false to true or true to false.
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        private string _postal_code;
        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                // String == compares contents, so assigning an equal but separate string raises
                // nothing, while switching between null and "" does notify.
                if (_postal_code == value) return;
                _postal_code = value;
                RaisePropertyChanged();
            }
        }

        private string _prefectures_name;
        /// <summary>
        /// 都道府県
        /// </summary>
        public string prefectures_name
        {
            get { return _prefectures_name; }
            set
            {
                if (_prefectures_name == value) return;
                _prefectures_name = value;
                RaisePropertyChanged();
            }
        }
    }
}
