/*
 * Holds one purchase slip letter record as a bindable model on top of slip_headers. Each property
 * setter compares the incoming value with its stored field and returns early when they are equal.
 * Otherwise it stores the value and raises a change notification under the property's name. Only
 * slip_date and summary also set the inherited IsChangedHeader flag, so edits to those two mark
 * the header as changed while keys, print_time and audit fields do not. Clone produces a
 * field-by-field copy through MemberwiseClone.
 */
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入伝票書簡
    /// </summary>
    public class t_purchase_slip_letters : slip_headers
    {
        #region フィールド
        private int _id;
        private int _m_contract_id;
        private int _t_purchase_base_id;
        /// <summary>
        /// Backs the slip_date property, and the notification raised for it uses the name
        /// slip_date, not status_date.
        /// </summary>
        private DateTime? _status_date;
        private String _summary;
        private DateTime? _print_time;
        private int? _created_user;
        private DateTime? _created_at;
        private int? _updated_user;
        private DateTime? _updated_at;
        private DateTime? _deleted_at;
        #endregion

        #region フィールド プロパティ

        /// <summary>
        /// ID
        /// </summary>
        public int id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Skipping an equal value keeps RaisePropertyChanged from firing when a binding
                // writes back the same id, and every setter below follows the same early-return
                // pattern.
                if (this._id == value)
                    return;
                this._id = value;
                this.RaisePropertyChanged("id");
            }
        }
        /// <summary>
        /// 契約id
        /// </summary>
        public int m_contract_id
        {
            get
            {
                return this._m_contract_id;
            }
            set
            {
                if (this._m_contract_id == value)
                    return;
                this._m_contract_id = value;
                this.RaisePropertyChanged("m_contract_id");
            }
        }
        /// <summary>
        /// 仕入基礎ID
        /// </summary>
        public int t_purchase_base_id
        {
            get
            {
                return this._t_purchase_base_id;
            }
            set
            {
                if (this._t_purchase_base_id == value)
                    return;
                this._t_purchase_base_id = value;
                this.RaisePropertyChanged("t_purchase_base_id");
            }
        }
        /// <summary>
        /// ステータス日付
        /// </summary>
        public DateTime? slip_date
        {
            get
            {
                return this._status_date;
            }
            set
            {
                // object.Equals boxes both nullables, so two nulls count as equal while a null
                // against a date does not; setting null over null returns here without touching
                // IsChangedHeader.
                if (object.Equals((object)this._status_date, value))
                    return;
                this._status_date = value;
                // The flag is set before the notification, so slip_date handlers already see the
                // header marked as changed, and nothing in this class resets it.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("slip_date");
            }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public string summary
        {
            get
            {
                return this._summary;
            }
            set
            {
                // Strings compare by content, but null and empty are distinct, so changing null to
                // an empty string still stores it and marks the header changed.
                if (object.Equals((object)this._summary, (object)value))
                    return;
                this._summary = value;
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("summary");
            }
        }
        /// <summary>
        /// 印刷時間
        /// </summary>
        public DateTime? print_time
        {
            get
            {
                return this._print_time;
            }
            set
            {
                // Unlike slip_date and summary, recording a print time does not set
                // IsChangedHeader.
                if (object.Equals((object)this._print_time, value))
                    return;
                this._print_time = value;
                this.RaisePropertyChanged("print_time");
            }
        }
        /// <summary>
        /// 作成者
        /// </summary>
        public int? created_user
        {
            get
            {
                return this._created_user;
            }
            set
            {
                // Both the value and HasValue must match to skip; with null stored and 0 assigned,
                // GetValueOrDefault gives 0 for each, but HasValue differs, so the new 0 is stored
                // and notified.
                if (this._created_user.GetValueOrDefault() == value.GetValueOrDefault() && this._created_user.HasValue == value.HasValue)
                    return;
                this._created_user = value;
                this.RaisePropertyChanged("created_user");
            }
        }
        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime? created_at
        {
            get
            {
                return this._created_at;
            }
            set
            {
                if (object.Equals((object)this._created_at, value))
                    return;
                this._created_at = value;
                this.RaisePropertyChanged("created_at");
            }
        }
        /// <summary>
        /// 更新者
        /// </summary>
        public int? updated_user
        {
            get
            {
                return this._updated_user;
            }
            set
            {
                // Same null-aware check as created_user, so switching between null and 0 counts as
                // a change.
                if (this._updated_user.GetValueOrDefault() == value.GetValueOrDefault() && this._updated_user.HasValue == value.HasValue)
                    return;
                this._updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get
            {
                return this._updated_at;
            }
            set
            {
                if (object.Equals((object)this._updated_at, value))
                    return;
                this._updated_at = value;
                this.RaisePropertyChanged("updated_at");
            }
        }
        /// <summary>
        /// 削除日時
        /// </summary>
        public DateTime? deleted_at
        {
            get
            {
                return this._deleted_at;
            }
            set
            {
                if (object.Equals((object)this._deleted_at, value))
                    return;
                this._deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }
        #endregion

        #region ディープコピー
        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns>コピー後のオブジェクト</returns>
        public t_purchase_slip_letters Clone()
        {
            // MemberwiseClone copies every field, including those inherited from slip_headers,
            // into a new instance without running any setter, so no change notification fires for
            // the copy; the fields declared in this class are all value types or strings.
            return (t_purchase_slip_letters)this.MemberwiseClone();
        }
        #endregion
    }
}
