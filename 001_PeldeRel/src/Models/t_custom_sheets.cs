/*
 * Plain change-notifying model for one sheet record holding ids, names, file fields, an order
 * value and audit stamps. Each property wraps a private field and raises a change notification
 * through the Livet base class only when the new value differs from the stored one. It has no
 * behaviour beyond storing values, so any loading, saving or validation happens in the code that
 * uses it.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 工事台帳マスタのモデルクラス
    /// </summary>
    public class t_custom_sheets : NotificationObject
    {
        /// <summary>
        /// Nullable keys and audit stamps start as null. Assigning null over null counts as
        /// unchanged, while going from null to any value, including 0, notifies.
        /// </summary>
        private System.Nullable<int> _id;
        private System.Nullable<int> _m_contract_id;
        /// <summary>
        /// Unlike the other ids, sheet_id is a non-nullable int, so it starts at 0 and cannot
        /// express "not set".
        /// </summary>
        private int _sheet_id;
        private string _sheet_name;
        /// <summary>
        /// The two file fields start as empty strings, whereas _sheet_name and _s3_path_base64
        /// start as null, so code reading them should expect both forms.
        /// </summary>
        private string _s3_file = string.Empty;
        private string _file_name = string.Empty;
        private System.Nullable<int> _display_order;
        private string _s3_path_base64;

        private System.Nullable<int> _created_user;
        private System.Nullable<System.DateTime> _created_at;
        private System.Nullable<int> _updated_user;
        private System.Nullable<System.DateTime> _updated_at;
        private System.Nullable<System.DateTime> _deleted_at;

        /// <summary>
        /// Leaves every field at its initialiser value; nothing is loaded here.
        /// </summary>
        public t_custom_sheets()
        {
        }

        /// <summary>
        /// ID
        /// </summary>
        public System.Nullable<int> id
        {
            get { return this._id; }
            set
            {
                // Uses the lifted != on int?: assigning 5 when 5 is stored does nothing, while
                // assigning null when 5 is stored notifies.
                if ((_id != value))
                {
                    this._id = value;
                    this.RaisePropertyChanged(nameof(id));
                }
            }
        }

        /// <summary>
        /// m_contractのリレーションキー
        /// </summary>
        public System.Nullable<int> m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if ((_m_contract_id != value))
                {
                    this._m_contract_id = value;
                    this.RaisePropertyChanged(nameof(m_contract_id));
                }
            }
        }

        /// <summary>
        /// 様式番号
        /// </summary>
        public int sheet_id
        {
            // Assigning 0 to a freshly built instance raises nothing, because the field already
            // holds 0.
            get { return this._sheet_id; }
            set
            {
                if ((_sheet_id != value))
                {
                    this._sheet_id = value;
                    this.RaisePropertyChanged(nameof(sheet_id));
                }
            }
        }

        /// <summary>
        /// 様式名称
        /// </summary>
        public string sheet_name
        {
            get { return this._sheet_name; }
            set
            {
                // String != compares contents ordinally, so assigning an equal but distinct string
                // instance raises nothing, while a change in case does notify.
                if ((_sheet_name != value))
                {
                    this._sheet_name = value;
                    this.RaisePropertyChanged(nameof(sheet_name));
                }
            }
        }

        /// <summary>
        /// ﾌｧｲﾙ名(BASE64)
        /// </summary>
        public string s3_file
        {
            get { return this._s3_file; }
            set
            {
                // The value is stored as given; this setter does no encoding, decoding or
                // checking.
                if ((_s3_file != value))
                {
                    this._s3_file = value;
                    this.RaisePropertyChanged(nameof(s3_file));
                }
            }
        }

        /// <summary>
        /// ﾌｧｲﾙ名(変換)
        /// </summary>
        public string file_name
        {
            get { return this._file_name; }
            set
            {
                if ((_file_name != value))
                {
                    this._file_name = value;
                    this.RaisePropertyChanged(nameof(file_name));
                }
            }
        }

        /// <summary>
        /// 表示順序
        /// </summary>
        public System.Nullable<int> display_order
        {
            get { return this._display_order; }
            set
            {
                // The field is nullable, so a record may carry no order at all, and the setter
                // accepts any int, including negatives.
                if ((_display_order != value))
                {
                    this._display_order = value;
                    this.RaisePropertyChanged(nameof(display_order));
                }
            }
        }

        /// <summary>
        /// S3パス
        /// </summary>
        public string s3_path_base64
        {
            get { return this._s3_path_base64; }
            set
            {
                if ((_s3_path_base64 != value))
                {
                    this._s3_path_base64 = value;
                    this.RaisePropertyChanged(nameof(s3_path_base64));
                }
            }
        }
        /// <summary>
        /// 登録ユーザ
        /// </summary>
        public System.Nullable<int> created_user
        {
            get { return this._created_user; }
            set
            {
                if ((_created_user != value))
                {
                    this._created_user = value;
                    this.RaisePropertyChanged(nameof(created_user));
                }
            }
        }

        /// <summary>
        /// 登録年月日
        /// </summary>
        public System.Nullable<System.DateTime> created_at
        {
            get { return this._created_at; }
            set
            {
                // DateTime equality compares only ticks and ignores Kind. Assigning the same ticks
                // with a different Kind therefore raises no notification and keeps the previously
                // stored Kind.
                if ((_created_at != value))
                {
                    this._created_at = value;
                    this.RaisePropertyChanged(nameof(created_at));
                }
            }
        }

        /// <summary>
        /// 更新ユーザー
        /// </summary>
        public System.Nullable<int> updated_user
        {
            get { return this._updated_user; }
            set
            {
                // Uses the same lifted comparison as id.
                if ((_updated_user != value))
                {
                    this._updated_user = value;
                    this.RaisePropertyChanged(nameof(updated_user));
                }
            }
        }

        /// <summary>
        /// 更新年月日
        /// </summary>
        public System.Nullable<System.DateTime> updated_at
        {
            get { return this._updated_at; }
            set
            {
                if ((_updated_at != value))
                {
                    this._updated_at = value;
                    this.RaisePropertyChanged(nameof(updated_at));
                }
            }
        }

        /// <summary>
        /// 削除年月日
        /// </summary>
        public System.Nullable<System.DateTime> deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                // Uses the same tick-only comparison as created_at; setting null after a value
                // notifies, and setting null again does not.
                if ((_deleted_at != value))
                {
                    this._deleted_at = value;
                    this.RaisePropertyChanged(nameof(deleted_at));
                }
            }
        }
    }
}
