/*
 * A search screen for payment lump records (withdrawal slips), built on ViewModelBase. On creation
 * it fills the condition's own-company staff from the logged-in user and looks up that staff
 * member's code and name in the background. Search sends the condition object to
 * PaymentLumpsServices, deserializes the rows into PaymentLumpsList and hooks each row's IsChecked
 * so the open, detail and delete commands re-evaluate. Checked rows drive delete, detail opening
 * and the first report. Saved search conditions round-trip through the string fields value1 to
 * value9. API calls run on pool threads and marshal dialogs back through CurrentDispatcher.
 */
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Infragistics.Windows.DataPresenter;
using Livet.Commands;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Newtonsoft.Json;
using PeldeRel.Models.Common;
using System.Windows;
using System.Windows.Threading;
using PeldeRel.Helpers;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Enums.OtherMasterEnums;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Livet.Messaging.Windows;
using PeldeRel.Enums;
using PeldeRel.Service;
using System.Security.Cryptography;
using static PeldeRel.Enums.MessageQuestion;
using static PeldeRel.Enums.MessageError;
using static System.Globalization.CultureInfo;
using System.Windows.Interop;
using System.Data;
using NLog;
using Livet.EventListeners;
using Livet.Messaging;
using System.Reflection;
using static PeldeRel.Enums.MessageInformation;
using System.Windows.Forms;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.SectionReportModel;
using System.Numerics;

namespace PeldeRel.ViewModels
{
    public class H_3_1ViewModel : ViewModelBase  {

        #region WindowName
        public override string WindowName { get { return myWindowName; } }
        #endregion

