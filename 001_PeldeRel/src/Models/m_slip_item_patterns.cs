/*
 * Holds one row of slip item layout settings as a bindable Livet NotificationObject: an id plus
 * eleven numbered slots, each made of a column name, a colspan and a width. Every property follows
 * the same pattern. A private backing field sits behind a setter that returns early when the new
 * value equals the stored one, and otherwise stores it and raises a change notification, so bound
 * views refresh only on real changes. Slot 1 uses plain Int32 for colspan and width, while slots 2
 * to 11 use Int32? so those values can be left empty. No property depends on another, so they can
 * be set in any order.
 */
using System;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 伝票項目定義
    /// </summary>
    public class m_slip_item_patterns : NotificationObject
	{
        /// <summary>
        /// Starts at 0 until assigned; nothing in this class checks it for range or uniqueness.
        /// </summary>
        private Int32 _id;
        public Int32 id
        {
            get { return _id; }
            set
            { 
                // Skipping equal values keeps repeated assignments, such as loading the same data
                // twice, from firing notifications: setting 5 over 5 returns here without raising.
                if (_id == value)
                    return;
                _id = value;
                // Called with no argument, Livet takes the caller's name, so the notification
                // names id; the field is already updated when listeners read the property.
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Column slot 1 begins here; the name is a reference that starts as null and may be set
        /// back to null.
        /// </summary>
        private String _column_name_1;
        public String column_name_1
        {
            get { return _column_name_1; }
            set
            { 
                // String == compares text, not references, so an equal string from another source
                // returns early, and so does null over null.
                if (_column_name_1 == value)
                    return;
                _column_name_1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Plain Int32 unlike slots 2 to 11, so slot 1 always reports a number, 0 when never
        /// assigned, and cannot be cleared to null.
        /// </summary>
        private Int32 _colspan_1;
        public Int32 colspan_1
        {
            get { return _colspan_1; }
            set
            {
                if (_colspan_1 == value)
                    return;
                _colspan_1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Stored as given with no bounds check, so 0 or negative widths pass through unchanged.
        /// </summary>
        private Int32 _width_1;
        public Int32 width_1
        {
            get { return _width_1; }
            set
            { 
                if (_width_1 == value)
                    return;
                _width_1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Slot 2 starts the run of slots 2 to 11, each repeating this name, colspan and width trio
        /// with nullable numbers.
        /// </summary>
        private String _column_name_2;
        public String column_name_2
        {
            get { return _column_name_2; }
            set
            { 
                if (_column_name_2 == value)
                    return;
                _column_name_2 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Int32? lets this value be absent; null and 0 are distinct, and both differ from slot 1,
        /// which cannot hold null.
        /// </summary>
        private Int32? _colspan_2;
        public Int32? colspan_2
        {
            get { return _colspan_2; }
            set
            { 
                // Lifted equality on Int32?: null == null is true and returns early, while null to
                // 0 or 0 to null counts as a change and notifies.
                if (_colspan_2 == value)
                    return;
                _colspan_2 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Nothing ties a slot's three values together, so a name may be set while its colspan and
        /// width stay null.
        /// </summary>
        private Int32? _width_2;
        public Int32? width_2
        {
            get { return _width_2; }
            set
            { 
                if (_width_2 == value)
                    return;
                _width_2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Setting column_name_3 leaves colspan_3 and width_3 alone; each setter raises exactly one
        /// notification, naming only its own property.
        /// </summary>
        private String _column_name_3;
        public String column_name_3
        {
            get { return _column_name_3; }
            set
            {
                if (_column_name_3 == value)
                    return;
                _column_name_3 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_3;
        public Int32? colspan_3
        {
            get { return _colspan_3; }
            set
            {
                // The check runs before the store, so the first assignment of a value over the
                // initial null always notifies.
                if (_colspan_3 == value)
                    return;
                _colspan_3 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_3;
        public Int32? width_3
        {
            get { return _width_3; }
            set
            {
                if (_width_3 == value)
                    return;
                _width_3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// No field records how many of the eleven slots are in use, so a reader must inspect each
        /// slot on its own.
        /// </summary>
        private String _column_name_4;
        public String column_name_4
        {
            get { return _column_name_4; }
            set
            {
                if (_column_name_4 == value)
                    return;
                _column_name_4 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_4;
        public Int32? colspan_4
        {
            get { return _colspan_4; }
            set
            {
                if (_colspan_4 == value)
                    return;
                _colspan_4 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_4;
        public Int32? width_4
        {
            get { return _width_4; }
            set
            {
                if (_width_4 == value)
                    return;
                _width_4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slot 5; like every slot, its properties have public setters with no validation, so any
        /// caller can overwrite them at any time.
        /// </summary>
        private String _column_name_5;
        public String column_name_5
        {
            get { return _column_name_5; }
            set
            {
                if (_column_name_5 == value)
                    return;
                _column_name_5 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_5;
        public Int32? colspan_5
        {
            get { return _colspan_5; }
            set
            {
                if (_colspan_5 == value)
                    return;
                _colspan_5 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_5;
        public Int32? width_5
        {
            get { return _width_5; }
            set
            {
                if (_width_5 == value)
                    return;
                _width_5 = value;
                RaisePropertyChanged();
            }
        }

        private String _column_name_6;
        public String column_name_6
        {
            get { return _column_name_6; }
            set
            {
                if (_column_name_6 == value)
                    return;
                _column_name_6 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_6;
        public Int32? colspan_6
        {
            get { return _colspan_6; }
            set
            {
                if (_colspan_6 == value)
                    return;
                _colspan_6 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_6;
        public Int32? width_6
        {
            get { return _width_6; }
            set
            {
                if (_width_6 == value)
                    return;
                _width_6 = value;
                RaisePropertyChanged();
            }
        }

        private String _column_name_7;
        public String column_name_7
        {
            get { return _column_name_7; }
            set
            {
                if (_column_name_7 == value)
                    return;
                _column_name_7 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_7;
        public Int32? colspan_7
        {
            get { return _colspan_7; }
            set
            {
                if (_colspan_7 == value)
                    return;
                _colspan_7 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_7;
        public Int32? width_7
        {
            get { return _width_7; }
            set
            {
                if (_width_7 == value)
                    return;
                _width_7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slot 8 name; an empty string is a value distinct from null here, so switching between
        /// them notifies.
        /// </summary>
        private String _column_name_8;
        public String column_name_8
        {
            get { return _column_name_8; }
            set
            {
                if (_column_name_8 == value)
                    return;
                _column_name_8 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_8;
        public Int32? colspan_8
        {
            get { return _colspan_8; }
            set
            {
                if (_colspan_8 == value)
                    return;
                _colspan_8 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_8;
        public Int32? width_8
        {
            get { return _width_8; }
            set
            {
                if (_width_8 == value)
                    return;
                _width_8 = value;
                RaisePropertyChanged();
            }
        }

        private String _column_name_9;
        public String column_name_9
        {
            get { return _column_name_9; }
            set
            {
                if (_column_name_9 == value)
                    return;
                _column_name_9 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_9;
        public Int32? colspan_9
        {
            get { return _colspan_9; }
            set
            {
                if (_colspan_9 == value)
                    return;
                _colspan_9 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_9;
        public Int32? width_9
        {
            get { return _width_9; }
            set
            {
                if (_width_9 == value)
                    return;
                _width_9 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slot 10, with the same null start: an instance created and never filled reports null
        /// names in every slot.
        /// </summary>
        private String _column_name_10;
        public String column_name_10
        {
            get { return _column_name_10; }
            set
            {
                if (_column_name_10 == value)
                    return;
                _column_name_10 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_10;
        public Int32? colspan_10
        {
            get { return _colspan_10; }
            set
            {
                if (_colspan_10 == value)
                    return;
                _colspan_10 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _width_10;
        public Int32? width_10
        {
            get { return _width_10; }
            set
            {
                if (_width_10 == value)
                    return;
                _width_10 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slot 11 is the last; there is no twelfth, so one instance holds at most eleven column
        /// definitions besides id.
        /// </summary>
        private String _column_name_11;
        public String column_name_11
        {
            get { return _column_name_11; }
            set
            {
                if (_column_name_11 == value)
                    return;
                _column_name_11 = value;
                RaisePropertyChanged();
            }
        }
        private Int32? _colspan_11;
        public Int32? colspan_11
        {
            get { return _colspan_11; }
            set
            {
                if (_colspan_11 == value)
                    return;
                _colspan_11 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Like every setter here, this one stores the value before raising, so handlers that read
        /// width_11 see the new width.
        /// </summary>
        private Int32? _width_11;
        public Int32? width_11
        {
            get { return _width_11; }
            set
            {
                if (_width_11 == value)
                    return;
                _width_11 = value;
                RaisePropertyChanged();
            }
        }
    }
}
