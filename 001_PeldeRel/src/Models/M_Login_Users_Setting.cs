/*
 * Holds one login user's settings record as a Prism bindable model and validates the fields a user
 * can edit: staff code, the three password fields and three secret question/answer pairs. A
 * binding engine asks the IDataErrorInfo indexer for one property's error, and the indexer hands
 * off to a per-field validation method that returns a message or string.Empty. RegistValid runs
 * most of the same methods together, and IsRegistValid reduces their result to a yes/no. The
 * password fields validate against one another, and so do the secret fields, so their setters
 * raise PropertyChanged for related names and the binding asks again for those errors. Editable
 * setters also set IsChanged, while the remaining properties only notify and the linked records at
 * the end are plain auto-properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Prism.Mvvm;

namespace PeldeRel.Models
{
    /// <summary>
    /// No error is cached; each indexer call or RegistValid call recomputes every message from the
    /// current field values, so the result always reflects the latest assignments.
    /// </summary>
    public class m_login_users_setting : BindableBase, IDataErrorInfo
    {
        #region IDataErrorInfoメンバ

        /// <summary>
        /// Always empty, so no object-level error is reported; every message reaches the UI through
        /// the per-property indexer below.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Maps a property name to its validator. Names with no case here, such as id, login_id,
        /// own_company_staff_id and all permission fields, return null, which IDataErrorInfo
        /// consumers read as no error, the same as the string.Empty a validator returns on success.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Stays null for any column name the switch does not list.
                string result = null;
                switch (columnName)
                {
                    case nameof(staff_cd):
                        result = StaffCdValidation();
                        break;
                    case nameof(password_old):
                        result = OldPasswordValidation();
                        break;
                    case nameof(password):
                        result = PasswordValidation();
                        break;
                    case nameof(password_check):
                        result = CheckPasswordValidation();
                        break;
                    case nameof(secret_answer_1):
                        result = SecretAnswer1Validation();
                        break;
                    case nameof(secret_answer_2):
                        result = SecretAnswer2Validation();
                        break;
                    case nameof(secret_answer_3):
                        result = SecretAnswer3Validation();
                        break;
                    // The three question fields use validators that check only the rule that a
                    // question must be selected once another one is, never the answer length, so a
                    // question control shows at most the E0109 message.
                    case nameof(secret_question_1): 
                        result = SecretQuestion1Validation();
                        break;
                    case nameof(secret_question_2):
                        result = SecretQuestion2Validation();
                        break;
                    case nameof(secret_question_3):
                        result = SecretQuestion3Validation();
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// True only when RegistValid leaves no message. For example, a filled current password
        /// with blank new and confirmation fields gives two required messages, so this returns
        /// false.
        /// </summary>
        public bool IsRegistValid()
        {
            var value = RegistValid();
            return value.Count == 0;
        }

        /// <summary>
        /// Runs seven validators in a fixed order, so messages come back in field order. The secret
        /// question validators are not listed, but each answer validator repeats its question's
        /// selection rule, so a missing question still produces E0109 here.
        /// SecretQuestionAndAnswerValidation is not called from here and has to be run separately.
        /// </summary>
        public List<string> RegistValid()
        {
            var result = new List<string>
            {
                StaffCdValidation(),
                OldPasswordValidation(),
                PasswordValidation(),
                CheckPasswordValidation(),
                SecretAnswer1Validation(),
                SecretAnswer2Validation(),
                SecretAnswer3Validation()
            };
            // Drops every string.Empty entry so that only real messages remain. Example: old
            // password "abc1", new and confirmation blank leaves two E0001 entries, one from
            // PasswordValidation and one from CheckPasswordValidation.
            result.RemoveAll(s => s == string.Empty);
            return result;
        }

        /// <summary>
        /// Staff code is optional. Null, empty or whitespace-only input skips the check and counts
        /// as valid.
        /// </summary>
        private string StaffCdValidation()
        {
            //（担当者コードが入力されている場合）：半角英数字の場合、1～20文字
            if (!string.IsNullOrWhiteSpace(staff_cd))
            {
                // Bounds 1 and 20 go to ValidationString.ChkLength. A 25-character code fails and
                // returns E0045 with the label and the range text.
                if (!ValidationString.ChkLength(staff_cd, 1, 20))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0045, "担当者コード", "1", "20文字の文字列");
                }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Two checks, and the first failure returns. The current password becomes required as soon
        /// as the new or confirmation field has content, and a filled value must then pass
        /// ValidationString.IsPassword.
        /// </summary>
        private string OldPasswordValidation()
        {
            const string oldPasswordLabel = "今のパスワード";
            //（「パスワード」、「確認用パスワード」のいずれかに入力がある場合）：入力チェック
            if (!string.IsNullOrWhiteSpace(password) || !string.IsNullOrWhiteSpace(password_check))
            {
                // Whitespace-only counts as missing because IsNullOrWhiteSpace is used. Example:
                // new password "pass1" with current password "  " returns E0001 with the
                // current-password label.
                if (string.IsNullOrWhiteSpace(password_old))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, oldPasswordLabel);
                }
            }

            //（今のパスワードが入力されている場合）：半角英数記号16文字以内
            if (!string.IsNullOrWhiteSpace(password_old) && !ValidationString.IsPassword(password_old))
            {
                // A format failure returns information message I0007 rather than an error code,
                // but it is still a non-empty string, so RegistValid counts it and IsRegistValid
                // returns false.
                return ShowMessage.GetInfoMessage(MessageInformation.I0007);
            }

            return string.Empty;
        }

        /// <summary>
        /// Three checks in order, and the first failure returns: required when the current or
        /// confirmation password has content, a length cap, then the IsPassword format check.
        /// </summary>
        private string PasswordValidation()
        {
            const string newPasswordLabel = "新しいパスワード";
            //（「今のパスワード」、「確認用パスワード」のいずれかに入力がある場合）：入力チェック
            if (!string.IsNullOrWhiteSpace(password_old) || !string.IsNullOrWhiteSpace(password_check))
            {
                // This is symmetric with OldPasswordValidation, so filling any one of the three
                // password fields makes the other two report as required.
                if (string.IsNullOrWhiteSpace(password))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, newPasswordLabel);
                }
            }
            // The 256-character cap is tested before IsPassword. A 300-character entry therefore
            // gets E0047 and never reaches the I0007 format message.
            if (!string.IsNullOrWhiteSpace(password) && password.Length > 256 )
            {
                return ShowMessage.GetErrorMessage(MessageError.E0047, newPasswordLabel);
            }

            //（新しいパスワードが入力されている場合）：半角英数記号16文字以内
            if (!string.IsNullOrWhiteSpace(password) && !ValidationString.IsPassword(password))
            {
                return ShowMessage.GetInfoMessage(MessageInformation.I0007);
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs only when the current or new password has content. A blank confirmation returns
        /// E0001 before any comparison. If only the confirmation is filled, this returns empty, and
        /// the other two validators report their fields as required instead.
        /// </summary>
        private string CheckPasswordValidation()
        {
            //（「今のパスワード」、「新しいパスワード」のいずれかに入力がある場合）：入力チェック
            if (!string.IsNullOrWhiteSpace(password_old) || !string.IsNullOrWhiteSpace(password))
            {
                if (string.IsNullOrWhiteSpace(password_check))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, "確認用パスワード");
                }

                //（「新しいパスワード」と「確認用パスワード」が入力がある場合）：新しいパスワードと確認用パスワードの一致チェック
                if (password != password_check)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0032);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Two separate rules for answer 1: a length rule that applies only while question 1 is
        /// selected, then the rule that question 1 must be selected when question 2 or 3 is.
        /// </summary>
        private string SecretAnswer1Validation()
        {
            const string label = "秘密の答え1";

            //（「秘密の質問」が選択されている場合）：「秘密の答え」は1～50文字
            if (secret_question_1.HasValue)
            {
                // Null and 0 both mean no question, so the length check runs only for a real
                // selection. With question 1 at 0, an empty answer 1 passes.
                if (secret_question_1.Value != 0)
                {
                    // A selected question with a null or empty answer, or with a 51-character
                    // answer, fails with E0045 and the 1 to 50 range.
                    if (!ValidationString.ChkLength(secret_answer_1, 1, 50))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0045, label, "1", "50文字の文字列");
                    }
                }
            }

            //1につづけて入力されていること
            if (!IsEmptyQuestion(secret_question_2) || !IsEmptyQuestion(secret_question_3))
            {
                // Example: question 1 at 0 and question 3 at 2 gives E0109 here, so the message
                // also appears under answer 1, not only under the question control.
                if (secret_question_1 == null || secret_question_1.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same rule as the second half of SecretAnswer1Validation without the length check. The
        /// indexer reaches it for secret_question_1.
        /// </summary>
        public string SecretQuestion1Validation()
        {
            if (!IsEmptyQuestion(secret_question_2) || !IsEmptyQuestion(secret_question_3))
            {
                if (secret_question_1 == null || secret_question_1.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Answer 2 must be 1 to 50 characters when question 2 is a non-zero value. It also
        /// requires question 2 to be selected once question 1 or 3 is selected.
        /// </summary>
        private string SecretAnswer2Validation()
        {
            const string label = "秘密の答え2";

            //（「秘密の質問」が選択されている場合）：「秘密の答え」は1～50文字
            if (secret_question_2.HasValue)
            {
                // Same pattern as question 1: 0 is treated as unselected, so a cleared selection
                // does not require an answer.
                if (secret_question_2.Value != 0)
                {
                    if (!ValidationString.ChkLength(secret_answer_2, 1, 50))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0045, label, "1", "50文字の文字列");
                    }
                }
            }

            //1につづけて入力されていること
            if (!IsEmptyQuestion(secret_question_1) || !IsEmptyQuestion(secret_question_3))
            {
                // Together with the matching checks for questions 1 and 3, this means that once
                // any question is chosen, all three must be chosen.
                if (secret_question_2 == null || secret_question_2.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Indexer target for secret_question_2. It checks only the selection rule and never reads
        /// an answer.
        /// </summary>
        public string SecretQuestion2Validation()
        {
            if (!IsEmptyQuestion(secret_question_1) || !IsEmptyQuestion(secret_question_3))
            {
                if (secret_question_2 == null || secret_question_2.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Answer 3 has the same 1 to 50 character rule. Question 3 must be selected once question
        /// 1 or 2 is selected.
        /// </summary>
        private string SecretAnswer3Validation()
        {
            const string label = "秘密の答え3";

            //（「秘密の質問」が選択されている場合）：「秘密の答え」は1～50文字
            if (secret_question_3.HasValue)
            {
                // A non-zero question 3 requires answer 3 to be 1 to 50 characters by
                // ValidationString.ChkLength.
                if (secret_question_3.Value != 0)
                {
                    if (!ValidationString.ChkLength(secret_answer_3, 1, 50))
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E0045, label, "1", "50文字の文字列");
                    }
                }
            }

            //1または2につづけて入力されていること
            if (!IsEmptyQuestion(secret_question_1) || !IsEmptyQuestion(secret_question_2))
            {
                // Example: questions 1 and 2 selected and question 3 null gives E0109 here and
                // from SecretQuestion3Validation.
                if (secret_question_3 == null || secret_question_3.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Indexer target for secret_question_3, using the same rule as the end of
        /// SecretAnswer3Validation.
        /// </summary>
        public string SecretQuestion3Validation()
        {
            if (!IsEmptyQuestion(secret_question_1) || !IsEmptyQuestion(secret_question_2))
            {
                if (secret_question_3 == null || secret_question_3.Value == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts the filled items among the six question and answer fields. Questions count when
        /// IsEmptyQuestion is false, and answers count when they are not null or whitespace, so an
        /// answer of spaces counts as empty.
        /// </summary>
        public List<string> SecretQuestionAndAnswerValidation()
        {
            int count = 0;
            if (!IsEmptyQuestion(secret_question_1))
            {
                count++;
            }
            if (!string.IsNullOrWhiteSpace(secret_answer_1))
            {
                count++;
            }
            if (!IsEmptyQuestion(secret_question_2))
            {
                count++;
            }
            if (!string.IsNullOrWhiteSpace(secret_answer_2))
            {
                count++;
            }
            if (!IsEmptyQuestion(secret_question_3))
            {
                count++;
            }
            if (!string.IsNullOrWhiteSpace(secret_answer_3))
            {
                count++;
            }
            var errors = new List<string>();
            // Only the all-or-nothing states pass: count 0 (nothing entered) or 6 (everything
            // entered). Example: question 1 at 2 with answer 1 "x" and the rest empty gives count
            // 2, which adds E0109. The list holds at most one message.
            if (count > 0 && count < 6)
            {
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0109, string.Empty));
            }

            return errors;
        }

        /// <summary>
        /// Shared definition of "no question": null, or the 0 value documented on the question
        /// properties. Any other byte counts as selected.
        /// </summary>
        private bool IsEmptyQuestion(byte? question)
        {
            return !question.HasValue || question.Value == 0;
        }
        #endregion IDataErrorInfoメンバ

        // 設定メニュー
        #region m_login_users_setting

        #region id 表示ユーザーID

        private int _id;

        /// <summary>
        /// 表示ユーザーID
        /// </summary>
        public int id
        {
            get { return this._id; }
            set
            {
                // Equality guard used by every setter in this class. Assigning the current value
                // raises no PropertyChanged and leaves IsChanged alone.
                if (this._id == value)
                {
                    return;
                }
                this._id = value;
                this.RaisePropertyChanged(nameof(id));
            }
        }

        #endregion

        #region m_contract_id REGDATA会員管理システム契約番号

        /// <summary>
        /// id and m_contract_id do not set IsChanged, so assigning them leaves the change flag as
        /// it is.
        /// </summary>
        private int _m_contract_id;

        /// <summary>
        /// REGDATA会員管理システム契約番号
        /// </summary>
        public int m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                {
                    return;
                }
                this._m_contract_id = value;
                this.RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        #endregion

        #region login_id ログインID(メールアドレス)

        private string _login_id;

        /// <summary>
        /// ログインID(メールアドレス)
        /// </summary>
        public string login_id
        {
            get { return this._login_id; }
            set
            {
                // String equality here is ordinal, so changing only letter case still counts as a
                // change and notifies.
                if (this._login_id == value)
                {
                    return;
                }
                this._login_id = value;
                this.RaisePropertyChanged(nameof(login_id));
            }
        }

        #endregion

        #region password_old 旧パスワード

        private string _password_old;

        /// <summary>
        /// 旧パスワード
        /// </summary>
        public string password_old
        {
            get { return this._password_old; }
            set
            {
                if (this._password_old == value)
                {
                    return;
                }
                this._password_old = value;
                // IsChanged is set before the notifications fire, so handlers for these events
                // already see the model flagged as changed.
                this.IsChanged = true;
                this.RaisePropertyChanged(nameof(password_old));
                // The new and confirmation validators read password_old in their required checks,
                // so both names are raised to make the binding ask the indexer for their errors
                // again.
                this.RaisePropertyChanged(nameof(password));
                this.RaisePropertyChanged(nameof(password_check));
            }
        }

        #endregion

        #region password パスワード

        private string _password;

        /// <summary>
        /// パスワード
        /// </summary>
        public string password
        {
            get { return this._password; }
            set
            {
                if (this._password == value)
                {
                    return;
                }
                this._password = value;
                this.IsChanged = true;
                this.RaisePropertyChanged(nameof(password));
                // Both other password validators read password, for the required checks and the
                // match check, so both are raised after the new password changes.
                this.RaisePropertyChanged(nameof(password_old));
                this.RaisePropertyChanged(nameof(password_check));
            }
        }

        #endregion

        #region password_check 確認用パスワード

        private string _password_check;

        /// <summary>
        /// 確認用パスワード
        /// </summary>
        public string password_check
        {
            get { return this._password_check; }
            set
            {
                if (this._password_check == value)
                {
                    return;
                }
                this._password_check = value;
                this.IsChanged = true;
                // Raising the other two names lets their required errors clear or appear as soon
                // as the confirmation field gains or loses content.
                this.RaisePropertyChanged(nameof(password_check));
                this.RaisePropertyChanged(nameof(password_old));
                this.RaisePropertyChanged(nameof(password));
            }
        }

        #endregion

        #region own_company_staff_id 自社担当者ID

        private int? _own_company_staff_id;

        /// <summary>
        /// 自社担当者ID
        /// </summary>
        public int? own_company_staff_id
        {
            get { return this._own_company_staff_id; }
            set
            {
                if (this._own_company_staff_id == value)
                {
                    return;
                }
                this._own_company_staff_id = value;
                // Counts as an edit for IsChanged but has no indexer case, so it never reports a
                // validation error.
                this.IsChanged = true;
                this.RaisePropertyChanged(nameof(own_company_staff_id));
            }
        }

        #endregion

        #region staff_cd 担当者コード

        private string _staff_cd;

        /// <summary>
        /// 担当者コード
        /// </summary>
        public string staff_cd
        {
            get { return this._staff_cd; }
            set
            {
                if (this._staff_cd == value)
                {
                    return;
                }
                this._staff_cd = value;
                // Only its own name is raised, because StaffCdValidation reads staff_cd and no
                // other field.
                this.IsChanged = true;
                this.RaisePropertyChanged(nameof(staff_cd));
            }
        }

        #endregion

        #region staff_name 担当者名称

        private string _staff_name;

        /// <summary>
        /// 担当者名称
        /// </summary>
        public string staff_name
        {
            get { return this._staff_name; }
            set
            {
                if (this._staff_name == value)
                {
                    return;
                }
                this._staff_name = value;
                // staff_name and login_user_name notify but do not set IsChanged, unlike staff_cd.
                this.RaisePropertyChanged(nameof(staff_name));
            }
        }

        #endregion

        #region login_user_name ログインユーザー名称

        private string _login_user_name;

        /// <summary>
        /// ログインユーザー名称
        /// </summary>
        public string login_user_name
        {
            get { return this._login_user_name; }
            set
            {
                if (this._login_user_name == value)
                {
                    return;
                }
                this._login_user_name = value;
                this.RaisePropertyChanged(nameof(login_user_name));
            }
        }

        #endregion

        #region secret_question_1 秘密の質問1

        /// <summary>
        /// Null and 0 are both treated as unselected by IsEmptyQuestion and by the validators.
        /// </summary>
        private byte? _secret_question_1;

        /// <summary>
        /// 秘密の質問1
        /// 未選択の場合は０
        /// </summary>
        public byte? secret_question_1
        {
            get { return this._secret_question_1; }
            set
            {
                if (this._secret_question_1 == value)
                {
                    return;
                }
                this._secret_question_1 = value;
                this.IsChanged = true;
                // All six names are raised because every secret question and answer validator
                // reads secret_question_1, either for its own length rule or for the selection
                // rule.
                this.RaisePropertyChanged(nameof(secret_question_1));
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_2));
                this.RaisePropertyChanged(nameof(secret_answer_2));
                this.RaisePropertyChanged(nameof(secret_question_3));
                this.RaisePropertyChanged(nameof(secret_answer_3));
            }
        }

        #endregion

        #region secret_answer_1 秘密の答え1

        private string _secret_answer_1;

        /// <summary>
        /// 秘密の答え1
        /// </summary>
        public string secret_answer_1
        {
            get { return this._secret_answer_1; }
            set
            {
                if (this._secret_answer_1 == value)
                {
                    return;
                }
                this._secret_answer_1 = value;
                this.IsChanged = true;
                // Raises its own name and the later question and answer names, but not
                // secret_question_1, whose validator does not read any answer.
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_2));
                this.RaisePropertyChanged(nameof(secret_answer_2));
                this.RaisePropertyChanged(nameof(secret_question_3));
                this.RaisePropertyChanged(nameof(secret_answer_3));
            }
        }

        #endregion

        #region secret_question_2 秘密の質問2

        private byte? _secret_question_2;

        /// <summary>
        /// 秘密の質問2
        /// 未選択の場合は０
        /// </summary>
        public byte? secret_question_2
        {
            get { return this._secret_question_2; }
            set
            {
                if (this._secret_question_2 == value)
                {
                    return;
                }
                this._secret_question_2 = value;
                this.IsChanged = true;
                // All six names are raised, since question 2 takes part in the selection rule
                // checked by every question and answer validator.
                this.RaisePropertyChanged(nameof(secret_question_2));
                this.RaisePropertyChanged(nameof(secret_answer_2));
                this.RaisePropertyChanged(nameof(secret_question_1));
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_3));
                this.RaisePropertyChanged(nameof(secret_answer_3));
            }
        }

        #endregion

        #region secret_answer_2 秘密の答え2

        private string _secret_answer_2;

        /// <summary>
        /// 秘密の答え2
        /// </summary>
        public string secret_answer_2
        {
            get { return this._secret_answer_2; }
            set
            {
                if (this._secret_answer_2 == value)
                {
                    return;
                }
                this._secret_answer_2 = value;
                this.IsChanged = true;
                // Raises every other secret field name except secret_question_2.
                this.RaisePropertyChanged(nameof(secret_answer_2));
                this.RaisePropertyChanged(nameof(secret_question_1));
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_3));
                this.RaisePropertyChanged(nameof(secret_answer_3));
            }
        }

        #endregion

        #region secret_question_3 秘密の質問3

        private byte? _secret_question_3;

        /// <summary>
        /// 秘密の質問3
        /// 未選択の場合は０
        /// </summary>
        public byte? secret_question_3
        {
            get { return this._secret_question_3; }
            set
            {
                if (this._secret_question_3 == value)
                {
                    return;
                }
                this._secret_question_3 = value;
                this.IsChanged = true;
                // Same fan-out as the other question setters: all six names are raised so that
                // every E0109 message is evaluated again.
                this.RaisePropertyChanged(nameof(secret_question_3));
                this.RaisePropertyChanged(nameof(secret_answer_3));
                this.RaisePropertyChanged(nameof(secret_question_1));
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_2));
                this.RaisePropertyChanged(nameof(secret_answer_2));
            }
        }

        #endregion

        #region secret_answer_3 秘密の答え3

        private string _secret_answer_3;

        /// <summary>
        /// 秘密の答え3
        /// </summary>
        public string secret_answer_3
        {
            get { return this._secret_answer_3; }
            set
            {
                if (this._secret_answer_3 == value)
                {
                    return;
                }
                this._secret_answer_3 = value;
                this.IsChanged = true;
                // Raises every other secret field name except secret_question_3.
                this.RaisePropertyChanged(nameof(secret_answer_3));
                this.RaisePropertyChanged(nameof(secret_question_1));
                this.RaisePropertyChanged(nameof(secret_answer_1));
                this.RaisePropertyChanged(nameof(secret_question_2));
                this.RaisePropertyChanged(nameof(secret_answer_2));
            }
        }

        #endregion

        #region lasted_login_time 最終ログイン日時

        private System.DateTime? _lasted_login_time;

        /// <summary>
        /// 最終ログイン日時
        /// </summary>
        public System.DateTime? lasted_login_time
        {
            get { return this._lasted_login_time; }
            set
            {
                if (this._lasted_login_time == value)
                {
                    return;
                }
                // This and the remaining scalar properties only notify; none of them sets
                // IsChanged or has a validator.
                this._lasted_login_time = value;
                this.RaisePropertyChanged(nameof(lasted_login_time));
            }
        }

        #endregion

        #region wrk_password 一時パスワード

        private string _wrk_password;

        /// <summary>
        /// 一時パスワード
        /// </summary>
        public string wrk_password
        {
            get { return this._wrk_password; }
            set
            {
                if (this._wrk_password == value)
                {
                    return;
                }
                // wrk_password has no indexer case, so it is not checked by any of the password
                // rules above.
                this._wrk_password = value;
                this.RaisePropertyChanged(nameof(wrk_password));
            }
        }

        #endregion

        #region wrk_password_limit 一時パスワード有効期限

        private System.DateTime? _wrk_password_limit;

        /// <summary>
        /// 一時パスワード有効期限
        /// </summary>
        public System.DateTime? wrk_password_limit
        {
            get { return this._wrk_password_limit; }
            set
            {
                if (this._wrk_password_limit == value)
                {
                    return;
                }
                this._wrk_password_limit = value;
                this.RaisePropertyChanged(nameof(wrk_password_limit));
            }
        }

        #endregion

        #region status 状態

        /// <summary>
        /// Starts at 0 rather than null, so a newly created instance reports status 0 until it is
        /// assigned.
        /// </summary>
        private byte? _status = 0;

        /// <summary>
        /// 状態
        /// 0：未確認
        /// 1：確認中
        /// 2：有効
        /// 9：無効
        /// </summary>
        public byte? status
        {
            get { return this._status; }
            set
            {
                if (this._status == value)
                {
                    return;
                }
                this._status = value;
                this.RaisePropertyChanged(nameof(status));
            }
        }

        #endregion

        #region project_management_permission 案件管理権限

        /// <summary>
        /// Permission codes are stored as given; nothing here limits them to the documented values,
        /// and a null passes through unchanged.
        /// </summary>
        private byte? _project_management_permission;

        /// <summary>
        /// 案件管理権限
        /// 0:所属会社の案件情報を更新可能、他社案件情報の参照のみ可の場合
        /// 1:自社案件及び他社案件の参照更新の場合
        /// 9:通常案件の閲覧のみ可能（区分案件のみ閲覧、更新可能）
        /// </summary>
        public byte? project_management_permission
        {
            get { return this._project_management_permission; }
            set
            {
                if (this._project_management_permission == value)
                {
                    return;
                }
                this._project_management_permission = value;
                this.RaisePropertyChanged(nameof(project_management_permission));
            }
        }

        #endregion

        #region cost_item_permission 原価科目権限

        /// <summary>
        /// Like the other permission fields, assigning this does not set IsChanged.
        /// </summary>
        private byte? _cost_item_permission;

        /// <summary>
        /// 原価科目権限
        /// 0:参照のみ可
        /// 1:閲覧・更新可
        /// </summary>
        public byte? cost_item_permission
        {
            get { return this._cost_item_permission; }
            set
            {
                if (this._cost_item_permission == value)
                {
                    return;
                }
                this._cost_item_permission = value;
                this.RaisePropertyChanged(nameof(cost_item_permission));
            }
        }

        #endregion

        #region order_management_permission 受注管理権限

        private byte? _order_management_permission;

        /// <summary>
        /// 受注管理権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? order_management_permission
        {
            get { return this._order_management_permission; }
            set
            {
                if (this._order_management_permission == value)
                {
                    return;
                }
                this._order_management_permission = value;
                this.RaisePropertyChanged(nameof(order_management_permission));
            }
        }

        #endregion

        #region purchase_management_permission 支払管理権限

        private byte? _purchase_management_permission;

        /// <summary>
        /// 支払管理権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? purchase_management_permission
        {
            get { return this._purchase_management_permission; }
            set
            {
                if (this._purchase_management_permission == value)
                {
                    return;
                }
                this._purchase_management_permission = value;
                this.RaisePropertyChanged(nameof(purchase_management_permission));
            }
        }

        #endregion

        #region bill_closing_deposit_mng_permission 請求締め入金管理権限

        private byte? _bill_closing_deposit_mng_permission;

        /// <summary>
        /// 請求締め入金管理権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? bill_closing_deposit_mng_permission
        {
            get { return this._bill_closing_deposit_mng_permission; }
            set
            {
                if (this._bill_closing_deposit_mng_permission == value)
                {
                    return;
                }
                this._bill_closing_deposit_mng_permission = value;
                this.RaisePropertyChanged(nameof(bill_closing_deposit_mng_permission));
            }
        }

        #endregion

        #region pay_closing_withdrawal_mng_permission 支払締め出金管理権限

        private byte? _pay_closing_withdrawal_mng_permission;

        /// <summary>
        /// 支払締め出金管理権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? pay_closing_withdrawal_mng_permission
        {
            get { return this._pay_closing_withdrawal_mng_permission; }
            set
            {
                if (this._pay_closing_withdrawal_mng_permission == value)
                {
                    return;
                }
                this._pay_closing_withdrawal_mng_permission = value;
                this.RaisePropertyChanged(nameof(pay_closing_withdrawal_mng_permission));
            }
        }

        #endregion

        #region account_setting_permission 口座情報権限

        private byte? _account_setting_permission;

        /// <summary>
        /// 口座情報権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? account_setting_permission
        {
            get { return this._account_setting_permission; }
            set
            {
                if (this._account_setting_permission == value)
                {
                    return;
                }
                this._account_setting_permission = value;
                this.RaisePropertyChanged(nameof(account_setting_permission));
            }
        }

        #endregion

        #region own_company_setting_1_permission 自社情報設定1権限

        private byte? _own_company_setting_1_permission;

        /// <summary>
        /// 自社情報設定1権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? own_company_setting_1_permission
        {
            get { return this._own_company_setting_1_permission; }
            set
            {
                if (this._own_company_setting_1_permission == value)
                {
                    return;
                }
                this._own_company_setting_1_permission = value;
                this.RaisePropertyChanged(nameof(own_company_setting_1_permission));
            }
        }

        #endregion

        #region own_company_setting_2_permission 自社情報設定2権限

        private byte? _own_company_setting_2_permission;

        /// <summary>
        /// 自社情報設定2権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? own_company_setting_2_permission
        {
            get { return this._own_company_setting_2_permission; }
            set
            {
                if (this._own_company_setting_2_permission == value)
                {
                    return;
                }
                this._own_company_setting_2_permission = value;
                this.RaisePropertyChanged(nameof(own_company_setting_2_permission));
            }
        }

        #endregion

        #region budget_setting_permission 予算設定権限

        private byte? _budget_setting_permission;

        /// <summary>
        /// 予算設定権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? budget_setting_permission
        {
            get { return this._budget_setting_permission; }
            set
            {
                if (this._budget_setting_permission == value)
                {
                    return;
                }
                this._budget_setting_permission = value;
                this.RaisePropertyChanged(nameof(budget_setting_permission));
            }
        }

        #endregion

        #region name_setting_permission 名称設定権限

        private byte? _name_setting_permission;

        /// <summary>
        /// 名称設定権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? name_setting_permission
        {
            get { return this._name_setting_permission; }
            set
            {
                if (this._name_setting_permission == value)
                {
                    return;
                }
                this._name_setting_permission = value;
                this.RaisePropertyChanged(nameof(name_setting_permission));
            }
        }

        #endregion

        #region system_setting_permission システム設定権限

        private byte? _system_setting_permission;

        /// <summary>
        /// システム設定権限
        /// 0:閲覧のみ可能
        /// 1:閲覧・更新可能
        /// </summary>
        public byte? system_setting_permission
        {
            get { return this._system_setting_permission; }
            set
            {
                if (this._system_setting_permission == value)
                {
                    return;
                }
                this._system_setting_permission = value;
                this.RaisePropertyChanged(nameof(system_setting_permission));
            }
        }

        #endregion

        #region budget_type 予算設定_表示形態
        
        /// <summary>
        /// Any byte is accepted; nothing here checks it against the documented display codes 0 to
        /// 5.
        /// </summary>
        private byte? _budget_type;

        /// <summary>
        /// 予算設定_表示形態
        /// 0:プロジェクト区分1別
        /// 1:プロジェクト区分2別
        /// 2:管理部門別
        /// 3:会社別
        /// 4:担当部門別
        /// 5:担当者別
        /// </summary>
        public byte? budget_type
        {
            get { return this._budget_type; }
            set
            {
                if (this._budget_type == value)
                {
                    return;
                }
                this._budget_type = value;
                this.RaisePropertyChanged(nameof(budget_type));
            }
        }

        #endregion

        #region budget_id 予算設定_条件

        /// <summary>
        /// No validation ties this value to budget_type; both are stored as assigned.
        /// </summary>
        private int? _budget_id;

        /// <summary>
        /// 予算設定_条件
        /// 表示形態及びログインユーザー権限よって設定
        /// 0:全て
        /// 1:管理部門ID or 会社ID or 部門ID or 担当者ID
        /// </summary>
        public int? budget_id
        {
            get { return this._budget_id; }
            set
            {
                if (this._budget_id == value)
                {
                    return;
                }
                this._budget_id = value;
                this.RaisePropertyChanged(nameof(budget_id));
            }
        }

        #endregion

        #region created_user 登録ユーザー

        /// <summary>
        /// The audit fields from here to deleted_at notify but do not set IsChanged.
        /// </summary>
        private int? _created_user;

        /// <summary>
        /// 登録ユーザー
        /// </summary>
        public int? created_user
        {
            get { return this._created_user; }
            set
            {
                if (this._created_user == value)
                {
                    return;
                }
                this._created_user = value;
                this.RaisePropertyChanged(nameof(created_user));
            }
        }

        #endregion

        #region created_at 登録日時

        private System.DateTime? _created_at;

        /// <summary>
        /// 登録日時
        /// </summary>
        public System.DateTime? created_at
        {
            get { return this._created_at; }
            set
            {
                if (this._created_at == value)
                {
                    return;
                }
                this._created_at = value;
                this.RaisePropertyChanged(nameof(created_at));
            }
        }

        #endregion

        #region updated_user 更新ユーザー

        private int? _updated_user;

        /// <summary>
        /// 更新ユーザー
        /// </summary>
        public int? updated_user
        {
            get { return this._updated_user; }
            set
            {
                if (this._updated_user == value)
                {
                    return;
                }
                this._updated_user = value;
                this.RaisePropertyChanged(nameof(updated_user));
            }
        }

        #endregion

        #region updated_at 更新日時

        private System.DateTime? _updated_at;

        /// <summary>
        /// 更新日時
        /// </summary>
        public System.DateTime? updated_at
        {
            get { return this._updated_at; }
            set
            {
                if (this._updated_at == value)
                {
                    return;
                }
                this._updated_at = value;
                this.RaisePropertyChanged(nameof(updated_at));
            }
        }

        #endregion

        #region deleted_at 削除日時

        /// <summary>
        /// A null deleted_at and a set one are treated alike here; nothing in this class reads this
        /// value.
        /// </summary>
        private System.DateTime? _deleted_at;

        /// <summary>
        /// 削除日時
        /// </summary>
        public System.DateTime? deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                if (this._deleted_at == value)
                {
                    return;
                }
                this._deleted_at = value;
                this.RaisePropertyChanged(nameof(deleted_at));
            }
        }

        #endregion

        #region IsChanged

        /// <summary>
        /// Backing flag that the editable setters raise to true. No code in this class sets it back
        /// to false.
        /// </summary>
        private bool _IsChanged;

        /// <summary>
        /// 変更
        /// </summary>
        public bool IsChanged
        {
            get { return this._IsChanged; }
            set
            {
                if (this._IsChanged == value)
                {
                    return;
                }
                this._IsChanged = value;
                // Uses a literal name rather than nameof, so renaming the property also needs this
                // string changed for bindings to keep updating.
                this.RaisePropertyChanged("IsChanged");
            }
        }

        #endregion

        #endregion m_login_users_setting

        #region 紐付情報

        /// <summary>
        /// Linked records are plain auto-properties with no change notification, so replacing one
        /// does not update bindings and does not set IsChanged.
        /// </summary>
        public List<s_loging_users> s_loging_users { get; set; }
        public m_contracts m_contract { get; set; }
        public m_licenses m_license { get; set; }
        public m_own_companies m_own_company { get; set; }
        public m_option_settings m_option_setting { get; set; }
        /// <summary>
        /// These list properties have no initializer, so they are null until a caller assigns them.
        /// </summary>
        public List<m_versions> m_versions { get; set; }
        public m_plans m_plan { get; set; }
        public m_system_settings m_system_setting { get; set; }
        public List<m_login_user_connections> m_login_user_connections { get; set; }
        public List<m_screen_permissions> m_screen_permissions { get; set; }

        #endregion
    }
}
