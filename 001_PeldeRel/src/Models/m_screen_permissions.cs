/*
 * Represents one screen permission row: a screen's code, name and group, four per-plan permission
 * values, and audit fields. It derives from Livet's NotificationObject. Each setter skips equal
 * values and otherwise stores the value and raises PropertyChanged with the property's name, so
 * bound views refresh only on real changes.
 */
using System;
using Livet;

namespace PeldeRel.Models {
    public class m_screen_permissions : NotificationObject {
        /// <summary>
        /// Only the property setters raise notification, so writing a backing field directly inside
        /// this class leaves bound views stale.
        /// </summary>
        private int _id; 
        private string _screen_code; 
        private string _screen_name; 
        private string _screen_group; 
        /// <summary>
        /// The four plan permissions are plain ints with no range check, so any integer is stored
        /// as given.
        /// </summary>
        private int _professional_plan_permission; 
        private int _business_plan_permission; 
        private int _basic_plan_permission; 
        private int _minimum_plan_permission; 
        private int _created_user; 
        private DateTime _created_at; 
        private int _updated_user; 
        private DateTime _updated_at; 
        /// <summary>
        /// Nullable, unlike created_at and updated_at, so it can hold no value. The other two hold
        /// DateTime.MinValue until set.
        /// </summary>
        private DateTime? _deleted_at; 
        public int id { 
            get { return _id; }
            set {
                // The equality check keeps a repeated assignment, such as setting the same row
                // values again, from raising a change event.
                if(_id == value) return;
                _id = value;
                // The literal must match the property name exactly; a typo here would leave
                // listeners for id without updates.
                this.RaisePropertyChanged("id");
            }
        }
        public string screen_code { 
            get { return _screen_code; }
            set {
                if(_screen_code == value) return;
                _screen_code = value;
                this.RaisePropertyChanged("screen_code");
            }
        }
        public string screen_name { 
            get { return _screen_name; }
            set {
                if(_screen_name == value) return;
                _screen_name = value;
                this.RaisePropertyChanged("screen_name");
            }
        }
        public string screen_group { 
            get { return _screen_group; }
            set {
                if(_screen_group == value) return;
                _screen_group = value;
                this.RaisePropertyChanged("screen_group");
            }
        }
        public int professional_plan_permission { 
            get { return _professional_plan_permission; }
            set {
                if(_professional_plan_permission == value) return;
                _professional_plan_permission = value;
                this.RaisePropertyChanged("professional_plan_permission");
            }
        }
        public int business_plan_permission { 
            get { return _business_plan_permission; }
            set {
                if(_business_plan_permission == value) return;
                _business_plan_permission = value;
                this.RaisePropertyChanged("business_plan_permission");
            }
        }
        public int basic_plan_permission { 
            get { return _basic_plan_permission; }
            set {
                if(_basic_plan_permission == value) return;
                _basic_plan_permission = value;
                this.RaisePropertyChanged("basic_plan_permission");
            }
        }
        public int minimum_plan_permission { 
            get { return _minimum_plan_permission; }
            set {
                if(_minimum_plan_permission == value) return;
                _minimum_plan_permission = value;
                this.RaisePropertyChanged("minimum_plan_permission");
            }
        }
        public int created_user { 
            get { return _created_user; }
            set {
                if(_created_user == value) return;
                _created_user = value;
                this.RaisePropertyChanged("created_user");
            }
        }
        public DateTime created_at { 
            get { return _created_at; }
            set {
                // DateTime equality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise nothing.
                if(_created_at == value) return;
                _created_at = value;
                this.RaisePropertyChanged("created_at");
            }
        }
        public int updated_user { 
            get { return _updated_user; }
            set {
                if(_updated_user == value) return;
                _updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }
        public DateTime updated_at { 
            get { return _updated_at; }
            set {
                if(_updated_at == value) return;
                _updated_at = value;
                this.RaisePropertyChanged("updated_at");
            }
        }
        public DateTime? deleted_at { 
            get { return _deleted_at; }
            set {
                // Nullable comparison: null to null is equal and skipped, while null to a date, or
                // a date to null, is a change and is notified.
                if(_deleted_at == value) return;
                _deleted_at = value;
                this.RaisePropertyChanged("deleted_at");
            }
        }

    }
}
