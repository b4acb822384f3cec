/*
 * Extends t_payment_lumps with search-condition fields: the in-house staff member and the
 * supplier, each as a code, an id and a name, plus an optional withdrawal date range. Each setter
 * uses the same guard: it skips equal values, and otherwise stores the value and raises a change
 * notification under its own name. The code, id and name of a pair are independent, so setting one
 * does not fill or clear the others.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 一括出金の検索条件
    /// </summary>
    public class t_payment_lumpsCondition : t_payment_lumps
    {
        private string _own_company_staff_cd;
        /// <summary>
        /// 自社担当者
        /// </summary>
        public string own_company_staff_cd
        {
            get { return _own_company_staff_cd; }
            set
            {
                if (_own_company_staff_cd == value) return;
                _own_company_staff_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, so the condition can hold no staff id at all instead of 0, and repeated clears
        /// to null stay silent.
        /// </summary>
        private int? _own_company_staff_id;
        /// <summary>
        /// 自社担当者ID
        /// </summary>
        public int? own_company_staff_id
        {
            get { return _own_company_staff_id; }
            set
            {
                if (_own_company_staff_id == value) return;
                _own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        private string _own_company_staff_name;
        public string own_company_staff_name
        {
            get { return _own_company_staff_name; }
            set
            {
                if (_own_company_staff_name == value) return;
                _own_company_staff_name = value;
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

        /// <summary>
        /// Like the staff id, this can be null; a supplier_cd or supplier_name value does not set
        /// it.
        /// </summary>
        private int? _supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? supplier_id
        {
            get { return _supplier_id; }
            set
            {
                if (_supplier_id == value) return;
                _supplier_id = value;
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
        /// Both ends are DateTime? and set separately; nothing checks that from is not after to,
        /// and either end may stay null.
        /// </summary>
        private DateTime? _withdrawal_date_from;
        public DateTime? withdrawal_date_from
        {
            get { return _withdrawal_date_from; }
            set
            {
                if (_withdrawal_date_from == value) return;
                _withdrawal_date_from = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _withdrawal_date_to;
        public DateTime? withdrawal_date_to
        {
            get { return _withdrawal_date_to; }
            set
            {
                if (_withdrawal_date_to == value) return;
                _withdrawal_date_to = value;
                RaisePropertyChanged();
            }
        }
    }
}
