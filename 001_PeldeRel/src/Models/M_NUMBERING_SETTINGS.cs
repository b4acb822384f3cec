/*
 * Holds one numbering-rule settings row as a bindable model and validates it in two ways: WPF
 * binding asks the IDataErrorInfo indexer column by column, and save code calls IsRegistValid or
 * RegistValid to get all messages at once. Both paths use the same two private validators, so they
 * report the same messages. The setters of editable fields raise change notification and also set
 * IsChanged.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary> ナンバリング採番ルール設定(m_numbering_settings)のモデル</summary>

    public class m_numbering_settings : BindableBase, IDataErrorInfo
    {
        #region プロパティ

        /// <summary>
        /// Always empty, so no object-level error is ever reported; field errors come only from the
        /// indexer.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Binding calls this with a property name; identifier and final_number return their
        /// validator's result, which is empty when valid, and any other name returns null, which
        /// also means no error.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                var result = (string)null;
                switch (columnName)
                {
                    case "identifier":
                        result = this.IdentifierValidation();
                        break;
                    case "final_number":
                        result = this.FinalNumberValidation();
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// True only when RegistValid finds no message; the list is rebuilt on every call.
        /// </summary>
        public bool IsRegistValid()
        {
            return this.RegistValid().Count == 0;
        }

        /// <summary>
        /// Runs both validators and drops the empty results, leaving zero, one or two messages,
        /// with identifier's first.
        /// </summary>
        public List<string> RegistValid()
        {
            var result = new List<string>
            {
                this.IdentifierValidation(),
                this.FinalNumberValidation()
            };
            result.RemoveAll(s => s == string.Empty);
            return result;
        }

        private string IdentifierValidation()
        {
            var item = "識別子";
            // Checks run in order and the first failure is returned; the blank check comes first
            // so Length is never read on null.
            if (string.IsNullOrWhiteSpace(this.identifier))
                return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { item });
            // At most 5 characters: "AB123" passes, "AB1234" returns E0047.
            if (this.identifier.Length > 5)
                return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { item });
            if (!ValidationString.IsAlphaNumChar(this.identifier))
                return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { item, "半角英数字" });
            return string.Empty;
        }

        private string FinalNumberValidation()
        {
            var item = "最終番号";
            // ToString on a null long? gives an empty string, so this catches an unset number.
            if (string.IsNullOrWhiteSpace(this.final_number.ToString()))
                return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { item });
            // The length includes a minus sign: 999999999 (9 chars) passes, 1000000000 (10) fails,
            // and -12345678 (9 chars) reaches the sign check below.
            if (this.final_number.ToString().Length > 9)
                return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { item });
            // The label changes here so the E0068 message is built from this text instead.
            item = "最終番号は0";
            if (this.final_number < 0)
                return ShowMessage.GetErrorMessage(MessageError.E0068, new string[] { item });
            return string.Empty;
        }

        /// <summary>
        /// Only the setters of prefix_suffix, identifier, numbering_rule and final_number set this
        /// to true; nothing in this class sets it back to false.
        /// </summary>
        private bool _IsChanged = false;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set { if (_IsChanged != value) { _IsChanged = value; RaisePropertyChanged(); } }
        }

        private int _id;

        public int id
        {
            get { return _id; }
            set { if (_id != value) { _id = value; RaisePropertyChanged(); } }
        }

        private int _m_contract_id;

        public int m_contract_id
        {
            get { return _m_contract_id; }
            set { if (_m_contract_id != value) { _m_contract_id = value; RaisePropertyChanged(); } }
        }

        private byte _numbering_type;

        public byte numbering_type
        {
            get { return _numbering_type; }
            // id, numbering_type, number_of_digits and the audit fields change without setting
            // IsChanged.
            set { if (_numbering_type != value) { _numbering_type = value; RaisePropertyChanged(); } }
        }

        private byte _prefix_suffix;

        public byte prefix_suffix
        {
            get { return _prefix_suffix; }
            // Setters return early on an equal value, so reassigning the same value neither sets
            // IsChanged nor raises a notification.
            set { if (_prefix_suffix != value) { _prefix_suffix = value; this.IsChanged = true; RaisePropertyChanged(); } }
        }

        private string _identifier;

        public string identifier
        {
            get { return _identifier; }
            set { if (_identifier != value) { _identifier = value; this.IsChanged = true; RaisePropertyChanged(); } }
        }

        private byte _numbering_rule;

        public byte numbering_rule
        {
            get { return _numbering_rule; }
            set { if (_numbering_rule != value) { _numbering_rule = value; this.IsChanged = true; RaisePropertyChanged(); } }
        }

        private byte _number_of_digits;

        public byte number_of_digits
        {
            get { return _number_of_digits; }
            set { if (_number_of_digits != value) { _number_of_digits = value; RaisePropertyChanged(); } }
        }

        private long? _final_number;
        public long? final_number
        {
            get { return _final_number; }
            set { if (_final_number != value) { _final_number = value; this.IsChanged = true; RaisePropertyChanged(); } }
        }

        private int? _created_user;
        public int? created_user
        {
            get { return _created_user; }
            set { if (_created_user != value) { _created_user = value; RaisePropertyChanged(); } }
        }

        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set { if (_created_at != value) { _created_at = value; RaisePropertyChanged(); } }
        }

        private int? _updated_user;
        public int? updated_user
        {
            get { return _updated_user; }
            set { if (_updated_user != value) { _updated_user = value; RaisePropertyChanged(); } }
        }

        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set { if (_updated_at != value) { _updated_at = value; RaisePropertyChanged(); } }
        }

        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set { if (_deleted_at != value) { _deleted_at = value; RaisePropertyChanged(); } }
        }

        /// <summary>
        /// Computed on each read from numbering_type through NumberingEnum.Type's display names;
        /// the numbering_type setter raises notification only under its own name.
        /// </summary>
        public string numbering_name
        {
            get
            {
                var enumConverter = new EnumDisplayNameConverter(typeof(NumberingEnum.Type));
                return enumConverter.ConvertToString(this.numbering_type);
            }
        }
        #endregion プロパティ
    }

}
