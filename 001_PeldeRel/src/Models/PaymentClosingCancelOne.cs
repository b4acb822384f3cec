/*
 * Bindable row model built on Livet's NotificationObject, with no logic beyond change
 * notification. Each setter returns early when the new value equals the stored one; otherwise it
 * stores the value and raises PropertyChanged with the property's own name, so bindings see only
 * real changes. The members cover per-row identity and display values, a selection check, flag
 * values, and the nullable date and id values declared at the top of the class.
 */
using Livet;
using System;
using PeldeRel.Models;

namespace PeldeRel.Models
{
    public class PaymentClosingCancelOne : NotificationObject
    {
        /// <summary>
        /// Backing fields for the nullable properties near the end of the class. Null is a valid
        /// value of its own, and assigning null over null raises nothing, because lifted == treats
        /// two nulls as equal.
        /// </summary>
        private Nullable<DateTime> _payment_closing_date;
        private Nullable<DateTime> _purchase_date_from;
        private Nullable<DateTime> _purchase_date_to;
        private Nullable<int> _t_purchase_base_id;
        private Nullable<int> _m_supplier_id;
        /// <summary>
        /// Backing field for withdrawal_no. String == compares contents, so assigning an equal
        /// string raises nothing.
        /// </summary>
        private string _withdrawal_no;

        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                // The name passed must match the property name exactly for bindings on id to
                // refresh; every other setter here follows the same rule.
                RaisePropertyChanged("id");
            }
        }

        private string _purchase_code;
        public string purchase_code
        {
            get { return _purchase_code; }
            set
            {
                if (_purchase_code == value)
                    return;

                _purchase_code = value;
                RaisePropertyChanged("purchase_code");
            }
        }

        private string _purchase_name;
        public string purchase_name
        {
            get { return _purchase_name; }
            set
            {
                if (_purchase_name == value)
                    return;

                _purchase_name = value;
                RaisePropertyChanged("purchase_name");
            }
        }

        private string _supplier_cd;
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value)
                    return;

                _supplier_cd = value;
                RaisePropertyChanged("supplier_cd");
            }
        }

        private string _supplier_name;
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                    return;

                _supplier_name = value;
                RaisePropertyChanged("supplier_name");
            }
        }

        private DateTime _purchase_date;
        public DateTime purchase_date
        {
            get { return _purchase_date; }
            set
            {
                // DateTime == compares ticks and ignores Kind, so a value differing only in time
                // of day counts as a change, while one differing only in Kind does not.
                if (_purchase_date == value)
                    return;

                _purchase_date = value;
                RaisePropertyChanged("purchase_date");
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// Per-row selection flag. Setting it changes nothing else in the row.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;

                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private bool _fixed_flag;
        /// <summary>
        /// fixed_flag and existence_flag are independent bools; neither setter reads or changes the
        /// other.
        /// </summary>
        public bool fixed_flag
        {
            get { return _fixed_flag; }
            set
            {
                if (_fixed_flag == value)
                    return;

                _fixed_flag = value;
                RaisePropertyChanged("fixed_flag");
            }
        }

        private bool _existence_flag;
        public bool existence_flag
        {
            get { return _existence_flag; }
            set
            {
                if (_existence_flag == value)
                    return;

                _existence_flag = value;
                RaisePropertyChanged("existence_flag");
            }
        }

        private int _purchase_flag;
        /// <summary>
        /// purchase_flag is an int rather than a bool, so any integer is stored as given.
        /// </summary>
        public int purchase_flag
        {
            get { return _purchase_flag; }
            set
            {
                if (_purchase_flag == value)
                    return;

                _purchase_flag = value;
                RaisePropertyChanged("purchase_flag");
            }
        }

        private int _t_payment_summaries_id;

        /// <summary>
        /// Non-nullable here, so a row whose value was never set reads 0 rather than null.
        /// </summary>
        public int t_payment_summaries_id
        {
            get { return _t_payment_summaries_id; }
            set
            {
                if (_t_payment_summaries_id == value)
                    return;

                _t_payment_summaries_id = value;
                RaisePropertyChanged("t_payment_summaries_id");
            }
        }

        public Nullable<DateTime> payment_closing_date
        {
            get
            {
                return _payment_closing_date;
            }
            set
            {
                if (_payment_closing_date == value)
                    return;
                _payment_closing_date = value;

                RaisePropertyChanged("payment_closing_date");
            }

        }

        /// <summary>
        /// purchase_date_from and purchase_date_to are stored independently; each setter touches
        /// only its own field.
        /// </summary>
        public Nullable<DateTime> purchase_date_from
        {
            get
            {
                return _purchase_date_from;
            }
            set
            {
                if (_purchase_date_from == value)
                    return;
                _purchase_date_from = value;

                RaisePropertyChanged("purchase_date_from");
            }

        }

        public Nullable<DateTime> purchase_date_to
        {
            get
            {
                return _purchase_date_to;
            }
            set
            {
                if (_purchase_date_to == value)
                    return;
                _purchase_date_to = value;

                RaisePropertyChanged("purchase_date_to");
            }

        }

        /// <summary>
        /// Nullable id: null means no value and stays distinct from 0; m_supplier_id below works
        /// the same way.
        /// </summary>
        public Nullable<int> t_purchase_base_id
        {
            get { return _t_purchase_base_id; }
            set
            {
                if (_t_purchase_base_id == value)
                    return;

                _t_purchase_base_id = value;
                RaisePropertyChanged("t_purchase_base_id");
            }
        }

        public Nullable<int> m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                    return;

                _m_supplier_id = value;
                RaisePropertyChanged("m_supplier_id");
            }

        }

        public string withdrawal_no
        {
            get { return _withdrawal_no; }
            set
            {
                if (_withdrawal_no == value)
                    return;

                _withdrawal_no = value;
                RaisePropertyChanged("withdrawal_no");
            }
        }

    }
}
