/*
 * Holds one property record for data binding: code, name, kana, owner, address parts, prefecture
 * id and name, contact numbers, map URL, remark, and update time and user. It also checks the
 * record before registration. Each setter stores a value and raises PropertyChanged only when the
 * value differs. RegistValid runs the code check and then the name check, and keeps the non-empty
 * messages in that order. IsRegistValid reports success when none remain. Both read the current
 * values at call time.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 物件マスタ
    /// </summary>
    public class m_properties : NotificationObject
    {
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                // id is int? here, unlike the non-nullable id in the other models, so a record
                // that has not been given an id holds null rather than 0.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _address_1;
        /// <summary>
        /// 住所1
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 == value) return;
                _address_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _address_2;
        /// <summary>
        /// 住所2
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 == value) return;
                _address_2 = value;
                RaisePropertyChanged();
            }
        }

        private string _fax_number;
        /// <summary>
        /// FAX番号
        /// </summary>
        public string fax_number
        {
            get { return _fax_number; }
            set
            {
                if (_fax_number == value) return;
                _fax_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsChanged is never set inside this class. It changes only when callers assign it, and no
        /// other setter touches it.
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

        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_prefecture_id;
        public int? m_prefecture_id
        {
            get { return _m_prefecture_id; }
            set
            {
                // m_prefecture_id and m_prefecture_prefectures_name are set separately; changing
                // the id does not refresh the name.
                if (_m_prefecture_id == value) return;
                _m_prefecture_id = value;
                RaisePropertyChanged();
            }
        }

        private string _m_prefecture_prefectures_name;
        public string m_prefecture_prefectures_name
        {
            get { return _m_prefecture_prefectures_name; }
            set
            {
                if (_m_prefecture_prefectures_name == value) return;
                _m_prefecture_prefectures_name = value;
                RaisePropertyChanged();
            }
        }

        private string _map_url;
        public string map_url
        {
            get { return _map_url; }
            set
            {
                if (_map_url == value) return;
                // map_url is stored as plain text, and no format check is applied.
                _map_url = value;
                RaisePropertyChanged();
            }
        }

        private string _owner_name;
        public string owner_name
        {
            get { return _owner_name; }
            set
            {
                if (_owner_name == value) return;
                _owner_name = value;
                RaisePropertyChanged();
            }
        }

        private string _postal_code;
        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                if (_postal_code == value) return;
                _postal_code = value;
                RaisePropertyChanged();
            }
        }

        private string _property_code;
        public string property_code
        {
            get { return _property_code; }
            set
            {
                if (_property_code == value) return;
                _property_code = value;
                RaisePropertyChanged();
            }
        }

        private string _property_kana;
        public string property_kana
        {
            get { return _property_kana; }
            set
            {
                if (_property_kana == value) return;
                // property_kana is independent of property_name; setting the name does not fill in
                // the kana.
                _property_kana = value;
                RaisePropertyChanged();
            }
        }

        private string _property_name;
        public string property_name
        {
            get { return _property_name; }
            set
            {
                if (_property_name == value) return;
                _property_name = value;
                RaisePropertyChanged();
            }
        }

        private string _remark;
        /// <summary>
        /// 備考
        /// </summary>
        public string remark
        {
            get { return _remark; }
            set
            {
                // remark has no check, so empty or whitespace text is accepted; only the code and
                // the name are required.
                if (_remark == value) return;
                _remark = value;
                RaisePropertyChanged();
            }
        }

        private string _tell_number;
        /// <summary>
        /// 電話番号
        /// </summary>
        public string tell_number
        {
            get { return _tell_number; }
            set
            {
                if (_tell_number == value) return;
                _tell_number = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as equal and raises nothing.
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                // updated_user is only stored; nothing here fills it or updated_at automatically
                // when other fields change.
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（物件コード：必須入力チェック）
        /// </summary>
        private string PropertyCodeValidation()
        {
            // Whitespace-only codes fail: "   " and null both give the E0001 message labelled
            // 物件コード, while " P01 " passes without trimming.
            if (string.IsNullOrWhiteSpace(this.property_code))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "物件コード");
            }
            return string.Empty;
        }

        /// <summary>
        /// バリデーション（物件名：必須入力チェック）
        /// </summary>
        private string PropertyNameValidation()
        {
            // The name follows the same rule: null, "" or spaces produce one message labelled 物件名.
            if (string.IsNullOrWhiteSpace(this.property_name))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "物件名");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // This calls RegistValid each time, so both checks run and their messages are built
            // even when only the yes/no answer is needed.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // The order here fixes the message order. With both fields blank the list is the code
            // message followed by the name message; with property_code "P01" and property_name "",
            // only the name message remains after filtering.
            var rowValidate = new List<string>()
            {
                PropertyCodeValidation(),
                PropertyNameValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion
    }
}
