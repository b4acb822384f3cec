/*
 * Holds one history record of an output or mail operation: its IDs, stored file reference, hash
 * value, password, mail addresses, display options and audit columns. The notifying properties
 * compare with their backing field and return early when equal; otherwise they store the value and
 * raise Livet's change notification. Constants name the three output methods and three storage
 * labels. String backing fields start as empty strings, so their getters return "" rather than
 * null until code assigns null.
 */
using System;

namespace PeldeRel.Models
{
    #region t_mail_histories
    public class t_mail_histories : Livet.NotificationObject
    {
        /// <summary>
        /// Output method codes: 1 for PDF, 2 for print and 3 for mail. Because they are const, each
        /// compiled use embeds the number itself.
        /// </summary>
        public const int C_OUTPUT_METHOD_PDF = 1;
        public const int C_OUTPUT_METHOD_PRINT = 2;
        public const int C_OUTPUT_METHOD_MAIL = 3;
        /// <summary>
        /// Fixed Japanese labels for electronic output, electronic transaction and scanner storage.
        /// String comparisons against them are exact and case-sensitive.
        /// </summary>
        public const string PROPERTY_NAME_ELECTRIC_OUTPUT = "電子保存(出力)";
        public const string PROPERTY_NAME_ELECTRIC_SAVE = "電子取引";
        public const string PROPERTY_NAME_SCANNER_SAVE = "スキャナ保存";

        /// <summary>
        /// Leaves every member at its initializer or default: strings empty, ints 0, nullables null
        /// and bools false.
        /// </summary>
        public t_mail_histories()
        { }

        #region id
        /// <summary>
        /// 【キー】
        /// </summary>
        private int _id;

        /// <summary>
        /// iD【キー】
        /// </summary>
        public int id
        {
            get { return _id; }
            set
            {
                // For this non-nullable key, 0 is the default, so assigning 0 to a fresh instance
                // returns here without notifying.
                if (this._id == value)
                    return;

                this._id = value;
                // The literal must match the property name exactly, because listeners filter on
                // it.
                RaisePropertyChanged("id");
            }
        }
        #endregion

        #region m_contract_id
        private int _m_contract_id;

        /// <summary>
        /// 契約管理ID
        /// </summary>
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                    return;

                this._m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }
        #endregion

        #region electric_storages_id
        /// <summary>
        /// Nullable, so a record need not point to an electronic storage entry. Null and 0 are
        /// different values here, and switching between them notifies.
        /// </summary>
        private int? _electric_storages_id;

        /// <summary>
        /// 電子証憑保存ID
        /// </summary>
        public int? electric_storages_id
        {
            get { return _electric_storages_id; }
            set
            {
                if (this._electric_storages_id == value)
                    return;

                this._electric_storages_id = value;
                RaisePropertyChanged("electric_storages_id");
            }
        }
        #endregion

        #region s3_file
        /// <summary>
        /// The empty-string default means a record with no stored file reads as "". Code that
        /// checks for a missing file must test for empty as well as null.
        /// </summary>
        private string _s3_file = string.Empty;

        /// <summary>
        /// S3格納ファイル
        /// </summary>
        public string s3_file
        {
            get { return _s3_file; }
            set
            {
                if (this._s3_file == value)
                    return;

                this._s3_file = value;
                RaisePropertyChanged("s3_file");
            }
        }
        #endregion

        #region item_key
        private string _item_key = string.Empty;

        /// <summary>
        /// ファイルハッシュ値
        /// </summary>
        public string item_key
        {
            get { return _item_key; }
            set
            {
                if (this._item_key == value)
                    return;

                this._item_key = value;
                RaisePropertyChanged("item_key");
            }
        }
        #endregion

        #region password
        /// <summary>
        /// Same empty-string default and equality check as the other strings. Assigning null to a
        /// record that still holds "" counts as a change and notifies.
        /// </summary>
        private string _password = string.Empty;

        /// <summary>
        /// パスワード
        /// </summary>
        public string password
        {
            get { return _password; }
            set
            {
                if (this._password == value)
                    return;

                this._password = value;
                RaisePropertyChanged("password");
            }
        }
        #endregion

        #region mail_address
        private string _mail_address = string.Empty;

        /// <summary>
        /// メールアドレス
        /// </summary>
        public string mail_address
        {
            get { return _mail_address; }
            set
            {
                if (this._mail_address == value)
                    return;

                this._mail_address = value;
                RaisePropertyChanged("mail_address");
            }
        }
        #endregion