        #region SearchType
        /// <summary>
        /// Ties this screen's saved search conditions to the PaymentLumps search type;
        /// SearchConditionSaveData writes the same value.
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.PaymentLumps; } }
        #endregion

        #region 変数
        private const string _reportList1Name = "出金一覧表";
        private const string _reportList2Name = "出金チェックリスト";
        // 自ウインドウのWindowName
        private const string myWindowName = "H_3_1";
        // 指定ウインドウのWindowName
        private const string nextWindowName = "H_2";
        /// <summary>
        /// Holds both the search inputs and, by type, each result row; it is also sent whole as the
        /// API search filter.
        /// </summary>
        private t_payment_lumpsCondition _paymentLumpsCondition;
        private List<t_payment_lumpsCondition> _paymentLumpsList;
        /// <summary>
        /// The row the detail window opens for; set from the grid's current row or from the single
        /// checked row.
        /// </summary>
        private t_payment_lumpsCondition _selectedPaymentLumps;
        #endregion

        #region コンストラクタ
        public H_3_1ViewModel()
        {
            // Captured here, on the thread that builds the view model, so background continuations
            // can show dialogs on that thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        public override void Initialize()
        {
            // Runs on a pool thread without being awaited, so the delete button's read-only state
            // may settle after construction returns.
            Task.Run(() =>
            {
                //編集対象のデータの修正権限が無い場合は「削除」のボタンを非活性にする
                AfterOpenReadOnlyCheck("削除");
            });
            // The new-entry button follows the logged-in user's right to create withdrawal data.
            IsEnabled_AddNew = ControlAuthority.IsNewDataWithdrawal;
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();
            _selectedPaymentLumps = new t_payment_lumpsCondition();
            _paymentLumpsCondition = new t_payment_lumpsCondition();
            _paymentLumpsList = new List<t_payment_lumpsCondition>();
            // Both the new and detail actions open the window named in nextWindowName;
            // OpenNewParamTab builds its type names from this parameter.
            openParam = new OpenWindowParameter() { id = null, windowName = nextWindowName };
            // IsBusy stays true until the saved-condition load and the staff lookup both finish,
            // so search and load commands are ignored until then.
            IsBusy = true;
            var commonUtility = new CommonUtility();
            var loginModel = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // Takes the staff id from the first login connection only; when there is none the id
            // stays null and GetMOwnCompanyStaffDetail returns at once.
            _paymentLumpsCondition.own_company_staff_id = loginModel.m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id;

            var taskInit1 = Task.Run(() =>
            {

                // 検索条件登録処理
                SearchCondition();
                GetMOwnCompanyStaffDetail();
            });
            

            // Clears IsBusy even when the task faults, because the continuation does not check the
            // task's status.
            Task.WhenAll(new Task[] { taskInit1 }).ContinueWith((taskResult) =>
            {
                IsBusy = false;
            });
        }

        #endregion コンストラクタ


        #region ClearCommand
        private ListenerCommand<EventDeliveryModel> _ClearCommand;
        /// <summary>
        /// The two strings are the arguments for the confirmation text shown before clearing.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });
        public ListenerCommand<EventDeliveryModel> ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new ListenerCommand<EventDeliveryModel>(ClearClickAsync);
                }
                return _ClearCommand;
            }
        }
        #endregion ClearCommand


        #region protected Method
        /// <summary>
        /// Packs the current search inputs into the string columns of a saved condition. Dates use
        /// "yyyy/MM/dd" and ids use ToString, and null values stay null. For example, an
        /// m_supplier_id of 15 is saved as "15" and SetSearchConditions parses it back to 15.
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            var conditions = new t_search_conditions
            {
                search_type = (int)OtherMasterEnums.SearchType.PaymentLumps,
                search_name = ConditionName,
                value1 = _paymentLumpsCondition.withdrawal_no,
                value2 = _paymentLumpsCondition.withdrawal_date_from?.ToString("yyyy/MM/dd"),
                value3 = _paymentLumpsCondition.withdrawal_date_to?.ToString("yyyy/MM/dd"),
                value4 = _paymentLumpsCondition.m_supplier_id?.ToString(),
                value5 = _paymentLumpsCondition.supplier_cd,
                value6 = _paymentLumpsCondition.supplier_name,
                value7 = _paymentLumpsCondition.own_company_staff_id?.ToString(),
                value8 = _paymentLumpsCondition.own_company_staff_cd,
                value9 = _paymentLumpsCondition.own_company_staff_name,
            };
            return conditions;
        }
        /// <summary>
        /// Loads a saved condition into the search inputs, but only when it has a name; a null
        /// value or an unnamed one leaves the inputs as they are.
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            if (value != null)
            {
                if (!string.IsNullOrEmpty(value.search_name))
                {
                    _paymentLumpsCondition.withdrawal_no = value.value1 ?? string.Empty;
                    // Each nullable field is reset before its optional parse so a value from the
                    // previously shown condition never survives when the saved string is null.
                    _paymentLumpsCondition.withdrawal_date_from = null;
                    // DateTime.Parse uses the current culture, and the saved text was written in
                    // "yyyy/MM/dd" form; a string that cannot be parsed throws here.
                    if (value.value2 != null) { _paymentLumpsCondition.withdrawal_date_from = DateTime.Parse(value.value2); }
                    _paymentLumpsCondition.withdrawal_date_to = null;
                    if (value.value3 != null) { _paymentLumpsCondition.withdrawal_date_to = DateTime.Parse(value.value3); }
                    _paymentLumpsCondition.m_supplier_id = null;
                    if (value.value4 != null) { _paymentLumpsCondition.m_supplier_id = int.Parse(value.value4); }
                    _paymentLumpsCondition.supplier_cd = value.value5 ?? string.Empty;
                    _paymentLumpsCondition.supplier_name = value.value6 ?? string.Empty;
                    _paymentLumpsCondition.own_company_staff_id = null;
                    if (value.value7 != null) { _paymentLumpsCondition.own_company_staff_id = int.Parse(value.value7); }
                    _paymentLumpsCondition.own_company_staff_cd = value.value8 ?? string.Empty;
                    _paymentLumpsCondition.own_company_staff_name = value.value9 ?? string.Empty;

                }
            }

        }
        #endregion

        #region 検索ボタン押下
        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs when the screen becomes active again and reads the result that the detail
                // window left under the key "H_3_1|H_2".
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy) return;


                    var key = "H_3_1" + "|" + "H_2";
                    var pd = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                    if (pd != null)
                    {                        
                        switch (pd.ReturnCode)
                        {
                            // After a new entry or a delete in the detail window the list is
                            // searched again so it shows the change.
                            case 1:    //新規
                            case 3:    //削除
                                this.SearchPaymentList();
                                break;
                            // Code 9 returns before the Remove below, so that entry stays in
                            // CurrentProperties.
                            case 9:
                                return;
                            default: break;
                        }
                        // Removing the entry keeps the same result from triggering another search
                        // the next time the screen loads.
                        PeldeRelWindow.CurrentProperties.Remove(key);
                    }

                }
                ));
            }
        }


        private ViewModelCommand _searchCommand;
        public ViewModelCommand SearchCommand => _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
        {
            // The log entry is written before the busy check, so presses ignored while busy are
            // still recorded.
            AddOperationLog(myWindowName, "Search", FormTitle + "検索");

            if (IsBusy) return;
            // While any lookup field is still resolving after losing focus, search is refused and
            // those fields are named in a comma-joined message.
            if (LostFocusSearchingList.Count() > 0)
            {
                var errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                ShowMessage.ShowMessages(errMsgList);
                return;
            }
            SearchPaymentList();
        }));
        #endregion

        #region 削除ボタン押下

        private ViewModelCommand _deleteCommand;
        public ViewModelCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
        {
            // As with search, the operation is logged even when the press is then ignored.
            AddOperationLog(myWindowName, "Delete", FormTitle + "削除");

            if (IsBusy) return;
            if (PaymentLumpsList is null || PaymentLumpsList.Count() == 0) return;
            //チェックボックスが何も無のになっいる場合
            if (PaymentLumpsList is null || PaymentLumpsList.Where(x => x.IsChecked).Count() == 0)
            {
                ShowMessage.ShowErrorMessages(E0013);
                return;
            }

            // The list is only reloaded when the user answers Yes; any other answer leaves the
            // rows and their checks as they are.
            var Ret = ShowMessage.OpenDeleteConfirmDialg("出金伝票");
            if (Ret == DialogResult.Yes)
            {                
                DeletePaymentLumps();
            }

        }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck()));
        #endregion

        #region 一覧帳票出力ボタン押下
        private ViewModelCommand _reportList1Command;
        public ViewModelCommand ReportList1Command
        {
            get
            {
                return _reportList1Command ?? (_reportList1Command = new ViewModelCommand(() =>
                {
                    // Mode 1 opens the list report for the checked rows; see ReportListClick.
                    ReportListClick(1);
                }));                
            }
        }
        private ViewModelCommand _reportList2Command;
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
        #endregion

        #region プロパティ
        public t_payment_lumpsCondition PaymentLumpsCondition
        {
            get
            {
                return _paymentLumpsCondition;
            }
            set
            {
                // Compares references, so assigning the same object raises no change notification.
                if (_paymentLumpsCondition == value) return;

                _paymentLumpsCondition = value;
                RaisePropertyChanged();
            }
        }
        public List<t_payment_lumpsCondition> PaymentLumpsList
        {
            get
            {
                return _paymentLumpsList;
            }
            set
            {
                // Only a new list instance notifies the view; changing items inside the current
                // list does not raise a change here.
                if (_paymentLumpsList == value) return;

                _paymentLumpsList = value;
                RaisePropertyChanged();
            }
        }
        public t_payment_lumpsCondition SelectedPaymentLumps
        {
            get
            {
                return _selectedPaymentLumps;
            }
            set
            {
                if (_selectedPaymentLumps != value)
                {
                    _selectedPaymentLumps = value;
                    RaisePropertyChanged();
                }
            }
        }
        public string ReportList1Name { get { return _reportList1Name; } }
        public string ReportList2Name { get { return _reportList2Name; } }
        #endregion
        /// <summary>
        /// 自社担当者取得
        /// </summary>
        public void GetMOwnCompanyStaffDetail()
        {
            // A null id and an id of 0 both skip the lookup, leaving the staff code and name as
            // they were.
            if (_paymentLumpsCondition.own_company_staff_id.GetValueOrDefault() == 0)
            {
                return;
            }

            var services = new OwnCompanyStaffServices();
            var result = new ApiResultModel();
            try
            {

                // The async call is wrapped in Task.Run and waited on with a 20 second limit, so
                // this method blocks its caller; Initialize runs it on a pool thread.
                var task1 = Task.Run(async () =>
                {
                    result = await services.GetOwnCompanyStaffsByIdAsync(_paymentLumpsCondition.own_company_staff_id.GetValueOrDefault());
                    return;
                });
                Task.WaitAll(new Task[] { task1 }, 20000);

                // Status 500 and above gets a generic search-failure message, and 400 to 499 puts
                // the status code into the message, with E0070 when the API sent no text.
                if(result.StatusCode >= 500)
                {
                    var errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                    errMsgList.Add(result.ErrorMessage);
                    // Dialogs are shown through the dispatcher because this method runs on a pool
                    // thread during initialization.
                    CurrentDispatcher.Invoke(() =>
                        ShowMessage.ShowMessages(errMsgList));
                }
                else if (result.StatusCode >= 400)
                {
                    var errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        errMsgList.Add(result.ErrorMessage);
                    }
                    else
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList));
                }
                else
                {
                    // A body that deserializes to null clears the staff id, code and name, so the
                    // search does not filter by a staff member who was not found.
                    var model = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                    if (model == null)
                    {
                        _paymentLumpsCondition.own_company_staff_id = null;
                        _paymentLumpsCondition.own_company_staff_cd = null;
                        _paymentLumpsCondition.own_company_staff_name = null;

                    }
                    else
                    {
                        _paymentLumpsCondition.own_company_staff_id = model.id;
                        _paymentLumpsCondition.own_company_staff_cd = model.staff_cd;
                        _paymentLumpsCondition.own_company_staff_name = model.staff_name;

                    }
                

                    // The condition is marked unchanged after the lookup fills it, so this
                    // automatic fill is not counted as a user edit.
                    _paymentLumpsCondition.IsChanged = false;

                }                
            }
            catch {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
            }

        }
        /// <summary>
        /// 帳票ボタンクリック
        /// </summary>
        public void ReportListClick(int mode)
        {
            var errMsgList = new List<string>();
            switch (mode)
            {
                case 1:  // 出金一覧表


                    // The report view model is handed only the id and withdrawal number of each
                    // checked row, as tuples; with nothing checked it gets an empty list.
                    var vm = new OUT_M_2ViewModel();
                    vm.FilteredPayments = PaymentLumpsList
                    .Where(w => w.IsChecked)
                    .Select(s => (s.id, s.withdrawal_no))
                    .ToList();
                    OpenTabWithViewModel<OUT_M_2ViewModel>("OUT_M_2", vm);
                    break;

                case 2: // 出金チェックリスト
                    // The checklist report is opened through OpenClick2 and is given no rows from
                    // this screen.
                    OpenClick2("OUT_M_3");

                    break;
                default:
                    // Any mode other than 1 or 2 shows a single informational message with the
                    // text "error".
                    errMsgList.Add("error");

                    break;


            }
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }

        /// <summary>
        /// 新規ボタン押下
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(ReturnType returnType)
        {
            var vmTypeH2 = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            var viewTypeH2 = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");


            // The detail view model gets three constructor arguments: mode 0 with a null id for a
            // new entry, otherwise mode 1 with the selected row's id, and then this screen's name.
            // For a change, a selected id of 42 gives the values 1, 42 and "H_3_1".
            object[] param = { returnType == ReturnType.AddNew ? 0 : 1, returnType == ReturnType.AddNew ? null : _selectedPaymentLumps.id, myWindowName };
            // The cast to H_2Window means openParam.windowName must name that window; another name
            // would make the cast throw.
            var view = (Views.H_2Window)Activator.CreateInstance(viewTypeH2);
            //画面とリンクしてるviewModelをDataContextにセット
            var vm = Activator.CreateInstance(vmTypeH2, BindingFlags.CreateInstance, null, param, null);
            view.DataContext = vm;
            OpenTabWithParam(openParam.windowName, view, true);
        }

        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand => _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
        {
            CloseClick();
        }));
        private ViewModelCommand _openDetailCommand;
        public ViewModelCommand OpenDetailCommand => _openDetailCommand ?? (_openDetailCommand = new ViewModelCommand(() =>
        {
            // The command is enabled only with exactly one checked row, so this picks that row
            // regardless of which row the grid shows as current.
            SelectedPaymentLumps = PaymentLumpsList.Where(x => x.IsChecked).FirstOrDefault();
            OpenNewParamTab(ReturnType.Change);
        }, () => IsCanExecuteOpenCheck()));

        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Mode 2 enables the open-tab command whenever the list has any rows, checked or not.
            return IsSearchCheck(2);
        }


        private bool IsCanExecuteOpenCheck()
        {

            // Returns true only when exactly one row is checked; no rows, a null list or two or
            // more checks all disable the detail command.
            if (PaymentLumpsList?.Where(x => x.IsChecked)?.Count() == 1)
            {
                return true;
            }
            return false;

        }

        private bool IsCanExecuteDeleteCheck()
        {
            return IsSearchCheck(1);
        }
        /// <summary>
        /// Returns false for a null or empty list in every mode. With rows present, mode 1 is true
        /// only when some row is checked, mode 2 is always true, and mode 0 or any other value is
        /// false. For example, three rows with none checked give false for mode 1 and true for mode
        /// 2.
        /// </summary>
        private bool IsSearchCheck(int procFlag = 0)
        {
            var ret = false;
            if(PaymentLumpsList == null || PaymentLumpsList.Count() == 0)
            {
                return ret;
            }
            var cnt = PaymentLumpsList.Where(x => x.IsChecked).Count();
            switch (procFlag)
            {
                case 1:
                    if(cnt > 0)
                    {
                        ret=true;
                    }
                    break;
                case 2:
                    ret = true;
                    break;
            }

            return ret;
        }
        private bool IsCanExecuteReportCheck()
        {
            return true;
        }
        #region フィールド・プロパティ
        /// <summary>
        /// 新規ボタン押下可否フラグ
        /// """新規登録項目""　：　"出金伝票の新規登録メニュー"
        /// </summary>
        private bool _isEnabled_AddNew = true;
        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                if (_isEnabled_AddNew == value) return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged();
            }
        }

        #endregion


        /// <summary>
        /// Asks for confirmation only when some search input is filled or results are shown. When
        /// everything is empty the base dialog is skipped and edm.DialogResult keeps whatever value
        /// it already had.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel edm)
        {
            //クリアボタン押下時に、画面の条件保存欄のデータが存在する場合のみアラートを出すようにする
            if (_paymentLumpsCondition != null)
            {
                if (string.IsNullOrEmpty(_paymentLumpsCondition.withdrawal_no) &&
                    string.IsNullOrEmpty(_paymentLumpsCondition.withdrawal_date_from.ToString()) &&
                    string.IsNullOrEmpty(_paymentLumpsCondition.withdrawal_date_to.ToString()) &&
                    string.IsNullOrEmpty(_paymentLumpsCondition.supplier_cd) &&
                    string.IsNullOrEmpty(_paymentLumpsCondition.own_company_staff_cd) &&
                    Totalw == 0
                )
                { }
                else
                {
                    base.ClearClickAsync(edm);
                }
            }


            // Inputs are cleared only when the outcome recorded on edm is Yes.
            if (edm.DialogResult == DialogResult.Yes)
            {
                clearInputField();
            }
        }
        /// <summary>
        /// 入力項目クリア
        /// </summary>
        private void clearInputField()
        {
            //検索条件
            _paymentLumpsCondition.withdrawal_no = string.Empty;
            _paymentLumpsCondition.withdrawal_date_from = null;
            _paymentLumpsCondition.withdrawal_date_to = null;
            _paymentLumpsCondition.m_supplier_id = null;
            _paymentLumpsCondition.supplier_id = null;
            _paymentLumpsCondition.supplier_cd = null;
            _paymentLumpsCondition.supplier_name = string.Empty;
            _paymentLumpsCondition.m_own_company_staff_id = null;
            _paymentLumpsCondition.own_company_staff_id = null;
            _paymentLumpsCondition.own_company_staff_cd = null;
            _paymentLumpsCondition.own_company_staff_name = string.Empty;
            // After clearing, the first saved condition is selected again and its name fills the
            // condition-name box.
            if (this._searchConditions.Count > 0)
            {
                this.SelectedSearchConditions = this._searchConditions[0];
                ConditionName = this._searchConditions[0].search_name;
            }

            //一覧
            Totalw = 0;
            // A new empty list replaces the old one so the setter notifies the grid; the command
            // re-checks then disable the actions that need rows.
            PaymentLumpsList = new List<t_payment_lumpsCondition>();
            _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();
            // Notifies with the method's own name as the property name, which is not a property of
            // this class.
            RaisePropertyChanged("clearInputField");
        }
        /// <summary>
        /// すべてON
        /// </summary>
        public override void CheckOn()
        {
            if (this._paymentLumpsList != null && this._paymentLumpsList.Count() > 0)
            {
                // The Select lambda sets each row's IsChecked as a side effect, and ToList forces
                // the enumeration; without it deferred execution would set nothing. Each row's
                // IsChecked change reaches the command listeners attached in SetPaymentLumpsList.
                this._paymentLumpsList.Select(x => x.IsChecked = true).ToList();
            }
        }
        /// <summary>
        /// すべてOFF
        /// </summary>
        public override void CheckOff()
        {
            if (this._paymentLumpsList != null && this._paymentLumpsList.Count() > 0)
            {
                this._paymentLumpsList.Select(x => x.IsChecked = false).ToList();
            }
        }

        public object _currentRow;
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {

                // A null assignment is ignored, so the previous row and selection stay in place
                // when the grid clears its current record.
                if (value != null)
                {
                    _currentRow = value;
                    // DataItemIndex is the record's position in the bound data source, so it
                    // indexes PaymentLumpsList directly even when the grid is sorted.
                    int curindex = ((Infragistics.Windows.DataPresenter.DataRecord)_currentRow).DataItemIndex;
                    SelectedPaymentLumps = this.PaymentLumpsList[curindex];

                    _deleteCommand.RaiseCanExecuteChanged();
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
           
                    this.RaisePropertyChanged();
                }
            }
        }

        #region 検索
        #region protected Method

        /// <summary>
        /// The base class calls this for its own search path, so that path and the search button
        /// share SearchPaymentList.
        /// </summary>
        protected override void SearchList()
        {
            SearchPaymentList();
        }
        #endregion
        /// <summary>
        /// Searches with the current condition and fills the grid. When the API reports more rows
        /// than the configured limit the user is asked whether to fetch all of them. No shows the
        /// first result with Totalw capped at the limit, and Yes repeats the call with an extra
        /// argument of 0 and shows that second result instead.
        /// </summary>
        public void SearchPaymentList()
        {
            var services = new PaymentLumpsServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                // APIコール
                IsBusy = true;
                result = await services.GetPaymentLumpsAllAsync(_paymentLumpsCondition);
                return;
            });

            // The continuation runs on a pool thread; every dialog inside it goes through
            // CurrentDispatcher.Invoke and waits for the UI thread.
            Task.WhenAll(new Task[] { task }).ContinueWith((resultTask) =>
            {
                // IsCompleted is also true for faulted tasks, so the IsFaulted check inside is
                // what separates failures from API results.
                if (resultTask.IsCompleted)
                {
                    //戻り値判定  正常復帰
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(E0070));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowMessages(errMsgList));

                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList));
                    }
                    else //はい処理
                    {
                        // For example, with a limit of 1000 and a TotalCount of 1500 the question
                        // appears, and answering No shows the rows of the first response with
                        // Totalw set to 1000, not 1500.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            // Invoke blocks until the dialog is answered, so ret holds the user's
                            // choice before it is compared.
                            CurrentDispatcher.Invoke(() =>
                                ret = ShowMessage.ShowQuestionMessages(
                                    Q0018,
                                        new string[] { CommonUtility.GetSearchCountLimit().ToString() }));

                            if (ret == DialogResult.No)
                            {
                                IsBusy = false;
                                this.SetPaymentLumpsList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }
                            else
                            {
                                // The second request runs in its own task and continuation, so the
                                // rows are replaced later, after that call returns.
                                var task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    result2 = await services.GetPaymentLumpsAllAsync(_paymentLumpsCondition, 0);
                                    return;
                                });
                                Task.WhenAll(new Task[] { task2 }).ContinueWith((resultTask2) =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        //戻り値判定  正常復帰
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(E0070));
                                        }
                                        else if (result2.StatusCode >= 500)
                                        {
                                            var errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                            // Unlike the first request, a 500-level failure here
                                            // shows only the generic message, without the API's
                                            // error text.
                                            CurrentDispatcher.Invoke(() =>
                                                ShowMessage.ShowMessages(errMsgList));

                                        }
                                        else if (result2.StatusCode >= 400)
                                        {
                                            var errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                            {
                                                errMsgList.Add(result2.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                            }
                                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList));
                                        }
                                        else
                                        {
                                            this.SetPaymentLumpsList(result2);
                                        }
                                        // This is where IsBusy is cleared on the fetch-all path,
                                        // because the return that follows skips the one at the end
                                        // of the outer continuation.
                                        IsBusy = false;
                                    }
                                });
                                return;

                            }
                        }
                        else
                        {
                            this.SetPaymentLumpsList(result);
                            // An empty result still replaces the list, so old rows disappear, and
                            // then a no-data message is shown.
                            if(result.TotalCount == 0)
                            {
                                CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(E0008));
                            }
                        }
                    }
                    IsBusy = false;
                }

            });



        }
        #endregion

        #region SetPaymentLumpsList

        /// <summary>
        /// Replaces the grid rows with the deserialized response body and sets Totalw from the
        /// response's TotalCount, which can differ from the number of rows returned.
        /// </summary>
        private void SetPaymentLumpsList(ApiResultModel param)
        {


            PaymentLumpsList = JsonConvert.DeserializeObject<List<t_payment_lumpsCondition>>(param.ResponseBody);
            // The two command fields are created lazily by their property getters, so these calls
            // rely on the view having read those commands first.
            _openDetailCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();


            if (PaymentLumpsList != null && PaymentLumpsList.Count() > 0)
            {
                // Each new row gets three listeners on IsChecked, one each for the open-tab,
                // delete and detail commands, so checking or unchecking a row updates all three
                // buttons.
                foreach (var model in PaymentLumpsList)
                {
                    //チェック列変更負イベントリスナー　出力ボタン制御
                    var isCheckListener = new PropertyChangedEventListener(model);
                    isCheckListener.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });
                    //チェック列変更負イベントリスナー　削除ボタン制御
                    var isCheckListener2 = new PropertyChangedEventListener(model);
                    isCheckListener2.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _deleteCommand.RaiseCanExecuteChanged();
                    });
                    //切り替えボタン押下可否判定
                    var isCheckListener3 = new PropertyChangedEventListener(model);
                    isCheckListener3.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _openDetailCommand.RaiseCanExecuteChanged();
                    });
                }
            }
            Totalw = param.TotalCount;

        }
        #endregion SetPaymentLumpsList


        /// <summary>
        /// 出金伝票削除
        /// </summary>
        public void DeletePaymentLumps()
        {
            var services = new PaymentLumpsServices();
            IsBusy = true;
            // Rows whose id is null are sent as 0.
            List<int> delIdList = PaymentLumpsList.Where(x => x.IsChecked).Select(x => x.id?? 0).ToList();          
            var result = new ApiResultModel();
            // Only the checked ids are sent, in one request; the API's status decides which
            // message is shown.
            var task = Task.Run(async () =>
             {
                 result = await services.DeletePaymentLumps(delIdList);
                 return;
             });

            Task.WhenAll(new Task[] { task }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    //戻り値判定  正常復帰
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(E0070));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        CurrentDispatcher.Invoke(() =>
                             ShowMessage.ShowMessages(errMsgList));

                    }
                    //業務エラー
                    else if (result.StatusCode == 404)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(E0067));
                    }
                    //システムエラー
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList));
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowInfoMessages(I0001));
                        // The list is searched again right away so deleted rows vanish; that
                        // search sets and clears IsBusy on its own, so the line below may clear it
                        // before the new search finishes.
                        SearchPaymentList();
                        _deleteCommand.RaiseCanExecuteChanged();
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();

                    }
                    IsBusy = false;
                }
            });

        }   
    }
}
