/*
 * Holds one row of an unpaid list for binding, carrying order, supplier, amount and closing-date
 * values along with a check-box state. Every property follows one pattern: the setter compares the
 * new value with the backing field, stores it only when it differs and then raises a change
 * notification that names the property with a string literal. No property depends on another, so
 * values can be assigned in any order. Reference and nullable fields start as null, numbers start
 * at zero and the check flag starts as false.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    /// <summary>未払い一覧クラス</summary>
    public class PaymentIssuingOne :  NotificationObject
    {
        #region チェック
        private bool _IsChecked;
        /// <summary>
        /// チェック
        /// </summary>
        public bool IsChecked
        {
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;

                    // The name is passed as a literal, so it must match the property name exactly;
                    // if the property is renamed without editing this string, bound views keep
                    // listening for a name that is never raised.
                    RaisePropertyChanged("IsChecked");
                }
            }
            get
            {
                return _IsChecked;
            }
        }
        #endregion

        #region ID
        /// <summary>ID</summary>
        private Nullable<int> _id;
        /// <summary>
        /// ID
        /// </summary>
        public Nullable<int> id
        {
            set
            {
                // The comparison on int? is lifted: going from null to 0 counts as a change and
                // notifies, because null and 0 are not equal.
                if (_id != value)
                {
                    _id = value;

                    RaisePropertyChanged("id");
                }
            }
            get
            {
                return _id;
            }
        }
        #endregion

        #region 発注番号
        /// <summary>発注番号</summary>
        private string _purchase_code;
        /// <summary>
        /// 発注番号
        /// </summary>
        public string purchase_code
        {
            set
            {
                // String inequality compares contents, so replacing the code with an equal string
                // raises nothing, while null and an empty string still count as different.
                if (_purchase_code != value)
                {
                    _purchase_code = value;

                    RaisePropertyChanged("purchase_code");
                }
            }
            get
            {
                return _purchase_code;
            }
        }
        #endregion

        #region 案件名称
        /// <summary>案件名称</summary>
        private string _purchase_name;
        /// <summary>
        /// 案件名称
        /// </summary>
        public string purchase_name
        {
            set
            {
                if (_purchase_name != value)
                {
                    _purchase_name = value;

                    RaisePropertyChanged("purchase_name");
                }
            }
            get
            {
                return _purchase_name;
            }
        }
        #endregion

        #region 発注日
        /// <summary>発注日</summary>
        private Nullable<DateTime> _purchase_date;
        /// <summary>
        /// 発注日
        /// </summary>
        public Nullable<DateTime> purchase_date
        {
            set
            {
                if (_purchase_date != value)
                {
                    _purchase_date = value;

                    RaisePropertyChanged("purchase_date");
                }
            }
            get
            {
                return _purchase_date;
            }
        }
        #endregion

        #region 仕入先フラグ
        /// <summary>
        /// 仕入先フラグ
        /// </summary>
        private int _supplier_flag;
        /// <summary>
        /// 仕入先フラグ
        /// </summary>
        public int supplier_flag
        {
            set
            {
                // This is a plain int, so a row that never had a value set reads 0 here rather
                // than null.
                if (_supplier_flag != value)
                {
                    _supplier_flag = value;

                    RaisePropertyChanged("supplier_flag");
                }
            }
            get
            {
                return _supplier_flag;
            }
        }
        #endregion

        #region 仕入先コード
        /// <summary>仕入先コード</summary>
        private string _supplier_cd;
        /// <summary>
        /// 仕入先コード
        /// </summary>
        public string supplier_cd
        {
            set
            {
                if (_supplier_cd != value)
                {
                    _supplier_cd = value;

                    RaisePropertyChanged("supplier_cd");
                }
            }
            get
            {
                return _supplier_cd;
            }
        }
        #endregion

        #region 仕入先名称
        /// <summary>仕入先名称</summary>
        private string _supplier_name;
        /// <summary>
        /// 仕入先名称
        /// </summary>
        public string supplier_name
        {
            set
            {
                if (_supplier_name != value)
                {
                    _supplier_name = value;

                    RaisePropertyChanged("supplier_name");
                }
            }
            get
            {
                return _supplier_name;
            }
        }
        #endregion

        #region 当月請求額
        private decimal _current_payment_amount;
        /// <summary>
        /// 当月請求額
        /// </summary>
        public decimal current_payment_amount
        {
            set
            {
                // Decimal comparison ignores scale: replacing 1000m with 1000.00m counts as no
                // change and raises nothing, so the stored value keeps its old scale.
                if (_current_payment_amount != value)
                {
                    _current_payment_amount = value;

                    RaisePropertyChanged("current_payment_amount");
                }
            }
            get
            {
                return _current_payment_amount;
            }
        }
        #endregion

        #region 締め日
        /// <summary>締め日</summary>
        private Nullable<DateTime> _payment_closing_date;
        /// <summary>
        /// 締め日
        /// </summary>
        public Nullable<DateTime> payment_closing_date
        {
            set
            {
                // The DateTime? comparison is lifted: going from null to a date, from a date to
                // null, or to a different date each notifies, while assigning the same date again
                // does not.
                if (_payment_closing_date != value)
                {
                    _payment_closing_date = value;

                    RaisePropertyChanged("payment_closing_date");
                }
            }
            get
            {
                return _payment_closing_date;
            }
        }
        #endregion

        #region 支払集計ID
        /// <summary>
        /// 支払い集計ID
        /// </summary>
        private int _t_payment_summaries_id;
        /// <summary>
        /// 支払い集計ID
        /// </summary>
        public int t_payment_summaries_id
        {
            set
            {
                // Unlike id this cannot hold null, so a fresh object reads 0, and setting 0 on it
                // raises no notification.
                if (_t_payment_summaries_id != value)
                {
                    _t_payment_summaries_id = value;

                    RaisePropertyChanged("t_payment_summaries_id");
                }
            }
            get
            {
                return _t_payment_summaries_id;
            }
        }
        #endregion
    }
}
