/*
 * Models one row of m_budget_departments: a contract id, a department id and a target year, then
 * twelve numbered groups of three values, a byte buget_month_N, an int buget_amount_N and an int
 * gross_profit_amount_N for N from 1 to 12, plus created, updated and deleted audit columns. Every
 * property follows one pattern on Livet's NotificationObject: the setter returns early when the
 * value is unchanged, otherwise stores it and raises PropertyChanged with the property's name as a
 * literal string. The class holds no validation, no derived totals and no edit flag, so any range
 * or consistency rule for these values has to be applied before assignment.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// m_budget_departmentsテーブルのモデル
    /// </summary>
    public class m_budget_departments : NotificationObject
    {
        #region フィールド宣言

        /// <summary>
        /// id
        /// </summary>
        private int _id;

        /// <summary>
        /// m_contract_id
        /// </summary>
        private int _m_contract_id;

        /// <summary>
        /// m_department_id
        /// </summary>
        private int _m_department_id;

        /// <summary>
        /// target_year
        /// </summary>
        private int _target_year;

        /// <summary>
        /// buget_month_1
        /// </summary>
        private byte _buget_month_1;

        /// <summary>
        /// buget_month_2
        /// </summary>
        private byte _buget_month_2;

        /// <summary>
        /// buget_month_3
        /// </summary>
        private byte _buget_month_3;

        /// <summary>
        /// buget_month_4
        /// </summary>
        private byte _buget_month_4;

        /// <summary>
        /// buget_month_5
        /// </summary>
        private byte _buget_month_5;

        /// <summary>
        /// buget_month_6
        /// </summary>
        private byte _buget_month_6;

        /// <summary>
        /// buget_month_7
        /// </summary>
        private byte _buget_month_7;

        /// <summary>
        /// buget_month_8
        /// </summary>
        private byte _buget_month_8;

        /// <summary>
        /// buget_month_9
        /// </summary>
        private byte _buget_month_9;

        /// <summary>
        /// buget_month_10
        /// </summary>
        private byte _buget_month_10;

        /// <summary>
        /// buget_month_11
        /// </summary>
        private byte _buget_month_11;

        /// <summary>
        /// buget_month_12
        /// </summary>
        private byte _buget_month_12;

        /// <summary>
        /// buget_amount_1
        /// </summary>
        private int _buget_amount_1;

        /// <summary>
        /// buget_amount_2
        /// </summary>
        private int _buget_amount_2;

        /// <summary>
        /// buget_amount_3
        /// </summary>
        private int _buget_amount_3;

        /// <summary>
        /// buget_amount_4
        /// </summary>
        private int _buget_amount_4;

        /// <summary>
        /// buget_amount_5
        /// </summary>
        private int _buget_amount_5;

        /// <summary>
        /// buget_amount_6
        /// </summary>
        private int _buget_amount_6;

        /// <summary>
        /// buget_amount_7
        /// </summary>
        private int _buget_amount_7;

        /// <summary>
        /// buget_amount_8
        /// </summary>
        private int _buget_amount_8;

        /// <summary>
        /// buget_amount_9
        /// </summary>
        private int _buget_amount_9;

        /// <summary>
        /// buget_amount_10
        /// </summary>
        private int _buget_amount_10;

        /// <summary>
        /// buget_amount_11
        /// </summary>
        private int _buget_amount_11;

        /// <summary>
        /// buget_amount_12
        /// </summary>
        private int _buget_amount_12;

        /// <summary>
        /// gross_profit_amount_1
        /// </summary>
        private int _gross_profit_amount_1;

        /// <summary>
        /// gross_profit_amount_2
        /// </summary>
        private int _gross_profit_amount_2;

        /// <summary>
        /// gross_profit_amount_3
        /// </summary>
        private int _gross_profit_amount_3;

        /// <summary>
        /// gross_profit_amount_4
        /// </summary>
        private int _gross_profit_amount_4;

        /// <summary>
        /// gross_profit_amount_5
        /// </summary>
        private int _gross_profit_amount_5;

        /// <summary>
        /// gross_profit_amount_6
        /// </summary>
        private int _gross_profit_amount_6;

        /// <summary>
        /// gross_profit_amount_7
        /// </summary>
        private int _gross_profit_amount_7;

        /// <summary>
        /// gross_profit_amount_8
        /// </summary>
        private int _gross_profit_amount_8;

        /// <summary>
        /// gross_profit_amount_9
        /// </summary>
        private int _gross_profit_amount_9;

        /// <summary>
        /// gross_profit_amount_10
        /// </summary>
        private int _gross_profit_amount_10;

        /// <summary>
        /// gross_profit_amount_11
        /// </summary>
        private int _gross_profit_amount_11;

        /// <summary>
        /// gross_profit_amount_12
        /// </summary>
        private int _gross_profit_amount_12;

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
        public int id
        {
            // The key is a plain int, so a new instance reads 0 until a value is assigned.
            get { return this._id; }
            set
            {
                // This early return keeps a two-way binding from raising a notification when it
                // writes back the value it just read, and keeps a loop of mutually updating
                // properties from running forever.
                if (this._id == value)
                    return;

                this._id = value;
                // The literal must stay in step with the property name; a mismatch still compiles
                // but leaves every binding on id unrefreshed.
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// m_contract_id getter/setter
        /// </summary>
        public int m_contract_id
        {
            // Non-nullable, unlike the audit user columns, so a missing contract cannot be
            // represented and an unset value reads as 0.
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
        /// m_department_id getter/setter
        /// </summary>
        public int m_department_id
        {
            // Also a non-nullable int; assigning 0 to a fresh instance raises nothing because it
            // equals the default value.
            get { return this._m_department_id; }
            set
            {
                if (this._m_department_id == value)
                    return;

                this._m_department_id = value;
                this.RaisePropertyChanged("m_department_id");
            }
        }

        /// <summary>
        /// target_year getter/setter
        /// </summary>
        public int target_year
        {
            // Stored as a bare int with no range check, so any year from int.MinValue to
            // int.MaxValue is accepted, including 0 or negative values.
            get { return this._target_year; }
            set
            {
                if (this._target_year == value)
                    return;

                this._target_year = value;
                this.RaisePropertyChanged("target_year");
            }
        }

        /// <summary>
        /// buget_month_1 getter/setter
        /// </summary>
        public byte buget_month_1
        {
            // Declared as byte, so only 0 through 255 can be held. A caller converting from int
            // must check the range, because an unchecked cast wraps: (byte)300 gives 44.
            get { return this._buget_month_1; }
            set
            {
                // Byte comparison is by value, so assigning 12 while 12 is stored returns here and
                // raises nothing.
                if (this._buget_month_1 == value)
                    return;

                this._buget_month_1 = value;
                this.RaisePropertyChanged("buget_month_1");
            }
        }

        /// <summary>
        /// buget_month_2 getter/setter
        /// </summary>
        public byte buget_month_2
        {
            // Same byte range as buget_month_1; converting with Convert.ToByte(256) throws
            // OverflowException instead of wrapping, which is the safer choice when reading an int
            // column.
            get { return this._buget_month_2; }
            set
            {
                if (this._buget_month_2 == value)
                    return;

                this._buget_month_2 = value;
                this.RaisePropertyChanged("buget_month_2");
            }
        }

        /// <summary>
        /// buget_month_3 getter/setter
        /// </summary>
        public byte buget_month_3
        {
            get { return this._buget_month_3; }
            set
            {
                if (this._buget_month_3 == value)
                    return;

                this._buget_month_3 = value;
                // Changing one month raises only its own name; a view that shows something derived
                // from several months must listen for each of the twelve names separately.
                this.RaisePropertyChanged("buget_month_3");
            }
        }

        /// <summary>
        /// buget_month_4 getter/setter
        /// </summary>
        public byte buget_month_4
        {
            get { return this._buget_month_4; }
            set
            {
                if (this._buget_month_4 == value)
                    return;

                // No rule ties the twelve month bytes to each other, so duplicates, gaps and any
                // ordering are all accepted.
                this._buget_month_4 = value;
                this.RaisePropertyChanged("buget_month_4");
            }
        }

        /// <summary>
        /// buget_month_5 getter/setter
        /// </summary>
        public byte buget_month_5
        {
            get { return this._buget_month_5; }
            set
            {
                if (this._buget_month_5 == value)
                    return;

                this._buget_month_5 = value;
                // A cast from a negative int wraps too: (byte)-1 gives 255, so negative inputs
                // must be rejected before assignment.
                this.RaisePropertyChanged("buget_month_5");
            }
        }

        /// <summary>
        /// buget_month_6 getter/setter
        /// </summary>
        public byte buget_month_6
        {
            get { return this._buget_month_6; }
            set
            {
                if (this._buget_month_6 == value)
                    return;

                this._buget_month_6 = value;
                // Only the stored value decides whether a notification fires; setting 6 twice in a
                // row raises buget_month_6 once.
                this.RaisePropertyChanged("buget_month_6");
            }
        }

        /// <summary>
        /// buget_month_7 getter/setter
        /// </summary>
        public byte buget_month_7
        {
            get { return this._buget_month_7; }
            set
            {
                if (this._buget_month_7 == value)
                    return;

                this._buget_month_7 = value;
                // Zero is both the default and a legal value, so a month never assigned cannot be
                // told apart from one explicitly set to 0.
                this.RaisePropertyChanged("buget_month_7");
            }
        }

        /// <summary>
        /// buget_month_8 getter/setter
        /// </summary>
        public byte buget_month_8
        {
            get { return this._buget_month_8; }
            set
            {
                if (this._buget_month_8 == value)
                    return;

                this._buget_month_8 = value;
                // Like the others, this byte raises its notification synchronously on the setting
                // thread, and Livet does not queue it.
                this.RaisePropertyChanged("buget_month_8");
            }
        }

        /// <summary>
        /// buget_month_9 getter/setter
        /// </summary>
        public byte buget_month_9
        {
            get { return this._buget_month_9; }
            set
            {
                if (this._buget_month_9 == value)
                    return;

                this._buget_month_9 = value;
                // The numbered suffix is part of the literal, so a copy-pasted setter with the
                // wrong digit would notify the neighbouring property instead.
                this.RaisePropertyChanged("buget_month_9");
            }
        }

        /// <summary>
        /// buget_month_10 getter/setter
        /// </summary>
        public byte buget_month_10
        {
            get { return this._buget_month_10; }
            set
            {
                if (this._buget_month_10 == value)
                    return;

                this._buget_month_10 = value;
                // Assigning 255 is allowed; 256 cannot reach this setter without a cast, because
                // byte has no implicit conversion from int.
                this.RaisePropertyChanged("buget_month_10");
            }
        }

        /// <summary>
        /// buget_month_11 getter/setter
        /// </summary>
        public byte buget_month_11
        {
            get { return this._buget_month_11; }
            set
            {
                if (this._buget_month_11 == value)
                    return;

                this._buget_month_11 = value;
                this.RaisePropertyChanged("buget_month_11");
            }
        }

        /// <summary>
        /// buget_month_12 getter/setter
        /// </summary>
        public byte buget_month_12
        {
            get { return this._buget_month_12; }
            set
            {
                if (this._buget_month_12 == value)
                    return;

                this._buget_month_12 = value;
                // Last of the twelve month bytes; nothing in this class reads them together.
                this.RaisePropertyChanged("buget_month_12");
            }
        }

        /// <summary>
        /// buget_amount_1 getter/setter
        /// </summary>
        public int buget_amount_1
        {
            // Amounts are plain ints, so negative values are accepted and the range ends at
            // 2,147,483,647.
            get { return this._buget_amount_1; }
            set
            {
                if (this._buget_amount_1 == value)
                    return;

                this._buget_amount_1 = value;
                // Only buget_amount_1 is raised; nothing here recomputes or notifies a total.
                this.RaisePropertyChanged("buget_amount_1");
            }
        }

        /// <summary>
        /// buget_amount_2 getter/setter
        /// </summary>
        public int buget_amount_2
        {
            get { return this._buget_amount_2; }
            set
            {
                if (this._buget_amount_2 == value)
                    return;

                this._buget_amount_2 = value;
                this.RaisePropertyChanged("buget_amount_2");
            }
        }

        /// <summary>
        /// buget_amount_3 getter/setter
        /// </summary>
        public int buget_amount_3
        {
            get { return this._buget_amount_3; }
            set
            {
                if (this._buget_amount_3 == value)
                    return;

                this._buget_amount_3 = value;
                // Any total across the twelve amounts should be computed in long, since twelve
                // values of 200,000,000 sum to 2,400,000,000, above int.MaxValue.
                this.RaisePropertyChanged("buget_amount_3");
            }
        }

        /// <summary>
        /// buget_amount_4 getter/setter
        /// </summary>
        public int buget_amount_4
        {
            get { return this._buget_amount_4; }
            set
            {
                if (this._buget_amount_4 == value)
                    return;

                this._buget_amount_4 = value;
                this.RaisePropertyChanged("buget_amount_4");
            }
        }

        /// <summary>
        /// buget_amount_5 getter/setter
        /// </summary>
        public int buget_amount_5
        {
            get { return this._buget_amount_5; }
            set
            {
                if (this._buget_amount_5 == value)
                    return;

                this._buget_amount_5 = value;
                // In an unchecked context int.MaxValue plus 1 wraps to int.MinValue, so arithmetic
                // done on these values before assignment needs a checked block or a wider type.
                this.RaisePropertyChanged("buget_amount_5");
            }
        }

        /// <summary>
        /// buget_amount_6 getter/setter
        /// </summary>
        public int buget_amount_6
        {
            get { return this._buget_amount_6; }
            set
            {
                if (this._buget_amount_6 == value)
                    return;

                this._buget_amount_6 = value;
                this.RaisePropertyChanged("buget_amount_6");
            }
        }

        /// <summary>
        /// buget_amount_7 getter/setter
        /// </summary>
        public int buget_amount_7
        {
            get { return this._buget_amount_7; }
            set
            {
                if (this._buget_amount_7 == value)
                    return;

                this._buget_amount_7 = value;
                // Setting -500 is stored as is; the setter never clamps or rounds.
                this.RaisePropertyChanged("buget_amount_7");
            }
        }

        /// <summary>
        /// buget_amount_8 getter/setter
        /// </summary>
        public int buget_amount_8
        {
            get { return this._buget_amount_8; }
            set
            {
                if (this._buget_amount_8 == value)
                    return;

                this._buget_amount_8 = value;
                this.RaisePropertyChanged("buget_amount_8");
            }
        }

        /// <summary>
        /// buget_amount_9 getter/setter
        /// </summary>
        public int buget_amount_9
        {
            get { return this._buget_amount_9; }
            set
            {
                if (this._buget_amount_9 == value)
                    return;

                this._buget_amount_9 = value;
                // Each amount is independent of its matching month byte; changing buget_month_9
                // does not touch this value or raise its name.
                this.RaisePropertyChanged("buget_amount_9");
            }
        }

        /// <summary>
        /// buget_amount_10 getter/setter
        /// </summary>
        public int buget_amount_10
        {
            get { return this._buget_amount_10; }
            set
            {
                if (this._buget_amount_10 == value)
                    return;

                this._buget_amount_10 = value;
                this.RaisePropertyChanged("buget_amount_10");
            }
        }

        /// <summary>
        /// buget_amount_11 getter/setter
        /// </summary>
        public int buget_amount_11
        {
            get { return this._buget_amount_11; }
            set
            {
                if (this._buget_amount_11 == value)
                    return;

                this._buget_amount_11 = value;
                this.RaisePropertyChanged("buget_amount_11");
            }
        }

        /// <summary>
        /// buget_amount_12 getter/setter
        /// </summary>
        public int buget_amount_12
        {
            get { return this._buget_amount_12; }
            set
            {
                if (this._buget_amount_12 == value)
                    return;

                this._buget_amount_12 = value;
                // Last of the twelve amounts; the class keeps no dirty flag, so whether the row
                // was edited must be tracked by whoever listens to these notifications.
                this.RaisePropertyChanged("buget_amount_12");
            }
        }

        /// <summary>
        /// gross_profit_amount_1 getter/setter
        /// </summary>
        public int gross_profit_amount_1
        {
            // No rule ties gross_profit_amount_1 to buget_amount_1; either may be larger, zero or
            // negative.
            get { return this._gross_profit_amount_1; }
            set
            {
                if (this._gross_profit_amount_1 == value)
                    return;

                this._gross_profit_amount_1 = value;
                // Raises only this name, so a view showing a margin from both values must also
                // listen for buget_amount_1.
                this.RaisePropertyChanged("gross_profit_amount_1");
            }
        }

        /// <summary>
        /// gross_profit_amount_2 getter/setter
        /// </summary>
        public int gross_profit_amount_2
        {
            get { return this._gross_profit_amount_2; }
            set
            {
                if (this._gross_profit_amount_2 == value)
                    return;

                this._gross_profit_amount_2 = value;
                this.RaisePropertyChanged("gross_profit_amount_2");
            }
        }

        /// <summary>
        /// gross_profit_amount_3 getter/setter
        /// </summary>
        public int gross_profit_amount_3
        {
            get { return this._gross_profit_amount_3; }
            set
            {
                if (this._gross_profit_amount_3 == value)
                    return;

                this._gross_profit_amount_3 = value;
                // Same int range and wrap behaviour as the amounts: 2,147,483,647 is the largest
                // storable value.
                this.RaisePropertyChanged("gross_profit_amount_3");
            }
        }

        /// <summary>
        /// gross_profit_amount_4 getter/setter
        /// </summary>
        public int gross_profit_amount_4
        {
            get { return this._gross_profit_amount_4; }
            set
            {
                if (this._gross_profit_amount_4 == value)
                    return;

                this._gross_profit_amount_4 = value;
                this.RaisePropertyChanged("gross_profit_amount_4");
            }
        }

        /// <summary>
        /// gross_profit_amount_5 getter/setter
        /// </summary>
        public int gross_profit_amount_5
        {
            get { return this._gross_profit_amount_5; }
            set
            {
                if (this._gross_profit_amount_5 == value)
                    return;

                this._gross_profit_amount_5 = value;
                // A value equal to the stored one, such as 0 on a new instance, returns early and
                // notifies nothing.
                this.RaisePropertyChanged("gross_profit_amount_5");
            }
        }

        /// <summary>
        /// gross_profit_amount_6 getter/setter
        /// </summary>
        public int gross_profit_amount_6
        {
            get { return this._gross_profit_amount_6; }
            set
            {
                if (this._gross_profit_amount_6 == value)
                    return;

                this._gross_profit_amount_6 = value;
                this.RaisePropertyChanged("gross_profit_amount_6");
            }
        }

        /// <summary>
        /// gross_profit_amount_7 getter/setter
        /// </summary>
        public int gross_profit_amount_7
        {
            get { return this._gross_profit_amount_7; }
            set
            {
                if (this._gross_profit_amount_7 == value)
                    return;

                this._gross_profit_amount_7 = value;
                // Stored exactly as given; no rounding or unit conversion happens in this setter.
                this.RaisePropertyChanged("gross_profit_amount_7");
            }
        }

        /// <summary>
        /// gross_profit_amount_8 getter/setter
        /// </summary>
        public int gross_profit_amount_8
        {
            get { return this._gross_profit_amount_8; }
            set
            {
                if (this._gross_profit_amount_8 == value)
                    return;

                this._gross_profit_amount_8 = value;
                this.RaisePropertyChanged("gross_profit_amount_8");
            }
        }

        /// <summary>
        /// gross_profit_amount_9 getter/setter
        /// </summary>
        public int gross_profit_amount_9
        {
            get { return this._gross_profit_amount_9; }
            set
            {
                if (this._gross_profit_amount_9 == value)
                    return;

                this._gross_profit_amount_9 = value;
                // The literal names differ from the buget_amount ones only by prefix, so both sets
                // must be kept in step when renaming.
                this.RaisePropertyChanged("gross_profit_amount_9");
            }
        }

        /// <summary>
        /// gross_profit_amount_10 getter/setter
        /// </summary>
        public int gross_profit_amount_10
        {
            get { return this._gross_profit_amount_10; }
            set
            {
                if (this._gross_profit_amount_10 == value)
                    return;

                this._gross_profit_amount_10 = value;
                this.RaisePropertyChanged("gross_profit_amount_10");
            }
        }

        /// <summary>
        /// gross_profit_amount_11 getter/setter
        /// </summary>
        public int gross_profit_amount_11
        {
            get { return this._gross_profit_amount_11; }
            set
            {
                if (this._gross_profit_amount_11 == value)
                    return;

                this._gross_profit_amount_11 = value;
                this.RaisePropertyChanged("gross_profit_amount_11");
            }
        }

        /// <summary>
        /// gross_profit_amount_12 getter/setter
        /// </summary>
        public int gross_profit_amount_12
        {
            get { return this._gross_profit_amount_12; }
            set
            {
                if (this._gross_profit_amount_12 == value)
                    return;

                this._gross_profit_amount_12 = value;
                // Last of the twelve gross profit values; nothing in this class sums or compares
                // them.
                this.RaisePropertyChanged("gross_profit_amount_12");
            }
        }

        /// <summary>
        /// created_user getter/setter
        /// </summary>
        public int? created_user
        {
            // Nullable, so null rather than 0 marks an unset user; null compared with null returns
            // early.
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
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged and raises nothing.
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
                // Going from a number to null counts as a change and raises updated_user.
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
                // Assigning a timestamp or clearing it to null only stores and notifies; this
                // class does not hide or filter anything by deleted_at.
                if (this._deleted_at == value)
                    return;

                this._deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }
        #endregion
    }
}
