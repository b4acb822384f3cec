/*
 * Holds the inputs for issuing bills by trading partner: a nullable closing date and a nullable
 * supplier type code. Each setter stores only a differing value, then raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 請求書発行対象（取引先単位）
    /// </summary>
    public class BillingIssuing : NotificationObject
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
                if (_billing_closing_date == value) return;
                _billing_closing_date = value;
                RaisePropertyChanged();
            }
        }

        private int? _supplier_type;
        /// <summary>
        /// 取引先種別
        /// </summary>
        public int? supplier_type
        {
            get { return _supplier_type; }
            set
            {
                // A null type equals only null, so moving between null and any number raises a
                // notification.
                if (_supplier_type == value) return;
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }
    }
}
