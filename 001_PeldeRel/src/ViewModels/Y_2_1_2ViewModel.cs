using System;
using PeldeRel.Models;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using Livet.Commands;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y-2-1-2の画面
    /// </summary>
    public partial class Y_2_1_2ViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region コンボボックスリスト

        /// <summary>
        /// 単価決定単位リスト
        /// </summary>
        public object PriceDeterminationUnitList
        {
            // Shared lookup list for both the customer and the supplier price determination
            // selections.
            get
            {
                return this._priceDeterminationUnitList;
            }
            set
            {
                // The comparison is on object references, so assigning the same list instance does
                // nothing and raises nothing, while a new list with equal contents is stored and
                // announced.
                if (this._priceDeterminationUnitList == value)
                {
                    return;
                }

                // Only the reference is stored; later lookups by the selection setters search
                // whatever list this field holds at that time.
                this._priceDeterminationUnitList = value;
                this.RaisePropertyChanged("PriceDeterminationUnitList");
            }
        }

        /// <summary>
        /// 支払月リスト
        /// </summary>
        public object PaymentMonthList
        {
            // Shared by the three customer payment month selections and the single supplier
            // payment month selection.
            get
            {
                return this._paymentMonthList;
            }
            set
            {
                if (this._paymentMonthList == value)
                {
                    return;
                }

                this._paymentMonthList = value;
                this.RaisePropertyChanged("PaymentMonthList");
            }
        }
        
        /// <summary>
        /// 消費税関係リスト
        /// </summary>
        public object TaxRelaedList
        {
            // Shared by SelectedCTaxRelaed and SelectedSTaxRelaed.
            get
            {
                return this._taxRelaedList;
            }
            set
            {
                if (this._taxRelaedList == value)
                {
                    return;
                }

                this._taxRelaedList = value;
                this.RaisePropertyChanged("TaxRelaedList");
            }
        }
        
        /// <summary>
        /// 課税単位リスト
        /// </summary>
        public object TaxUnitList
        {
            // Searched only by the customer tax unit selection and by the BillDetail value that
            // SelectedCTaxRelaed forces; the supplier side uses sTaxUnitList.
            get
            {
                return this._taxUnitList;
            }
            set
            {
                if (this._taxUnitList == value)
                {
                    return;
                }

                this._taxUnitList = value;
                this.RaisePropertyChanged("TaxUnitList");
            }
        }

        /// <summary>
        /// 課税単位(仕入先)リスト
        /// </summary>
        public object sTaxUnitList
        {
            // Separate list for the supplier tax unit, searched by SelectedSTaxUnit and by the
            // BillDetail value that SelectedSTaxRelaed forces.
            get
            {
                return this._sTaxUnitList;
            }
            set
            {
                if (this._sTaxUnitList == value)
                {
                    return;
                }

                this._sTaxUnitList = value;
                this.RaisePropertyChanged("sTaxUnitList");
            }
        }

        /// <summary>
        /// 消費税端数処理リスト
        /// </summary>
        public object TaxRoundingList
        {
            // Shared by both tax rounding selections.
            get
            {
                return this._taxRoundingList;
            }
            set
            {
                if (this._taxRoundingList == value)
                {
                    return;
                }

                this._taxRoundingList = value;
                this.RaisePropertyChanged("TaxRoundingList");
            }
        }

        /// <summary>
        /// 消費税端数処理端数リスト
        /// </summary>
        public object AmountRoundDigitsList
        {
            // Shared by both rounding digit selections.
            get
            {
                return this._amountRoundDigitsList;
            }
            set
            {
                if (this._amountRoundDigitsList == value)
                {
                    return;
                }

                this._amountRoundDigitsList = value;
                this.RaisePropertyChanged("AmountRoundDigitsList");
            }
        }
        #endregion

        #region 単価決定単位

        /// <summary>
        /// 単価決定単位(得意先)の選択されている値
        /// </summary>
        public object SelectedCPriceDeterminationUnit
        {
            get { return this._selectedCPriceDeterminationUnit; }
            set
            {
                // This is a reference comparison, so a different boxed instance of an equal value
                // still goes through the lookup below.
                if (this._selectedCPriceDeterminationUnit == value)
                {
                    return;
                }

                // A null value is ignored, so the stored selection, the model field and the view
                // all stay unchanged. This selection therefore cannot be cleared through the
                // setter.
                if (value != null)
                {
                    object hitValue;

                    // SetCombobox searches the list for the value, returns the item the view
                    // should show, and hands back the matched key through hitValue.
                    this._selectedCPriceDeterminationUnit = SetCombobox(this._priceDeterminationUnitList, value, out hitValue);
                    // hitValue is unboxed to byte?. A key of 0 is stored as null, and so is a null
                    // hit. For example, a hit of 0 gives c_unit_price_determination = null, and a
                    // hit of 2 gives 2.
                    this._suppliers.c_unit_price_determination = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                    this.RaisePropertyChanged("SelectedCPriceDeterminationUnit");
                }
            }
        }


        /// <summary>
        /// 単価決定単位(仕入先)の選択されている値
        /// </summary>
        public object SelectedSPriceDeterminationUnit
        {
            get
            {
                return this._selectedSPriceDeterminationUnit;
            }
            set
            {

                if (this._selectedSPriceDeterminationUnit == value)
                {
                    return;
                }

                // Same null guard as on the customer side: a null value leaves everything
                // unchanged.
                if (value != null)
                {
                    object hitValue;

                    this._selectedSPriceDeterminationUnit = SetCombobox(this._priceDeterminationUnitList, value, out hitValue);
                    // Same rule as on the customer side: a key of 0 or a null hit becomes null,
                    // here in the supplier field.
                    this._suppliers.s_unit_price_determination = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                    this.RaisePropertyChanged("SelectedSPriceDeterminationUnit");
                }
            }
        }

        #endregion

        #region 支払月

        /// <summary>
        /// 支払月１の選択されている値
        /// </summary>
        public object SelectedCPaymentMonth1
        {
            get { return this._selectCPaymentMonth1; }
            set
            {
                if (this._selectCPaymentMonth1 == value)
                {
                    return;
                }

                // Unlike the price determination setters, this setter does not filter out null, so
                // null goes to SetCombobox. The CustomerClosingDate1 setter assigns null here when
                // AnyTime is chosen.
                object hitValue;

                this._selectCPaymentMonth1 = SetCombobox(this._paymentMonthList, value, out hitValue);

                // A key of 0 and a null hit both become null in c_payment_month1.
                this._suppliers.c_payment_month1 = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCPaymentMonth1");
                // CustomerPaymentDay1 is announced as well, so controls bound to it read it again
                // after the month changes.
                this.RaisePropertyChanged("CustomerPaymentDay1");
            }
        }

        /// <summary>
        /// 支払月２の選択されている値
        /// </summary>
        public object SelectedCPaymentMonth2
        {
            get { return this._selectCPaymentMonth2; }
            set
            {
                if (this._selectCPaymentMonth2 == value)
                {
                    return;
                }

                object hitValue;

                // Same lookup and 0-to-null rule as month 1, applied to c_payment_month2.
                this._selectCPaymentMonth2 = SetCombobox(this._paymentMonthList, value, out hitValue);

                this._suppliers.c_payment_month2 = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCPaymentMonth2");
                // Paired notification for payment day 2, as for slot 1.
                this.RaisePropertyChanged("CustomerPaymentDay2");
                
            }
        }

        /// <summary>
        /// 支払月３の選択されている値
        /// </summary>
        public object SelectedCPaymentMonth3
        {
            get { return this._selectCPaymentMonth3; }
            set
            {
                if (this._selectCPaymentMonth3 == value)
                {
                    return;
                }

                object hitValue;

                // Same lookup and 0-to-null rule, applied to c_payment_month3.
                this._selectCPaymentMonth3 = SetCombobox(this._paymentMonthList, value, out hitValue);

                this._suppliers.c_payment_month3 = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCPaymentMonth3");
                // Paired notification for payment day 3.
                this.RaisePropertyChanged("CustomerPaymentDay3");

            }
        }

        /// <summary>
        /// 支払月(仕入先)の選択されている値
        /// </summary>
        public object SelectedSPaymentMonth
        {
            get { return this._selectSPaymentMonth; }
            set
            {
                if (this._selectSPaymentMonth == value)
                {
                    return;
                }

                object hitValue;

                // The supplier month uses the same shared month list and the same 0-to-null rule
                // as the customer months.
                this._selectSPaymentMonth = SetCombobox(this._paymentMonthList, value, out hitValue);
                this._suppliers.s_payment_month = (byte?)hitValue == 0 ? null : (byte?)hitValue;

                this.RaisePropertyChanged("SelectedSPaymentMonth");
                this.RaisePropertyChanged("SupplierPaymentDay");
                // SupplierClosingDate is announced along with the payment day, so its bindings
                // read it again after the month changes.
                this.RaisePropertyChanged("SupplierClosingDate");
            }
        }




        #endregion

        #region 締日

        /// <summary>
        /// 得意先締日１
        /// </summary>
        public byte? CustomerClosingDate1
        {
            get { return this.Suppliers.c_closing_date1; }
            set
            {
                // The value goes straight into the model with no equality check, so every
                // assignment, even of the current value, runs the resets and the full set of
                // notifications below.
                this.Suppliers.c_closing_date1 = value;

                // 締日コンボの何れかが選択されている場合チェックを外す
                if (IsCheckedCustomerClosingDate1LastDay || IsCheckedCustomerClosingDate1AnyTime)
                {
                    // Choosing LastDay or AnyTime clears the Other flag. Setting that flag to
                    // false does not touch the date, so this call does not come back into this
                    // setter.
                    this.IsCheckedCustomerClosingDate1Other = false;
                }
                if (IsCheckedCustomerClosingDate1AnyTime)
                {
                    // AnyTime clears the slot 1 payment month and day and empties slots 2 and 3
                    // completely. Each assignment goes through its own setter, so the model fields
                    // and their notifications are updated as well.
                    this.SelectedCPaymentMonth1 = null;
                    this.CustomerPaymentDay1 = null;

                    // Other is unchecked before the date is set to null. CustomerClosingDate2 =
                    // null then finds no LastDay and leaves the flag as it is.
                    this.IsCheckedCustomerClosingDate2Other = false;
                    this.CustomerClosingDate2 = null;
                    this.SelectedCPaymentMonth2 = null;
                    this.CustomerPaymentDay2 = null;

                    this.IsCheckedCustomerClosingDate3Other = false;
                    this.CustomerClosingDate3 = null;
                    this.SelectedCPaymentMonth3 = null;
                    this.CustomerPaymentDay3 = null;
                }

                // The LastDay and AnyTime flags, the display text and IsNotCustomerAnyTime are
                // computed from the date and raise no notifications of their own, so they are all
                // raised here after every change.
                this.RaisePropertyChanged("CustomerClosingDate1");
                this.RaisePropertyChanged("DisplayCustomerClosingDate1");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate1LastDay");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate1AnyTime");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate1Other");
                this.RaisePropertyChanged("IsNotCustomerAnyTime");

                // Slot 1 payment and all of slots 2 and 3 are announced even when nothing was
                // cleared, so bound controls always read the current model values.
                this.RaisePropertyChanged("SelectedCPaymentMonth1");
                this.RaisePropertyChanged("CustomerPaymentDay1");
                this.RaisePropertyChanged("CustomerClosingDate2");
                this.RaisePropertyChanged("SelectedCPaymentMonth2");
                this.RaisePropertyChanged("CustomerPaymentDay2");
                this.RaisePropertyChanged("CustomerClosingDate3");
                this.RaisePropertyChanged("SelectedCPaymentMonth3");
                this.RaisePropertyChanged("CustomerPaymentDay3");
            }
        }

        /// <summary>
        /// Returns the enum display name for any stored date other than LastDay and AnyTime. It
        /// returns null for those two markers and for no date. For example, with LastDay stored the
        /// result is null, so text bound here is empty while the LastDay option is on.
        /// </summary>
        public string DisplayCustomerClosingDate1
        {
            get
            {
                if (this.Suppliers.c_closing_date1 != null)
                {
                    if (this.Suppliers.c_closing_date1 != (int)ClosingEnum.ClosingDate.LastDay)
                    {
                        if (this.Suppliers.c_closing_date1 != (int)ClosingEnum.ClosingDate.Anytime)
                        {
                            return EnumDisplayName.GetName((ClosingEnum.ClosingDate)this.CustomerClosingDate1);
                        }
                    }
                }
                return null;
            }
            // The setter ignores its value and only raises the notification, so writes from the
            // view never change the date.
            set
            {
                this.RaisePropertyChanged("DisplayCustomerClosingDate1");
            }
        }

        /// <summary>
        /// 締日１の末日にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate1LastDay
        {
            // The byte? is compared with the enum's int value, and a null date gives false.
            get { return this.CustomerClosingDate1 == (int)ClosingEnum.ClosingDate.LastDay; }
            set
            {
                // Only true has an effect; a false write is ignored. The flag turns off when
                // another option is chosen or the date changes, because the getter then computes a
                // new result.
                if (value)
                {
                    // Assigning through CustomerClosingDate1 runs the Other reset and the
                    // notifications for this flag.
                    this.CustomerClosingDate1 = (byte)ClosingEnum.ClosingDate.LastDay;
                }
            }
        }

        /// <summary>
        /// 締日１の随時にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate1AnyTime
        {
            get { return this.CustomerClosingDate1 == (int)ClosingEnum.ClosingDate.Anytime; }
            set
            {
                // Choosing AnyTime this way triggers the slot 1 payment clear and the slot 2 and 3
                // reset in CustomerClosingDate1.
                if (value)
                {
                    this.CustomerClosingDate1 = (byte)ClosingEnum.ClosingDate.Anytime;
                }
            }
        }


        /// <summary>
        /// 締日１のその他にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate1Other
        {
            // Unlike LastDay and AnyTime, Other is a stored flag. Checking it sets the date to
            // null, so the date alone could not record that Other was chosen.
            get { return this._isCheckedCustomerClosingDate1Other; }
            set
            {
                // The flag is stored before the date is cleared, so the notifications raised by
                // CustomerClosingDate1 already see it as true. That setter keeps the flag, because
                // null is neither LastDay nor AnyTime.
                this._isCheckedCustomerClosingDate1Other = value;

                if (value)
                {
                    this.CustomerClosingDate1 = null;
                }

                this.RaisePropertyChanged("IsCheckedCustomerClosingDate1Other");
            }
        }

        /// <summary>
        /// 締日１の随時がチェックされていないかどうか
        /// </summary>
        public bool IsNotCustomerAnyTime { get { return !IsCheckedCustomerClosingDate1AnyTime; } }

        /// <summary>
        /// 得意先締日２
        /// </summary>
        public byte? CustomerClosingDate2
        {
            get { return this.Suppliers.c_closing_date2; }
            set
            {
                // Slot 2 has no AnyTime case, so only LastDay clears the Other flag.
                this.Suppliers.c_closing_date2 = value;

                // 締日コンボの何れかが選択されている場合チェックを外す
                if (IsCheckedCustomerClosingDate2LastDay)
                {
                    this.IsCheckedCustomerClosingDate2Other = false;
                }

                this.RaisePropertyChanged("CustomerClosingDate2");
                this.RaisePropertyChanged("DisplayCustomerClosingDate2");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate2LastDay");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate2Other");

                this.RaisePropertyChanged("SelectedCPaymentMonth2");
                this.RaisePropertyChanged("CustomerPaymentDay2");
                // CustomerClosingDate3 is announced as well, whereas the slot 3 setter raises
                // nothing for any other slot.
                this.RaisePropertyChanged("CustomerClosingDate3");
            }
        }

        /// <summary>
        /// Same rule as DisplayCustomerClosingDate1, applied to c_closing_date2; the setter only
        /// raises the notification.
        /// </summary>
        public string DisplayCustomerClosingDate2
        {
            get
            {
                if (this.Suppliers.c_closing_date2 != null)
                {
                    if (this.Suppliers.c_closing_date2 != (int)ClosingEnum.ClosingDate.LastDay)
                    {
                        if (this.Suppliers.c_closing_date2 != (int)ClosingEnum.ClosingDate.Anytime)
                        {
                            return EnumDisplayName.GetName((ClosingEnum.ClosingDate)this.CustomerClosingDate2);
                        }
                    }
                }
                return null;
            }
            set
            {
                this.RaisePropertyChanged("DisplayCustomerClosingDate2");
            }
        }

        /// <summary>
        /// 締日２の末日にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate2LastDay
        {
            // A null date or any value other than LastDay gives false.
            get { return this.CustomerClosingDate2 == (int)ClosingEnum.ClosingDate.LastDay; }
            set
            {
                if (value)
                {
                    // Goes through CustomerClosingDate2, which clears the slot 2 Other flag.
                    this.CustomerClosingDate2 = (byte)ClosingEnum.ClosingDate.LastDay;
                }
            }
        }

        /// <summary>
        /// 締日２のその他にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate2Other
        {
            get { return this._isCheckedCustomerClosingDate2Other; }
            set
            {
                // Same order as slot 1: the flag is stored first and then the date is cleared, and
                // CustomerClosingDate2 = null keeps the flag.
                this._isCheckedCustomerClosingDate2Other = value;

                if (value)
                {
                    this.CustomerClosingDate2 = null;
                }

                this.RaisePropertyChanged("IsCheckedCustomerClosingDate2Other");
            }
        }

        /// <summary>
        /// 得意先締日３
        /// </summary>
        public byte? CustomerClosingDate3
        {
            get { return this.Suppliers.c_closing_date3; }
            set
            {
                // Like slot 2, slot 3 only checks LastDay before clearing Other.
                this.Suppliers.c_closing_date3 = value;

                // 締日コンボの何れかが選択されている場合チェックを外す
                if (IsCheckedCustomerClosingDate3LastDay)
                {
                    this.IsCheckedCustomerClosingDate3Other = false;
                }

                this.RaisePropertyChanged("CustomerClosingDate3");
                this.RaisePropertyChanged("DisplayCustomerClosingDate3");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate3LastDay");
                this.RaisePropertyChanged("IsCheckedCustomerClosingDate3Other");
                this.RaisePropertyChanged("SelectedCPaymentMonth3");
                this.RaisePropertyChanged("CustomerPaymentDay3");
            }
        }

        /// <summary>
        /// Same rule as DisplayCustomerClosingDate1, applied to c_closing_date3; the setter only
        /// raises the notification.
        /// </summary>
        public string DisplayCustomerClosingDate3
        {
            get
            {
                if (this.Suppliers.c_closing_date3 != null)
                {
                    if (this.Suppliers.c_closing_date3 != (int)ClosingEnum.ClosingDate.LastDay)
                    {
                        if (this.Suppliers.c_closing_date3 != (int)ClosingEnum.ClosingDate.Anytime)
                        {
                            return EnumDisplayName.GetName((ClosingEnum.ClosingDate)this.CustomerClosingDate3);
                        }
                    }
                }
                return null;
            }
            set
            {
                this.RaisePropertyChanged("DisplayCustomerClosingDate3");
            }
        }

        /// <summary>
        /// 締日３の末日にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate3LastDay
        {
            get { return this.CustomerClosingDate3 == (int)ClosingEnum.ClosingDate.LastDay; }
            set
            {
                if (value)
                {
                    // Goes through CustomerClosingDate3, which clears the slot 3 Other flag.
                    this.CustomerClosingDate3 = (byte)ClosingEnum.ClosingDate.LastDay;
                }
            }
        }

        /// <summary>
        /// 締日３のその他にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedCustomerClosingDate3Other
        {
            get { return this._isCheckedCustomerClosingDate3Other; }
            set
            {
                // The flag is stored before the date is cleared, and the null date keeps it set.
                this._isCheckedCustomerClosingDate3Other = value;

                if (value)
                {
                    this.CustomerClosingDate3 = null;
                }

                this.RaisePropertyChanged("IsCheckedCustomerClosingDate3Other");
            }
        }

        /// <summary>
        /// 締日(仕入先)
        /// </summary>
        public byte? SupplierClosingDate
        {
            get { return this.Suppliers.s_closing_date; }
            set
            {
                // Works like CustomerClosingDate1 for the supplier: there is no equality check,
                // and LastDay or AnyTime clears Other.
                this.Suppliers.s_closing_date = value;

                // 締日コンボの何れかが選択されている場合チェックを外す
                if (IsCheckedSupplierClosingDateLastDay || IsCheckedSupplierClosingDateAnyTime)
                {
                    this.IsCheckedSupplierClosingDateOther = false;
                }

                if (IsCheckedSupplierClosingDateAnyTime) 
                {
                    // AnyTime clears only the supplier payment month and day, because the supplier
                    // has a single closing slot.
                    this.SelectedSPaymentMonth = null;
                    this.SupplierPaymentDay = null;
                }

                this.RaisePropertyChanged("SupplierClosingDate");
                this.RaisePropertyChanged("DisplaySupplierClosingDate");
                this.RaisePropertyChanged("IsCheckedSupplierClosingDateLastDay");
                this.RaisePropertyChanged("IsCheckedSupplierClosingDateAnyTime");
                this.RaisePropertyChanged("IsCheckedSupplierClosingDateOther");
                this.RaisePropertyChanged("IsNotSupplierAnyTime");

                // Payment day and month are announced even when nothing was cleared.
                this.RaisePropertyChanged("SupplierPaymentDay");
                this.RaisePropertyChanged("SelectedSPaymentMonth");
            }
        }

        /// <summary>
        /// Same rule as the customer display text, applied to s_closing_date; the setter only
        /// raises the notification.
        /// </summary>
        public string DisplaySupplierClosingDate
        {
            get
            {
                if (this.Suppliers.s_closing_date != null)
                {
                    if (this.Suppliers.s_closing_date != (int)ClosingEnum.ClosingDate.LastDay)
                    {
                        if (this.Suppliers.s_closing_date != (int)ClosingEnum.ClosingDate.Anytime)
                        {
                            return EnumDisplayName.GetName((ClosingEnum.ClosingDate)this.SupplierClosingDate);
                        }
                    }
                }
                return null;
            }
            set
            {
                this.RaisePropertyChanged("DisplaySupplierClosingDate");
            }
        }

        /// <summary>
        /// 仕入先締日の末日にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedSupplierClosingDateLastDay
        {
            get { return this.SupplierClosingDate == (int)ClosingEnum.ClosingDate.LastDay; }
            set
            {
                if (value)
                {
                    // Assigning through SupplierClosingDate clears the supplier Other flag.
                    this.SupplierClosingDate = (byte)ClosingEnum.ClosingDate.LastDay;
                }
            }
        }

        /// <summary>
        /// 仕入先締日の随時にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedSupplierClosingDateAnyTime
        {
            get { return this.SupplierClosingDate == (int)ClosingEnum.ClosingDate.Anytime; }
            set
            {
                if (value)
                {
                    // Going through SupplierClosingDate also clears the supplier payment month and
                    // day.
                    this.SupplierClosingDate = (byte)ClosingEnum.ClosingDate.Anytime;
                }
            }
        }

        /// <summary>
        /// 仕入先締日のその他にチェック を入れているかどうか
        /// </summary>
        public bool IsCheckedSupplierClosingDateOther
        {
            get { return this._isCheckedSupplierClosingDateOther; }
            set
            {
                // The flag is stored before the date is cleared, so SupplierClosingDate = null
                // keeps it true.
                this._isCheckedSupplierClosingDateOther = value;

                if (value)
                {
                    this.SupplierClosingDate = null;
                }

                this.RaisePropertyChanged("IsCheckedSupplierClosingDateOther");
            }
        }

        /// <summary>
        /// 仕入先締日の随時がチェックされていないかどうか
        /// </summary>
        public bool IsNotSupplierAnyTime { get { return !IsCheckedSupplierClosingDateAnyTime; } }


        #endregion

        #region 消費税

        /// <summary>
        /// 消費税関係(得意先)の選択されている値
        /// </summary>
        public object SelectedCTaxRelaed
        {
            get { return this._selectedCTaxRelaed; }
            set
            {
                if (this._selectedCTaxRelaed == value)
                {
                    return;
                }

                object hitValue;
                // Same lookup as the other selections, but hitValue goes into the model unchanged,
                // so a key of 0 is stored as 0, not null.
                this._selectedCTaxRelaed = SetCombobox(this._taxRelaedList, value,out hitValue);
                this._suppliers.c_tax_classification = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCTaxRelaed");
                // SelectedCTaxUnit is announced as well, because the branch below may force a new
                // value into it.
                this.RaisePropertyChanged("SelectedCTaxUnit");

                // This checks the value just written to the model, not the selected item.
                if (this._suppliers.c_tax_classification == (byte)SuppliersEnum.TaxClassification.NotTaxable)
                {
                    // 非課税業者の場合課税単位には「請求明細」を設定（変更不可とする）
                    this.SelectedCTaxUnit = SetCombobox(this._taxUnitList, (int)SuppliersEnum.TaxableUnit.BillDetail,out hitValue);
                    // The item returned for BillDetail is passed to the SelectedCTaxUnit setter,
                    // which looks it up again and writes c_taxable_unit. If IsCheck is true and
                    // that setter throws, this line is not reached and the enable flag keeps its
                    // old value.
                    this.IsCTaxableUnitEnable = false;
                }
                else 
                {
                    // 非課税業者以外（課税なら課税／免税なら免税）の場合、課税単位は自由に変更可とする
                    this.IsCTaxableUnitEnable = true;
                }

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // The model's string indexer is queried by field name. A non-empty result is
                    // the message for the value just stored.
                    string message = this._suppliers["c_tax_classification"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        // The exception is thrown after the selection, the model field and the tax
                        // unit have already been updated and the notifications raised, so the new
                        // value stays in place. The message goes to whatever set the property.
                        throw new ArgumentException(message);
                    }
                }
            }
        }


        /// <summary>
        /// 消費税関係(仕入先)の選択されている値
        /// </summary>
        public object SelectedSTaxRelaed
        {
            get { return this._selectedSTaxRelaed; }
            set
            {
                if (this._selectedSTaxRelaed == value)
                {
                    return;
                }

                object hitValue;
                this._selectedSTaxRelaed = SetCombobox(this._taxRelaedList, value, out hitValue);
                // Stored as it is; 0 is not mapped to null.
                this._suppliers.s_tax_classification = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedSTaxRelaed");
                this.RaisePropertyChanged("SelectedSTaxUnit");

                if (this._suppliers.s_tax_classification == (byte)SuppliersEnum.TaxClassification.NotTaxable)
                {
                    // 非課税業者の場合課税単位には「請求明細」を設定（変更不可とする）
                    this.SelectedSTaxUnit = SetCombobox(this._sTaxUnitList, (int)SuppliersEnum.TaxableUnit.BillDetail,out hitValue);
                    // Same flow as on the customer side: the returned item goes through
                    // SelectedSTaxUnit, which searches _sTaxUnitList again and writes
                    // s_taxable_unit.
                    this.IsSTaxableUnitEnable = false;
                }
                else 
                {
                    // 非課税業者以外（課税なら課税／免税なら免税）の場合、課税単位は自由に変更可とする
                    this.IsSTaxableUnitEnable = true;
                }

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the supplier tax classification.
                    string message = this._suppliers["s_tax_classification"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        // The new supplier classification and any forced tax unit remain stored
                        // when this is thrown.
                        throw new ArgumentException(message);
                    }
                }
            }

        }

        /// <summary>
        /// 課税単位(得意先)の選択されている値
        /// </summary>
        public object SelectedCTaxUnit
        {
            get { return this._selectedCTaxUnit; }
            set
            {
                if (this._selectedCTaxUnit == value)
                {
                    return;
                }

                object hitValue;
                this._selectedCTaxUnit = SetCombobox(this._taxUnitList, value, out hitValue);
                // Searches _taxUnitList and stores the key unchanged, so 0 stays 0.
                this._suppliers.c_taxable_unit = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCTaxUnit");
                // The tax classification is announced as well, so both combo boxes read again
                // whenever either one changes.
                this.RaisePropertyChanged("SelectedCTaxRelaed");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the customer tax unit. This check also runs when
                    // SelectedCTaxRelaed forces BillDetail.
                    string message = this._suppliers["c_taxable_unit"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }

        /// <summary>
        /// 課税単位(仕入先)の選択されている値
        /// </summary>
        public object SelectedSTaxUnit
        {
            get { return this._selectedSTaxUnit; }
            set
            {
                if (this._selectedSTaxUnit == value)
                {
                    return;
                }

                object hitValue;
                // Searches the supplier-only list _sTaxUnitList.
                this._selectedSTaxUnit = SetCombobox(this._sTaxUnitList, value, out hitValue);
                this._suppliers.s_taxable_unit = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedSTaxUnit");
                this.RaisePropertyChanged("SelectedSTaxRelaed");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the supplier tax unit. This check also runs when
                    // SelectedSTaxRelaed forces BillDetail.
                    string message = this._suppliers["s_taxable_unit"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }

        /// <summary>
        /// 消費税端数処理(得意先)の選択されている値
        /// </summary>
        public object SelectedCTaxRounding
        {
            get { return this._selectedCTaxRounding; }
            set
            {
                if (this._selectedCTaxRounding == value)
                {
                    return;
                }

                object hitValue;
                this._selectedCTaxRounding = SetCombobox(this._taxRoundingList, value, out hitValue);
                // The key is stored unchanged, with no 0-to-null mapping.
                this._suppliers.c_tax_fraction_processing = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCTaxRounding");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the customer rounding method; the value is already
                    // stored if this throws.
                    string message = this._suppliers["c_tax_fraction_processing"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }


        /// <summary>
        /// 消費税端数処理(仕入先)の選択されている値
        /// </summary>
        public object SelectedSTaxRounding
        {
            get { return this._selectedSTaxRounding; }
            set
            {
                if (this._selectedSTaxRounding == value)
                {
                    return;
                }

                object hitValue;
                this._selectedSTaxRounding = SetCombobox(this._taxRoundingList, value, out hitValue);
                // Same shared rounding list as the customer side; the key is stored unchanged.
                this._suppliers.s_tax_fraction_processing = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedSTaxRounding");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the supplier rounding method.
                    string message = this._suppliers["s_tax_fraction_processing"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }


        /// <summary>
        /// 消費税端数処理端数(得意先)の選択されている値
        /// </summary>
        public object SelectedCAmountRoundDigits
        {
            get { return this._selectedCAmountRoundDigits; }
            set
            {
                if (this._selectedCAmountRoundDigits == value)
                {
                    return;
                }

                object hitValue;
                this._selectedCAmountRoundDigits = SetCombobox(this._amountRoundDigitsList, value, out hitValue);
                // The key is stored unchanged in c_rounding_fractional.
                this._suppliers.c_rounding_fractional = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedCAmountRoundDigits");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the customer rounding digits; the value is already
                    // stored if this throws.
                    string message = this._suppliers["c_rounding_fractional"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }

        /// <summary>
        /// 消費税端数処理端数(仕入先)の選択されている値
        /// </summary>
        public object SelectedSAmountRoundDigits
        {
            get { return this._selectedSAmountRoundDigits; }
            set
            {
                if (this._selectedSAmountRoundDigits == value)
                {
                    return;
                }

                object hitValue;
                this._selectedSAmountRoundDigits = SetCombobox(this._amountRoundDigitsList, value, out hitValue);
                // The key is stored unchanged in s_rounding_fractional.
                this._suppliers.s_rounding_fractional = (byte?)hitValue;

                this.RaisePropertyChanged("SelectedSAmountRoundDigits");

                // 画面表示時は警告メッセージを表示しないように
                // 初期値を判別するフラグIsCheck＝trueのときにメッセージ表示
                if (IsCheck == true)
                {
                    // Validation message for the supplier rounding digits; the value is already
                    // stored if this throws.
                    string message = this._suppliers["s_rounding_fractional"];
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException(message);
                    }
                }
            }
        }


        #endregion
    }
}
