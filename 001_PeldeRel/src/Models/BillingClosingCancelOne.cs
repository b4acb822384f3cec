/*
 * A bindable row used to cancel a billing close one project at a time. It holds project, supplier,
 * sales-period and summary ids plus a check flag. Every property follows the same pattern: the
 * setter returns early when the value is unchanged, and otherwise stores the value and raises
 * PropertyChanged through Livet's NotificationObject, which takes the property name from the
 * calling member.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 個別請求締消し対象（案件単位）
    /// </summary>
    public class BillingClosingCancelOne : NotificationObject
    {
        /// <summary>
        /// A plain int, so a new row starts with id 0.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // Skipping equal values avoids a repeated notification when a binding writes back
                // the value it just read.
                if (_id == value) return;
                _id = value;
                // No name is passed: it comes from the calling member, so renaming the property
                // also renames the notification.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, so a row can have no closing date.
        /// </summary>
        private DateTime? _billing_closing_date;
        /// <summary>
        /// 締め日
        /// </summary>
        public DateTime? billing_closing_date
        {
            get { return _billing_closing_date; }
            set
            {
                // With DateTime?, == is true when both sides are null, so setting null over null
                // raises nothing. A date that differs only in its time part still counts as a
                // change.
                if (_billing_closing_date == value) return;
                _billing_closing_date = value;
                RaisePropertyChanged();
            }
        }

        private string _deposit_code;
        public string deposit_code
        {
            get { return _deposit_code; }
            set
            {
                // Strings compare by content, so assigning an equal string does not notify.
                if (_deposit_code == value) return;
                _deposit_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts as false on a new row.
        /// </summary>
        private bool _existence_flag;
        /// <summary>
        /// 存在フラグ
        /// </summary>
        public bool existence_flag
        {
            get { return _existence_flag; }
            set
            {
                // Raises a notification only on an actual toggle, like the other setters.
                if (_existence_flag == value) return;
                _existence_flag = value;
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
                // A check-state change notifies bindings in the same way as every other property
                // here.
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, so a row can have no supplier id.
        /// </summary>
        private int? _m_supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                // For int?, null and 0 are different values, so changing null to 0 raises a
                // notification.
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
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
                if (_project_code == value) return;
                _project_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A plain int flag that starts at 0 on a new row.
        /// </summary>
        private int _project_flag;
        public int project_flag
        {
            get { return _project_flag; }
            set
            {
                if (_project_flag == value) return;
                _project_flag = value;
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
                // Like the other dates, null-to-date and date-to-null both count as changes.
                if (_sales_date == value) return;
                _sales_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing here keeps sales_date_from before sales_date_to; each can be set on its own.
        /// </summary>
        private DateTime? _sales_date_from;
        /// <summary>
        /// 売上期間From
        /// </summary>
        public DateTime? sales_date_from
        {
            get { return _sales_date_from; }
            set
            {
                if (_sales_date_from == value) return;
                _sales_date_from = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _sales_date_to;
        /// <summary>
        /// 売上期間To
        /// </summary>
        public DateTime? sales_date_to
        {
            get { return _sales_date_to; }
            set
            {
                // Setting this does not check it against sales_date_from.
                if (_sales_date_to == value) return;
                _sales_date_to = value;
                RaisePropertyChanged();
            }
        }

        private string _supplier_cd;
        /// <summary>
        /// 仕入先CD
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value) return;
                _supplier_cd = value;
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

        /// <summary>
        /// Not nullable, so a row without a summary id reads 0, unlike t_project_base_id.
        /// </summary>
        private int _t_billing_summaries_id;
        public int t_billing_summaries_id
        {
            get { return _t_billing_summaries_id; }
            set
            {
                if (_t_billing_summaries_id == value) return;
                _t_billing_summaries_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, unlike id and t_billing_summaries_id, so a row can exist without a project id.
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
                // Same early return as the other nullable ids: null to null raises nothing.
                if (_t_project_base_id == value) return;
                _t_project_base_id = value;
                RaisePropertyChanged();
            }
        }
    }
}
