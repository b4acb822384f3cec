/*
 * Holds a condition for headline name lookups: an id, a contract id, a name type, a name code and
 * value, and a dialog flag. Each property compares the incoming value with its field, returns when
 * they are equal, and otherwise stores the value and raises a Livet change notice named after the
 * property.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_headline_namesCondition : NotificationObject {

        int _id;
        public int id {
            get {
                return this._id;
            }
            set {
                if (this._id == value) return;
                this._id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 0 by default, like id, so a fresh instance carries 0 until a caller sets it.
        /// </summary>
        int _m_contract_id;
        public int m_contract_id {
            get { return this._m_contract_id; }
            set {
                if (this._m_contract_id == value) return;
                this._m_contract_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Declared as byte, so only 0 to 255 can be stored, and assigning an int variable here
        /// needs an explicit cast in C#.
        /// </summary>
        byte _name_type;
        public byte name_type {
            get { return this._name_type; }
            set {
                if (this._name_type == value) return;
                this._name_type = value;
                this.RaisePropertyChanged();
            }
        }
        string _name_code;
        public string name_code {
            get { return this._name_code; }
            set {
                if (this._name_code == value) return;
                this._name_code = value;
                this.RaisePropertyChanged();
            }
        }
        string _name_value;
        public string name_value {
            get { return this._name_value; }
            set {
                if (this._name_value == value) return;
                this._name_value = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Plain int with no range check; assigning the value it already holds raises no notice.
        /// </summary>
        int _dialog;
        public int dialog {
            get { return this._dialog; }
            set {
                if (this._dialog == value) return;
                this._dialog = value;
                this.RaisePropertyChanged();
            }
        }


    }
}
