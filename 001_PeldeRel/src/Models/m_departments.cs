/*
 * Holds one department record for editing: address, contact, bank, invoice and print-flag values,
 * a dirty flag, and a required-field check before registering. Every setter returns early on an
 * equal value; otherwise it stores the value and raises PropertyChanged. Setters for editable data
 * also set _IsChanged, while id, IsChecked, IsChanged, updated_at and updated_user do not.
 * RegistValid runs the two field checks and collects their messages, and IsRegistValid reduces
 * that list to pass or fail.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 部門マスタ
    /// </summary>
    public class m_departments : NotificationObject
    {
        /// <summary>
        /// This is a nullable key. Assigning it leaves IsChanged untouched, unlike the data fields
        /// below.
        /// </summary>
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The editable data fields share this setter. Equal values return before the flag is
        /// touched, so assigning the same address again neither marks the record changed nor
        /// notifies.
        /// </summary>
        private string _address_1;
        /// <summary>
        /// 住所1
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 == value) return;
                _address_1 = value;
                // The backing field is set, not the IsChanged property, so no PropertyChanged is
                // raised for IsChanged here and a view bound to IsChanged does not learn of the
                // edit from this setter. The flag is set before the notification, so a
                // PropertyChanged handler for this property already reads IsChanged as true.
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _address_2;
        /// <summary>
        /// 住所2
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 == value) return;
                _address_2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bank details come in three parallel sets, suffixes 1 to 3, across code, name, number,
        /// type, deposit type and bank ID. Nothing here ties the sets together or requires a set to
        /// be complete.
        /// </summary>
        private string _bank_account_code1;
        public string bank_account_code1
        {
            get { return _bank_account_code1; }
            set
            {
                if (_bank_account_code1 == value) return;
                _bank_account_code1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_code2;
        public string bank_account_code2
        {
            get { return _bank_account_code2; }
            set
            {
                if (_bank_account_code2 == value) return;
                _bank_account_code2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_code3;
        public string bank_account_code3
        {
            get { return _bank_account_code3; }
            set
            {
                if (_bank_account_code3 == value) return;
                _bank_account_code3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_name1;
        public string bank_account_name1
        {
            get { return _bank_account_name1; }
            set
            {
                if (_bank_account_name1 == value) return;
                _bank_account_name1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_name2;
        public string bank_account_name2
        {
            get { return _bank_account_name2; }
            set
            {
                if (_bank_account_name2 == value) return;
                _bank_account_name2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_name3;
        public string bank_account_name3
        {
            get { return _bank_account_name3; }
            set
            {
                if (_bank_account_name3 == value) return;
                _bank_account_name3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Account numbers are strings, so leading zeros survive. Comparison is by text, so "0123"
        /// replacing "123" counts as a change and sets the flag.
        /// </summary>
        private string _bank_account_number1;
        public string bank_account_number1
        {
            get { return _bank_account_number1; }
            set
            {
                if (_bank_account_number1 == value) return;
                _bank_account_number1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_number2;
        public string bank_account_number2
        {
            get { return _bank_account_number2; }
            set
            {
                if (_bank_account_number2 == value) return;
                _bank_account_number2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_number3;
        public string bank_account_number3
        {
            get { return _bank_account_number3; }
            set
            {
                if (_bank_account_number3 == value) return;
                _bank_account_number3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The account type is text, while the deposit types further down are nullable ints; the
        /// two are separate fields and neither updates the other.
        /// </summary>
        private string _bank_account_type1;
        public string bank_account_type1
        {
            get { return _bank_account_type1; }
            set
            {
                if (_bank_account_type1 == value) return;
                _bank_account_type1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_type2;
        public string bank_account_type2
        {
            get { return _bank_account_type2; }
            set
            {
                if (_bank_account_type2 == value) return;
                _bank_account_type2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_type3;
        public string bank_account_type3
        {
            get { return _bank_account_type3; }
            set
            {
                if (_bank_account_type3 == value) return;
                _bank_account_type3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is required for registration: DepartmentCdValidation rejects null, empty and
        /// whitespace-only codes.
        /// </summary>
        private string _department_cd;
        /// <summary>
        /// 部門CD
        /// </summary>
        public string department_cd
        {
            get { return _department_cd; }
            set
            {
                if (_department_cd == value) return;
                _department_cd = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is paired with print_department_head_name_flag; setting the name does not change
        /// the flag.
        /// </summary>
        private string _department_head_name;
        public string department_head_name
        {
            get { return _department_head_name; }
            set
            {
                if (_department_head_name == value) return;
                _department_head_name = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is also required for registration, checked by DepartmentNameValidation.
        /// </summary>
        private string _department_name;
        /// <summary>
        /// 部門名
        /// </summary>
        public string department_name
        {
            get { return _department_name; }
            set
            {
                if (_department_name == value) return;
                _department_name = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is a second name line and is not checked by validation, so it may stay empty.
        /// </summary>
        private string _department_name_2;
        public string department_name_2
        {
            get { return _department_name_2; }
            set
            {
                if (_department_name_2 == value) return;
                _department_name_2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is a nullable int. Assigning null over a value is a change and sets the flag; null
        /// over null returns early.
        /// </summary>
        private int? _deposit_type1;
        public int? deposit_type1
        {
            get { return _deposit_type1; }
            set
            {
                if (_deposit_type1 == value) return;
                _deposit_type1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_type2;
        public int? deposit_type2
        {
            get { return _deposit_type2; }
            set
            {
                if (_deposit_type2 == value) return;
                _deposit_type2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_type3;
        public int? deposit_type3
        {
            get { return _deposit_type3; }
            set
            {
                if (_deposit_type3 == value) return;
                _deposit_type3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Validation covers only code and name, so the email is stored as typed; changing it still
        /// marks the record changed.
        /// </summary>
        private string _email;
        /// <summary>
        /// メールアドレス
        /// </summary>
        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value) return;
                _email = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _fax_number;
        /// <summary>
        /// FAX番号
        /// </summary>
        public string fax_number
        {
            get { return _fax_number; }
            set
            {
                if (_fax_number == value) return;
                _fax_number = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// There are six free info lines, each with a matching print_infoN_flag further down. The
        /// text and its flag are set independently.
        /// </summary>
        private string _info_1;
        public string info_1
        {
            get { return _info_1; }
            set
            {
                if (_info_1 == value) return;
                _info_1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _info_2;
        public string info_2
        {
            get { return _info_2; }
            set
            {
                if (_info_2 == value) return;
                _info_2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _info_3;
        public string info_3
        {
            get { return _info_3; }
            set
            {
                if (_info_3 == value) return;
                _info_3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _info_4;
        public string info_4
        {
            get { return _info_4; }
            set
            {
                if (_info_4 == value) return;
                _info_4 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _info_5;
        public string info_5
        {
            get { return _info_5; }
            set
            {
                if (_info_5 == value) return;
                _info_5 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _info_6;
        public string info_6
        {
            get { return _info_6; }
            set
            {
                if (_info_6 == value) return;
                _info_6 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is invoice number text, paired with print_invoice_number_flag.
        /// </summary>
        private string _invoice_number;
        public string invoice_number
        {
            get { return _invoice_number; }
            set
            {
                if (_invoice_number == value) return;
                _invoice_number = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the dirty flag. It becomes true through any tracked field setter and otherwise
        /// changes only through this property. The fields start null or zero, so filling a new
        /// instance through the setters with non-empty values already sets it; code that loads a
        /// record and wants it clean would set this to false afterwards.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                // Setting false clears the flag and notifies. The next edit of any tracked field
                // sets it again.
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is selection state for the screen; setting it does not mark the record changed.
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
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bank IDs 1 to 3 go with the bank field sets of the same suffix; each is nullable, so a
        /// set may have no bank chosen.
        /// </summary>
        private int? _m_bank_id1;
        public int? m_bank_id1
        {
            get { return _m_bank_id1; }
            set
            {
                if (_m_bank_id1 == value) return;
                _m_bank_id1 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id2;
        public int? m_bank_id2
        {
            get { return _m_bank_id2; }
            set
            {
                if (_m_bank_id2 == value) return;
                _m_bank_id2 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id3;
        public int? m_bank_id3
        {
            get { return _m_bank_id3; }
            set
            {
                if (_m_bank_id3 == value) return;
                _m_bank_id3 = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only the prefecture key is held here, with no name; null means none chosen.
        /// </summary>
        private int? _m_prefecture_id;
        public int? m_prefecture_id
        {
            get { return _m_prefecture_id; }
            set
            {
                if (_m_prefecture_id == value) return;
                _m_prefecture_id = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is postal code text, paired with print_postal_code_flag; no format check is made in
        /// this class.
        /// </summary>
        private string _postal_code;
        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                if (_postal_code == value) return;
                _postal_code = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Print flags are bytes. The class stores them and marks the record changed, but gives no
        /// meaning to particular values. Each flag pairs with one field or group: address1,
        /// address2, department head name, info1 to 6, invoice number, postal code, and the phone
        /// and fax pair.
        /// </summary>
        private byte _print_address1_flag;
        public byte print_address1_flag
        {
            get { return _print_address1_flag; }
            set
            {
                if (_print_address1_flag == value) return;
                _print_address1_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_address2_flag;
        public byte print_address2_flag
        {
            get { return _print_address2_flag; }
            set
            {
                if (_print_address2_flag == value) return;
                _print_address2_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_department_head_name_flag;
        public byte print_department_head_name_flag
        {
            get { return _print_department_head_name_flag; }
            set
            {
                if (_print_department_head_name_flag == value) return;
                _print_department_head_name_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info1_flag;
        public byte print_info1_flag
        {
            get { return _print_info1_flag; }
            set
            {
                if (_print_info1_flag == value) return;
                _print_info1_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info2_flag;
        public byte print_info2_flag
        {
            get { return _print_info2_flag; }
            set
            {
                if (_print_info2_flag == value) return;
                _print_info2_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info3_flag;
        public byte print_info3_flag
        {
            get { return _print_info3_flag; }
            set
            {
                if (_print_info3_flag == value) return;
                _print_info3_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info4_flag;
        public byte print_info4_flag
        {
            get { return _print_info4_flag; }
            set
            {
                if (_print_info4_flag == value) return;
                _print_info4_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info5_flag;
        public byte print_info5_flag
        {
            get { return _print_info5_flag; }
            set
            {
                if (_print_info5_flag == value) return;
                _print_info5_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_info6_flag;
        public byte print_info6_flag
        {
            get { return _print_info6_flag; }
            set
            {
                if (_print_info6_flag == value) return;
                _print_info6_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_invoice_number_flag;
        public byte print_invoice_number_flag
        {
            get { return _print_invoice_number_flag; }
            set
            {
                if (_print_invoice_number_flag == value) return;
                _print_invoice_number_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private byte _print_postal_code_flag;
        public byte print_postal_code_flag
        {
            get { return _print_postal_code_flag; }
            set
            {
                if (_print_postal_code_flag == value) return;
                _print_postal_code_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A single flag covers both tell_number and fax_number.
        /// </summary>
        private byte _print_tel_fax_flag;
        public byte print_tel_fax_flag
        {
            get { return _print_tel_fax_flag; }
            set
            {
                if (_print_tel_fax_flag == value) return;
                _print_tel_fax_flag = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _tell_number;
        /// <summary>
        /// 電話番号
        /// </summary>
        public string tell_number
        {
            get { return _tell_number; }
            set
            {
                if (_tell_number == value) return;
                _tell_number = value;
                _IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is an audit value and is not tracked, so assigning it leaves IsChanged as it is.
        /// DateTime == compares ticks and ignores Kind, so the same ticks with a different Kind
        /// return early.
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This audit user ID is likewise not tracked by IsChanged.
        /// </summary>
        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（部門コード：必須入力チェック）
        /// </summary>
        private string DepartmentCdValidation()
        {
            // IsNullOrWhiteSpace treats null, "" and "   " alike, so a code made only of spaces
            // fails.
            if (string.IsNullOrWhiteSpace(this.department_cd))
            {
                // The field label is passed to ShowMessage.GetErrorMessage to build this check's
                // message.
                return ShowMessage.GetErrorMessage(MessageError.E0001, "部門コード");
            }
            // string.Empty signals success; RegistValid removes these entries before returning.
            return string.Empty;
        }

        /// <summary>
        /// バリデーション（部門名：必須入力チェック）
        /// </summary>
        private string DepartmentNameValidation()
        {
            // This is the same rule as the code check, applied to department_name only.
            if (string.IsNullOrWhiteSpace(this.department_name))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "部門名");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // This builds the full message list on each call and reports success only when the
            // list is empty. Nothing is cached, so the result follows the current field values.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Both checks always run. With both fields blank the list holds two messages, code
            // first, then name.
            var rowValidate = new List<string>()
            {
                DepartmentCdValidation(),
                DepartmentNameValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // With a valid code and a blank name, only the name message remains, count 1, so
            // IsRegistValid returns false.
            return rowValidate;
        }
        #endregion
    }
}
