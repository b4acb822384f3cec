/*
 * Holds the bindable search condition for suppliers on top of m_suppliers, adding closing-date,
 * unit-price, supplier-type and check fields. Every property follows the same pattern: its setter
 * stores the value and raises a change notification only when the value actually differs. Unlike
 * the product condition, no setter here writes another property. There is no validation or copying
 * either, so any coupling between the check boxes is left to the callers.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Models;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 取引先の検索条件
    /// </summary>
    public class m_suppliersCondition : m_suppliers
    {
        /// <summary>
        /// Non-nullable, so a fresh condition has id 0 rather than null, and a caller cannot tell
        /// an unset id from an explicit 0.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _address;
        /// <summary>
        /// 住所
        /// </summary>
        public string address
        {
            get { return _address; }
            set
            {
                if (_address == value) return;
                _address = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The c_ and s_ closing fields and the unprefixed closing_date are separate nullable
        /// values; no setter copies one into another.
        /// </summary>
        private int? _c_closing_date;
        public int? c_closing_date
        {
            get { return _c_closing_date; }
            set
            {
                if (_c_closing_date == value) return;
                _c_closing_date = value;
                RaisePropertyChanged();
            }
        }

        private int? _c_closing_type;
        public int? c_closing_type
        {
            get { return _c_closing_type; }
            set
            {
                if (_c_closing_type == value) return;
                _c_closing_type = value;
                RaisePropertyChanged();
            }
        }

        private int? _c_unit_price_determination;
        public int? c_unit_price_determination
        {
            get { return _c_unit_price_determination; }
            set
            {
                if (_c_unit_price_determination == value) return;
                _c_unit_price_determination = value;
                RaisePropertyChanged();
            }
        }

        private int? _closing_date;
        public int? closing_date
        {
            get { return _closing_date; }
            set
            {
                if (_closing_date == value) return;
                _closing_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// customer_check and supplier_check are independent booleans, so both can be true or both
        /// false at once; nothing here enforces a choice between them.
        /// </summary>
        private bool _customer_check;
        public bool customer_check
        {
            get { return _customer_check; }
            set
            {
                if (_customer_check == value) return;
                _customer_check = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsSupplierTypeContinuation and IsSupplierTypeGlimpse are not kept mutually exclusive
        /// either; setting one leaves the other as it was.
        /// </summary>
        private bool _IsSupplierTypeContinuation;
        public bool IsSupplierTypeContinuation
        {
            get { return _IsSupplierTypeContinuation; }
            set
            {
                if (_IsSupplierTypeContinuation == value) return;
                _IsSupplierTypeContinuation = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsSupplierTypeGlimpse;
        public bool IsSupplierTypeGlimpse
        {
            get { return _IsSupplierTypeGlimpse; }
            set
            {
                if (_IsSupplierTypeGlimpse == value) return;
                _IsSupplierTypeGlimpse = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_client_name_lank;
        /// <summary>
        /// お客様名項目　評価
        /// </summary>
        public int? m_client_name_lank
        {
            get { return _m_client_name_lank; }
            set
            {
                if (_m_client_name_lank == value) return;
                _m_client_name_lank = value;
                RaisePropertyChanged();
            }
        }

        private int? _s_closing_date;
        /// <summary>
        /// 仕入：締日
        /// </summary>
        public int? s_closing_date
        {
            get { return _s_closing_date; }
            set
            {
                if (_s_closing_date == value) return;
                _s_closing_date = value;
                RaisePropertyChanged();
            }
        }

        private int? _s_closing_type;
        public int? s_closing_type
        {
            get { return _s_closing_type; }
            set
            {
                if (_s_closing_type == value) return;
                _s_closing_type = value;
                RaisePropertyChanged();
            }
        }

        private string _sort;
        public string sort
        {
            get { return _sort; }
            set
            {
                if (_sort == value) return;
                _sort = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain bool, so the condition always carries a stop value of true or false and never an
        /// unset state, unlike the nullable int fields.
        /// </summary>
        private bool _stop_flag;
        /// <summary>
        /// 取引停止フラグ
        /// </summary>
        public bool stop_flag
        {
            get { return _stop_flag; }
            set
            {
                if (_stop_flag == value) return;
                _stop_flag = value;
                RaisePropertyChanged();
            }
        }

        private bool _supplier_check;
        public bool supplier_check
        {
            get { return _supplier_check; }
            set
            {
                if (_supplier_check == value) return;
                _supplier_check = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Non-nullable int defaulting to 0, whereas c_unit_price_determination is int? and starts
        /// null, so the two differ when neither has been set.
        /// </summary>
        private int _unit_price_determination;
        public int unit_price_determination
        {
            get { return _unit_price_determination; }
            set
            {
                if (_unit_price_determination == value) return;
                _unit_price_determination = value;
                RaisePropertyChanged();
            }
        }
    }
}
