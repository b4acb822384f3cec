/*
 * A bindable, self-validating row for one headline name, meant for editable grids. The name_code
 * and name_value setters recompute IsChanged, and each validator returns no message while
 * IsChanged is false. Validation reaches the UI through the IDataErrorInfo indexer column by
 * column, and through RegistValid and IsRegistValid when saving. A new row with no id and an empty
 * code and name counts as unchanged, so it is skipped instead of being flagged as missing required
 * values. The code and name validators can also reset IsChanged as a side effect.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using Microsoft.Win32;
using Prism.Mvvm;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Xml.Serialization;


namespace PeldeRel.Models
{
    /// <summary>
    /// ヘッドライン名称
    /// </summary>
    public class m_headline_names : BindableBase, IDataErrorInfo
    {
        private bool _target;
        /// <summary>
        /// A null id is the condition the setters and validators use to recognise a new row.
        /// </summary>
        private int? _id;
        private int _m_contract_id;
        private int _name_type;
        private string _name_code;
        private string _name_value;
        private int _order;
        private int? _creater;
        private DateTime? _created_on;
        private int? _updated_user;
        private DateTime? _updated_at;
        private DateTime? _deleted_on;
        /// <summary>
        /// This flag gates every validator, so a row counts as invalid only after it has been
        /// edited.
        /// </summary>
        private bool _IsChanged;
        private bool _IsChecked;
        private bool _IsError;
        private string _ToolTipString;

        /// <summary>
        /// The object-level error is always empty, and all messages come from the per-column
        /// indexer.
        /// </summary>
        [JsonIgnore]
        public string Error => string.Empty;

        /// <summary>
        /// The indexer is called by WPF bindings with the bound property name, and a null or empty
        /// return means no error for that column.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Columns not listed in the switch keep this null, which WPF treats as valid.
                string column_name_value = null;

                switch (columnName)
                {
                    case "name_type":
                        column_name_value = this.NameTypeValidation();
                        break;
                    case "name_code":
                        column_name_value = this.NameCodeValidation();
                        break;
                    case "name_value":
                        column_name_value = this.NameValueValidation();
                        break;
                    default:
                        break;
                }
                return column_name_value;
            }
        }


        /// <summary>
        /// 選択するかどうか
        /// </summary>
        public bool target
        {
            get => this._target;
            set
            {
                if (this._target != value)
                {
                    this._target = value;
                    this.RaisePropertyChanged("target");
                }
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public int? id
        {
            get => this._id;
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// サイトコントラクトID
        /// </summary>
        public int m_contract_id
        {
            get => this._m_contract_id;
            set
            {
                if (this._m_contract_id != value)
                {
                    this._m_contract_id = value;
                    this.RaisePropertyChanged("m_contract_id");
                }
            }
        }

        /// <summary>
        /// 名称の区分
        /// </summary>
        public int name_type
        {
            get => this._name_type;
            set
            {
                if (this._name_type != value)
                {
                    this._name_type = value;
                    this.RaisePropertyChanged("name_type");
                }
            }
        }

        /// <summary>
        /// 名称コード
        /// </summary>
        public string name_code
        {
            get => this._name_code;
            set
            {
                // Returning early on an equal value skips both the IsChanged recomputation and the
                // notifications.
                if (value == this._name_code) return;

                this._name_code = value;
                // IsChanged becomes false only for a row with no id whose code and name are both
                // null or "". A whitespace-only name such as " " still counts as content, so
                // IsChanged becomes true and the name check later reports it as required. For
                // example, with id null, code "" and name "A", the flag becomes true.
                if (this.id == null && (this.name_value == "" || this.name_value == null) && (this.name_code == "" || this.name_code == null))
                    this.IsChanged = false;
                else
                    this.IsChanged = true;
                // Both columns are raised because each validator reads the other field. For
                // example, clearing the code on a new row whose name is already empty must also
                // clear the error shown on the name column.
                this.RaisePropertyChanged(nameof(this.name_code));
                this.RaisePropertyChanged(nameof(this.name_value));
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string name_value
        {
            get => this._name_value;
            set
            {
                if (value == this._name_value) return;

                this._name_value = value;
                // The same blank-new-row rule is applied here so that editing either field gives
                // the same IsChanged result.
                if (this.id == null && (this.name_value == "" || this.name_value == null) && (this.name_code == "" || this.name_code == null))
                    this.IsChanged = false;
                else
                    this.IsChanged = true;
                // This raises the paired column again for the same reason as in the name_code
                // setter.
                this.RaisePropertyChanged(nameof(this.name_value));
                this.RaisePropertyChanged(nameof(this.name_code));
            }
        }

        /// <summary>
        /// 順番
        /// </summary>
        public int order
        {
            get => this._order;
            set
            {
                if (this._order != value)
                {
                    this._order = value;
                    this.RaisePropertyChanged("order");
                }
            }
        }

        /// <summary>
        /// 作成者
        /// </summary>
        public Int32? creater
        {
            get => this._creater;
            set
            {
                if (this._creater != value)
                {
                    this._creater = value;
                    this.RaisePropertyChanged("creater");
                }
            }
        }

        /// <summary>
        /// 作成日
        /// </summary>
        public DateTime? created_on
        {
            get => this._created_on;
            set
            {
                if (this._created_on != value)
                {
                    this._created_on = value;
                    this.RaisePropertyChanged("created_on");
                }
            }
        }

        /// <summary>
        /// 更新者
        /// </summary>
        public Int32? updated_user
        {
            get => this._updated_user;
            set
            {
                if (this._updated_user != value)
                {
                    this._updated_user = value;
                    this.RaisePropertyChanged("updated_user");
                }
            }
        }

        /// <summary>
        /// 更新日
        /// </summary>
        public DateTime? updated_at
        {
            get => this._updated_at;
            set
            {
                if (this._updated_at != value)
                {
                    this._updated_at = value;
                    this.RaisePropertyChanged("updated_at");
                }
            }
        }

        /// <summary>
        /// 削除日
        /// </summary>
        public DateTime? deleted_on
        {
            get => this._deleted_on;
            set
            {
                if (this._deleted_on != value)
                {
                    this._deleted_on = value;
                    this.RaisePropertyChanged("deleted_on");
                }
            }
        }

        /// <summary>
        /// 変更フラグ
        /// </summary>
        public bool IsChanged
        {
            get => this._IsChanged;
            set
            {
                if (this._IsChanged != value)
                {
                    this._IsChanged = value;
                    this.RaisePropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// チェックボックス
        /// </summary>
        public bool IsChecked
        {
            get => this._IsChecked;
            set
            {
                if (this._IsChecked != value)
                {
                    this._IsChecked = value;
                    this.RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// エラーフラグ
        /// </summary>
        public bool IsError
        {
            get => this._IsError;
            set
            {
                if (this._IsError != value)
                {
                    this._IsError = value;
                    this.RaisePropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// エラーメッセージ用
        /// </summary>
        public string ToolTipString
        {
            get => this._ToolTipString;
            set
            {
                if (this._ToolTipString != value)
                {
                    this._ToolTipString = value;
                    this.RaisePropertyChanged("ToolTipString");
                }
            }
        }

        /// <summary>
        /// Validity means RegistValid returned an empty list, and this runs all three validators,
        /// including their side effects on IsChanged.
        /// </summary>
        public bool IsRegistValid()
        {
            var errorlist = this.RegistValid();
            return errorlist.Count == 0;
        }

        /// <summary>
        /// The messages come back in a fixed order of type, code, then name. Only non-empty
        /// messages remain, so a row that was not edited yields an empty list.
        /// </summary>
        public List<string> RegistValid()
        {
            var messagelist = new List<string>()
            {
                this.NameTypeValidation(),
                this.NameCodeValidation(),
                this.NameValueValidation(),
            };
            // This removes the empty strings that the validators return for a field that passes.
            messagelist.RemoveAll(s => s == string.Empty);

            return messagelist;
        }


        private string NameTypeValidation()
        {
            string attribute = "属性";

            // An unedited row skips the type check, even when name_type is 0.
            if (!IsChanged)
            {
                return string.Empty;
            }

            // A name_type of 0 is treated as "not selected" and gives the required-field message.
            if (name_type == 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, attribute);
            }
            return string.Empty;
        }

        private string NameCodeValidation()
        {
            string attribute = "No.";

            if (!IsChanged)
            {
                return string.Empty;
            }

            // A blank new row is marked unchanged here. In RegistValid the type check runs first,
            // so if IsChanged was set true elsewhere, that check can still report a message before
            // this line clears the flag.
            if (id == null && (name_value == "" || name_value == null) && (name_code == "" || name_code == null))
            {
                IsChanged = false;
                return string.Empty;
            }

            // A code that is null, empty or whitespace-only falls to the else branch and is
            // reported as required.
            if (!string.IsNullOrWhiteSpace(name_code))
            {
                // A code of up to 20 characters is allowed, so 20 passes and 21 gives the length
                // error.
                if (name_code.Length > 20)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, attribute);
                }
                
                // The helper's result decides the character-class error, and the last argument
                // names the allowed class in the message.
                if (!ValidationString.IsAlphaNumChar(name_code))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, attribute, "半角英数");
                }
            }
            else
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, attribute);
            }
            return string.Empty;
        }

        private string NameValueValidation()
        {
            string attribute = "名称";

            if (!IsChanged)
            {
                return string.Empty;
            }

            // This repeats the blank-new-row reset so that a query on the name column alone also
            // clears the flag.
            if (id == null && (name_value == "" || name_value == null) && (name_code == "" || name_code == null))
            {
                IsChanged = false;
                return string.Empty;
            }

            // A name has only a length limit of 50 characters and no character-class check, so 50
            // passes and 51 fails.
            if (!string.IsNullOrWhiteSpace(name_value))
            {
                    if (name_value.Length > 50)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, attribute);
                }
            }
            else
            {
                // Whitespace-only or missing names end here with the required-field message.
                return ShowMessage.GetErrorMessage(MessageError.E0001, attribute);
            }
            return string.Empty;
        }
    }
}
