/*
 * Holds an id and a year as the condition for an own-company lookup, each raising a Livet change
 * notice only when the stored value actually changes.
 */
using Livet;

namespace PeldeRel.Models.Conditions {
    public class m_own_companiesCondition : NotificationObject {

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
        /// 年度
        /// </summary>
        int _year;
        /// <summary>
        /// Stored as a plain int with no range check; it is 0 until set.
        /// </summary>
        public int year {
            get {
                return this._year;
            }
            set {
                if (this._year == value) return;
                this._year = value;
                this.RaisePropertyChanged();
            }
        }
    }
}
