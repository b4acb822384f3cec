/*
 * Holds one supplier staff record as a Prism BindableBase with IDataErrorInfo validation. Edits to
 * the seven text fields and the invalid flag recompute IsChanged: a record without an id counts as
 * changed only while some text field is non-empty, and a record with an id counts as changed on
 * any edit. Every validator returns no error while IsChanged is false; otherwise the indexer and
 * RegistValid apply the same rules: a required code and name, maximum lengths, and format checks
 * through ValidationString. Several setters also raise staff_cd or staff_name, or both, so views
 * query those errors again when a neighbouring field changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace PeldeRel.Models
{
    /// <summary>
    /// サプライヤー担当者情報モデル
    /// </summary>
    public class m_supplier_staffs : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// 無効フラグ
        /// </summary>
        public enum InvalidFlag
        {
            /// <summary>有効</summary>
            Valid = 0,
            /// <summary>無効</summary>
            Invalid = 1,
        }

        #region エラーチェック
        /// <summary>
        /// Always empty: errors are reported only per column through the indexer, never for the
        /// object as a whole.
        /// </summary>
        [JsonIgnore]
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Called with a property name, as WPF binding does for IDataErrorInfo. It dispatches to
        /// the matching validator and returns its message, or an empty string when that field
        /// passes. Names without a case, such as id or supplier_cd, fall to default and return
        /// null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case nameof(staff_cd):
                        result = StaffCdValidation();
                        break;
                    case nameof(staff_name):
                        result = StaffNameValidation();
                        break;
                    case nameof(position):
                        result = PositionValidation();
                        break;
                    case nameof(contact_number):
                        result = ContracctNumberValidation();
                        break;
                    case nameof(mobile_number):
                        result = MobileNumberValidation();
                        break;
                    case nameof(email):
                        result = EmailValidation();
                        break;
                    case nameof(remark):
                        result = RemarkValidation();
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// A null id switches the setters' IsChanged rule to the all-fields-empty test; a non-null
        /// id by itself makes the code and name required.
        /// </summary>
        private int? _id;
        private int? _m_contract_id;
        private int? _m_supplier_id;
        private string _staff_cd;
        private string _staff_name;
        private string _position;
        private string _contact_number;
        private string _mobile_number;
        private string _email;
        private string _remark;
        /// <summary>
        /// Holds InvalidFlag values as a byte; DispInvalidFlag and Status treat 0 as valid and any
        /// other value as invalid.
        /// </summary>
        private byte _invalid_flg;
        private int? _created_user;
        private DateTime? _created_at;
        private int? _updated_user;
        private DateTime? _updated_at;
        private DateTime? _deleted_at;
        /// <summary>
        /// An int rather than a bool; no logic in this class reads it.
        /// </summary>
        private int _is_deleted;
        private string _supplier_cd;
        private string _supplier_name;
        private string _supplier_kana;

        /// <summary>
        /// Not serialized and not part of the IsChanged rule; nothing in this class reads it.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// Starts false, so every validator reports no error until a setter or a caller marks the
        /// record changed.
        /// </summary>
        private bool _IsChanged = false;
        #endregion
        #region プロパティー

        public int? id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }

        public int? m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                {
                    return;
                }
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                {
                    return;
                }
                _m_supplier_id = value;
                RaisePropertyChanged(nameof(m_supplier_id));
            }
        }

        public string staff_cd
        {
            get { return _staff_cd; }
            set
            {
                if (_staff_cd == value)
                {
                    return;
                }
                _staff_cd = value;
                // Starts true and is cleared only when the record has no id and all seven text
                // fields are null or empty. Whitespace such as " " counts as content. Example:
                // with no id, setting remark to "x" gives true, and setting it back to "" with
                // everything else empty gives false. With id 5, the same edits leave true.
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Assigned through the IsChanged property, so a notification goes out only when
                // the flag actually flips.
                IsChanged = isChanged;
                // Raising a property name makes a bound view read that value and its indexer entry
                // again. staff_name's required check depends on this field, so its error is
                // re-read here.
                RaisePropertyChanged(nameof(staff_cd));
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に
            }
        }

        public string staff_name
        {
            get { return _staff_name; }
            set
            {
                if (_staff_name == value)
                {
                    return;
                }
                _staff_name = value;
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                // Mirrors the staff_cd setter: the code's required check depends on the name, so
                // staff_cd is raised here.
                RaisePropertyChanged(nameof(staff_name));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }
        }

        public string position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                {
                    return;
                }
                _position = value;
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                // Both required fields are raised because a new value here can create or clear
                // their blank errors. On a record without an id, typing a position makes a blank
                // code and a blank name required.
                RaisePropertyChanged(nameof(position));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }

        }

        public string contact_number
        {
            get { return _contact_number; }
            set
            {
                if (_contact_number == value)
                {
                    return;
                }
                _contact_number = value;
                // Each setter carries its own copy of this seven-field test, so the rule changes
                // only where every copy changes.
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                RaisePropertyChanged(nameof(contact_number));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }
        }

        public string mobile_number
        {
            get { return _mobile_number; }
            set
            {
                if (_mobile_number == value)
                {
                    return;
                }
                _mobile_number = value;
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                RaisePropertyChanged(nameof(mobile_number));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に
            }
        }

        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value)
                {
                    return;
                }
                _email = value;
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                RaisePropertyChanged(nameof(email));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に
            }
        }

        public string remark
        {
            get { return _remark; }
            set
            {
                if (_remark == value)
                {
                    return;
                }
                _remark = value;
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                RaisePropertyChanged(nameof(remark));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }

        }

        /// <summary>
        /// A byte driven by the same IsChanged logic as the text fields.
        /// </summary>
        public byte invalid_flag
        {
            get { return _invalid_flg; }
            set
            {
                if (_invalid_flg == value)
                {
                    return;
                }
                _invalid_flg = value;
                // The flag itself is not in the test, so toggling it on a blank record with no id
                // leaves IsChanged false and the record still passes validation.
                bool isChanged = true;
                if (id == null)
                {
                    if (staff_name == "" || staff_name == null)
                    {
                        if (staff_cd == "" || staff_cd == null)
                        {
                            if (position == "" || position == null)
                            {
                                if (contact_number == "" || contact_number == null)
                                {
                                    if (mobile_number == "" || mobile_number == null)
                                    {
                                        if (email == "" || email == null)
                                        {
                                            if (remark == "" || remark == null)
                                            {
                                                isChanged = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                IsChanged = isChanged;
                RaisePropertyChanged(nameof(invalid_flag));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に
                RaisePropertyChanged(nameof(staff_name)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }

        }

        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                {
                    return;
                }
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value)
                {
                    return;
                }
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                {
                    return;
                }
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                {
                    return;
                }
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                {
                    return;
                }
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }

        public int is_deleted
        {
            get { return _is_deleted; }
            set
            {
                if (_is_deleted == value)
                {
                    return;
                }
                _is_deleted = value;
                RaisePropertyChanged(nameof(is_deleted));
            }
        }

        /// <summary>
        /// Not part of the IsChanged test and has no indexer case, so it never reports an error.
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value)
                {
                    return;
                }
                _supplier_cd = value;
                RaisePropertyChanged(nameof(supplier_cd));
            }
        }

        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                {
                    return;
                }
                _supplier_name = value;
                // Only staff_cd is raised alongside, so a view re-reads the code's error when the
                // supplier name changes; supplier_name itself is neither validated nor part of
                // IsChanged.
                RaisePropertyChanged(nameof(supplier_name));
                RaisePropertyChanged(nameof(staff_cd)); // バリデーションエラ―画面上に残っていても再表示しない為に

            }
        }

        public string supplier_kana
        {
            get { return _supplier_kana; }
            set
            {
                if (_supplier_kana == value)
                {
                    return;
                }
                _supplier_kana = value;
                RaisePropertyChanged(nameof(supplier_kana));
            }
        }

        /// <summary>
        /// Returns "レ" for any invalid_flag other than 0, for example 1 or 2, and an empty string
        /// for 0. It is computed on each read, excluded from JSON, and no setter raises a
        /// notification under its name.
        /// </summary>
        [JsonIgnore]
        public string DispInvalidFlag
        {
            get
            {
                if (this.invalid_flag != (int)InvalidFlag.Valid)
                {
                    return "レ";
                }
                return string.Empty;
            }
        }

        [JsonIgnore]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                {
                    return;
                }
                _IsChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Computed on each read: "有効" only for 0 and "無効" for every other value. It has no
        /// JsonIgnore, so Json.NET writes it when serializing; on reading it is skipped because it
        /// has no setter.
        /// </summary>
        public string Status
        {
            get
            {
                if (this.invalid_flag == (int)InvalidFlag.Valid)
                {
                    return "有効";
                }
                return "無効";
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// True only when RegistValid returns an empty list; each call runs all seven validators
        /// afresh.
        /// </summary>
        public bool IsRegistValid()
        {
            var list = this.RegistValid();
            if (list.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the validators in a fixed order (code, name, position, contact, mobile, email,
        /// remark), so messages come back in that order with passing fields removed.
        /// </summary>
        public List<string> RegistValid()
        {
            List<string> lstError = new List<string>();
            lstError.Add(this.StaffCdValidation());
            lstError.Add(this.StaffNameValidation());
            lstError.Add(this.PositionValidation());
            lstError.Add(this.ContracctNumberValidation());
            lstError.Add(this.MobileNumberValidation());
            lstError.Add(this.EmailValidation());
            lstError.Add(this.RemarkValidation());
            // Drops the empty strings that passing validators return. With IsChanged false, all
            // seven are empty and the list ends with zero entries.
            lstError.RemoveAll(s => s == string.Empty);
            return lstError;
        }

        /// <summary>
        /// Public, unlike the other validators. The rules run in order. A blank code is required
        /// when the record has an id or any text field has content. A code over 20 characters fails
        /// with E0047. ValidationString.IsAlphaNumChar then decides the character check, failing
        /// with E0038 and the 半角英数字 label. Example: "AB-12" has 5 characters, so it passes the
        /// length check and goes to the character check.
        /// </summary>
        public string StaffCdValidation()
        {
            string itemName = "担当者コード";
            string searchString = this.staff_cd;
            // Checked first, so an unchanged record skips every rule below, including the required
            // check.
            if (this.IsChanged == false) { return string.Empty; }

            if (string.IsNullOrWhiteSpace(searchString))
            {
                // Also true when staff_cd itself is whitespace such as " ", since that is neither
                // null nor empty. On a record without an id where only an email has been entered,
                // a null code is reported as required here. The name validator uses this same
                // test.
                if (this.id != null
                    || (this.staff_name != ""
                      && this.staff_name != null)
                      || (this.staff_cd != ""
                      && this.staff_cd != null)
                      || (this.position != ""
                      && this.position != null)
                      || (this.contact_number != ""
                      && this.contact_number != null)
                      || (this.mobile_number != ""
                      && this.mobile_number != null)
                      || (this.email != ""
                      && this.email != null)
                      || (this.remark != ""
                      && this.remark != null))
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, itemName);
                }
            }
            // Length counts UTF-16 characters, so a code of 20 full-width characters passes here
            // and goes on to the character check.
            if (searchString.Length > 20)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
            }
            // Reached only for a non-blank code of at most 20 characters.
            if (!ValidationString.IsAlphaNumChar(searchString))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { itemName, "半角英数字" });
            }
            return string.Empty;
        }

        /// <summary>
        /// Same required rule as the code, then a 40-character limit; no format check follows, so
        /// any characters pass.
        /// </summary>
        private string StaffNameValidation()
        {
            string itemName = "担当者名";
            string searchString = this.staff_name;
            if (this.IsChanged == false) { return string.Empty; }

            if (string.IsNullOrWhiteSpace(searchString))
            {
                if (this.id != null
                    || (this.staff_name != ""
                      && this.staff_name != null)
                      || (this.staff_cd != ""
                      && this.staff_cd != null)
                      || (this.position != ""
                      && this.position != null)
                      || (this.contact_number != ""
                      && this.contact_number != null)
                      || (this.mobile_number != ""
                      && this.mobile_number != null)
                      || (this.email != ""
                      && this.email != null)
                      || (this.remark != ""
                      && this.remark != null))
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, itemName);
                }
            }
            if (searchString.Length > 40)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
            }

            return string.Empty;
        }

        /// <summary>
        /// Optional: null or whitespace passes, and a value over 20 characters fails with E0047
        /// under the label held in itemName.
        /// </summary>
        private string PositionValidation()
        {
            string itemName = "郵便番号";
            string searchString = this.position;
            if (this.IsChanged == false) { return string.Empty; }

            if (!string.IsNullOrWhiteSpace(searchString) && searchString.Length > 20)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Optional contact number: at most 16 characters, then a format check by
        /// ValidationString.IsPhoneNumber that fails with E0069.
        /// </summary>
        private string ContracctNumberValidation()
        {
            string itemName = "連絡先";
            string searchString = this.contact_number;
            if (this.IsChanged == false) { return string.Empty; }

            // Only null skips the checks. An empty or whitespace string still goes through the
            // 16-character limit and then IsPhoneNumber, whereas the mobile and email validators
            // skip blank values.
            if (searchString == null)
            {
                return string.Empty;
            }
            else
            {
                // Length is tested before format, so a 17-character value reports E0047 even if
                // its format would also fail.
                if (searchString.Length > 16)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
                }
                else
                {
                    if (!ValidationString.IsPhoneNumber(searchString))
                    {
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0069, itemName);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Skips blank values entirely; otherwise allows 16 characters at most, then applies
        /// ValidationString.IsMobilePhoneNumber, failing with E0069.
        /// </summary>
        private string MobileNumberValidation()
        {
            string itemName = "携帯電話";
            string searchString = this.mobile_number;
            if (this.IsChanged == false) { return string.Empty; }

            if (!string.IsNullOrWhiteSpace(searchString))
            {
                if (searchString.Length > 16)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
                }
                else
                {
                    if (!ValidationString.IsMobilePhoneNumber(searchString))
                    {
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0069, itemName);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Skips blank values; otherwise allows up to 256 characters, then ValidationString.IsMail
        /// decides the format, failing with E0069.
        /// </summary>
        private string EmailValidation()
        {
            string itemName = "Email";
            string searchString = this.email;
            if (this.IsChanged == false) { return string.Empty; }

            if (!string.IsNullOrWhiteSpace(searchString))
            {
                if (searchString.Length > 256)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
                }
                else
                {
                    if (!ValidationString.IsMail(searchString))
                    {
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0069, itemName);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only a length cap: a blank remark passes, and one of 4001 characters or more fails with
        /// E0047, labelled with the literal remark.
        /// </summary>
        private string RemarkValidation()
        {
            string itemName = "remark";
            string searchString = this.remark;
            if (this.IsChanged == false) { return string.Empty; }

            if (!string.IsNullOrWhiteSpace(searchString) && searchString.Length > 4000)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, itemName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Set by the field setters and open to callers; it raises a notification only when the
        /// value flips. Setting it to false makes every validator report no error until a setter
        /// sets it again.
        /// </summary>
        [JsonIgnore]
        public bool IsChanged
        {
            get
            {
                return this._IsChanged;
            }

            set
            {
                if (this._IsChanged == value)
                {
                    return;
                }
                this._IsChanged = value;
                this.RaisePropertyChanged(nameof(IsChanged));
            }
        }
        #endregion


    }


}
