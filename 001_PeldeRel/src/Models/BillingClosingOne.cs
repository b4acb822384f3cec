/*
 * Holds the inputs for closing the billing of one project: a closing date, a deposit code, a
 * supplier ID, a sales period and a project ID, all nullable. Each setter stores a value only when
 * it differs from the current one, then raises PropertyChanged through Livet's NotificationObject,
 * so bound views refresh only on real changes.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 個別請求締め対象（案件単位）
    /// </summary>
    public class BillingClosingOne : NotificationObject
    {
        private DateTime? _billing_closing_date;
        /// <summary>
        /// 締め日
        /// </summary>
        public DateTime? billing_closing_date
        {
            get { return _billing_closing_date; }
            set
            {
                // Lifted comparison on DateTime?: null equals null, so clearing an already empty
                // date raises nothing, while the same day with another time of day counts as a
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
                // Strings compare by value, but null and an empty string differ, so switching
                // between them raises a notification.
                if (_deposit_code == value) return;
                _deposit_code = value;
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
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _sales_date_from;
        /// <summary>
        /// 売上期間From
        /// </summary>
        public DateTime? sales_date_from
        {
            get { return _sales_date_from; }
            set
            {
                // Nothing here checks that sales_date_from is on or before sales_date_to; each
                // bound is set on its own.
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
                if (_sales_date_to == value) return;
                _sales_date_to = value;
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
    }
}
