/*
 * Holds the search condition for payment closing by extending PaymentClosing with a supplier ID
 * filter and two supplier type filters, and validates the inherited payment_closing_date. WPF
 * binding asks the IDataErrorInfo indexer for an error by property name, and RegistValid runs the
 * same check before registering, so the screen and the registration path apply one rule. The
 * caller must set LatestConfirmationProcessClosingDate before validation for the lower-bound check
 * to take effect.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using System;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    ///支払条件Model
    /// </summary>
    public class PaymentClosingCondition : PaymentClosing, IDataErrorInfo
    {
        /// <summary>
        /// 仕入れ業者ID-条件
        /// </summary>
        private int? _m_supplier_id;

        /// <summary>
        /// 仕入先種別１
        /// </summary>
        private int? _supplier_type1;

        /// <summary>
        /// 仕入先種別２
        /// </summary>
        private int? _supplier_type2;

        /// <summary>
        /// 直近締め日チェック用
        /// </summary>
        public DateTime? LatestConfirmationProcessClosingDate = null;

        /// <summary>
        /// No object-level error is ever reported; every message comes per property through the
        /// indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }

        public string this[string columnName]
        {
            get
            {
                // Any property name other than payment_closing_date yields null, which binding
                // treats as no error.
                string result = null;
                {
                    switch (columnName)
                    {
                        case "payment_closing_date":    // プロパティ名
                            result = PaymentClosingDateValidation();    // 入力チェック
                            break;
                    }

                    return result;
                }
            }
        }
        /// <summary>
        /// 支払締日　入力チェック
        /// </summary>
        /// <returns></returns>
        private string PaymentClosingDateValidation()
        {
            string errorMessagePrm = "支払締日"; //メッセージ出力用引数を代入
            // A missing date fails here first, so the comparison below never sees null on this
            // side.
            if (payment_closing_date == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, errorMessagePrm);
            }
            // The check is skipped while no latest closing date is known; a date equal to the
            // latest one is rejected too, so a new closing must fall at least one day after it.
            if (LatestConfirmationProcessClosingDate != null && payment_closing_date <= LatestConfirmationProcessClosingDate)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0125);
            }

            return string.Empty;
        }

        /// <summary>
        /// 仕入れ業者ID-条件
        /// </summary>
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                // Assigning the value already held returns early, so no change notice is raised.
                if (_m_supplier_id == value) { return; }
                _m_supplier_id = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("m_supplier_id");
            }
        }
        /// <summary>
        /// 仕入先種別１
        /// </summary>
        public int? supplier_type1
        {
            get { return _supplier_type1; }
            set
            {
                if (_supplier_type1 == value) { return; }
                _supplier_type1 = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("supplier_type1");
            }
        }
        /// <summary>
        /// 仕入先種別２
        /// </summary>
        public int? supplier_type2
        {
            get { return _supplier_type2; }
            set
            {
                if (_supplier_type2 == value) { return; }
                _supplier_type2 = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("supplier_type2");
            }
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public bool IsRegistValid()
        {
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public System.Collections.Generic.List<string> RegistValid()
        {
            // 支払締日
            System.Collections.Generic.List<string> validlist = new System.Collections.Generic.List<string>();
            // The validator returns string.Empty on success, and the next step strips that out, so
            // an empty list means valid.
            validlist.Add(PaymentClosingDateValidation());

            //  空行を削除
            validlist.RemoveAll(s => s == string.Empty);

            return validlist;
        }
    }
}
