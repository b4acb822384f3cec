/*
 * Holds the core values of one deposit record as properties that raise PropertyChanged through
 * Livet's NotificationObject only when a new value differs from the stored one.
 * t_depositsCondition extends it with line amounts, totals and validation.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 入金
    /// </summary>
    public class t_deposits : NotificationObject
    {
        /// <summary>
        /// Nullable, so a record without an id reads as null rather than 0.
        /// </summary>
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _deposit_code;
        public string deposit_code
        {
            get { return _deposit_code; }
            set
            {
                if (_deposit_code == value) return;
                _deposit_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Non-nullable, so an unset method reads as 0. It is not linked to the bulk and individual
        /// bools in t_depositsCondition.
        /// </summary>
        private int _deposit_method;
        public int deposit_method
        {
            get { return _deposit_method; }
            set
            {
                if (_deposit_method == value) return;
                _deposit_method = value;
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
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, unlike deposit_method, so a missing project link is null.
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
    }
}
