/*
 * Holds one prefecture row, an id and a name, as a Livet NotificationObject whose setters store a
 * value and raise PropertyChanged only when it differs from the current one.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 都道府県マスタ
    /// </summary>
    public class m_prefectures : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // id is a non-nullable int, so a new instance starts at 0 and assigning 0 first
                // raises nothing.
                if (_id == value) return;
                _id = value;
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
