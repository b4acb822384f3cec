/*
 * Holds one editable name row (a type byte, a code, a display value, an order and audit fields) as
 * a bindable model that reports per-column validation through IDataErrorInfo. The code and value
 * setters keep IsChanged current: a row with no id whose code and value are both null or empty
 * counts as unedited. The indexer and RegistValid call the same private checks. Each check returns
 * an empty string while IsChanged is false, so an untouched blank row never produces a message.
 * Messages come from ShowMessage.GetErrorMessage, built with a Japanese field label.
 */
using System.ComponentModel;
using System.Windows;
using Livet;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Properties;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// Every setter returns early when the new value equals the stored one, so bindings only hear
    /// real edits. Validation results are not cached: each indexer read runs the check again
    /// against the current fields.
    /// </summary>
    public class m_category_names : BindableBase, IDataErrorInfo
    {
        #region Validations

        /// <summary>
        /// エラーあり(固定で非エラーを返す)
        /// </summary>
        [JsonIgnore]
        public string Error => string.Empty;

        /// <summary>
        /// プロパティのエラー情報
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Columns other than name_type, name_code and name_value keep this null, which WPF
                // treats as no error, the same as the empty string the checks return on success.
                string result = null;
                switch (columnName)
                {
                    case nameof(name_type):
                        result = NameTypeValidation();
                        break;

                    case nameof(name_code):
                        result = NameCodeValidation();
                        break;

                    case nameof(name_value):
                        result = NameValueValidation();
                        break;
                }
                return result;
            }
        }
        #endregion Validations


        #region プロパティ

        //対象項目チェック
        private bool _target;

        /// <summary>
        /// Stored and announced only; it takes no part in IsChanged or in any of the checks.
        /// </summary>
        public bool target
        {
            get { return this._target; }
            set
            {
                if (_target == value) return;
                _target = value;
                RaisePropertyChanged(nameof(target));
            }
        }

        /// <summary>
        /// A null id is what lets the setters and checks treat a fully blank row as unedited. Once
        /// id has a value, blanking code or value leaves IsChanged true and the required-field
        /// messages appear.
        /// </summary>
        private int? _id;
        /// <summary>
        /// id
        /// </summary>

        public int? id
        {
            get { return this._id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }

        private int _m_contract_id;
        /// <summary>
        /// 契約ID
        /// </summary>

        public int m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if (_m_contract_id == value) return;
                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }

        /// <summary>
        /// byte defaults to 0, which NameTypeValidation treats as not chosen, so a changed row must
        /// get a non-zero type before it passes.
        /// </summary>
        private byte _name_type;
        /// <summary>
        /// 属性区分
        /// </summary>

        public byte name_type
        {
            get { return this._name_type; }
            set
            {
                if (_name_type == value) return;
                _name_type = value;
                RaisePropertyChanged(nameof(name_type));
            }
        }

        private string _name_code;
        /// <summary>
        /// 属性名コード
        /// </summary>
        public string name_code
        {
            get
            {
                return _name_code;
            }
            set
            {
                if (_name_code == value) return;
                _name_code = value;
                // The test reads the properties after the field assignment above, so it sees the
                // new code. Example: with id null and value null, setting code to "A1" gives
                // IsChanged true, and setting it back to "" gives false again.
                if (!id.HasValue && (name_value == "" || name_value == null) && (name_code == "" || name_code == null))
                {
                    IsChanged = false;
                }
                else
                {
                    IsChanged = true;
                }

                // Both columns are announced because each check reads both fields. Raising
                // name_value too lets a binding on that column re-query the indexer and refresh
                // its own error state.
                RaisePropertyChanged(nameof(name_code));
                RaisePropertyChanged(nameof(name_value));
            }
        }

        private string _name_value;
        /// <summary>
        /// 属性名
        /// </summary>

        public string name_value
        {
            get
            {
                return _name_value;
            }
            set
            {
                if (_name_value == value) return;
                _name_value = value;
                // Same rule as in name_code, evaluated after the new value is stored.
                // Whitespace-only text is not blank to this test, so "  " on a new row sets
                // IsChanged true, and NameValueValidation then reports it as required.
                if (!id.HasValue && (name_value == "" || name_value == null) && (name_code == "" || name_code == null))
                {
                    IsChanged = false;
                }
                else
                {
                    IsChanged = true;
                }

                RaisePropertyChanged(nameof(name_value));
                RaisePropertyChanged(nameof(name_code));
            }
        }

        private int _order;
        /// <summary>
        /// 表示順
        /// </summary>

        public int order
        {
            get { return this._order; }
            set
            {
                if (_order == value) return;
                _order = value;
                RaisePropertyChanged(nameof(order));
            }
        }

        private int? _created_user;
        /// <summary>
        /// 作成者
        /// </summary>

        public int? created_user
        {
            get { return this._created_user; }
            set
            {
                if (_created_user == value) return;
                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }

        private DateTime? _created_at;
        /// <summary>
        /// 作成日時
        /// </summary>

        public DateTime? created_at
        {
            get { return this._created_at; }
            set
            {
                if (_created_at == value) return;
                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者
        /// </summary>

        public int? updated_user
        {
            get { return this._updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }

        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return this._updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }

        private DateTime? _deleted_at;
        /// <summary>
        /// 削除日時
        /// </summary>

        public DateTime? deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                if (_deleted_at == value) return;
                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }

        /// <summary>
        /// Set by the code and value setters and cleared by the code and value checks. Every check
        /// returns empty while it is false, including when a caller sets it from outside.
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
                if (_IsChanged == value)
                    return;
                this._IsChanged = value;
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// IsChecked, IsError and ToolTipString only store and announce values; the checks in this
        /// class never write to them.
        /// </summary>
        private bool _IsChecked;

        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                if (_IsChecked == value)
                    return;
                this._IsChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        private bool _IsError;

        public bool IsError
        {
            get
            {
                return this._IsError;
            }
            set
            {
                if (_IsError == value)
                    return;
                this._IsError = value;
                RaisePropertyChanged(nameof(IsError));
            }
        }

        private string _ToolTipString;

        public string ToolTipString
        {
            get
            {
                return this._ToolTipString;
            }
            set
            {
                if (_ToolTipString == value)
                    return;
                this._ToolTipString = value;
                RaisePropertyChanged(nameof(ToolTipString));
            }
        }
        #endregion

        #region コンストラクタ
        #endregion

        /// <summary>
        /// 属性区分のチェックを行います。
        /// </summary>
        /// <returns></returns>
        private string NameTypeValidation()
        {
            string paramName = "属性";

            // An unedited row passes whatever name_type holds.
            if (!IsChanged)
                return string.Empty;

            //必須時チェック
            if (name_type == 0)
            {
                // Zero is the byte default, so a row marked changed without a chosen type gets the
                // E0001 message built with the 属性 label.
                return ShowMessage.GetErrorMessage(MessageError.E0001, paramName);
            }
            return string.Empty;
        }
        /// <summary>
        /// コードのチェックを行います。
        /// </summary>
        /// <returns></returns>
        private string NameCodeValidation()
        {
            string paramName = "コード";

            // Unedited rows pass without looking at the code.
            if (!IsChanged)
                return string.Empty;

            // For a row with no id whose value and code are both null or empty, this clears
            // IsChanged and passes. Every later check on the row then returns empty until an edit
            // sets the flag again.
            if (!id.HasValue)
            {
                if (name_value == "" || name_value == null)
                {
                    if (name_code == "" || name_code == null)
                    {
                        IsChanged = false;
                        return string.Empty;
                    }
                }                
            }

            // Whitespace-only code falls to the else branch and gets the required message. A
            // non-blank code is not trimmed before the length and character tests.
            if (!string.IsNullOrWhiteSpace(name_code))
            {
                //桁数チェック
                if (name_code.Length > 20  ) //レングスは20桁とする→データベースの長さが20桁
                {
                    // A 21-character code returns E0047, while exactly 20 characters passes this
                    // test.
                    return ShowMessage.GetErrorMessage(MessageError.E0047, paramName);
                }

                //半角英数チェック
                if (!ValidationString.IsAlphaNumChar(name_code))
                {
                    // The character test comes after the length test, so an over-long code that
                    // also contains symbols reports only the length message.
                    return ShowMessage.GetErrorMessage(MessageError.E0038, paramName, "半角英数");
                }
            }
            else
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, paramName);
            }

            return string.Empty;
        }
        /// <summary>
        /// 属性名のチェックを行います。
        /// </summary>
        /// <returns></returns>
        private string NameValueValidation()
        {
            string paramName = "名称";

            if (!IsChanged)
                return string.Empty;

            // Same blank-row reset as in NameCodeValidation; on a fully blank new row, whichever
            // of the two runs first clears the flag.
            if (!id.HasValue)
            {
                if (name_value == "" || name_value == null)
                {
                    if (name_code == "" || name_code == null)
                    {
                        IsChanged = false;
                        return string.Empty;
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(name_value))
            {
                //桁数チェック
                if (name_value.Length > 50) //レングスは50桁とする→データベースの長さが50桁
                {
                    // 51 characters return E0047 and 50 pass; no character-class test applies to
                    // the value.
                    return ShowMessage.GetErrorMessage(MessageError.E0047, paramName);
                }
            }
            else
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, paramName);
            }

            return string.Empty;
        }
        /// <summary>
        /// 登録可能かチェック
        /// </summary>
        /// <returns>登録可能な場合：True、登録不可能な場合Flase</returns>
        public bool IsRegistValid()
        {
            // True only when no check produced a message.
            var errorCont = RegistValid();
            return errorCont.Count == 0;
        }
        /// <summary>
        /// 登録時のバリデーションチェック
        /// </summary>
        /// <returns> Countが0：OK / 0以上：NG</returns>
        public List<string> RegistValid()
        {
            // The type check runs first, so it sees IsChanged as it stood on entry. The code check
            // may then clear the flag, after which the value check returns empty.
            List<string> errCheckList = new List<string>()
            {
                NameTypeValidation(),
                NameCodeValidation(),
                NameValueValidation(),
                
            };
            // Drops the empty strings from passing checks, leaving one message per failing column,
            // at most three.
            errCheckList.RemoveAll(s => s == string.Empty);
            return errCheckList;
        }
    }
}
