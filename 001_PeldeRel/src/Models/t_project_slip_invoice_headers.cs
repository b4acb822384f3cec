/*
 * Holds one invoice slip header as a Livet NotificationObject, so a bound view sees each column
 * change. Every property follows the same pattern: a private backing field, a getter, and a
 * setter. The setter returns early when the new value equals the stored one; otherwise it stores
 * the value and raises a change notification for that property. No setter touches another
 * property, so the IsChanged and IsChecked flags move only when callers set them. Nothing here
 * validates values: nullable fields accept null and strings accept any text.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 請求伝票ヘッダ
    /// </summary>
    public class t_project_slip_invoice_headers : NotificationObject
    {
        /// <summary>
        /// Non-nullable, so a new instance starts with id 0 rather than null.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // The equality check stops a repeated assignment of the same value, such as a view
                // writing back what it read, from firing a notification. Without it, every write
                // would notify listeners even when nothing changed.
                if (_id == value) return;
                _id = value;
                // The notification is raised after the field is stored, so a handler that reads id
                // sees the new value.
                RaisePropertyChanged();
            }
        }

        private bool _IsChanged;
        /// <summary>
        /// Nothing in this class sets IsChanged, and assigning another property leaves it as it
        /// was, so callers that track edits must set it themselves.
        /// </summary>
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

        private int? _m_supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                // For a nullable int, == treats null to null as equal and raises nothing, while
                // null to a number, or a number back to null, counts as a change.
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored as a raw byte, and the setter accepts any value from 0 to 255 without a range
        /// check.
        /// </summary>
        private byte _payment_complete_flag;
        /// <summary>
        /// 入金完了フラグ
        /// </summary>
        public byte payment_complete_flag
        {
            get { return _payment_complete_flag; }
            set
            {
                if (_payment_complete_flag == value) return;
                _payment_complete_flag = value;
                RaisePropertyChanged();
            }
        }

        private string _project_code;
        /// <summary>
        /// 工事NO
        /// </summary>
        public string project_code
        {
            get { return _project_code; }
            set
            {
                // String == compares contents ordinally, so assigning an equal string built
                // elsewhere does not notify, while a change only in letter case or trailing spaces
                // does.
                if (_project_code == value) return;
                _project_code = value;
                RaisePropertyChanged();
            }
        }

        private string _project_name;
        /// <summary>
        /// 案件名
        /// </summary>
        public string project_name
        {
            get { return _project_name; }
            set
            {
                if (_project_name == value) return;
                _project_name = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _sales_date;
        /// <summary>
        /// 売上日
        /// </summary>
        public DateTime? sales_date
        {
            get { return _sales_date; }
            set
            {
                // DateTime? equality compares ticks only, so a new value that differs from the
                // stored one only in Kind counts as unchanged and the old Kind is kept.
                if (_sales_date == value) return;
                _sales_date = value;
                RaisePropertyChanged();
            }
        }

        private string _supplier_code;
        public string supplier_code
        {
            get { return _supplier_code; }
            set
            {
                if (_supplier_code == value) return;
                _supplier_code = value;
                RaisePropertyChanged();
            }
        }

        private string _supplier_name;
        /// <summary>
        /// 仕入先名
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value) return;
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }

        private int? _t_deposit_id;
        public int? t_deposit_id
        {
            get { return _t_deposit_id; }
            set
            {
                if (_t_deposit_id == value) return;
                _t_deposit_id = value;
                RaisePropertyChanged();
            }
        }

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

        private decimal? _tax_amount;
        /// <summary>
        /// 消費税額
        /// </summary>
        public decimal? tax_amount
        {
            get { return _tax_amount; }
            set
            {
                if (_tax_amount == value) return;
                _tax_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Non-nullable, unlike the other amounts, so it reads 0 rather than null before it is
        /// first assigned.
        /// </summary>
        private decimal _total_allocations_amount;
        /// <summary>
        /// 案件前受金MAP_紐付合計
        /// </summary>
        public decimal total_allocations_amount
        {
            get { return _total_allocations_amount; }
            set
            {
                // Decimal == ignores scale. Storing 100.00 while 100.0 is held counts as equal, so
                // the field keeps 100.0 and no notification is raised.
                if (_total_allocations_amount == value) return;
                _total_allocations_amount = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _total_amount;
        /// <summary>
        /// 計仕入金額
        /// </summary>
        public decimal? total_amount
        {
            get { return _total_amount; }
            set
            {
                // Null and 0 are distinct here, so going from null to 0 raises a notification.
                if (_total_amount == value) return;
                _total_amount = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _total_amount_tax_included;
        /// <summary>
        /// 案件前受金MAP_税込合計
        /// </summary>
        public decimal? total_amount_tax_included
        {
            get { return _total_amount_tax_included; }
            set
            {
                if (_total_amount_tax_included == value) return;
                _total_amount_tax_included = value;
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
        /// Holds only a user id; this class never fills it or updated_at by itself.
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
