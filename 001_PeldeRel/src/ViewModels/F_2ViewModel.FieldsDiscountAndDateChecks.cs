/*
 * Validation and state helpers for the slip detail grid of this view model. CheckDiscount walks
 * the grid rows and turns any discount row with no detail row above it into a blank row, then
 * clears row checks and renumbers the grid. IsPurchasingClosingDate compares the last payment
 * closing date with the purchase header's closing target date. IsInitialBalance asks the supplier
 * service for a supplier's flag and blocks the caller until it answers or times out. Two boolean
 * properties keep the same-product-number and same-product-name options from both being true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GrapeCity.Windows.SpreadGrid;
using Infragistics.Windows.Controls;
using PeldeRel.Controls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using Prism.Commands;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// Being static, these fields are shared by every instance of the view model rather than
        /// held per window.
        /// </summary>
        private static PurchaseDetails _purchaseDetail = new PurchaseDetails();
        protected static PurchaseDetails _purchaseDetailCopy = new PurchaseDetails();
        private static m_slip_item_patterns _slipItemPattern = new m_slip_item_patterns();

        private static int _saveCopyRow = -1;
        private static SlipEnum.Type _selectedTabEnum = SlipEnum.Type.BuySubmitLatter;
        public static bool OnLoad { get; set; } = true;
        public static int ProjectBaseId { get; set; } = 0;
        private static string _startColName = "";
        private static string _endColName = "";
        private static t_project_slip_headers _header = null;
        private static List<t_project_slip_details> _details = null;

        public override void CheckOff()
        {
            try
            {
                var _detail = Details;
                // Clears the check mark on every detail and writes each item back into Details,
                // then raises a change for PurchaseDetail; any exception is logged with the method
                // name and stack trace and then swallowed.
                for (int j = 0; j < Details.Count(); j++)
                {
                    _detail[j].IsChecked = false;
                    Details[j] = _detail[j];
                }
                RaisePropertyChanged("PurchaseDetail");
            }
            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// [割引]の条件チェック
        /// </summary>
        protected bool CheckDiscount()
        {
            // The rows come from the grid's ItemsSource, so that source must be a List of details;
            // when no discount row exists the method returns true at once.
            List<t_project_slip_details> details = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource);
            bool isDiscountInclude = true;
            var discountRow = details.Where(w => w.name_type == (int)NameType.Discount).FirstOrDefault();
            if (discountRow == null)
                return isDiscountInclude;

            // Walks from the last row upward, and a discount row is kept only if some row above it
            // has the Detail name type, read from the grid cell rather than the list. Example: for
            // rows Discount, Detail, Discount, index 2 finds Detail at index 1 and is kept, while
            // index 0 has nothing above it and is blanked, so the method returns false.
            for (int i = (details.Count() - 1); i >= 0; i--)
            {
                t_project_slip_details result = details[i];
                if (result.name_type.Equals((int)NameType.Discount))
                {
                    bool isSomeDisplay = false;
                    int j = i;
                    //割引前に[明細]が存在するかチェックする
                    if (i - 1 < 0)
                        isSomeDisplay = false;
                    for (j = i - 1; j >= 0; j--)
                    {
                        NameType nameType = (NameType)CenterSlipGrid[j, ColumnPosition["name_type"]].Value;
                        if (nameType == NameType.Detail)
                        {
                            isSomeDisplay = true;
                            break;
                        }
                    }
                    if (!isSomeDisplay)
                    {
                        // The CellValueChanged handler is detached while the row is blanked so
                        // these edits do not trigger it, and it is reattached afterwards.
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        setNameTypeBlank(i);
                        details[i].amount = null;
                        details[i].name_type = 0;
                        details[i].name_type = (int)NameType.Blank;
                        details[i].m_tax_id = null;
                        details[i].tax_rate = null;
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                        // After a row is blanked, check marks are cleared and row numbers reset;
                        // the result is false if any discount row was blanked.
                        CheckOff();
                        SetGridRowNumber();
                        isDiscountInclude = false;
                    }
                }
            }
            return isDiscountInclude;
        }

        /// <summary>
        /// 締処理後日付チェック
        /// </summary>
        protected bool IsPurchasingClosingDate()
        {
            bool isValid = true;
            // Only slips whose status is Display are checked; any other status, or a missing
            // closing date or header, returns true.
            if (PurchaseDetail.status == (byte)PurchaseEnum.PurchaseSlipDisplayKbn.Display)
            {
                //締日後かチェックする
                if (PurchaseDetail.last_payment_closing_date != null && PurchaseDetail.t_purchase_slip_purchase_header != null)
                {
                    // A last payment closing date on or after the header's target date makes the
                    // slip invalid, so equal dates count as already closed.
                    if (PurchaseDetail.t_purchase_slip_purchase_header.payment_closing_target_date != null
                        && PurchaseDetail.last_payment_closing_date.Value.CompareTo(PurchaseDetail.t_purchase_slip_purchase_header.payment_closing_target_date.Value) >= 0)
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        private bool IsInitialBalance(string supplier_cd)
        {
            bool isInitialBalance = false;
            var svc = new SupplierServices();
            var result = new ApiResultModel();
            // The lookup runs on a thread-pool task and the caller waits at most 20000 ms; if it
            // has not finished by then, or the response is empty or an empty JSON array, false is
            // returned.
            Task t = Task.Run(async () =>
            {
                result = await svc.GetSuppliersByCodeAsync(supplier_cd);
                if (result != null && result.ResponseBody != null && !result.ResponseBody.Equals("[]"))
                {
                    var list_suppliers = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                    if (list_suppliers != null)
                    {
                        isInitialBalance = list_suppliers.is_initial_balance_supplier;
                    }
                }
            });
            Task.WaitAll(new Task[] { t }, 20000);
            return isInitialBalance;
        }

        public bool IsSameProductNumber
        {
            get { return _isSameProductNumber; }
            set
            {
                if (_isSameProductNumber == value)
                    return;
                _isSameProductNumber = value;
                // Turning this on while the name option is on switches the name option off; that
                // nested setter raises its own change before this one is raised.
                if (_isSameProductName && _isSameProductNumber)
                {
                    IsSameProductName = !_isSameProductName;
                }
                RaisePropertyChanged("IsSameProductNumber");
            }
        }

        public bool IsSameProductName
        {
            get { return _isSameProductName; }
            set
            {
                if (_isSameProductName == value)
                    return;
                _isSameProductName = value;
                // Mirror of IsSameProductNumber: turning this on while the number option is on
                // switches the number option off.
                if (_isSameProductName && _isSameProductNumber)
                {
                    IsSameProductNumber = !_isSameProductNumber;
                }
                RaisePropertyChanged("IsSameProductName");
            }
        }
    }

}
