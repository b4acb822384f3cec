/*
 * Holds the criteria for issuing payment statements (supplier id, payment closing date and
 * supplier type) as change-notifying properties, and validates them for WPF through
 * IDataErrorInfo. The per-property indexer and the whole-form RegistValid both call
 * PaymentClosingDateValidation. A bound field therefore shows the same message that registration
 * collects, and IsRegistValid only checks that this list is empty.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払明細書発行の検索条件
    /// </summary>
    public class PaymentIssuingCondition : NotificationObject, System.ComponentModel.IDataErrorInfo
    {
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

        private DateTime? _payment_closing_date;
        public DateTime? payment_closing_date
        {
            get { return _payment_closing_date; }
            set
            {
                if (_payment_closing_date == value) return;
                _payment_closing_date = value;
                RaisePropertyChanged();
            }
        }

        private string _supplier_type;
        /// <summary>
        /// 取引先種別
        /// </summary>
        public string supplier_type
        {
            get { return _supplier_type; }
            set
            {
                if (_supplier_type == value) return;
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// 入力エラーメッセージを取得します。
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// RaisePropertyChangedを発行したプロパティ名を引数にする(エラーメッセージ生成用)
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string errmsg = null;
                // Only payment_closing_date is checked here. Any other name, such as m_supplier_id
                // or supplier_type, falls to default and returns null, which bindings read as no
                // error.
                switch (columnName)
                {
                    case nameof(this.payment_closing_date):
                        errmsg = this.PaymentClosingDateValidation();
                        break;
                    default:
                        break;
                }
                return errmsg;
            }
        }

        /// <summary>
        /// バリデーション（支払締日：必須入力チェック）
        /// </summary>
        private string PaymentClosingDateValidation()
        {
            // A null date yields the required-field message E0001 for 支払締日. Any set date passes,
            // and string.Empty marks success.
            if (this.payment_closing_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "支払締日");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Each validator adds one entry, which is empty on success, so removing the empty
            // strings leaves only real messages. For example, a null date gives a one-item list
            // and a set date gives an empty one.
            var rowValidate = new List<string>()
            {
                PaymentClosingDateValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion
    }
}
