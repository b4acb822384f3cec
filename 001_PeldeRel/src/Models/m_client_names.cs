/*
 * Holds one editable name row (type, code, value, order, ks_flag and audit fields) as a bindable
 * model that validates only the type and value columns through IDataErrorInfo. The code setter
 * marks the row changed on any new code. The value setter marks it changed unless the row has no
 * id and the value is null or empty. The indexer and RegistValid share the same two checks, which
 * return an empty string while IsChanged is false. The value check can itself clear IsChanged for
 * a new row with a blank value, which silences both checks from then on.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Properties;
using Livet;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PeldeRel.Models
{
    public class m_client_names : BindableBase, IDataErrorInfo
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
                string result = null;
                // name_code has no case, so it and every other column read null here, meaning no
                // error.
                switch (columnName)
                {
                    case nameof(name_type):
                        result = NameTypeValidation();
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

        /// <summary>
        /// With an id, any value change keeps IsChanged true. Without one, a null or empty value
        /// resets the row to unedited.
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
        /// 0 is the byte default and fails NameTypeValidation once the row counts as changed.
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
            get { return _name_code; }
            set
            {
                if (_name_code == value) return;
                _name_code = value;
                // Any code change sets the flag, including a change to null or empty. Assignment
                // order therefore matters: setting code after a blank value on a new row leaves
                // the row changed.
                IsChanged = true;//コードは入力不可なので、これ一度だけにする
                RaisePropertyChanged(nameof(name_code));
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
                //新規で属性名が空なら削除対象から外す
                if ((!id.HasValue && _name_value == "") || (!id.HasValue && _name_value == null)) // 新規登録の項目判定
                {
                    // Only the value decides here, not the code. Example: with id null and value
                    // "", the flag becomes false even if a code is already set.
                    IsChanged = false;
                }
                else
                {
                    // Whitespace-only text is not blank to this test, so "  " sets IsChanged true.
                    // NameValueValidation then sees it as blank and, for a row with no id, clears
                    // the flag again.
                    IsChanged = true;
                }
                RaisePropertyChanged(nameof(name_value));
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

        private int _ks_flag;
        /// <summary>
        /// クラウド顧客表示フラグ　同じ名称のレコードを判定するとき
        /// </summary>

        public int ks_flag
        {
            get { return this._ks_flag; }
            set
            {
                if (_ks_flag == value) return;
                _ks_flag = value;
                RaisePropertyChanged(nameof(ks_flag));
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
        /// Gate for both checks: while false, they return empty without looking at any column.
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
        /// IsChecked, IsError and ToolTipString are only stored and announced; neither check writes
        /// to them.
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

        /// <summary>
        /// 登録可能かチェック
        /// </summary>
        /// <returns>登録可能な場合：True、登録不可能な場合Flase</returns>
        public bool IsRegistValid(string param = "")
        {
            // Valid means RegistValid returned no messages.
            var errorCont = RegistValid(param);
            return errorCont.Count == 0;
        }
        /// <summary>
        /// 登録時のバリデーションチェック
        /// </summary>
        /// <returns> Countが0：OK / 0以上：NG</returns>
        public List<string> RegistValid(string param)
        {
            // NameTypeValidation runs before NameValueValidation. Example: a new row with
            // IsChanged true, type 0 and a blank value gets the type message here, then the value
            // check clears the flag, so a second call returns no messages.
            List<string> errCheckList = new List<string>()
            {
                NameTypeValidation(),
                NameValueValidation()
            };
            // Empty results from passing checks are removed, leaving at most two messages.
            errCheckList.RemoveAll(s => s == string.Empty);
            return errCheckList;
        }
        /// <summary>
        /// 属性区分のチェックを行います。
        /// </summary>
        /// <returns></returns>
        private string NameTypeValidation()
        {
            string paramName = "属性";

            // Unedited rows pass whatever name_type holds.
            if (!IsChanged)
                return string.Empty;

            //必須時チェック
            if (name_type == 0)
            {
                // A zero type returns the E0001 message built with the 属性 label.
                return ShowMessage.GetErrorMessage(MessageError.E0001, paramName);
            }
            return string.Empty;
        }
        /// <summary>
        /// 属性名のチェックを行います。
        /// </summary>
        /// <returns></returns>
        public string NameValueValidation()
        {
            string paramName = "名称";

            // Unedited rows pass without reading the value.
            if (!IsChanged)
                return string.Empty;

            if (!string.IsNullOrWhiteSpace(name_value))
            {
                //桁数チェック
                if (name_value.Length > 50) //レングスは50桁とする→データベースの長さが50桁
                {
                    // Length counts UTF-16 chars: 51 characters return E0047, while 50 pass.
                    return ShowMessage.GetErrorMessage(MessageError.E0047, paramName);
                }
            }
            else
            {
                // A blank or whitespace name is not an error. For a new row (no id) it clears
                // IsChanged instead, so after this call that row counts as unedited and every later
                // check on it passes. Because this method is public, any caller can trigger that.
                if (!id.HasValue)
                    IsChanged = false;
            }

            return string.Empty;
        }
    }
}
