/*
 * Holds two change flags for a slip header, each raising a property-changed notification only when
 * its value actually changes, and each left out of JSON serialization.
 */
using Livet;

using Newtonsoft.Json;


namespace PeldeRel.Models {
    public class slip_headers : NotificationObject {
        private bool _isChangedHeader;
        [JsonIgnore]
        public bool IsChangedHeader {
            get { return _isChangedHeader; }
            set {
                // Comparing first means assigning the same value again sends no notification to
                // listeners.
                if (_isChangedHeader != value) {
                    _isChangedHeader = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _isChangedDetails;
        [JsonIgnore]
        public bool IsChangedDetails {
            get { return _isChangedDetails; }
            set {
                // Same guard as the header flag, so the two flags notify independently of each
                // other.
                if (_isChangedDetails != value) {
                    _isChangedDetails = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
