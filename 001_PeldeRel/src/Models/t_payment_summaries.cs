/*
 * Holds one payment summary row as bindable properties. Each setter stores a new value and raises
 * a Livet change notification only when the value differs from the current one.
 * t_payment_summariesCondition and t_payment_summaries_list derive from this class, so they share
 * these fields and their notification behaviour.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払集計
    /// </summary>
    public class t_payment_summaries : NotificationObject
    {
        /// <summary>
        /// Nullable, so a row can hold no id; null over null raises nothing, while null to a number
        /// notifies.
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

        private DateTime? _payment_closing_date;
        public DateTime? payment_closing_date
        {
            get { return _payment_closing_date; }
            set
            {
                if (_payment_closing_date == value) return;
                _payment_closing_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike payment_closing_date, this is non-nullable, so it defaults to DateTime.MinValue
        /// and cannot be cleared to null.
        /// </summary>
        private DateTime _payment_form_issuing_date;
        public DateTime payment_form_issuing_date
        {
            get { return _payment_form_issuing_date; }
            set
            {
                if (_payment_form_issuing_date == value) return;
                _payment_form_issuing_date = value;
                RaisePropertyChanged();
            }
        }

        private string _payment_no;
        public string payment_no
        {
            get { return _payment_no; }
            set
            {
                if (_payment_no == value) return;
                _payment_no = value;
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

        /// <summary>
        /// Nullable int, independent of updated_at; setting one does not set the other.
        /// </summary>
        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }
    }
}
