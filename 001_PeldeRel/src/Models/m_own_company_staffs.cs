/*
 * Holds one staff record of the own company as a bindable model. Each setter compares the new
 * value with the stored one and raises a property-changed notification through Prism's
 * BindableBase only when it differs. Edits to the code, name, mobile number, email, invalid flag,
 * stamp image, department code and department name fields also mark the record as changed; audit,
 * spare, id and address fields do not. The IDataErrorInfo indexer and RegistValid call the same
 * private validators, so the per-field messages shown while editing match the list checked before
 * registering. Because the class carries DataContract, serialization is opt-in, and only members
 * marked DataMember are written or read.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace PeldeRel.Models
{
    /// <summary>
    /// Implements IDataErrorInfo so a binding engine can ask for a message per property. A null or
    /// empty result from the indexer is read as no error.
    /// </summary>
    [DataContract]
    public class m_own_company_staffs : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// Backing field of target. RaisePropertyChanged takes the calling member's name, so
        /// notifications go out as "target", not under the field's name.
        /// </summary>
        private bool _IsTarget;
        public bool target
        {
            get
            {
                return this._IsTarget;
            }
            set
            {
                if (this._IsTarget == value) return;

                this._IsTarget = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Edit flag. The setters of edited fields below write this field directly, so that path
        /// raises no notification for IsChanged itself. Nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _IsChanged;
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
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true, which matches a new record with no id; the id setter recomputes it on every
        /// assignment. It is excluded from JSON and, lacking DataMember, from the data contract
        /// too.
        /// </summary>
        private bool _codeLock = true;
        [JsonIgnore]
        public bool IsCodeLock
        {
            get { return this._codeLock; }
            // There is no equality check here, so each id assignment raises a notification for
            // IsCodeLock even when the value stays the same.
            set
            {
                this._codeLock = value;
                this.RaisePropertyChanged();
            }
        }

        private m_departments _m_department;
        /// <summary>
        /// Serialized under the name m_department rather than the property name. The setter has no
        /// equality check, so assigning the same reference still raises a notification.
        /// </summary>
        [DataMember(Name = "m_department")]
        public m_departments department
        {
            get { return this._m_department; }
            set
            {
                this._m_department = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Computed from the attached department object on each read, giving an empty string when
        /// none is set. It is separate from the stored department_name field below and is not
        /// serialized.
        /// </summary>
        public string DispDepartmentName
        {
            get
            {
                if (this._m_department == null) return "";
                return this._m_department.department_name;
            }
        }

        private int? _id;
        [DataMember]
        public int? id
        {
            get
            {
                return this._id;
            }
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged();
                }
                // Runs outside the equality check so the lock always follows id: null or 0 gives
                // true, while an id such as 15 gives false.
                this.IsCodeLock = (this._id == null || this._id == 0);
            }
        }

        private int _m_contract_id;
        /// <summary>
        /// Non-nullable, so it holds 0 until a value is assigned.
        /// </summary>
        [DataMember]
        public int m_contract_id
        {
            get
            {
                return this._m_contract_id;
            }
            set
            {
                if (this._m_contract_id == value) return;

                this._m_contract_id = value;
                this.RaisePropertyChanged();
            }
        }

        private string _staff_cd;
        [DataMember]
        public string staff_cd
        {
            get
            {
                return this._staff_cd;
            }
            set
            {
                if (this._staff_cd == value) return;

                this._staff_cd = value;
                // Marks the record edited before notifying. The other edited fields below follow
                // the same order.
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _staff_name;
        [DataMember]
        public string staff_name
        {
            get
            {
                return this._staff_name;
            }
            set
            {
                if (this._staff_name == value) return;

                this._staff_name = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private int? _m_department_id;
        /// <summary>
        /// Changing this id does not mark the record edited. It is kept apart from the department
        /// object above, so the two can disagree.
        /// </summary>
        [DataMember]
        public int? m_department_id
        {
            get
            {
                return this._m_department_id;
            }
            set
            {
                if (this._m_department_id == value) return;

                this._m_department_id = value;
                this.RaisePropertyChanged();
            }
        }

        private string _mobile_number;
        [DataMember]
        public string mobile_number
        {
            get
            {
                return this._mobile_number;
            }
            set
            {
                if (this._mobile_number == value) return;

                this._mobile_number = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _email;
        [DataMember]
        public string email
        {
            get
            {
                return this._email;
            }
            set
            {
                if (this._email == value) return;

                this._email = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts at 0, which Status reports as 有効. Only exactly 0 reads as 有効, so null or any
        /// other value gives 無効.
        /// </summary>
        private byte? _invalid_flag = 0;
        [DataMember]
        public byte? invalid_flag
        {
            get
            {
                return this._invalid_flag;
            }
            set
            {
                if (this._invalid_flag == value) return;
                this._invalid_flag = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_1;
        /// <summary>
        /// The spare fields from spare_1 to spare_d3 are plain text and do not mark the record
        /// edited, so assigning only them leaves IsChanged unchanged.
        /// </summary>
        [DataMember]
        public string spare_1
        {
            get
            {
                return this._spare_1;
            }
            set
            {
                if (this._spare_1 == value) return;

                this._spare_1 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_2;
        [DataMember]
        public string spare_2
        {
            get
            {
                return this._spare_2;
            }
            set
            {
                if (this._spare_2 == value) return;

                this._spare_2 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_3;
        [DataMember]
        public string spare_3
        {
            get
            {
                return this._spare_3;
            }
            set
            {
                if (this._spare_3 == value) return;

                this._spare_3 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_n1;
        [DataMember]
        public string spare_n1
        {
            get
            {
                return this._spare_n1;
            }
            set
            {
                if (this._spare_n1 == value) return;

                this._spare_n1 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_n2;
        [DataMember]
        public string spare_n2
        {
            get
            {
                return this._spare_n2;
            }
            set
            {
                if (this._spare_n2 == value) return;

                this._spare_n2 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_n3;
        [DataMember]
        public string spare_n3
        {
            get
            {
                return this._spare_n3;
            }
            set
            {
                if (this._spare_n3 == value) return;

                this._spare_n3 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_d1;
        [DataMember]
        public string spare_d1
        {
            get
            {
                return this._spare_d1;
            }
            set
            {
                if (this._spare_d1 == value) return;

                this._spare_d1 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_d2;
        [DataMember]
        public string spare_d2
        {
            get
            {
                return this._spare_d2;
            }
            set
            {
                if (this._spare_d2 == value) return;

                this._spare_d2 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _spare_d3;
        [DataMember]
        public string spare_d3
        {
            get
            {
                return this._spare_d3;
            }
            set
            {
                if (this._spare_d3 == value) return;

                this._spare_d3 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _stamp_image_file;
        /// <summary>
        /// Each of the three stamp image fields marks the record edited. None of them is checked by
        /// the validators at the end of the class.
        /// </summary>
        [DataMember]
        public string stamp_image_file
        {
            get
            {
                return this._stamp_image_file;
            }
            set
            {
                if (this._stamp_image_file == value) return;

                this._stamp_image_file = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _stamp_image_base64;
        [DataMember]
        public string stamp_image_base64
        {
            get
            {
                return this._stamp_image_base64;
            }
            set
            {
                if (this._stamp_image_base64 == value) return;

                this._stamp_image_base64 = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _stamp_image;
        [DataMember]
        public string stamp_image
        {
            get
            {
                return this._stamp_image;
            }
            set
            {
                if (this._stamp_image == value) return;

                this._stamp_image = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private int? _created_user;
        /// <summary>
        /// The audit fields from created_user to deleted_at notify on change but leave IsChanged
        /// untouched.
        /// </summary>
        [DataMember]
        public int? created_user
        {
            get
            {
                return this._created_user;
            }
            set
            {
                if (this._created_user == value) return;

                this._created_user = value;
                this.RaisePropertyChanged();
            }
        }

        private DateTime? _created_at;
        [DataMember]
        public DateTime? created_at
        {
            get
            {
                return this._created_at;
            }
            set
            {
                if (this._created_at == value) return;

                this._created_at = value;
                this.RaisePropertyChanged();
            }
        }

        private int? _updated_user;
        [DataMember]
        public int? updated_user
        {
            get
            {
                return this._updated_user;
            }
            set
            {
                if (this._updated_user == value) return;

                this._updated_user = value;
                this.RaisePropertyChanged();
            }
        }

        private DateTime? _updated_at;
        [DataMember]
        public DateTime? updated_at
        {
            get
            {
                return this._updated_at;
            }
            set
            {
                if (this._updated_at == value) return;

                this._updated_at = value;
                this.RaisePropertyChanged();
            }
        }

        private DateTime? _deleted_at;
        [DataMember]
        public DateTime? deleted_at
        {
            get
            {
                return this._deleted_at;
            }
            set
            {
                if (this._deleted_at == value) return;

                this._deleted_at = value;
                this.RaisePropertyChanged();
            }
        }

        private string _department_cd;
        /// <summary>
        /// Validated by DepartmentCdValidation. It is separate from m_department_id and from the
        /// department object.
        /// </summary>
        [DataMember]
        public string department_cd
        {
            get
            {
                return this._department_cd;
            }
            set
            {
                if (this._department_cd == value) return;

                this._department_cd = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _department_name;
        [DataMember]
        public string department_name
        {
            get
            {
                return this._department_name;
            }
            set
            {
                if (this._department_name == value) return;

                this._department_name = value;
                this._IsChanged = true;
                this.RaisePropertyChanged();
            }
        }

        private string _postal_code;
        /// <summary>
        /// The address and contact fields from postal_code to url_address have no DataMember, so
        /// the data contract neither writes nor reads them. They also do not mark the record
        /// edited.
        /// </summary>
        public string postal_code
        {
            get
            {
                return this._postal_code;
            }
            set
            {
                if (this._postal_code == value) return;

                this._postal_code = value;
                this.RaisePropertyChanged();
            }
        }

        private byte? _m_prefecture_id;
        public byte? m_prefecture_id
        {
            get
            {
                return this._m_prefecture_id;
            }
            set
            {
                if (this._m_prefecture_id == value) return;

                this._m_prefecture_id = value;
                this.RaisePropertyChanged();
            }
        }

        private string _address_1;
        public string address_1
        {
            get
            {
                return this._address_1;
            }
            set
            {
                if (this._address_1 == value) return;

                this._address_1 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _address_2;
        public string address_2
        {
            get
            {
                return this._address_2;
            }
            set
            {
                if (this._address_2 == value) return;

                this._address_2 = value;
                this.RaisePropertyChanged();
            }
        }

        private string _tell_number;
        public string tell_number
        {
            get
            {
                return this._tell_number;
            }
            set
            {
                if (this._tell_number == value) return;

                this._tell_number = value;
                this.RaisePropertyChanged();
            }
        }

        private string _fax_number;
        public string fax_number
        {
            get
            {
                return this._fax_number;
            }
            set
            {
                if (this._fax_number == value) return;

                this._fax_number = value;
                this.RaisePropertyChanged();
            }
        }

        private string _department_head_name;
        public string department_head_name
        {
            get
            {
                return this._department_head_name;
            }
            set
            {
                if (this._department_head_name == value) return;

                this._department_head_name = value;
                this.RaisePropertyChanged();
            }
        }

        private string _email_department;
        public string email_department
        {
            get
            {
                return this._email_department;
            }
            set
            {
                if (this._email_department == value) return;

                this._email_department = value;
                this.RaisePropertyChanged();
            }
        }

        private string _url_address;
        public string url_address
        {
            get
            {
                return this._url_address;
            }
            set
            {
                if (this._url_address == value) return;

                this._url_address = value;
                this.RaisePropertyChanged();
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// Selection flag kept apart from target. It is not part of the data contract.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                if (this._IsChecked == value) return;

                this._IsChecked = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Computed from invalid_flag on each read. For example, 0 gives 有効, and 1 or null gives
        /// 無効, because comparing a null nullable byte with 0 is false.
        /// </summary>
        public string Status
        {
            get
            {
                if (this.invalid_flag == 0)
                {
                    return "有効";
                }
                else
                {
                    return "無効";
                }
            }
        }


        //IDataErrorInfoインタフェース用のプロパティ
        public string Error
        {
            // Null means there is no object-level error; all messages come from the per-column
            // indexer below.
            get { return null; }
        }

        /// <summary>
        /// コントロールの値の整合性チェック。エラーがあったら、エラー文字列を返却。
        /// </summary>
        /// <returns>エラーであればエラー文字列、正常値ならnull</returns>
        public string this[string columnName]
        {
            // Column names outside the five cases fall through and return null. The five validated
            // columns return either the validator's message or string.Empty, and both null and
            // string.Empty count as valid.
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "staff_cd":
                        result = StaffCdValidation();
                        break;

                    case "staff_name":
                        result = StaffNameValidation();
                        break;

                    case "department_cd":
                        result = DepartmentCdValidation();
                        break;

                    case "mobile_number":
                        result = MobileNumberValidation();
                        break;

                    case "email":
                        result = EMailValidation();
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// フィールド初期化
        /// </summary>
        public void Reset()
        {
            // Clears the values through the setters. Each field that held a value raises a
            // notification and marks the record edited. Afterwards staff_cd and staff_name are
            // empty, so their required checks fail until they are filled again. Other fields keep
            // their values.
            this.staff_cd = null;
            this.staff_name = null;
            this.department_cd = null;
            this.mobile_number = null;
            this.email = null;
        }

        public bool IsRegistValid()
        {
            // True only when no validator produced a message.
            return this.RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録チェック
        /// </summary>
        public List<string> RegistValid()
        {
            // Runs every validator even after earlier failures, so the caller gets all messages at
            // once, in the order code, name, department code, mobile number, email.
            var List = new List<string>() {
                StaffCdValidation(),
                StaffNameValidation(),
                DepartmentCdValidation(),
                MobileNumberValidation(),
                EMailValidation()
            };

            // Validators return string.Empty on success, so removing empty entries leaves only
            // real messages. For example, if only the name is missing, the list has one entry.
            List.RemoveAll(s => s == string.Empty);
            return List;
        }

        /// <summary>
        /// Checks run in order: required, at most 20 characters, then half-width alphanumeric. Only
        /// the first failure is returned, so a 25-character value gets the length message even if
        /// it also fails the character check.
        /// </summary>
        private string StaffCdValidation()
        {
            // 必須
            if (string.IsNullOrEmpty(this.staff_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "担当者コード");
            }

            // 20文字以下
            if (this.staff_cd.Length > 20)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0045, "担当者コード", "1", "20");
            }

            // 半角英数字
            if (!ValidationString.IsAlphaNumChar(this.staff_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, "担当者コード", "半角英数字");
            }

            return string.Empty;
        }

        /// <summary>
        /// Required, then at most 40 characters. Using else-if means Length is read only after the
        /// name is known to be non-null and non-empty.
        /// </summary>
        private string StaffNameValidation()
        {
            var result = string.Empty;

            // 必須
            if (string.IsNullOrEmpty(this.staff_name))
            {
                result = ShowMessage.GetErrorMessage(MessageError.E0001, "担当者名");
            }
            else if (this.staff_name.Length > 40)
            {
                result = ShowMessage.GetErrorMessage(MessageError.E0045, "担当者名", "1", "40");
            }

            return result;
        }

        /// <summary>
        /// Optional. A null or empty code passes, and only a non-empty value longer than 5
        /// characters, such as ABCDEF, fails.
        /// </summary>
        private string DepartmentCdValidation()
        {
            var result = string.Empty;

            // 桁数
            if (!string.IsNullOrEmpty(this.department_cd) && this.department_cd.Length > 5)
            {
                result = ShowMessage.GetErrorMessage(MessageError.E0045, "部門コード", "1", "5");
            }

            return result;
        }

        /// <summary>
        /// Optional. The phone format check from ValidationString runs only for a non-empty number,
        /// so a blank mobile number is valid.
        /// </summary>
        private string MobileNumberValidation()
        {
            var result = string.Empty;
            // 電話番号
            if (!string.IsNullOrEmpty(this.mobile_number) && !ValidationString.IsPhoneNumber(this.mobile_number))
            {
                result = ShowMessage.GetErrorMessage(MessageError.E0038, "携帯電話", "電話番号");
            }

            return result;
        }

        private string EMailValidation()
        {
            var result = string.Empty;

            // Optional. An empty or null email returns string.Empty without either check.
            if (!string.IsNullOrEmpty(this.email))
            {
                if (!ValidationString.IsMail(this.email))
                {
                    result = ShowMessage.GetErrorMessage(MessageError.E0038, "E-Mail", "mailアドレス");
                }

                // Runs after the format test and overwrites its result. A value over 256
                // characters therefore reports the length message even when its format is also
                // invalid.
                if (this.email.Length > 256)
                {
                    result = ShowMessage.GetErrorMessage(MessageError.E0045, "E-Mail", "1", "256");
                }
            }

            return result;
        }
    }
}
