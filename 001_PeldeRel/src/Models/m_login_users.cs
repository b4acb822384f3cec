/*
 * Holds one login user's account data as a bindable model and validates it for the screens that
 * edit it. Each notifying property's setter stores only a changed value and raises
 * PropertyChanged. The password and secret-question setters also raise it for the fields whose
 * checks read them, so WPF calls the IDataErrorInfo indexer again for those fields. The same
 * private validators feed that indexer and three list checks used at different steps: SendValid
 * for the login ID, ChangeValid for a password change, and RegistValid for user registration. The
 * byte permission fields are read against the ReadWrite and Read values of the nested Permission
 * enum.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet.Messaging;
#pragma warning disable 1591
namespace PeldeRel.Models
{
    /// <summary>
    /// IsChanged is set to true only by the setters of the password, staff and secret
    /// question/answer fields, and it is never set back to false in this class, so a caller must
    /// reset it after loading or saving.
    /// </summary>
    public class m_login_users : BindableBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// 権限（1:読み書き、2:読み取りのみ）
        /// </summary>
        public enum Permission
        {
            /// <summary>権限なし</summary>
            None = 0,
            /// <summary>読み書き</summary>
            ReadWrite = 1,
            /// <summary>読み取りのみ</summary>
            Read = 2,
        }

        private int _id;

        private int _m_contract_id;

        private string _login_id;

        /// <summary>
        /// Current password. The validators require it only when a new password is entered or a
        /// secret question is chosen.
        /// </summary>
        private string _password_old;

        private string _password;

        /// <summary>
        /// Confirmation value, which must equal _password exactly.
        /// </summary>
        private string _password_check;

        private int? _own_company_staff_id;

        private string _staff_cd;

        private string _staff_name;

        private string _login_user_name;

        /// <summary>
        /// Secret question choice. Every check below treats both null and 0 as "none chosen".
        /// </summary>
        private byte? _secret_question_1;

        private string _secret_answer_1;

        private byte? _secret_question_2;

        private string _secret_answer_2;

        private byte? _secret_question_3;

        private string _secret_answer_3;

        private DateTime? _lasted_login_time;

        private string _wrk_password;

        private DateTime? _wrk_password_limit;

        /// <summary>
        /// Permission fields hold Permission values as bytes: 1 is read/write and 2 is read only.
        /// Any other value, including null, grants nothing in HasReadPermission and
        /// HasWritePermission.
        /// </summary>
        private byte? _project_management_permission;

        private byte? _cost_item_permission;

        private byte? _order_management_permission;

        private byte? _purchase_management_permission;

        private byte? _bill_closing_deposit_mng_permission;

        private byte? _pay_closing_withdrawal_mng_permission;

        private byte? _account_setting_permission;

        private byte? _own_company_setting_1_permission;

        private byte? _own_company_setting_2_permission;

        private byte? _budget_setting_permission;

        private byte? _name_setting_permission;

        private byte? _system_setting_permission;

        private byte? _budget_type;

        private int? _budget_id;

        private int? _created_user;

        private DateTime? _created_at;

        private int? _updated_user;

        private DateTime? _updated_at;

        private DateTime? _deleted_at;

        /// <summary>
        /// Backing field for IsChanged, which starts false.
        /// </summary>
        private bool _IsChanged;

        /// <summary>
        /// Always reports no object-level error. All messages come per property through the indexer
        /// below.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// WPF calls this with a bound property's name, and a non-empty string marks that field
        /// invalid. The validators return string.Empty when the value passes. Names not listed
        /// here, such as staff_name, get null, which binding also reads as no error.
        /// </summary>
        public string this[string columnName] => columnName switch
        {
            "staff_cd" => StaffCdValidation(),
            "login_id" => LoginIdValidation(),
            "password_old" => OldPasswordValidation(),
            "password" => PasswordValidation(),
            "password_check" => CheckPasswordValidation(),
            "secret_question_1" => SecretQuestion1Validation(),
            "secret_answer_1" => SecretAnswer1Validation(),
            "secret_question_2" => SecretQuestion2Validation(),
            "secret_answer_2" => SecretAnswer2Validation(),
            "secret_question_3" => SecretQuestion3Validation(),
            "secret_answer_3" => SecretAnswer3Validation(),
            _ => null
        };

        /// <summary>
        /// 送信可能か判断
        /// </summary>
        /// <returns>送信可能時true</returns>
        public bool IsSendValid()
        {
            // Valid only when every check in SendValid returned an empty message.
            var error = SendValid();
            return error.Count == 0;
        }

        /// <summary>
        /// 送信時に検証する項目
        /// </summary>
        /// <returns>送信可否判定リスト</returns>
        public List<string> SendValid()
        {
            // Only the login ID is checked before sending, so a blank password or question does
            // not block this step.
            var list = new List<string>()
            {
                LoginIdValidation(),
            };
            // Removes passed checks, which return string.Empty, so the count equals the number of
            // failing fields. For example, a 41-character login ID leaves one message.
            list.RemoveAll(s => s == string.Empty);
            return list;
        }

        /// <summary>
        /// 変更可能か判断
        /// </summary>
        /// <returns>変更可能時true</returns>
        public bool IsChangeValid()
        {
            var error = ChangeValid();
            return error.Count == 0;
        }

        /// <summary>
        /// ユーザー情報を登録可能か判断
        /// </summary>
        /// <returns>変更可能時true</returns>
        public List<string> ChangeValid()
        {
            // A password change checks only the new password and its confirmation. The current
            // password and secret questions are not in this list, though the indexer still shows
            // their errors on screen.
            var list = new List<string>()
            {
                PasswordValidation(),
                CheckPasswordValidation()
            };

            // Passed checks return string.Empty and are removed, leaving one message per failing
            // field in the order listed.
            list.RemoveAll(s => s == string.Empty);
            return list;
        }


        /// <summary>
        /// ユーザー登録時に検証する項目
        /// </summary>
        /// <returns>送信可否判定リスト</returns>
        public bool IsRegistValid()
        {
            // True only when RegistValid finds no failing field.
            var error = RegistValid();
            return error.Count == 0;
        }

        /// <summary>
        /// ユーザー登録時に検証する項目
        /// </summary>
        /// <returns>送信可否判定リスト</returns>
        public List<string> RegistValid()
        {
            // Registration runs every check except the login ID. PasswordValidation and
            // CheckPasswordValidation treat a blank value as an error, so a password and a
            // matching confirmation are always required here. The current password and secret
            // questions become required only through the cross-field rules in their own
            // validators.
            var list = new List<string>()
            {
                StaffCdValidation(),
                OldPasswordValidation(),
                PasswordValidation(),
                CheckPasswordValidation(),
                SecretQuestion1Validation(),
                SecretAnswer1Validation(),
                SecretQuestion2Validation(),
                SecretAnswer2Validation(),
                SecretQuestion3Validation(),
                SecretAnswer3Validation()
            };

            // Each validator returns at most one message, so at most ten entries remain after the
            // empty ones are removed.
            list.RemoveAll(s => s == string.Empty);
            return list;
        }


        /// <summary>
        /// ログインIDのチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string LoginIdValidation()
        {
            var colName = "ログインID";
            // Whitespace-only input counts as empty, so "  " fails as a missing value rather than
            // reaching the length check.
            if (string.IsNullOrWhiteSpace(login_id))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
            }
            else if (login_id.Length > 40)
            {
                // Length counts UTF-16 chars, so 40 characters pass and 41 fail.
                return ShowMessage.GetErrorMessage(MessageError.E0047, colName);
            }
            return string.Empty;
        }

        /// <summary>
        /// 担当者コードのチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string StaffCdValidation()
        {
            var colName = "担当者コード";
            // Staff code is optional. A blank value passes, and only a filled value goes to the
            // length check with bounds 1 and 20.
            if (!string.IsNullOrWhiteSpace(staff_cd) && !ValidationString.ChkLength(staff_cd, 1, 20))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0045, colName, "1", "20文字の文字列");
            }
            return string.Empty;
        }

        /// <summary>
        /// 今のパスワードのチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string OldPasswordValidation()
        {
            var colName = "今のパスワード";
            // The current password becomes required once a new password is typed.
            if (!string.IsNullOrWhiteSpace(password) && string.IsNullOrWhiteSpace(password_old))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
            }

            // && binds tighter than ||, so a question counts as chosen only when it is both
            // non-null and nonzero. Any chosen question also makes the current password required.
            // For example, secret_question_2 = 3 with password_old blank gives the required
            // message.
            if (secret_question_1 is not null && secret_question_1 != 0 || secret_question_2 is not null && secret_question_2 != 0 || secret_question_3 is not null && secret_question_3 != 0)
            {
                if (string.IsNullOrWhiteSpace(password_old))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
                }
            }

            // Format is checked only for a filled value. This failure returns information message
            // I0007 rather than an error message. The required checks above run first, so a blank
            // value that is required never reaches this check.
            if (!string.IsNullOrWhiteSpace(password_old) && !ValidationString.IsPassword(password_old))
            {
                return ShowMessage.GetInfoMessage(MessageInformation.I0007);
            }

            return string.Empty;
        }

        /// <summary>
        /// 新しいパスワードのチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string PasswordValidation()
        {
            var colName = "パスワード";

            // When the confirmation is filled but the new password is blank, the message names the
            // field as the new password rather than using colName.
            if (!string.IsNullOrWhiteSpace(password_check) && string.IsNullOrWhiteSpace(password))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "新しいパスワード");
            }

            // Likewise, a typed current password with a blank new password asks for the new one
            // under the same label.
            if (!string.IsNullOrWhiteSpace(password_old) && string.IsNullOrWhiteSpace(password))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "新しいパスワード");
            }

            // When all three are blank, the message uses the plain label. A blank password is an
            // error in every case, so any list that runs this check needs a password.
            if (string.IsNullOrWhiteSpace(password))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
            }
            else if (password.Length > 256)
            {
                // Over 256 characters fails before the format check. For example, a 300-character
                // value gets E0047, never I0007.
                return ShowMessage.GetErrorMessage(MessageError.E0047, colName);
            }
            else if (!string.IsNullOrWhiteSpace(password) && !ValidationString.IsPassword(password))
            {
                // Returns the same information message as the current-password format check.
                return ShowMessage.GetInfoMessage(MessageInformation.I0007);
            }
            return string.Empty;
        }

        /// <summary>
        /// 確認用パスワードのチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string CheckPasswordValidation()
        {
            var colName = "確認用パスワード";
            // A blank confirmation is reported as missing before the comparison runs.
            if (string.IsNullOrWhiteSpace(password_check))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
            }
            else if (password != password_check)
            {
                // string != is an ordinal, case-sensitive comparison, so "Abc" against "abc", or a
                // trailing space, counts as a mismatch. E0032 takes no field name.
                return ShowMessage.GetErrorMessage(MessageError.E0032);
            }

            return string.Empty;
        }

        /// <summary>
        /// 秘密の質問1のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretQuestion1Validation()
        {
            // Question 1 is required once its answer is typed or question 2 or 3 is chosen.
            // Together with the matching rules for questions 2 and 3, choosing any one question
            // requires all three. For example, choosing only question 3 flags both questions 1 and
            // 2.
            if (!string.IsNullOrWhiteSpace(secret_answer_1) || secret_question_2 is not null && secret_question_2 != 0 || secret_question_3 is not null && secret_question_3 != 0)
            {
                if (secret_question_1 is null || secret_question_1 == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0003, "秘密の質問1");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 秘密の答え1のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretAnswer1Validation()
        {
            var colName = "秘密の答え1";

            // The answer is checked only for a chosen question, and null or 0 skips every check.
            // An answer typed without a question is therefore caught by SecretQuestion1Validation
            // instead.
            if (secret_question_1 is not null)
            {
                if (secret_question_1 != 0)
                {
                    if (string.IsNullOrWhiteSpace(secret_answer_1))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
                    }
                    else if (!ValidationString.ChkLength(secret_answer_1, 1, 50))
                    {
                        // Length bounds 1 to 50 go to ValidationString.ChkLength, and the same
                        // bounds appear in the message arguments.
                        return ShowMessage.GetErrorMessage(MessageError.E0045, colName, "1", "50文字の文字列");
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 秘密の質問2のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretQuestion2Validation()
        {
            // Same rule as question 1 with the roles shifted: question 2 is required when answer 2
            // is typed or question 1 or 3 is chosen.
            if (!string.IsNullOrWhiteSpace(secret_answer_2) || (secret_question_1 is not null && secret_question_1 != 0 || secret_question_3 is not null && secret_question_3 != 0))
            {
                if (secret_question_2 is null || secret_question_2 == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0003, "秘密の質問2");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 秘密の答え2のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretAnswer2Validation()
        {
            var colName = "秘密の答え2";

            // Same checks as answer 1, applied to question 2 and answer 2.
            if (secret_question_2 is not null)
            {
                if (secret_question_2 != 0)
                {
                    if (string.IsNullOrWhiteSpace(secret_answer_2))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
                    }
                    else if (!ValidationString.ChkLength(secret_answer_2, 1, 50))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0045, colName, "1", "50文字の文字列");
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 秘密の質問3のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretQuestion3Validation()
        {
            // Question 3 is required when answer 3 is typed or question 1 or 2 is chosen.
            if (!string.IsNullOrWhiteSpace(secret_answer_3) || (secret_question_1 is not null && secret_question_1 != 0 || secret_question_2 is not null && secret_question_2 != 0))
            {
                if (secret_question_3 is null || secret_question_3 == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0003, "秘密の質問3");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 秘密の答え3のチェック
        /// </summary>
        /// <returns>結果メッセージ</returns>
        private string SecretAnswer3Validation()
        {
            var colName = "秘密の答え3";

            // Same checks as answer 1, applied to the third pair.
            if (secret_question_3 is not null)
            {
                if (secret_question_3 != 0)
                {
                    if (string.IsNullOrWhiteSpace(secret_answer_3))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0001, colName);
                    }
                    else if (!ValidationString.ChkLength(secret_answer_3, 1, 50))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0045, colName, "1", "50文字の文字列");
                    }
                }
            }

            return string.Empty;
        }

        public int id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                // The setter compares first, so assigning an equal value raises no
                // PropertyChanged. Every notifying property below repeats this pattern.
                RaisePropertyChanged(nameof(id));
            }
        }

        public int m_contract_id
        {
            get => _m_contract_id;
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        public string login_id
        {
            get => _login_id;
            set
            {
                if (_login_id == value)
                    return;
                _login_id = value;
                RaisePropertyChanged(nameof(login_id));
            }
        }

        public string password_old
        {
            get => _password_old;
            set
            {
                if (_password_old == value)
                    return;
                _password_old = value;
                // Marks the user as edited.
                IsChanged = true;
                RaisePropertyChanged(nameof(password_old));
                // Re-notifies password because PasswordValidation reads password_old, so that
                // field's error updates when this one changes.
                RaisePropertyChanged(nameof(password));
            }
        }

        public string password
        {
            get => _password;
            set
            {
                if (_password == value)
                    return;
                _password = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(password));
                // OldPasswordValidation and CheckPasswordValidation both read password, so their
                // fields are re-notified to refresh their errors.
                RaisePropertyChanged(nameof(password_old));
                RaisePropertyChanged(nameof(password_check));
            }
        }

        public string password_check
        {
            get => _password_check;
            set
            {
                if (_password_check == value)
                    return;
                _password_check = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(password_check));
                // PasswordValidation reads password_check, so the new-password field is
                // re-validated.
                RaisePropertyChanged(nameof(password));
            }
        }

        public int? own_company_staff_id
        {
            get => _own_company_staff_id;
            set
            {
                if (_own_company_staff_id == value)
                    return;
                _own_company_staff_id = value;
                // Counts as a user edit. By contrast, the staff_name and login_user_name setters
                // below do not set IsChanged.
                IsChanged = true;
                RaisePropertyChanged(nameof(own_company_staff_id));
            }
        }

        public string staff_cd
        {
            get => _staff_cd;
            set
            {
                if (_staff_cd == value)
                    return;
                _staff_cd = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(staff_cd));
            }
        }

        public string staff_name
        {
            get => _staff_name;
            set
            {
                if (_staff_name == value)
                    return;
                _staff_name = value;
                RaisePropertyChanged(nameof(staff_name));
            }
        }

        public string login_user_name
        {
            get => _login_user_name;
            set
            {
                if (_login_user_name == value)
                    return;
                _login_user_name = value;
                RaisePropertyChanged(nameof(login_user_name));
            }
        }

        public byte? secret_question_1
        {
            get => _secret_question_1;
            set
            {
                if (_secret_question_1 == value)
                    return;
                _secret_question_1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_question_1));
                // The current password, answer 1 and the other two questions all read question 1
                // in their checks, so each is re-notified.
                RaisePropertyChanged(nameof(password_old));
                RaisePropertyChanged(nameof(secret_answer_1));
                RaisePropertyChanged(nameof(secret_question_2));
                RaisePropertyChanged(nameof(secret_question_3));
            }
        }

        public string secret_answer_1
        {
            get => _secret_answer_1;
            set
            {
                if (_secret_answer_1 == value)
                    return;
                _secret_answer_1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_answer_1));
                // Only SecretQuestion1Validation reads answer 1. Questions 2 and 3 are re-notified
                // as well, which just re-runs their checks.
                RaisePropertyChanged(nameof(secret_question_1));
                RaisePropertyChanged(nameof(secret_question_2));
                RaisePropertyChanged(nameof(secret_question_3));
            }
        }

        public byte? secret_question_2
        {
            get => _secret_question_2;
            set
            {
                if (_secret_question_2 == value)
                    return;
                _secret_question_2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_question_2));
                // Same fan-out as question 1: the current password, the other two questions and
                // answer 2 all read this value in their checks.
                RaisePropertyChanged(nameof(password_old));
                RaisePropertyChanged(nameof(secret_question_1));
                RaisePropertyChanged(nameof(secret_answer_2));
                RaisePropertyChanged(nameof(secret_question_3));
            }
        }

        public string secret_answer_2
        {
            get => _secret_answer_2;
            set
            {
                if (_secret_answer_2 == value)
                    return;
                _secret_answer_2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_answer_2));
                RaisePropertyChanged(nameof(secret_question_1));
                RaisePropertyChanged(nameof(secret_question_2));
                RaisePropertyChanged(nameof(secret_question_3));
            }
        }

        public byte? secret_question_3
        {
            get => _secret_question_3;
            set
            {
                if (_secret_question_3 == value)
                    return;
                _secret_question_3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_question_3));
                // The current password, questions 1 and 2, and answer 3 all read question 3, so
                // each is re-notified here.
                RaisePropertyChanged(nameof(password_old));
                RaisePropertyChanged(nameof(secret_question_1));
                RaisePropertyChanged(nameof(secret_question_2));
                RaisePropertyChanged(nameof(secret_answer_3));
            }
        }

        public string secret_answer_3
        {
            get => _secret_answer_3;
            set
            {
                if (_secret_answer_3 == value)
                    return;
                _secret_answer_3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(secret_answer_3));
                RaisePropertyChanged(nameof(secret_question_1));
                RaisePropertyChanged(nameof(secret_question_2));
                RaisePropertyChanged(nameof(secret_question_3));
            }
        }

        public DateTime? lasted_login_time
        {
            get => _lasted_login_time;
            set
            {
                if (_lasted_login_time == value)
                    return;
                _lasted_login_time = value;
                RaisePropertyChanged(nameof(lasted_login_time));
            }
        }

        public string wrk_password
        {
            get => _wrk_password;
            set
            {
                if (_wrk_password == value)
                    return;
                _wrk_password = value;
                RaisePropertyChanged(nameof(wrk_password));
            }
        }

        public DateTime? wrk_password_limit
        {
            get => _wrk_password_limit;
            set
            {
                if (_wrk_password_limit == value)
                    return;
                _wrk_password_limit = value;
                RaisePropertyChanged(nameof(wrk_password_limit));
            }
        }

        /// <summary>
        /// Unlike the other nullable fields, status starts at 0 rather than null.
        /// </summary>
        private byte? _status = 0;
        public byte? status
        {
            get => _status;
            set
            {
                if (_status == value)
                    return;
                _status = value;
                RaisePropertyChanged(nameof(status));
            }
        }
        public byte? project_management_permission
        {
            get => _project_management_permission;
            set
            {
                if (_project_management_permission == value)
                    return;
                _project_management_permission = value;
                RaisePropertyChanged(nameof(project_management_permission));
            }
        }

        public byte? cost_item_permission
        {
            get => _cost_item_permission;
            set
            {
                if (_cost_item_permission == value)
                    return;
                _cost_item_permission = value;
                RaisePropertyChanged(nameof(cost_item_permission));
            }
        }

        public byte? order_management_permission
        {
            get => _order_management_permission;
            set
            {
                if (_order_management_permission == value)
                    return;
                _order_management_permission = value;
                RaisePropertyChanged(nameof(order_management_permission));
            }
        }

        public byte? purchase_management_permission
        {
            get => _purchase_management_permission;
            set
            {
                if (_purchase_management_permission == value)
                    return;
                _purchase_management_permission = value;
                RaisePropertyChanged(nameof(purchase_management_permission));
            }
        }

        public byte? bill_closing_deposit_mng_permission
        {
            get => _bill_closing_deposit_mng_permission;
            set
            {
                if (_bill_closing_deposit_mng_permission == value)
                    return;
                _bill_closing_deposit_mng_permission = value;
                RaisePropertyChanged(nameof(bill_closing_deposit_mng_permission));
            }
        }

        public byte? pay_closing_withdrawal_mng_permission
        {
            get => _pay_closing_withdrawal_mng_permission;
            set
            {
                if (_pay_closing_withdrawal_mng_permission == value)
                    return;
                _pay_closing_withdrawal_mng_permission = value;
                RaisePropertyChanged(nameof(pay_closing_withdrawal_mng_permission));
            }
        }

        public byte? account_setting_permission
        {
            get => _account_setting_permission;
            set
            {
                if (_account_setting_permission == value)
                    return;
                _account_setting_permission = value;
                RaisePropertyChanged(nameof(account_setting_permission));
            }
        }

        public byte? own_company_setting_1_permission
        {
            get => _own_company_setting_1_permission;
            set
            {
                if (_own_company_setting_1_permission == value)
                    return;
                _own_company_setting_1_permission = value;
                RaisePropertyChanged(nameof(own_company_setting_1_permission));
            }
        }

        public byte? own_company_setting_2_permission
        {
            get => _own_company_setting_2_permission;
            set
            {
                if (_own_company_setting_2_permission == value)
                    return;
                _own_company_setting_2_permission = value;
                RaisePropertyChanged(nameof(own_company_setting_2_permission));
            }
        }

        public byte? budget_setting_permission
        {
            get => _budget_setting_permission;
            set
            {
                if (_budget_setting_permission == value)
                    return;
                _budget_setting_permission = value;
                RaisePropertyChanged(nameof(budget_setting_permission));
            }
        }

        public byte? name_setting_permission
        {
            get => _name_setting_permission;
            set
            {
                if (_name_setting_permission == value)
                    return;
                _name_setting_permission = value;
                RaisePropertyChanged(nameof(name_setting_permission));
            }
        }

        public byte? system_setting_permission
        {
            get => _system_setting_permission;
            set
            {
                if (_system_setting_permission == value)
                    return;
                _system_setting_permission = value;
                RaisePropertyChanged(nameof(system_setting_permission));
            }
        }

        public byte? budget_type
        {
            get => _budget_type;
            set
            {
                if (_budget_type == value)
                    return;
                _budget_type = value;
                RaisePropertyChanged(nameof(budget_type));
            }
        }

        public int? budget_id
        {
            get => _budget_id;
            set
            {
                if (_budget_id == value)
                    return;
                _budget_id = value;
                RaisePropertyChanged(nameof(budget_id));
            }
        }

        public int? created_user
        {
            get => _created_user;
            set
            {
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        public DateTime? created_at
        {
            get => _created_at;
            set
            {
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        public int? updated_user
        {
            get => _updated_user;
            set
            {
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        public DateTime? updated_at
        {
            get => _updated_at;
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        public DateTime? deleted_at
        {
            get => _deleted_at;
            set
            {
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }

        /// <summary>
        /// Set to true by the edit setters above and never cleared in this class, so only a caller
        /// can reset it to false.
        /// </summary>
        public bool IsChanged
        {
            get => _IsChanged;
            set
            {
                if (_IsChanged == value)
                    return;
                _IsChanged = value;
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Related records are plain auto-properties that raise no change notification, so
        /// replacing one does not refresh bound views.
        /// </summary>
        public List<s_loging_users> s_loging_users { get; set; }
        public m_contracts m_contract { get; set; }
        public m_licenses m_license { get; set; }
        public m_own_companies m_own_company { get; set; }
        public m_option_settings m_option_setting { get; set; }
        public List<m_versions> m_versions { get; set; }
        public m_plans m_plan { get; set; }
        public m_system_settings m_system_setting { get; set; }
        public List<m_login_user_connections> m_login_user_connections { get; set; }

        public List<m_screen_permissions> m_screen_permissions { get; set; } // ユーザーごとの画面権限情報
        public StorageVolume StorageVolume { get; set; }

        /// <summary>
        /// 権限チェック処理（読み込み可能か確認）
        /// </summary>
        /// <param name="permission"></param>
        /// <returns></returns>
        private bool HasReadPermission(byte? permission)
        {
            // The byte? is lifted to int?, so null compares false and grants no access. Values 1
            // and 2 allow reading, while 0 or any other value, such as 3, does not.
            if ((int?)permission == (int)Permission.ReadWrite || (int?)permission == (int)Permission.Read)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 権限チェック処理（書き込み可能か確認）
        /// </summary>
        /// <param name="permission"></param>
        /// <returns></returns>
        private bool HasWritePermission(byte? permission)
        {
            // Only 1 allows writing, so the read-only value 2 returns false here.
            if ((int?)permission == (int)Permission.ReadWrite)
            {
                return true;
            }

            return false;
        }

        // 以下は指標ごとに権限チェックを行うメソッドを記載する
        public bool HasReadProjectManagementPermission => HasReadPermission(project_management_permission);

        /// <summary>
        /// Read and write helpers exist here only for project management and order management. The
        /// other permission fields have no helper in this class.
        /// </summary>
        public bool HasWriteProjectManagementPermission => HasWritePermission(project_management_permission);

        public bool HasReadOrderManagementPermission => HasReadPermission(order_management_permission);

        public bool HasWriteOrderManagementPermission => HasWritePermission(order_management_permission);
    }
}
