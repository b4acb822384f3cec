/*
 * Extends t_payment_summaries with the amounts, closing kind and row flags of one list entry, each
 * behind the same equal-value guard and change notification. The amounts use mixed types: long?
 * for brought_forward_amount, decimal for current_payment_amount and int for the rest. Moving
 * values between them therefore needs conversions, and the int amounts are limited to
 * 2,147,483,647. IsChecked and readonly_flag are stored as given; nothing here derives them from
 * the amounts.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払集計の一覧行
    /// </summary>
    public class t_payment_summaries_list : t_payment_summaries
    {
        /// <summary>
        /// Nullable, so null differs from 0 for the guard; changing null to 0 raises a
        /// notification.
        /// </summary>
        private long? _brought_forward_amount;
        public long? brought_forward_amount
        {
            get { return _brought_forward_amount; }
            set
            {
                if (_brought_forward_amount == value) return;
                _brought_forward_amount = value;
                RaisePropertyChanged();
            }
        }

        private int? _closing_kubun;
        public int? closing_kubun
        {
            get { return _closing_kubun; }
            set
            {
                if (_closing_kubun == value) return;
                _closing_kubun = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Decimal == compares numeric value, so assigning 100.0 over 100 raises nothing and keeps
        /// the old scale.
        /// </summary>
        private decimal _current_payment_amount;
        public decimal current_payment_amount
        {
            get { return _current_payment_amount; }
            set
            {
                if (_current_payment_amount == value) return;
                _current_payment_amount = value;
                RaisePropertyChanged();
            }
        }

        private int _current_stocking_amount;
        public int current_stocking_amount
        {
            get { return _current_stocking_amount; }
            set
            {
                if (_current_stocking_amount == value) return;
                _current_stocking_amount = value;
                RaisePropertyChanged();
            }
        }

        private int _current_withdrawal_amount;
        public int current_withdrawal_amount
        {
            get { return _current_withdrawal_amount; }
            set
            {
                if (_current_withdrawal_amount == value) return;
                _current_withdrawal_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A two-way binding that writes back the same bool raises no notification, thanks to the
        /// guard below.
        /// </summary>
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

        private int _last_payment_amount;
        public int last_payment_amount
        {
            get { return _last_payment_amount; }
            set
            {
                if (_last_payment_amount == value) return;
                _last_payment_amount = value;
                RaisePropertyChanged();
            }
        }

        private int _purchase_sum;
        public int purchase_sum
        {
            get { return _purchase_sum; }
            set
            {
                if (_purchase_sum == value) return;
                _purchase_sum = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain int with default 0; no setter here reads or sets it from other fields.
        /// </summary>
        private int _readonly_flag;
        /// <summary>
        /// 読取専用フラグ
        /// </summary>
        public int readonly_flag
        {
            get { return _readonly_flag; }
            set
            {
                if (_readonly_flag == value) return;
                _readonly_flag = value;
                RaisePropertyChanged();
            }
        }
    }
}
