/*
 * Holds one customer extraction condition as bindable properties: its header values, checked and
 * changed flags, and the list of detail rows that make up the condition. Each setter stores a new
 * value and raises PropertyChanged through Livet's NotificationObject only when that value differs
 * from the stored one. RegistValid runs the required-name check and returns only the messages that
 * failed. IsRegistValid reduces that list to a pass or fail answer.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 顧客抽出条件
    /// </summary>
    public class t_customer_condition_bases : NotificationObject
    {
        /// <summary>
        /// Nullable, so a condition with no id reads as null rather than 0.
        /// </summary>
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                // Every setter in this class has this shape: return early on an equal value,
                // otherwise store it and then notify. Assigning an unchanged value therefore
                // raises no PropertyChanged. RaisePropertyChanged with no argument takes the
                // calling property's name.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _description;
        public string description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored and notified only; nothing in this class sets or reads it.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        private string _m_own_company_staff_cd;
        /// <summary>
        /// 自社担当者コード
        /// </summary>
        public string m_own_company_staff_cd
        {
            get { return _m_own_company_staff_cd; }
            set
            {
                if (_m_own_company_staff_cd == value) return;
                _m_own_company_staff_cd = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_own_company_staff_id;
        /// <summary>
        /// 自社担当社員_社員ID
        /// </summary>
        public int? m_own_company_staff_id
        {
            get { return _m_own_company_staff_id; }
            set
            {
                if (_m_own_company_staff_id == value) return;
                _m_own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        private string _m_own_company_staff_name;
        /// <summary>
        /// 自社担当者名
        /// </summary>
        public string m_own_company_staff_name
        {
            get { return _m_own_company_staff_name; }
            set
            {
                if (_m_own_company_staff_name == value) return;
                _m_own_company_staff_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The only value RegistValid checks; every other header field may be empty at
        /// registration.
        /// </summary>
        private string _search_name;
        public string search_name
        {
            get { return _search_name; }
            set
            {
                if (_search_name == value) return;
                _search_name = value;
                RaisePropertyChanged();
            }
        }

        private List<t_customer_condition_details> _t_customer_condition_details;
        public List<t_customer_condition_details> t_customer_condition_details
        {
            get { return _t_customer_condition_details; }
            set
            {
                // List equality here is by reference. Assigning the same list instance is ignored,
                // and adding or removing rows in the current list raises nothing. Only a different
                // list instance notifies.
                if (_t_customer_condition_details == value) return;
                _t_customer_condition_details = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（検索条件名：必須入力チェック）
        /// </summary>
        private string SearchNameValidation()
        {
            // IsNullOrWhiteSpace treats null, empty and blank-only names alike, so a name of three
            // spaces fails just as null does.
            if (string.IsNullOrWhiteSpace(this.search_name))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "検索条件名");
            }
            // string.Empty marks a passing check; RegistValid strips these entries out.
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // Rebuilds the full message list on every call, so the answer follows the current
            // property values. Zero messages means valid.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Each check adds one entry, a message or string.Empty, in the order listed here,
            // which is also the order the messages come back in. With search_name null the list
            // starts as one message and keeps it. With a name set it starts as one empty string
            // and ends up empty.
            var rowValidate = new List<string>()
            {
                SearchNameValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // Holds only failure messages, so an empty list is the success case that IsRegistValid
            // tests for.
            return rowValidate;
        }
        #endregion
    }
}
