/*
 * Drives a deposit search-and-list screen. It builds one deposit search condition, sends it to a
 * deposit service, shows the returned rows, and lets the user delete, open or print the checked
 * rows. Built plainly, it restores a saved search condition and fills in the own-company staff
 * from the login user. Built with caller parameters, it fixes the project and supplier, and for
 * deposit type 1 it also fixes the deposit flags. Screens it opens pass results back through keys
 * in PeldeRelWindow.CurrentProperties, which LoadedCommand reads and removes; this screen passes
 * its own close code back under a single key. Service calls run on pool tasks, and their
 * continuations show messages through the dispatcher captured in the constructor and clear IsBusy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Relies on ViewModelBase for IsBusy, saved search conditions, tab opening and the base clear
    /// dialog. The overrides here supply this screen's window name, search type, saved-condition
    /// slot mapping, search and check-all behaviour.
    /// </summary>
    public class E_5_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// プロパティ
        /// </summary>
        private t_depositsCondition _condition;
        /// <summary>
        /// Rows from the last search. DataList replaces this list as a whole and never appends to
        /// it, and each row's IsChecked flag decides whether delete, open and report 1 act on that
        /// row.
        /// </summary>
        private List<t_deposits> _list;
        /// <summary>
        /// Row used by the change path of OpenNewParamTab. It is set either from the grid's current
        /// record or from the first checked row by OpenBaseCommand.
        /// </summary>
        private t_deposits _selected;
        /// <summary>
        /// Holds the grid record last made current. The CurrentRow setter casts whatever is stored
        /// here to an Infragistics DataRecord.
        /// </summary>
        public object _currentRow = null;
        /// <summary>
        /// バインディングプロパティ
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// Each command field stays null until its bound property getter first runs. Code that
        /// calls RaiseCanExecuteChanged on _deleteCommand or _openBaseCommand relies on the view
        /// having bound those commands first.
        /// </summary>
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _deleteCommand;

        private ViewModelCommand _openBaseCommand;
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// These three commands call ReportListClick with modes 1, 2 and 3 respectively.
        /// </summary>
        private ViewModelCommand _reportList1Command;
        private ViewModelCommand _reportList2Command;
        private ViewModelCommand _reportList3Command;

        /// <summary>
        /// Returned by WindowName, used as the operation-log key, passed as the caller name to the
        /// screens this one opens, and used as the prefix of the "E_5_1|…" return keys read in
        /// LoadedCommand.
        /// </summary>
        private const string _myWindowName = "E_5_1";		// 自画面
        /// <summary>
        /// Resolved by reflection into PeldeRel.ViewModels.E_4_2ViewModel and
        /// PeldeRel.Views.E_4_2Window, so this text must match those type names exactly.
        /// </summary>
        private const string _nextWindowName = "E_4_2";		// 呼出先OPEN画面

        // 帳票種別名
        private const string _reportList1Name = "入金一覧表";
        private const string _reportList2Name = "入金チェックリスト";
        private const string _reportList3Name = "入金割振表";

        /// <summary>
        /// Caller-supplied values kept by the parameterised path. clearInputFieldAsync looks the
        /// project and supplier up again from these codes. A deposit type of 1 switches
        /// LoadedCommand and OpenNewParamTab to their deposit-handling branches.
        /// </summary>
        private string _prm_t_project_base_code;
        private int? _prm_deposit_type;
        private string _prm_m_supplier_code;
        /// <summary>
        /// Display code and name for the project and the supplier, held outside the condition
        /// object. They are saved into slots 7/8 and 15/16 so that a restored condition can show
        /// them without a lookup.
        /// </summary>
        private string _t_project_base_project_code;
        private string _t_project_base_project_name;
        private string _m_supplier_code;
        private string _m_supplier_name;
        /// <summary>
        /// Set false only when the parameterised constructor receives a non-zero project id.
        /// Clearing then keeps the project and supplier instead of blanking them, and
        /// ClearClickAsync ignores those fields.
        /// </summary>
        private bool _projectCodeEnabled;                   // 工事IDNによる検索可（検索ボックス）
        /// <summary>
        /// Set false only when the parameterised constructor receives deposit type 1. CloseCommand
        /// and DeleteList then write return code 9 for the caller, and clearing re-applies the
        /// fixed deposit flags.
        /// </summary>
        private bool _depositTypeAdvanceReceivedEnabled;    // 預り金(true:預り金、false:入金)
        /// <summary>
        /// Starts true. Initialize replaces it with the user's permission, but the parameterised
        /// constructor never calls Initialize, so on that path it stays true.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        /// <summary>
        /// Left false on the parameterised path; only the plain constructor sets it to true.
        /// </summary>
        private bool _isEnabled_Print;

        /// <summary>
        /// 自画面WindowNameを返す
        /// </summary>
        public override string WindowName
        {
            get
            {
                // The same name is passed to opened screens as their caller, so their return keys
                // begin with it.
                return _myWindowName;
            }
        }

        protected override OtherMasterEnums.SearchType SearchType
        {
            get
            {
                // Tells the base class which kind of saved search conditions belongs to this
                // screen.
                return OtherMasterEnums.SearchType.Deposits;
            }
        }

        /// <summary>
        /// An EventDeliveryModel built from two text fragments for the clear action, exposed for
        /// binding.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public E_5_1ViewModel()
        {
            // Captured so that continuations running on pool threads can show message boxes
            // through Invoke. This only works if the view model is constructed on the UI thread.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 初期化
            _condition = new t_depositsCondition();

            // A standalone list screen allows printing.
            _isEnabled_Print = true;
            // Initialize restores the saved condition and fills the staff in the background.
            Initialize();
        }

        /// <summary>
        /// コンストラクタ(OPEN（子画面リサイズ）)
        /// </summary>
        public E_5_1ViewModel(int? depositType, string projectCode, string supplierCode, int projectId, string projectName)
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 初期化
            _condition = new t_depositsCondition();

            // Printing stays off and both enable flags start true; InitializeAsync may turn them
            // off.
            _isEnabled_Print = false;
            _projectCodeEnabled = true;
            _depositTypeAdvanceReceivedEnabled = true;
            // InitializeAsync is async void and is not awaited, so the constructor returns before
            // any supplier lookup has finished. Initialize is not called on this path, so no saved
            // search condition is restored.
            InitializeAsync(depositType, projectCode, supplierCode, projectId, projectName);
        }

        public override void Initialize()
        {
            // Not awaited, so the read-only check runs on a pool thread alongside the rest of this
            // method.
            Task.Run(() =>
            {
                // 読取専用で開いたかチェック
                AfterOpenReadOnlyCheck("削除");
            });

            // Whether the add-new button is enabled follows the user's payment add permission.
            IsEnabled_AddNew = ControlAuthority.IsNewDataPayment;

            IsBusy = true;
            // The saved-condition selection and list are reset before the background restore fills
            // them.
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();
            prm_deposit_type = null;
            prm_t_project_base_code = null;
            prm_m_supplier_code = null;
            // Both enable flags are set true in plain mode, so every condition field is editable
            // and counts toward ClearClickAsync.
            ProjectCodeEnabled = true;
            DepositTypeAdvanceReceivedEnabled = true;

            _list = new List<t_deposits>();
            // Requires a LoginInfo entry holding m_login_users. FirstOrDefault()?. leaves the
            // staff id null when the user has no connections, and GetMOwnCompanyStaffDetail then
            // returns early.
            var res = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            _condition.m_own_company_staff_id = res.m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id;
            IsBusy = true;
            // The restore and the staff lookup share one task, in that order, so the lookup reads
            // the staff id that _condition holds after the restore has run.
            Task supplierTask = Task.Run(() =>
            {
                //検索条件復元
                SearchCondition();

                //自社担当詳細情報取得処理（非同期）
                this.GetMOwnCompanyStaffDetail();
            });

            // ContinueWith runs however the task ends, so IsBusy is cleared even when the restore
            // or the lookup throws.
            Task.WhenAll(supplierTask)
            .ContinueWith(taskResult =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// 初期表示(OPEN（子画面リサイズ）)
        /// </summary>
        /// <param name="depositType">デフォルト入金区分</param>
        /// <param name="projectCode">工事ＩＤ</param>
        /// <param name="supplierCode">仕入先ＣＤ</param>
        public async void InitializeAsync(int? depositType, string projectCode, string supplierCode, int projectId, string projectName)
        {
            // Sets the caller parameters and, when a project is given, locks the project and looks
            // up the supplier. The staff lookup runs last.
            IsBusy = true;

            // Kept so that clearing, LoadedCommand and OpenNewParamTab can use the caller's values
            // later.
            prm_deposit_type = depositType;
            prm_t_project_base_code = projectCode;
            prm_m_supplier_code = supplierCode;

            // A project id of 0 means no project was passed; the project, the supplier and
            // ProjectCodeEnabled are then left as they are.
            if (projectId != 0)
            {
                CommonUtility util = new CommonUtility();

                // 工事ID
                Condition.t_project_base_id = projectId;
                // 工事ID(申請画面でセットされた値)
                t_project_base_project_code = projectCode;
                t_project_base_project_name = projectName;
                // Locks the project search box to the value the caller passed.
                ProjectCodeEnabled = false;

                // 仕入先ＣＤ
                if (!string.IsNullOrEmpty(supplierCode))
                {
                    // The rest of this method, including the staff lookup and clearing IsBusy,
                    // resumes only after this await, which is after the constructor has already
                    // returned.
                    var suppliers = await util.GetSuppliersByCodeAsync(supplierCode, 1);

                    // If no supplier is found, the supplier id and the display fields stay unset.
                    if (suppliers != null)
                    {
                        Condition.m_supplier_id = suppliers.id;
                        m_supplier_code = suppliers.supplier_cd;
                        m_supplier_name = suppliers.supplier_name;
                    }
                }
            }

            // 入金先以外ボタン表示
            if (depositType == 1)
            {
                // Deposit type 1 locks the deposit type checkboxes. It forces on both the
                // advance-received and individual-method flags, the same pair that
                // clearInputFieldAsync re-applies.
                DepositTypeAdvanceReceivedEnabled = false;
                // 入金（非預り金、個別入金）
                Condition.deposit_type_advance_received = true; // 預り金
                Condition.deposit_method_individual = true;     // 個別（入金区分）
            }


            // Assigns the field directly, so no DataList change notification is raised here.
            _list = new List<t_deposits>();
            var res = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // The login user's first staff connection becomes the default own-company staff
            // filter.
            _condition.m_own_company_staff_id = res.m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id;

            //自社担当詳細情報取得処理（非同期）
            this.GetMOwnCompanyStaffDetail();

            // Cleared only after the staff lookup, which blocks, has returned.
            IsBusy = false;
        }

        /// <summary>
        /// 自社担当詳細情報取得処理（非同期）
        /// </summary>
        public void GetMOwnCompanyStaffDetail()
        {
            // 自社担当設定のチェック
            if ((_condition.m_own_company_staff_id ?? 0) == 0)
            {
                // 処理を抜ける
                return;
            }

            // Returns early when the staff id is null or 0. Otherwise it fetches that staff member
            // and copies its id, code and name into _condition.
            OwnCompanyStaffServices services = new OwnCompanyStaffServices();

            ApiResultModel result = new ApiResultModel();
            try
            {
                // Blocks the calling thread for up to 20 seconds. On a timeout the code carries on
                // with whatever result holds at that moment. A faulted task makes WaitAll throw,
                // which lands in the catch below. Initialize calls this method on a pool thread;
                // InitializeAsync calls it on whichever thread it is running on.
                Task task = Task.Run(async () => { result = await services.GetOwnCompanyStaffsByIdAsync(_condition.m_own_company_staff_id ?? 0); });
                Task.WaitAll(new[] { task }
                    , System.TimeSpan.FromMilliseconds(20000));

                // Any status of 500 or above shows the search error plus the server text. Statuses
                // from 400 to 499 put the status code into the message instead. Anything below 400
                // is treated as success.
                if (result.StatusCode >= 500)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    errMsgList.Add(result.ErrorMessage);
                    // May run on a pool thread, so the message box goes through the captured
                    // dispatcher.
                    CurrentDispatcher.Invoke(() =>
                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                }
                else if (result.StatusCode >= 400)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString()));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        errMsgList.Add(result.ErrorMessage);
                    }
                    else
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                    }
                    CurrentDispatcher.Invoke(() =>
                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                }
                else
                {
                    // An empty or "null" body deserializes to null, and the staff filter is then
                    // cleared completely.
                    var responceList = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);

                    if (responceList == null)
                    {
                        // 自社担当
                        _condition.m_own_company_staff_id = null;
                        _condition.m_own_company_staff_cd = null;
                        _condition.m_own_company_staff_name = null;
                    }
                    else
                    {
                        // 自社担当
                        _condition.m_own_company_staff_id = responceList.id;
                        _condition.m_own_company_staff_cd = responceList.staff_cd;
                        _condition.m_own_company_staff_name = responceList.staff_name;
                    }

                    // フラグをFalseにして初期化データとみなす
                    _condition.IsChanged = false;
                }
            }
            catch
            {
                // This branch shows the message directly, without going through the dispatcher.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
            }
        }

        /// <summary>
        /// 検索条件ファイル保存時のデータ格納(派生先で実装)
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // 指定したデータで、t_search_conditions 作成
            // インスタンス作成して返却
            t_search_conditions normalCondition = new t_search_conditions();

            // The slots are strings: dates as yyyy/MM/dd, flags as "True"/"False" through
            // ToString, and ids as decimal text or null. SetSearchConditions reads back the same
            // slot numbers, so each slot number must stay paired between the two methods.
            normalCondition.search_type = 13;
            normalCondition.search_name = this.ConditionName;
            normalCondition.value1 = _condition.deposit_code;
            normalCondition.value2 = _condition.deposit_date_from?.ToString("yyyy/MM/dd") ?? null;
            normalCondition.value3 = _condition.deposit_date_to?.ToString("yyyy/MM/dd") ?? null;
            normalCondition.value4 = _condition.deposit_method_individual.ToString();
            normalCondition.value5 = _condition.deposit_method_bulk.ToString();
            // For example, a project id of 42 is stored as "42", and no project is stored as null.
            normalCondition.value6 = _condition.t_project_base_id != null ? _condition.t_project_base_id.ToString() : null;
            // The display code and name are stored beside the id so that a restored condition can
            // show them without calling the service.
            normalCondition.value7 = t_project_base_project_code;
            normalCondition.value8 = t_project_base_project_name;
            normalCondition.value9 = _condition.m_own_company_staff_id != null ? _condition.m_own_company_staff_id.ToString() : null;
            normalCondition.value10 = _condition.m_own_company_staff_cd;
            normalCondition.value11 = _condition.m_own_company_staff_name;
            normalCondition.value12 = _condition.deposit_type_sales.ToString();
            normalCondition.value13 = _condition.deposit_type_advance_received.ToString();
            normalCondition.value14 = _condition.m_supplier_id != null ? _condition.m_supplier_id.ToString() : null;
            normalCondition.value15 = m_supplier_code;
            normalCondition.value16 = m_supplier_name;
            // Slot 17 is the last one used; the restore reads slots 1 to 17 to match.
            normalCondition.value17 = _condition.allocation_remains.ToString();

            return normalCondition;
        }

        /// <summary>
        /// 検索条件復元時のデータ格納(派生先で実装)
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // Restores only a non-null entry that has a name; otherwise the current condition is
            // left untouched.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                // Null text slots come back as empty strings, not null.
                _condition.deposit_code = value.value1 ?? string.Empty;
                _condition.deposit_date_from = null;
                if (value.value2 != null) {
                    // DateTime.Parse throws on text that is not a date, so every date slot must
                    // hold parseable text.
                    _condition.deposit_date_from = (DateTime.Parse(value.value2));
                }
                _condition.deposit_date_to = null;
                if (value.value3 != null)
                {
                    _condition.deposit_date_to = (DateTime.Parse(value.value3));
                }
                // A missing flag slot leaves the current flag as it is, while a missing id slot
                // resets the id to null. For example, value4 "True" gives bool.Parse true and
                // turns the individual method on.
                if(value.value4 != null) {
                    _condition.deposit_method_individual = bool.Parse(value.value4);
                }
                if (value.value5 != null)
                {
                    _condition.deposit_method_bulk = bool.Parse(value.value5);
                }
                _condition.t_project_base_id = null;
                if (value.value6 != null)
                {
                    // For example, "42" becomes project id 42; text that is not a number throws
                    // here.
                    _condition.t_project_base_id = int.Parse(value.value6);
                }
                t_project_base_project_code = value.value7 ?? string.Empty;
                t_project_base_project_name = value.value8 ?? string.Empty;
                _condition.m_own_company_staff_id = null;
                if (value.value9 != null)
                {
                    _condition.m_own_company_staff_id = int.Parse(value.value9);
                }
                _condition.m_own_company_staff_cd = value.value10 ?? string.Empty;
                _condition.m_own_company_staff_name = value.value11 ?? string.Empty;
                if(value.value12 != null)
                {
                    _condition.deposit_type_sales = bool.Parse(value.value12);
                }
                if(value.value13 != null)
                {
                    _condition.deposit_type_advance_received = bool.Parse(value.value13);
                }
                _condition.m_supplier_id = null;
                if (value.value14 != null)
                {
                    _condition.m_supplier_id = int.Parse(value.value14);
                }
                // Supplier display values are restored as saved and are not checked against the
                // supplier id.
                m_supplier_code = value.value15 ?? string.Empty;
                m_supplier_name = value.value16 ?? string.Empty;
                if(value.value17 != null)
                {
                    _condition.allocation_remains = bool.Parse(value.value17);
                }
            }
        }

        /// <summary>
        /// Reads the return entries that other screens left in CurrentProperties. The keys are
        /// checked in a fixed order; for each entry the code acts on the return code and then
        /// removes the key. Nothing happens while a search or delete is in progress.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // 処理中
                        if (IsBusy)
                            return;

                        string returnKey;
                        CommonPageDataCollection returnParam;
                        int? returnCode, processFlag;

                        // E_4_1(行IDあり)
                        returnKey = "E_4_1|E_4_2";
                        // This is the key for the detail screen E_4_2 when it was opened from
                        // E_4_1.
                        returnParam = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                        if (returnParam != null)
                        {
                            returnCode = returnParam.ReturnCode;
                            processFlag = returnParam.ProcessingFlag;

                            // An entry without a return code is simply removed.
                            if (returnCode.HasValue)
                            {
                                switch (returnCode.Value)
                                {
                                    // 1分割 登録、変更
                                    // 3紐付け登録、変更
                                    case 1:
                                    // Codes 1 and 3 mean data was saved, so the list is searched
                                    // again.
                                    case 3:
                                        this.SearchList();
                                        break;
                                    // 9 閉じる
                                    case 9:
                                        // Code 9 returns at once, before Remove, so this key and
                                        // every later key stay in place for a later load.
                                        return;
                                    default:
                                        break;
                                }
                            }
                            PeldeRelWindow.CurrentProperties.Remove(returnKey);
                        }

                        // E_2(預り金)/E_3(入金)
                        returnKey = "E_2|E_3_1";
                        // Return entry from the advance-received and deposit entry screens.
                        returnParam = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                        if (returnParam != null)
                        {
                            returnCode = returnParam.ReturnCode;
                            processFlag = returnParam.ProcessingFlag;

                            if (returnCode.HasValue)
                            {
                                switch (returnCode.Value)
                                {
                                    // 1登録
                                    // 3変更
                                    case 1:
                                    case 3:
                                        this.SearchList();
                                        break;
                                    // 9閉じる
                                    case 9:
                                        return;
                                    default:
                                        break;
                                }
                            }
                            PeldeRelWindow.CurrentProperties.Remove(returnKey);
                        }

                        // E_5_1(入金分割登録), E_4_2(新規登録)
                        // 入金対応登録(E_5_1)から呼ばれた入金分割登録(E_4_2)から戻り値を期待出来ない
                        // 閉じるだけ
                        if (prm_deposit_type == 1)
                        {
                            // On the deposit-handling path, a save in E_4_2 ends this screen as
                            // well. Code 9 is passed back under "C_1|E_5_1" before CloseClick so
                            // that the caller can find it.
                            returnKey = "E_5_1|E_4_2";
                            returnParam = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                            if (returnParam != null)
                            {
                                returnCode = returnParam.ReturnCode;
                                processFlag = returnParam.ProcessingFlag;

                                if (returnCode.HasValue)
                                {
                                    switch (returnCode.Value)
                                    {
                                        // 1分割 登録、変更
                                        // 3紐付け登録、変更
                                        case 1:
                                        case 3:
                                            // Return code 9 is written before closing so that the
                                            // caller reads it once this tab is gone.
                                            this.SetReturnProperty(9, this.ProcessingFlag);
                                            PeldeRelWindow.CurrentProperties.Remove(returnKey);
                                            CloseClick();
                                            break;
                                        // 9閉じる
                                        case 9:
                                            return;
                                        default:
                                            break;
                                    }
                                }
                                PeldeRelWindow.CurrentProperties.Remove(returnKey);
                            }
                        }
                        else
                        {
                            // On the plain path, a save in E_4_2 only refreshes the list.
                            returnKey = "E_5_1|E_4_2";
                            returnParam = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                            if (returnParam != null)
                            {
                                returnCode = returnParam.ReturnCode;
                                processFlag = returnParam.ProcessingFlag;

                                if (returnCode.HasValue)
                                {
                                    switch (returnCode.Value)
                                    {
                                        // 1分割 登録、変更
                                        // 3紐付け登録、変更
                                        case 1:
                                        case 3:
                                            this.SearchList();
                                            break;
                                        // 9
                                        case 9:
                                            return;
                                        default:
                                            break;
                                    }
                                }
                                PeldeRelWindow.CurrentProperties.Remove(returnKey);
                            }
                        }

                        // E_5_1(からE_3_1タブ直で飛んでくる場合はE_4_2経由ないので対応なし)

                        // E_5_1(入金分割登録), E_3_1(紐付け登録)
                        returnKey = "E_5_1|E_3_1";
                        // Return entry from E_3_1, which OpenNewParamTab opens for rows whose
                        // deposit_method is not 0.
                        returnParam = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[returnKey];
                        if (returnParam != null)
                        {
                            returnCode = returnParam.ReturnCode;
                            processFlag = returnParam.ProcessingFlag;

                            if (returnCode.HasValue)
                            {
                                switch (returnCode.Value)
                                {
                                    // 1分割 登録、変更
                                    // 3紐付け登録、変更
                                    case 1:
                                    case 3:
                                        this.SearchList();
                                        break;
                                    // 9
                                    case 9:
                                        return;
                                    default:
                                        break;
                                }
                            }
                            PeldeRelWindow.CurrentProperties.Remove(returnKey);
                        }

                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 画面返却処理（後始末処理含むきちんとした終了処理が必要な場合はこちらを使用）
        /// </summary>
        /// <param name="returnCode">返却コード</param>
        /// <param name="processFlag">処理区分</param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // Overwrites the single "C_1|E_5_1" entry each time it is called. Every call in this
            // class passes code 9 with this screen's ProcessingFlag and leaves the model null.
            var parameters
                = new CommonPageDataCollection()
                {
                    ReturnCode = returnCode,
                    ProcessingFlag = processFlag,
                    DataClass = model
                };

            // 今回はマネージャがないので、直で入れる。
            PeldeRelWindow.CurrentProperties["C_1|E_5_1"] = parameters;
        }

        /// <summary>
        /// The base clear runs only when some field shows a value. Fields guarded by an enable flag
        /// count only while the user can edit them, so a project, supplier or deposit flag fixed by
        /// the caller does not trigger it. A null date gives empty text from ToString, so it counts
        /// as unset. A non-zero Totalw counts a previous result.
        /// </summary>
        protected override async void ClearClickAsync(EventDeliveryModel model)
        {
            if (_condition != null)
            {
                if (!string.IsNullOrEmpty(ConditionName) ||
                    !string.IsNullOrEmpty(_condition.deposit_code) ||
                    !string.IsNullOrEmpty(_condition.deposit_date_from.ToString()) ||
                    !string.IsNullOrEmpty(_condition.deposit_date_to.ToString()) ||
                    (ProjectCodeEnabled && !string.IsNullOrEmpty(t_project_base_project_code)) ||
                    (ProjectCodeEnabled && !string.IsNullOrEmpty(m_supplier_code)) ||
                    !string.IsNullOrEmpty(_condition.m_own_company_staff_cd) ||
                    (DepositTypeAdvanceReceivedEnabled && _condition.deposit_method_individual == true) ||
                    (DepositTypeAdvanceReceivedEnabled && _condition.deposit_method_bulk == true) ||
                    (DepositTypeAdvanceReceivedEnabled && _condition.deposit_type_sales == true) ||
                    (DepositTypeAdvanceReceivedEnabled && _condition.deposit_type_advance_received == true) ||
                    _condition.allocation_remains == true ||
                    Totalw != 0)
                {
                    base.ClearClickAsync(model);
                }
            }

            // Clearing happens only when DialogResult is Yes. When the base was skipped above,
            // this reads whatever DialogResult the model already holds.
            if (model.DialogResult == DialogResult.Yes)
            {
                if (_searchConditions == null)
                {
                    // Ensures the list exists, because clearInputFieldAsync reads its Count.
                    _searchConditions = new List<t_search_conditions>();
                }

                // 初期化
                await clearInputFieldAsync();
            }
        }

        private async Task clearInputFieldAsync()
        {
            // 工事登録から来ていたら保持しておく
            var cond_project_base_code = Condition.project_code;
            // The project code is read before Condition is replaced so that it can be put back
            // while the project is locked.
            var depositTypeAdvanceReceived = Condition.deposit_type_advance_received;

            // クリア(通常の検索条件クリア）
            Condition = new t_depositsCondition();

            // 入金対応登録から来ていたら
            if (DepositTypeAdvanceReceivedEnabled == false)
            {
                // 入金（非預り金、個別入金）
                Condition.deposit_type_advance_received = true; // 預り金
                // The fixed flags of the deposit-handling path are re-applied to the fresh
                // condition.
                Condition.deposit_method_individual = true;     // 個別（入金区分）
            }

            // With the project locked, the project is looked up again by prm_t_project_base_code,
            // whereas InitializeAsync used the id the caller passed. A failed lookup leaves
            // t_project_base_id unset and keeps the old display code and name.
            if (ProjectCodeEnabled == false)
            {
                Condition.project_code = cond_project_base_code;
                CommonUtility util = new CommonUtility();
                // 工事ID
                var t_project_base = await util.GetProjectBaseByCodeAsync(prm_t_project_base_code);
                if (t_project_base != null)
                {
                    Condition.t_project_base_id = t_project_base.id;
                    t_project_base_project_code = t_project_base.project_code;
                    t_project_base_project_name = t_project_base.project_name;
                }

                // 仕入先ＣＤ
                if (!string.IsNullOrEmpty(prm_m_supplier_code))
                {
                    // Looks up the caller's supplier again by its code; if no supplier is found,
                    // the supplier fields are left as they are.
                    var suppliers = await util.GetSuppliersByCodeAsync(prm_m_supplier_code, 1);

                    if (suppliers != null)
                    {
                        Condition.m_supplier_id = suppliers.id;
                        m_supplier_code = suppliers.supplier_cd;
                        m_supplier_name = suppliers.supplier_name;
                    }
                }
                else
                {
                    // With no caller supplier, only the display values are blanked; the fresh
                    // condition carries no supplier id.
                    m_supplier_code = null;
                    m_supplier_name = null;
                }
            }
            else
            {
                // In plain mode every project and supplier display value is blanked.
                t_project_base_project_code = null;
                t_project_base_project_name = null;
                m_supplier_code = null;
                m_supplier_name = null;
            }

            // With the list now empty, the delete and open checks below evaluate to false.
            Totalw = 0;
            // 一覧更新
            DataList = new List<t_deposits>();

            // All three command fields must already exist, which requires the view to have bound
            // them.
            _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();
            _openBaseCommand.RaiseCanExecuteChanged();

            // 検索条件ファイル使用時
            RaisePropertyChanged(nameof(clearInputFieldAsync));

            // After a clear, the first saved condition becomes selected again.
            if (_searchConditions.Count > 0)
            {
                SelectedSearchConditions = _searchConditions[0];
                ConditionName = _searchConditions[0].search_name;
            }
        }

        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so a click ignored while
                        // busy is still logged.
                        AddOperationLog(_myWindowName, "Search", FormTitle + "検索");

                        if (!IsBusy)
                        {
                            // 検索ボタンフォーカス喪失チェック
                            if (LostFocusSearchingList.Count() != 0)
                            {
                                // Fields still being validated after losing focus are listed by
                                // name, and they block the search.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, String.Join(",", LostFocusSearchingList), ""));
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);

                                return;
                            }
                            this.SearchList();
                        }
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 検索ボタンの処理
        /// </summary>
        protected override void SearchList()
        {
            // First asks the service with null as the second argument. If the total exceeds the
            // configured limit, the user chooses between the limited result and a second request
            // sent with 0 as that argument. Results reach the list through SetDepositsList, and
            // errors are shown through the dispatcher.
            DepositsServices services = new DepositsServices();

            ApiResultModel result = new ApiResultModel();

            // 総件数取得用
            ApiResultModel result2 = new ApiResultModel();
            Task task = Task.Run(async () =>
            {
                // Set inside the task, so IsBusy turns true shortly after this method returns
                // rather than before.
                IsBusy = true;

                result = await services.GetDepositAllAsync(_condition, null);
            });

            Task.WhenAll(task)
                .ContinueWith(taskResult => {

                    // Re-evaluated against the old list first, and again by SetDepositsList once
                    // new rows arrive.
                    _deleteCommand.RaiseCanExecuteChanged();

                    // IsCompleted is also true for a faulted task, so the faulted check inside
                    // decides the error path.
                    if (taskResult.IsCompleted)
                    {
                        if (taskResult.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowErrorMessages(MessageError.E0070));
                        }
                        else
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                        }
                        // 取得件数が制限値を超えている場合の処理
                        else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // If the limit were 1000 and TotalCount 1500, this asks Q0018. The
                            // result is set inside Invoke, which runs synchronously, so it can be
                            // read right after.
                            var limitMessageResult = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                                limitMessageResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString()));

                            // No keeps the first response and shows the limit, 1000 in that
                            // example, as the total instead of 1500.
                            if (limitMessageResult == DialogResult.No)
                            {
                                // リストへの反映
                                IsBusy = false;
                                SetDepositsList(result);

                                // 総件数に検索制限を反映
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // Any answer other than No sends the search again with 0 as the
                                // second argument and shows that response instead.
                                Task task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;

                                    result2 = await services.GetDepositAllAsync(_condition, 0);
                                });
                                Task.WhenAll(task2)
.ContinueWith(taskResult2 => {

    if (taskResult2.IsCompleted)
    {
        if (taskResult2.IsFaulted)
        {
            CurrentDispatcher.Invoke(() =>
                ShowMessage.ShowErrorMessages(MessageError.E0070));
        }
        else if (result2.StatusCode >= 500)
        {
            List<string> errMsgList = new List<string>();
            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
            CurrentDispatcher.Invoke(() =>
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }
        else if (result2.StatusCode >= 400)
        {
            List<string> errMsgList = new List<string>();
            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
            if (!string.IsNullOrEmpty(result2.ErrorMessage))
            {
                errMsgList.Add(result2.ErrorMessage);
            }
            else
            {
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
            }
            CurrentDispatcher.Invoke(() =>
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }
        else
        {
            SetDepositsList(result2);
        }
        // The outer continuation returns without clearing IsBusy once the second request
        // starts, so IsBusy stays set until the full fetch has finished.
        IsBusy = false;
    }
});
                                return;
                            }
                        }
                        else
                        {
                            // Within the limit, the first response is used as it is.
                            SetDepositsList(result);

                            // 取得件数が0件の場合の処理
                            if (result.TotalCount == 0) 
                            {
                                // An empty result is still set, which blanks the list, before the
                                // no-data message is shown.
                                CurrentDispatcher.Invoke(() =>
                                    ShowMessage.ShowErrorMessages(MessageError.E0008));
                            }
                        }
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// リストをセット
        /// </summary>
        private void SetDepositsList(ApiResultModel param)
        {
            // Assigning a new list makes DataList raise its change notification.
            DataList = JsonConvert.DeserializeObject<List<t_deposits>>(param.ResponseBody);

            // 削除ボタンの制御
            _deleteCommand.RaiseCanExecuteChanged();
            _openBaseCommand.RaiseCanExecuteChanged();

            // 一覧の更新ボタンの表示制御
            if (DataList != null && DataList.Count() > 0)
            {
                // Each row gets a listener on IsChecked, so ticking a row re-evaluates whether
                // open-with-parameters, delete and open may run.
                foreach (var model in DataList)
                {
                    var _PropertyChangedEventListener = new PropertyChangedEventListener(model);
                    _PropertyChangedEventListener.RegisterHandler(
                        () => model.IsChecked,
                        (s, e) => _OpenTabWinthParamCommand.RaiseCanExecuteChanged());
                    _PropertyChangedEventListener.RegisterHandler(
                        () => model.IsChecked,
                        (s, e) => _deleteCommand.RaiseCanExecuteChanged());
                    _PropertyChangedEventListener.RegisterHandler(
                        () => model.IsChecked,
                        (s, e) => _openBaseCommand.RaiseCanExecuteChanged());
                }
            }
            // The total shown is the server's count, not the length of the list.
            Totalw = param.TotalCount;
        }

        // 削除ボタン
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    // Runs only when not busy, when rows exist and at least one is checked, and
                    // the user confirms. Its CanExecute also requires the base control check.
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        // 処理中
                        if (IsBusy)
                        {
                            return;
                        }

                        // 検索結果確認
                        if (DataList == null || DataList.Count() == 0)
                        {
                            return;
                        }
                        // 選択行数確認
                        if (DataList == null || DataList.Where(x => x.IsChecked == true).Count() == 0)
                        {
                            // The error is shown when no row is checked.
                            ShowMessage.ShowErrorMessages(MessageError.E0013);
                            return;
                        }
                        // 削除データ確認
                        if (ShowMessage.OpenDeleteConfirmDialg("入金伝票", true) == DialogResult.Yes)
                        {
                            // 削除処理
                            this.DeleteList();
                        }
                    }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck());
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 削除可能かどうかを返します。
        /// </summary>
        /// <returns>選択行があればtrue。</returns>
        private bool IsCanExecuteDeleteCheck()
        {
            // 検索チェック
            return IsSearchCheck(1);
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        public void DeleteList()
        {
            // Deletes all checked rows in one request, then reports the outcome and searches again
            // on success.
            DepositsServices services = new DepositsServices();

            ApiResultModel result = new ApiResultModel();

            // 処理中
            IsBusy = true;

            // 入金ＩＤリスト
            List<int> delIdList = DataList.Where(x => x.IsChecked).Select(x => x.id == null ? 0 : x.id.Value).ToList();

            // The list built just above holds the id of every checked row, with a null id sent as
            // 0. For example, checked rows with ids 5, null and 9 send 5, 0 and 9.
            Task task = Task.Run(async () =>
            {
                result = await services.DeleteDeposits(delIdList);
            });

            Task.WhenAll(task)
                .ContinueWith(taskResult => {
                    if (taskResult.IsCompleted)
                    {
                        if (taskResult.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowErrorMessages(MessageError.E0070));
                        }
                        else if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                        }
                        else if (result.StatusCode == 404)
                        {
                            // A 404 shows E0067 when the server gave no text, and the server's
                            // text otherwise.
                            if (string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                CurrentDispatcher.Invoke(() =>
                                    ShowMessage.ShowErrorMessages(MessageError.E0067));
                            }
                            else
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(result.ErrorMessage);
                                CurrentDispatcher.Invoke(() =>
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                            }
                        }
                        else if (result.StatusCode >= 400)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error));
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            // Success needs a result with a body. A status below 400 with no body
                            // shows nothing and searches nothing.
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001));

                            // 入金対応処理から呼ばれた場合は、9 閉じる を返却値として入れておく
                            if (!_depositTypeAdvanceReceivedEnabled)
                            {
                                // On the deposit-handling path, return code 9 is stored for the
                                // caller before the list refreshes.
                                this.SetReturnProperty(9, this.ProcessingFlag);
                            }

                            // SearchList sets IsBusy itself, and this continuation clears it right
                            // after starting the search.
                            this.SearchList();
                        }

                        // 削除終了
                        this.IsBusy = false;
                    }
                });
        }

        /****************************************
             * 表示一覧確認
             ***************************************/
        #region 表示一覧確認

        /// <summary>
        ///表示一覧リスト
        /// </summary>
        public List<t_deposits> DataList
        {
            get
            {
                return _list;
            }
            set
            {
                // Reference equality, so only assigning a different list instance notifies the
                // grid.
                if (_list == value)
                    return;

                _list = value;
                RaisePropertyChanged(nameof(DataList));
            }
        }

        /// <summary>
        ///全チェック
        /// </summary>
        public override void CheckOn()
        {
            if (_list != null && _list.Count > 0)
            {
                // ToList forces the lazy Select to run, and running it is what sets each flag.
                // Without ToList nothing would be checked.
                _list.Select(x => x.IsChecked = true).ToList();
            }
        }

        /// <summary>
        ///全チェック解除
        /// </summary>
        public override void CheckOff()
        {
            if (_list != null && _list.Count > 0)
            {
                _list.Select(x => x.IsChecked = false).ToList();
            }
        }

        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // A null record is ignored, so the previous row stays selected.
                if (value != null)
                {
                    _currentRow = value;
                    int idx = ((DataRecord)_currentRow).DataItemIndex;

                    // DataItemIndex is used as an index into DataList, so the grid must be bound
                    // to this same list in the same order.
                    Selected = DataList[idx];
                    // The three command refreshes let the buttons react to the new current row.
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _deleteCommand.RaiseCanExecuteChanged();
                    _openBaseCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(nameof(CurrentRow));
                }
            }
        }

        /// <summary>
        /// グリッドで選択した項目
        /// </summary>
        public t_deposits Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// OPENボタンが実行できるかどうかを示す値を返す
        /// </summary>
        /// <returns>一覧にデータがある場合True</returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // 検索チェック
            return IsSearchCheck(2);
        }

        /// <summary>
        /// OPENが実行できるかどうかを返す
        /// </summary>
        /// <returns>選択が１行の場合True</returns>
        private bool IsCanExecuteOpenCheck()
        {
            // True only when exactly one row is checked. For example, 0 or 2 checked rows give
            // false, and a null list counts as 0.
            if ((DataList?.Where(x => x.IsChecked).Count() ?? 0) == 1)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// 帳票印刷１押下
        /// </summary>
        public ViewModelCommand ReportList1Command
        {
            get
            {
                if (_reportList1Command == null)
                {
                    _reportList1Command = new ViewModelCommand(() =>
                    {
                        // Each report button maps to one mode.
                        this.ReportListClick(1);
                    });
                }
                return _reportList1Command;
            }
        }

        /// <summary>
        /// 帳票印刷２押下
        /// </summary>
        public ViewModelCommand ReportList2Command
        {
            get
            {
                if (_reportList2Command == null)
                {
                    _reportList2Command = new ViewModelCommand(() =>
                    {
                        this.ReportListClick(2);
                    });
                }
                return _reportList2Command;
            }
        }

        /// <summary>
        /// 帳票印刷３押下
        /// </summary>
        public ViewModelCommand ReportList3Command
        {
            get
            {
                if (_reportList3Command == null)
                {
                    _reportList3Command = new ViewModelCommand(() =>
                    {
                        this.ReportListClick(3);
                    });
                }
                return _reportList3Command;
            }
        }

        /// <summary>
        /// 帳票印刷処理
        /// </summary>
        public void ReportListClick(int mode)
        {
            // Opens the report screen for the given mode. Only mode 1 passes the checked rows; a
            // mode outside 1 to 3 shows a plain error message.
            List<string> errMsgList = new List<string>();

            // 帳票出力
            switch (mode)
            {
                case 1: // 入金一覧表
                    var viewModel = new OUT_G_2WindowViewModel();
                    // Report 1 receives (id, deposit_code) pairs of the checked rows only. For
                    // example, two checked rows give two pairs, and no checked rows give an empty
                    // list.
                    viewModel.Condition.FilteredDeposits = DataList.Where(w => w.IsChecked).Select(s => (s.id, s.deposit_code)).ToList();
                    this.OpenTabWithViewModel("OUT_G_2", viewModel);
                    break;
                case 2: // 入金チェックリスト
                    // Report 2 is opened through the base OpenClick2 with only its window name.
                    this.OpenClick2("OUT_G_3");
                    break;
                case 3:// 入金割振表
                    var viewModel3 = new OUT_G_4ViewModel();
                    // Report 3 opens with a fresh view model and receives no rows from this
                    // screen.
                    this.OpenTabWithViewModel("OUT_G_4", viewModel3);
                    break;
                default:
                    errMsgList.Add("error");
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
            }
        }


        /// <summary>
        /// 新規登録ボタン、変更ボタンから呼ばれる別タブ（パラメータ付き）で開く処理
        /// </summary>
        /// <param name="returnType">遷移理由</param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // AddNew opens E_4_2 on the deposit-handling path and the modal E_2 window otherwise.
            // A change opens E_4_2 or E_3_1 depending on Selected.deposit_method, so Selected must
            // be set first.
            if (returnType == SystemSettingEnum.ReturnType.AddNew)
            {
                // 入金対応登録から来ていたら
                if (prm_deposit_type == 1)
                {
                    // 遷移先の準備
                    openParam = new OpenWindowParameter
                    {
                        id = null,
                        windowName = _nextWindowName
                    };

                    // 遷移先で利用する、型とクラスを取得しておく
                    var openViewModel = System.Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                    // Type.GetType with a namespace-qualified name and no assembly name finds
                    // types in the calling assembly.
                    var openView = System.Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                    // パラメータを元に、openViewModelインスタンスを作成
                    object[] param
                        = new object[]
                        {
                            0,  // リスト
                            _condition.t_project_base_id,   // 工事ID
                            null,
                            prm_m_supplier_code,
                            prm_deposit_type ?? 0,
                            _myWindowName    // 呼出元画面
                        };
                    // CreateInstance picks the constructor that fits these six values, so their
                    // order and count must match E_4_2ViewModel's constructor. Mode 0 carries the
                    // project id and supplier code and no deposit id.
                    var openWin = (E_4_2Window)Activator.CreateInstance(openView);
                    var openVM = Activator.CreateInstance(openViewModel,
                        BindingFlags.CreateInstance, null, param, null);
                    // viewModelをデータコンテキストに指定
                    openWin.DataContext = openVM;

                    // ２回目以降の場合は、AddTab.
                    // 1回目の場合は、Tabを更新
                    this.OpenTabWithParam(openParam.windowName, openWin, true);
                }
                else
                {
                    // ShowDialog blocks until the E_2 window closes.
                    E_2Window win = new E_2Window(null);
                    win.ShowDialog();
                }
            }
            else
            {
                // A deposit_method of 0 opens E_4_2; any other value opens E_3_1.
                if (Selected.deposit_method == 0)
                {
                    // 関連付けしていても未使用の紐付けを解除の対応で結果が関連付けの情報がなしになってしまう。
                    // 入金区分で振り分けるようにしました。
                    // 入金区分（0）個別
                    // 遷移先の準備
                    openParam = new OpenWindowParameter
                    {
                        id = null,
                        windowName = _nextWindowName
                    };

                    // 遷移先で利用する、型とクラスを取得しておく
                    var openViewModel = System.Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                    var openView = System.Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                    // パラメータを元に、openViewModelインスタンスを作成
                    object[] param
                        = new object[]
                        {
                            1,  // リスト
                            this.Selected.t_project_base_id,
                            this.Selected.id,   // 入金ｉｄ
                            null,
                            prm_deposit_type ?? 0,
                            _myWindowName    // 呼出元画面
                        };
                    // Mode 1 passes the selected row's project id and deposit id with no supplier
                    // code. The array must still match the E_4_2ViewModel constructor.
                    var openWin = (E_4_2Window)Activator.CreateInstance(openView);
                    var openVM = Activator.CreateInstance(openViewModel,
                        BindingFlags.CreateInstance, null, param, null);
                    // viewModelをデータコンテキストに指定
                    openWin.DataContext = openVM;

                    // ２回目以降の場合は、AddTab.
                    // 1回目の場合は、Tabを更新
                    this.OpenTabWithParam(openParam.windowName, openWin, true);
                }
                else
                {
                    // 遷移先の準備
                    openParam = new OpenWindowParameter
                    {
                        id = null,
                        windowName = "E_3_1"
                    };

                    // 遷移先で利用する、型とクラスを取得しておく
                    var openViewModel = System.Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                    var openView = System.Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                    // パラメータを元に、openViewModelインスタンスを作成
                    object[] param
                        = new object[]
                        {
                            1,       // 0:新規,1:更新
                            this.Selected.id,  // 登録伝票ID
                            _myWindowName,    // 呼出元画面
                        };
                    // E_3_1 takes three values: mode 1, the deposit id and the caller name.
                    var openWin = (E_3_1Window)Activator.CreateInstance(openView);
                    var openVM = Activator.CreateInstance(openViewModel,
                        BindingFlags.CreateInstance, null, param, null);
                    // viewModelをデータコンテキストに指定
                    openWin.DataContext = openVM;

                    // ２回目以降の場合は、AddTab.
                    // 1回目の場合は、Tabを更新
                    this.OpenTabWithParam(openParam.windowName, openWin, true);
                }
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // On the deposit-handling path, return code 9 is written before closing so
                    // that the caller receives a result.
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // 入金対応画面が帰還元であった場合は、返却値を居れてあげる。
                        if (_depositTypeAdvanceReceivedEnabled == false)
                        {
                            this.SetReturnProperty(9, this.ProcessingFlag);

                        }
                        this.CloseClick();
                    });
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// OPEN
        /// </summary>
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                if (_openBaseCommand == null)
                {
                    // Uses the first checked row as Selected and then follows the change path. It
                    // is enabled only when exactly one row is checked.
                    _openBaseCommand = new ViewModelCommand(() =>
                    {
                        //変更とほぼ一緒
                        this.Selected = DataList.Where(x => x.IsChecked).FirstOrDefault();

                        this.OpenNewParamTab(SystemSettingEnum.ReturnType.Change);
                    }, IsCanExecuteOpenCheck);
                }
                return _openBaseCommand;
            }
        }

        /// <summary>
        /// 検索したかどうかを判定する
        /// </summary>
        /// <returns>検索条件を満たさない場合、falseを戻す</returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // 検索したかどうかを判定
            bool isCheck = false;

            // An empty or null list gives false for every mode.
            if (DataList == null || DataList.Count == 0)
            {
                return isCheck;
            }

            // 選択件数取得
            var selCount = DataList.Where(x => x.IsChecked).Count();

            // 検索していて条件を満たしている場合は、trueを返す。
            switch (procFlag)
            {
                case 1: // 削除
                    // Mode 1, delete, needs at least one checked row. For example, 3 rows with 1
                    // checked gives true; 3 rows with none checked gives false.
                    if (selCount > 0)
                    {
                        isCheck = true;
                    }
                    break;
                case 2: // 入金登録画面、※入金一覧表メイン以外からもパラメータが渡される！！！
                    // Mode 2 needs only a non-empty list. Any other mode gives false.
                    isCheck = true;
                    break;
                default:    // それ以外
                    break;
            }

            return isCheck;
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public t_depositsCondition Condition
        {
            // The single condition object. It is bound to the view, sent to the service by
            // SearchList, and rewritten by the restore, the staff lookup and clearing.
            get
            {
                return _condition;
            }

            set
            {
                // Reference equality, so the fresh instance from clearInputFieldAsync notifies the
                // bindings while an edit to the same instance does not.
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged(nameof(Condition));
            }
        }
        /// <summary>
        /// 帳票名
        /// </summary>
        public string ReportList1Name
        {
            get
            {
                return _reportList1Name;
            }
        }

        /// <summary>
        /// 帳票名２
        /// </summary>
        public string ReportList2Name
        {
            get
            {
                return _reportList2Name;
            }
        }

        /// <summary>
        /// 帳票名３
        /// </summary>
        public string ReportList3Name
        {
            get
            {
                return _reportList3Name;
            }
        }

        /// <summary>
        /// 入金対応の工事CD
        /// </summary>
        public string prm_t_project_base_code
        {
            get
            {
                return _prm_t_project_base_code;
            }
            set
            {
                if (_prm_t_project_base_code == value)
                {
                    return;
                }

                _prm_t_project_base_code = value;

                RaisePropertyChanged(nameof(prm_t_project_base_code));
            }
        }

        /// <summary>
        /// 入金区分
        /// </summary>
        public int? prm_deposit_type
        {
            get
            {
                return _prm_deposit_type;
            }
            set
            {
                // Nullable equality treats two nulls as equal, so setting null again raises no
                // notification.
                if (_prm_deposit_type == value)
                {
                    return;
                }

                _prm_deposit_type = value;

                RaisePropertyChanged(nameof(prm_deposit_type));
            }
        }

        /// <summary>
        /// 入金対応の仕入先CD
        /// </summary>
        public string prm_m_supplier_code
        {
            get
            {
                return _prm_m_supplier_code;
            }
            set
            {
                if (_prm_m_supplier_code == value)
                {
                    return;
                }

                _prm_m_supplier_code = value;

                RaisePropertyChanged(nameof(prm_m_supplier_code));
            }
        }

        /// <summary>
        /// 工事CD
        /// 申請画面からくる場合は、申請の工事ＣＤ
        /// </summary>
        public string t_project_base_project_code
        {
            get
            {
                return _t_project_base_project_code;
            }
            set
            {
                if (_t_project_base_project_code == value)
                {
                    return;
                }

                _t_project_base_project_code = value;

                RaisePropertyChanged(nameof(t_project_base_project_code));
            }
        }

        /// <summary>
        /// 工事名
        /// 申請画面からくる場合は、申請の工事名
        /// </summary>
        public string t_project_base_project_name
        {
            get
            {
                return _t_project_base_project_name;
            }
            set
            {
                if (_t_project_base_project_name == value)
                {
                    return;
                }

                _t_project_base_project_name = value;

                RaisePropertyChanged(nameof(t_project_base_project_name));
            }
        }

        /// <summary>
        /// 仕入先CD
        /// </summary>
        public string m_supplier_code
        {
            get
            {
                return _m_supplier_code;
            }
            set
            {
                if (_m_supplier_code == value)
                {
                    return;
                }

                _m_supplier_code = value;

                RaisePropertyChanged(nameof(m_supplier_code));
            }
        }

        /// <summary>
        /// 仕入先
        /// </summary>
        public string m_supplier_name
        {
            get
            {
                return _m_supplier_name;
            }
            set
            {
                if (_m_supplier_name == value)
                {
                    return;
                }

                _m_supplier_name = value;

                RaisePropertyChanged(nameof(m_supplier_name));
            }
        }

        /// <summary>
        /// 工事IDNによる検索可（検索ボックス）
        /// </summary>
        public bool ProjectCodeEnabled
        {
            get
            {
                return _projectCodeEnabled;
            }

            set
            {
                // Bound to the project and supplier boxes; the value is false when a caller has
                // fixed the project.
                if (_projectCodeEnabled == value)
                {
                    return;
                }

                _projectCodeEnabled = value;

                RaisePropertyChanged(nameof(ProjectCodeEnabled));
            }
        }

        /// <summary>
        /// 預り金、入金区分
        /// </summary>
        public bool DepositTypeAdvanceReceivedEnabled
        {
            get
            {
                return _depositTypeAdvanceReceivedEnabled;
            }

            set
            {
                // Bound to the deposit type checkboxes; the value is false when a caller passed
                // deposit type 1.
                if (_depositTypeAdvanceReceivedEnabled == value)
                {
                    return;
                }

                _depositTypeAdvanceReceivedEnabled = value;

                RaisePropertyChanged(nameof(DepositTypeAdvanceReceivedEnabled));
            }
        }

        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                // Bound to the add-new button.
                if (_isEnabled_AddNew == value)
                {
                    return;
                }

                _isEnabled_AddNew = value;

                RaisePropertyChanged(nameof(IsEnabled_AddNew));
            }
        }

        public bool IsEnabled_Print
        {
            get
            {
                return _isEnabled_Print;
            }
            set
            {
                // Bound to the print buttons; the value is true only when the screen was built by
                // the plain constructor.
                if (_isEnabled_Print == value)
                {
                    return;
                }

                _isEnabled_Print = value;

                RaisePropertyChanged(nameof(IsEnabled_Print));
            }
        }

    }
}
