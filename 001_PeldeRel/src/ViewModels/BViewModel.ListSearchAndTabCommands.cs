/*
 * Supplies header strings for two monthly sales grids and the commands this screen uses to open
 * other screens as tabs or as dialogs. The tab openers all follow one path: they put a window name
 * into the shared openParam.windowName and build "PeldeRel.ViewModels.{name}ViewModel" and
 * "PeldeRel.Views.{name}Window" from it. They then resolve both types by reflection, create them
 * with constructor arguments, bind the view model as the view's DataContext and hand the view to
 * OpenTabWithParam. The dialog openers create a view model inside a using block and raise a Livet
 * TransitionMessage whose key must match a trigger in the view. Menu shortcuts either build a
 * MenuTreeSource for OpenClick or pass a window name to OpenClick2, and every reflective opener
 * catches and logs its own exceptions rather than rethrowing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.Messaging;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {
        #region グリッドの横項目名一覧共通プロパティ
        /// <summary>
        /// Header text for column index 23 of the months grid; the bounds check returns an empty
        /// string instead of throwing when fewer than 24 headers are loaded, e.g. Count 24 returns
        /// Cols[23] while Count 23 returns "".
        /// </summary>
        public string DispSalesMonthlyGridMonthsCol23
        {
            get
            {
                return SalesMonthlyGridMonths.Cols.Count > 23 ? SalesMonthlyGridMonths.Cols[23] : string.Empty;
            }
        }

        /// <summary>
        /// The DispSalesMonthlyGridSalesColN properties below all share one pattern: each reads
        /// SalesMonthlyGridSales.Cols at a fixed index N and falls back to an empty string when
        /// Count is N or less, so bound headers show blank rather than failing while the grid has
        /// fewer columns, e.g. with no columns loaded this returns "".
        /// </summary>
        public string DispSalesMonthlyGridSalesCol0
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 0 ? SalesMonthlyGridSales.Cols[0] : string.Empty;
            }
        }

         public string DispSalesMonthlyGridSalesCol1
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 1 ? SalesMonthlyGridSales.Cols[1] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol2
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 2 ? SalesMonthlyGridSales.Cols[2] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol3
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 3 ? SalesMonthlyGridSales.Cols[3] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol4
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 4 ? SalesMonthlyGridSales.Cols[4] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol5
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 5 ? SalesMonthlyGridSales.Cols[5] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol6
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 6 ? SalesMonthlyGridSales.Cols[6] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol7
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 7 ? SalesMonthlyGridSales.Cols[7] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol8
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 8 ? SalesMonthlyGridSales.Cols[8] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol9
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 9 ? SalesMonthlyGridSales.Cols[9] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol10
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 10 ? SalesMonthlyGridSales.Cols[10] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol11
        {
            get
            {
                // Same guard at index 11: Count must be at least 12 before Cols[11] is read; with
                // 11 headers this property yields "".
                return SalesMonthlyGridSales.Cols.Count > 11 ? SalesMonthlyGridSales.Cols[11] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol12
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 12 ? SalesMonthlyGridSales.Cols[12] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol13
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 13 ? SalesMonthlyGridSales.Cols[13] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol14
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 14 ? SalesMonthlyGridSales.Cols[14] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol15
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 15 ? SalesMonthlyGridSales.Cols[15] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol16
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 16 ? SalesMonthlyGridSales.Cols[16] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol17
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 17 ? SalesMonthlyGridSales.Cols[17] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol18
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 18 ? SalesMonthlyGridSales.Cols[18] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol19
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 19 ? SalesMonthlyGridSales.Cols[19] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol20
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 20 ? SalesMonthlyGridSales.Cols[20] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol21
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 21 ? SalesMonthlyGridSales.Cols[21] : string.Empty;
            }
        }

        public string DispSalesMonthlyGridSalesCol22
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 22 ? SalesMonthlyGridSales.Cols[22] : string.Empty;
            }
        }

        /// <summary>
        /// Index 23 is the highest column exposed here, so at most 24 sales headers can be bound;
        /// any header past index 23 has no matching property.
        /// </summary>
        public string DispSalesMonthlyGridSalesCol23
        {
            get
            {
                return SalesMonthlyGridSales.Cols.Count > 23 ? SalesMonthlyGridSales.Cols[23] : string.Empty;
            }
        }
        #endregion

        #region 戻りパラメータ付き別タブ画面遷移

        /// <summary>
        /// 新規タブ開く
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // Every step below runs inside the try, so a missing name, an unresolvable type, a
            // failed cast or a constructor error all end in the catch and no tab is opened.
            try
            {
                // openParam is shared state that every opener in this file overwrites, so it
                // always holds the name of the most recently requested screen.
                openParam.windowName = nextWindowName;

                // A null or empty nextWindowName is turned into an ArgumentException here, which
                // the catch below logs; nothing is shown to the user.
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                // Type.GetType with a namespace-qualified name returns null when no such type is
                // found in this assembly or the core library; a null type then makes
                // Activator.CreateInstance throw, which also lands in the catch.
                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // Constructor arguments for the target view model: AddNew maps to OpenType.New and
                // any other ReturnType maps to OpenType.Edit, followed by null and "B"; the
                // resolved view model needs a constructor whose three parameters accept these
                // values, and the null only matches a reference-typed or nullable parameter.
                object[] o = { (returnType == SystemSettingEnum.ReturnType.AddNew ? (int)PeldeRel.Enums.SystemSettingEnum.OpenType.New : (int)PeldeRel.Enums.SystemSettingEnum.OpenType.Edit), null, "B" };

                // The resolved view must be a C_1Window or derive from it, otherwise this cast
                // throws InvalidCastException into the catch.
                var view = (C_1Window)Activator.CreateInstance(viewType);
                // CreateInstance picks the constructor that fits the argument array o; no binder
                // or culture is supplied.
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view);
            }
            catch (Exception e)
            {
                // Failures are only written to the log as stack trace plus message; the caller
                // gets no return value or exception to react to.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        #endregion

        #region 案件一覧画面を新規で開く戻りパラメータ付き

        /// <summary>
        /// Lazily creates the command on first read and caches it in _projectListCommand, so every
        /// later binding read gets the same instance.
        /// </summary>
        public ViewModelCommand ProjectListCommand
        {
            get
            {
                if (_projectListCommand == null)
                    _projectListCommand = new ViewModelCommand(ProjectListSearch);
                return _projectListCommand;
            }
        }

        /// <summary>
        /// 案件一覧画面を新規で開く
        /// </summary>
        public void ProjectListSearch()
        {
            // Opens the list screen with an empty condition object, meaning no filter fields are
            // set before the list view model receives it.
            try
            {

                // The list screen name comes from listWindowName, which must be set elsewhere
                // before this runs or the check below throws.
                openParam.windowName = listWindowName;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // A freshly constructed t_project_basesCondition is passed as the sole constructor
                // argument, so the list view model needs a one-parameter constructor accepting it.
                var condition = new t_project_basesCondition();

                object[] o = { condition };

                // The resolved view must be a C_3Window; unlike OpenNewParamTab, the call to
                // OpenTabWithParam below passes true as a third argument.
                var view = (C_3Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// ToDoから案件一覧画面を新規で開く
        /// </summary>
        public void ProjectListStatusSearch()
        {
            // Identical to ProjectListSearch except for the preset filter on the condition object.
            try
            {

                openParam.windowName = listWindowName;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                var condition = new t_project_basesCondition();
                // estimating_status is the only field set here, so the list opens with that flag
                // on and every other condition field left at its default.
                condition.estimating_status = true;

                object[] o = { condition };

                var view = (C_3Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 行数・条件指定用ダイアログ起動

        /// <summary>
        /// Cached like the other lazily created commands; the dialog itself is opened by
        /// OpenManagementDialogWindow.
        /// </summary>
        public ViewModelCommand OpenManagementDialogCommand
        {
            get
            {
                if (_openManagementDialogCommand == null)
                    _openManagementDialogCommand = new ViewModelCommand(OpenManagementDialogWindow);
                return _openManagementDialogCommand;
            }
        }

        /// <summary>
        /// The D_1ViewModel is disposed when the using block ends, which is after Raise returns;
        /// the key "OpenManagementDialogCommand" must match a messenger trigger defined in the view
        /// for anything to appear.
        /// </summary>
        public void OpenManagementDialogWindow()
        {
            //ちゃんとdisposeする
            using (var vm = new D_1ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenManagementDialogCommand"));
            }
        }
        #endregion

        #region 印刷設定用ダイアログ起動

        /// <summary>
        /// Lazily created and cached in _openPrintDialogCommand on first read.
        /// </summary>
        public ViewModelCommand OpenPrintDialogCommand
        {
            get
            {
                if (_openPrintDialogCommand == null)
                    _openPrintDialogCommand = new ViewModelCommand(OpenPrintDialogWindow);
                return _openPrintDialogCommand;
            }
        }

        /// <summary>
        /// Same dispose-after-raise pattern with a D_3ViewModel; the message key must match the
        /// view's trigger exactly, including case.
        /// </summary>
        public void OpenPrintDialogWindow()
        {
            //ちゃんとdisposeする
            using (var vm = new D_3ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenPrintDialogCommand"));
            }
        }
        #endregion

        #region 請求一覧画面を新規で開く戻りパラメータ付き

        /// <summary>
        /// Lazily created and cached; runs BillingListSearch with no can-execute condition.
        /// </summary>
        public ViewModelCommand BillingListCommand
        {
            get
            {
                if (_billingListCommand == null)
                    _billingListCommand = new ViewModelCommand(BillingListSearch);
                return _billingListCommand;
            }
        }

        /// <summary>
        /// 請求一覧画面を新規で開く戻りパラメータ付き
        /// </summary>
        public void BillingListSearch()
        {
            // Opens the billing list with an empty t_billing_summaries object as its only
            // constructor argument, so no filter is preset.
            try
            {

                // The billing list name comes from listWindowNameD, a separate field from the
                // project list name.
                openParam.windowName = listWindowNameD;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                var condition = new t_billing_summaries();

                object[] o = { condition };

                // The resolved view must be a D_6_1Window or this cast throws into the catch.
                var view = (D_6_1Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// ToDoから請求一覧画面を新規で開く戻りパラメータ付き
        /// </summary>
        public void BillingListSearchNotBilling()
        {
            // Presets the billing list to not-printed summaries whose closing date falls in the
            // previous calendar month.
            try
            {

                // Now is read once so both bounds below are derived from the same instant.
                DateTime dtNow = System.DateTime.Now;
                openParam.windowName = listWindowNameD;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // Month arithmetic: the first day of the current month minus one month gives the
                // first day of the previous month, and the same first day minus one day gives that
                // month's last day. From 15 March this yields 1 February to 28 or 29 February;
                // from any January day AddMonths moves the year back, giving 1 December to 31
                // December of the prior year. Both values carry a midnight time component.
                DateTime stMonth = new DateTime(dtNow.Year, dtNow.Month, 1).AddMonths(-1);    // 先月始
                DateTime edMonth = new DateTime(dtNow.Year, dtNow.Month, 1).AddDays(-1);      // 先月終

                var condition = new t_billing_summaries();
                // not_print plus the two closing-date bounds are the only fields set; everything
                // else on the condition stays at its default.
                condition.not_print = true;
                condition.billing_closing_date_from = stMonth;
                condition.billing_closing_date_to = edMonth;

                object[] o = { condition };

                // Same view type as BillingListSearch, so both entry points land on the same list
                // screen with different presets.
                var view = (D_6_1Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 入金条件指定用ダイアログ起動

        /// <summary>
        /// Lazily created and cached in _openPaymentManagementDialogCommand.
        /// </summary>
        public ViewModelCommand OpenPaymentManagementDialogCommand
        {
            get
            {
                if (_openPaymentManagementDialogCommand == null)
                    _openPaymentManagementDialogCommand = new ViewModelCommand(OpenPaymentManagementDialogWindow);
                return _openPaymentManagementDialogCommand;
            }
        }

        /// <summary>
        /// An E_2ViewModel is created, sent through the messenger under
        /// "OpenPaymentManagementDialogCommand", and disposed when the using block ends after Raise
        /// returns.
        /// </summary>
        public void OpenPaymentManagementDialogWindow()
        {
            //ちゃんとdisposeする
            using (var vm = new E_2ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenPaymentManagementDialogCommand"));
            }
        }
        #endregion

        #region 戻りパラメータ付き別タブ画面遷移(チェック無し)

        /// <summary>
        /// A ListenerCommand whose parameter is the ReturnType chosen by the caller; it is created
        /// on first read and then reused.
        /// </summary>
        public ListenerCommand<PeldeRel.Enums.SystemSettingEnum.ReturnType> OpenTabWinthFParamNoCheckCommand
        {
            get
            {
                if (_OpenTabWinthFParamNoCheckCommand == null)
                    _OpenTabWinthFParamNoCheckCommand = new ListenerCommand<PeldeRel.Enums.SystemSettingEnum.ReturnType>(OpenNewParamTabF);
                return _OpenTabWinthFParamNoCheckCommand;
            }
        }

        /// <summary>
        /// 新規タブ開く
        /// </summary>
        public void OpenNewParamTabF(PeldeRel.Enums.SystemSettingEnum.ReturnType returnType)
        {
            // Follows the OpenNewParamTab path but reads nextWindowNameF and passes a four-element
            // argument array.
            try
            {
                // nextWindowNameF must hold a name whose ViewModel and Window types both exist
                // under the naming convention used below.
                openParam.windowName = nextWindowNameF;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // AddNew maps to OpenType.New and anything else to Edit, then null, "B" and a
                // second null; the target view model needs a four-parameter constructor accepting
                // these values.
                object[] o = { (returnType == SystemSettingEnum.ReturnType.AddNew ? (int)PeldeRel.Enums.SystemSettingEnum.OpenType.New : (int)PeldeRel.Enums.SystemSettingEnum.OpenType.Edit), null, "B", null };

                // The view must be an F_1Window; as in OpenNewParamTab, OpenTabWithParam below is
                // called without the third argument.
                var view = (F_1Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        #endregion

        #region 発注一覧画面を新規で開く戻りパラメータ付き


        /// <summary>
        /// Lazily created and cached in _purchaseListCommand.
        /// </summary>
        public ViewModelCommand PurchaseListCommand
        {
            get
            {
                if (_purchaseListCommand == null)
                    _purchaseListCommand = new ViewModelCommand(PurchaseListSearch);
                return _purchaseListCommand;
            }
        }

        /// <summary>
        /// 発注一覧画面を新規で開く
        /// </summary>
        public void PurchaseListSearch()
        {
            try
            {

                // Unlike the other list openers, the window name here is the literal "F_3" rather
                // than a field.
                openParam.windowName = "F_3";

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // An empty t_purchase_basesCondition is passed, so the purchase list opens with no
                // preset filter.
                var condition = new t_purchase_basesCondition();

                object[] o = { condition };

                // The resolved view must be an F_3Window or the cast throws into the catch.
                var view = (F_3Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// ToDoから発注一覧画面を新規で開く
        /// </summary>
        public void PurchaseListStatusSearch()
        {
            // Same as PurchaseListSearch apart from the preset flag on the condition.
            try
            {

                openParam.windowName = "F_3";

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                var condition = new t_purchase_basesCondition();
                // not_order is the only field set, so the purchase list opens with that flag on
                // and every other condition field at its default.
                condition.not_order = true;

                object[] o = { condition };

                var view = (F_3Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 支払条件指定用ダイアログ起動


        /// <summary>
        /// Lazily created and cached in _openPayOffManagementDialogCommand.
        /// </summary>
        public ViewModelCommand OpenPayOffManagementDialogCommand
        {
            get
            {
                if (_openPayOffManagementDialogCommand == null)
                    _openPayOffManagementDialogCommand = new ViewModelCommand(OpenPayOffManagementDialogWindow);
                return _openPayOffManagementDialogCommand;
            }
        }

        /// <summary>
        /// A G_1ViewModel is raised under "OpenPayOffManagementDialogCommand" and disposed when the
        /// using block ends.
        /// </summary>
        public void OpenPayOffManagementDialogWindow()
        {
            //ちゃんとdisposeする
            using (var vm = new G_1ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenPayOffManagementDialogCommand"));
            }
        }
        #endregion

        #region 支払通知印刷設定用ダイアログ起動
        /// <summary>
        /// The public name is OpenPayOffPrintDialogCommand while the backing field is
        /// _openPrintPayOffDialogCommand; both refer to the same cached instance.
        /// </summary>
        public ViewModelCommand OpenPayOffPrintDialogCommand
        {
            get
            {
                if (_openPrintPayOffDialogCommand == null)
                    _openPrintPayOffDialogCommand = new ViewModelCommand(OpenPrintPayOffDialogWindow);
                return _openPrintPayOffDialogCommand;
            }
        }

        /// <summary>
        /// A G_4ViewModel is raised under the key "OpenPayOffPrintDialogCommand", which matches the
        /// property name rather than this method's name.
        /// </summary>
        public void OpenPrintPayOffDialogWindow()
        {
            //ちゃんとdisposeする
            using (var vm = new G_4ViewModel())
            {
                this.Messenger.Raise(new TransitionMessage(vm, "OpenPayOffPrintDialogCommand"));
            }
        }
        #endregion

        #region 支払一覧画面を新規で開く戻りパラメータ付き

        /// <summary>
        /// Lazily created and cached in _paymentListCommand.
        /// </summary>
        public ViewModelCommand PaymentListCommand
        {
            get
            {
                if (_paymentListCommand == null)
                    _paymentListCommand = new ViewModelCommand(PaymentListSearch);
                return _paymentListCommand;
            }
        }

        /// <summary>
        /// 支払一覧画面を新規で開く戻りパラメータ付き
        /// </summary>
        public void PaymentListSearch()
        {
            // Opens the payment list with an empty t_payment_summariesCondition, so no filter is
            // preset.
            try
            {

                // The payment list name comes from listWindowNameG, which is also the name checked
                // by PaymentListSearchNotPaymentCommand.
                openParam.windowName = listWindowNameG;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                var condition = new t_payment_summariesCondition();

                object[] o = { condition };

                // The resolved view must be a G_6_1Window or the cast throws into the catch.
                var view = (G_6_1Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region ToDo「支払未処理取引一覧」を新規で開く戻りパラメータ付き

        /// <summary>
        /// ToDo「支払未処理取引一覧」新規ボタン＝有効化（支払条件指定取消「新規」権限）
        /// </summary>
        public ViewModelCommand PaymentListSearchNotPaymentCommand
        {
            // This is the only command in this partial created with a can-execute predicate. The
            // lambda reads IsExistsAuthorityOrder and listWindowNameG each time it is evaluated
            // rather than once at creation, and && skips the ControlAuthority check whenever
            // IsExistsAuthorityOrder is false.
            get
            {
                if (_paymentListSearchNotPaymentCommand == null)
                    _paymentListSearchNotPaymentCommand = new ViewModelCommand(
                        PaymentListSearchNotPayment,
                        () => IsExistsAuthorityOrder && PeldeRel.Helpers.ControlAuthority.IsValidityControl(listWindowNameG)
                    );
                return _paymentListSearchNotPaymentCommand;
            }
        }

        /// <summary>
        /// ToDo「支払未処理取引一覧」を新規で開く戻りパラメータ付き
        /// </summary>
        public void PaymentListSearchNotPayment()
        {
            // Presets the payment list to not-printed summaries closing in the previous calendar
            // month, using the same date arithmetic as BillingListSearchNotBilling.
            try
            {

                // Now is read once so both date bounds come from the same instant.
                DateTime dtNow = System.DateTime.Now;
                openParam.windowName = listWindowNameG;

                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // From any day in March this gives 1 February as the start and the last day of
                // February as the end; in January both bounds fall in the previous year's
                // December.
                DateTime stMonth = new DateTime(dtNow.Year, dtNow.Month, 1).AddMonths(-1);    // 先月始
                DateTime edMonth = new DateTime(dtNow.Year, dtNow.Month, 1).AddDays(-1);      // 先月終

                var condition = new t_payment_summariesCondition();
                // Only not_print and the payment closing-date range are set on the condition;
                // every other field keeps its default.
                condition.not_print = true;
                condition.payment_closing_date_from = stMonth;
                condition.payment_closing_date_to = edMonth;

                object[] o = { condition };

                // Same G_6_1Window as PaymentListSearch, so both commands open the same list
                // screen with different presets.
                var view = (G_6_1Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 戻りパラメータ付き別タブ画面遷移(チェック無し)

        /// <summary>
        /// A ListenerCommand taking the caller's ReturnType, created on first read and reused after
        /// that.
        /// </summary>
        public ListenerCommand<PeldeRel.Enums.SystemSettingEnum.ReturnType> OpenTabWinthPMParamNoCheckCommand
        {
            get
            {
                if (_OpenTabWinthPMParamNoCheckCommand == null)
                    _OpenTabWinthPMParamNoCheckCommand = new ListenerCommand<PeldeRel.Enums.SystemSettingEnum.ReturnType>(OpenNewParamTabPM);
                return _OpenTabWinthPMParamNoCheckCommand;
            }
        }

        /// <summary>
        /// 新規タブ開く
        /// </summary>
        public void OpenNewParamTabPM(PeldeRel.Enums.SystemSettingEnum.ReturnType returnType)
        {
            // Follows the OpenNewParamTab pattern for the screen named in nextWindowNamePM.
            try
            {
                // There is no empty-name check before the lookup here, so a null or empty name
                // goes straight to Type.GetType; the resulting null type makes CreateInstance
                // throw, and the catch logs it.
                openParam.windowName = nextWindowNamePM;

                var vmType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                var viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // Three constructor arguments, as in OpenNewParamTab: the open mode (New for
                // AddNew, Edit otherwise), null and "B".
                object[] o = { (returnType == SystemSettingEnum.ReturnType.AddNew ? (int)PeldeRel.Enums.SystemSettingEnum.OpenType.New : (int)PeldeRel.Enums.SystemSettingEnum.OpenType.Edit), null, "B" };

                // The view must be an H_2Window; unlike OpenNewParamTab, true is passed as the
                // third argument to OpenTabWithParam below.
                var view = (H_2Window)Activator.CreateInstance(viewType);
                var viewModel = Activator.CreateInstance(vmType,
                             System.Reflection.BindingFlags.CreateInstance, null, o, null);

                // 紐付け
                view.DataContext = viewModel;

                // リストのキー重複対策
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 新規タブで開く

        /// <summary>
        /// 新規タブで開く
        /// </summary>
        public ListenerCommand<string> OpenNewTabCommand
        {
            // Lazily created and cached; the string command parameter becomes the argument to
            // OpenNewTab.
            get
            {
                if (_openNewTabCommand == null)
                    _openNewTabCommand = new ListenerCommand<string>(OpenNewTab);
                return _openNewTabCommand;
            }
        }

        /// <summary>
        /// ちょっと方法思いつかなかったので、ここで開くで実装
        /// </summary>
        /// <param name="retDialog"></param>
        public void OpenNewTab(string retDialog)
        {
            // Hands the parameter straight to OpenClick2, so whatever name the view binds as the
            // command parameter decides which screen opens.
            OpenClick2(retDialog);
        }
        #endregion

        #region 自社情報設定を新規で開く

        public ViewModelCommand OpenTabOwnCommand
        {
            get
            {
                // Unlike the lazily cached commands above, this getter creates a new command on
                // every read and overwrites the field; each command opens "Y_1" through
                // OpenClick2.
                _openTabOwnCommand = new ViewModelCommand(() => OpenClick2("Y_1"));
                return _openTabOwnCommand;
            }
        }
        #endregion

        #region 協力会社情報設定画面を新規で開く

        public ViewModelCommand OpenTabSupCommand
        {
            get
            {
                // Same pattern: a new command on every read that opens "Y_2" through OpenClick2.
                _openTabSupCommand = new ViewModelCommand(() => OpenClick2("Y_2"));
                return _openTabSupCommand;
            }
        }
        #endregion

        #region 商品等マスタ設定画面を新規で開く

        public ViewModelCommand OpenTabProCommand
        {
            get
            {
                // A new command on every read that opens "Y_3" through OpenClick2.
                _openTabProCommand = new ViewModelCommand(() => OpenClick2("Y_3"));
                return _openTabProCommand;
            }
        }
        #endregion

        #region 商品マスタ設定画面を新規で開く

        public ViewModelCommand OpenTabProdCommand
        {
            get
            {
                // A new command on every read that opens "Y_4" through OpenClick2.
                _openTabProdCommand = new ViewModelCommand(() => OpenClick2("Y_4"));
                return _openTabProdCommand;
            }
        }
        #endregion

        #region 得意先マスター設定画面を新規で開く

        public ViewModelCommand OpenTabNameCommand
        {
            get
            {
                // A new command on every read that opens "Y_5" through OpenClick2.
                _openTabNameCommand = new ViewModelCommand(() => OpenClick2("Y_5"));
                return _openTabNameCommand;
            }
        }
        #endregion

        #region 案件管理を新規で開く

        public ViewModelCommand OpenTabCCommand
        {
            get
            {
                // These menu shortcuts go through OpenClick with a MenuTreeSource instead of
                // OpenClick2 with a bare name; each execution builds a fresh MenuTreeSource.
                _openTabCCommand = new ViewModelCommand(
                    () =>
                    {
                        // The display name, windowname "C" and imageVisible true are the only
                        // fields set; OpenClick receives them exactly as given here.
                        MenuTreeSource objData = new MenuTreeSource() { name = "案件管理", windowname = "C", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabCCommand;
            }
        }
        #endregion

        #region 請求管理を新規で開く

        public ViewModelCommand OpenTabDCommand
        {
            get
            {
                _openTabDCommand = new ViewModelCommand(
                    () =>
                    {
                        // Same shape as the "C" shortcut, passing windowname "D" with its display
                        // name.
                        MenuTreeSource objData = new MenuTreeSource() { name = "請求管理", windowname = "D", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabDCommand;
            }
        }
        #endregion

        #region 入金管理を新規で開く

        public ViewModelCommand OpenTabECommand
        {
            get
            {
                _openTabECommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "E" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "入金管理", windowname = "E", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabECommand;
            }
        }
        #endregion

        #region 発注管理を新規で開く

        public ViewModelCommand OpenTabFCommand
        {
            get
            {
                _openTabFCommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "F" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "発注管理", windowname = "F", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabFCommand;
            }
        }
        #endregion

        #region 支払管理を新規で開く

        public ViewModelCommand OpenTabGCommand
        {
            get
            {
                _openTabGCommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "G" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "支払管理", windowname = "G", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabGCommand;
            }
        }
        #endregion

        #region 出金管理を新規で開く

        public ViewModelCommand OpenTabHCommand
        {
            get
            {
                _openTabHCommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "H" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "出金管理", windowname = "H", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabHCommand;
            }
        }
        #endregion

        #region 締め処理を新規で開く

        public ViewModelCommand OpenTabUCommand
        {
            get
            {
                // As with the other shortcuts, a new command object replaces _openTabUCommand on
                // every read of the property.
                _openTabUCommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "U" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "締め処理", windowname = "U", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabUCommand;
            }
        }
        #endregion

        #region 予実管理を開く

        public ViewModelCommand OpenTabICommand
        {
            get
            {
                _openTabICommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "I" with its display name, passed to OpenClick.
                        MenuTreeSource objData = new MenuTreeSource() { name = "予実管理", windowname = "I", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabICommand;
            }
        }
        #endregion

        #region 実績管理を新規で開く

        public ViewModelCommand OpenTabJCommand
        {
            get
            {
                // This last shortcut is also rebuilt on every read of the property rather than
                // cached.
                _openTabJCommand = new ViewModelCommand(
                    () =>
                    {
                        // Windowname "J" with its display name, passed to OpenClick in the same
                        // way as the other menu shortcuts.
                        MenuTreeSource objData = new MenuTreeSource() { name = "実績管理", windowname = "J", imageVisible = true };
                        OpenClick(objData);
                    }
                    );
                return _openTabJCommand;
            }
        }
        #endregion


    }
}
