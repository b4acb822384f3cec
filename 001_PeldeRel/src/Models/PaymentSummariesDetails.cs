/*
 * Extends t_payment_summaries with the purchase slip headers and payment lump rows edited together
 * with it, plus purchase_code and purchase_name. The setters use the inherited
 * RaisePropertyChanged and skip unchanged values.
 */
using System.Collections.Generic;
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払サマリとその他同時編集に使用する情報を保持するためのクラス
    /// </summary>
    public class PaymentSummariesDetails:t_payment_summaries
    {
        private List<t_purchase_slip_purchase_headers> _t_purchase_slip_purchase_headers;
        public List<t_purchase_slip_purchase_headers> t_purchase_slip_purchase_headers
        {
            get
            {
                return _t_purchase_slip_purchase_headers;
            }
            set
            {
                // This is a reference comparison, so assigning the same list instance raises
                // nothing. Adding or removing items raises no notification either, so a new list
                // must be assigned for bindings to refresh; t_payment_lumps works the same way.
                if (_t_purchase_slip_purchase_headers == value)
                    return;

                _t_purchase_slip_purchase_headers = value;
                RaisePropertyChanged("t_purchase_slip_purchase_headers");
            }
        }

        private List<t_payment_lumps> _t_payment_lumps;
        public List<t_payment_lumps> t_payment_lumps
        {
            get
            {
                return _t_payment_lumps;
            }
            set
            {
                if (_t_payment_lumps == value)
                    return;

                _t_payment_lumps = value;
                RaisePropertyChanged("t_payment_lumps");
            }
        }
        private string _purchase_code;
        public string purchase_code
        {
            get { return _purchase_code; }
            set
            {
                // String == compares contents, so assigning an equal code again raises nothing;
                // purchase_name behaves the same way.
                if (_purchase_code == value)
                    return;

                _purchase_code = value;
                RaisePropertyChanged("purchase_code");
            }
        }

        private string _purchase_name;
        public string purchase_name
        {
            get { return _purchase_name; }
            set
            {
                if (_purchase_name == value)
                    return;

                _purchase_name = value;
                RaisePropertyChanged("purchase_name");
            }
        }
    }
}
