/*
 * Models one bank account row linked to a contract, exposing each column as a Prism bindable
 * property and checking user input through IDataErrorInfo. WPF asks the indexer for an error
 * string per bound column, and the indexer dispatches to one private check per column, of which
 * only the account name and account number checks can return a message. RegistValid runs those
 * same two checks for a save step and IsRegistValid reduces their result to a yes or no. Setting
 * the bank, deposit type, name or number also sets IsChanged, which nothing in this class clears.
 */
#region ライブラリ参照
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

#endregion

namespace PeldeRel.Models
{
    /// <summary>
    /// m_bank_accountsテーブルのモデルです
    /// </summary>
    public class m_bank_accounts : BindableBase, IDataErrorInfo
    {
        #region フィールド宣言
        /// <summary>
        /// 施工体制会社の取引銀行情報修正可否フラグ
        /// </summary>
        private bool _IsChanged = false;
        /// <summary>
        /// id
        /// </summary>
        private int _id;

        /// <summary>
        /// m_contract_id
        /// </summary>
        private int _m_contract_id;

        /// <summary>
        /// bank_account_type
        /// </summary>
        private int _bank_account_type;

        /// <summary>
        /// bank_account_code
        /// </summary>
        private int? _bank_account_code;

        /// <summary>
        /// m_department_id
        /// </summary>
        private int? _m_department_id;

        /// <summary>
        /// m_bank_id
        /// </summary>
        private int? _m_bank_id;

        /// <summary>
        /// deposit_type
        /// </summary>
        private int? _deposit_type;

        /// <summary>
        /// bank_account_name
        /// </summary>
        private string _bank_account_name;

        /// <summary>
        /// bank_account_number
        /// </summary>
        private string _bank_account_number;

        /// <summary>
        /// created_user
        /// </summary>
        private int? _created_user;

        /// <summary>
        /// created_at
        /// </summary>
        private DateTime? _created_at;

        /// <summary>
        /// updated_user
        /// </summary>
        private int? _updated_user;

        /// <summary>
        /// updated_at
        /// </summary>
        private DateTime? _updated_at;

        /// <summary>
        /// deleted_at
        /// </summary>
        private DateTime? _deleted_at;
        /// <summary>
        /// 口座情報
        /// </summary>
        private String _accountInfo;

        /// <summary>
        /// m_banks結合用のフィールド
        /// </summary>
        private m_banks _m_bank;

        #endregion

