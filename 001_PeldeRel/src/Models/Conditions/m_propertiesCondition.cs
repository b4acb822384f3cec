/*
 * Holds a property search condition with id, code, name, owner name, prefecture id, address and
 * sort, each raising a Livet change notice only on a real change. It also exposes a read-only
 * search_address that mirrors the address.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_propertiesCondition : NotificationObject {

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
        string _property_code;
        public string property_code {
            get { return this._property_code; }
            set {
                if (this._property_code == value) return;
                this._property_code = value;
                this.RaisePropertyChanged();
            }
        }
        string _property_name;
        public string property_name {
            get { return this._property_name; }
            set {
                if (this._property_name == value) return;
                this._property_name = value;
                this.RaisePropertyChanged();
            }
        }
        string _owner_name;
        public string owner_name {
            get { return this._owner_name; }
            set {
                if (this._owner_name == value) return;
                this._owner_name = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Null leaves the prefecture unset. Going from null to null raises nothing.
        /// </summary>
        int? _m_prefecture_id;
        public int? m_prefecture_id {
            get { return this._m_prefecture_id; }
            set {
                if (this._m_prefecture_id == value) return;
                this._m_prefecture_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Setting address is the only way to change what search_address returns.
        /// </summary>
        string _address;
        public string address {
            get { return this._address; }
            set {
                if (this._address == value) return;
                this._address = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Read-only view over the same _address field as address, with no field or setter of its
        /// own. It returns exactly what address holds, and the address setter raises its notice
        /// under the name address only.
        /// </summary>
        public string search_address {
            get { return this._address; }
        }

        /// <summary>
        /// Free-text sort value with no check here.
        /// </summary>
        string _sort;
        public string sort {
            get {
                return this._sort;
            }
            set {
                if (this._sort == value) return;
                this._sort = value;
                this.RaisePropertyChanged();
            }
        }


    }
}
