/*
 * Holds one row of supplier billing-closing data as a bindable object. Each property wraps a
 * private field and, through the Livet NotificationObject base, raises PropertyChanged with its
 * own name only when the new value differs from the stored one, so assigning the same value again
 * raises nothing. Two code and name pairs, supplier_cd/supplier_name and
 * suppliers_cd/suppliers_name, are stored independently and never copied into each other.
 * supplier_type_detail is the only derived value and is computed from supplier_type on each read.
 * No setter touches another property, so the properties can be assigned in any order.
 */
using System;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// Every settable property follows the same pattern: compare, return early if unchanged, store,
    /// then notify. IsChecked is a plain boolean kept alongside the data fields.
    /// </summary>
    public class BillingClosing : Livet.NotificationObject
    {
        #region メンバ変数

        /// <summary>受取品ID</summary>
        private int? _m_supplier_id;

        /// <summary>受取品コード</summary>
        private string _supplier_cd;

        /// <summary>受取品名</summary>
        private string _supplier_name;

        /// <summary>受取品種別</summary>
        private byte? _supplier_type;

        /// <summary>締日</summary>
        private DateTime? _billing_closing_date;

        /// <summary>ロー番号</summary>
        private int _id;

        /// <summary>コード</summary>
        private string _suppliers_cd;

        /// <summary>名称</summary>
        private string _suppliers_name;

        /// <summary>
        /// Backing field for last_billing_closing_date, which is null until assigned.
        /// </summary>
        private DateTime? _last_billing_closing_date;

        /// <summary>
        /// Backing field for existence_flag, which is false until assigned.
        /// </summary>
        private bool _existence_flag;

        /// <summary>
        /// Backing field for IsChecked, which is false until assigned, so a new instance starts
        /// unchecked.
        /// </summary>
        private bool _IsChecked;
        #endregion

#pragma warning disable 1591, 1573 // Ignore missing XML Document

        #region プロパティ

        /// <summary>受取品ID</summary>
        public int? m_supplier_id
        {
            get
            {
                return this._m_supplier_id;
            }

            set
            {
                // This is a lifted nullable comparison: null equals null, and a value never equals
                // null. Assigning null to an id that is already null returns here without
                // notifying, while changing 5 to null does notify.
                if ((this._m_supplier_id == value))
                {
                    return;
                }

                this._m_supplier_id = value;
                this.RaisePropertyChanged("m_supplier_id");
            }
        }

        /// <summary>受取品コード</summary>
        public string supplier_cd
        {
            get
            {
                return this._supplier_cd;
            }

            set
            {
                // String == compares contents ordinally, so an equal string from a different
                // instance counts as no change. Null and the empty string count as different, so
                // switching between them notifies.
                if ((this._supplier_cd == value))
                {
                    return;
                }

                this._supplier_cd = value;
                this.RaisePropertyChanged("supplier_cd");
            }
        }

        /// <summary>受取品名</summary>
        public string supplier_name
        {
            get
            {
                return this._supplier_name;
            }

            set
            {
                if ((this._supplier_name == value))
                {
                    return;
                }

                this._supplier_name = value;
                this.RaisePropertyChanged("supplier_name");
            }
        }

        /// <summary>受取品種別</summary>
        public byte? supplier_type
        {
            get
            {
                return this._supplier_type;
            }

            set
            {
                if ((this._supplier_type == value))
                {
                    return;
                }

                this._supplier_type = value;
                this.RaisePropertyChanged("supplier_type");
            }
        }

        /// <summary>締日</summary>
        public DateTime? billing_closing_date
        {
            get
            {
                return this._billing_closing_date;
            }

            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // (local versus UTC with the same ticks) is treated as unchanged and is not
                // stored.
                if ((this._billing_closing_date == value))
                {
                    return;
                }

                this._billing_closing_date = value;
                this.RaisePropertyChanged("billing_closing_date");
            }
        }

        /// <summary>ロー番号</summary>
        public int id
        {
            get
            {
                return this._id;
            }

            set
            {
                // id is non-nullable and starts at 0, so assigning 0 to a fresh instance raises no
                // notification.
                if ((this._id == value))
                {
                    return;
                }

                this._id = value;
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>コード</summary>
        public string suppliers_cd
        {
            get
            {
                return this._suppliers_cd;
            }

            set
            {
                if ((this._suppliers_cd == value))
                {
                    return;
                }

                this._suppliers_cd = value;
                this.RaisePropertyChanged("suppliers_cd");
            }
        }

        /// <summary>名称</summary>
        public string suppliers_name
        {
            get
            {
                return this._suppliers_name;
            }

            set
            {
                if ((this._suppliers_name == value))
                {
                    return;
                }

                this._suppliers_name = value;
                this.RaisePropertyChanged("suppliers_name");
            }
        }

        /// <summary>受取品種別(詳細)</summary>
        public string supplier_type_detail
        {
            get
            {
                // Returns string.Empty when supplier_type is null. Otherwise the byte is cast to
                // SupplierRelatedEnum.Type and passed to EnumDisplayName.GetName. The cast
                // succeeds for any byte, even one the enum does not define. No setter here raises
                // a notification for supplier_type_detail, so it is re-read only when a binding
                // asks for it again.
                return supplier_type.HasValue ? EnumDisplayName.GetName((SupplierRelatedEnum.Type)supplier_type.Value) : string.Empty;
            }
        }

        public DateTime? last_billing_closing_date
        {
            get
            {
                return this._last_billing_closing_date;
            }

            set
            {
                if ((this._last_billing_closing_date == value))
                {
                    return;
                }

                this._last_billing_closing_date = value;
                this.RaisePropertyChanged("last_billing_closing_date");
            }
        }

        public bool existence_flag
        {
            get
            {
                return this._existence_flag;
            }

            set
            {
                if ((this._existence_flag == value))
                {
                    return;
                }

                this._existence_flag = value;
                this.RaisePropertyChanged("existence_flag");
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            { 
                // Same early return as the other setters: an unchanged value raises no IsChecked
                // notification.
                if(_IsChecked == value)
                    return;

                _IsChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }
        #endregion
#pragma warning restore 1591, 1573 // Ignore missing XML Document
    }
}
