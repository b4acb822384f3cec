/*
 * Extends a project record with its supplier, seven lists of slip headers kept apart by kind, and
 * deposit allocations. Every list field starts as an empty list, so reading a property on a new
 * instance gives an empty list rather than null. Setters skip an assignment of the same reference
 * and otherwise store the value and raise notification through the inherited RaisePropertyChanged.
 * Changes made inside a list raise nothing.
 */
using System.Collections.Generic;

namespace PeldeRel.Models {
    //DTOクラス
    public class ProjectBaseDetails : t_project_bases {
        /// <summary>
        /// Starts as null, unlike the list fields, so a project whose supplier was never set reads
        /// as null here.
        /// </summary>
        private m_suppliers _m_suppliers;
        public m_suppliers m_suppliers {
            get { return _m_suppliers; }
            set {
                if(_m_suppliers == value) return;
                _m_suppliers = value;
                // The name passed must match the property name exactly, or bindings listening for
                // this property miss the update.
                RaisePropertyChanged("m_suppliers");
            }
        }

        /// <summary>
        /// All seven header lists hold the same t_project_slip_headers type. Nothing in this class
        /// checks which list a header is placed in, so the code that fills them decides the split.
        /// </summary>
        private List<t_project_slip_headers> _t_project_slip_estimate_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_estimate_headers {
            get { return _t_project_slip_estimate_headers; }
            set {
                // Assigning null is not blocked: it differs from the current list, so it is stored
                // and notified, and later reads return null instead of an empty list.
                if(_t_project_slip_estimate_headers == value) return;
                _t_project_slip_estimate_headers = value;
                RaisePropertyChanged("t_project_slip_estimate_headers");
            }
        }

        private List<t_project_slip_headers> _t_project_slip_sale_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_sale_headers {
            get { return _t_project_slip_sale_headers; }
            set {
                if(_t_project_slip_sale_headers == value) return;
                _t_project_slip_sale_headers = value;
                RaisePropertyChanged("t_project_slip_sale_headers");
            }
        }

        private List<t_project_slip_headers> _t_project_slip_advance_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_advance_headers {
            get { return _t_project_slip_advance_headers; }
            set {
                if(_t_project_slip_advance_headers == value) return;
                _t_project_slip_advance_headers = value;
                RaisePropertyChanged("t_project_slip_advance_headers");
            }
        }

        private List<t_project_slip_headers> _t_project_slip_temporary_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_temporary_headers {
            get { return _t_project_slip_temporary_headers; }
            set {
                if(_t_project_slip_temporary_headers == value) return;
                _t_project_slip_temporary_headers = value;
                RaisePropertyChanged("t_project_slip_temporary_headers");
            }
        }

        /// <summary>
        /// Same property name as on BillingSummariesDetails, but this one holds
        /// t_project_slip_headers rather than t_project_slip_invoice_headers.
        /// </summary>
        private List<t_project_slip_headers> _t_project_slip_invoice_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_invoice_headers {
            get { return _t_project_slip_invoice_headers; }
            set {
                if(_t_project_slip_invoice_headers == value) return;
                _t_project_slip_invoice_headers = value;
                RaisePropertyChanged("t_project_slip_invoice_headers");
            }
        }

        private List<t_project_slip_headers> _t_project_slip_order_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_order_headers {
            get { return _t_project_slip_order_headers; }
            set {
                if(_t_project_slip_order_headers == value) return;
                _t_project_slip_order_headers = value;
                RaisePropertyChanged("t_project_slip_order_headers");
            }
        }

        private List<t_project_slip_headers> _t_project_slip_cost_headers = new List<t_project_slip_headers>();
        public List<t_project_slip_headers> t_project_slip_cost_headers {
            get { return _t_project_slip_cost_headers; }
            set {
                if(_t_project_slip_cost_headers == value) return;
                _t_project_slip_cost_headers = value;
                RaisePropertyChanged("t_project_slip_cost_headers");
            }
        }

        /// <summary>
        /// Also starts empty; allocations are held apart from the header lists and raise their own
        /// notification name.
        /// </summary>
        private List<t_deposit_allocations> _t_deposit_allocations = new List<t_deposit_allocations>();
        public List<t_deposit_allocations> t_deposit_allocations {
            get { return _t_deposit_allocations; }
            set {
                if(_t_deposit_allocations == value) return;
                _t_deposit_allocations = value;
                RaisePropertyChanged("t_deposit_allocations");
            }
        }
    }
}
