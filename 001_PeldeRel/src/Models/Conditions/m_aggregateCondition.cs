/*
 * Holds three bindable values: an int id, an int name_type and a string name_value. Each setter
 * stores a new value and raises PropertyChanged through Livet's NotificationObject only when the
 * value differs, so reassigning an equal value is silent. The ints start at 0 and the string at
 * null, and nothing here validates them.
 */
using Livet;
using PeldeRel.ViewModels;

namespace PeldeRel.Models.Conditions
{
    public class m_aggregateCondition : NotificationObject
    {
        #region プロパティ

        /// <summary>
        /// 区分
        /// </summary>
        private int _id;
        public int id
        {
            get { return this._id; }
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 項目ID
        /// </summary>
        private int _name_type;
        public int name_type
        {
            get { return this._name_type; }
            set
            {
                if (this._name_type != value)
                {
                    this._name_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 項目名
        /// </summary>
        private string _name_value;
        public string name_value
        {
            get { return this._name_value; }
            set
            {
                // String != compares by value, so assigning an equal but separate string instance
                // raises no notice.
                if (this._name_value != value)
                {
                    this._name_value = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion
    }
}
