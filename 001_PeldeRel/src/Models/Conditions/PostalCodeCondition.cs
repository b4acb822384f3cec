/*
 * Holds a postal-code lookup condition as five bindable values: a code, a prefecture id and name,
 * a keyword and an on/off switch. Each setter stores the new value and raises a change notice only
 * when it differs, so assigning the same value again fires nothing.
 */
using Livet;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// Change notification comes from Livet's NotificationObject; each parameterless
    /// RaisePropertyChanged call takes the calling property's name.
    /// </summary>
    public class PostalCodeCondition : NotificationObject
    {
        string _postal_code;
        public string postal_code {
            get { return this._postal_code; }
            set {
                if (this._postal_code != value) {
                    this._postal_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable, so "no prefecture" can be held. Going from null to null counts as unchanged
        /// and raises nothing, while going from null to a number raises a notice.
        /// </summary>
        int? _prefectures_id;
        public int? prefectures_id {
            get { return this._prefectures_id; }
            set {
                if (this._prefectures_id != value) {
                    this._prefectures_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        string _prefectures_name;
        public string prefectures_name {
            get { return this._prefectures_name; }
            set {
                if (this._prefectures_name != value) {
                    this._prefectures_name = value;
                    RaisePropertyChanged();
                }
            }
        }

        string _searchKeyword;
        public string searchKeyword {
            get {
                return this._searchKeyword;
            }
            set {
                if (this._searchKeyword != value) {
                    this._searchKeyword = value;
                    RaisePropertyChanged();
                }
            }
        }

        bool _isSearchKana;

        public bool IsSearchKana
        {
            get {                

                return _isSearchKana;
            }
            set {

                if(_isSearchKana != value)
                {
                    _isSearchKana = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
