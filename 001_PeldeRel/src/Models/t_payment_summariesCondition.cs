/*
 * Extends t_payment_summaries with search-condition fields: two closing-kind values, two
 * supplier-type values, the supplier id, code and name, a not_print switch and extra closing
 * dates. It inherits payment_closing_date and adds payment_closing_date2 plus a from/to pair, all
 * nullable and independent of one another. Every setter returns early on an equal value, so a
 * repeated assignment raises nothing. t_payment_summaries_first builds on this class, so its rows
 * also carry every field here.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払集計の検索条件
    /// </summary>
    public class t_payment_summariesCondition : t_payment_summaries
    {
        /// <summary>
        /// The Bulk and Individual values are separate int? fields with no link between them, so
        /// both, one or neither can be set at the same time.
        /// </summary>
        private int? _closing_kubun_Bulk;
        public int? closing_kubun_Bulk
        {
            get { return _closing_kubun_Bulk; }
            set
            {
                if (_closing_kubun_Bulk == value) return;
                _closing_kubun_Bulk = value;
                RaisePropertyChanged();
            }
        }

        private int? _closing_kubun_Individual;
        public int? closing_kubun_Individual
        {
            get { return _closing_kubun_Individual; }
            set
            {
                if (_closing_kubun_Individual == value) return;
                _closing_kubun_Individual = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// As with the closing kinds, the Continuation and Glimpse values are independent nullable
        /// ints; setting one leaves the other unchanged.
        /// </summary>
        private int? _is_supplier_type_Continuation;
        public int? is_supplier_type_Continuation
        {
            get { return _is_supplier_type_Continuation; }
            set
            {
                if (_is_supplier_type_Continuation == value) return;
                _is_supplier_type_Continuation = value;
                RaisePropertyChanged();
            }
        }

        private int? _is_supplier_type_Glimpse;
        public int? is_supplier_type_Glimpse
        {
            get { return _is_supplier_type_Glimpse; }
            set
            {
                if (_is_supplier_type_Glimpse == value) return;
                _is_supplier_type_Glimpse = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable, so an unset supplier is null, not 0; supplier_cd and supplier_name are stored
        /// separately and do not fill this in.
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
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain bool, so it starts false and has no unset state, unlike the nullable fields around
        /// it.
        /// </summary>
        private bool _not_print;
        public bool not_print
        {
            get { return _not_print; }
            set
            {
                if (_not_print == value) return;
                _not_print = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _payment_closing_date2;
        public DateTime? payment_closing_date2
        {
            get { return _payment_closing_date2; }
            set
            {
                if (_payment_closing_date2 == value) return;
                _payment_closing_date2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// From and to are independent DateTime? values; nothing here orders them or relates them
        /// to payment_closing_date or payment_closing_date2.
        /// </summary>
        private DateTime? _payment_closing_date_from;
        public DateTime? payment_closing_date_from
        {
            get { return _payment_closing_date_from; }
            set
            {
                if (_payment_closing_date_from == value) return;
                _payment_closing_date_from = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _payment_closing_date_to;
        public DateTime? payment_closing_date_to
        {
            get { return _payment_closing_date_to; }
            set
            {
                if (_payment_closing_date_to == value) return;
                _payment_closing_date_to = value;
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
    }
}
