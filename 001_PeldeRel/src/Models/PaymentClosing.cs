/*
 * Holds one supplier's payment-closing row for binding. Each settable property keeps its value in
 * a backing field and raises a change notification only when the new value differs, so assigning
 * the same value again stays silent. The properties are independent except supplier_type_detail,
 * which is worked out from supplier_type on every read. Reference and nullable fields start as
 * null and the two flags as false, and no call order is required.
 */
using PeldeRel.Enums;
using Livet;
using System;

namespace PeldeRel.Models
{
    /// <summary>支払い締めクラス</summary>
    public class PaymentClosing: NotificationObject
    {
        #region 締め日
        /// <summary>締め日</summary>
        private DateTime? _payment_closing_date;
        /// <summary>締め日</summary>
        public DateTime? payment_closing_date
        {
            get
            {
                return _payment_closing_date;
            }
            set
            {
                // Nullable equality is lifted: null == null counts as unchanged, while null
                // against a date, or two different dates, counts as a change.
                if (_payment_closing_date == value)
                {
                    return;
                } 
                _payment_closing_date = value;
                // The no-argument call takes the caller's member name, so this notification goes
                // out as payment_closing_date without a string literal to keep in step.
                RaisePropertyChanged();
            }
        }
        #endregion

        #region ID
        /// <summary>ID</summary>
        private Nullable<int> _id;
        /// <summary>ID</summary>
        public Nullable<int> id 
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 品目種別
        /// <summary>品目種別</summary>
        public Nullable<int> supplier_type
        {
            get
            {
                return _supplier_type;
            }
            set
            {
                if (_supplier_type == value)
                {
                    return;
                }
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>品目種別</summary>
        private Nullable<int> _supplier_type;
        #endregion

        #region 仕入先コード
        /// <summary>仕入先コード</summary>
        private string _supplier_cd;
        /// <summary>仕入先コード</summary>
        public string supplier_cd
        {
            get
            {
                return _supplier_cd;
            }
            set
            {
                // String == compares contents, so an equal but distinct string instance raises
                // nothing, while null and an empty string count as different.
                if (_supplier_cd == value)
                {
                    return;
                } 
                _supplier_cd = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 仕入先名称
        /// <summary>仕入先名称</summary>
        private string _supplier_name;
        /// <summary>仕入先名称</summary>
        public string supplier_name
        {
            get
            {
                return _supplier_name;
            }
            set
            {
                if (_supplier_name == value)
                {
                    return;
                } 
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 最終締め日
        /// <summary>最終締め日</summary>
        public Nullable<DateTime> last_payment_closing_date
        {
            get
            {
                return _last_payment_closing_date;
            }
            set
            {
                if (_last_payment_closing_date == value)
                {
                    return;
                }
                _last_payment_closing_date = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>最終締め日</summary>
        private Nullable<DateTime> _last_payment_closing_date;
        #endregion

        #region 支払種別詳細
        /// <summary> 支払種別詳細 </summary>
        /// <remarks>
        /// 支払種別[\Enums\SupplierRelatedEnum]
        /// </remarks>        
        public string supplier_type_detail
        {
            // Computed on each read and never stored; the supplier_type setter notifies only
            // supplier_type, so nothing announces a change of this text to a bound view.
            get
            {
                if (this.supplier_type.HasValue)
                {
                    // The stored int is cast straight to SupplierRelatedEnum.Type and
                    // EnumDisplayName.GetName supplies the text; for example, a supplier_type of 2
                    // is read as the enum member whose underlying value is 2.
                    return EnumDisplayName.GetName<SupplierRelatedEnum.Type>((SupplierRelatedEnum.Type)(this.supplier_type));
                }
                else
                {
                    // A missing type gives an empty string rather than null, so callers can
                    // display the result without a null check.
                    return string.Empty;
                }
            }
        }
        #endregion

        #region 存在フラグ
        private bool _existence_flag;
        /// <summary>
        /// 存在フラグ
        /// </summary>
        public bool existence_flag
        {
            set
            {
                // The guard is written the other way round but has the same effect as the other
                // setters: the field changes and the notification fires only when the value
                // differs.
                if (_existence_flag != value)
                {
                    _existence_flag = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _existence_flag;
            }
        }
        #endregion

        #region 選択フラグ
        /// <summary>
        /// 選択フラグ
        /// </summary>
        public bool IsChecked
        {
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return _IsChecked;
            }
        }   
        private bool _IsChecked;
        #endregion
    }
}
