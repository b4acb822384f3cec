/*
 * Supplies the payment-side details to ClosingCancelViewModelBase for the bulk cancellation of
 * payment closings by supplier. The constructor passes the base the window name, the partner
 * label, the names of the two wrapper properties and a flag property name. It then captures the
 * dispatcher and runs Initialize. The overrides map the base's generic steps onto
 * PaymentClosingCancelCondition fields, PaymentClosingCancel row fields, the supplier closing-date
 * group and the list and cancel calls of PaymentClosingCancelServices.
 */
using static PeldeRel.Enums.ClosingEnum;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.EventListeners;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 支払解除（一括）のViewModel
    /// </summary>
    public class G_3_1ViewModel : ClosingCancelViewModelBase<PaymentClosingCancel, PaymentClosingCancelCondition>
    {
        #region Propertys
        /// <summary>
        /// ウィンドウ名
        /// </summary>
        private const string myWindowName = "G_3_1";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public G_3_1ViewModel() : base(myWindowName, "仕入先", nameof(PaymentClosingMonth), nameof(PaymentClosingDay), "IsEnabledSupplierClosingDate")
        {
            // Set before Initialize so that anything Initialize starts can show messages back on
            // the constructing thread.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 初期設定
            this.Initialize();
        }

        #region "コントロール"

        /// <summary>
        /// 締日月
        /// </summary>
        public DateTime? PaymentClosingMonth
        {
            // Forwards to the base's ClosingMonth; the base receives this property's name through
            // nameof, so renaming the property changes what the base is told.
            get { return this.ClosingMonth; }
            set { this.ClosingMonth = value; }
        }

        /// <summary>
        /// 締日日
        /// </summary>
        public KeyValuePair<ClosingDate, string>? PaymentClosingDay
        {
            // Forwards to the base's ClosingDay, whose name is passed to the base in the same way.
            get { return this.ClosingDay; }
            set { this.ClosingDay = value; }
        }
        #endregion

        #region 画面ごとの処理

        /// <summary>
        /// Lets the base read and write the closing date on the condition without knowing the
        /// payment field name.
        /// </summary>
        protected override DateTime? ConditionClosingDate { get => Condition.payment_closing_date; set => Condition.payment_closing_date = value; }

        protected override string ConditionSupplierCd => Condition.supplier_cd;

        protected override void SetConditionSupplierType(byte? supplierType) => Condition.supplier_type = supplierType;

        protected override bool HasConditionInput()
        {
            // Combines the condition fields with a short-circuiting OR to report whether any
            // search input is present.
            return Condition.payment_closing_date != null ||
                Condition.supplier_name != null ||
                Condition.supplier_cd != null ||
                Condition.supplier_type != null ||
                Condition.id.ToString() != null;
        }

        protected override bool IsConditionValid() => Condition.IsRegistValid();

        protected override async Task SetClosingLimitsAsync(ConfirmationProcessesServices confirmationProcessService)
        {
            // 最大確定処理締日取得
            Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
            // 締日最新日付取得
            Condition.RecentAccountPayableDate = await confirmationProcessService.GetRecentAccountPayableDate();
        }

        /// <summary>
        /// A listener is created on each call and registers the base's handler for changes of
        /// payment_closing_date only.
        /// </summary>
        protected override void ListenClosingDate(PaymentClosingCancelCondition condition, System.ComponentModel.PropertyChangedEventHandler handler) => new PropertyChangedEventListener(condition).RegisterHandler(() => condition.payment_closing_date, handler);

        protected override void ListenRowChecked(PaymentClosingCancel row, System.ComponentModel.PropertyChangedEventHandler handler) => new PropertyChangedEventListener(row).RegisterHandler(() => row.IsChecked, handler);

        protected override bool IsRowChecked(PaymentClosingCancel row) => row.IsChecked;

        protected override void SetRowChecked(PaymentClosingCancel row, bool isChecked) => row.IsChecked = isChecked;

        protected override int? RowId(PaymentClosingCancel row) => row.id;

        protected override string RowSupplierCd(PaymentClosingCancel row) => row.supplier_cd;

        /// <summary>
        /// Payment screens take the supplier days and supplier dates from the closing-date group.
        /// </summary>
        protected override Dictionary<ClosingDate, string> GroupClosingDays(SupplierServices.ClosingDateGroup group) => group.SupplierDays;

        protected override List<ClosingDate> GroupClosingDates(SupplierServices.ClosingDateGroup group) => group.Suppliers;

        /// <summary>
        /// A new service instance is made on each call, and limit is passed through unchanged, null
        /// included.
        /// </summary>
        protected override Task<ApiResultModel> GetClosingCancelListAsync(PaymentClosingCancelCondition condition, int? limit) => new PaymentClosingCancelServices().GetPaymentClosingCancelListAsync(condition, limit);

        /// <summary>
        /// Sends the chosen ids and the closing date time through a fresh service instance.
        /// </summary>
        protected override Task<ApiResultModel> PostClosingCancelAsync(List<int> idList, DateTime? paymentCloseDateTime) => new PaymentClosingCancelServices().PostPaymentClosingCancelAsync(idList, paymentCloseDateTime);

        #endregion
    }

}
