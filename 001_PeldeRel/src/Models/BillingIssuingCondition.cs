/*
 * Extends the billing-issuing model with supplier id, code and name fields, and validates the
 * billing closing date, which the base type supplies. Each supplier setter stores a new value and
 * raises a change notification only when the value differs. Bound views ask the IDataErrorInfo
 * indexer by property name and get a message only for billing_closing_date. RegistValid runs the
 * same check directly, so a save path can test the whole row without a binding, and IsRegistValid
 * reduces that list to a yes/no answer.
 */
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    public class BillingIssuingCondition : BillingIssuing, System.ComponentModel.IDataErrorInfo
    {
        #region プロパティ

        private int? _m_supplier_id;
        /// <summary>仕入先マスタID </summary>
        public int? m_supplier_id
        {
            get
            {
                return _m_supplier_id;
            }
            set
            {
                // The equality guard means assigning the current value raises no notification, so
                // bindings neither refresh nor re-validate on a no-op assignment.
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        private string _m_supplier_cd;
        /// <summary>仕入先CD </summary>
        public string m_supplier_cd
        {
            get
            {
                return _m_supplier_cd;
            }
            set
            {
                if (_m_supplier_cd == value) return;
                _m_supplier_cd = value;
                RaisePropertyChanged();
            }
        }

        private string _m_supplier_name;
        /// <summary>仕入先名 </summary>
        public string m_supplier_name
        {
            get
            {
                return _m_supplier_name;
            }
            set
            {
                if (_m_supplier_name == value) return;
                _m_supplier_name = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region バリデーション

        /// <summary>Gets the error.</summary>
        public string Error { get { return string.Empty; } }

        /// <summary>RaisePropertyChangedを発行したプロパティ名を引数にする(エラーメッセージ生成用)</summary>
        /// <param name="columnName">The column name.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Starts as null, so any column other than billing_closing_date reports no error.
                string errmsg = null;

                switch (columnName)
                {
                    case nameof(this.billing_closing_date):
                        // チェック内容；必須入力チェック
                        errmsg = this.BillingClosingDateValidation();
                        break;
                    default:
                        break;
                }
                return errmsg;
            }
        }

        /// <summary>バリデーション（請求締日）</summary>
        /// <returns></returns>
        private string BillingClosingDateValidation()
        {
            var title = "請求締日";

            // Only a missing date fails and any set date passes; success is the empty string,
            // which RegistValid later filters out.
            if (this.billing_closing_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, title);
            }
            return string.Empty;
        }

        /// <summary>登録バリデーションが成功かどうか</summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Builds the full message list on each call, so the result reflects the current field
            // values; a count of zero means no check produced a message.
            return RegistValid().Count == 0;
        }

        /// <summary>登録バリデーションリストを返す</summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // 行エラーとして列エラーメッセージを1つのリストで返す
            var rowValidate = new List<string>()
            {
                BillingClosingDateValidation(),
            };

            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion
    }
}
