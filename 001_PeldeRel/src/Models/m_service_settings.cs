/*
 * Holds service-wide settings such as limits, capacity values and a maintenance value as plain
 * properties. Unlike the NotificationObject models, it neither inherits a notifying base nor
 * raises change events. The equality checks in its setters therefore only skip a redundant
 * assignment and change nothing observable.
 */
namespace PeldeRel.Models {
    // コードファーストモデルのサービス設定テーブル
    public class m_service_settings {
        /// <summary>
        /// The id is nullable, so an instance can carry no id. Every other value except the last
        /// two defaults to 0.
        /// </summary>
        private int? _id;
        private int _temporary_password_limit;
        private int _concurrent_executions_limit;
        /// <summary>
        /// No unit is attached to the size or the counts; the stored number is whatever the caller
        /// assigns.
        /// </summary>
        private int _data_import_max_file_size;
        private int _search_count_limit;
        private int _supplier_price_rates_max_count;
        private int _product_price_rates_max_count;
        /// <summary>
        /// An int, not a bool, so any integer can be stored; nothing here limits it to two values.
        /// </summary>
        private int _is_maintenance;
        private int _user_record_capacity;
        /// <summary>
        /// No range check: a percent outside 0 to 100, or a negative limit or size in the fields
        /// above, is stored as given.
        /// </summary>
        private int _capacity_alert_percent;
        /// <summary>
        /// These two are nullable, so unlike the other numeric settings they can hold no value
        /// instead of defaulting to 0.
        /// </summary>
        private int? _additional_capacity_option;
        private int? _communication_capacity_setting;

        public int? id {
            get { return _id; }
            set {
                // For int?, null equals null and a number never equals null, so switching between
                // null and a number always assigns.
                if(_id == value) return;
                _id = value;
            }
        }

        public int temporary_password_limit {
            get { return _temporary_password_limit; }
            set {
                if(_temporary_password_limit == value) return;
                _temporary_password_limit = value;
            }
        }

        public int concurrent_executions_limit {
            get { return _concurrent_executions_limit; }
            set {
                if(_concurrent_executions_limit == value) return;
                _concurrent_executions_limit = value;
            }
        }

        public int data_import_max_file_size {
            get { return _data_import_max_file_size; }
            set {
                if(_data_import_max_file_size == value) return;
                _data_import_max_file_size = value;
            }
        }

        public int search_count_limit {
            get { return _search_count_limit; }
            set {
                if(_search_count_limit == value) return;
                _search_count_limit = value;
            }
        }

        public int supplier_price_rates_max_count {
            get { return _supplier_price_rates_max_count; }
            set {
                if(_supplier_price_rates_max_count == value) return;
                _supplier_price_rates_max_count = value;
            }
        }

        public int product_price_rates_max_count {
            get { return _product_price_rates_max_count; }
            set {
                if(_product_price_rates_max_count == value) return;
                _product_price_rates_max_count = value;
            }
        }

        public int is_maintenance {
            get { return _is_maintenance; }
            set {
                if(_is_maintenance == value) return;
                _is_maintenance = value;
            }
        }

        public int user_record_capacity {
            get { return _user_record_capacity; }
            set {
                if(_user_record_capacity == value) return;
                _user_record_capacity = value;
            }
        }

        public int capacity_alert_percent {
            get { return _capacity_alert_percent; }
            set {
                if(_capacity_alert_percent == value) return;
                _capacity_alert_percent = value;
            }
        }

        public int? additional_capacity_option {
            get { return _additional_capacity_option; }
            set {
                if(_additional_capacity_option == value) return;
                _additional_capacity_option = value;
            }
        }

        public int? communication_capacity_setting {
            get { return _communication_capacity_setting; }
            set {
                if(_communication_capacity_setting == value) return;
                _communication_capacity_setting = value;
            }
        }
    }
}
