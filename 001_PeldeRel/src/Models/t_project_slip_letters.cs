/*
 * Models one t_project_slip_letters row on top of slip_headers, adding its own id, contract,
 * project base, slip date, summary, print time and audit columns as nullable bindable properties.
 * Every setter skips unchanged values and raises the inherited RaisePropertyChanged with the
 * property name. Only slip_date and summary also set the inherited IsChangedHeader flag, so edits
 * to the other columns leave it as it was. Clone returns a shallow copy of the whole object.
 */
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// t_project_slip_lettersテーブルのモデル
    /// </summary>
    public class t_project_slip_letters : slip_headers
    {
        #region フィールド宣言

        /// <summary>
        /// id
        /// </summary>
        private int? _id;

        /// <summary>
        /// m_contract_id
        /// </summary>
        private int? _m_contract_id;

        /// <summary>
        /// t_project_base_id
        /// </summary>
        private int? _t_project_base_id;

        /// <summary>
        /// slip_date
        /// </summary>
        private DateTime? _slip_date;

        /// <summary>
        /// summary
        /// </summary>
        private string _summary;

        /// <summary>
        /// print_time
        /// </summary>
        private DateTime? _print_time;

        /// <summary>
        /// created_user
        /// </summary>
        private int? _created_user;

        /// <summary>
        /// created_at
        /// </summary>
        private DateTime? _created_at;

        /// <summary>
        /// updated_user
        /// </summary>
        private int? _updated_user;

        /// <summary>
        /// updated_at
        /// </summary>
        private DateTime? _updated_at;

        /// <summary>
        /// deleted_at
        /// </summary>
        private DateTime? _deleted_at;

        #endregion

        #region プロパティ定義

        /// <summary>
        /// id getter/setter
        /// </summary>
        public int? id
        {
            // Every key here is int?, so null, not 0, is the unset state and a new instance reads
            // null until a value is assigned.
            get { return this._id; }
            set
            {
                // Nullable comparison: null equals null, and null differs from any number
                // including 0, so clearing a set id raises a notification.
                if (this._id == value)
                    return;

                this._id = value;
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// m_contract_id getter/setter
        /// </summary>
        public int? m_contract_id
        {
            get { return this._m_contract_id; }
            set
            {
                if (this._m_contract_id == value)
                    return;

                this._m_contract_id = value;
                this.RaisePropertyChanged("m_contract_id");
            }
        }

        /// <summary>
        /// t_project_base_id getter/setter
        /// </summary>
        public int? t_project_base_id
        {
            get { return this._t_project_base_id; }
            set
            {
                if (this._t_project_base_id == value)
                    return;

                this._t_project_base_id = value;
                this.RaisePropertyChanged("t_project_base_id");
            }
        }

        /// <summary>
        /// slip_date getter/setter
        /// </summary>
        public DateTime? slip_date
        {
            get { return this._slip_date; }
            set
            {
                if (this._slip_date == value)
                    return;

                this._slip_date = value;
                // The flag is set before this property's notification, so handlers for slip_date
                // already see IsChangedHeader as true. Setting the same date again returns early
                // and leaves the flag alone; nothing in this class sets it back to false.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("slip_date");
            }
        }

        /// <summary>
        /// summary getter/setter
        /// </summary>
        public string summary
        {
            get { return this._summary; }
            set
            {
                if (this._summary == value)
                    return;

                this._summary = value;
                // Like slip_date, a summary edit marks the header; going from null to an empty
                // string counts as a change, since string equality treats them as different.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("summary");
            }
        }

        /// <summary>
        /// print_time getter/setter
        /// </summary>
        public DateTime? print_time
        {
            get { return this._print_time; }
            set
            {
                if (this._print_time == value)
                    return;

                // No IsChangedHeader here, so recording a print time alone leaves the header flag
                // untouched.
                this._print_time = value;
                this.RaisePropertyChanged("print_time");
            }
        }

        /// <summary>
        /// created_user getter/setter
        /// </summary>
        public int? created_user
        {
            get { return this._created_user; }
            set
            {
                if (this._created_user == value)
                    return;

                this._created_user = value;
                this.RaisePropertyChanged("created_user");
            }
        }

        /// <summary>
        /// created_at getter/setter
        /// </summary>
        public DateTime? created_at
        {
            get { return this._created_at; }
            set
            {
                if (this._created_at == value)
                    return;

                this._created_at = value;
                this.RaisePropertyChanged("created_at");
            }
        }

        /// <summary>
        /// updated_user getter/setter
        /// </summary>
        public int? updated_user
        {
            get { return this._updated_user; }
            set
            {
                if (this._updated_user == value)
                    return;

                this._updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }

        /// <summary>
        /// updated_at getter/setter
        /// </summary>
        public DateTime? updated_at
        {
            get { return this._updated_at; }
            set
            {
                if (this._updated_at == value)
                    return;

                // DateTime equality ignores Kind, so the same instant reassigned with another Kind
                // returns early.
                this._updated_at = value;
                this.RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// deleted_at getter/setter
        /// </summary>
        public DateTime? deleted_at
        {
            get { return this._deleted_at; }
            set
            {
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }
        #endregion
        /// <summary>
        /// MemberwiseClone copies every instance field, including those declared in slip_headers,
        /// into a new object without running constructors or setters, so no PropertyChanged fires
        /// and the copy keeps the current IsChangedHeader value. Reference-typed fields end up
        /// shared, but this class's own fields are nullable values and immutable strings, so
        /// changing one of its properties on the copy leaves the original as it was.
        /// </summary>
        public t_project_slip_letters Clone()
        {
            // The cast is needed because MemberwiseClone returns object; the copy always has the
            // same runtime type as this instance, so the cast cannot fail.
            return (t_project_slip_letters)this.MemberwiseClone();
        }
    }
}
