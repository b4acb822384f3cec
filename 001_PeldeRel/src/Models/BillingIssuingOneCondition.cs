/*
 * Holds the search and issue conditions for one billing run. These are a closing date, a sales
 * date range, supplier and project identifiers with their code and name, and a flag that enables
 * searching. Each property setter stores a new value and raises PropertyChanged through Livet's
 * NotificationObject, so bound views refresh. Validation goes through
 * BillingClosingDateValidation. Both the IDataErrorInfo indexer (per field, during binding) and
 * RegistValid (whole form) call it, so a rule added there applies in both places.
 */
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    public class BillingIssuingOneCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// Backing text for IDataErrorInfo.Error; it starts as an empty string rather than null and
        /// changes only through the Error setter.
        /// </summary>
        private string _errors = string.Empty;
        private DateTime? _billing_closing_date;
        private DateTime? _sales_date_from;
        private DateTime? _sales_date_to;
        private int? _m_supplier_id;
        private string _supplier_cd;
        private string _supplier_name;
        private int? _t_project_base_id;
        private string _project_code;
        private string _project_name;
        /// <summary>
        /// Defaults to true, so searching is allowed until something sets it to false.
        /// </summary>
        private bool _isEnableSearch = true;
        #region IDataErrorInfo メンバー

        /// <summary>
        /// Object-level error text; the setter assigns only when the text differs and raises no
        /// PropertyChanged, so views bound to Error are not told of changes.
        /// </summary>
        public string Error
        {
            get { return _errors; }
            set
            {
                if (_errors != value)
                    _errors = value;
            }
        }

        /// <summary>
        /// Per-column error lookup used by WPF binding validation. Only the name
        /// "billing_closing_date" is checked. Any other column name yields null, which binding
        /// treats as no error, just as it treats the empty string the check returns when the value
        /// passes.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = null;
                switch (columnName)
                {
                    case "billing_closing_date":
                        error = BillingClosingDateValidation();
                        break;
                }
                return error;
            }
        }

        #endregion

        /// <summary>
        /// True when RegistValid reports no messages; the list is rebuilt on every call.
        /// </summary>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 請求書発行の入力チェック
        /// </summary>
        /// <returns>エラーリスト</returns>
        public List<string> RegistValid()
        {
            // Each rule contributes one string, and empty means passed; RemoveAll then drops the
            // empties. For example, if the closing-date check returns string.Empty, the list goes
            // from one entry to none and IsRegistValid returns true. Only empty strings are
            // removed, not null entries.
            List<string> errorMsgs = new List<string>()
            {
                BillingClosingDateValidation()
            };
            errorMsgs.RemoveAll(s => s == string.Empty);
            return errorMsgs;
        }

        /// <summary>
        /// 締め日のValidation
        /// </summary>
        private string BillingClosingDateValidation()
        {

            return string.Empty;
        }

        /// <summary>
        /// 締め日
        /// </summary>
        public DateTime? billing_closing_date
        {
            get { return _billing_closing_date; }
            set
            {
                // Nullable comparison treats two nulls or two equal dates as equal, so reassigning
                // the same value raises no PropertyChanged.
                if (_billing_closing_date == value)
                    return;
                _billing_closing_date = value;
                // The string passed must match the property name exactly or bindings to it will
                // not refresh; the same holds for every setter below.
                this.RaisePropertyChanged("billing_closing_date");
            }
        }

        /// <summary>
        /// 売上期間From
        /// </summary>
        public DateTime? sales_date_from
        {
            get { return _sales_date_from; }
            set
            {
                if (_sales_date_from == value)
                    return;
                _sales_date_from = value;
                this.RaisePropertyChanged("sales_date_from");
            }
        }

        /// <summary>
        /// 売上期間To
        /// </summary>
        public DateTime? sales_date_to
        {
            get { return _sales_date_to; }
            set
            {
                if (_sales_date_to == value)
                    return;
                _sales_date_to = value;
                this.RaisePropertyChanged("sales_date_to");
            }
        }
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                    return;
                _m_supplier_id = value;
                this.RaisePropertyChanged("m_supplier_id");
            }
        }

        /// <summary>
        /// 仕入先コード
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value)
                    return;
                _supplier_cd = value;
                this.RaisePropertyChanged("supplier_cd");
            }
        }

        /// <summary>
        /// 仕入先名称
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                    return;
                _supplier_name = value;
                this.RaisePropertyChanged("supplier_name");
            }
        }

        /// <summary>
        /// 案件ID
        /// </summary>
        public int? t_project_base_id
        {
            get { return _t_project_base_id; }
            set
            {
                if (_t_project_base_id == value)
                    return;
                _t_project_base_id = value;
                this.RaisePropertyChanged("t_project_base_id");
            }
        }

        /// <summary>
        /// 案件番号
        /// </summary>
        public string project_code
        {
            get { return _project_code; }
            set
            {
                if (_project_code == value)
                    return;
                _project_code = value;
                this.RaisePropertyChanged("project_code");
            }
        }


        /// <summary>
        /// 案件名
        /// </summary>
        public string project_name
        {
            get { return _project_name; }
            set
            {
                if (_project_name == value)
                    return;
                _project_name = value;
                this.RaisePropertyChanged("project_name");
            }
        }

        /// <summary>
        /// 検索の実行可否 true:実行可
        /// </summary>
        public bool IsEnableSearch
        {
            get { return _isEnableSearch; }
            set
            {
                if (_isEnableSearch == value)
                    return;
                _isEnableSearch = value;
                this.RaisePropertyChanged("IsEnableSearch");
            }
        }
    }
}
