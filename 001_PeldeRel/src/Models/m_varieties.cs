/*
 * Holds one variety row for an editable grid, where a row whose id is still 0 is treated as a new
 * row. The code and name setters decide IsChanged: a new row counts as changed only while at least
 * one of the two holds text, and an existing row is marked changed on any edit. The validators
 * skip unchanged rows, and for a new row with both fields blank they reset IsChanged to false. An
 * untouched blank row therefore passes both the per-column IDataErrorInfo checks and RegistValid.
 */
using PeldeRel.Helpers;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// Notification comes from Prism's BindableBase, and the per-column error text comes from
    /// IDataErrorInfo.
    /// </summary>
    public class m_varieties : BindableBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        private int _id;
        /// <summary>
        /// 企業ID
        /// </summary>
        private int _m_contract_id;
        /// <summary>
        /// 品種区分
        /// </summary>
        private int _variety_type;
        /// <summary>
        /// 品種区分名（表示用）
        /// </summary>
        private string _variety_type_name;
        /// <summary>
        /// 品種コード
        /// </summary>
        private string _variety_code;
        /// <summary>
        /// 品種名
        /// </summary>
        private string _variety_name;
        /// <summary>
        /// 順序
        /// </summary>
        private int _order;
        /// <summary>
        /// 作成者 (create_user)
        /// </summary>
        private int? _created_user;
        /// <summary>
        /// 作成日 (create_at)
        /// </summary>
        private DateTime? _created_at;
        /// <summary>
        /// 更新者 (update_user)
        /// </summary>
        private int? _updated_user;
        /// <summary>
        /// 更新日 (update_at)
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// 削除日 (deleted_at)
        /// </summary>
        private DateTime? _deleted_at;
        /// <summary>
        /// 変更チェック
        /// </summary>
        private bool _IsChanged;
        /// <summary>
        /// チェック;
        /// </summary>
        private bool _IsChecked;

        private bool _IsError;
        /// <summary>
        /// ID
        /// </summary>
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                // id notifies without touching IsChanged, but it decides new versus existing in
                // the code and name setters and validators. It therefore has to hold its final
                // value before those fields are edited, or IsChanged follows the wrong rule.
                if (_id == value) { return; }
                _id = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 企業ID
        /// </summary>
        public int m_contract_id
        {
            get
            {
                return _m_contract_id;
            }
            set
            {
                if (_m_contract_id == value) { return; }
                _m_contract_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種区分
        /// </summary>
        public int variety_type
        {
            get
            {
                return _variety_type;
            }
            set
            {
                if (_variety_type == value) { return; }
                _variety_type = value;
                IsChanged = true;
                RaisePropertyChanged();
                // Changing the type re-announces code and name so that a bound view re-runs their
                // checks alongside it.
                RaisePropertyChanged("variety_code");
                RaisePropertyChanged("variety_name");

            }
        }

        /// <summary>
        /// 品種区分名（表示用）
        /// </summary>
        public string variety_type_name
        {
            get
            {
                return _variety_type_name;
            }
            set
            {
                if (_variety_type_name == value) { return; }
                _variety_type_name = value;
                IsChanged = true;
                RaisePropertyChanged();
                RaisePropertyChanged("variety_code");
                RaisePropertyChanged("variety_name");
            }
        }

        /// <summary>
        /// 品種コード
        /// </summary>
        public string variety_code
        {
            get
            {
                return _variety_code;
            }
            set
            {
                if (_variety_code == value) { return; }
                _variety_code = value;
                // 新規
                if (id == 0)
                {
                    // 空白でないかどうか
                    if (variety_name != "" && variety_name != null || variety_code!="" && variety_code != null)
                    {
                        // && binds tighter than ||, so this branch runs when the name is non-empty
                        // or the code is non-empty. For example, on a new row, setting the code to
                        // A while the name is null marks the row changed, and clearing the code
                        // back to an empty string makes it unchanged again.
                        IsChanged = true;
                    }
                    else
                    {
                        IsChanged = false;
                    }

                }
                // 編集
                else
                {
                    // An existing row is marked changed on any edit, even one that restores the
                    // loaded text, because nothing compares the new value with the stored one.
                    IsChanged = true;
                }
                RaisePropertyChanged();
                // Announces the name too, so its required-field error appears or clears as soon as
                // the code is typed.
                RaisePropertyChanged("variety_name");
            }
        }

        /// <summary>
        /// 品種名
        /// </summary>
        public string variety_name
        {
            get
            {
                return _variety_name;
            }
            set
            {
                if (_variety_name == value) { return; }
                _variety_name = value;
                // 新規
                if (id == 0)
                {
                    // 空白でないかどうか
                    if (variety_name != "" && variety_name != null || variety_code != "" && variety_code != null)
                    {
                        // Same test as in the code setter. A single space counts as text here, so
                        // the row becomes changed and then fails the whitespace check in the name
                        // validation.
                        IsChanged = true;
                    }
                    else
                    {
                        IsChanged = false;
                    }

                }
                // 編集
                else
                {
                    IsChanged = true;
                }
                RaisePropertyChanged();
                // Re-announces the code so its required-field error follows what happens to the
                // name.
                RaisePropertyChanged("variety_code");
            }
        }

        /// <summary>
        /// 順序
        /// </summary>
        public int order
        {
            get
            {
                return _order;
            }
            set
            {
                if (_order == value) { return; }
                _order = value;
                // Reordering marks the row as changed, whether or not the row is new.
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成者 (create_user)
        /// </summary>
        public int? created_user
        {
            get
            {
                return _created_user;
            }
            set
            {
                if (_created_user == value) { return; }
                _created_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成日 (create_at)
        /// </summary>
        public DateTime? created_at
        {
            get
            {
                return _created_at;
            }
            set
            {
                if (_created_at == value) { return; }
                _created_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新者 (update_user)
        /// </summary>
        public int? updated_user
        {
            get
            {
                return _updated_user;
            }
            set
            {
                if (_updated_user == value) { return; }
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新日 (update_at)
        /// </summary>
        public DateTime? updated_at
        {
            get
            {
                return _updated_at;
            }
            set
            {
                if (_updated_at == value) { return; }
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 削除日 (deleted_at)
        /// </summary>
        public DateTime? deleted_at
        {
            get
            {
                return _deleted_at;
            }
            set
            {
                if (_deleted_at == value) { return; }
                _deleted_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 変更チェック
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                if (_IsChanged == value) { return; }
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// チェック
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (_IsChecked == value) { return; }
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                if (_IsError == value) { return; }
                _IsError = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ツールチップ
        /// </summary>
        private string _ToolTipString;
        public string ToolTipString
        {
            get { return _ToolTipString; }
            set
            {
                if (_ToolTipString == value) { return; }
                _ToolTipString = value;
                RaisePropertyChanged();
            }

        }

        /// <summary>
        /// バリデーションチェック
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when the code and name checks both return empty. Each call runs the checks
            // again and can reset IsChanged as a side effect.
            return RegistValid().Count == 0;
        }

        public List<string> RegistValid()
        {
            List<string> errList = new List<string>();
            // The order matters. VarietyCdValidation may set IsChanged to false for a blank new
            // row, after which VarietyNameValidation returns early. For example, a new row with
            // code A and an empty name yields one entry, the name-required message.
            errList.Add(VarietyTypeNameValidation());
            errList.Add(VarietyCdValidation());
            errList.Add(VarietyNameValidation());
            errList.RemoveAll((s) => s == string.Empty);

            return errList;
        }

        // 入力項目のバリデーション
        #region 品種区分
        private string VarietyTypeNameValidation()
        {
            return string.Empty;
        }
        #endregion

        #region 品種コード
        private string VarietyCdValidation()
        {
            ///品種コード
            const string colName = "品種コード";

            // A row that was never edited reports no error, so a grid of freshly loaded rows shows
            // no errors until a cell changes.
            if (!IsChanged)
            {
                return string.Empty;
            }

            // 新規登録の行後がすべて未入力かチェック
            if (id == 0)
            {
                if (variety_name == "" || variety_name == null)
                {
                    if (variety_code == "" || variety_code == null)
                    {
                        // Validation has a side effect here: reading this error resets a blank new
                        // row to unchanged, which also raises a notification for IsChanged.
                        IsChanged = false;
                        return string.Empty;
                    }
                }
            }

            // 入力チェック
            if (string.IsNullOrWhiteSpace(variety_code))
            {
                // A null, empty or whitespace-only code fails. Unlike the name, the code has no
                // length limit in this class.
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            }

            return string.Empty;
        }
        #endregion

        #region 品種名バリデーション
        private string VarietyNameValidation()
        {
            /// 品種名
            const string colName = "品種名";

            if (!IsChanged)
            {
                return string.Empty;
            }

            // 新規登録の行後がすべて未入力かチェック
            if (id == 0)
            {
                if (variety_name == "" || variety_name == null)
                {
                    if (variety_code == "" || variety_code == null)
                    {
                        // The same blank-new-row reset as in the code check, so whichever column
                        // is validated first clears IsChanged.
                        IsChanged = false;
                        return string.Empty;
                    }
                }
            }

            // 入力チェック
            if (string.IsNullOrWhiteSpace(variety_name))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            }
            else if (variety_name.Length > 50)
            {
                // Names longer than 50 characters fail, so 50 characters pass and 51 fail.
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, colName);
            }

            return string.Empty;
        }
        #endregion

        #region IDataErrorInfo Error
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        #region IDataErrorInfo this[string columnName]
        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Stays null for columns outside the switch, such as order or id, which a binding
                // reads as no error.
                string message = null;

                switch (columnName)
                {
                    // 品種区分
                    case "variety_type_name":
                        message = VarietyTypeNameValidation();
                        break;
                    // 品種コード
                    case "variety_code":
                        message = VarietyCdValidation();
                        break;
                    // 品種名
                    case "variety_name":
                        message = VarietyNameValidation();
                        break;
                    default:
                        break;
                }
                return message;
            }
        }
        #endregion
    }
}
