/*
 * Holds a department search condition (id, code, name, a dialog flag and a sort value) as bindable
 * properties. Each setter returns early when the value is unchanged, so a notice is raised only on
 * a real change. The string comparison is by value, not by reference.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_departmentsCondition : NotificationObject {

        /// <summary>
        /// ID
        /// </summary>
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
        /// 識別フラグ
        /// </summary>
        int _dialog;
        /// <summary>
        /// Plain int, 0 by default. This class gives its values no meaning; it only stores them and
        /// reports changes.
        /// </summary>
        public int dialog {
            get { return this._dialog; }
            set {
                if (this._dialog == value) return;
                this._dialog = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept as free text; nothing in this class checks it against a list of sort keys.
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
