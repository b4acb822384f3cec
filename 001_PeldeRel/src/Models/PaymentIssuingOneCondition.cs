/*
 * Carries a set of search conditions as bindable properties: a payment closing date, a purchase
 * date range, a purchase record and a supplier, plus a flag for whether search is enabled. Each
 * setter raises PropertyChanged only on a real change. Validation has two entry points that share
 * one rule method. The IDataErrorInfo indexer asks the rule for a single bound column, while
 * RegistValid and IsRegistValid gather every rule's message at once. Only payment_closing_date is
 * routed to a rule, and that rule yields an empty string, so both paths report no error.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings can query per-property errors through the indexer and
    /// Error.
    /// </summary>
    public class PaymentIssuingOneCondition : Livet.NotificationObject, IDataErrorInfo
    {
        #region メンバ変数

        private System.DateTime? _payment_closing_date;

        private System.DateTime? _purchase_date_from;

        private System.DateTime? _purchase_date_to;

        private int? _t_purchase_base_id;

        private string _t_purchase_base_purchase_code;

        private string _t_purchase_base_purchase_name;

        private int? _m_supplier_id;

        private string _m_supplier_cd;

        private string _m_supplier_name;

        /// <summary>
        /// Starts as string.Empty rather than null, so Error reads as no error until a different
        /// value is assigned.
        /// </summary>
        private string _errors = string.Empty;

        /// <summary>
        /// Starts as true, so search is enabled before anything else is set.
        /// </summary>
        private bool _isEnableSearch = true;

        #endregion

        #region メンバ変数対応プロパティ

        /// <summary>
        /// エラー文字列
        /// </summary>
        public string Error
        {
            get
            {
                return _errors;
            }

            // Stores a new message without raising PropertyChanged, so a binding on Error sees the
            // change only when it next reads Error.
            set
            {
                if (_errors != value)
                {
                    _errors = value;
                }
            }
        }

        /// <summary>
        /// プロパティチェック
        /// </summary>
        public string this[string columnName]
        {
            // Returns null for every column except payment_closing_date, which runs the same rule
            // that RegistValid uses. A binding treats both null and an empty string as no error.
            get
            {
                var result = default(string);
                if (columnName == "payment_closing_date")
                {
                    result = this.PaymentClosingDateValidation();
                }

                return result;
            }
        }

        #endregion

        #region 検索・登録時チェック

        /// <summary>
        /// チェック
        /// </summary>
        /// <returns>false:NG</returns>
        public bool IsRegistValid()
        {
            // True only when RegistValid has no messages left after the empty ones are dropped.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 支払締日有効チェック
        /// </summary>
        public List<string> RegistValid()
        {
            // Each rule adds one string in a fixed order, which is string.Empty when it passes. To
            // add a rule, add its call here and, for per-field display, add a matching column case
            // in the indexer.
            var validMessages = new List<string>()
            {
                PaymentClosingDateValidation(),
            };
            // Only exact string.Empty entries are removed, so a null returned by a rule would stay
            // in the list and count as an error in IsRegistValid.
            validMessages.RemoveAll(s => s == string.Empty);
            return validMessages;
        }

        /// <summary>
        /// 支払締日チェック
        /// </summary>
        private string PaymentClosingDateValidation()
        {
            return string.Empty;
        }

        #endregion

#pragma warning disable 1591, 1573 // Ignore missing XML Document

        #region プロパティ

        /// <summary>支払締日</summary>
        public System.DateTime? payment_closing_date
        {
            get
            {
                return this._payment_closing_date;
            }

            set
            {
                if ((this._payment_closing_date == value))
                {
                    return;
                }

                this._payment_closing_date = value;
                this.RaisePropertyChanged("payment_closing_date");
            }
        }

        /// <summary>仕入日From</summary>
        public System.DateTime? purchase_date_from
        {
            get
            {
                return this._purchase_date_from;
            }

            set
            {
                if ((this._purchase_date_from == value))
                {
                    return;
                }

                this._purchase_date_from = value;
                this.RaisePropertyChanged("purchase_date_from");
            }
        }

        /// <summary>仕入日To</summary>
        public System.DateTime? purchase_date_to
        {
            get
            {
                return this._purchase_date_to;
            }

            set
            {
                if ((this._purchase_date_to == value))
                {
                    return;
                }

                this._purchase_date_to = value;
                this.RaisePropertyChanged("purchase_date_to");
            }
        }

        /// <summary>購買基本ID</summary>
        public int? t_purchase_base_id
        {
            get
            {
                return this._t_purchase_base_id;
            }

            set
            {
                if ((this._t_purchase_base_id == value))
                {
                    return;
                }

                this._t_purchase_base_id = value;
                this.RaisePropertyChanged("t_purchase_base_id");
            }
        }

        /// <summary>購買管理コード</summary>
        public string t_purchase_base_purchase_code
        {
            get
            {
                return this._t_purchase_base_purchase_code;
            }

            set
            {
                if ((this._t_purchase_base_purchase_code == value))
                {
                    return;
                }

                this._t_purchase_base_purchase_code = value;
                this.RaisePropertyChanged("t_purchase_base_purchase_code");
            }
        }

        /// <summary>購買案件名</summary>
        public string t_purchase_base_purchase_name
        {
            get
            {
                return this._t_purchase_base_purchase_name;
            }

            set
            {
                if ((this._t_purchase_base_purchase_name == value))
                {
                    return;
                }

                this._t_purchase_base_purchase_name = value;
                this.RaisePropertyChanged("t_purchase_base_purchase_name");
            }
        }

        /// <summary>受取品ID</summary>
        public int? m_supplier_id
        {
            get
            {
                return this._m_supplier_id;
            }

            set
            {
                if ((this._m_supplier_id == value))
                {
                    return;
                }

                this._m_supplier_id = value;
                this.RaisePropertyChanged("m_supplier_id");
            }
        }

        /// <summary>受取品コード</summary>
        public string m_supplier_cd
        {
            get
            {
                return this._m_supplier_cd;
            }

            set
            {
                if ((this._m_supplier_cd == value))
                {
                    return;
                }

                this._m_supplier_cd = value;
                this.RaisePropertyChanged("m_supplier_cd");
            }
        }

        /// <summary>受取品名</summary>
        public string m_supplier_name
        {
            get
            {
                return this._m_supplier_name;
            }

            set
            {
                if ((this._m_supplier_name == value))
                {
                    return;
                }

                this._m_supplier_name = value;
                this.RaisePropertyChanged("m_supplier_name");
            }
        }

        /// <summary>検索ボタン有効</summary>
        public bool IsEnableSearch
        {
            get
            {
                return this._isEnableSearch;
            }

            set
            {
                // An unchanged value returns early, so setting IsEnableSearch to true while it is
                // already true raises nothing.
                if ((this._isEnableSearch == value))
                {
                    return;
                }

                this._isEnableSearch = value;
                this.RaisePropertyChanged("IsEnableSearch");
            }
        }

        #endregion
#pragma warning restore 1591, 1573 // Ignore missing XML Document
    }
}
