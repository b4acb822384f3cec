/*
 * A bindable record for one closing-date entry, with who-and-when audit fields. Each setter stores
 * the new value only when it differs from the current one, then raises a change notification
 * through the Livet NotificationObject base, so bound views refresh only on real changes. The
 * nullable audit fields can hold null, and moving between null and a value counts as a change.
 */
using System;
using Livet;
using Livet.EventListeners;
using NLog;
using Prism.Commands;
using Prism.Events;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace PeldeRel.Models
{
    /// <summary>
    /// 締日管理
    /// </summary>
    public class m_deadlines: NotificationObject
    {
        private Int32 _id;

        /// <summary>
        /// Byte limits the type code to 0–255, and it defaults to 0 until it is set.
        /// </summary>
        private Byte _supplier_type;

        /// <summary>
        /// This is not nullable, so an entry that is never assigned keeps DateTime.MinValue rather
        /// than null.
        /// </summary>
        private DateTime _closing_date;

        /// <summary>
        /// Null here and in the other nullable audit fields means the value has not been recorded.
        /// </summary>
        private Int32? _created_user;

        private DateTime? _created_at;

        private Int32? _updated_user;

        private DateTime? _updated_at;

        private DateTime? _deleted_at;

        #region 締日ID
        public Int32 id
        {
            get => this._id;
            set
            {
                // The inequality guard means assigning the current value again raises no
                // notification, which stops bound controls from refreshing for nothing.
                if (this._id != value)
                {
                    this._id = value;
                    // The string must match the property name exactly, or bindings listening for
                    // "id" will not see the change.
                    this.RaisePropertyChanged("id");
                }
            }
        }
        #endregion

        #region 締日区分
        public Byte supplier_type
        {
            get => this._supplier_type;
            set
            {
                if (this._supplier_type != value)
                {
                    this._supplier_type = value;
                    this.RaisePropertyChanged("supplier_type");
                }
            }
        }
        #endregion

        #region 締日単位（日付）
        public DateTime closing_date
        {
            get => this._closing_date;
            set
            {
                // DateTime equality compares ticks, so a value that differs only in time of day
                // still counts as a change.
                if (this._closing_date != value)
                {
                    this._closing_date = value;
                    this.RaisePropertyChanged("closing_date");
                }
            }
        }
        #endregion

        #region 作成者
        public Int32? created_user
        {
            get => this._created_user;
            set
            {
                if (this._created_user != value)
                {
                    this._created_user = value;
                    this.RaisePropertyChanged("created_user");
                }
            }
        }
        #endregion

        #region 作成日
        public DateTime? created_at
        {
            get => this._created_at;
            set
            {
                if (this._created_at != value)
                {
                    this._created_at = value;
                    this.RaisePropertyChanged("created_at");
                }
            }
        }
        #endregion

        #region 更新者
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
        #endregion

        #region 更新日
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
        #endregion

        #region 削除日
        public DateTime? deleted_at
        {
            get => this._deleted_at;
            set
            {
                // For DateTime?, the lifted != treats null-to-null as no change and null-to-date
                // as a change. The same holds for the other nullable audit setters.
                if (this._deleted_at != value)
                {
                    this._deleted_at = value;
                    this.RaisePropertyChanged("deleted_at");
                }
            }
        }
        #endregion
    }
}
