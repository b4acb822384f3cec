/*
 * Keeps the screen's command availability in step with the supplier record being edited.
 * SetListner attaches one Livet property-change listener to the object held in _suppliers and
 * registers a handler for each watched property. Every handler calls RaiseCanExecuteChanged, so
 * bound commands check again whether they may run. The supplier_name handler also fills the
 * abbreviated name when that is empty. The method ends by passing on to
 * SetStaffListRegisterHandler.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Messaging;
using NLog;
using System.ComponentModel;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class Y_2_1_2ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region メソッド
        /// <summary>
        /// Wires all supplier handlers in one pass. Each call builds a new, separate listener and
        /// registers every handler on it again.
        /// </summary>
        private void SetListner()
        {
            //値が変更した場合に実行される
            var propertyChanged = new Livet.EventListeners.PropertyChangedEventListener(_suppliers);
            // The lambda only names the property to watch. Livet reads the member name from the
            // expression, and the handler runs when the model raises PropertyChanged with that
            // name.
            propertyChanged.RegisterHandler(() => _suppliers.supplier_cd, (s, e) =>
            {
                // The handler ignores sender, event args and the new value. It only asks the
                // commands to rerun their can-execute checks, which is how editing any watched
                // field can enable or disable an action.
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.supplier_kana, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.supplier_ryaku, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // Flag properties take the same path as the text fields. Only the property name
            // matters to the listener, whatever the property's type.
            propertyChanged.RegisterHandler(() => _suppliers.customer_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.supplier_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.supplier_type, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.prospect_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.stop_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.postal_code, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_prefecture_id, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.address_1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.address_2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.tell_number, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.fax_number, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.emergency_number, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.representative_name, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.email, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.url_address, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // A property missing from this list never triggers the check again. A model field that
            // a can-execute condition starts to depend on needs its own registration here.
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_info, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_lank, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_id1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_id2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_id3, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_id4, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.m_client_name_id5, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.memo, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // The c_ prefixed group below, and the s_ prefixed group further down, are registered
            // the same way. None of them carries extra logic.
            propertyChanged.RegisterHandler(() => _suppliers.c_unit_price_determination, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_standard_sales_rate, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // Closing date, payment month and payment day come in numbered sets 1 to 3 on the c_
            // side and as a single set on the s_ side. Each part is watched separately, so
            // changing any one of them checks the commands again.
            propertyChanged.RegisterHandler(() => _suppliers.c_closing_date1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_month1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_day1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_closing_date2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_month2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_day2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_closing_date3, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_month3, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_payment_day3, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_credit_limit, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_own_company_staff_id, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_system_name_id, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_Invoice_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_tax_classification, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_taxable_unit, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_tax_fraction_processing, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_rounding_fractional, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_fractional_processing, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_category_name_id1, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_category_name_id2, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_category_name_id3, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_m_category_name_id4, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.c_memo, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // From here the s_ prefixed properties are watched, plus
            // purchase_social_insurance_charge_rate, which has no prefix.
            propertyChanged.RegisterHandler(() => _suppliers.s_unit_price_determination, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_standard_purchase_rate, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.purchase_social_insurance_charge_rate, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_closing_date, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_payment_month, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_payment_day, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_credit_limit, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_m_own_company_staff_id, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_purchase_category, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_payment_flag, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_tax_classification, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_taxable_unit, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_tax_fraction_processing, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_rounding_fractional, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_fractional_processing, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.s_memo, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // The last_ date properties are watched too, so the commands are checked again
            // whenever the model reports a change to them, whether it came from input or from
            // code.
            propertyChanged.RegisterHandler(() => _suppliers.last_billing_closing_date, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.last_payment_closing_date, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            propertyChanged.RegisterHandler(() => _suppliers.last_project_slip_invoice_date, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });
            // This is the only handler with behaviour beyond the command check.
            propertyChanged.RegisterHandler(() => _suppliers.supplier_name, (s, e) =>
            {
                // The command check runs first, before the abbreviation may be filled below.
                RaiseCanExecuteChanged();
                //社名が入力された場合に社名略称に入力する。
                if (string.IsNullOrEmpty(Suppliers.supplier_ryaku))
                {
                    // The read and the write go through the Suppliers property rather than the
                    // _suppliers field. If that object raises PropertyChanged for supplier_ryaku,
                    // the supplier_ryaku handler registered above runs and checks the commands
                    // once more.
                    Suppliers.supplier_ryaku = Suppliers.supplier_name;
                }
            });
            // Called last, once every supplier property handler is registered on the listener
            // above.
            SetStaffListRegisterHandler();
        }
        #endregion
    }
}
