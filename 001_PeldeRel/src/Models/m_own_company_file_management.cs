/*
 * Holds one file record (id, file name, its base64 form, file path, upload path, display name and
 * a change flag) as a Livet NotificationObject, and checks it before registration. Each setter
 * returns early when the new value equals the stored one; otherwise it stores the value and raises
 * PropertyChanged for that property. RegistValid runs the field checks, of which there is only the
 * name requirement, and keeps the non-empty messages. IsRegistValid reports success when that list
 * is empty. Both read the current property values at call time.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 自社ファイル管理
    /// </summary>
    public class m_own_company_file_management : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // The equality guard skips both the store and the notification when the same id is
                // assigned again. RaisePropertyChanged gets no name, so the notification belongs
                // to the property it is called from.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _file_name;
        /// <summary>
        /// ﾌｧｲﾙ名(変換)
        /// </summary>
        public string file_name
        {
            get { return _file_name; }
            set
            {
                if (_file_name == value) return;
                _file_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is set independently of file_name, and neither setter updates the other.
        /// </summary>
        private string _file_name_base64;
        public string file_name_base64
        {
            get { return _file_name_base64; }
            set
            {
                if (_file_name_base64 == value) return;
                _file_name_base64 = value;
                RaisePropertyChanged();
            }
        }

        private string _file_path;
        public string file_path
        {
            get { return _file_path; }
            set
            {
                if (_file_path == value) return;
                _file_path = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// No member of this class sets IsChanged, so it changes only when a caller assigns it.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        private string _name_value;
        /// <summary>
        /// 名称
        /// </summary>
        public string name_value
        {
            get { return _name_value; }
            set
            {
                if (_name_value == value) return;
                _name_value = value;
                RaisePropertyChanged();
            }
        }

        private string _Upload_file_path;
        public string Upload_file_path
        {
            get { return _Upload_file_path; }
            set
            {
                if (_Upload_file_path == value) return;
                _Upload_file_path = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（名称：必須入力チェック）
        /// </summary>
        private string NameValueValidation()
        {
            // IsNullOrWhiteSpace treats null, "" and "   " alike as missing, so a name of only
            // spaces fails while " A " passes untrimmed.
            if (string.IsNullOrWhiteSpace(this.name_value))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "名称");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // This rebuilds the message list on every call rather than caching it, so the answer
            // follows the current name_value.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // With one check the list ends with zero or one entry: name_value null gives one E0001
            // message, and name_value "A" gives an empty list.
            var rowValidate = new List<string>()
            {
                NameValueValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion
    }
}
