/*
 * Holds one row of contract-document names as a bindable Prism model that WPF can validate through
 * IDataErrorInfo. Each property setter ignores assignments of an equal value and otherwise stores
 * the value and raises PropertyChanged. The name_value setter also recomputes IsChanged, which
 * gates both field validators. Those validators feed two paths: the indexer that bindings query
 * per column, and RegistValid, which gathers the messages before registration. Until name_value
 * has been edited, neither path reports an error.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 契約書名称
    /// </summary>
    public class m_system_names : BindableBase, IDataErrorInfo
    {

        #region プロパティ
        /// <summary>
        /// JsonIgnore keeps the IDataErrorInfo members out of Newtonsoft serialization; the other
        /// flags (target, IsChanged, IsChecked, IsError, ToolTipString) carry no such attribute and
        /// are serialized with the data.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                // Object-level errors are never reported; all errors come from the per-column
                // indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// 検索処理プロパティ
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string resultMessage = null;
                // Only name_type and name_value are validated; any other column leaves
                // resultMessage null, which IDataErrorInfo treats as no error.
                switch (columnName)
                {
                    case nameof(name_type):
                        resultMessage = NameTypeValidation();
                        break;
                    case nameof(name_value):
                        resultMessage = NameValueValidation();
                        break;
                }
                return resultMessage;
            }
        }

        /// <summary>
        /// 選択中プロパティ
        /// </summary>
        private bool _target;
        public bool target
        {
            get { return _target; }
            set
            {
                // This equality guard, repeated in every setter, stops a rebinding of the same
                // value from raising PropertyChanged again.
                if(_target == value)
                    return;
                _target = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        private int? _id;
        /// <summary>
        /// A null id is the case that the name_value setter treats specially when deciding whether
        /// the row counts as changed.
        /// </summary>
        public int? id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 基本契約ID
        /// </summary>
        private int _m_contract_id;
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 属性プロパティ
        /// </summary>
        private byte _name_type;
        /// <summary>
        /// Changing name_type alone does not set IsChanged. It does switch the length limit that
        /// NameValueValidation applies to name_value.
        /// </summary>
        public byte name_type
        {
            get { return _name_type; }
            set
            {
                if (_name_type == value)
                    return;
                _name_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 名称プロパティ
        /// </summary>
        private string _name_value;
        public string name_value
        {
            get { return _name_value; }
            set
            {
                if (_name_value == value)
                    return;
                _name_value = value;

                // With no id, an empty or null name leaves the row unchanged, so clearing a row
                // that was only typed into hides its errors again. With an id, any new value, even
                // an empty one, marks it changed. For example, with id null, typing "abc" gives
                // true and then clearing it gives false; with id 7, clearing gives true.
                if ((!id.HasValue && _name_value == "") || (!id.HasValue && _name_value == null))
                {
                    IsChanged = false;
                }
                else
                {
                    IsChanged = true;
                }

                // IsChanged is set before this notification, so when the binding re-reads the
                // indexer for name_value, the validators already see the current flag.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 表示順プロパティ
        /// </summary>
        private int _order;
        public int order
        {
            get { return _order; }
            set
            {
                if (_order == value)
                    return;
                _order = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// QUOTATIONS区分プロパティ
        /// </summary>
        private byte _ks_flag;
        public byte ks_flag
        {
            get { return _ks_flag; }
            set
            {
                if (_ks_flag == value)
                    return;
                _ks_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成者id
        /// </summary>
        private int? _created_user;
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成日
        /// </summary>
        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新者id
        /// </summary>
        private int? _updated_user;
        public int? updated_user
        {
          get { return _updated_user; }
          set
          {
              if (_updated_user == value)
                  return;
              _updated_user = value;
              RaisePropertyChanged();
          }
        }

        /// <summary>
        /// 更新日
        /// </summary>
        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 消去日
        /// </summary>
        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// データ項目変更フラグ
        /// </summary>
        private bool _IsChanged;

        /// <summary>
        /// データ項目変更フラグフラグプロパティ
        /// </summary>
        public bool IsChanged
        {
            // Validation depends on this flag. Setting it directly from outside also turns the
            // checks on or off, but it raises no notification for name_type or name_value, so
            // bound error displays refresh only when those properties are next re-queried.
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// チェックフラグ
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        /// チェックフラグプロパティ
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 検索エラーフラグ
        /// </summary>
        private bool _IsError;

        /// <summary>
        /// 検索エラーフラグプロパティ
        /// </summary>
        public bool IsError
        {
            get { return _IsError; }
            set
            {
                if (_IsError == value)
                    return;
                _IsError = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 検索エラー変更文字結合対応フラグプロパティTOP用
        /// </summary>
        private string _ToolTipString;
        public string ToolTipString
        {
            get { return _ToolTipString; }
            set
            {
                if (_ToolTipString == value)
                    return;
                _ToolTipString = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #region コンストラクタ

        #endregion
        #region バリデーション
        /// <summary>
        /// 契約書名称を登録する場合のバリデーションチェック');
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Runs the full validator list, so the result is true only when neither validator
            // returned a message.
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 契約書名称を登録する場合のバリデーションチェック');
        /// </summary>
        /// <returns></returns>
        public List<String> RegistValid()
        {
            var resultList = new List<string>();

            // The validators are called in a fixed order, so the list holds the name_type message
            // first, then the name_value message, matching the order of the fields.
            resultList.Add(NameTypeValidation());
            resultList.Add(NameValueValidation());

            // Each validator returns string.Empty when valid, so removing empty entries leaves
            // only real messages. On an unchanged row both are removed and the list is empty.
            resultList.RemoveAll(s => s == string.Empty);

            return resultList;
        }

        #region バリデーションチェック(1項目)
        /// <summary>
        /// 属性のバリデーションチェック');
        /// </summary>
        /// <returns></returns>
        private string NameTypeValidation()
        {
            var name = "属性";
            var resultMessage = string.Empty;

            //Ver1.1.1.1 少な目に表示されてしまう不具合の対応
            if (!IsChanged)
            {
                // An unchanged row passes, so a blank row added to a grid is not flagged before
                // the user types into it.
                return string.Empty;
            }

            // A name_type of 0, which is also the byte default for a new instance, counts as not
            // selected.
            if (this.name_type == 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { name });
            }

            return string.Empty;
        }

        /// <summary>
        /// 名称のバリデーションチェック');
        /// </summary>
        /// <returns></returns>
        private string NameValueValidation()
        {
            var name = "名称";
            
            //Ver1.1.1.1 少な目に表示されてしまう不具合の対応
            if (!IsChanged)
            {
                return string.Empty;
            }

            // Whitespace-only names are rejected as required. This check comes before the length
            // checks, so a null value never reaches the Length calls below.
            if (string.IsNullOrWhiteSpace(this.name_value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { name });
            }
            else if (this.name_type == 2)
            {
                // Type 2 has a 5-character limit; for example "ABCDE" passes and "ABCDEF" fails
                // with E0047. Length counts UTF-16 code units, not visible characters.
                if (this.name_value.Length > 5)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { name });
                }
            }
            else
            {
                // Every other name_type, including 0, gets a 50-character limit. A 6-character
                // name is therefore accepted here.
                if (this.name_value.Length > 50)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0047, new string[] { name });
                }
            }

            // An empty string means valid, which is what RegistValid relies on when it filters out
            // entries.
            return string.Empty;
        }

        #endregion

        #endregion
    }
}
