/*
 * Holds a set of option values as change-notifying properties so that anything bound to them sees
 * each assignment. Every setter compares the incoming value with its backing field and returns
 * without effect when they are equal. Otherwise it stores the value and raises PropertyChanged
 * through Prism's BindableBase under the property's own name. Each boolean setting except
 * IsChanged also marks the object dirty through the shared IsChanged flag, and so do
 * statement_delete_message, m_slip_item_patterns_id and theme. The identifier and timestamp
 * properties leave that flag alone. The class itself never clears IsChanged, so the code that
 * fills or saves these settings decides when to set it back to false.
 */
using Prism.Mvvm;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// Derives from BindableBase, which supplies the PropertyChanged event and
    /// RaisePropertyChanged. Every notification here passes the property name as a literal string,
    /// so renaming a property without editing its string leaves bindings waiting for a name that is
    /// never raised.
    /// </summary>
    public class m_option_settings : BindableBase
    {
        //デザインタブ
        public bool IsChanged
        {
            get { return _IsChanged; }
            // Unlike the setting properties, this setter never marks itself; it raises IsChanged
            // only when the value actually flips. Assigning false here is the only shown way to
            // clear the flag. Because any differing assignment to a setting sets it back to true,
            // an object filled from stored values only starts out clean if IsChanged is set to
            // false after those assignments, not before them.
            set { if (_IsChanged == value) { return; } _IsChanged = value; RaisePropertyChanged("IsChanged"); }
        }
        /// <summary>
        /// Shared dirty marker written by two routes. The boolean setters go through the IsChanged
        /// property, which raises a notification. Three other setters write this field directly,
        /// which raises none.
        /// </summary>
        private bool _IsChanged;
        public bool m_slip_item_event_place_flag
        {
            get { return _m_slip_item_event_place_flag; }
            // Example with the default true: assigning false finds the values unequal, stores
            // false, raises m_slip_item_event_place_flag, then sets IsChanged, which raises
            // IsChanged only if it was false. Assigning false again returns at the first check and
            // raises nothing. The flag's event fires before IsChanged is updated, so a handler for
            // this event still reads the old IsChanged.
            set { if (value == _m_slip_item_event_place_flag) return; _m_slip_item_event_place_flag = value; RaisePropertyChanged("m_slip_item_event_place_flag"); IsChanged = true; }
        }
        /// <summary>
        /// Starts true, so on a new instance only assigning false counts as a change; assigning
        /// true leaves IsChanged untouched.
        /// </summary>
        private bool _m_slip_item_event_place_flag = true;

        public bool m_slip_item_place_flag
        {
            get { return _m_slip_item_place_flag; }
            // Same compare, store, notify and mark-dirty sequence as the setter above. The string
            // passed to RaisePropertyChanged must stay equal to the property name.
            set { if (value == _m_slip_item_place_flag) return; _m_slip_item_place_flag = value; RaisePropertyChanged("m_slip_item_place_flag"); IsChanged = true; }
        } 
        private bool _m_slip_item_place_flag = true;

        public bool m_slip_item_maker_name_flag
        {
            get { return _m_slip_item_maker_name_flag; }
            // The early return on an equal value means that a repeated assignment of the current
            // value neither raises events nor marks IsChanged.
            set { if (value == _m_slip_item_maker_name_flag) return; _m_slip_item_maker_name_flag = value; RaisePropertyChanged("m_slip_item_maker_name_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_maker_name_flag = true;

        public bool m_slip_item_standard_flag
        {
            get { return _m_slip_item_standard_flag; }
            set { if (value == _m_slip_item_standard_flag) return; _m_slip_item_standard_flag = value; RaisePropertyChanged("m_slip_item_standard_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_standard_flag = true;

        public bool m_slip_item_remark_flag
        {
            get { return _m_slip_item_remark_flag; }
            // All of these flags feed the single IsChanged, so IsChanged alone cannot tell which
            // flag changed, only that at least one did since it was last cleared.
            set { if (value == _m_slip_item_remark_flag) return; _m_slip_item_remark_flag = value; RaisePropertyChanged("m_slip_item_remark_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_remark_flag = true;

        public bool m_slip_item_product_cd_flag
        {
            get { return _m_slip_item_product_cd_flag; }
            set { if (value == _m_slip_item_product_cd_flag) return; _m_slip_item_product_cd_flag = value; RaisePropertyChanged("m_slip_item_product_cd_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_product_cd_flag = true;
        
        public bool m_slip_item_retail_price_unit_price_flag
        {
            get { return _m_slip_item_retail_price_unit_price_flag; }
            set { if (value == _m_slip_item_retail_price_unit_price_flag) return; _m_slip_item_retail_price_unit_price_flag = value; RaisePropertyChanged("m_slip_item_retail_price_unit_price_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_retail_price_unit_price_flag = true;
        
        public bool m_slip_item_variety_flag
        {
            get { return _m_slip_item_variety_flag; }
            set { if (value == _m_slip_item_variety_flag) return; _m_slip_item_variety_flag = value; RaisePropertyChanged("m_slip_item_variety_flag"); IsChanged = true; }
        }
        private bool _m_slip_item_variety_flag = true;

        /// <summary>
        /// The project_ flags follow the same pattern, and each starts true. Toggling one to false
        /// and back to true raises two events and leaves IsChanged true, because nothing compares
        /// against the value it had when the object was loaded.
        /// </summary>
        public bool project_own_company_staff_display_flag
        {
            get { return _project_own_company_staff_display_flag; }
            set { if (value == _project_own_company_staff_display_flag) return; _project_own_company_staff_display_flag = value; RaisePropertyChanged("project_own_company_staff_display_flag"); IsChanged = true; }
        }
        private bool _project_own_company_staff_display_flag = true;
        
        public bool project_department_display_flag
        {
            get { return _project_department_display_flag; }
            set { if (value == _project_department_display_flag) return; _project_department_display_flag = value; RaisePropertyChanged("project_department_display_flag"); IsChanged = true; }
        }
        private bool _project_department_display_flag = true;
        
        public bool project_property_display_flag
        {
            get { return _project_property_display_flag; }
            set { if (value == _project_property_display_flag) return; _project_property_display_flag = value; RaisePropertyChanged("project_property_display_flag"); IsChanged = true; }
        }
        private bool _project_property_display_flag = true;
        
        public bool project_client_display_flag
        {
            get { return _project_client_display_flag; }
            set { if (value == _project_client_display_flag) return; _project_client_display_flag = value; RaisePropertyChanged("project_client_display_flag"); IsChanged = true; }
        }
        private bool _project_client_display_flag = true;
        
        public bool project_plan_construction_period_display_flag
        {
            get { return _project_plan_construction_period_display_flag; }
            set { if (value == _project_plan_construction_period_display_flag) return; _project_plan_construction_period_display_flag = value; RaisePropertyChanged("project_plan_construction_period_display_flag"); IsChanged = true; }
        }
        private bool _project_plan_construction_period_display_flag = true;

        public bool project_delivery_date_display_flag
        {
            get { return _project_delivery_date_display_flag; }
            set { if (value == _project_delivery_date_display_flag) return; _project_delivery_date_display_flag = value; RaisePropertyChanged("project_delivery_date_display_flag"); IsChanged = true; }
        }
        private bool _project_delivery_date_display_flag = true;        

        public bool project_supplier_staff_display_flag
        {
            get { return _project_supplier_staff_display_flag; }
            set { if (value == _project_supplier_staff_display_flag) return; _project_supplier_staff_display_flag = value; RaisePropertyChanged("project_supplier_staff_display_flag"); IsChanged = true; }
        }
        private bool _project_supplier_staff_display_flag = true;
        
        public bool project_delivery_display_flag
        {
            get { return _project_delivery_display_flag; }
            set { if (value == _project_delivery_display_flag) return; _project_delivery_display_flag = value; RaisePropertyChanged("project_delivery_display_flag"); IsChanged = true; }
        }
        private bool _project_delivery_display_flag = true;
        
        public bool project_delivery_address_display_flag
        {
            get { return _project_delivery_address_display_flag; }
            set { if (value == _project_delivery_address_display_flag) return; _project_delivery_address_display_flag = value; RaisePropertyChanged("project_delivery_address_display_flag"); IsChanged = true; }
        }
        private bool _project_delivery_address_display_flag = true;

        public bool project_aggregation_type_display_flag
        {
            get { return _project_aggregation_type_display_flag; }
            set { if (value == _project_aggregation_type_display_flag) return; _project_aggregation_type_display_flag = value; RaisePropertyChanged("project_aggregation_type_display_flag"); IsChanged = true; }
        }
        private bool _project_aggregation_type_display_flag = true;
        
        public bool project_advance_payment_display_flag
        {
            get { return _project_advance_payment_display_flag; }
            set { if (value == _project_advance_payment_display_flag) return; _project_advance_payment_display_flag = value; RaisePropertyChanged("project_advance_payment_display_flag"); IsChanged = true; }
        }
        private bool _project_advance_payment_display_flag = true;
        
        public bool project_summary_display_flag
        {
            get { return _project_summary_display_flag; }
            set { if (value == _project_summary_display_flag) return; _project_summary_display_flag = value; RaisePropertyChanged("project_summary_display_flag"); IsChanged = true; }
        }
        private bool _project_summary_display_flag = true;

        public bool project_memo_display_flag
        {
            get { return _project_memo_display_flag; }
            set { if (value == _project_memo_display_flag) return; _project_memo_display_flag = value; RaisePropertyChanged("project_memo_display_flag"); IsChanged = true; }
        }
        private bool _project_memo_display_flag = true;

        /// <summary>
        /// The purchase_ flags repeat the pattern with their own backing fields. Each starts true,
        /// and each differing assignment sets the shared IsChanged.
        /// </summary>
        public bool purchase_own_company_staff_display_flag
        {
            get { return _purchase_own_company_staff_display_flag; }
            set { if (value == _purchase_own_company_staff_display_flag) return; _purchase_own_company_staff_display_flag = value; RaisePropertyChanged("purchase_own_company_staff_display_flag"); IsChanged = true; }
        }
        private bool _purchase_own_company_staff_display_flag = true;
        
        public bool purchase_department_display_flag
        {
            get { return _purchase_department_display_flag; }
            set { if (value == _purchase_department_display_flag) return; _purchase_department_display_flag = value; RaisePropertyChanged("purchase_department_display_flag"); IsChanged = true; }
        }
        private bool _purchase_department_display_flag = true;
        
        public bool purchase_property_display_flag
        {
            get { return _purchase_property_display_flag; }
            set { if (value == _purchase_property_display_flag) return; _purchase_property_display_flag = value; RaisePropertyChanged("purchase_property_display_flag"); IsChanged = true; }
        }
        private bool _purchase_property_display_flag = true;

        public bool purchase_supplier_staff_display_flag
        {
            get { return _purchase_supplier_staff_display_flag; }
            set { if (value == _purchase_supplier_staff_display_flag) return; _purchase_supplier_staff_display_flag = value; RaisePropertyChanged("purchase_supplier_staff_display_flag"); IsChanged = true; }
        }
        private bool _purchase_supplier_staff_display_flag = true;
        
        public bool purchase_delivery_display_flag
        {
            get { return _purchase_delivery_display_flag; }
            set { if (value == _purchase_delivery_display_flag) return; _purchase_delivery_display_flag = value; RaisePropertyChanged("purchase_delivery_display_flag"); IsChanged = true; }
        }
        private bool _purchase_delivery_display_flag = true;
        
        public bool purchase_delivery_address_display_flag
        {
            get { return _purchase_delivery_address_display_flag; }
            set { if (value == _purchase_delivery_address_display_flag) return; _purchase_delivery_address_display_flag = value; RaisePropertyChanged("purchase_delivery_address_display_flag"); IsChanged = true; }
        }
        private bool _purchase_delivery_address_display_flag = true;
        
        public bool purchase_aggregation_type_display_flag
        {
            get { return _purchase_aggregation_type_display_flag; }
            set { if (value == _purchase_aggregation_type_display_flag) return; _purchase_aggregation_type_display_flag = value; RaisePropertyChanged("purchase_aggregation_type_display_flag"); IsChanged = true; }
        }
        private bool _purchase_aggregation_type_display_flag = true;
        
        public bool purchase_summary_display_flag
        {
            get { return _purchase_summary_display_flag; }
            set { if (value == _purchase_summary_display_flag) return; _purchase_summary_display_flag = value; RaisePropertyChanged("purchase_summary_display_flag"); IsChanged = true; }
        }
        private bool _purchase_summary_display_flag = true;

        public bool purchase_memo_display_flag
        {
            get { return _purchase_memo_display_flag; }
            set { if (value == _purchase_memo_display_flag) return; _purchase_memo_display_flag = value; RaisePropertyChanged("purchase_memo_display_flag"); IsChanged = true; }
        }
        private bool _purchase_memo_display_flag = true;

        /// <summary>
        /// The projectlist_ flags follow the same pattern. Their defaults are not uniform: most
        /// start true, but a few backing fields further down have no initializer.
        /// </summary>
        public bool projectlist_project_name_display_flag
        {
            get { return _projectlist_project_name_display_flag; }
            set { if (value == _projectlist_project_name_display_flag) return; _projectlist_project_name_display_flag = value; RaisePropertyChanged("projectlist_project_name_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_project_name_display_flag = true;
        
        public bool projectlist_property_name_display_flag
        {
            get { return _projectlist_property_name_display_flag; }
            set { if (value == _projectlist_property_name_display_flag) return; _projectlist_property_name_display_flag = value; RaisePropertyChanged("projectlist_property_name_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_property_name_display_flag = true;
        
        public bool projectlist_project_manage_code_display_flag
        {
            get { return _projectlist_project_manage_code_display_flag; }
            set { if (value == _projectlist_project_manage_code_display_flag) return; _projectlist_project_manage_code_display_flag = value; RaisePropertyChanged("projectlist_project_manage_code_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_project_manage_code_display_flag = true;
        
        public bool projectlist_supplier_code_display_flag
        {
            get { return _projectlist_supplier_code_display_flag; }
            set { if (value == _projectlist_supplier_code_display_flag) return; _projectlist_supplier_code_display_flag = value; RaisePropertyChanged("projectlist_supplier_code_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_supplier_code_display_flag = true;
        
        public bool projectlist_supplier_name_display_flag
        {
            get { return _projectlist_supplier_name_display_flag; }
            set { if (value == _projectlist_supplier_name_display_flag) return; _projectlist_supplier_name_display_flag = value; RaisePropertyChanged("projectlist_supplier_name_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_supplier_name_display_flag = true;
        
        public bool projectlist_own_staff_name_display_flag
        {
            get { return _projectlist_own_staff_name_display_flag; }
            set { if (value == _projectlist_own_staff_name_display_flag) return; _projectlist_own_staff_name_display_flag = value; RaisePropertyChanged("projectlist_own_staff_name_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_own_staff_name_display_flag = true;
        
        public bool projectlist_status_display_flag
        {
            get { return _projectlist_status_display_flag; }
            set { if (value == _projectlist_status_display_flag) return; _projectlist_status_display_flag = value; RaisePropertyChanged("projectlist_status_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_status_display_flag = true;
        
        public bool projectlist_estimate_total_amount_display_flag
        {
            get { return _projectlist_estimate_total_amount_display_flag; }
            set { if (value == _projectlist_estimate_total_amount_display_flag) return; _projectlist_estimate_total_amount_display_flag = value; RaisePropertyChanged("projectlist_estimate_total_amount_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_estimate_total_amount_display_flag = true;
        
        public bool projectlist_sale_total_amount_display_flag
        {
            get { return _projectlist_sale_total_amount_display_flag; }
            set { if (value == _projectlist_sale_total_amount_display_flag) return; _projectlist_sale_total_amount_display_flag = value; RaisePropertyChanged("projectlist_sale_total_amount_display_flag"); IsChanged = true; }
        }
        /// <summary>
        /// No initializer, so this flag starts false, unlike most of its neighbours. On a new
        /// instance, assigning true is the change that raises the event and marks IsChanged, while
        /// assigning false does nothing.
        /// </summary>
        private bool _projectlist_sale_total_amount_display_flag ;

        public bool projectlist_invoice_total_amount_display_flag
        {
            get { return _projectlist_invoice_total_amount_display_flag; }
            set { if (value == _projectlist_invoice_total_amount_display_flag) return; _projectlist_invoice_total_amount_display_flag = value; RaisePropertyChanged("projectlist_invoice_total_amount_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_invoice_total_amount_display_flag = true;
        
        public bool projectlist_payment_total_amount_display_flag
        {
            get { return _projectlist_payment_total_amount_display_flag; }
            set { if (value == _projectlist_payment_total_amount_display_flag) return; _projectlist_payment_total_amount_display_flag = value; RaisePropertyChanged("projectlist_payment_total_amount_display_flag"); IsChanged = true; }
        }
        /// <summary>
        /// Also starts false through the default value of bool. Assigning false on a new instance
        /// is therefore not a change.
        /// </summary>
        private bool _projectlist_payment_total_amount_display_flag;

        public bool projectlist_invoice_print_display_flag
        {
            get { return _projectlist_invoice_print_display_flag; }
            set { if (value == _projectlist_invoice_print_display_flag) return; _projectlist_invoice_print_display_flag = value; RaisePropertyChanged("projectlist_invoice_print_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_invoice_print_display_flag = true;

        public bool projectlist_status_date_display_flag
        {
            get { return _projectlist_status_date_display_flag; }
            set { if (value == _projectlist_status_date_display_flag) return; _projectlist_status_date_display_flag = value; RaisePropertyChanged("projectlist_status_date_display_flag"); IsChanged = true; }
        }
        private bool _projectlist_status_date_display_flag = true;

        /// <summary>
        /// The purchaselist_ flags use the same compare, store, notify and mark-dirty sequence as
        /// every other boolean setting in the class.
        /// </summary>
        public bool purchaselist_purchase_name_display_flag
        {
            get { return _purchaselist_purchase_name_display_flag; }
            set { if (value == _purchaselist_purchase_name_display_flag) return; _purchaselist_purchase_name_display_flag = value; RaisePropertyChanged("purchaselist_purchase_name_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_purchase_name_display_flag = true;
        
        public bool purchaselist_property_name_display_flag
        {
            get { return _purchaselist_property_name_display_flag; }
            set { if (value == _purchaselist_property_name_display_flag) return; _purchaselist_property_name_display_flag = value; RaisePropertyChanged("purchaselist_property_name_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_property_name_display_flag = true;
        
        public bool purchaselist_purchase_manage_code_display_flag
        {
            get { return _purchaselist_purchase_manage_code_display_flag; }
            set { if (value == _purchaselist_purchase_manage_code_display_flag) return; _purchaselist_purchase_manage_code_display_flag = value; RaisePropertyChanged("purchaselist_purchase_manage_code_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_purchase_manage_code_display_flag = true;
        
        public bool purchaselist_supplier_code_display_flag
        {
            get { return _purchaselist_supplier_code_display_flag; }
            set { if (value == _purchaselist_supplier_code_display_flag) return; _purchaselist_supplier_code_display_flag = value; RaisePropertyChanged("purchaselist_supplier_code_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_supplier_code_display_flag = true;      
        
        public bool purchaselist_supplier_name_display_flag
        {
            get { return _purchaselist_supplier_name_display_flag; }
            set { if (value == _purchaselist_supplier_name_display_flag) return; _purchaselist_supplier_name_display_flag = value; RaisePropertyChanged("purchaselist_supplier_name_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_supplier_name_display_flag = true;      
        
        public bool purchaselist_own_staff_name_display_flag
        {
            get { return _purchaselist_own_staff_name_display_flag; }
            set { if (value == _purchaselist_own_staff_name_display_flag) return; _purchaselist_own_staff_name_display_flag = value; RaisePropertyChanged("purchaselist_own_staff_name_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_own_staff_name_display_flag = true;       
        
        public bool purchaselist_status_display_flag
        {
            get { return _purchaselist_status_display_flag; }
            set { if (value == _purchaselist_status_display_flag) return; _purchaselist_status_display_flag = value; RaisePropertyChanged("purchaselist_status_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_status_display_flag = true;          
        
        public bool purchaselist_order_status_display_flag
        {
            get { return _purchaselist_order_status_display_flag; }
            set { if (value == _purchaselist_order_status_display_flag) return; _purchaselist_order_status_display_flag = value; RaisePropertyChanged("purchaselist_order_status_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_order_status_display_flag = true;
        
        public bool purchaselist_order_total_amount_display_flag
        {
            get { return _purchaselist_order_total_amount_display_flag; }
            set { if (value == _purchaselist_order_total_amount_display_flag) return; _purchaselist_order_total_amount_display_flag = value; RaisePropertyChanged("purchaselist_order_total_amount_display_flag"); IsChanged = true; }
        }
        /// <summary>
        /// Starts false like the two projectlist_ amount flags above. The other purchaselist_ flags
        /// start true.
        /// </summary>
        private bool _purchaselist_order_total_amount_display_flag;
        
        public bool purchaselist_purchase_total_amount_display_flag
        {
            get { return _purchaselist_purchase_total_amount_display_flag; }
            set { if (value == _purchaselist_purchase_total_amount_display_flag) return; _purchaselist_purchase_total_amount_display_flag = value; RaisePropertyChanged("purchaselist_purchase_total_amount_display_flag"); IsChanged = true; }
        }
        /// <summary>
        /// Starts false as well. Only an assignment of true marks IsChanged on a new instance.
        /// </summary>
        private bool _purchaselist_purchase_total_amount_display_flag;

        public bool purchaselist_status_date_display_flag
        {
            get { return _purchaselist_status_date_display_flag; }
            set { if (value == _purchaselist_status_date_display_flag) return; _purchaselist_status_date_display_flag = value; RaisePropertyChanged("purchaselist_status_date_display_flag"); IsChanged = true; }
        }
        private bool _purchaselist_status_date_display_flag = true;

        /// <summary>
        /// Starts true and marks IsChanged on change, the same as the display flags. Its event is
        /// raised before IsChanged is updated.
        /// </summary>
        public bool print_sure_message
        {
            get { return _print_sure_message; }
            set { if (value == _print_sure_message) return; _print_sure_message = value; RaisePropertyChanged("print_sure_message"); IsChanged = true; }
        }
        private bool _print_sure_message = true;
        
        /// <summary>
        /// Starts true. Assigning false on a new instance raises print_save and then IsChanged if
        /// it was clear.
        /// </summary>
        public bool print_save
        {
            get { return _print_save; }
            set { if (value == _print_save) return; _print_save = value; RaisePropertyChanged("print_save"); IsChanged = true; }
        }
        private bool _print_save = true;

        /// <summary>
        /// None of the identifier properties touch IsChanged, so filling id from stored data leaves
        /// the dirty flag as it was.
        /// </summary>
        public int? id
        {
            get { return _id; }
            set
            {
                // == on int? treats two nulls as equal and null against a number as unequal.
                // Assigning null to a null id raises nothing, while going from null to 5 or from 5
                // to null raises id.
                if (_id == value) return;

                _id = value;
                RaisePropertyChanged("id");
            }
        }
        private int? _id;

        public int? m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                // Same nullable comparison as id. Changing the contract id neither marks nor
                // clears IsChanged.
                if (_m_contract_id == value) return;

                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }
        private int? _m_contract_id;




        /// <summary>
        /// Not nullable, so it starts at 0 and can never hold null. It does not take part in
        /// IsChanged.
        /// </summary>
        public int m_login_users_staff_id
        {
            get { return _m_login_users_staff_id; }
            set
            {
                if (_m_login_users_staff_id == value) return;

                _m_login_users_staff_id = value;
                RaisePropertyChanged("m_login_users_staff_id");
            }
        }
        private int _m_login_users_staff_id;

        /// <summary>
        /// byte limits the value to 0 through 255. Assigning from an int needs an explicit cast by
        /// the caller.
        /// </summary>
        public byte statement_delete_message
        {
            get { return _statement_delete_message; }
            set
            {
                if (_statement_delete_message == value) return;

                _statement_delete_message = value;
                // _IsChanged is written before the notification for this property, the reverse of
                // the boolean setters, so a handler for statement_delete_message already reads
                // IsChanged as true. Because the field is written directly, no IsChanged event is
                // raised, and a binding on IsChanged is not told of this change.
                _IsChanged = true;
                RaisePropertyChanged("statement_delete_message");
            }
        }
        private byte _statement_delete_message;

        public int m_slip_item_patterns_id
        {
            get { return _m_slip_item_patterns_id; }
            set
            {
                if (_m_slip_item_patterns_id == value) return;

                _m_slip_item_patterns_id = value;
                // Same direct field write as statement_delete_message: IsChanged becomes true
                // without an IsChanged notification, and it does so before m_slip_item_patterns_id
                // is raised.
                _IsChanged = true;
                RaisePropertyChanged("m_slip_item_patterns_id");
            }
        }
        private int _m_slip_item_patterns_id;

        /// <summary>
        /// Plain int starting at 0. Any differing value, including a negative one, is stored and
        /// marks the object dirty.
        /// </summary>
        public int theme
        {
            get { return _theme; }
            set
            {
                if (_theme == value) return;

                _theme = value;
                // Direct write to the backing field again, so IsChanged reads true to a theme
                // handler, while IsChanged listeners receive no event.
                _IsChanged = true;
                RaisePropertyChanged("theme");
            }
        }
        private int _theme;



        /// <summary>
        /// The created, updated and deleted values only notify and never touch IsChanged. Assigning
        /// them while filling or after saving leaves the dirty flag as it stood.
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value) return;

                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }
        private int? _created_user;


        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                // Nullable DateTime equality uses DateTime ==, which compares only the tick count.
                // Two values for the same ticks that differ only in Kind count as equal and raise
                // nothing.
                if (_created_at == value) return;

                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }
        private DateTime? _created_at;

        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                // Same nullable int comparison as created_user. A null to null assignment is
                // skipped.
                if (_updated_user == value) return;

                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }
        private int? _updated_user;


        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                // Same tick-only comparison as created_at. Writing back an identical timestamp
                // raises no updated_at event.
                if (_updated_at == value) return;

                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }
        private DateTime? _updated_at;


        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                // Null and non-null compare unequal, so setting a date where there was none, or
                // clearing it back to null, each raise deleted_at. Like the other timestamps, it
                // leaves IsChanged alone.
                if (_deleted_at == value) return;

                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }
        private DateTime? _deleted_at;
    }
}
