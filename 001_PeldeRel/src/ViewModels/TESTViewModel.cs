/*
 * Backs a screen that collects reference fields (own staff, supplier, supplier staff, department,
 * product, variety, property, postal code and three name categories) and opens the matching search
 * dialogs, calculators, report preview and entry screens. Each code-and-name pair works the same
 * way: the code setter clears or keeps the id and name and starts a background lookup guarded by
 * IsBusy. A search dialog raised through Messenger returns a DialogReturnCode and a record, and
 * the code is written straight to its backing field so the setter's lookup does not fire again. In
 * several dialogs, New opens an entry screen as a tab by reflection. LoadedCommand later applies
 * results left under keys such as TEST|Y_1_3_2 in PeldeRelWindow.CurrentProperties.
 */
using CSharpControls.Wpf;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public class TESTViewModel : ViewModelBase
    {
        /// <summary>
        /// Names this screen. It becomes openParam's window name, goes to CloseClick and is the
        /// third constructor argument of the screens opened by the *OpenNewTab methods. It also
        /// matches the prefix of the literal keys LoadedCommand checks.
        /// </summary>
        String MyWindowName = "TEST";

        /// <summary>
        /// Creates the condition objects before Initialize runs. The three name-category searches
        /// write into _clientNameCondition, _systemNameCondition and _categoryNameCondition without
        /// creating them, so these must not be null by then.
        /// </summary>
        public TESTViewModel()
        {
            _supplierCondition = new m_suppliersCondition();
            _supplierStaffsCondition = new m_supplier_staffsCondition();
            _own_company_staffsCondition = new m_own_company_staffsCondition();
            _clientNameCondition = new m_client_names();
            _systemNameCondition = new m_system_names();
            _categoryNameCondition = new m_category_names();
            Initialize();
        }

        /// <summary>
        /// Sets the window parameter, then loads the combo-box sources on a thread-pool task and
        /// returns before that load ends. Until GetComboBoxSource assigns them,
        /// CustomerRelatedList, SystemRelatedList, CategoryNamesList and ReportTypeList are null
        /// and SelectedReportTypeList has no value.
        /// </summary>
        public override void Initialize()
        {
            // openParam is reassigned by DepositOpen and ProjectListSearch, so afterwards its
            // windowName holds whichever screen was set last, not this one.
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = MyWindowName
            };
            // Starts empty so bindings have a list before the background load replaces it. The
            // postal code setter selects nothing while it is empty.
            _prefectureList = new List<m_prefectures>();

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // Any exception in the load faults taskA and is reported by the continuation
                // below. That includes the prefecture fetch and building the report list.
                await GetComboBoxSource(util);
            }
            );

            // Task.WhenAll over a single task completes when taskA does and carries its fault. The
            // continuation is attached without being awaited, so Initialize itself never waits for
            // the load or throws because of it.
            Task.WhenAll(taskA).ContinueWith(result =>
            {
                // IsCompleted is true for every final state, faulted and canceled included, so
                // this branch always runs and IsBusy is cleared whether or not the load worked.
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        // A faulted load shows E0033 with one message argument. Sources assigned
                        // before the failing step keep their values, because GetComboBoxSource
                        // assigns them one after another.
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" }, MessageBoxDefaultButton.Button1);
                    }
                    IsBusy = false;
                }
            }
            );
        }

        /// <summary>
        /// Fills the sources in a fixed order: prefectures awaited from CommonUtility, then the
        /// three enum-based collections, then the report-type dictionary and its first selection. A
        /// throw at any step leaves every later source unassigned.
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // The true argument is passed through to GetMPrefectureListAsync unchanged. The setter
            // raises PrefecturesList, so bindings move from the empty starting list to the loaded
            // one.
            PrefecturesList = await util.GetMPrefectureListAsync(true);
            // Each EnumHelper.ToCollection call gets the same true flag. The name-category
            // searches later cast the selected item to KeyValuePair<string,string> and parse its
            // key as a byte, so these collections must yield such pairs.
            CustomerRelatedList = EnumHelper.ToCollection<NameKbnEnum.CustomerRelated>(true);
            CategoryNamesList = EnumHelper.ToCollection<NameKbnEnum.AggregateKubun>(true);
            SystemRelatedList = EnumHelper.ToCollection<NameKbnEnum.SystemRelated>(true);

            ReportTypeList = new Dictionary<string, string>();
            // These are the report types offered for printing, added in this order. A ReportTypes
            // member not listed here never appears in ReportTypeList and so cannot reach Print.
            new List<ReportTypes>
            {
                ReportTypes.A_1ProjectSlipEstimateReport,
                ReportTypes.B_1OrderAcknowledgmentReport,
                ReportTypes.C_1ProjectSlipSaleReport,
                ReportTypes.C_2ProjectSlipSaleReport,
                ReportTypes.C_3ProjectSlipSaleReport,
                ReportTypes.D_1PurchaseOrderReport,
                ReportTypes.D_2MaterialCostReport,
                ReportTypes.D_3WorkingCostReport,
                ReportTypes.D_4OtherExpensesReport,
                ReportTypes.E_1SubmissionLetterReport,
                ReportTypes.F_1TotalBillingSlipStandardReport,
                ReportTypes.F_2TotalBillingSlipDetailReport,
                ReportTypes.H_1FrontAllocationPaymentReport,
                ReportTypes.H_2AccountsReceivableItemManagementReport,
                ReportTypes.I_1PurchaseOrderReport,
                ReportTypes.I_2WorkingDirectionsReport,
                ReportTypes.J_2PurchaseReport,
                ReportTypes.K_1SubmissionLetterReport,
                ReportTypes.L_1TotalPaymentFormStandardReport,
                ReportTypes.L_2TotalPaymentFormDetailReport,
                ReportTypes.N_1AccountsPayableManagementReport,
                ReportTypes.N_2AccountsPayableBalanceAggregateReport,
                ReportTypes.O_1PropertyLedgerReport,
                ReportTypes.X_1DMLabelReport
            }.ForEach(x =>
            {
                // The key is the member's integer value as text, so Print can parse it back. The
                // label is the member name's first three characters, a full-width colon and the
                // display name; for example C_2ProjectSlipSaleReport gives C_2： followed by its
                // display name. Dictionary.Add throws on a repeated key, so two listed members
                // sharing one integer would fault the whole load.
                ReportTypeList.Add(((int)x).ToString(), x.ToString().Substring(0, 3) + "：" + EnumDisplayName.GetName<ReportTypes>(x));
            });
            // Starts with the first entry the dictionary enumerates, so Print has a report type
            // before the user picks one. The list above is never empty, so First does not throw
            // here.
            SelectedReportTypeList = ReportTypeList.First();
        }

        #region コマンド

        private ViewModelCommand _LoadedCommand;
        /// <summary>
        /// Applies results that other screens left in PeldeRelWindow.CurrentProperties under keys
        /// for this screen. While IsBusy is set it returns at once and leaves the entries for a
        /// later run.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return this._LoadedCommand
                    ?? (this._LoadedCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        #region 遷移元画面　＜データ双方向＞

                        // 遷移元画面　＜データ双方向＞
                        if (PeldeRelWindow.CurrentProperties.Contains("TEST|Y_1_3_2"))
                        {
                            // The cast expects a CommonPageDataCollection; an entry of any other
                            // type throws InvalidCastException. A null entry skips the switch but
                            // is still removed after it.
                            CommonPageDataCollection sender = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties["TEST|Y_1_3_2"];
                            if (sender != null)
                            {
                                int? returnCode = sender.ReturnCode;
                                int? processingFlag = sender.ProcessingFlag;

                                if (returnCode != null)
                                {
                                    // A return code other than New, Return or Cancel matches no
                                    // case and applies nothing, but the entry is still removed.
                                    switch (returnCode)
                                    {
                                        // 新規マスタ登録
                                        case (int)CommonEnums.DialogReturnCode.New:
                                            // データを格納する
                                            if (sender.DataClass != null)
                                            {
                                                // On New the entry carries the created department.
                                                // Id and name go through their setters, but the code
                                                // goes to _departmentCode and is raised by name, so
                                                // the DepartmentCode setter's lookup is not started.
                                                m_departments result = (m_departments)sender.DataClass;
                                                DepartmentId = result.id;
                                                DepartmentName = result.department_name;
                                                _departmentCode = result.department_cd;
                                                this.RaisePropertyChanged("DepartmentCode");
                                            }
                                            break;
                                        case (int)CommonEnums.DialogReturnCode.Return:
                                        case (int)CommonEnums.DialogReturnCode.Cancel:
                                            // Return and Cancel apply nothing, and the entry is
                                            // removed below.
                                            break;
                                    }
                                }
                            }
                            // Removed after any result, so the same result is not applied twice.
                            PeldeRelWindow.CurrentProperties.Remove("TEST|Y_1_3_2");
                        }
                        // Removal differs from the department entry: the Remove sits inside the
                        // null check, so a null entry stays in CurrentProperties. A non-null entry
                        // with a New, null or unmatched return code is removed.
                        if (PeldeRelWindow.CurrentProperties.Contains("TEST|Y_3_1_2"))
                        {
                            CommonPageDataCollection sender = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties["TEST|Y_3_1_2"];
                            if (sender != null)
                            {
                                int? returnCode = sender.ReturnCode;
                                int? processingFlag = sender.ProcessingFlag;

                                if (returnCode != null)
                                {
                                    switch (returnCode)
                                    {
                                        // 新規マスタ登録
                                        case (int)CommonEnums.DialogReturnCode.New:
                                            // データを格納する
                                            if (sender.DataClass != null)
                                            {
                                                // PropertyId and PropertyName filled here are what
                                                // ProjectListSearch checks before opening the
                                                // project list. The code is written to the field and
                                                // raised by name like the other code fields.
                                                m_properties result = (m_properties)sender.DataClass;
                                                PropertyId = result.id;
                                                PropertyName = result.property_name;
                                                _propertyCode = result.property_code;
                                                this.RaisePropertyChanged("PropertyCode");
                                            }
                                            break;
                                        case (int)CommonEnums.DialogReturnCode.Return:
                                        case (int)CommonEnums.DialogReturnCode.Cancel:
                                            // Return and Cancel return before the Remove.
                                            return;
                                    }
                                }
                                PeldeRelWindow.CurrentProperties.Remove("TEST|Y_3_1_2");
                            }
                        }

                        #endregion

                    }));
            }
        }

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Closes this screen by passing MyWindowName ("TEST") to CloseClick.
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(() =>
                    {
                        CloseClick(MyWindowName);
                    }));
            }
        }

        #region 参照ボタン:プロジェクト参照ボタンClick Command

        private ViewModelCommand _ProjectSearchCommand;
        public ViewModelCommand ProjectSearchCommand
        {
            get
            {
                if (_ProjectSearchCommand == null)
                    _ProjectSearchCommand = new ViewModelCommand(ProjectSearch);
                return _ProjectSearchCommand;
            }
        }

        /// <summary>
        /// Opens the project search with a fresh condition, so earlier search input does not carry
        /// over. Return shows the chosen project, and New clears the display and opens the C_1
        /// entry screen. Cancel, a null code or an unmatched code falls through to the last line
        /// and clears the display.
        /// </summary>
        public void ProjectSearch()
        {
            ProjectbasesCondition = new t_project_basesCondition();
            // Constant.FLAG_ON and the Reference processing flag go to the dialog's constructor.
            // The using block disposes the dialog's view model after its result has been read.
            using (Z_3_1ViewModel msgView = new Z_3_1ViewModel(ProjectbasesCondition, Constant.FLAG_ON, (int)CommonEnums.ProcessingFlags.Reference))
            {
                // ReturnModel is read right after Raise, so the dialog's result must already be
                // set when Raise returns, as it is when the transition is shown modally.
                Messenger.Raise(new TransitionMessage(msgView, "ProjectSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:
                            break;
                        case (int)CommonEnums.DialogReturnCode.Return:
                            t_project_bases result = (t_project_bases)msgView.ReturnModel.DataClass;
                            // Joins id, code and name with colons; for example id 12, code P001
                            // and name Foo give 12:P001:Foo. Return exits before the display is
                            // cleared below.
                            ProjectDisp = result.id + ":" + result.project_code + ":" + result.project_name;
                            this.RaisePropertyChanged("OwnCompanyStaffsCode");
                            return;
                        case (int)CommonEnums.DialogReturnCode.New:
                            ProjectDisp = "";
                            C_1OpenNewTab();
                            return;
                    }
                }
                ProjectDisp = string.Empty;
            }
        }

        private string _projectDisp;
        public string ProjectDisp
        {
            get
            { return _projectDisp; }
            set
            {
                if (_projectDisp == value)
                    return;
                _projectDisp = value;
                RaisePropertyChanged(nameof(ProjectDisp));

            }
        }

        private t_project_basesCondition _projectbasesCondition;
        /// <summary>
        /// Each ProjectSearch assigns a new instance, which never equals the old reference, so this
        /// property raises a change on every search.
        /// </summary>
        public t_project_basesCondition ProjectbasesCondition
        {
            get { return _projectbasesCondition; }
            set
            {
                if (_projectbasesCondition == value)
                    return;
                _projectbasesCondition = value;
                RaisePropertyChanged(nameof(ProjectbasesCondition));
            }
        }

        /// <summary>
        /// Builds the C_1 screen by name through reflection. Type.GetType resolves both full names
        /// in this assembly, the window is created with its parameterless constructor and the pair
        /// opens as a tab keyed C_1. If a name fails to resolve, Type.GetType returns null and
        /// CreateInstance throws.
        /// </summary>
        private void C_1OpenNewTab()
        {
            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels.C_1ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views.C_1Window");
            object[] param = {
                    (int)CommonEnums.ProcessingFlags.New,
                    null,
                    MyWindowName
                };
            C_1Window view = (C_1Window)Activator.CreateInstance(viewType);
            // This CreateInstance overload with a null binder and culture picks the public
            // constructor whose parameters fit the argument array. Here that is the New processing
            // flag, a null that fits any reference or nullable parameter, and this screen's name.
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null,
                          param, null);
            view.DataContext = viewModel;
            OpenTabWithParam("C_1", view);
        }

        #endregion

        #region 参照ボタン:自社担当者参照ボタンClick Command

        private ViewModelCommand _bStaffsSearchCommand;
        public ViewModelCommand BStaffsSearchCommand
        {
            get
            {
                if (_bStaffsSearchCommand == null)
                    _bStaffsSearchCommand = new ViewModelCommand(MOwnCompanyStaffSearch);
                return _bStaffsSearchCommand;
            }
        }

        /// <summary>
        /// Opens the own-company staff search with a fresh condition. Return fills name and id,
        /// then writes the code to _ownCompanyStaffsCode, because going through the
        /// OwnCompanyStaffsCode setter would clear the name and id just set and start a lookup. New
        /// opens the Y_1_2_2 entry screen; Cancel and a null code change nothing.
        /// </summary>
        public void MOwnCompanyStaffSearch()
        {
            OwnCompanyStaffsCondition = new m_own_company_staffsCondition();
            using (Z_2_6ViewModel msgView = new Z_2_6ViewModel(OwnCompanyStaffsCondition, (int)CommonEnums.ProcessingFlags.Reference))
            {
                Messenger.Raise(new TransitionMessage(msgView, "BStaffsSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:
                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_own_company_staffs result = (m_own_company_staffs)msgView.ReturnModel.DataClass;
                            OwnCompanyStaffsName = result.staff_name;
                            //自社担当者.自社担当者IDをセットする
                            OwnCompanyStaffsId = result.id;
                            _ownCompanyStaffsCode = result.staff_cd;
                            this.RaisePropertyChanged("OwnCompanyStaffsCode");
                            break;

                        case (int)CommonEnums.DialogReturnCode.New:
                            Y_1_2_2OpenNewTab();
                            break;
                    }
                }
            }
        }

        private m_own_company_staffsCondition _own_company_staffsCondition;
        public m_own_company_staffsCondition OwnCompanyStaffsCondition
        {
            get { return _own_company_staffsCondition; }
            set
            {
                if (_own_company_staffsCondition == value)
                    return;
                _own_company_staffsCondition = value;
                RaisePropertyChanged(nameof(OwnCompanyStaffsCondition));
            }
        }

        /// <summary>
        /// Null means no staff is chosen. Every change of the code resets it to null until a lookup
        /// or the dialog fills it again.
        /// </summary>
        private int? _ownCompanyStaffsId = null;
        /// <summary>
        /// 自社担当者.自社担当者IDを保持
        /// </summary>
        public int? OwnCompanyStaffsId
        {
            get
            { return _ownCompanyStaffsId; }
            set
            {
                if (_ownCompanyStaffsId == value)
                    return;
                _ownCompanyStaffsId = value;
                RaisePropertyChanged(nameof(OwnCompanyStaffsId));
            }
        }

        private string _ownCompanyStaffsName = string.Empty;
        /// <summary>
        /// 自社担当者.自社担当者名を保持（画面用）
        /// </summary>
        public string OwnCompanyStaffsName
        {
            get
            {
                return _ownCompanyStaffsName;
            }
            set
            {
                if (_ownCompanyStaffsName != value)
                {
                    _ownCompanyStaffsName = value;
                    RaisePropertyChanged(nameof(OwnCompanyStaffsName));
                }
            }
        }

        private string _ownCompanyStaffsCode = string.Empty;
        /// <summary>
        /// Any change first clears id and name and raises the code, then starts a lookup only for a
        /// non-blank code. For example, setting "  " leaves the id null and the name empty with no
        /// lookup.
        /// </summary>
        public string OwnCompanyStaffsCode
        {
            get
            {
                return _ownCompanyStaffsCode;
            }
            set
            {
                if (_ownCompanyStaffsCode != value)
                {
                    _ownCompanyStaffsCode = value;
                    OwnCompanyStaffsId = null;
                    OwnCompanyStaffsName = string.Empty;
                    RaisePropertyChanged(nameof(OwnCompanyStaffsCode));
                    if (!string.IsNullOrWhiteSpace(_ownCompanyStaffsCode))
                    {
                        SetOwnCompanyStaffsData();
                    }
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetOwnCompanyStaffsData()
        {
            // While a load or another lookup holds IsBusy, the code stays as set but is not looked
            // up, so the id and name cleared by the setter stay empty. The task reads
            // _ownCompanyStaffsCode when it runs, not when it is queued.
            if (IsBusy)
            {
                return;
            }

            CommonUtility util = new CommonUtility();

            // 実行結果
            m_own_company_staffs model = new m_own_company_staffs();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                model = await util.GetOwnCompanyStaffsByCodeAsync(_ownCompanyStaffsCode);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // The captured model is replaced inside the task. A null result (no staff for that
                // code) or a faulted lookup leaves the id and name empty. IsBusy is cleared in
                // every case because the continuation runs once the task reaches any final state.
                if (resulTask.IsCompleted && !resulTask.IsFaulted && model != null)
                {
                    // 自社担当者ID
                    OwnCompanyStaffsId = model.id;
                    // 自社担当者名
                    OwnCompanyStaffsName = model.staff_name;
                    // 自社担当者コード
                    _ownCompanyStaffsCode = model.staff_cd;
                    // The code goes to the field and is raised by name so the setter does not
                    // clear the id and name just filled or start another lookup. The shown code
                    // becomes the stored staff_cd, which can differ in form from what was typed.
                    this.RaisePropertyChanged("OwnCompanyStaffsCode");
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }

        /// <summary>
        /// Same reflective construction as C_1OpenNewTab, opening the Y_1_2_2 entry screen in a tab
        /// keyed Y_1_2_2. Both the own-staff search and the supplier search call it on New.
        /// </summary>
        private void Y_1_2_2OpenNewTab()
        {
            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels.Y_1_2_2ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views.Y_1_2_2Window");
            object[] param = {
                    (int)CommonEnums.ProcessingFlags.New,
                    null,
                    MyWindowName
                };
            Y_1_2_2Window view = (Y_1_2_2Window)Activator.CreateInstance(viewType);
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null,
                          param, null);
            view.DataContext = viewModel;
            OpenTabWithParam("Y_1_2_2", view);
        }

        #endregion

        #region 参照ボタン:顧客系参照ボタンClick Command

        private object _customerRelatedList;
        /// <summary>
        /// Holds whatever EnumHelper.ToCollection returns for customer-related name kinds. It stays
        /// null until GetComboBoxSource assigns it.
        /// </summary>
        public object CustomerRelatedList
        {
            get { return _customerRelatedList; }
            set
            {
                if (_customerRelatedList == value)
                    return;
                _customerRelatedList = value;
                RaisePropertyChanged(nameof(CustomerRelatedList));
            }
        }

        private object _selectedCustomerRelated;
        /// <summary>
        /// The setter compares by reference because the type is object, so an equal but separately
        /// boxed pair still raises a change. OpenRefClientNamesWindow casts this value to
        /// KeyValuePair&lt;string,string&gt;.
        /// </summary>
        public object SelectedCustomerRelated
        {
            get { return _selectedCustomerRelated; }
            set
            {
                if (_selectedCustomerRelated == value)
                    return;
                _selectedCustomerRelated = value;
                RaisePropertyChanged(nameof(SelectedCustomerRelated));
            }
        }

        private ViewModelCommand _clientNamesSearchCommand;

        public ViewModelCommand ClientNamesSearchCommand
        {
            get
            {
                return _clientNamesSearchCommand
                    ?? (_clientNamesSearchCommand = new ViewModelCommand(() =>
                    {
                        OpenRefClientNamesWindow();
                    }));
            }
        }

        /// <summary>
        /// Requires a customer-related kind: with none selected it shows E0045 with the arguments
        /// 名称区分, 1 and 7 and opens no dialog. Otherwise the selected key, parsed as a byte, filters
        /// the client-name search.
        /// </summary>
        public void OpenRefClientNamesWindow()
        {
            m_client_names condition = new m_client_names { };
            if (_selectedCustomerRelated != null)
            {
                // byte.Parse throws FormatException for non-numeric text and OverflowException for
                // a number outside 0 to 255. The cast throws if the selection is not a
                // KeyValuePair<string,string>.
                condition.name_type = byte.Parse(((System.Collections.Generic.KeyValuePair<string, string>)_selectedCustomerRelated).Key);

                using (Z_2_9ViewModel msgView = new Z_2_9ViewModel(condition))
                {
                    Messenger.Raise(new TransitionMessage(msgView, "ClientNamesSearchCommand"));
                    if (msgView.ReturnModel.ReturnCode != null)
                    {
                        switch (msgView.ReturnModel.ReturnCode)
                        {
                            case (int)CommonEnums.DialogReturnCode.Cancel:

                                break;

                            case (int)CommonEnums.DialogReturnCode.Return:
                                m_client_names result = (m_client_names)msgView.ReturnModel.DataClass;
                                // Return writes the pick, taken from msgView.SelectedData, into
                                // ClientNameCondition.name_value as id=「id」: name; for example id
                                // 3 and name Foo give id=「3」: Foo. ClientNameCondition itself is
                                // not replaced, so this class raises no change for it.
                                _clientNameCondition.name_value = "id=「" + msgView.SelectedData.id + "」: " + msgView.SelectedData.name_value;
                                break;
                        }
                    }
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0045, new string[] { "名称区分", "1", "7" }, MessageBoxDefaultButton.Button1);
            }
        }

        private m_client_names _clientNameCondition;
        public m_client_names ClientNameCondition
        {
            get { return _clientNameCondition; }
            set
            {
                if (_clientNameCondition == value)
                    return;
                _clientNameCondition = value;
                RaisePropertyChanged(nameof(ClientNameCondition));
            }
        }

        #endregion

        #region 参照ボタン:システム系参照ボタンClick Command

        private object _systemRelatedList;
        /// <summary>
        /// Holds the system-related name kinds from EnumHelper.ToCollection; null until the
        /// background load assigns it.
        /// </summary>
        public object SystemRelatedList
        {
            get { return _systemRelatedList; }
            set
            {
                if (_systemRelatedList == value)
                    return;
                _systemRelatedList = value;
                RaisePropertyChanged(nameof(SystemRelatedList));
            }
        }

        private object _selectedSystemRelated;
        public object SelectedSystemRelated
        {
            get { return _selectedSystemRelated; }
            set
            {
                if (_selectedSystemRelated == value)
                    return;
                _selectedSystemRelated = value;
                RaisePropertyChanged(nameof(SelectedSystemRelated));
            }
        }

        private ViewModelCommand _systemtNamesSearchCommand;

        public ViewModelCommand SystemNamesSearchCommand
        {
            get
            {
                return _systemtNamesSearchCommand
                    ?? (_systemtNamesSearchCommand = new ViewModelCommand(() =>
                    {
                        OpenRefSystemNamesWindow();
                    }));
            }
        }

        /// <summary>
        /// Same flow as the client-name search, using the system-related selection and Z_2_8. With
        /// nothing selected, E0045 gets 名称区分, 1 and 5.
        /// </summary>
        public void OpenRefSystemNamesWindow()
        {
            m_system_names condition = new m_system_names { };
            if (_selectedSystemRelated != null)
            {
                condition.name_type = byte.Parse(((System.Collections.Generic.KeyValuePair<string, string>)_selectedSystemRelated).Key);

                using (Z_2_8ViewModel msgView = new Z_2_8ViewModel(condition))
                {
                    Messenger.Raise(new TransitionMessage(msgView, "SystemNamesSearchCommand"));
                    if (msgView.ReturnModel.ReturnCode != null)
                    {
                        switch (msgView.ReturnModel.ReturnCode)
                        {
                            case (int)CommonEnums.DialogReturnCode.Cancel:

                                break;

                            case (int)CommonEnums.DialogReturnCode.Return:
                                m_system_names result = (m_system_names)msgView.ReturnModel.DataClass;
                                // Stores the pick as id=「id」: name in
                                // SystemNameCondition.name_value without replacing the condition
                                // object.
                                _systemNameCondition.name_value = "id=「" + msgView.SelectedData.id + "」: " + msgView.SelectedData.name_value;
                                break;
                        }
                    }
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0045, new string[] { "名称区分", "1", "5" }, MessageBoxDefaultButton.Button1);
            }
        }

        private m_system_names _systemNameCondition;
        public m_system_names SystemNameCondition
        {
            get { return _systemNameCondition; }
            set
            {
                if (_systemNameCondition == value)
                    return;
                _systemNameCondition = value;
                RaisePropertyChanged(nameof(SystemNameCondition));
            }
        }

        #endregion

        #region 参照ボタン:集計区分参照ボタンClick Command

        private object _categoryNamesList;
        /// <summary>
        /// Holds the aggregate-category name kinds from EnumHelper.ToCollection; null until the
        /// background load assigns it.
        /// </summary>
        public object CategoryNamesList
        {
            get { return _categoryNamesList; }
            set
            {
                if (_categoryNamesList == value)
                    return;
                _categoryNamesList = value;
                RaisePropertyChanged(nameof(CategoryNamesList));
            }
        }

        private object _selectedCategoryName;
        public object SelectedCategoryName
        {
            get { return _selectedCategoryName; }
            set
            {
                if (_selectedCategoryName == value)
                    return;
                _selectedCategoryName = value;
                RaisePropertyChanged(nameof(SelectedCategoryName));
            }
        }

        private ViewModelCommand categorySearchCommand;

        public ViewModelCommand CategorySearchCommand
        {
            get
            {
                return categorySearchCommand
                    ?? (categorySearchCommand = new ViewModelCommand(() =>
                    {
                        OpenRefCategorySearchWindow();
                    }));
            }
        }

        /// <summary>
        /// Same flow again for aggregate categories through Z_2_7. With nothing selected, E0045
        /// gets the same arguments as the client-name search.
        /// </summary>
        public void OpenRefCategorySearchWindow()
        {
            m_category_names condition = new m_category_names { };
            if (_selectedCategoryName != null)
            {
                condition.name_type = byte.Parse(((System.Collections.Generic.KeyValuePair<string, string>)_selectedCategoryName).Key);

                using (Z_2_7ViewModel msgView = new Z_2_7ViewModel(condition))
                {
                    Messenger.Raise(new TransitionMessage(msgView, "CategorySearchCommand"));
                    if (msgView.ReturnModel.ReturnCode != null)
                    {
                        switch (msgView.ReturnModel.ReturnCode)
                        {
                            case (int)CommonEnums.DialogReturnCode.Cancel:

                                break;

                            case (int)CommonEnums.DialogReturnCode.Return:
                                m_category_names result = (m_category_names)msgView.ReturnModel.DataClass;
                                // Stores the pick as id=「id」: name in
                                // CategoryNameCondition.name_value.
                                _categoryNameCondition.name_value = "id=「" + msgView.SelectedData.id + "」: " + msgView.SelectedData.name_value;
                                break;
                        }
                    }
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0045, new string[] { "名称区分", "1", "7" }, MessageBoxDefaultButton.Button1);
            }
        }

        private m_category_names _categoryNameCondition;
        public m_category_names CategoryNameCondition
        {
            get { return _categoryNameCondition; }
            set
            {
                if (_categoryNameCondition == value)
                    return;
                _categoryNameCondition = value;
                RaisePropertyChanged(nameof(CategoryNameCondition));
            }
        }

        #endregion

        #region 参照ボタン:取引先参照ボタンClick Command

        private ViewModelCommand _SupplierSearchCommand;

        public ViewModelCommand SupplierSearchCommand
        {
            get
            {
                if (_SupplierSearchCommand == null)
                    _SupplierSearchCommand = new ViewModelCommand(SupplierSearch);
                return _SupplierSearchCommand;
            }
        }

        /// <summary>
        /// Opens the supplier search in the Normal processing mode with a fresh condition. Return
        /// fills name and id, then writes the code to _supplierCode so the SupplierCode setter
        /// neither clears them nor repeats the lookup. New opens the Y_1_2_2 screen; Cancel and a
        /// null code change nothing.
        /// </summary>
        public void SupplierSearch()
        {
            supplierCondition = new m_suppliersCondition();
            using (Z_2_1ViewModel msgView = new Z_2_1ViewModel(supplierCondition, (int)CommonEnums.ProcessingFlags.Normal))
            {
                Messenger.Raise(new TransitionMessage(msgView, "SupplierSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:
                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_suppliers result = (m_suppliers)msgView.ReturnModel.DataClass;
                            SupplierName = result.supplier_name;
                            SupplierId = result.id;
                            //取引先コード
                            _supplierCode = result.supplier_cd;
                            this.RaisePropertyChanged("SupplierCode");
                            break;

                        case (int)CommonEnums.DialogReturnCode.New:
                            Y_1_2_2OpenNewTab();
                            break;
                    }
                }
            }
        }

        private m_suppliersCondition _supplierCondition;
        public m_suppliersCondition supplierCondition
        {
            get { return _supplierCondition; }
            set
            {
                if (_supplierCondition == value)
                    return;
                _supplierCondition = value;
                RaisePropertyChanged(nameof(supplierCondition));
            }
        }

        /// <summary>
        /// When above zero, SupplierStaffSearch uses this id together with SupplierCode to narrow
        /// the supplier staff search.
        /// </summary>
        private int? _supplierId = null;
        /// <summary>
        /// 取引先.取引先IDを保持
        /// </summary>
        public int? SupplierId
        {
            get
            { return _supplierId; }
            set
            {
                if (_supplierId == value)
                    return;
                _supplierId = value;
                RaisePropertyChanged(nameof(SupplierId));
            }
        }

        private string _supplierName = string.Empty;
        /// <summary>
        /// 取引先.取引先名を保持（画面用）
        /// </summary>
        public string SupplierName
        {
            get
            {
                return _supplierName;
            }
            set
            {
                if (_supplierName != value)
                {
                    _supplierName = value;
                    RaisePropertyChanged(nameof(SupplierName));
                }
            }
        }

        private string _supplierCode = string.Empty;
        /// <summary>
        /// 取引先.取引先コード
        /// </summary>
        public string SupplierCode
        {
            get
            {
                return _supplierCode;
            }
            // Like the staff code setter, any change clears the id and name before a lookup.
            set
            {
                if (_supplierCode != value)
                {
                    _supplierCode = value;
                    if (_supplierCode == null || string.IsNullOrWhiteSpace(_supplierCode))
                    {
                        SupplierId = null;
                        SupplierName = string.Empty;
                    }
                    else
                    {
                        SupplierId = null;
                        SupplierName = string.Empty;
                        // The lookup is started before SupplierCode is raised. Its continuation
                        // may later replace _supplierCode with the stored form and raise it again.
                        SetSupplierData();
                    }
                    RaisePropertyChanged(nameof(SupplierCode));
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetSupplierData()
        {
            // Same busy guard as the staff lookup: a code set while busy is kept, but the id and
            // name stay as the setter cleared them.
            if (IsBusy)
            {
                return;
            }

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            //コード一致取引先情報を保持
            m_suppliers sup = new m_suppliers();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                sup = await util.GetSuppliersByCodeAsync(_supplierCode, 1);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && sup != null)
                {
                    //取引先ID
                    SupplierId = sup.id;
                    //取引先コード
                    _supplierCode = sup.supplier_cd;
                    // Raised after the field write so the setter's clearing and lookup stay out of
                    // it. The name is set after this, so a view sees the code change before the
                    // name.
                    RaisePropertyChanged(nameof(SupplierCode));
                    //取引先名
                    SupplierName = sup.supplier_name;
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }

        #endregion

        #region 参照ボタン:部署参照ボタンClick Command

        private int? _departmentId = null;
        //部署ID
        public int? DepartmentId
        {
            get { return _departmentId; }
            set
            {
                if (_departmentId == value)
                    return;
                _departmentId = value;
                RaisePropertyChanged(nameof(DepartmentId));
            }
        }

        private string _departmentName = string.Empty;
        /// <summary>
        /// 部署.部署名
        /// </summary>
        public string DepartmentName
        {
            get
            {
                return _departmentName;
            }
            set
            {
                if (_departmentName != value)
                {
                    _departmentName = value;
                    RaisePropertyChanged(nameof(DepartmentName));
                }
            }
        }

        private string _departmentCode = String.Empty;

        public string DepartmentCode
        {
            get { return _departmentCode; }
            set
            {
                if (_departmentCode != value)
                {
                    _departmentCode = value;
                    // A blank code clears id and name and raises the code here. A non-blank code
                    // keeps the previous id and name and leaves the code's change notification to
                    // the lookup, which raises DepartmentCode only when a department is found.
                    if (String.IsNullOrWhiteSpace(_departmentCode))
                    {
                        DepartmentId = null;
                        DepartmentName = string.Empty;
                        RaisePropertyChanged(nameof(DepartmentCode));
                    }
                    else
                    {
                        SetDepartmentData();
                    }
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetDepartmentData()
        {
            // Returns without a lookup while busy. Because the setter did not clear them, the
            // previous id and name then stay beside the new code.
            if (IsBusy)
            {
                return;
            }

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            //コード一致データを保持
            m_departments model = new m_departments();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                model = await util.GetDepartmentByCodeAsync(_departmentCode);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && model != null)
                {
                    //部署ID
                    DepartmentId = model.id;
                    //部署名
                    DepartmentName = model.department_name;
                    //部署コード
                    _departmentCode = model.department_cd;
                    // Written to the field and raised by name so the DepartmentCode setter does
                    // not run and start a second lookup from inside this continuation.
                    RaisePropertyChanged(nameof(DepartmentCode));
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }

        private ViewModelCommand _departmentsSearchCommand;
        public ViewModelCommand DepartmentsSearchCommand
        {
            get
            {
                return _departmentsSearchCommand ?? (_departmentsSearchCommand = new ViewModelCommand(() =>
                  {
                      OpenRefDepartmentsWindow();
                  }));
            }
        }
        /// <summary>
        /// Prefills the department search with the current code when it is non-empty, in Reference
        /// mode. Return fills name, id and code. New opens the Y_1_3_2 entry screen, and
        /// LoadedCommand's TEST|Y_1_3_2 branch fills the department from a New result found there.
        /// </summary>
        private void OpenRefDepartmentsWindow()
        {
            m_departmentsCondition condition = new m_departmentsCondition { };
            if (!String.IsNullOrEmpty(_departmentCode))
            {
                condition.department_cd = _departmentCode;
            }

            using (Z_2_10ViewModel msgView = new Z_2_10ViewModel(condition, (int)CommonEnums.ProcessingFlags.Reference))
            {
                Messenger.Raise(new TransitionMessage(msgView, "DepartmentsSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:

                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_departments result = (m_departments)msgView.ReturnModel.DataClass;
                            DepartmentName = result.department_name;
                            DepartmentId = result.id;
                            _departmentCode = result.department_cd;
                            this.RaisePropertyChanged("DepartmentCode");
                            break;

                        case (int)CommonEnums.DialogReturnCode.New:
                            Y_1_3_2OpenNewTab();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reflective construction as in C_1OpenNewTab, for the Y_1_3_2 department entry screen in
        /// a tab keyed Y_1_3_2.
        /// </summary>
        private void Y_1_3_2OpenNewTab()
        {
            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels.Y_1_3_2ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views.Y_1_3_2Window");
            object[] param = {
                    (int)CommonEnums.ProcessingFlags.New,
                    null,
                    MyWindowName
                };
            Y_1_3_2Window view = (Y_1_3_2Window)Activator.CreateInstance(viewType);
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null,
                          param, null);
            view.DataContext = viewModel;
            OpenTabWithParam("Y_1_3_2", view);
        }

        #endregion

        #region 参照ボタン:商品参照ボタンClick Command

        private ViewModelCommand _productsSearchCommand;
        private int? _productsId = null;
        //商品ID
        public int? ProductsId
        {
            get { return _productsId; }
            set
            {
                if (_productsId == value)
                    return;
                _productsId = value;
                RaisePropertyChanged(nameof(ProductsId));
            }
        }

        private string _productsName = string.Empty;
        /// <summary>
        /// 商品.商品名を保持（画面用）
        /// </summary>
        public string ProductsName
        {
            get
            {
                return _productsName;
            }
            set
            {
                if (_productsName != value)
                {
                    _productsName = value;
                    RaisePropertyChanged(nameof(ProductsName));
                }
            }
        }

        private string _productsCode = String.Empty;

        /// <summary>
        /// Works like the own-staff code: any change clears id and name and raises the code before
        /// a lookup runs.
        /// </summary>
        public string ProductsCode
        {
            get { return _productsCode; }
            set
            {
                if (_productsCode != value)
                {
                    _productsCode = value;
                    ProductsId = null;
                    ProductsName = string.Empty;
                    this.RaisePropertyChanged("ProductsCode");
                    // A blank or whitespace-only code skips the lookup, leaving id and name as
                    // just cleared.
                    if (!string.IsNullOrWhiteSpace(_productsCode))
                    {
                        SetProductsData();
                    }
                }
            }
        }

        private string _makerName = string.Empty;

        /// <summary>
        /// Holds a maker name for the view. Neither the product lookup nor the product dialog
        /// changes it.
        /// </summary>
        public string MakerName
        {
            get
            {
                return _makerName;
            }
            set
            {
                if (_makerName != value)
                {
                    _makerName = value;
                    RaisePropertyChanged(nameof(MakerName));
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetProductsData()
        {
            // Busy guard as in the other lookups: the code stays, the cleared id and name stay
            // empty.
            if (IsBusy)
            {
                return;
            }

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            //コード一致データを保持
            m_products model = new m_products();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                model = await util.GetProductsByCodeAsync(_productsCode);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && model != null)
                {
                    //商品ID
                    ProductsId = model.id;
                    //商品コード
                    _productsCode = model.product_cd;
                    // Written to the field so the ProductsCode setter does not clear the id just
                    // set and start another lookup. The name follows after the raise.
                    this.RaisePropertyChanged("ProductsCode");
                    //商品名
                    ProductsName = model.product_name;
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }

        public ViewModelCommand ProductsSearchCommand
        {
            get
            {
                return _productsSearchCommand ?? (_productsSearchCommand = new ViewModelCommand(() =>
                  {
                      OpenRefProductsWindow();
                  }));
            }
        }
        /// <summary>
        /// Any non-null code goes into the condition, the empty string included. _productsCode
        /// starts as String.Empty, so the condition gets a code unless null was bound. Return fills
        /// name, id and code; New opens Y_4_1_2.
        /// </summary>
        private void OpenRefProductsWindow()
        {
            m_productsCondition condition = new m_productsCondition { };
            if (_productsCode != null)
            {
                condition.product_cd = _productsCode;
            }

            using (Z_2_3ViewModel msgView = new Z_2_3ViewModel(condition, (int)CommonEnums.ProcessingFlags.Reference))
            {
                Messenger.Raise(new TransitionMessage(msgView, "ProductsSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:

                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_products result = (m_products)msgView.ReturnModel.DataClass;
                            ProductsName = result.product_name;
                            ProductsId = result.id;
                            _productsCode = result.product_cd;
                            this.RaisePropertyChanged("ProductsCode");
                            break;

                        case (int)CommonEnums.DialogReturnCode.New:
                            Y_4_1_2OpenNewTab();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reflective construction as in C_1OpenNewTab, for the Y_4_1_2 product entry screen in a
        /// tab keyed Y_4_1_2.
        /// </summary>
        private void Y_4_1_2OpenNewTab()
        {
            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels.Y_4_1_2ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views.Y_4_1_2Window");
            object[] param = {
                    (int)CommonEnums.ProcessingFlags.New,
                    null,
                    MyWindowName
                };
            Y_4_1_2Window view = (Y_4_1_2Window)Activator.CreateInstance(viewType);
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null,
                          param, null);
            view.DataContext = viewModel;
            OpenTabWithParam("Y_4_1_2", view);
        }
        #endregion

        #region 参照ボタン:郵便番号ClickCommand
        private string _address_1;
        /// <summary>
        /// Receives the address from a single postal code match or from the postal code dialog, and
        /// becomes null when the postal code is emptied.
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 != value)
                {
                    _address_1 = value;
                    RaisePropertyChanged(nameof(address_1));
                }
            }
        }

        private string _address_2;
        /// <summary>
        /// Changed only through its setter; neither the postal code lookup nor the dialog touches
        /// it.
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 != value)
                {
                    _address_2 = value;
                    RaisePropertyChanged(nameof(address_2));
                }
            }
        }

        private List<m_prefectures> _prefectureList = new List<m_prefectures>();
        /// <summary>
        /// Replaced as a whole by the background load. Prefecture matching by name reads this list,
        /// so a postal code match made before the load ends selects no prefecture.
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get { return _prefectureList; }
            set
            {
                if (_prefectureList == value)
                    return;
                _prefectureList = value;
                RaisePropertyChanged(nameof(PrefecturesList));
            }
        }

        private m_prefectures _selectedPrefectures;
        /// <summary>
        /// Chosen by name from a postal code result, or set to the list's first entry when the
        /// postal code is cleared. OpenRefPostalCodesWindow passes its id as a search condition.
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get { return _selectedPrefectures; }
            set
            {
                if (_selectedPrefectures == value)
                    return;
                _selectedPrefectures = value;
                RaisePropertyChanged(nameof(SelectedPrefectures));
            }
        }

        private string _postal_code = String.Empty;
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                if (_postal_code != value)
                {
                    _postal_code = value;
                    // Only null or empty counts as cleared; a whitespace-only code still goes to
                    // the postal lookup.
                    if (String.IsNullOrEmpty(_postal_code))
                    {
                        // Only address_1 is cleared; address_2 keeps its text.
                        address_1 = null;
                        // Before the background load has finished, the list is empty and the
                        // selection becomes null.
                        SelectedPrefectures = _prefectureList.FirstOrDefault();
                    }
                    else
                    {
                        // The code is raised after the lookup is started, and the lookup may raise
                        // it again with the returned form.
                        SetPostalCodesData();
                    }
                    RaisePropertyChanged(nameof(postal_code));
                }
            }
        }
        private void SetPostalCodesData()
        {
            // Busy guard as in the code lookups: a postal code set during another load leaves the
            // address and prefecture unchanged.
            if (IsBusy)
            {
                return;
            }
            //郵便番号情報サービス取得
            PostalCodesServices pcs = new PostalCodesServices();
            //APIリザルトモデル
            ApiResultModel resultModel = new ApiResultModel();

            // Stays set until the continuation below clears it, which happens on a match, no match
            // and failure alike.
            IsBusy = true;

            // The condition is built from the field before the task starts, so the query uses the
            // code as it was when the setter ran.
            PostalCodeCondition condition = new PostalCodeCondition
            {
                postal_code = _postal_code,
            };

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // 対象データ存在有無をチェック
                var result = await pcs.GetPostalCodesAsync(condition);
                // The raw API result is kept; its ResponseBody is parsed only in the continuation,
                // after the task has ended.
                resultModel = result;
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && resultModel != null && (!"[]".Equals(resultModel.ResponseBody)))
                {
                    // 対象データ存在有無が「有」の場合
                    List<m_postal_codes> postalCodesList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_postal_codes>>(resultModel.ResponseBody);

                    // Applied only for exactly one entry. A body of [] skips parsing, a body that
                    // parses to null is skipped, and two or more entries leave the address,
                    // prefecture and code unchanged.
                    if (postalCodesList != null && postalCodesList.Count() == 1)
                    {
                        foreach (var model in postalCodesList)
                        {
                            address_1 = model.address;
                            // Matches by exact prefecture name; when no loaded prefecture has that
                            // name, the selection becomes null.
                            SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name == model.prefectures_name).FirstOrDefault();

                            // The returned code goes to the field and is raised by name so the
                            // postal_code setter does not start the lookup again.
                            _postal_code = model.postal_code;
                            RaisePropertyChanged(nameof(postal_code));
                        }
                    }
                }

                IsBusy = false;
            }
            );
        }

        private ViewModelCommand _postalCodesSearchCommand;
        public ViewModelCommand PostalCodesSearchCommand
        {
            get
            {
                return _postalCodesSearchCommand ?? (_postalCodesSearchCommand = new ViewModelCommand(() =>
                {
                    OpenRefPostalCodesWindow();
                }));
            }
        }
        /// <summary>
        /// Searches with whatever is present: the current postal code when non-empty and the
        /// selected prefecture's id when one is selected. Return with a record fills address_1,
        /// selects the prefecture with the same name (or null if none has it) and stores the
        /// returned code without running the lookup. Cancel and other codes change nothing.
        /// </summary>
        private void OpenRefPostalCodesWindow()
        {
            PostalCodeCondition condition = new PostalCodeCondition { };
            if (!String.IsNullOrEmpty(_postal_code))
            {
                condition.postal_code = _postal_code;
            }
            if (_selectedPrefectures != null)
            {
                condition.prefectures_id = _selectedPrefectures.id;
            }
            using (Z_4_1ViewModel msgView = new Z_4_1ViewModel(condition))
            {
                Messenger.Raise(new TransitionMessage(msgView, "PostalCodesSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:
                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_postal_codes model = (m_postal_codes)msgView.ReturnModel.DataClass;
                            if (model != null)
                            {
                                address_1 = model.address;
                                var prefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(model.prefectures_name));
                                if (prefectures != null)
                                {
                                    SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(model.prefectures_name)).FirstOrDefault();
                                }
                                _postal_code = model.postal_code;
                                RaisePropertyChanged(nameof(postal_code));
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #region 参照ボタン:値引き額µClick Command

        private ViewModelCommand _discountAmountCommand;

        public ViewModelCommand DiscountAmountCommand
        {
            get
            {
                return _discountAmountCommand
                    ?? (_discountAmountCommand = new ViewModelCommand(() =>
                    {
                        OpenDiscountAmountWindow();
                    }));
            }
        }

        /// <summary>
        /// Opens the discount calculator with fixed amounts and settings rather than values from
        /// this screen. The figures agree with one another: 117000 + 11700 = 128700, 117000 − 40000
        /// = 77000, and 77000 / 117000 × 100 ≈ 65.81. On Return it shows the required discount and
        /// preferred gross profit rate from the returned DiscountAmountSetting.
        /// </summary>
        private void OpenDiscountAmountWindow()
        {
            int detailAmount = 117000;
            int taxAmount = 11700;
            int totalIncludingTax = 128700;
            int costAmount = 40000;

            using (Z_7_2ViewModel msgView = new Z_7_2ViewModel(new DiscountAmountSetting()
            {
                DetailAmount = detailAmount,
                DiscountAmount = 0,
                TaxAmount = taxAmount,
                TotalIncludingTax = totalIncludingTax,
                CostAmount = costAmount,
                GrossProfitAmount = 77000,
                GrossProfitRate = 65.81,
                CTaxClassification = (byte)Enums.TaxClasifications.External,
                CRoundingFractional = (byte)Enums.Fractionals.ThreeDigits,
                CFractionalProcessing = (byte)Enums.MonetaryFractionals.RoundDown,
                IsCostFunctionFlag = true
            }))
            {
                Messenger.Raise(new TransitionMessage(msgView, "DiscountAmountCommand"));

                // Only Return shows a result; the same message is also written to the console
                // before the info box.
                if (msgView.ReturnModel.ReturnCode == (int)CommonEnums.DialogReturnCode.Return)
                {
                    var result = msgView.ReturnModel;
                    var setting = (DiscountAmountSetting)result.DataClass;
                    string message = $"必要値引額: {setting.RequiredDiscountAmount} 粗利率: {setting.GrossProfitRatePreference}";
                    Console.WriteLine(message);
                    ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { message }, MessageBoxDefaultButton.Button1);
                }
            }
        }

        #endregion

        #region 参照ボタン:定尺計算Click Command

        private ViewModelCommand _scaleCalculationCommand;

        public ViewModelCommand ScaleCalculationCommand
        {
            get
            {
                return _scaleCalculationCommand
                    ?? (_scaleCalculationCommand = new ViewModelCommand(() =>
                    {
                        OpenScaleCalculationWindow();
                    }));
            }
        }

        /// <summary>
        /// Opens the scale calculator for a fixed tile variety with a single dimension entry of
        /// length 10 and number 12. On Return it shows the quantity and unit from the returned
        /// setting.
        /// </summary>
        private void OpenScaleCalculationWindow()
        {
            var setting = new ScaleCalculationSetting()
            {
                VarietyType = ScaleCalculationSetting.VarietyTypes.Tile,
                VarietyCode = "1",
                VarietyName = "クロス",
                ScaleDimensionList = new List<ScaleDimension>(),
            };
            var scale = new ScaleDimension()
            {
                Length = 10,
                Number = 12,
            };
            setting.ScaleDimensionList.Add(scale);

            using (Z_7_1ViewModel msgView = new Z_7_1ViewModel(setting))
            {
                Messenger.Raise(new TransitionMessage(msgView, "ScaleCalculationCommand"));

                if (msgView.ReturnModel.ReturnCode == (int)CommonEnums.DialogReturnCode.Return)
                {
                    var result = msgView.ReturnModel;
                    var resultScaleCalculationSetting = (ScaleCalculationSetting)result.DataClass;
                    string message = $"数量: {resultScaleCalculationSetting.Quantity} 単位: {resultScaleCalculationSetting.Unit}";
                    Console.WriteLine(message);
                    ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { message }, MessageBoxDefaultButton.Button1);
                }
            }
        }

        #endregion

        #region 参照ボタン:単価マトリクス Click Command

        private ViewModelCommand _openMatrixDialogCommand;
        public ViewModelCommand OpenMatrixDialogCommand
        {
            get
            {
                return _openMatrixDialogCommand
                    ?? (_openMatrixDialogCommand = new ViewModelCommand(() =>
                    {
                        OpenMatrixDialog();
                    }));
            }
        }

        /// <summary>
        /// Opens the unit-price matrix dialog and, on Return, turns the returned DataClass into a
        /// decimal for display. A null DataClass, or one whose text is empty, leaves the price
        /// null, shown as nothing after 単価:. Convert.ToDecimal throws on text that is not a number.
        /// </summary>
        public void OpenMatrixDialog()
        {
            using (Z_7_8ViewModel msgView = new Z_7_8ViewModel(647))
            {
                Messenger.Raise(new TransitionMessage(msgView, "UnitPriceMatrixCommand"));

                CommonPageDataCollection result = msgView.ReturnModel;
                // IsBusy is cleared once the dialog has closed, whatever its result.
                IsBusy = false;

                if (result.ReturnCode != null)
                {
                    switch (result.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Return:

                            decimal? unitPrice = null;
                            if (msgView.ReturnModel.DataClass != null && !string.IsNullOrEmpty(msgView.ReturnModel.DataClass.ToString()))
                            {
                                unitPrice = Convert.ToDecimal(msgView.ReturnModel.DataClass);
                            }

                            var message = $"単価: {unitPrice} ";
                            Console.WriteLine(message);

                            ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { message },
                                MessageBoxDefaultButton.Button1);
                            break;
                    }
                }
            }
        }
        #endregion

        #region 参照ボタン:品種

        private int? _varietyId = null;
        //品種ID
        public int? VarietyId
        {
            get { return _varietyId; }
            set
            {
                if (_varietyId == value)
                    return;
                _varietyId = value;
                RaisePropertyChanged(nameof(VarietyId));
            }
        }

        private string _varietyName = string.Empty;
        /// <summary>
        /// 品種.品種名
        /// </summary>
        public string VarietyName
        {
            get
            {
                return _varietyName;
            }
            set
            {
                if (_varietyName != value)
                {
                    _varietyName = value;
                    RaisePropertyChanged(nameof(VarietyName));
                }
            }
        }

        private string _varietyCode;

        public string VarietyCode
        {
            get { return _varietyCode; }
            set
            {
                if (_varietyCode != value)
                {
                    _varietyCode = value;
                    // Uses IsNullOrEmpty, so a code of spaces is sent to the lookup. A non-empty
                    // code keeps the old id and name until the lookup replaces them, and the code
                    // is raised after the lookup starts.
                    if (String.IsNullOrEmpty(_varietyCode))
                    {
                        VarietyId = null;
                        VarietyName = string.Empty;
                    }
                    else
                    {
                        SetVarietyData();
                    }
                    RaisePropertyChanged(nameof(VarietyCode));
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetVarietyData()
        {
            // Busy guard as in the other lookups; here the earlier id and name stay, because the
            // setter did not clear them.
            if (IsBusy)
            {
                return;
            }

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            //コード一致データを保持
            m_varieties model = new m_varieties();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                model = await util.GetVarietyByCodeAsync(_varietyCode);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && model != null)
                {
                    //品種ID
                    VarietyId = model.id;
                    //品種名
                    VarietyName = model.variety_name;
                    //品種コード
                    _varietyCode = model.variety_code;
                    // Written to the field so the VarietyCode setter does not run again from
                    // inside its own lookup.
                    RaisePropertyChanged(nameof(VarietyCode));
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }

        private ViewModelCommand _varietySearchCommand;
        public ViewModelCommand VarietySearchCommand
        {
            get
            {
                return _varietySearchCommand ?? (_varietySearchCommand = new ViewModelCommand(() =>
                  {
                      OpenRefVarietyWindow();
                  }));
            }
        }

        /// <summary>
        /// 品種参照画面を開く
        /// </summary>
        private void OpenRefVarietyWindow()
        {
            // Prefills the variety search with the current code when non-empty. Return fills name,
            // id and code. There is no New case, so a New result changes nothing.
            m_varietiesCondition condition = new m_varietiesCondition { };
            if (!String.IsNullOrEmpty(_varietyCode))
            {
                condition.variety_code = _varietyCode.ToString();
            }

            using (Z_2_5ViewModel msgView = new Z_2_5ViewModel(condition))
            {
                Messenger.Raise(new TransitionMessage(msgView, "VarietySearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:

                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_varieties result = (m_varieties)msgView.ReturnModel.DataClass;
                            VarietyName = result.variety_name;
                            VarietyId = result.id;

                            _varietyCode = result.variety_code;
                            this.RaisePropertyChanged("VarietyCode");
                            break;
                    }
                }
            }
        }
        #endregion

        #region 参照ボタン：物件
        private int? _propertyId = null;
        //物件ID
        public int? PropertyId
        {
            get { return _propertyId; }
            set
            {
                if (_propertyId == value)
                    return;
                _propertyId = value;
                RaisePropertyChanged(nameof(PropertyId));
            }
        }

        private string _propertyName;
        //物件名
        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    RaisePropertyChanged(nameof(PropertyName));
                }
            }
        }

        private string _propertyCode;
        //物件コード
        public string PropertyCode
        {
            get { return _propertyCode; }
            // Unlike the other code setters, this starts no lookup and leaves PropertyId and
            // PropertyName alone. A typed code can therefore sit beside an id from an earlier
            // choice, and ProjectListSearch checks the code and the id separately.
            set
            {
                if (_propertyCode == value)
                    return;
                _propertyCode = value;
                RaisePropertyChanged(nameof(PropertyCode));
            }
        }
        #endregion

        #region 参照ボタン:取引先担当者参照ボタンClick Command

        private ViewModelCommand _supplierStaffsSearchCommand;

        public ViewModelCommand SupplierStaffsSearchCommand
        {
            get
            {
                if (_supplierStaffsSearchCommand == null)
                    _supplierStaffsSearchCommand = new ViewModelCommand(SupplierStaffSearch);
                return _supplierStaffsSearchCommand;
            }
        }

        /// <summary>
        /// Builds a fresh condition and fills the supplier id and code only when SupplierId is
        /// above zero; for example SupplierId 7 with code S01 puts both into the condition, while a
        /// null or zero id leaves them unset. It is assigned to the field, so
        /// SupplierStaffsCondition raises no change. Return fills name and id, then the code
        /// through the field to keep the setter from clearing them and starting a lookup.
        /// </summary>
        public void SupplierStaffSearch()
        {
            _supplierStaffsCondition = new m_supplier_staffsCondition();
            if (_supplierId != null && _supplierId > 0)
            {
                _supplierStaffsCondition.m_supplier_id = _supplierId;
                _supplierStaffsCondition.supplier_cd = _supplierCode;
            }

            using (Z_2_2ViewModel msgView = new Z_2_2ViewModel(_supplierStaffsCondition))
            {
                Messenger.Raise(new TransitionMessage(msgView, "SupplierStaffsSearchCommand"));
                if (msgView.ReturnModel.ReturnCode != null)
                {
                    switch (msgView.ReturnModel.ReturnCode)
                    {
                        case (int)CommonEnums.DialogReturnCode.Cancel:

                            break;

                        case (int)CommonEnums.DialogReturnCode.Return:
                            m_supplier_staffs result = (m_supplier_staffs)msgView.ReturnModel.DataClass;
                            //取引先担当者名称
                            SupplierStaffsName = result.staff_name;
                            //取引先担当者.取引先担当者IDをセットする
                            SupplierStaffsId = result.id;
                            //取引先担当者コード
                            _supplierStaffsCode = result.staff_cd;
                            this.RaisePropertyChanged("SupplierStaffsCode");
                            break;
                    }
                }
            }
        }

        private m_supplier_staffsCondition _supplierStaffsCondition;

        public m_supplier_staffsCondition SupplierStaffsCondition
        {
            get { return _supplierStaffsCondition; }
            set
            {
                if (_supplierStaffsCondition == value)
                    return;
                _supplierStaffsCondition = value;
                RaisePropertyChanged(nameof(SupplierStaffsCondition));
            }
        }

        private int? _supplierStaffsId = null;
        /// <summary>
        /// 取引先担当者.取引先担当者IDを保持
        /// </summary>
        public int? SupplierStaffsId
        {
            get
            { return _supplierStaffsId; }
            set
            {
                if (_supplierStaffsId == value)
                    return;
                _supplierStaffsId = value;
                RaisePropertyChanged(nameof(SupplierStaffsId));
            }
        }

        private string _supplierStaffsName = string.Empty;
        /// <summary>
        /// 取引先担当者.取引先担当者名を保持（画面用）
        /// </summary>
        public string SupplierStaffsName
        {
            get
            {
                return _supplierStaffsName;
            }
            set
            {
                if (_supplierStaffsName != value)
                {
                    _supplierStaffsName = value;
                    RaisePropertyChanged(nameof(SupplierStaffsName));
                }
            }
        }

        private string _supplierStaffsCode = string.Empty;
        //取引先担当者コードを保持（画面用）
        public string SupplierStaffsCode
        {
            get
            {
                return _supplierStaffsCode;
            }
            set
            {
                if (_supplierStaffsCode != value)
                {
                    _supplierStaffsCode = value;
                    SupplierStaffsId = null;
                    SupplierStaffsName = string.Empty;
                    this.RaisePropertyChanged("SupplierStaffsCode");
                    // Whitespace-only codes skip the lookup, leaving id and name as just cleared.
                    if (!string.IsNullOrWhiteSpace(_supplierStaffsCode))
                    {
                        SetSupplierStaffsData();
                    }
                }
            }
        }

        /// <summary>
        /// コードフォーカスアウト時選択情報取得
        /// </summary>
        private void SetSupplierStaffsData()
        {
            // Busy guard as in the other lookups: the code stays, the cleared id and name stay
            // empty.
            if (IsBusy)
            {
                return;
            }

            // ユーティリティ
            CommonUtility util = new CommonUtility();

            //実行結果
            m_supplier_staffs model = new m_supplier_staffs();

            //処理が完了するまでTrueを保つ（処理が完了できるまで操作不可）
            IsBusy = true;

            // Task処理で実行
            Task taskA = Task.Run(async () =>
            {
                // コード一致対象データ存在有無をチェック
                model = await util.GetSupplierStaffsByCodeAsync(_supplierStaffsCode, 0);
            }
            );

            // 終了後処理(画面の入力値較正域に反映する」
            Task.WhenAll(taskA).ContinueWith(resulTask =>
            {
                // Taskが正常終了した場合の処理
                if (resulTask.IsCompleted && !resulTask.IsFaulted && model != null)
                {
                    //取引先担当者ID
                    SupplierStaffsId = model.id;
                    //取引先担当者名
                    SupplierStaffsName = model.staff_name;
                    //取引先担当者コード
                    _supplierStaffsCode = model.staff_cd;
                    // Written to the field so the SupplierStaffsCode setter does not clear the id
                    // and name just filled.
                    this.RaisePropertyChanged("SupplierStaffsCode");
                }

                //データを取得しおわったら、処理中フラグをfalseにして操作可能にする
                IsBusy = false;
            }
            );
        }
        #endregion

        #region Y項目 HQディーラー見積依頼書

        #region 参照コード
        private string _projectCode;
        /// <summary>
        /// ProjectCode, ProjectName, PurchaseCode and PurchaseName are plain bindable text with no
        /// lookup. Their setters raise a change only when the text differs.
        /// </summary>
        public string ProjectCode
        {
            get { return _projectCode; }
            set
            {
                if (_projectCode != value)
                {
                    _projectCode = value;
                    RaisePropertyChanged(nameof(ProjectCode));
                }
            }
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    RaisePropertyChanged(nameof(ProjectName));
                }
            }
        }

        private string _purchaseCode;
        public string PurchaseCode
        {
            get { return _purchaseCode; }
            set
            {
                if (_purchaseCode != value)
                {
                    _purchaseCode = value;
                    RaisePropertyChanged(nameof(PurchaseCode));
                }
            }

        }

        private string _purchaseName;
        public string PurchaseName
        {
            get { return _purchaseName; }
            set
            {
                if (_purchaseName != value)
                {
                    _purchaseName = value;
                    RaisePropertyChanged(nameof(PurchaseName));
                }
            }
        }

        #endregion

        #region 帳票用データ

        private Dictionary<String, String> _ReportTypeList;
        /// <summary>
        /// Maps each report type's integer value, as text, to its label. It is filled by
        /// GetComboBoxSource and null until then.
        /// </summary>
        public Dictionary<String, String> ReportTypeList
        {
            get { return _ReportTypeList; }
            set
            {
                if (_ReportTypeList == value)
                    return;
                _ReportTypeList = value;
                RaisePropertyChanged(nameof(ReportTypeList));
            }
        }

        private KeyValuePair<String, String>? _SelectedReportTypeList;
        public KeyValuePair<String, String>? SelectedReportTypeList
        {
            get { return _SelectedReportTypeList; }
            set
            {
                // Nullable<KeyValuePair>.Equals compares key and value, so reselecting an equal
                // pair raises nothing. A null value is equal only to a null selection.
                if (value.Equals(_SelectedReportTypeList))
                    return;
                _SelectedReportTypeList = value;
                RaisePropertyChanged(nameof(SelectedReportTypeList));
            }
        }

        private string _PrintIdString = "1,2,3";
        /// <summary>
        /// Comma-separated ids for Print; the default parses to the list 1, 2, 3.
        /// </summary>
        public string PrintIdString
        {
            get { return _PrintIdString; }
            set
            {
                if (_PrintIdString == value)
                    return;
                _PrintIdString = value;
                RaisePropertyChanged(nameof(PrintIdString));
            }
        }

        #endregion

        private ViewModelCommand _PrintCommand;

        public ViewModelCommand PrintCommand
        {
            get
            {
                if (_PrintCommand == null)
                    _PrintCommand = new ViewModelCommand(Print);
                return _PrintCommand;
            }
        }

        /// <summary>
        /// Does nothing when no report type is selected. Otherwise it parses the ids, runs the
        /// Z_6_1 preview dialog and, on Return, opens a Z_6_2 tab built around that dialog's view
        /// model.
        /// </summary>
        public void Print()
        {
            if (SelectedReportTypeList == null) { return; }
            // Enum.Parse accepts a numeric string, so a key of 3 yields the ReportTypes member
            // whose value is 3. The key was written that way by GetComboBoxSource.
            ReportTypes type = (ReportTypes)Enum.Parse(typeof(ReportTypes), SelectedReportTypeList.Value.Key);

            // An empty PrintIdString passes null to the preview. A string with no valid number,
            // such as a,b, passes an empty list instead.
            List<int> printIdList = null;
            if (!string.IsNullOrEmpty(PrintIdString))
            {
                printIdList = new List<int>();
                string[] list = PrintIdString.Split(',');
                foreach (var s in list)
                {
                    // An empty item, as in "1,,2", or any non-numeric text is skipped.
                    int id;
                    // int.TryParse allows surrounding whitespace, so 1, 2 yields 1 and 2. A number
                    // beyond the int range fails and is skipped.
                    if (int.TryParse(s, out id))
                    {
                        printIdList.Add(id);
                    }
                }
            }

            Z_6_1ViewModel msgView = new Z_6_1ViewModel(type, printIdList);
            Messenger.Raise(new TransitionMessage(msgView, "PreviewCommand"));
            // Only Return opens the preview tab; any other result leaves the screen as it was.
            if (msgView.ReturnModel.ReturnCode == (int)DialogReturnCode.Return)
            {
                Z_6_2Window view = new Z_6_2Window
                {
                    DataContext = new Z_6_2ViewModel(msgView)
                };
                OpenTabWithParam("Z_6_2", view);
            }
        }

        #endregion

        #region E_5 入金入力

        private ViewModelCommand _depositCommand;

        public ViewModelCommand DepositCommand
        {
            get
            {
                if (_depositCommand == null)
                    _depositCommand = new ViewModelCommand(DepositOpen);
                return _depositCommand;
            }
        }

        /// <summary>
        /// Opens the deposit entry screen E_5_1 in a tab. Both type names are built from
        /// openParam.windowName, for example PeldeRel.ViewModels.E_5_1ViewModel, and the three
        /// fixed arguments below go to the view model's constructor. openParam keeps E_5_1
        /// afterwards.
        /// </summary>
        public void DepositOpen()
        {
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = "E_5_1"
            };

            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            object[] param = {
                1 // 処理区分
                ,"PRJ109" // パラメータ１＝工事コード
                ,"CODE002"// パラメータ２＝取引先コード
            };
            E_5_1Window view = (E_5_1Window)Activator.CreateInstance(viewType);
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null,
                          param, null);
            view.DataContext = viewModel;

            OpenTabWithParam(openParam.windowName, view);
        }
        #endregion

        #region Z_7_3 工事案件　ボタン

        #region 工事案件一覧
        private ViewModelCommand _projectListCommand;
        public ViewModelCommand ProjectListCommand
        {
            get
            {
                if (_projectListCommand == null)
                    _projectListCommand = new ViewModelCommand(ProjectListSearch);
                return _projectListCommand;
            }
        }

        public void ProjectListSearch()
        {
            //【物件情報取得処理】
            //　入力値較正域「物件」ボタンクリック時に物件IDが空でない場合、工事案件一覧画面を開く
            //　▼物件IDがNULLの場合、エラーメッセージを表示する。
            //　【E0002】  N項目を入力して下さい
            //　▼物件IDがNULLではない場合、 下記の処理内容に従ってC項目：工事案件一覧を表示する。 
            if (String.IsNullOrEmpty(PropertyCode) == true)
            {
                // An empty property code is checked first and reports E0001. A code without a
                // chosen id, which the PropertyCode setter allows, reports E0002, with a null id
                // counting as 0.
                ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { "物件" }, MessageBoxDefaultButton.Button1);
                return;
            }
            else if (PropertyId.GetValueOrDefault() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0002, new string[] { "物件" }, MessageBoxDefaultButton.Button1);
                return;
            }

            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = "C_3"
            };

            //フローティングウィンドウ常駐Dictinalyから
            //データを検出できない場合は、新規でウィンドウを開く
            string key1 = "TEST|C_3";
            CommonPageDataCollection sender1 = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key1];

            // ウィンドウを開く
            Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // PropertyId is the only argument, so C_3ViewModel needs a constructor taking one
            // parameter. A non-null int? is boxed as a plain int when placed in this array.
            object[] param = {
                PropertyId
            };

            C_3Window view = (C_3Window)Activator.CreateInstance(viewType);
            object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, param, null);

            view.DataContext = viewModel;

            // Opens C_3 as a tab keyed by its window name, after openParam has been set to C_3.
            OpenTabWithParam(openParam.windowName, view);
        }
        #endregion

        #endregion

        #region 取引先参照

        private m_suppliersCondition _supplierCondition2;
        /// <summary>
        /// supplierCondition2 and supplierCondition3 are not assigned anywhere in this class, so
        /// they stay null unless a binding sets them.
        /// </summary>
        public m_suppliersCondition supplierCondition2
        {
            get { return _supplierCondition2; }
            set
            {
                if (_supplierCondition2 == value)
                    return;
                _supplierCondition2 = value;
                RaisePropertyChanged(nameof(supplierCondition2));
            }
        }

        private m_suppliersCondition _supplierCondition3;
        public m_suppliersCondition supplierCondition3
        {
            get { return _supplierCondition3; }
            set
            {
                if (_supplierCondition3 == value)
                    return;
                _supplierCondition3 = value;
                RaisePropertyChanged(nameof(supplierCondition3));
            }
        }

        #endregion


        private DateTime _selectedDate;
        /// <summary>
        /// A DateTime, so it starts at DateTime.MinValue until a binding sets it.
        /// </summary>
        public DateTime selectedDate
        {
            get
            { return _selectedDate; }
            set
            {
                if (_selectedDate == value)
                    return;
                _selectedDate = value;
                RaisePropertyChanged(nameof(selectedDate));
            }
        }

        private ViewModelCommand _clearFileExportPathCommand;
        public ViewModelCommand ClearFileExportPathCommand
        {
            get
            {
                if (_clearFileExportPathCommand == null)
                    _clearFileExportPathCommand = new ViewModelCommand(ClearFileExportPath);
                return _clearFileExportPathCommand;
            }
        }
        /// <summary>
        /// Clears the export path stored in the application settings. Save writes the empty value
        /// so it is still empty the next time the settings are loaded.
        /// </summary>
        public void ClearFileExportPath()
        {
            Properties.Settings.Default.FileExportPath = string.Empty;
            Properties.Settings.Default.Save();
        }
    }
    #endregion
}
