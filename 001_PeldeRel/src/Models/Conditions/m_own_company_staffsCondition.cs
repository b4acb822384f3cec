/*
 * Holds a staff search condition: staff code and name, a department given both as a nullable id
 * and as a code and name, and a sort value. All six properties follow one pattern: compare with
 * the field, return when equal, otherwise store the value and raise a Livet change notice named
 * after the property. The department id, code and name are stored separately, so nothing here
 * keeps them consistent with each other.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_own_company_staffsCondition : NotificationObject {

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

        /// <summary>
        /// 部門ID
        /// </summary>
        int? _m_department_id;
        /// <summary>
        /// Null means no department id is set. The equality check treats null and null as equal, so
        /// clearing an id that is already empty raises no notice.
        /// </summary>
        public int? m_department_id {
            get { return this._m_department_id; }
            set {
                if (this._m_department_id == value) return;
                this._m_department_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 部門CD
        /// </summary>
        string _department_cd;
        public string department_cd {
            get { return this._department_cd; }
            set {
                if (this._department_cd == value) return;
                this._department_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 部門名
        /// </summary>
        string _department_name;
        public string department_name {
            get { return this._department_name; }
            set {
                if (this._department_name == value) return;
                this._department_name = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Free text with no check here.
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