        #region to_mail_address
        /// <summary>
        /// To, CC and Bcc each keep a single string. Nothing here splits or checks multiple
        /// addresses.
        /// </summary>
        private string _to_mail_address = string.Empty;

        /// <summary>
        /// メールアドレス(To)
        /// </summary>
        public string to_mail_address
        {
            get { return _to_mail_address; }
            set
            {
                if (this._to_mail_address == value)
                    return;

                this._to_mail_address = value;
                RaisePropertyChanged("to_mail_address");
            }
        }
        #endregion

        #region cc_mail_address
        private string _cc_mail_address = string.Empty;

        /// <summary>
        /// メールアドレス(CC)
        /// </summary>
        public string cc_mail_address
        {
            get { return _cc_mail_address; }
            set
            {
                if (this._cc_mail_address == value)
                    return;

                this._cc_mail_address = value;
                RaisePropertyChanged("cc_mail_address");
            }
        }
        #endregion

        #region bcc_mail_address
        private string _bcc_mail_address = string.Empty;

        /// <summary>
        /// メールアドレス(Bcc)
        /// </summary>
        public string bcc_mail_address
        {
            get { return _bcc_mail_address; }
            set
            {
                if (this._bcc_mail_address == value)
                    return;

                this._bcc_mail_address = value;
                RaisePropertyChanged("bcc_mail_address");
            }
        }
        #endregion

        #region mail_address_type
        /// <summary>
        /// Nullable, so an unset address type stays distinct from every numeric code.
        /// </summary>
        private int? _mail_address_type;

        /// <summary>
        /// 送信時メールアドレス種別
        /// </summary>
        public int? mail_address_type
        {
            get { return _mail_address_type; }
            set
            {
                if (this._mail_address_type == value)
                    return;

                this._mail_address_type = value;
                RaisePropertyChanged("mail_address_type");
            }
        }
        #endregion

        #region is_ScanSave
        /// <summary>
        /// These are plain public fields, not properties. They raise no change notification, and
        /// WPF data binding cannot bind to fields, so code reads and writes them directly.
        /// </summary>
        public bool is_ScanSave;
        #endregion

        #region is_ShowQuoteWithoutTax
        public bool is_ShowQuoteWithoutTax;
        #endregion  

        #region is_ShowCompleteConstruction
        public bool is_ShowCompleteConstruction;
        #endregion  

        #region is_ShowBroughtForwardAmount
        public bool is_ShowBroughtForwardAmount;
        #endregion

        #region is_ShowDeliveryDateChange
        public bool is_ShowDeliveryDateChange;

        /// <summary>
        /// Stays null unless set, and sits in the same region as is_ShowDeliveryDateChange.
        /// </summary>
        public DateTime? DeliveryYmd;
        #endregion

        #region download_flag
        /// <summary>
        /// Nullable, so a record with no download state can be told apart from one holding 0.
        /// </summary>
        private int? _download_flag;

        /// <summary>
        /// ダウンロードフラグ
        /// </summary>
        public int? download_flag
        {
            get { return _download_flag; }
            set
            {
                if (this._download_flag == value)
                    return;

                this._download_flag = value;
                RaisePropertyChanged("download_flag");
            }
        }
        #endregion

        #region created_user
        private int? _created_user;

        /// <summary>
        /// 作成ユーザID
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (this._created_user == value)
                    return;

                this._created_user = value;
                RaisePropertyChanged("created_user");
            }
        }
        #endregion

        #region created_at
        /// <summary>
        /// created_at, updated_at and deleted_at follow the same notifying pattern. DateTime?
        /// equality treats two nulls as equal and otherwise compares ticks only, ignoring Kind.
        /// </summary>
        private DateTime? _created_at;

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (this._created_at == value)
                    return;

                this._created_at = value;
                RaisePropertyChanged("created_at");
            }
        }
        #endregion

        #region updated_user
        private int? _updated_user;

        /// <summary>
        /// 更新ユーザID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (this._updated_user == value)
                    return;

                this._updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }
        #endregion

        #region updated_at
        private DateTime? _updated_at;

        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (this._updated_at == value)
                    return;

                this._updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }
        #endregion

        #region deleted_at
        private DateTime? _deleted_at;

        /// <summary>
        /// 削除日時
        /// </summary>
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                // Assigning null clears the deletion time, and it notifies only if a time was set
                // before.
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }
        #endregion
    }
    #endregion
}
