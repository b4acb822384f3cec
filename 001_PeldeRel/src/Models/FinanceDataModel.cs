/*
 * Holds bindable data models for a permission value, a login response with its status flags, and a
 * bank-and-branch master record. The bank record combines Prism's SetProperty on its id and audit
 * fields with hand-written setters on its four code and name fields. Only those four setters mark
 * the record as edited. The same four fields are checked for input errors, both one column at a
 * time through IDataErrorInfo and all together through RegistValid.
 */
using Livet;
using System;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    #region 共通
    /// <summary>
    /// Carries a single permission value. Its setter skips an equal value and stores a new one, but
    /// raises no PropertyChanged, so listeners are not told when the value changes.
    /// </summary>
    public class SummariesFirstResult : NotificationObject
    {
        private int _update_permit_flag;
        /// <summary>
        /// 権限
        /// </summary>
        public int update_permit_flag
        {
            get { return _update_permit_flag; }
            set
            {
                if (_update_permit_flag == value)
                    return;
                _update_permit_flag = value;
            }
        }
    }
    #endregion

    #region ログイン画面用
    /// <summary>
    /// Holds the result of a login: the access token plus several status flags. Each setter returns
    /// early on an equal value, and otherwise stores the value and raises PropertyChanged under the
    /// property's own name string.
    /// </summary>
    public class token_ret : NotificationObject
    {
        private string _access_token;
        /// <summary>
        /// アクセストークン
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set
            {
                if (_access_token == value)
                    return;
                _access_token = value;
                RaisePropertyChanged("access_token");
            }
        }

        /// <summary>
        /// Typed as int, unlike the bool flags that follow. The setter compares integers, so any
        /// change in value, such as 0 to 1, raises a notification.
        /// </summary>
        private int _is_work_login;
        /// <summary>
        /// 作業用ログイン
        /// </summary>
        public int is_work_login
        {
            get { return _is_work_login; }
            set
            {
                if (_is_work_login == value)
                    return;
                _is_work_login = value;
                RaisePropertyChanged("is_work_login");
            }
        }

        /// <summary>
        /// The expiry, network and password flags below are independent fields. Nothing in this
        /// class sets one from another or checks them together.
        /// </summary>
        private bool _isLicenseExpired;
        /// <summary>
        /// ライセンスの有効期限切れフラグ。
        /// </summary>
        public bool isLicenseExpired
        {
            get { return _isLicenseExpired; }
            set
            {
                if (_isLicenseExpired == value)
                    return;
                _isLicenseExpired = value;
                RaisePropertyChanged("isLicenseExpired");
            }
        }

        private bool _isContractExpired;
        /// <summary>
        /// 契約の有効期限切れフラグ。
        /// </summary>
        public bool isContractExpired
        {
            get { return _isContractExpired; }
            set
            {
                if (_isContractExpired == value)
                    return;
                _isContractExpired = value;
                RaisePropertyChanged("isContractExpired");
            }
        }

        private bool _isNetworkError;
        /// <summary>
        /// ネットワークエラーフラグ。
        /// </summary>
        public bool isNetworkError
        {
            get { return _isNetworkError; }
            set
            {
                if (_isNetworkError == value)
                    return;
                _isNetworkError = value;
                RaisePropertyChanged("isNetworkError");
            }
        }

        private bool _isWrkPasswordLimit;
        /// <summary>
        /// 作業用パスワード使用期限切れフラグ。
        /// </summary>
        public bool isWrkPasswordLimit
        {
            get { return _isWrkPasswordLimit; }
            set
            {
                if (_isWrkPasswordLimit == value)
                    return;
                _isWrkPasswordLimit = value;
                RaisePropertyChanged("isWrkPasswordLimit");
            }
        }
    }

    #endregion

    #region 入金関連
    /// <summary>
    /// 銀行支店マスタ保守用モデル
    /// </summary>
    public class m_banks : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public int? id { get { return _id; } set { SetProperty(ref _id, value); } }
        /// <summary>
        /// The id, contract and audit properties go through BindableBase.SetProperty, which stores
        /// the value and raises the event but leaves IsChanged untouched. Only bank_cd, bank_name,
        /// branch_cd and branch_name mark the record as edited.
        /// </summary>
        private int? _id;
        /// <summary>
        /// m_contract_id
        /// </summary>
        public int m_contract_id { get { return _m_contract_id; } set { SetProperty(ref _m_contract_id, value); } }
        private int _m_contract_id;
        /// <summary>
        /// bank_cd
        /// </summary>
        public string bank_cd { get { return _bank_cd; } set { if (_bank_cd == value) return; _bank_cd = value; IsChanged = true; RaisePropertyChanged("bank_cd"); } }
        /// <summary>
        /// IsChanged is set before the bank_cd notification, so a listener to bank_cd already sees
        /// IsChanged true. Assigning the same code again returns early and leaves IsChanged as it
        /// was.
        /// </summary>
        private string _bank_cd;
        /// <summary>
        /// bank_name
        /// </summary>
        public string bank_name { get { return _bank_name; } set { if (_bank_name == value) return; _bank_name = value; IsChanged = true; RaisePropertyChanged("bank_name"); } }
        private string _bank_name;
        /// <summary>
        /// branch_cd
        /// </summary>
        public string branch_cd { get { return _branch_cd; } set { if (_branch_cd == value) return; _branch_cd = value; IsChanged = true; RaisePropertyChanged("branch_cd"); } }
        private string _branch_cd;
        /// <summary>
        /// branch_name
        /// </summary>
        public string branch_name { get { return _branch_name; } set { if (_branch_name == value) return; _branch_name = value; IsChanged = true; RaisePropertyChanged("branch_name"); } }
        /// <summary>
        /// bank_branch_name concatenates bank_name and branch_name on each read, and C# turns a
        /// null part into an empty string. No PropertyChanged is raised for bank_branch_name when
        /// either part changes.
        /// </summary>
        private string _branch_name;
        /// <summary>
        /// created_user
        /// </summary>
        public int? created_user { get { return _created_user; } set { SetProperty(ref _created_user, value); } }
        private int? _created_user;
        /// <summary>
        /// created_at
        /// </summary>
        public DateTime? created_at { get { return _created_at; } set { SetProperty(ref _created_at, value); } }
        private DateTime? _created_at;
        /// <summary>
        /// updated_user
        /// </summary>
        public int? updated_user { get { return _updated_user; } set { SetProperty(ref _updated_user, value); } }
        private int? _updated_user;
        /// <summary>
        /// updated_at
        /// </summary>
        public DateTime? updated_at { get { return _updated_at; } set { SetProperty(ref _updated_at, value); } }
        private DateTime? _updated_at;
        /// <summary>
        /// deleted_at
        /// </summary>
        public DateTime? deleted_at { get { return _deleted_at; } set { SetProperty(ref _deleted_at, value); } }
        private DateTime? _deleted_at;
        /// <summary>
        /// 銀行名＋支店名
        /// </summary>
        public string bank_branch_name { get { return bank_name + branch_name; } }


        /// <summary>
        /// A selection state. It raises its own notification and does not mark the record as
        /// changed.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }


        /// <summary>
        /// Becomes true through the four edited-field setters. Nothing in this class sets it back
        /// to false, so any reset is up to the caller.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;
                _IsChanged = value;
                RaisePropertyChanged("IsChanged");
            }
        }
            #region エラーハンドリング用

            /// <summary>
            /// 入力チェック
            /// </summary>
            public bool IsRegistValid() { return RegistValid().Count == 0; }

            /// <summary>
            /// 入力チェック
            /// </summary>
            public List<string> RegistValid()
            {
                // Calls the four field checks in a fixed order, so the messages always come back
                // ordered bank code, bank name, branch code, branch name.
                var result = new List<string> { BankCdValidation(),
                                                BankNameValidation(),
                                                BranchCdValidation(),
                                                BranchNameValidation()
                                              };
                // Each check returns string.Empty for a valid field, and those entries are dropped
                // here. An empty list is what makes IsRegistValid return true.
                result.RemoveAll(s => s == string.Empty);
                return result;
            }

            /// <summary>
            /// このオブジェクト全体のエラー
            /// </summary>
            public string Error { get { return string.Empty; } }

            /// <summary>
            /// The IDataErrorInfo indexer that bindings query with a property name. It runs the
            /// same check for that field that RegistValid runs.
            /// </summary>
            public string this[string columnName]
            {
                get
                {
                    string error = null;
                    switch (columnName)
                    {
                        case "bank_cd":
                            error = BankCdValidation();
                            break;
                        case "bank_name":
                            error = BankNameValidation();
                            break;
                        case "branch_cd":
                            error = BranchCdValidation();
                            break;
                        case "branch_name":
                            error = BranchNameValidation();
                            break;
                        // Any other column name leaves error as null, which reports no error. A
                        // valid known column returns string.Empty instead.
                        default:
                            break;
                    }
                    return error;
                }
            }


            /// <summary>
            /// 銀行コード
            /// </summary>
            private string BankCdValidation()
            {
                // The blank check comes first, so Length is never read on a null string. "   "
                // fails as required because it is whitespace only, while "12345" passes that check
                // and then fails the four-character limit.
                string colum = "銀行コード";
                if (string.IsNullOrWhiteSpace(this.bank_cd))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, colum);
                }
                else if (this.bank_cd.Length > 4)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, colum);
                }
                return string.Empty;
            }
            /// <summary>
            /// 銀行名
            /// </summary>
            private string BankNameValidation()
            {
                // Bank name is required and may be at most 20 characters. Spaces inside a
                // non-blank name count toward the length.
                string colum = "銀行名";
                if (string.IsNullOrWhiteSpace(this.bank_name))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, colum);
                }
                else if (this.bank_name.Length > 20)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, colum);
                }
                return string.Empty;
            }
            /// <summary>
            /// 支店コード
            /// </summary>
            private string BranchCdValidation()
            {
                // Branch code allows at most three characters: "123" passes, while "1234" gets the
                // length message.
                string colum = "支店コード";
                if (string.IsNullOrWhiteSpace(this.branch_cd))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, colum);
                }
                else if (this.branch_cd.Length > 3)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, colum);
                }
                return string.Empty;
            }
            /// <summary>
            /// 支店名
            /// </summary>
            private string BranchNameValidation()
            {
                // Branch name follows the same rules as bank name: it must not be blank and may be
                // at most 20 characters.
                string colum = "支店名";
                if (string.IsNullOrWhiteSpace(this.branch_name))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, colum);
                }
                else if (this.branch_name.Length > 20)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, colum);
                }
                return string.Empty;
            }
            #endregion
    }
    #endregion
}
