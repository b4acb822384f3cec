/*
 * A view model for cancelling billing closings, built on a shared closing-cancel base class that
 * it feeds with hooks specific to billing and customers. It maps the base class's generic
 * condition, row and grouping operations onto BillingClosingCancelCondition, BillingClosingCancel
 * rows and the customer side of a closing-date group. It forwards list retrieval and cancel
 * posting to BillingClosingCancelServices.
 */
using PeldeRel.Enums;
using static PeldeRel.Enums.ClosingEnum;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// クロージング取消しのViewModel
    /// </summary>
    public class D_2_3ViewModel : ClosingCancelViewModelBase<BillingClosingCancel, BillingClosingCancelCondition>
    {
        #region Propertys
        /// <summary>
        /// ウィンドウ名
        /// </summary>
        private const string myWindowName = "D_2_3";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D_2_3ViewModel() : base(myWindowName, "得意先", nameof(BillingClosingMonth), nameof(BillingClosingDay), "IsEnabledCustomerClosingDate")
        {
            // The dispatcher of the creating thread is stored before Initialize runs, so anything
            // Initialize does can already use it.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 初期設定
            this.Initialize();
        }

        #region "コントロール"

        /// <summary>
        /// 締日月
        /// </summary>
        public DateTime? BillingClosingMonth
        {
            // Wraps the base ClosingMonth under the name that the constructor passes to the base
            // with nameof, so binding and the base refer to the same property.
            get { return this.ClosingMonth; }
            set { this.ClosingMonth = value; }
        }

        /// <summary>
        /// 締日日
        /// </summary>
        public KeyValuePair<ClosingDate, string>? BillingClosingDay
        {
            // Wraps the base ClosingDay in the same way, under the name that the constructor
            // passes with nameof.
            get { return this.ClosingDay; }
            set { this.ClosingDay = value; }
        }
        #endregion

        #region 画面ごとの処理

        protected override DateTime? ConditionClosingDate { get => Condition.billing_closing_date; set => Condition.billing_closing_date = value; }

        protected override string ConditionSupplierCd => Condition.supplier_cd;

        protected override void SetConditionSupplierType(byte? supplierType) => Condition.supplier_type = supplierType;

        protected override bool HasConditionInput()
        {
            // Returns as soon as any of the listed condition values, including the id text, is
            // non-null.
            return Condition.billing_closing_date != null ||
                Condition.supplier_name != null ||
                Condition.supplier_cd != null ||
                Condition.supplier_type != null ||
                Condition.id.ToString() != null;
        }

        protected override bool IsConditionValid() => Condition.IsRegistValid();

        /// <summary>
        /// The two service calls run one after the other, and each awaited result is stored on
        /// Condition before the method completes.
        /// </summary>
        protected override async Task SetClosingLimitsAsync(ConfirmationProcessesServices confirmationProcessService)
        {
            // 最大確定処理締日取得
            Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
            // 締日最新日付取得
            Condition.RecentAccountClosingDate = await confirmationProcessService.GetRecentAccountClosingDate();
        }

        /// <summary>
        /// Uses a Livet listener on the condition so the handler fires only when
        /// billing_closing_date changes, not on every property change.
        /// </summary>
        protected override void ListenClosingDate(BillingClosingCancelCondition condition, System.ComponentModel.PropertyChangedEventHandler handler) => new PropertyChangedEventListener(condition).RegisterHandler(() => condition.billing_closing_date, handler);

        /// <summary>
        /// Works the same way for each row, reacting only to IsChecked changes.
        /// </summary>
        protected override void ListenRowChecked(BillingClosingCancel row, System.ComponentModel.PropertyChangedEventHandler handler) => new PropertyChangedEventListener(row).RegisterHandler(() => row.IsChecked, handler);

        protected override bool IsRowChecked(BillingClosingCancel row) => row.IsChecked;

        protected override void SetRowChecked(BillingClosingCancel row, bool isChecked) => row.IsChecked = isChecked;

        protected override int? RowId(BillingClosingCancel row) => row.id;

        protected override string RowSupplierCd(BillingClosingCancel row) => row.supplier_cd;

        /// <summary>
        /// Billing cancellation uses the customer side of the closing-date group for both the day
        /// labels and the date list.
        /// </summary>
        protected override Dictionary<ClosingDate, string> GroupClosingDays(SupplierServices.ClosingDateGroup group) => group.CustomerDays;

        protected override List<ClosingDate> GroupClosingDates(SupplierServices.ClosingDateGroup group) => group.Customers;

        /// <summary>
        /// Each call creates a new BillingClosingCancelServices instance and passes the condition
        /// and the optional limit to it unchanged.
        /// </summary>
        protected override Task<ApiResultModel> GetClosingCancelListAsync(BillingClosingCancelCondition condition, int? limit) => new BillingClosingCancelServices().GetBillingClosingCancelListAsync(condition, limit);

        /// <summary>
        /// Sends the selected row ids together with the billing close date and time in one request.
        /// </summary>
        protected override Task<ApiResultModel> PostClosingCancelAsync(List<int> idList, DateTime? billingCloseDateTime) => new BillingClosingCancelServices().PostBillingClosingCancelAsync(idList, billingCloseDateTime);

        #endregion
    }

}
