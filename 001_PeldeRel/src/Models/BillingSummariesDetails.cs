/*
 * Extends a billing summary record with its linked slip invoice headers, deposits and projects,
 * plus a supplier code and name, so one object carries a summary with its related rows. Each
 * setter returns early when the new value equals the old one. The lists use reference equality and
 * the strings use text equality. Otherwise the setter stores the value and raises change
 * notification by name through the base class.
 */
using System.Collections.Generic;

namespace PeldeRel.Models {
    //DTOクラス
    public class BillingSummariesDetails : t_billing_summaries {
        // 伝票見積請求ヘッダID
        private List<t_project_slip_invoice_headers> _t_project_slip_invoice_headers;
        /// <summary>
        /// The list fields start as null, so code reading these properties must allow for null.
        /// Adding to a list raises no notification; only assigning a new list does.
        /// </summary>
        public List<t_project_slip_invoice_headers> t_project_slip_invoice_headers {
            get { return _t_project_slip_invoice_headers; }
            set {
                if(_t_project_slip_invoice_headers == value) return;
                _t_project_slip_invoice_headers = value;
                base.RaisePropertyChanged("t_project_slip_invoice_headers");
            }
        }
        // 受注入金イメージ
        private List<t_deposits> _t_deposits;
        public List<t_deposits> t_deposits {
            get { return _t_deposits; }
            set {
                if(_t_deposits == value) return;
                _t_deposits = value;
                base.RaisePropertyChanged("t_deposits");
            }
        }
        // プロジェクト
        private List<t_project_bases> _t_project_bases;
        public List<t_project_bases> t_project_bases {
            get { return _t_project_bases; }
            set {
                if(_t_project_bases == value) return;
                _t_project_bases = value;
                base.RaisePropertyChanged("t_project_bases");
            }
        }
        // m_suppliers
        private string _m_supplier_code;
        public string m_supplier_code {
            get { return _m_supplier_code; }
            set {
                if(_m_supplier_code == value) return;
                _m_supplier_code = value;
                base.RaisePropertyChanged("m_supplier_code");
            }
        }
        // m_suppliers
        private string _m_supplier_name;
        public string m_supplier_name {
            get { return _m_supplier_name; }
            set {
                if(_m_supplier_name == value) return;
                _m_supplier_name = value;
                base.RaisePropertyChanged("m_supplier_name");
            }
        }
    }
}
