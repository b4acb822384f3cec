using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払明細書発行の検索条件
    /// </summary>
    public class PaymentIssuingCondition : NotificationObject
    {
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

        private string _supplier_type;
        /// <summary>
        /// 取引先種別
        /// </summary>
        public string supplier_type
        {
            get { return _supplier_type; }
            set
            {
                if (_supplier_type == value) return;
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }
    }
}
