/*
 * Holds one attachment-file record exchanged as JSON, tied to a contract and an event by their
 * IDs, with every field exposed as a property that notifies listeners when it changes. Json.NET
 * maps each snake_case key through JsonProperty and assigns through the public setters, so
 * deserializing a value that differs from the field's default also raises a change notification.
 * Every setter follows one pattern: compare with the backing field, return early when equal,
 * otherwise store the value and raise PropertyChanged under the property's own name.
 */
using Livet;
using Newtonsoft.Json;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// APIレスポンス用データモデル
    /// </summary>
    [JsonObject("t_attachment_files")]
    public class t_attachment_files : NotificationObject
    {
        /// <summary>
        /// ID
        /// </summary>
        private int? _id;

        /// <summary>
        /// 契約情報ID
        /// </summary>
        private int? _m_contract_id;

        /// <summary>
        /// 取引情報ID
        /// </summary>
        private int? _t_event_id;

        /// <summary>
        /// 添付ファイル名
        /// </summary>
        private string _attachment_file_name;

        /// <summary>
        /// 添付ファイルパス
        /// </summary>
        private string _attachment_file_path;

        /// <summary>
        /// 添付ファイルURL
        /// </summary>
        private string _attachment_file_url;

        /// <summary> 作成者ID </summary>
        private int? _created_user;
        /// <summary> 登録日時 </summary>
        private DateTime? _created_at;
        /// <summary> 更新者ID </summary>
        private int? _updated_user;
        /// <summary> 更新日時 </summary>
        private DateTime? _updated_at;
        /// <summary> 削除日時 </summary>
        private DateTime? _deleted_at;

        /// <summary> ID </summary>
        [JsonProperty("id")]
        public int? id
        {
            get { return _id; }
            set
            {
                // Lifted int? equality: two nulls compare equal and null never equals a number, so
                // assigning null to an id that is already null raises nothing, while 0 replacing
                // null is stored and announced.
                if (_id == value) { return; }

                _id = value;
                // The literal string must match the property name exactly; a view listening for
                // "id" would otherwise never refresh, and renaming the property means changing
                // this string too.
                RaisePropertyChanged("id");
            }
        }

        /// <summary> 契約情報ID </summary>
        [JsonProperty("m_contract_id")]
        public int? m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value) { return; }

                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }

        /// <summary> 取引情報ID </summary>
        [JsonProperty("t_event_id")]
        public int? t_event_id
        {
            get { return _t_event_id; }
            set
            {
                if (_t_event_id == value) { return; }

                _t_event_id = value;
                RaisePropertyChanged("t_event_id");
            }
        }

        /// <summary> 添付ファイル名 </summary>
        [JsonProperty("attachment_file_name")]
        public string attachment_file_name
        {
            get { return _attachment_file_name; }
            set
            {
                // String == compares contents ordinally, so assigning an equal but separate string
                // instance counts as no change and the old instance stays in the field.
                if (_attachment_file_name == value) { return; }
                _attachment_file_name = value;
                RaisePropertyChanged("attachment_file_name");
            }
        }

        /// <summary> 添付ファイルパス </summary>
        [JsonProperty("attachment_file_path")]
        public string attachment_file_path
        {
            get { return _attachment_file_path; }
            set
            {
                if (_attachment_file_path == value) { return; }
                _attachment_file_path = value;
                RaisePropertyChanged("attachment_file_path");
            }
        }

        /// <summary> 添付ファイルURL </summary>
        [JsonProperty("attachment_file_url")]
        public string attachment_file_url
        {
            get { return _attachment_file_url; }
            set
            {
                if (_attachment_file_url == value) { return; }
                _attachment_file_url = value;
                RaisePropertyChanged("attachment_file_url");
            }
        }

        /// <summary> 作成者ID </summary>
        [JsonProperty("created_user")]
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value) { return; }

                // created_user and updated_user hold IDs only; no name is resolved here, and null
                // means nothing was assigned or the JSON carried null.
                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }
        /// <summary> 登録日時 </summary>
        [JsonProperty("created_at")]
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one just in Kind, such as Utc against Local with equal ticks, counts as equal
                // and the stored value keeps its old Kind.
                if (_created_at == value) { return; }

                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }
        /// <summary> 更新者ID </summary>
        [JsonProperty("updated_user")]
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) { return; }

                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }
        /// <summary> 更新日時 </summary>
        [JsonProperty("updated_at")]
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) { return; }

                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }
        /// <summary> 削除日時 </summary>
        [JsonProperty("deleted_at")]
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                // Setting null when deleted_at is already null returns early; a date replacing
                // null, or null replacing a date, is stored and announced.
                if (_deleted_at == value) { return; }

                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }

    }
}
