/*
 * Holds one supplier's row on a payment screen as a Livet NotificationObject, with a check flag
 * for selecting the row. Each setter stores the value and raises PropertyChanged only when it
 * differs from the stored one. supplier_type_detail is the one derived value: it turns the
 * nullable supplier_type into display text through SupplierRelatedEnum.Type and EnumDisplayName.
 */
using PeldeRel.Enums;
using Livet;
using Newtonsoft.Json;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入先毎の表示内容を保持する
    /// </summary>
    public class PaymentIssuing : NotificationObject
    {
        /// <summary>
        /// チェックボックス付き
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// Assigning the value already held raises nothing, so repeated checks notify only once.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 仕入先ID
        /// </summary>
        private int? _id;
        /// <summary>
        /// Nullable id: null stays distinct from 0, and assigning null over null raises nothing.
        /// </summary>
        public int? id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged("id");
            }
        }
        /// <summary>
        /// 仕入先コード
        /// </summary>
        private string _supplier_cd;
        public string supplier_cd
        {
            get
            {
                return _supplier_cd;
            }
            set
            {
                if (_supplier_cd == value)
                    return;
                _supplier_cd = value;
                RaisePropertyChanged("supplier_cd");
            }
        }
        /// <summary>
        /// 仕入先名
        /// </summary>
        private string _supplier_name;
        public string supplier_name
        {
            get
            {
                return _supplier_name;
            }
            set
            {
                if (_supplier_name == value)
                    return;
                _supplier_name = value;
                RaisePropertyChanged("supplier_name");
            }
        }
        /// <summary>
        /// 仕入先区分
        /// </summary>
        private int? _supplier_type;
        /// <summary>
        /// Nullable int. supplier_type_detail reads it, but this setter raises only supplier_type.
        /// </summary>
        public int? supplier_type
        {
            get
            {
                return _supplier_type;
            }
            set
            {
                if (_supplier_type == value)
                    return;
                _supplier_type = value;
                RaisePropertyChanged("supplier_type");
            }
        }
        /// <summary>
        /// 振込金額
        /// </summary>
        private decimal _current_payment_amount;
        /// <summary>
        /// Decimal equality compares numeric value, so replacing 100 with 100.00 counts as no
        /// change and raises nothing.
        /// </summary>
        public decimal current_payment_amount
        {
            get
            {
                return _current_payment_amount;
            }
            set
            {
                if (_current_payment_amount == value)
                    return;
                _current_payment_amount = value;
                RaisePropertyChanged("current_payment_amount");
            }
        }
        /// <summary>
        /// 振込日
        /// </summary>
        private DateTime? _payment_closing_date;
        /// <summary>
        /// payment_closing_date and disp_payment_closing_date are stored separately; setting one
        /// neither changes nor notifies the other.
        /// </summary>
        public DateTime? payment_closing_date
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
        /// 画面表示用振込日
        /// </summary>
        private DateTime? _disp_payment_closing_date;
        public DateTime? disp_payment_closing_date
        {
            get
            {
                return _disp_payment_closing_date;
            }
            set
            {
                if (_disp_payment_closing_date == value)
                    return;
                _disp_payment_closing_date = value;
                RaisePropertyChanged("disp_payment_closing_date");
            }
        }
        /// <summary>
        /// T_支払サマリID
        /// </summary>
        private int? _t_payment_summaries_id;
        /// <summary>
        /// Nullable here, unlike the int property of the same name on PaymentClosingCancelOne.
        /// </summary>
        public int? t_payment_summaries_id
        {
            get
            {
                return _t_payment_summaries_id;
            }
            set
            {
                if (_t_payment_summaries_id == value)
                    return;
                _t_payment_summaries_id = value;
                RaisePropertyChanged("t_payment_summaries_id");
            }
        }
        

        /// <summary>
        /// 仕入先区分詳細 (仕入先管理.仕入区分)
        /// </summary>
        public string supplier_type_detail
        {
            get
            {
                // Recomputed on each read, with no setter or notification of its own. A value is
                // cast straight to SupplierRelatedEnum.Type, which C# allows even for numbers with
                // no named member; null gives an empty string.
                return supplier_type.HasValue ? EnumDisplayName.GetName((SupplierRelatedEnum.Type)supplier_type.Value) : string.Empty;
            }
        }

    }
}
