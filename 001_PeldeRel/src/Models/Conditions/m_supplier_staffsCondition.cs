/*
 * Holds a supplier-staff search condition: the supplier as a nullable id, a code and a name, plus
 * a staff code and name. Each setter compares with the stored value, returns when equal, and
 * otherwise stores the value and raises a Livet change notice.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_supplier_staffsCondition : NotificationObject {

        /// <summary>
        /// 仕入先ID
        /// </summary>
        int? _supplier_id;
        /// <summary>
        /// The notice raised here carries the public name m_supplier_id, not the field name
        /// _supplier_id, because Livet takes the name from the calling property.
        /// </summary>
        public int? m_supplier_id {
            get { return this._supplier_id; }
            set {
                if (this._supplier_id == value) return;
                this._supplier_id = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先CD
        /// </summary>
        string _supplier_cd;
        /// <summary>
        /// The supplier's code, name and id are separate fields; setting one neither fills nor
        /// clears the others.
        /// </summary>
        public string supplier_cd {
            get { return this._supplier_cd; }
            set {
                if (this._supplier_cd == value) return;
                this._supplier_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先名
        /// </summary>
        string _supplier_name;
        public string supplier_name {
            get { return this._supplier_name; }
            set {
                if (this._supplier_name == value) return;
                this._supplier_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// スタッフCD
        /// </summary>
        string _staff_cd;
        public string staff_cd {
            get { return this._staff_cd; }
            set {
                if (this._staff_cd == value) return;
                this._staff_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// スタッフ名
        /// </summary>
        string _staff_name;
        public string staff_name {
            get { return this._staff_name; }
            set {
                if (this._staff_name == value) return;
                this._staff_name = value;
                this.RaisePropertyChanged();
            }
        }
    }
}
