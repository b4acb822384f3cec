/*
 * Runs a searchable purchase list: it builds a shared search condition from saved settings and
 * search history, queries PurchaseBaseServices on background tasks, and deserializes the JSON
 * reply into DspList for the grid. The rows the user ticks through IsChecked drive the delete,
 * copy, open-in-tab and report commands. Each row's IsChecked change re-queries the commands'
 * CanExecute, so buttons follow the selection. _condition is the one object that history load and
 * save, the status combo, the erase commands and every search read or write. IsBusy is raised
 * around requests, and most commands return early while it is true.
 */
using Google.Apis.Util;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.PurchaseSlipEnum;
using static PeldeRel.Enums.SystemSettingEnum;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Members used here but not declared in this class, such as IsBusy, Totalw, openParam,
    /// CurrentDispatcher, OpenTabWithParam, checkSameTabExist, SearchCondition and the
    /// search-history fields, come from ViewModelBase. The overrides below plug into that base.
    /// </summary>
    public class F_3ViewModel : ViewModelBase
    {
        #region 定数定義

        public override string WindowName { get { return myWindowName; } }
        /// <summary>
        /// The base class reads this value to know that this screen works with purchase search
        /// history and lookups.
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.Purchase; } }

        /// <summary>
        /// Used as the caller name in operation logs. It is also passed to the screens opened from
        /// here so they know where they came from.
        /// </summary>
        private const string myWindowName = "F_3";
        /// <summary>
        /// Names the purchase input screen. It is opened by OpenNewParamTab, checked for duplicate
        /// tabs, and forms the "F_3|F_1" key that LoadedCommand reads for returned data.
        /// </summary>
        private const string basesWindowName = "F_1";
        /// <summary>
        /// Tab name used instead of basesWindowName when an existing record is opened, so new-entry
        /// tabs and tabs for existing records are registered under different names.
        /// </summary>
        private const string referenceWindowName = "F_1_";
        /// <summary>
        /// Names the detail screen that OpenDetail creates. The reflection there casts the result
        /// to F_2Window and F_2ViewModel, so the name and the casts must stay in step.
        /// </summary>
        private const string detailWindowName = "F_2";

        //帳票印刷用
        private const string _reportList1Name = "発注チェックリスト";
        private const string _reportList2Name = "発注一覧表";
        private const string _reportList3Name = "仕入チェックリスト";
        private const string _reportList4Name = "仕入一覧表";
        /// <summary>
        /// The four slip report names are exposed through Report1Name to Report4Name for the
        /// buttons. ReportClick uses the same indices 1 to 4 to pick the matching ReportTypes
        /// value.
        /// </summary>
        private const string _report1Name = "発注書（購買）";
        private const string _report2Name = "作業指示書（購買）";
        private const string _report3Name = "仕入書";
        private const string _report4Name = "送付状";
        #endregion 定数定義

        #region 変数宣言

        /// <summary>
        /// Holds the Dictionary&lt;string, string&gt; built by EnumHelper.ToCollection in
        /// GetDateSource. Code that reads it casts it back to a dictionary, so any other type
        /// assigned here breaks the status lookups.
        /// </summary>
        private object _statusDataSource { get; set; }
        /// <summary>
        /// After the setter has run, this holds either a KeyValuePair&lt;string, string&gt; from
        /// the combo or the pair that the setter rebuilt from a display value.
        /// </summary>
        private object _selectedStatus { get; set; }
        /// <summary>
        /// Four title slots, one per aggregate item. LoadedCommand fills index i-1 from the setting
        /// named slip_header_aggregate_name{i}.
        /// </summary>
        private string[] _slipHeaderAggregateTitle { get; set; } = { "", "", "", "" };

        /// <summary>
        /// The single condition instance shared by searching, history save and load, status
        /// selection and the erase commands. Replacing it through Condition changes what all of
        /// them read.
        /// </summary>
        private t_purchase_basesCondition _condition = new t_purchase_basesCondition();
        //検索結果List保持
        private List<t_purchase_bases> _dspList = new List<t_purchase_bases>();

        /// <summary>
        /// Carries the confirmation text for clearing. ClearClickAsync acts only when the model
        /// comes back with DialogResult.Yes.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        #endregion 変数宣言

        #region プロパティ

        //画面制御
        private bool _isDepartmentVisible;

        /// <summary>
        /// Only half of the property-name visibility. The IsPropertyVisible getter also ANDs in the
        /// option flag from IsPropertyVisibleList.
        /// </summary>
        private bool _isPropertyVisible;

        //発注No.押下時、購買入力画面のInputを保持
        public t_purchase_bases _selectedRow;

        //参照order_draw_no.押下時、発注入力画面のInputを保持
        public Object _currentRow;

        /// <summary>
        /// Bound to the grid's current record. The setter turns that record into a row of DspList
        /// and refreshes the commands that depend on it.
        /// </summary>
        public Object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // Null is ignored, so when the grid drops its current record, the previous
                // CurrentRow and SelectedRow are kept.
                if (value != null)
                {
                    _currentRow = value;
                    // The value must be an Infragistics DataRecord, or the cast throws.
                    // DataItemIndex is the record's position in the bound data, which is why it
                    // can index DspList directly. For example, a record with DataItemIndex 3 makes
                    // SelectedRow DspList[3].
                    var id = ((DataRecord)_currentRow).DataItemIndex;
                    SelectedRow = DspList[id];
                    // This command is called without a null check. It is inherited and must exist
                    // before any current row is set.
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _openBaseCommand.RaiseCanExecuteChanged();
                    _deleteCommand?.RaiseCanExecuteChanged();
                    _purchaseCopyCommand?.RaiseCanExecuteChanged();
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts enabled. Initialize overwrites it from ControlAuthority.IsNewDataPurchase.
        /// </summary>
        private bool _isEnabled_AddNew = true;

        /// <summary>
        /// Starts expanded. LoadContent replaces it with the value saved in the settings file.
        /// </summary>
        private bool _purchaseSearchExpanded_IsChecked = true;

        #endregion プロパティ
        #region コマンド
        //Loaded
        private ViewModelCommand _loadedCommand;

        //検索
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// Like the other commands below, this is created lazily in its property getter, which is
        /// why the code that raises CanExecuteChanged mostly uses ?. on these fields.
        /// </summary>
        private ViewModelCommand _deleteCommand;

        private ViewModelCommand _purchaseCopyCommand;

        //開くボタン
        private ViewModelCommand _openBaseCommand;

        private ViewModelCommand _eraseAggregate1Command;

        private ViewModelCommand _eraseAggregate2Command;

        private ViewModelCommand _eraseAggregate3Command;

        private ViewModelCommand _eraseAggregate4Command;

        //閉じるボタン
        private ViewModelCommand _closeCommand;

        //帳票印刷ボタン
        private ViewModelCommand _reportList1Command;

        private ViewModelCommand _reportList2Command;

        private ViewModelCommand _reportList3Command;

        private ViewModelCommand _reportList4Command;

        private ViewModelCommand _report1Command;

        private ViewModelCommand _report2Command;

        private ViewModelCommand _report3Command;

        private ViewModelCommand _report4Command;

        //購買一覧表詳細or電子決裁画面へ
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenDetailCommand;

        /// <summary>
        /// Unlike OpenDetailCommand, this command is built without a validity check, so it is
        /// always executable.
        /// </summary>
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenElectronicCommand;

        #endregion コマンド

        #region コンストラクタ
        /// <summary>
        /// Does not call Initialize. A view model made this way has an empty condition and runs no
        /// search until something else initializes it.
        /// </summary>
        public F_3ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The caller's condition is stored before Initialize runs, so LoadContent and the status
        /// defaults act on it.
        /// </summary>
        public F_3ViewModel(t_purchase_basesCondition condition)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Condition = condition;
            Initialize();
        }
        /// <summary>
        /// Also records ProcessingFlag before initializing with the given condition.
        /// </summary>
        public F_3ViewModel(int? paramProcessingFlag, t_purchase_basesCondition condition, string paramParentName)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            ProcessingFlag = paramProcessingFlag;
            Condition = condition;
            Initialize();
        }
        #endregion コンストラクタ

        /// <summary>
        /// Order matters here: the saved settings are loaded, the status defaults are applied, then
        /// the lock flag and report visibility are set, and only then is the search started in the
        /// background.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // The read-only check runs in a separate task whose outcome is not awaited.
                // Initialize carries on without waiting for it.
                _ = Task.Run(() =>
                {
                    AfterOpenReadOnlyCheck("削除");
                });


                //新規ボタン活性フラグ設定
                IsEnabled_AddNew = ControlAuthority.IsNewDataPurchase;

                // The history selection and list are reset before LoadContent and SearchCondition,
                // so a fresh screen starts without earlier history entries.
                _selectedSearchConditions = new t_search_conditions();
                _searchConditions = new List<t_search_conditions>();

                // LoadContent runs before the all-false test below. If a default condition
                // arrives, the saved checkbox flags are applied first, and the three-flag default
                // is used only when the saved flags are also all false.
                LoadContent();

                //購買ステータスがすべてFalse時、初期値を設置
                if (Condition.PurchaseAllStatusFalse())
                {
                    Condition = new t_purchase_basesCondition
                    {
                        order_status = true,
                        ordersCompleted_status = true,
                        purchase_status = true
                    };
                }

                // The condition carries the user's purchase lock flag into every request sent with
                // it.
                Condition.s_lock_flag = SettingManager.Config.UserInfo.purchase_locked_flg;

                UpdateReport2Visibility();

                // openParam starts pointing at the input screen. OpenDetail and OpenNewParamTab
                // later replace it, and OpenElectronic edits it in place.
                openParam = new OpenWindowParameter { id = null, windowName = basesWindowName };

                // SearchPurchaseList only starts its own request task and returns. This
                // continuation can therefore clear IsBusy while that request is still running. The
                // request task sets IsBusy to true again, and its own continuation clears it at
                // the end.
                IsBusy = true;

                // SearchCondition runs first so the history list is loaded before the purchase
                // search starts.
                Task t = Task.Run(() =>
                {
                    SearchCondition();

                    SearchPurchaseList();
                });

                Task.WhenAll(t).ContinueWith(taskResult =>
                {
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown on this thread arrive here. Faults inside the two tasks
                // do not reach this catch.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// Restores screen state from the settings file. How the status flags are handled depends
        /// on whether the incoming condition already has any flag set.
        /// </summary>
        private void LoadContent()
        {
            // Reloads the configuration from storage, so the values read below are the last saved
            // ones and not stale in-memory ones.
            SettingManager.Load();
            // The property setter calls Save_PurchaseSearchExpand, so this load also writes the
            // same value straight back to the settings file.
            PurchaseSearchExpanded_IsChecked = SettingManager.Config.PurchaseSearchExpand.PurchaseSearchExpanded_IsChecked;

            //購買ステータスがすべてFalse時、前回終了時チェック設置を設置
            if (Condition.PurchaseAllStatusFalse())
            {
                // This applies only when all five flags are false. Otherwise the else branch keeps
                // the caller's flags and saves them as the new defaults. For example, a condition
                // with only order_status true skips this restore and writes that single true flag
                // back to the settings.
                Condition.order_status = SettingManager.Config.PurchaseStatusChecked.Order_IsChecked;
                Condition.ordersCompleted_status = SettingManager.Config.PurchaseStatusChecked.OrderCompleted_IsChecked;
                Condition.purchase_status = SettingManager.Config.PurchaseStatusChecked.Purchase_IsChecked;
                Condition.orderDiscard_status = SettingManager.Config.PurchaseStatusChecked.OrderDiscard_IsChecked;
                Condition.paymentClosed_status = SettingManager.Config.PurchaseStatusChecked.PaymentClosed_IsChecked;
            }
            else
            {
                //１回以上検索後、前回終了時選択したチェック設置を保存。
                Save_PurchaseSearchStatus();
            }
        }

        /// <summary>
        /// 検索履歴を更新(Save)
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // Flattens the condition into numbered string slots for search history.
            // SetSearchConditions reads the same slots back in the same order, so a field added or
            // moved must be changed in both methods. Dates use "yyyy/MM/dd", where '/' is the
            // culture's date separator. Nullable ids become null when empty. Booleans become
            // "True" or "False".
            var search_condition_save = new t_search_conditions
            {
                search_type = 2,
                search_name = ConditionName,
                value1 = _condition.purchase_code,
                value2 = _condition.property_name,
                value3 = _condition.m_supplier_id?.ToString(),
                value4 = _condition.supplier_cd,
                value5 = _condition.supplier_name,
                value6 = _condition.purchase_manage_code,
                value7 = _condition.m_own_company_staff_id?.ToString(),
                value8 = _condition.staff_cd,
                value9 = _condition.staff_name,
                value10 = _condition.status?.ToString(),
                value11 = _condition.status_date_from?.ToString("yyyy/MM/dd"),
                value12 = _condition.status_date_to?.ToString("yyyy/MM/dd"),
                value13 = _condition.m_product_id?.ToString(),
                value14 = _condition.product_cd,
                value15 = _condition.product_name,
                value16 = _condition.product_cd_Like,
                value17 = _condition.product_name_Like,
                value18 = _condition.t_project_base_id?.ToString(),
                value19 = _condition.project_code,
                value20 = _condition.project_name,
                value21 = _condition.m_department_id?.ToString(),
                value22 = _condition.department_cd,
                value23 = _condition.department_name,
                value24 = _condition.desired_delivery_date_from?.ToString("yyyy/MM/dd"),
                value25 = _condition.desired_delivery_date_to?.ToString("yyyy/MM/dd"),
                value26 = _condition.payment_expected_date_from?.ToString("yyyy/MM/dd"),
                value27 = _condition.payment_expected_date_to?.ToString("yyyy/MM/dd"),
                value28 = _condition.aggregate_type_1?.ToString(),
                value29 = _condition.aggregate_type_name_1,
                value30 = _condition.aggregate_type_2?.ToString(),
                value31 = _condition.aggregate_type_name_2,
                value32 = _condition.aggregate_type_3?.ToString(),
                value33 = _condition.aggregate_type_name_3,
                value34 = _condition.aggregate_type_4?.ToString(),
                value35 = _condition.aggregate_type_name_4,
                value36 = _condition.purchase_name,
                value37 = _condition.standard_Like,
                value38 = _condition.not_order.ToString(),
                value39 = _condition.order_status.ToString(),
                value40 = _condition.ordersCompleted_status.ToString(),
                value41 = _condition.orderDiscard_status.ToString(),
                value42 = _condition.purchase_status.ToString(),
                value43 = _condition.paymentClosed_status.ToString(),
            };
            // search_type is 2 for purchase history. SearchConditionSaveData adds no other
            // filtering, so the ConditionName given to the base class names the entry.
            return search_condition_save;
        }

        /// <summary>
        /// 検索履歴から検索条件を設定(Load)
        /// </summary>
        /// <param name="value">検索履歴</param>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // An entry that is null or has no search_name leaves the whole condition as it is.
            // This is how a blank or default history selection avoids wiping what the user typed.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                // Text fields fall back to empty strings, while id and date fields are first reset
                // to null and then parsed only when the slot holds a value. Stale values from the
                // previous entry therefore never survive a load.
                _condition.purchase_code = value.value1 ?? string.Empty;
                _condition.property_name = value.value2 ?? string.Empty;
                _condition.m_supplier_id = null;
                if (value.value3 != null)
                {
                    // int.Parse throws on any non-numeric text in the slot. The same holds for
                    // every id and aggregate slot below.
                    _condition.m_supplier_id = int.Parse(value.value3);
                }
                _condition.supplier_cd = value.value4 ?? string.Empty;
                _condition.supplier_name = value.value5 ?? string.Empty;
                _condition.purchase_manage_code = value.value6 ?? string.Empty;
                _condition.m_own_company_staff_id = null;
                if (value.value7 != null)
                {
                    _condition.m_own_company_staff_id = int.Parse(value.value7);
                }
                _condition.staff_cd = value.value8 ?? string.Empty;
                _condition.staff_name = value.value9 ?? string.Empty;
                // The saved single status is not put back into status, which stays 0. It is turned
                // into the five checkbox flags instead. For example, a slot equal to the 発注済 byte
                // leaves only order_status true. 仕入完了 sets both purchase_status and
                // paymentClosed_status.
                _condition.status = 0;
                if (value.value10 != null)
                {
                    if (value.value10 == ((byte)Status.発注済).ToString())
                    {
                        _condition.order_status = true;
                        _condition.ordersCompleted_status = false;
                        _condition.orderDiscard_status = false;
                        _condition.purchase_status = false;
                        _condition.paymentClosed_status = false;
                    }
                    if (value.value10 == ((byte)Status.発注完了).ToString())
                    {
                        _condition.order_status = false;
                        _condition.ordersCompleted_status = true;
                        _condition.orderDiscard_status = false;
                        _condition.purchase_status = false;
                        _condition.paymentClosed_status = false;
                    }
                    if (value.value10 == ((byte)Status.発注破棄).ToString())
                    {
                        _condition.order_status = false;
                        _condition.ordersCompleted_status = false;
                        _condition.orderDiscard_status = true;
                        _condition.purchase_status = false;
                        _condition.paymentClosed_status = false;
                    }
                    if (value.value10 == ((byte)Status.仕入完了).ToString())
                    {
                        _condition.order_status = false;
                        _condition.ordersCompleted_status = false;
                        _condition.orderDiscard_status = false;
                        _condition.purchase_status = true;
                        _condition.paymentClosed_status = true;
                    }
                }
                _condition.status_date_from = null;
                if (value.value11 != null)
                {
                    // DateTime.Parse uses the current culture. It reads back what
                    // SearchConditionSaveData wrote as long as the culture has not changed in
                    // between.
                    _condition.status_date_from = DateTime.Parse(value.value11);
                }
                _condition.status_date_to = null;
                if (value.value12 != null)
                {
                    _condition.status_date_to = DateTime.Parse(value.value12);
                }
                _condition.m_product_id = null;
                if (value.value13 != null)
                {
                    _condition.m_product_id = int.Parse(value.value13);
                }
                _condition.product_cd = value.value14 ?? string.Empty;
                _condition.product_name = value.value15 ?? string.Empty;
                _condition.product_cd_Like = value.value16 ?? string.Empty;
                _condition.product_name_Like = value.value17 ?? string.Empty;
                _condition.t_project_base_id = null;
                if (value.value18 != null)
                {
                    _condition.t_project_base_id = int.Parse(value.value18);
                }
                _condition.project_code = value.value19 ?? string.Empty;
                _condition.project_name = value.value20 ?? string.Empty;
                _condition.m_department_id = null;
                if (value.value21 != null)
                {
                    _condition.m_department_id = int.Parse(value.value21);
                }
                _condition.department_cd = value.value22 ?? string.Empty;
                _condition.department_name = value.value23 ?? string.Empty;
                _condition.desired_delivery_date_from = null;
                if (value.value24 != null)
                {
                    _condition.desired_delivery_date_from = DateTime.Parse(value.value24);
                }
                _condition.desired_delivery_date_to = null;
                if (value.value25 != null)
                {
                    _condition.desired_delivery_date_to = DateTime.Parse(value.value25);
                }
                _condition.payment_expected_date_from = null;
                if (value.value26 != null)
                {
                    _condition.payment_expected_date_from = DateTime.Parse(value.value26);
                }
                _condition.payment_expected_date_to = null;
                if (value.value27 != null)
                {
                    _condition.payment_expected_date_to = DateTime.Parse(value.value27);
                }
                // Aggregate types are reset to 0, not null. 0 with an empty name is the same
                // cleared state the EraseAggregate methods produce.
                _condition.aggregate_type_1 = 0;
                if (value.value28 != null)
                {
                    _condition.aggregate_type_1 = int.Parse(value.value28);
                }
                _condition.aggregate_type_name_1 = value.value29 ?? string.Empty;
                _condition.aggregate_type_2 = 0;
                if (value.value30 != null)
                {
                    _condition.aggregate_type_2 = int.Parse(value.value30);
                }
                _condition.aggregate_type_name_2 = value.value31 ?? string.Empty;
                _condition.aggregate_type_3 = 0;
                if (value.value32 != null)
                {
                    _condition.aggregate_type_3 = int.Parse(value.value32);
                }
                _condition.aggregate_type_name_3 = value.value33 ?? string.Empty;
                _condition.aggregate_type_4 = 0;
                if (value.value34 != null)
                {
                    _condition.aggregate_type_4 = int.Parse(value.value34);
                }
                _condition.aggregate_type_name_4 = value.value35 ?? string.Empty;
                _condition.purchase_name = value.value36 ?? string.Empty;
                _condition.standard_Like = value.value37 ?? string.Empty;
                var ret = false;
                // bool.TryParse sets its out value to false on failure, so a missing or malformed
                // slot gives not_order false.
                bool.TryParse(value.value38, out ret);
                _condition.not_order = ret;

                //ステータスが全部Falseまたは"初期カ状態"の時に検索場面の状態をDbからロード
                if (value.value10 == null || value.value10 == "0")
                {
                    var re1 = true;
                    bool.TryParse(value.value39, out re1);
                    _condition.order_status = re1;
                    var re2 = false;
                    bool.TryParse(value.value40, out re2);
                    _condition.ordersCompleted_status = re2;
                    var re3 = true;
                    bool.TryParse(value.value41, out re3);
                    _condition.orderDiscard_status = re3;
                    var re4 = true;
                    bool.TryParse(value.value42, out re4);
                    _condition.purchase_status = re4;
                    var re5 = false;
                    bool.TryParse(value.value43, out re5);
                    _condition.paymentClosed_status = re5;
                }
            }
        }

        #region "Loadedコマンド"
        /// <summary>
        /// Loadedコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            // Runs every time the view raises Loaded, so returned data from other screens is
            // handled whenever this tab is shown again.
            get
            {
                // The visibility flags and aggregate titles are read from the LoginInfo entry of
                // the shared window properties. Without that entry, they keep their current
                // values.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    //ログイン情報より、「部署フラグ」と「物件名管理フラグ」を取得します
                    if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
                    {

                        m_login_users appUserSetting = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                        if (appUserSetting != null)
                        {
                            //画面表示制御
                            //部署フラグがONならば、「事務局部署」の項目を表示する。
                            if (appUserSetting.m_system_setting != null && appUserSetting.m_system_setting.department_flag == 1)
                            {
                                IsDepartmentVisible = true;
                            }
                            else
                            {
                                IsDepartmentVisible = false;
                            }
                            RaisePropertyChanged(nameof(IsDepartmentVisible));

                            //物件名管理フラグがONならば 「物件名」の項目を表示する。
                            if (!ViewModelBase.IsAllIndustryVisible &&
                                appUserSetting.m_system_setting != null &&
                                appUserSetting.m_system_setting.property_management_flag == 1)
                            {
                                IsPropertyVisible = true;
                            }
                            else
                            {
                                IsPropertyVisible = false;
                            }
                            RaisePropertyChanged(nameof(IsPropertyVisible));

                            /*集計項目*/
                            for (int i = 1; i <= 4; i++)
                            {
                                // The four titles are read by reflection from
                                // slip_header_aggregate_name1 to 4. Renaming those properties
                                // gives a null PropertyInfo and an exception here. A null setting
                                // value leaves the title null.
                                SlipHeaderAggregateTitle[i - 1] = appUserSetting.m_system_setting.GetType().GetProperty("slip_header_aggregate_name" + i).GetValue(appUserSetting.m_system_setting)?.ToString();
                            }

                            // Writing into the array's elements does not run the
                            // SlipHeaderAggregateTitle setter, so the change must be announced
                            // here for the bindings to re-read the titles.
                            RaisePropertyChanged(nameof(SlipHeaderAggregateTitle));
                        }
                    }

                    // Rebuilds the status choices and reselects the condition's status before any
                    // early return, so the combo is filled even while a search is running.
                    GetDateSource();

                    // While a search is running, the returned-data entry is neither acted on nor
                    // removed. It stays in place and is handled on a later Loaded.
                    if (IsBusy)
                    {
                        return;
                    }

                    var key = "F_3" + "|" + basesWindowName;
                    // Data left under this key is what the input screen hands back. A missing
                    // entry means nothing came back and nothing needs to happen.
                    var _param = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                    if (_param != null)
                    {
                        if (_param.ReturnCode != null)
                        {
                            // Both modified return codes trigger a fresh search so the list shows
                            // the saved changes. OpenReadOnly returns before the Remove below, so
                            // that entry stays. Other codes fall through and the entry is removed.
                            switch (_param.ReturnCode)
                            {
                                case (int)SystemSettingEnum.ReturnType.ChangeAsModified:
                                    SearchPurchaseList();
                                    break;
                                case (int)SystemSettingEnum.ReturnType.AddNewAsModified:
                                    //検索処理も行う
                                    SearchPurchaseList();
                                    break;
                                case (int)SystemSettingEnum.ReturnType.OpenReadOnly:
                                    return;
                            }
                        }

                        // Removing the entry makes each returned result act only once, so a later
                        // Loaded does not search again for the same return.
                        PeldeRelWindow.CurrentProperties.Remove(key);
                    }
                }));
            }
        }

        /// <summary>
        /// Fills the status combo and selects the item matching Condition.status. For example,
        /// status 2 selects the pair with key "2" if that key exists. A status with no key, or no
        /// status, leaves the selection as it is.
        /// </summary>
        private void GetDateSource()
        {
            //ステータス初期化
            StatusDataSource = EnumHelper.ToCollection<Status>(true);
            // The raise is repeated here so the combo refreshes even when the setter saw the same
            // reference.
            RaisePropertyChanged(nameof(StatusDataSource));
            //条件モデルのステータスがnullではない時、SelectedStatus 選択したステータスを更新する。
            if (Condition != null)
            {
                if (Condition.status.HasValue)
                {
                    var dataStatus = (Dictionary<string, string>)StatusDataSource;
                    var status = Condition.status.Value.ToString();
                    if (dataStatus.ContainsKey(status))
                    {
                        // Assigning through SelectedStatus writes the parsed key back into
                        // _condition.status. This is a round trip that leaves the same value in
                        // place.
                        SelectedStatus = new KeyValuePair<string, string>(status, dataStatus[status]);
                    }
                }
            }
        }

        /// <summary>
        /// The base confirmation runs only when a condition exists. The reset below happens only
        /// when the model's DialogResult is Yes.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            if (_condition != null)
            {
                base.ClearClickAsync(model);
            }
            if (model.DialogResult == DialogResult.Yes)
            {
                // The cleared condition ticks only the order, order-completed and purchase flags.
                // Discarded and payment-closed rows are left out until the user ticks them.
                Condition = new t_purchase_basesCondition
                {
                    order_status = true,
                    ordersCompleted_status = true,
                    purchase_status = true
                };
                RaisePropertyChanged(nameof(Condition));
                // This must follow the Condition replacement, because the SelectedStatus setter
                // writes into _condition. The boxed 0 is not a KeyValuePair, so the setter looks
                // it up by display value and falls back to status 0.
                SelectedStatus = 0;

                // Only the in-memory flag changes here. The settings are not saved in this method.
                SettingManager.Config.UserInfo.project_locked_flg = false;
                // ElementAt(0) needs the history list to hold at least one entry, or it throws.
                // The first entry becomes both the selection and the condition name.
                SelectedSearchConditions = _searchConditions.ElementAt(0);
                ConditionName = _searchConditions.ElementAt(0).search_name;

                // The list and the total are emptied. The selection-based commands are re-queried
                // so they disable along with the empty grid.
                Totalw = 0;
                DspList = new List<t_purchase_bases>();
                _openBaseCommand?.RaiseCanExecuteChanged();
                _deleteCommand?.RaiseCanExecuteChanged();
                _purchaseCopyCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region "検索コマンド"
        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The operation is logged before the busy check, so a click made during a running
                // search is still recorded.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");

                    if (IsBusy)
                    {
                        return;
                    }

                    //必須チェック：入力エラーで未検索の項目がある場合、メッセージを表示して、処理を終了する
                    if (LostFocusSearchingList.Count() > 0)
                    {
                        List<string> errList = new List<string>();
                        errList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), string.Empty));
                        ShowMessage.ShowMessages(errList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    //検索をした場合は最終値を保存して検索
                    Save_PurchaseSearchStatus();
                    SearchPurchaseList();
                }));
            }
        }


        protected override void SearchList()
        {
            // The base class calls this to run the search again, and it goes through the same
            // request path as the Search button.
            SearchPurchaseList();
        }

        /// <summary>
        /// 「購買」情報のリストを取得する処理
        /// </summary>
        private void SearchPurchaseList()
        {
            // Fires the request on a task and handles the reply in a continuation, so the method
            // returns before any data arrives. The captured result and resultRetry locals carry
            // the replies from the tasks to the continuations.
            PurchaseBaseServices _service = new PurchaseBaseServices();
            ApiResultModel result = new ApiResultModel();

            ApiResultModel resultRetry = new ApiResultModel();

            Task t = Task.Run(async () =>
            {
                IsBusy = true;
                // The first request passes null as the second argument. The retry below passes 0.
                result = await _service.GetPurchaseBasesConditionAsync(_condition, null);
            });

            // The continuation can run on a pool thread, so every dialog goes through
            // CurrentDispatcher.Invoke, the dispatcher captured when this view model was built.
            Task.WhenAll(t).ContinueWith(resultTask => 
            {
                _purchaseCopyCommand?.RaiseCanExecuteChanged();
                
                if (resultTask.IsCompleted == true)
                {
                    // WhenAll(t) completes as faulted when the request task throws, so IsCompleted
                    // is always true here and IsFaulted marks the failure case.
                    if (resultTask.IsFaulted == true)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "購買情報基本検索処理失敗");
                        //ステータスコードが500番以上ならエラーなので以降は処理しない。
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });

                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });

                    }
                    else if (!"[]".Equals(result.ResponseBody))//データが取得が成功した場合
                    {
                        // When the server reports more rows than the search limit, the user is
                        // asked with Q0018, which shows the limit. For example, with a limit of
                        // 1000 and TotalCount 1500, answering No shows the first reply and sets
                        // the total to 1000. Any other answer sends a second request.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new[] { CommonUtility.GetSearchCountLimit().ToString() }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                            if (ret == DialogResult.No)
                            {
                                //検索データを再表示する
                                SetDspList(result);
                                // This runs after SetDspList, which set Totalw to the server's
                                // TotalCount, so the displayed total is capped to the limit.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                Task t2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    // The retry runs as its own task with its own continuation.
                                    // That continuation shows the rows or an error and clears
                                    // IsBusy itself.
                                    resultRetry = await _service.GetPurchaseBasesConditionAsync(_condition, 0);
                                });

                                Task.WhenAll(t2).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted == true)
                                    {
                                        if (resultTask2.IsFaulted == true)
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                                            });
                                        }
                                        else if (resultRetry.StatusCode >= 400)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                                            });
                                        }
                                        else
                                        {
                                            SetDspList(resultRetry);
                                        }
                                        IsBusy = false;
                                    }
                                });
                                // Returning here skips the IsBusy reset at the end, so the flag
                                // stays on until the retry's continuation clears it.
                                return;
                            }

                        }
                        else
                        {
                            SetDspList(result);
                        }
                    }
                    else
                    {
                        // An exact "[]" body is passed on as well. SetDspList shows the no-data
                        // message E0008 and empties the list.
                        SetDspList(result);
                    }
                    // Reached for every outcome of the first request, including the error
                    // branches, except the retry, which clears IsBusy itself.
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// Strong presence check of search
        /// </summary>
        /// <returns>true:valid, false:error</returns>
        private bool Validate_Search()
        {
            // Checks the typed condition fields and shows every problem in one dialog. It returns
            // true only when no message was collected. A null Condition throws instead of
            // returning.
            var msgList = new List<string>();

            if (Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // 購買No. Alphameric比較
            if (!string.IsNullOrEmpty(Condition.purchase_code) && !ValidationString.IsAlphaNumChar(Condition.purchase_code))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "購買No.", "半角英数字"));
            }

            // 物件名バイト数判定
            if (!string.IsNullOrEmpty(Condition.property_name) && Encoding.GetEncoding("Shift_JIS").GetByteCount(Condition.property_name) > 40)
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0045, "物件名", "1バイト", "40バイト"));
            }

            // 仕入先 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.supplier_cd) && !ValidationString.IsAlphaNumChar(Condition.supplier_cd))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "仕入先", "半角英数字"));
            }

            // 管理番号 半角英数字 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.purchase_manage_code) && !ValidationString.IsAlphaNumChar(Condition.purchase_manage_code))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "管理番号", "半角英数字"));
            }

            // 自社担当者 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.staff_cd) && !ValidationString.IsAlphaNumChar(Condition.staff_cd))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "自社担当者", "半角英数字"));
            }

            // 商品 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.product_cd) && !ValidationString.IsAlphaNumChar(Condition.product_cd))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "商品", "半角英数字"));
            }

            // 品番 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.product_cd_Like) && !ValidationString.IsAlphaNumChar(Condition.product_cd_Like.Replace(" ", "").Replace("　", "")))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "品番", "半角英数字"));
            }

            // 案件 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.project_code) && !ValidationString.IsAlphaNumChar(Condition.project_code))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "案件", "半角英数字"));
            }

            // 部門 Alphameric比較
            if (!string.IsNullOrEmpty(Condition.department_cd) && !ValidationString.IsAlphaNumChar(Condition.department_cd))
            {
                msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "部門", "半角英数字"));
            }
            if (msgList != null && msgList.Count() > 0)
            {
                ShowMessage.ShowMessages(msgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            // Callers can rely on the dialog having been shown whenever this returns false.
            return msgList.Count() == 0 ? true : false;
        }
        /// <summary>
        /// 検索しデータを設置していく処理
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // Turns one API reply into the grid list and the total count. Any exception, such as
            // malformed JSON, is logged, and because the assignment comes after deserializing, the
            // previous DspList stays.
            try
            {
                // Here the total still comes from the reply, so Totalw shows what the server
                // counted, usually 0, next to the empty list.
                if ("[]".Equals(result.ResponseBody))
                {
                    DspList = new List<t_purchase_bases>();
                    Totalw = result.TotalCount;
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0008);
                    });
                    return;
                }
                else
                {
                    // A new list replaces the old one, so the DspList setter always raises a
                    // change and the grid rebinds.
                    DspList = JsonConvert.DeserializeObject<List<t_purchase_bases>>(result.ResponseBody);
                    _openBaseCommand?.RaiseCanExecuteChanged();
                    _deleteCommand?.RaiseCanExecuteChanged();
                    _purchaseCopyCommand?.RaiseCanExecuteChanged();
                    // Each row gets a listener that re-queries the open-tab, open, delete and copy
                    // commands when its IsChecked changes. Ticking a single box is how those
                    // buttons become enabled.
                    if (DspList != null && DspList.Count() > 0)
                    {
                        foreach (var model in DspList)
                        {
                            var listener = new PropertyChangedEventListener(model);
                            // These handlers call the commands without null checks, so the
                            // commands must exist by the time a row's checkbox changes.
                            listener.RegisterHandler(() => model.IsChecked, (s, e) => { _OpenTabWinthParamCommand.RaiseCanExecuteChanged(); });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) => { _openBaseCommand.RaiseCanExecuteChanged(); });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) => { _deleteCommand.RaiseCanExecuteChanged(); });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) => { _purchaseCopyCommand.RaiseCanExecuteChanged(); });
                        }
                    }

                    // The total is the server's TotalCount, not DspList.Count. The two differ when
                    // the reply was capped by the search limit.
                    Totalw = result.TotalCount;
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }
        #endregion

        #region "集計項目取り崩しコマンド"
        /// <summary>
        /// 集計項目1取り崩しコマンド
        /// </summary>
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                // Each erase command is ignored while a request is running, so the condition is
                // not changed underneath an active search.
                return _eraseAggregate1Command ?? (_eraseAggregate1Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate1();
                    }
                }));
            }
        }

        /// <summary>
        /// 集計項目2取り崩しコマンド
        /// </summary>
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                return _eraseAggregate2Command ?? (_eraseAggregate2Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate2();
                    }
                }));
            }
        }

        /// <summary>
        /// 集計項目3取り崩しコマンド
        /// </summary>
        public ViewModelCommand EraseAggregate3Command
        {
            get
            {
                return _eraseAggregate3Command ?? (_eraseAggregate3Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate3();
                    }
                }));
            }
        }

        /// <summary>
        /// 集計項目4取り崩しコマンド
        /// </summary>
        public ViewModelCommand EraseAggregate4Command
        {
            get
            {
                return _eraseAggregate4Command ?? (_eraseAggregate4Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate4();
                    }
                }));
            }
        }

        /// <summary>
        /// 集計項目1取り崩し処理
        /// </summary>
        private void EraseAggregate1()
        {
            // Type 0 with an empty name is the same cleared state that SetSearchConditions
            // produces for an empty history slot.
            _condition.aggregate_type_1 = 0;
            _condition.aggregate_type_name_1 = string.Empty;
        }

        /// <summary>
        /// 集計項目2取り崩し処理
        /// </summary>
        private void EraseAggregate2()
        {
            // Same clearing rule as aggregate item 1, applied to the second slot.
            _condition.aggregate_type_2 = 0;
            _condition.aggregate_type_name_2 = string.Empty;
        }

        /// <summary>
        /// 集計項目3取り崩し処理
        /// </summary>
        private void EraseAggregate3()
        {
            // Same clearing rule as aggregate item 1, applied to the third slot.
            _condition.aggregate_type_3 = 0;
            _condition.aggregate_type_name_3 = string.Empty;
        }

        /// <summary>
        /// 集計項目4取り崩し処理
        /// </summary>
        private void EraseAggregate4()
        {
            // Same clearing rule as aggregate item 1, applied to the fourth slot.
            _condition.aggregate_type_4 = 0;
            _condition.aggregate_type_name_4 = string.Empty;
        }

        #endregion


        #region "全選択コマンド"

        /// <summary>
        /// Ticks every row. The method does nothing when the list is null or empty.
        /// </summary>
        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Select is lazy, so ToList is what actually runs the assignments. Each IsChecked
                // change also fires the row listeners set up in SetDspList.
                _dspList.Select(x => x.IsChecked = true).ToList();
                // This assigns the list it already holds, so the setter's reference check finds no
                // change.
                DspList = _dspList;
            }
        }

        #endregion

        #region "全解除コマンド"

        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // The mirror of CheckOn, except that the list is not reassigned. Command refresh
                // depends on the row listeners alone.
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        #endregion

        /// <summary>
        /// 結果一覧のリストDispList
        /// </summary>
        public List<t_purchase_bases> DspList
        {
            get { return _dspList; }
            // The setter compares references, so only a different list instance raises a change.
            // Changes to rows inside the same list do not.
            set
            {
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged(nameof(DspList));
                }
            }
        }

        /// <summary>
        /// 画面表示コントロール用に
        /// DataGridで;選択されたDataItem
        /// </summary>
        public t_purchase_bases SelectedRow
        {
            get
            {
                return _selectedRow;
            }
            // Reference comparison again: assigning the row that is already selected raises
            // nothing.
            set
            {
                if (_selectedRow != value)
                {
                    _selectedRow = value;
                    RaisePropertyChanged(nameof(SelectedRow));
                }
            }
        }

        #region 詳細ボタン
        /// <summary>
        /// isValidityControl comes from the base class and decides when the detail button is
        /// enabled.
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenDetailCommand
        {
            get
            {
                if (_OpenDetailCommand == null)
                {
                    _OpenDetailCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenDetail, isValidityControl);
                }
                return _OpenDetailCommand;
            }
        }
        /// <summary>
        /// 詳細ボタンクリック時の処理
        /// </summary>
        /// <param name="returnType"></param>
        public void OpenDetail(SystemSettingEnum.ReturnType returnType)
        {
            // Opens the detail screen for SelectedRow in a tab, with a busy indicator process
            // shown while the screen is built. The returnType argument is not read.
            if (IsBusy)
            {
                return;
            }
            //連打防止
            openParam = new OpenWindowParameter { id = null, windowName = detailWindowName };
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            if (_selectedRow != null)
            {
                //購買詳細開いているタブで宣言場合警告メッセージを表示
                if (checkSameTabExist(detailWindowName, _selectedRow.id))
                {
                    return;
                }
                if (checkSameTabExist(basesWindowName, _selectedRow.id))
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0021, new[] { "購買" });
                    return;
                }
            }

            //Windowを開く処理
            System.Diagnostics.Process BusyProcess = new System.Diagnostics.Process();
            bool isStartingExe = false;
            try
            {
                //非同期でbusyをつける
                try
                {
                    // The resource "Busy" names an executable in the application's base directory.
                    // If it cannot be found or started, the error is only logged and the detail
                    // screen still opens.
                    string exe = (string)System.Windows.Application.Current.TryFindResource("Busy");
                    BusyProcess.StartInfo.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe); ;
                    BusyProcess.StartInfo.UseShellExecute = true;
                    isStartingExe = BusyProcess.Start();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                }

                // Types are resolved from the window name. The ViewModel and Window classes must
                // follow the names PeldeRel.ViewModels.<name>ViewModel and
                // PeldeRel.Views.<name>Window.
                Type type = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel"); //11-3 ViewModelのインスタンス生成
                Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window"); //11-3 Windowのインスタンス生成
                // The argument order must match an F_2ViewModel constructor of (int, id, caller
                // name). With no selected row, reading id throws here, and the outer catch only
                // logs it.
                var param = new object[] { (int)ReturnType.ChangeAsModified, _selectedRow.id, myWindowName };
                var window = (F_2Window)Activator.CreateInstance(windowType);
                var data = (F_2ViewModel)Activator.CreateInstance(type, BindingFlags.CreateInstance, null, param, null);
                // A view model that reports IsInitialize false is dropped, and no tab is opened
                // for it.
                if (data.IsInitialize)
                {
                    window.DataContext = data;
                    OpenTabWithParam(openParam.windowName, window, false, _selectedRow.id, _selectedRow.purchase_name);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // The busy indicator stays for at least 500 ms on this thread and is then killed.
                // Errors from Kill, such as a process that has already exited, are ignored.
                if (isStartingExe)
                {
                    Thread.Sleep(500);

                    try
                    {
                        BusyProcess.Kill();
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        #region 電子決裁起票
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenElectronicCommand
        {
            get
            {
                if (_OpenElectronicCommand == null)
                {
                    _OpenElectronicCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenElectronic);
                }
                return _OpenElectronicCommand;
            }
        }
        /// <summary>
        /// 電子決裁起票ボタンクリック時の処理
        /// </summary>
        /// <param name="returnType"></param>
        public void OpenElectronic(SystemSettingEnum.ReturnType returnType)
        {
            // Opens the electronic approval screen for the selected purchase code. openParam's
            // name is changed in place, not replaced, so the shared parameter keeps "M_1"
            // afterwards.
            if (IsBusy)
            {
                return;
            }
            //連打防止
            try
            {
                openParam.windowName = "M_1";
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                Type type = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel"); //11-3 ViewModelのインスタンス生成
                Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window"); //11-3 Windowのインスタンス生成
                //電子決裁画面の場合は引数で承認番号を渡す
                var param = new object[] { M_1ViewModel.BudgetControl.Purchase, _selectedRow.purchase_code };
                var window = (M_1Window)Activator.CreateInstance(windowType);
                var data = Activator.CreateInstance(type, BindingFlags.CreateInstance, null, param, null);
                window.DataContext = data;
                OpenTabWithParam(openParam.windowName, window, true);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Opens the input screen either empty, for AddNew, or for SelectedRow. Nothing here
        /// catches exceptions, so reflection or cast failures reach the caller.
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            //連打防止
            openParam = new OpenWindowParameter { windowName = basesWindowName };
            {
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }
                // The duplicate check runs only for an existing row. It is the reverse of
                // OpenDetail: an open input tab means return quietly, while an open detail tab
                // shows I0021.
                if (SelectedRow != null && returnType != ReturnType.AddNew)
                {
                    //購買入力画面が存在していたら
                    if (checkSameTabExist(basesWindowName, SelectedRow?.id))
                    {
                        return;
                    }
                    if (checkSameTabExist(detailWindowName, SelectedRow?.id))
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0021, new[] { "購買" });
                        return;
                    }
                }

                Type type = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel"); //11-3 ViewModelのインスタンス生成
                Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window"); //11-3 Windowのインスタンス生成
                // The four arguments must match the F_1 view model constructor. For example,
                // Change with SelectedRow id 15 builds {1, 15, "F_3", null}. AddNew builds {0,
                // null, "F_3", null}.
                var param = new object[] { returnType == ReturnType.AddNew ? 0 : 1, returnType == ReturnType.AddNew ? null : SelectedRow?.id, myWindowName, null };
                var window = (F_1Window)Activator.CreateInstance(windowType);
                var data = Activator.CreateInstance(type, BindingFlags.CreateInstance, null, param, null);
                window.DataContext = data;
                // A null id, as with AddNew or a row without an id, opens an unnamed tab under
                // basesWindowName. Otherwise the tab is registered under referenceWindowName with
                // the record's id and name.
                if (param[1] == null)
                {
                    OpenTabWithParam(openParam.windowName, window, false);
                }
                else
                {
                    OpenTabWithParam(referenceWindowName, window, false, 
                        SelectedRow.id, SelectedRow.purchase_name);
                }
            }
        }

        #region 一覧を開くボタン
        /// <summary>
        /// 一覧を開くボタンコマンド
        /// </summary>
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                // Opens one input tab per ticked row by making each row SelectedRow in turn. Rows
                // that already have tabs are skipped by OpenNewParamTab's duplicate check.
                return _openBaseCommand ?? (_openBaseCommand = new ViewModelCommand(() =>
                {
                    foreach (var x in DspList.Where(x => x.IsChecked))
                    {
                        SelectedRow = x;
                        OpenNewParamTab(ReturnType.Change);
                    }
                }, IsCanExecuteOpenCheck));
            }
        }
        #endregion

        #region 削除ボタン
        /// <summary>
        /// 削除ボタンコマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // The checks run in order: busy, empty list, nothing ticked, then the confirmation
                // dialog. Only a Yes starts the deletion.
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    if (DspList == null || DspList.Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, "削除対象");
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, "削除対象");
                        return;
                    }
                    if (ShowMessage.OpenDeleteConfirmDialg("購買情報", true) == System.Windows.Forms.DialogResult.Yes)
                    {
                        DeleteList();
                    }
                }, () => 
                {
                    // Enablement needs at least one ticked row and the base class's control check.
                    return IsCanExecuteDeleteCheck() && IsCanControlCheck();
                }));
            }
        }

        /// <summary>
        /// 削除内容確認後の処理
        /// </summary>
        private void DeleteList()
        {
            // Sends the ids of the ticked rows to the delete API in one request on a background
            // task, then searches again on success. The outer catch covers only failures to start
            // the task.
            try
            {
                PurchaseBaseServices _service = new PurchaseBaseServices();
                _ = Task.Run(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // Rows without an id are sent as 0.
                        var delList = DspList.Where(x => x.IsChecked).Select(x => x.id ?? 0).ToList();

                        ApiResultModel result = await _service.DeletePurchaseBases(delList);
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "削除"));
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "削除"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowInfoMessages(PeldeRel.Enums.MessageInformation.I0001);
                            });
                            
                            SearchPurchaseList();
                        }
                    }
                    catch (Exception ex)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                        });
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                    // This runs after success, error replies and caught exceptions alike, so a
                    // failed delete does not leave the screen busy.
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }
        #endregion


        /// <summary>
        /// コピーボタン
        /// </summary>
        public ViewModelCommand PurchaseCopyCommand
        {
            get
            {
                // Copy needs exactly one ticked row. None shows E0003, and more than one shows
                // E0014, before the confirmation is shown.
                return _purchaseCopyCommand ?? (_purchaseCopyCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(myWindowName, "PurchaseCopy", this.FormTitle + "コピー");

                    if (IsBusy)
                    {
                        return;
                    }

                    if (DspList == null || DspList.Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0003, "コピー対象");
                        return;
                    }
                    
                    //選択行
                    if (DspList.Where(x => x.IsChecked).Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0003, "コピー対象");
                        return;
                    }

                    //2行以上選択しており
                    if (DspList.Where(x => x.IsChecked).Count() > 1)
                    {
                        ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0014);
                        return;
                    }

                    DialogResult ret = DialogResult.None;
                    // Invoke on the dispatcher's own thread runs the dialog at once, so ret is set
                    // before it is tested.
                    CurrentDispatcher.Invoke(() =>
                    {
                        ret = ShowMessage.ShowQuestionMessages(PeldeRel.Enums.MessageQuestion.Q0003, new[] { "選択された購買情報をコピーして、新規に購買", "作成" });
                    });

                    if (ret == DialogResult.Yes)
                    {
                        PurchaseCopy();
                    }
                }, () =>
                {
                    // IsCanExecuteCopyCheck already includes IsCanControlCheck, so the base
                    // control check runs twice per query with the same result.
                    return IsCanExecuteCopyCheck() && IsCanControlCheck();
                }));
            }
        }
        
        /// <summary>
        /// コピー内容確認後の処理
        /// </summary>
        private void PurchaseCopy()
        {
            // Copies the first ticked row on the server and then searches again. If no row is
            // ticked or its id is null, .Value throws, which shows E0070 and is logged.
            IsBusy = true;
            try
            {
                var id = DspList.Where(x => x.IsChecked).FirstOrDefault().id.Value;
                PurchaseBaseServices _service = new PurchaseBaseServices();
                ApiResultModel result = new ApiResultModel();

                var t = Task.Run(async () =>
                {
                    result = await _service.PostPurchaseCopyAsync(id);
                });

                Task.WhenAll(t).ContinueWith(resultTask =>
                {
                    if (resultTask.IsCompleted == true)
                    {
                        if (resultTask.IsFaulted == true)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                            });
                        }
                        else if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                            IsBusy = false;
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                            IsBusy = false;
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            });

                            SearchPurchaseList();
                        }
                        IsBusy = false;
                    }
                });

                // This waits only for the request task, not for the continuation, so the UI thread
                // is free again before the continuation's Dispatcher.Invoke calls need it. After
                // 20000 ms, WaitAll returns false, the method ends, and the continuation still
                // runs when the reply arrives.
                Task.WaitAll(new Task[] { t }, 20000);
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // IsBusy is cleared as soon as the wait ends, which can happen before the
                // continuation has shown its message or started the new search.
                IsBusy = false;
            }
        }


        /// <summary>
        /// Enabled only when exactly one row is ticked and its status lies between MIN_STATUS and
        /// MAX_STATUS inclusive, and the control check passes.
        /// </summary>
        private bool IsCanExecuteCopyCheck()
        {
            bool checkCanControl = IsCanControlCheck();
            return IsSearchCheck(4) && checkCanControl;
        }
        /// <summary>
        /// Delete needs at least one ticked row and a non-empty list.
        /// </summary>
        private bool IsCanExecuteDeleteCheck()
        {
            return IsSearchCheck(procFlag: 1);
        }
        /// <summary>
        /// For opening tabs, a non-empty list is enough, whatever is ticked.
        /// </summary>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            return IsSearchCheck(procFlag: 2);
        }
        private bool IsCanExecuteOpenCheck()
        {
            // The button is disabled for zero or more than ten ticked rows. For example, 11 ticked
            // rows disable it. With a null DspList, both comparisons are false, so this returns
            // true.
            if (DspList?.Where(x => x.IsChecked)?.Count() == 0 ||
                DspList?.Where(x => x.IsChecked)?.Count() > 10 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The setter raises a change only when the value actually changes.
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                if (_isEnabled_AddNew != value)
                {
                    _isEnabled_AddNew = value;
                    RaisePropertyChanged(nameof(IsEnabled_AddNew));
                }
            }
        }

        /// <summary>
        /// 説明：検索後、引数チェック用
        /// </summary>
        /// <param name="procFlag"></param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Shared by the CanExecute checks. A null or empty list gives false for every
            // procFlag, and any procFlag other than 1, 2 or 4 also gives false.
            var result = false;
            if (DspList == null || DspList.Count == 0)
            {
                return result;
            }

            var allCheckedCount = DspList.Where(x => x.IsChecked).Count();
            // 行数チェック（0行の場合はtrueを返す）
            switch (procFlag)
            {
                case 1:// 削除ボタン：一行以上
                    if (allCheckedCount > 0)
                    {
                        result = true;
                    }
                    break;
                case 2:// 
                    result = true;
                    break;
                case 4:// コピーボタン
                    if (allCheckedCount == 1)
                    {
                        // With exactly one ticked row, that row's status must fall within the
                        // enum's MIN_STATUS..MAX_STATUS range for the copy to be allowed.
                        if (DspList.Where(x => x.IsChecked
                                && x.status >= (byte)PurchaseSlipEnum.Status.MIN_STATUS
                                && x.status <= (byte)PurchaseSlipEnum.Status.MAX_STATUS).Count() == 1)
                        {
                            result = true;
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Passes straight to the base class's CloseClick.
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        /// <summary>
        /// The setter raises a change only when the value changes. LoadedCommand raises it again
        /// anyway.
        /// </summary>
        public bool IsDepartmentVisible
        {
            get { return _isDepartmentVisible; }
            set
            {
                if (_isDepartmentVisible != value)
                {
                    _isDepartmentVisible = value;
                    RaisePropertyChanged(nameof(IsDepartmentVisible));
                }
            }
        }

        /// <summary>
        /// The getter returns true only when the login-based flag and the option flag are both
        /// true. For example, a stored true with an option flag of false gives false.
        /// </summary>
        public bool IsPropertyVisible
        {
            get { return _isPropertyVisible && IsPropertyVisibleList; }
            set
            {
                if (_isPropertyVisible != value)
                {
                    _isPropertyVisible = value;
                    RaisePropertyChanged(nameof(IsPropertyVisible));
                }
            }
        }

        /// <summary>
        /// ステータスProperty
        /// </summary>
        public object StatusDataSource
        {
            get { return _statusDataSource; }
            // Reference comparison: a new dictionary instance always raises a change.
            set
            {
                if (_statusDataSource != value)
                {
                    _statusDataSource = value;
                    RaisePropertyChanged(nameof(StatusDataSource));
                }
            }
        }

        /// <summary>
        /// ステータスSelect Property
        /// </summary>
        public object SelectedStatus
        {
            get { return _selectedStatus; }
            // The setter compares boxed objects by reference, so each new KeyValuePair counts as a
            // change. status is reset to 0 first, so an unusable value leaves status 0.
            set
            {
                if (_selectedStatus != value)
                {
                    _selectedStatus = value;
                    _condition.status = 0;
                    if (value != null)
                    {
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int valint = 0;
                                // A pair key is parsed as an int and cast to byte in an unchecked
                                // context. For example, "3" gives 3, "300" wraps to 44, and an
                                // empty or non-numeric key leaves status 0.
                                if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out valint))
                                {
                                    _condition.status = (byte)valint;
                                }
                            }
                        }
                        else
                        {
                            // Any other value is matched by display text, and the first match is
                            // used. If nothing matches, the default pair with a null key is used,
                            // so status becomes 0 and the stored selection becomes a pair of
                            // nulls.
                            var result = ((IDictionary<string, string>)StatusDataSource)
                                     .Where(x => x.Value.Equals(value.ToString()));

                            if (result != null)
                            {
                                var dictionary = result.FirstOrDefault();
                                _condition.status = byte.Parse(string.IsNullOrEmpty(dictionary.Key) ? "0" : dictionary.Key);
                                _selectedStatus = new KeyValuePair<string, string>(dictionary.Key, dictionary.Value);
                            }

                        }
                    }
                    RaisePropertyChanged(nameof(SelectedStatus));
                }
            }
        }

        /// <summary>
        /// 集計項目名
        /// </summary>
        public string[] SlipHeaderAggregateTitle
        {
            get
            {
                return _slipHeaderAggregateTitle;
            }
            // Reference comparison only: writes into the existing array do not raise this change.
            // LoadedCommand raises it explicitly.
            set
            {
                if (_slipHeaderAggregateTitle != value)
                {
                    _slipHeaderAggregateTitle = value;
                    RaisePropertyChanged(nameof(SlipHeaderAggregateTitle));
                }
            }
        }

        /// <summary>
        /// 検索条件プロパティ
        /// </summary>
        public t_purchase_basesCondition Condition
        {
            get
            {
                return _condition;
            }
            // A new condition object raises a change and becomes the object every search, erase
            // and history method works on.
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged(nameof(Condition));
                }
            }
        }

        /// <summary>
        /// 検索条件折り畳みチェックボックスのバインディングプロパティ
        /// </summary>
        public bool PurchaseSearchExpanded_IsChecked
        {
            get => _purchaseSearchExpanded_IsChecked;
            // Every assignment writes the settings file, even when the value has not changed.
            set
            {
                _purchaseSearchExpanded_IsChecked = value;
                Save_PurchaseSearchExpand();
                RaisePropertyChanged(nameof(PurchaseSearchExpanded_IsChecked));
            }
        }

        #region 帳票ボタンコマンド

        /// <summary>
        /// Read-only names shown on the report buttons, taken from the constants above.
        /// </summary>
        public string ReportList1Name { get { return _reportList1Name; } }
        public string ReportList2Name { get { return _reportList2Name; } }
        public string ReportList3Name { get { return _reportList3Name; } }
        public string ReportList4Name { get { return _reportList4Name; } }
        public string Report1Name { get { return _report1Name; } }
        public string Report2Name { get { return _report2Name; } }
        public string Report3Name { get { return _report3Name; } }
        public string Report4Name { get { return _report4Name; } }

        /// <summary>
        /// Each list-report command passes its fixed mode number, 1 to 4, to ReportListClick.
        /// </summary>
        public ViewModelCommand ReportList1Command
        {
            get
            {
                return _reportList1Command ?? (_reportList1Command = new ViewModelCommand(() =>
                {
                    ReportListClick(1);
                }));
            }
        }

        public ViewModelCommand ReportList2Command
        {
            get
            {
                return _reportList2Command ?? (_reportList2Command = new ViewModelCommand(() =>
                {
                    ReportListClick(2);
                }));
            }
        }

        public ViewModelCommand ReportList3Command
        {
            get
            {
                return _reportList3Command ?? (_reportList3Command = new ViewModelCommand(() =>
                {
                    ReportListClick(3);
                }));
            }
        }

        public ViewModelCommand ReportList4Command
        {
            get
            {
                return _reportList4Command ?? (_reportList4Command = new ViewModelCommand(() =>
                {
                    ReportListClick(4);
                }));
            }
        }

        /// <summary>
        /// Each slip-report command passes its fixed mode number, 1 to 4, to ReportClick.
        /// </summary>
        public ViewModelCommand Report1Command
        {
            get
            {
                return _report1Command ?? (_report1Command = new ViewModelCommand(() =>
                {
                    ReportClick(1);
                }));
            }
        }

        public ViewModelCommand Report2Command
        {
            get
            {
                return _report2Command ?? (_report2Command = new ViewModelCommand(() =>
                {
                    ReportClick(2);
                }));
            }
        }

        public ViewModelCommand Report3Command
        {
            get
            {
                return _report3Command ?? (_report3Command = new ViewModelCommand(() =>
                {
                    ReportClick(3);
                }));
            }
        }

        public ViewModelCommand Report4Command
        {
            get
            {
                return _report4Command ?? (_report4Command = new ViewModelCommand(() =>
                {
                    ReportClick(4);
                }));
            }
        }

        /// <summary>
        /// 帳票一覧ボタンクリック時の処理
        /// </summary>
        public void ReportListClick(int mode)
        {
            // Opens a report tab with a new report view model. Modes 2 and 4 pass the ticked rows
            // as (id, purchase_code) pairs in FilteredList. Modes 1 and 3 pass no row filter. Any
            // other mode shows a plain "error" message.
            List<string> errList = new List<string>();
            switch (mode)
            {
                case 1://発注チェックリスト
                    OUT_I_3WindowViewModel I_3dataContext = new OUT_I_3WindowViewModel();
                    OpenTabWithViewModel<OUT_I_3WindowViewModel>("OUT_I_3", I_3dataContext);
                    break;
                case 2://発注一覧表
                    OUT_I_4WindowViewModel I_4dataContext = new OUT_I_4WindowViewModel();
                    I_4dataContext.Condition.FilteredList = DspList.Where(w => w.IsChecked == true).
                        Select(s => (s.id, s.purchase_code)).ToList();
                    OpenTabWithViewModel<OUT_I_4WindowViewModel>("OUT_I_4", I_4dataContext);
                    break;
                case 3://仕入チェックリスト
                    OUT_J_1WindowViewModel J_1dataContext = new OUT_J_1WindowViewModel();
                    OpenTabWithViewModel<OUT_J_1WindowViewModel>("OUT_J_1", J_1dataContext);
                    break;
                case 4://仕入一覧表
                    OUT_J_3WindowViewModel J_3dataContext = new OUT_J_3WindowViewModel();
                    J_3dataContext.Condition.FilteredList = DspList.Where(w => w.IsChecked == true).
                        Select(s => (s.id, s.purchase_code)).ToList();
                    OpenTabWithViewModel<OUT_J_3WindowViewModel>("OUT_J_3", J_3dataContext);
                    break;
                default:
                    errList.Add("error");
                    ShowMessage.ShowMessages(errList, MessageBoxButtons.OK
                    , MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    break;
            }
            return;
        }

        /// <summary>
        /// Builds a preview for the ticked rows. With no ticked row, E0013 is shown and nothing
        /// else happens. Casting id to int throws if a ticked row has a null id.
        /// </summary>
        public void ReportClick(int mode)
        {
            var ids = DspList.Where(w => w.IsChecked == true).Select(s => (int)s.id).ToList();
            if (!ids.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0013);
                return;
            }

            Z_6_1ViewModel vm = null;

            //選択された中の最初の要素の品名をコピーする
            var productName = DspList.Where(w => w.IsChecked == true).
            Select(s => s.purchase_name).First();

            //帳票出力（タブ出力0.4）
            List<string> errList = new List<string>();
            switch (mode)
            {
                case 1://発注書（購買）
                    if (ids.Count == 1)
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.I_1PurchaseOrderReport, productName, ids);
                    }
                    else
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.I_1PurchaseOrderReport, ids, this);
                    }
                    // ReturnModel is read right after Raise, so this code relies on the view
                    // handling the preview message before Raise returns. A ReturnCode of 5 opens
                    // the Z_6_2 tab with the same report view model.
                    Messenger.Raise(new TransitionMessage(vm, "PreviewCommand"));
                    if (vm.ReturnModel.ReturnCode == 5)
                    {
                        var window = new Z_6_2Window { DataContext = new Z_6_2ViewModel(vm) };
                        OpenTabWithParam("Z_6_2", window, false);
                    }
                    break;
                case 2://作業指示書（購買）
                    if (ids.Count == 1)
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.I_2WorkingDirectionsReport, productName, ids);
                    }
                    else
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.I_2WorkingDirectionsReport, ids, this);
                    }
                    Messenger.Raise(new TransitionMessage(vm, "PreviewCommand"));
                    if (vm.ReturnModel.ReturnCode == 5)
                    {
                        var window = new Z_6_2Window { DataContext = new Z_6_2ViewModel(vm) };
                        OpenTabWithParam("Z_6_2", window, false);
                    }
                    break;
                case 3://仕入書
                    if (ids.Count == 1)
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.J_2PurchaseReport, productName, ids);
                    }
                    else
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.J_2PurchaseReport, ids, this);
                    }
                    Messenger.Raise(new TransitionMessage(vm, "PreviewCommand"));
                    if (vm.ReturnModel.ReturnCode == 5)
                    {
                        var window = new Z_6_2Window { DataContext = new Z_6_2ViewModel(vm) };
                        OpenTabWithParam("Z_6_2", window, false);
                    }
                    break;
                case 4://送付状
                    if (ids.Count == 1)
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.K_1SubmissionLetterReport, productName, ids);
                    }
                    else
                    {
                        vm = new Z_6_1ViewModel(ReportTypes.K_1SubmissionLetterReport, ids, this);
                    }
                    Messenger.Raise(new TransitionMessage(vm, "PreviewCommand"));
                    if (vm.ReturnModel.ReturnCode == 5)
                    {
                        var window = new Z_6_2Window { DataContext = new Z_6_2ViewModel(vm) };
                        OpenTabWithParam("Z_6_2", window, false);
                    }
                    break;
                default:
                    errList.Add("error");
                    ShowMessage.ShowMessages(errList, MessageBoxButtons.OK
                    , MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    break;
            }

            return;
        }
        #endregion

        /// <summary>
        /// アプリケーションの設定に基づいて決定される発注No.VISIBILITYフラグ
        /// </summary>
        public bool IsPurchaseNameVisible
        {
            get
            {
                // Like the other display flags below, this reads the current LoginInfo on each
                // get. No change notification is raised for it. A missing option setting or a null
                // flag gives false.
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_purchase_name_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_purchase_name_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される物件名VISIBILITYフラグ
        /// </summary>
        bool IsPropertyVisibleList
        {
            // A private getter that IsPropertyVisible ANDs with its own backing field.
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_property_name_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_property_name_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される管理番号VISIBILITYフラグ
        /// </summary>
        public bool IsPurchaseManageCodeVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_purchase_manage_code_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_purchase_manage_code_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される仕入先VISIBILITYフラグ
        /// </summary>
        public bool IsSupplierCodeVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_supplier_code_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_supplier_code_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される仕入先名VISIBILITYフラグ
        /// </summary>
        public bool IsSupplierNameVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_supplier_name_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_supplier_name_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される自社担当者VISIBILITYフラグ
        /// </summary>
        public bool IsOwnStaffNameVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_own_staff_name_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_own_staff_name_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定されるステータスVISIBILITYフラグ
        /// </summary>
        public bool IsStatusVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_status_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_status_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される発注合計VISIBILITYフラグ
        /// </summary>
        public bool IsOrderStatusVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_order_status_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_order_status_display_flag;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Follows the same rule as the other option flags: false unless LoginInfo, its option
        /// setting and the flag are all present and the flag is true.
        /// </summary>
        public bool IsOrderTotalAmountVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_order_total_amount_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_order_total_amount_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定される仕入合計VISIBILITYフラグ
        /// </summary>
        public bool IsPurchaseTotalAmountVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_purchase_total_amount_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_purchase_total_amount_display_flag;
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーションの設定に基づいて決定されるステータス日VISIBILITYフラグ
        /// </summary>
        public bool IsStatusDateVisible
        {
            get
            {
                var lg = PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users;
                if (lg != null)
                {
                    return lg.m_option_setting?.purchaselist_status_date_display_flag == null ? false : (bool)lg.m_option_setting.purchaselist_status_date_display_flag;
                }
                return false;
            }
        }

        //XML
        public void Save_PurchaseSearchExpand()
        {
            // Writes the expand state and saves the whole configuration immediately.
            SettingManager.Config.PurchaseSearchExpand.PurchaseSearchExpanded_IsChecked = PurchaseSearchExpanded_IsChecked;
            SettingManager.Save();
        }

        /// <summary>
        /// 前回終了時ステータスステータスを保存
        /// </summary>
        public void Save_PurchaseSearchStatus()
        {
            // Saves the five status checkboxes. LoadContent reads them back when a screen opens
            // with a default condition, and SearchCommand calls this before each search.
            SettingManager.Config.PurchaseStatusChecked.Order_IsChecked = Condition.order_status;
            SettingManager.Config.PurchaseStatusChecked.OrderCompleted_IsChecked = Condition.ordersCompleted_status;
            SettingManager.Config.PurchaseStatusChecked.Purchase_IsChecked = Condition.purchase_status;
            SettingManager.Config.PurchaseStatusChecked.OrderDiscard_IsChecked = Condition.orderDiscard_status;
            SettingManager.Config.PurchaseStatusChecked.PaymentClosed_IsChecked = Condition.paymentClosed_status;
            SettingManager.Save();
        }

        private Visibility _report2Visibility;
        /// <summary>
        /// The setter always raises, even for an unchanged value.
        /// </summary>
        public Visibility Report2Visibility
        {
            get { return _report2Visibility; }
            set
            {
                _report2Visibility = value;
                RaisePropertyChanged(nameof(Report2Visibility));
            }
        }

        private void UpdateReport2Visibility()
        {
            // The second slip report is collapsed in all-industry mode and visible otherwise. It
            // is set once, during Initialize.
            Report2Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible;
            
        }
    }
}
