/*
 * Carries the search criteria for varieties as bindable properties: an id, a sort text, a code, a
 * name and a nullable type. Every setter compares the incoming value with the stored one and, only
 * when they differ, stores it and raises a change notification for bound views.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Models;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 品種の検索条件
    /// </summary>
    public class m_varietiesCondition : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // An equal value returns before the notification, so assigning the same id again
                // raises no PropertyChanged.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _sort;
        public string sort
        {
            get { return _sort; }
            set
            {
                if (_sort == value) return;
                _sort = value;
                RaisePropertyChanged();
            }
        }

        private string _variety_code;
        /// <summary>
        /// 品種コード
        /// </summary>
        public string variety_code
        {
            get { return _variety_code; }
            set
            {
                if (_variety_code == value) return;
                _variety_code = value;
                RaisePropertyChanged();
            }
        }

        private string _variety_name;
        /// <summary>
        /// 品種名
        /// </summary>
        public string variety_name
        {
            get { return _variety_name; }
            set
            {
                if (_variety_name == value) return;
                _variety_name = value;
                RaisePropertyChanged();
            }
        }

        private int? _variety_type;
        /// <summary>
        /// 品種区分
        /// </summary>
        public int? variety_type
        {
            get { return _variety_type; }
            set
            {
                // Comparison of int? treats null as different from 0, so clearing a type of 0 to
                // null still notifies, while null over null does not.
                if (_variety_type == value) return;
                _variety_type = value;
                RaisePropertyChanged();
            }
        }
    }
}