        #region プロパティ定義
        /// <summary>
        /// Returns an empty string, so no object-level error is reported; every message comes per
        /// column from the indexer.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Validation実行経用
        /// データが変更された時に実行される
        /// 画面上で出力させるエラー文を返す
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Columns without a case, such as id, m_contract_id or the timestamps, leave this
                // null, which WPF treats as no error.
                string message = null;
                // The case labels must match the names passed to RaisePropertyChanged, because WPF
                // asks for errors by the bound property's name; a renamed property would silently
                // lose its check.
                switch (columnName)
                {
                    case "bank_account_type":
                        message = BankAccountTypeValidation();
                        break;
                    case "bank_account_code":
                        message = BankAccountCodeValidation();
                        break;
                    case "m_department_id":
                        message = DepartmentIdValidation();
                        break;
                    case "m_bank_id":
                        message = BankIdValidation();
                        break;
                    case "deposit_type":
                        message = DepositTypeValidation();
                        break;
                    case "bank_account_name":
                        message = BankAccountNameValidation();
                        break;
                    case "bank_account_number":
                        message = BankAccountNumberValidation();
                        break;
                }
                return message;
            }
        }
        /// <summary>
        /// JsonIgnore keeps this edit flag out of JSON written by Newtonsoft, as with Error and the
        /// indexer; AccountInfo and m_bank have no such attribute and are serialized with the
        /// columns.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// _IsChanged getter/setter
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return this._IsChanged;
            }
            set
            {
                // Assigning the value it already holds does nothing, so the column setters below
                // that set it to true raise IsChanged only on the first edit.
                if (this._IsChanged == value)
                    return;

                this._IsChanged = value;
                this.RaisePropertyChanged("IsChanged");
            }
        }
        /// <summary>
        /// id getter/setter
        /// </summary>
        public int id
        {
            get { return this._id; }
            set
            {
                // Each column setter follows this pattern: compare, return early when equal,
                // store, then notify under the property's literal name.
                if (this._id == value)
                    return;

                this._id = value;
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// m_contract_id getter/setter
        /// </summary>
        public int m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                    return;

                this._m_contract_id = value;
                this.RaisePropertyChanged("m_contract_id");
            }
        }

        /// <summary>
        /// bank_account_type getter/setter
        /// </summary>
        public int bank_account_type
        {
            get { return this._bank_account_type; }
            set
            {
                if (this._bank_account_type == value)
                    return;

                this._bank_account_type = value;
                this.RaisePropertyChanged("bank_account_type");
            }
        }

        /// <summary>
        /// bank_account_code getter/setter
        /// </summary>
        public int? bank_account_code
        {
            get { return this._bank_account_code; }
            set
            {
                // With int? the comparison treats null and 0 as different, so clearing a code to
                // null raises a notification, while two nulls count as equal and raise nothing.
                if (this._bank_account_code == value)
                    return;

                this._bank_account_code = value;
                this.RaisePropertyChanged("bank_account_code");
            }
        }

        /// <summary>
        /// m_department_id getter/setter
        /// </summary>
        public int? m_department_id
        {
            get { return this._m_department_id; }
            set
            {
                if (this._m_department_id == value)
                    return;

                this._m_department_id = value;
                this.RaisePropertyChanged("m_department_id");
            }
        }

        /// <summary>
        /// m_bank_id getter/setter
        /// </summary>
        public int? m_bank_id
        {
            get { return this._m_bank_id; }
            set
            {
                if (this._m_bank_id == value)
                    return;

                this._m_bank_id = value;
                // IsChanged is set before this property's own notification, so its IsChanged
                // notification fires first and handlers reacting to m_bank_id already see it as
                // true. Only this setter and those for deposit_type, bank_account_name and
                // bank_account_number set the flag; the others leave it alone.
                this.IsChanged = true;
                this.RaisePropertyChanged("m_bank_id");
            }
        }

        /// <summary>
        /// deposit_type getter/setter
        /// </summary>
        public int? deposit_type
        {
            get { return this._deposit_type; }
            set
            {
                if (this._deposit_type == value)
                    return;

                this._deposit_type = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("deposit_type");
            }
        }

        /// <summary>
        /// bank_account_name getter/setter
        /// </summary>
        public string bank_account_name
        {
            get { return this._bank_account_name; }
            set
            {
                // String equality compares contents, so assigning an equal string from another
                // source neither marks the row changed nor notifies; going from null to an empty
                // string does count as a change.
                if (this._bank_account_name == value)
                    return;

                this._bank_account_name = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("bank_account_name");
            }
        }

        /// <summary>
        /// bank_account_number getter/setter
        /// </summary>
        public string bank_account_number
        {
            get { return this._bank_account_number; }
            set
            {
                if (this._bank_account_number == value)
                    return;

                this._bank_account_number = value;
                this.IsChanged = true;
                this.RaisePropertyChanged("bank_account_number");
            }
        }

        /// <summary>
        /// created_user getter/setter
        /// </summary>
        public int? created_user
        {
            get { return this._created_user; }
            set
            {
                if (this._created_user == value)
                    return;

                this._created_user = value;
                this.RaisePropertyChanged("created_user");
            }
        }

        /// <summary>
        /// created_at getter/setter
        /// </summary>
        public DateTime? created_at
        {
            get { return this._created_at; }
            set
            {
                // DateTime equality compares ticks only, so two values with the same instant but a
                // different Kind count as equal here and raise nothing.
                if (this._created_at == value)
                    return;

                this._created_at = value;
                this.RaisePropertyChanged("created_at");
            }
        }

        /// <summary>
        /// updated_user getter/setter
        /// </summary>
        public int? updated_user
        {
            get { return this._updated_user; }
            set
            {
                if (this._updated_user == value)
                    return;

                this._updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }

        /// <summary>
        /// updated_at getter/setter
        /// </summary>
        public DateTime? updated_at
        {
            get { return this._updated_at; }
            set
            {
                if (this._updated_at == value)
                    return;

                this._updated_at = value;
                this.RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// deleted_at getter/setter
        /// </summary>
        public DateTime? deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }
        /// <summary>
        /// 口座情報
        /// </summary>
        public String AccountInfo
        {
            get { return _accountInfo; }
            set
            {
                // The same guard written as a not-equal test; this display value does not touch
                // IsChanged, so filling it in never marks the row as edited.
                if (_accountInfo != value)
                {
                    _accountInfo = value;
                    RaisePropertyChanged("AccountInfo");
                }
            }
        }
        #endregion
        /// <summary>
        /// True when RegistValid yields no messages; for example a 21-character name or a number
        /// containing a letter makes it false. Each call reruns both checks rather than reading a
        /// cached result.
        /// </summary>
        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// Validation実行部分
        /// 
        /// </summary>
        /// <returns>エラー文のList</returns>
        public List<string> RegistValid()
        {
            // Builds the name message first and the number message second, then drops empty
            // strings, so at most two messages come back, in that order. The five other column
            // checks always return an empty string and are not included here.
            return new List<string>() { BankAccountNameValidation(), BankAccountNumberValidation() }.Where(s => s != String.Empty).ToList();
        }
        /// <summary>
        /// 施工体制会社の取引銀行情報_口座区分Validation
        /// </summary>
        /// <returns></returns>
        private string BankAccountTypeValidation()
        {
            //全ての口座区分を登録必須から任意に変更
            return string.Empty;
        }

        /// <summary>
        /// 施工体制会社の取引銀行情報_科目Validation
        /// </summary>
        /// <returns></returns>
        private string BankAccountCodeValidation()
        {
            //全ての口座区分を登録必須から任意に変更
            return string.Empty;
        }

        /// <summary>
        /// 施工体制会社の取引銀行情報_部支店コードValidation
        /// </summary>
        /// <returns></returns>
        private string DepartmentIdValidation()
        {
            //全ての口座区分を登録必須から任意に変更
            return string.Empty;
        }

        /// <summary>
        /// 施工体制会社の取引銀行情報_銀行Validation
        /// </summary>
        /// <returns></returns>
        private string BankIdValidation()
        {
            //全ての口座区分を登録必須から任意に変更
            return string.Empty;
        }
        /// <summary>
        /// 施工体制会社の取引銀行情報_科目Validation
        /// </summary>
        /// <returns></returns>
        private string DepositTypeValidation()
        {
            //全ての口座区分を登録必須から任意に変更
            return string.Empty;
        }

        /// <summary>
        /// 施工体制会社の取引銀行情報_名義人入力文字数Validation
        /// </summary>
        /// <returns></returns>
        private string BankAccountNameValidation()
        {
            // This label is the single argument given to ShowMessage, so the error text names the
            // column as the user sees it.
            string columnJp = "名義人";
            // Null, empty or whitespace-only names skip the length test and pass. Length counts
            // UTF-16 code units, so exactly 20 characters pass and 21 return the E0047 message.
            if (String.IsNullOrWhiteSpace(this.bank_account_name) == false && this.bank_account_name.Length > 20)
                return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { columnJp });

            // The empty string is the no-error value that both the indexer and RegistValid rely
            // on.
            return string.Empty;
        }

        /// <summary>
        /// 施工体制会社の取引銀行情報_口座番号入力文字数・整数Validation
        /// </summary>
        /// <returns></returns>
        private string BankAccountNumberValidation()
        {
            string columnJp = "口座番号";

            // Blank numbers are accepted, so the field is optional; a non-blank value is checked
            // for length first and characters second.
            if (String.IsNullOrWhiteSpace(bank_account_number) == false)
            {
                //文字列長さチェック
                if (this.bank_account_number.Length > 8)
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { columnJp });

                //数値チェック
                for (int i = 0; i < bank_account_number.Length; i++)
                {
                    // Each character is matched alone against the ASCII digit class, and the first
                    // non-digit returns at once. Example: "12-34" passes the length test with 5
                    // characters, then fails on '-' at index 2 and returns E0038 with the label
                    // and 数値; "123456789" has 9 characters and returns E0047 before any digit is
                    // tested; " 123" fails on its leading space, since only all-blank input is
                    // skipped; fullwidth digits also fail because [0-9] covers ASCII only.
                    if (System.Text.RegularExpressions.Regex.IsMatch(bank_account_number.Substring(i, 1), "[0-9]") == false)
                        return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { columnJp, "数値" });

                }
            }

            // Reached for blank input or for 1 to 8 ASCII digits, e.g. "00123456".
            return string.Empty;
        }
        #region 外部結合プロパティ

        /// <summary>
        /// m_banks結合用
        /// </summary>
        public m_banks m_bank
        {
            get
            {
                return this._m_bank;
            }
            set
            {
                // Reference comparison. Unlike the column setters, assigning a different m_banks
                // raises no PropertyChanged and leaves IsChanged untouched, so bindings on m_bank
                // are not told when it is replaced.
                if (this._m_bank == value)
                {
                    return;
                }
                this._m_bank = value;
            }
        }

        #endregion
    }
}
