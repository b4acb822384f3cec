/*
 * Loads and saves a year's monthly budget and gross-profit figures for one of four views (the
 * company as a whole, departments, staff or suppliers), chosen by DisplayType. Initialize builds
 * the month order from the login's closing month and then runs Search. Search calls the budget
 * service that matches DisplayModel, maps each returned row's months onto twelve display columns
 * and puts the result in DataSource. Save turns DataSource back into a request body, tags the
 * months from ClosingMonth and posts it through the same service. IsBusy guards each entry point,
 * and DataTable change tracking, reset by AcceptChanges after each load and save, lets IsEditing
 * decide when a view switch or a search must first ask the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public class Y_1_4ViewModel : ViewModelBase
    {
        #region メンバ変数
        private bool searchFlag = false;
        #endregion

        #region 初期化
        /// <summary>
        /// Captures the dispatcher of the creating thread before Initialize runs, so Save can later
        /// run CloseClick on that dispatcher after its awaits.
        /// </summary>
        public Y_1_4ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // The order of steps matters. ChangeType returns at once while IsBusy is true, so the
            // Company layout is applied before IsBusy is set. IsBusy is then cleared in the
            // continuation before Search, which would otherwise return without searching.
            // Condition.TargetYear must already hold a value, because .Value is read to build the
            // month order.
            if (this.IsBusy) { return; }

            // The read-only check starts on the thread pool and is not awaited, so it runs
            // alongside the rest of Initialize and its result is not waited for.
            Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });

            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // The department option is visible only when the login's system setting has
            // department_flag equal to 1. Any other value collapses it, and it is not changed
            // again elsewhere in this class.
            UseDepartmentOption = loginInfo.m_system_setting.department_flag == 1 ? Visibility.Visible : Visibility.Collapsed;

            setClosingYearMonth(Condition.TargetYear.Value);
            // _IsReNew is still false at construction, so this call sets the search-field
            // visibilities and DisplayModelName without building a table. DataSource stays null
            // until Search fills it.
            ChangeType(DisplayType.Company);

            this.IsBusy = true;
            SetListner();

            // task1 does no work, so the continuation follows as soon as the empty task completes.
            Task task1 = Task.Run(() =>
            {
            });

            Task.WhenAll(task1).ContinueWith(taskResult =>
            {
                this.IsBusy = false;
                Search();
            });
        }
        #endregion

        #region 検索エリア
        private BudgetCondition _condition = new BudgetCondition();
        /// <summary>
        /// The setter skips assignment of the same reference, so PropertyChanged fires only when a
        /// different BudgetCondition object is assigned, not when its fields change.
        /// </summary>
        public BudgetCondition Condition
        {
            get
            {
                return this._condition;
            }

            set
            {
                if (this._condition == value)
                    return;

                this._condition = value;
                this.RaisePropertyChanged("Condition");
            }
        }

        /// <summary>画面名</summary>
        public override string WindowName
        {
            get { return "Y_1_4"; }
        }

        /// <summary>検索方法</summary>
        protected override PeldeRel.Enums.OtherMasterEnums.SearchType SearchType
        {
            get
            {
                // The default label shares the Company branch, so any DispType outside the four
                // named values searches as TargetBudgets.
                switch (DispType)
                {
                    default:
                    case DisplayType.Company:
                        return PeldeRel.Enums.OtherMasterEnums.SearchType.TargetBudgets;
                    case DisplayType.Department:
                        return PeldeRel.Enums.OtherMasterEnums.SearchType.TargetBudgetsDepartment;
                    case DisplayType.Staff:
                        return PeldeRel.Enums.OtherMasterEnums.SearchType.TargetBudgetsStaff;
                    case DisplayType.Supplier:
                        return PeldeRel.Enums.OtherMasterEnums.SearchType.TargetBudgetsSupplier;
                }
            }
        }
        #endregion

        #region 表示or編集モード
        /// <summary>
        /// Enum.ToObject with 0 yields DisplayType.Company, the same type that Initialize applies
        /// through ChangeType.
        /// </summary>
        private DisplayType _dispType = (DisplayType)Enum.ToObject(typeof(DisplayType), 0);
        public DisplayType DispType
        {
            get { return this._dispType; }
            set
            {
                // Both flags are reset on every real change: _IsCancel is cleared so ChangeType
                // works again, and _IsReNew is set so an accepted switch clears the grid.
                if (this._dispType != value)
                {
                    _IsCancel = false;
                    _IsReNew = true;
                    // If the table has unsaved edits and the user answers No to Q0027, ChangeType
                    // is rerun with the old type while _IsReNew is false. The old search fields
                    // come back and the table is kept. The new value is never stored and no
                    // PropertyChanged is raised. _IsCancel then stays true until the next change,
                    // so ChangeType calls made in between return without effect.
                    if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0027, null) == System.Windows.Forms.DialogResult.No)
                    {
                        _IsReNew = false;
                        ChangeType(this._dispType);
                        _IsCancel = true;
                        return;
                    }
                    else
                    {
                        _IsReNew = true;
                    }

                    this._dispType = value;
                    this.RaisePropertyChanged("DispType");
                }
            }
        }
        #endregion
        #region 締月
        /// <summary>締月</summary>
        public string[] ClosingMonth { get; set; }

        /// <summary>年月</summary>
        public string[] ClosingYearMonth { get; set; }
        #endregion

        #region 検索実行関連項目
        /// <summary>表示・編集用モデルタイプ</summary>
        public DisplayType? DisplayModel { get; set; }

        /// <summary>表示・編集用モデル名</summary>
        private string _DisplayModelName;
        /// <summary>
        /// Holds the display name of the current DisplayType as set by ChangeType. Save passes it
        /// into the Q0003 confirmation text.
        /// </summary>
        public string DisplayModelName
        {
            get
            {
                return this._DisplayModelName;
            }
            set
            {
                if (this._DisplayModelName == value)
                    return;

                this._DisplayModelName = value;
                this.RaisePropertyChanged("DisplayModelName");
            }
        }

        /// <summary>処理中止フラグ</summary>
        private bool _IsCancel = false;

        /// <summary>処理中止フラグ</summary>
        public bool IsCancel
        {
            // DispType and ChangeType write the _IsCancel field directly, so those changes raise
            // no PropertyChanged. Only assignments through this property notify.
            get
            {
                return this._IsCancel;
            }
            set
            {
                if (this._IsCancel == value)
                    return;

                this._IsCancel = value;
                this.RaisePropertyChanged("IsCancel");
            }
        }

        /// <summary>再作成フラグ</summary>
        private bool _IsReNew = false;

        /// <summary>再作成フラグ</summary>
        public bool IsReNew
        {
            // As with IsCancel, the DispType setter writes _IsReNew directly, so only assignments
            // made through this property raise PropertyChanged.
            get
            {
                return this._IsReNew;
            }
            set
            {
                if (this._IsReNew == value)
                    return;

                this._IsReNew = value;
                this.RaisePropertyChanged("IsReNew");
            }
        }

        /// <summary>データソース</summary>
        private DataTable _DataSource = null;
        public DataTable DataSource
        {
            get
            {
                return this._DataSource;
            }
            // There is no equality check here. Every assignment, even of the same table, raises
            // PropertyChanged, so the grid rebinds each time Search or ChangeType sets a table.
            set
            {
                this._DataSource = value;
                this.RaisePropertyChanged("DataSource");
            }
        }
        /// <summary>選択セル</summary>
        private DataTable _SelectedCell = null;
        public DataTable SelectedCell
        {
            get
            {
                return this._SelectedCell;
            }
            set
            {
                this._SelectedCell = value;
                this.RaisePropertyChanged("SelectedCell");
            }
        }
        /// <summary>選択行</summary>
        private DataRowView _SelectedRow = null;
        public DataRowView SelectedRow
        {
            get
            {
                return this._SelectedRow;
            }
            set
            {
                this._SelectedRow = value;
                this.RaisePropertyChanged("SelectedRow");
            }
        }
        /// <summary>行コピー用</summary>
        private Dictionary<string, object> CopiedRow { get; set; }
        #endregion

        #region 種類選択表示切替
        /// <summary>部門別項目表示切替項目</summary>
        private Visibility _UseDepartmentOption = Visibility.Collapsed;
        /// <summary>
        /// Set once in Initialize from the login's department_flag. ChangeType never touches it.
        /// </summary>
        public Visibility UseDepartmentOption
        {
            get
            {
                return this._UseDepartmentOption;
            }
            set
            {
                if (this._UseDepartmentOption == value)
                    return;

                this._UseDepartmentOption = value;
                this.RaisePropertyChanged("UseDepartmentOption");
            }
        }
        /// <summary>部門別検索切替項目</summary>
        private Visibility _UseDepartmentSearch = Visibility.Collapsed;
        /// <summary>
        /// ChangeType sets this to Hidden rather than Collapsed for the non-department views, so
        /// the department field keeps its space in the layout while the staff and supplier fields
        /// collapse.
        /// </summary>
        public Visibility UseDepartmentSearch
        {
            get
            {
                return this._UseDepartmentSearch;
            }
            set
            {
                if (this._UseDepartmentSearch == value)
                    return;

                this._UseDepartmentSearch = value;
                this.RaisePropertyChanged("UseDepartmentSearch");
            }
        }
        /// <summary>担当者別検索切替項目</summary>
        private Visibility _UseStaffSearch = Visibility.Collapsed;
        public Visibility UseStaffSearch
        {
            get
            {
                return this._UseStaffSearch;
            }
            set
            {
                if (this._UseStaffSearch == value)
                    return;

                this._UseStaffSearch = value;
                this.RaisePropertyChanged("UseStaffSearch");
            }
        }
        /// <summary>得意先別検索切替項目</summary>
        private Visibility _UseSupplierSearch = Visibility.Collapsed;
        public Visibility UseSupplierSearch
        {
            get
            {
                return this._UseSupplierSearch;
            }
            set
            {
                if (this._UseSupplierSearch == value)
                    return;

                this._UseSupplierSearch = value;
                this.RaisePropertyChanged("UseSupplierSearch");
            }
        }
        #endregion

        #region コマンド
        #region Loaded
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is created on first read and the same instance is reused afterwards.
                if (_LoadeadCommand == null)
                    _LoadeadCommand = new ViewModelCommand(Loadead);
                return _LoadeadCommand;
            }
        }

        private ViewModelCommand _LoadeadCommand = null;


        /// <summary>
        /// Loaded
        /// </summary>
        private void Loadead()
        {
            // Picks up results left by three selection screens. Each result is stored in
            // CurrentProperties under this window's name, a "|" and the other screen's name. Only
            // ReturnCode 1 with a non-null DataClass copies the ID, code and name into Condition
            // and removes the entry. Any other return code leaves the entry in place, so a later
            // Loaded sees it again.
            if (this.IsBusy) { return; }

            // With WindowName "Y_1_4" the key is "Y_1_4|Y_2_1_2". Its DataClass is cast to
            // m_suppliers, so that entry must hold a supplier object or the cast throws.
            string resultWindow = WindowName + "|Y_2_1_2";
            if (PeldeRelWindow.CurrentProperties.Contains(resultWindow))
            {
                CommonPageDataCollection dc = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[resultWindow];
                if (dc != null)
                {
                    if (dc.ReturnCode != null)
                    {
                        if (dc.ReturnCode == 1 && dc.DataClass != null)
                        {
                            m_suppliers supplier = (m_suppliers)dc.DataClass;
                            this.Condition.SupplierID = supplier.id;
                            this.Condition.SupplierCode = supplier.supplier_cd;
                            this.Condition.SupplierName = supplier.supplier_name;
                            PeldeRelWindow.CurrentProperties.Remove(resultWindow);
                        }
                    }
                }
            }

            // Same pattern as above, for a department result cast to m_departments. It fills
            // DepartmentID, code and name.
            resultWindow = WindowName + "|Y_1_3_2";
            if (PeldeRelWindow.CurrentProperties.Contains(resultWindow))
            {
                CommonPageDataCollection dc = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[resultWindow];
                if (dc != null)
                {
                    if (dc.ReturnCode != null)
                    {
                        if (dc.ReturnCode == 1 && dc.DataClass != null)
                        {
                            m_departments department = (m_departments)dc.DataClass;
                            this.Condition.DepartmentID = department.id;
                            this.Condition.DepartmentCode = department.department_cd;
                            this.Condition.DepartmentName = department.department_name;
                            PeldeRelWindow.CurrentProperties.Remove(resultWindow);
                        }
                    }
                }
            }

            // Same pattern again, for a staff result cast to m_own_company_staffs. It fills
            // StaffID, code and name.
            resultWindow = WindowName + "|Y_1_2_2";
            if (PeldeRelWindow.CurrentProperties.Contains(resultWindow))
            {
                CommonPageDataCollection dc = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[resultWindow];
                if (dc != null)
                {
                    if (dc.ReturnCode != null)
                    {
                        if (dc.ReturnCode == 1 && dc.DataClass != null)
                        {
                            m_own_company_staffs staff = (m_own_company_staffs)dc.DataClass;
                            this.Condition.StaffID = staff.id;
                            this.Condition.StaffCode = staff.staff_cd;
                            this.Condition.StaffName = staff.staff_name;
                            PeldeRelWindow.CurrentProperties.Remove(resultWindow);
                        }
                    }
                }
            }
        }
        #endregion

        #region ChangeType
        public ListenerCommand<DisplayType> ChangeTypeCommand
        {
            get
            {
                if (_ChangeTypeCommand == null)
                    _ChangeTypeCommand = new ListenerCommand<DisplayType>(ChangeType);
                return _ChangeTypeCommand;
            }
        }

        private ListenerCommand<DisplayType> _ChangeTypeCommand = null;


        /// <summary>
        /// ChangeType
        /// </summary>
        private void ChangeType(DisplayType type)
        {
            // Runs from the view's type-switch command and from Initialize. It does nothing while
            // busy or after a declined switch. Search and Save branch on the DisplayModel set
            // here, not on DispType.
            if (this.IsBusy) { return; }

            if (_IsCancel)
                return;

            DisplayModel = type;

            switch (type)
            {
                case DisplayType.Company:
                    DisplayModelName = EnumDisplayName.GetName(type);
                    // The company view shows none of the three search fields. Department is only
                    // hidden, while staff and supplier are collapsed.
                    UseDepartmentSearch = Visibility.Hidden;
                    UseStaffSearch = Visibility.Collapsed;
                    UseSupplierSearch = Visibility.Collapsed;
                    break;
                case DisplayType.Department:
                    DisplayModelName = EnumDisplayName.GetName(type);
                    UseDepartmentSearch = Visibility.Visible;
                    UseStaffSearch = Visibility.Collapsed;
                    UseSupplierSearch = Visibility.Collapsed;
                    break;
                case DisplayType.Staff:
                    DisplayModelName = EnumDisplayName.GetName(type);
                    UseDepartmentSearch = Visibility.Hidden;
                    UseStaffSearch = Visibility.Visible;
                    UseSupplierSearch = Visibility.Collapsed;
                    break;
                case DisplayType.Supplier:
                    DisplayModelName = EnumDisplayName.GetName(type);
                    UseDepartmentSearch = Visibility.Hidden;
                    UseStaffSearch = Visibility.Collapsed;
                    UseSupplierSearch = Visibility.Visible;
                    break;
            }

            // Only an accepted switch (or any call while _IsReNew is true) replaces the grid with
            // an empty 31-column table. It also clears the selected row, the copied row and
            // Totalw, and disables saving. After a declined switch the current table and its edits
            // stay.
            if (_IsReNew)
            {
                DataSource = CreateDefaultTable();
                SelectedRow = null;
                CopiedRow = null;
                Totalw = 0;
                IsEnableSave = false;
            }
        }
        #endregion

        #region Search

        #region CanbeCall
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                    _SearchCommand = new ViewModelCommand(Search, IsCanSearchValidationCheck);

                return _SearchCommand;
            }
        }

        private ViewModelCommand _SearchCommand = null;
        #endregion

        /// <summary>
        /// 検索実行処理
        /// 
        /// 次の方法は検索条件入力チェック(IsCanSearchValidationCheck)として Condition クラスへ実装
        ///   選択必須チェック
        ///   大小チェック
        ///   月と日チェック
        /// </summary>
        protected override void SearchList()
        {
            // This is the base-class hook, and it follows the same path as the Search command.
            this.Search();
        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        private async void Search()
        {
            // The log entry is written before the busy check, so a click that is ignored while
            // busy is still logged.
            this.AddOperationLog(WindowName, "Search", this.FormTitle + "検索");

            if (this.IsBusy) { return; }

            // Any names still in LostFocusSearchingList are joined with commas into E0054. The
            // search stops before the busy flag is set.
            if (LostFocusSearchingList.Count() != 0)
            {
                var errList = new List<string>();
                errList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), ""));
                ShowMessage.ShowMessages(errList);
                return;
            }

            // 編集中に別検索操作を行った場合は確認メッセージ表示
            if (IsEditing())
            {
                // Only a No answer stops here. Any other result goes on, and the new search
                // replaces the edited table.
                if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "検索") == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            // 実行
            this.IsBusy = true;
            searchFlag = true;

            // A null or unknown DisplayModel gives E0013 and makes no service call, but the
            // finishing steps below still run on whatever table is present.
            if (DisplayModel != null)
            {
                switch ((DisplayType)DisplayModel)
                {
                    case DisplayType.Company:
                        await SearchCompanyAsync();
                        break;
                    case DisplayType.Department:
                        await SearchDepartmentAsync();
                        break;
                    case DisplayType.Staff:
                        await SearchStaffAsync();
                        break;
                    case DisplayType.Supplier:
                        await SearchSupplierAsync();
                        break;
                    default:
                        ShowMessage.ShowErrorMessages(MessageError.E0013);
                        break;
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0013);
            }
            // After every branch, including an API error that returns early and leaves the earlier
            // table, a null table is replaced by an empty one. AcceptChanges then marks all rows
            // unchanged, so freshly added rows do not count as edits in IsEditing.
            if (this.DataSource == null) { this.DataSource = CreateDefaultTable(); }
            this.DataSource.AcceptChanges();
            // Totalw is the row count, and saving is enabled for one row or more. The company view
            // with no stored budget gets one placeholder row, so Totalw is 1 and Save is on. The
            // other views then have 0 rows and Save is off.
            this.Totalw = this.DataSource.Rows.Count;
            IsEnableSave = Totalw == 0 ? false : true;
            // ClosingMonth depends only on the closing month, not on the year, so recomputing here
            // refreshes only the year labels in ClosingYearMonth. For example, target year 2024
            // with April first gives 2024/04 through 2025/03. The explicit raise is needed because
            // ClosingYearMonth has no notifying setter.
            int targetYear = (int)this._condition.TargetYear;
            setClosingYearMonth(targetYear);
            RaisePropertyChanged(nameof(ClosingYearMonth));
            this.IsBusy = false;
            searchFlag = false;

        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        private async Task SearchCompanyAsync()
        {
            // Company budgets are filtered by target year only. The service call runs inside
            // Task.Run, and HasApiError ends the method early, leaving DataSource as it was.
            var condition = new m_budget_own_companiesCondition();
            condition.target_year = this._condition.TargetYear;

            ApiResultModel apiResult = await Task.Run(async () =>
            {
                BudgetOwnCompanyService budgetOwnCompanyService = new BudgetOwnCompanyService();
                return await budgetOwnCompanyService.GetAllAsync(condition, null);
            });
            if (HasApiError(apiResult)) return;

            // If TotalCount exceeds the search limit, Q0018 asks the user with the limit in the
            // text. Any answer but No repeats the request with 0 instead of null as the second
            // argument. A No keeps the first result.
            if (apiResult.TotalCount > CommonUtility.GetSearchCountLimit())
            {
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }) != System.Windows.Forms.DialogResult.No)
                {
                    apiResult = await Task.Run(async () =>
                    {
                        BudgetOwnCompanyService budgetOwnCompanyService = new BudgetOwnCompanyService();
                        return await budgetOwnCompanyService.GetAllAsync(condition, 0);
                    });
                    if (HasApiError(apiResult)) return;
                }
            }

            List<Dictionary<string, object>> list = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(apiResult.ResponseBody);

            // With no stored rows, one placeholder row (code "－", name "自社", the condition's year,
            // no id) is shown, so the user can enter figures and save them as a new record.
            if (list.Count == 0)
            {
                DataTable dt = CreateDefaultTable();
                DataRow row = dt.NewRow();
                row["target_year"] = this._condition.TargetYear;
                row["code"] = "－";
                row["name"] = "自社";
                dt.Rows.Add(row);
                DataSource = dt;
            }
            else
            {
                // work maps a calendar month to its 1-based display column, using ClosingMonth.
                // With ClosingMonth starting at "04", work[4]=1, work[5]=2, work[12]=9, work[1]=10
                // and work[3]=12. work[0] stays 0.
                int[] work = new int[13];
                for (int i = 0; i < 12; i++)
                {
                    work[int.Parse(ClosingMonth[i])] = i + 1;
                }

                DataTable dtDisp = CreateDefaultTable();
                foreach (var data in list)
                {
                    DataRow row = dtDisp.NewRow();
                    row["id"] = data["id"] ?? DBNull.Value;
                    row["target_year"] = data["target_year"] ?? this._condition.TargetYear;
                    row["code"] = "－";
                    row["name"] = "自社";
                    for (int i = 1; i <= 12; i++)
                    {
                        // Here pos is a calendar month: the stored buget_month_i or, when that is
                        // missing, the month shown at display column i. The value goes into column
                        // work[pos]. For example, buget_month_1 = 4 with April first puts
                        // buget_amount_1 into column 1. Null amounts become DBNull.
                        int pos = data[$"buget_month_{i}"] == null ? int.Parse(ClosingMonth[i - 1]) : int.Parse(data[$"buget_month_{i}"].ToString());
                        if (pos <= 12)
                        {
                            row[$"buget_amount_{work[pos]}"] = data[$"buget_amount_{i}"] ?? DBNull.Value;
                            row[$"gross_profit_amount_{work[pos]}"] = data[$"gross_profit_amount_{i}"] ?? DBNull.Value;
                        }
                    }
                    dtDisp.Rows.Add(row);
                }
                DataSource = dtDisp;
            }
        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        private async Task SearchDepartmentAsync()
        {
            // Department budgets are filtered by target year and the condition's DepartmentID. The
            // request, the limit prompt and the empty case follow the company path, except that an
            // empty result leaves an empty table with no placeholder.
            var condition = new m_budget_departmentsCondition();
            condition.target_year = this._condition.TargetYear;
            condition.m_department_id = this._condition.DepartmentID;

            ApiResultModel apiResult = await Task.Run(async () =>
            {
                BudgetDepartmentService budgetDepartmentService = new BudgetDepartmentService();
                return await budgetDepartmentService.GetAllAsync(condition, null);
            });
            if (HasApiError(apiResult)) return;

            if (apiResult.TotalCount > CommonUtility.GetSearchCountLimit())
            {
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }) != System.Windows.Forms.DialogResult.No)
                {
                    apiResult = await Task.Run(async () =>
                    {
                        BudgetDepartmentService budgetDepartmentService = new BudgetDepartmentService();
                        return await budgetDepartmentService.GetAllAsync(condition, 0);
                    });
                    if (HasApiError(apiResult)) return;
                }
            }

            List<Dictionary<string, object>> list = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(apiResult.ResponseBody);

            if (list.Count == 0)
            {
                DataSource = CreateDefaultTable();
            }
            else
            {
                int[] work = new int[13];
                for (int i = 0; i < 12; i++)
                {
                    work[int.Parse(ClosingMonth[i])] = i + 1;
                }

                DataTable dtDisp = CreateDefaultTable();
                foreach (var data in list)
                {
                    // Rows whose department code or name is empty or whitespace after ToString are
                    // left out of the table.
                    if (!string.IsNullOrWhiteSpace(data["department_cd"].ToString()) && !string.IsNullOrWhiteSpace(data["department_name"].ToString()))
                    {
                        var row = dtDisp.NewRow();
                        row["id"] = data["id"] ?? DBNull.Value;
                        // A missing target_year falls back to the year in the search condition, so
                        // Save always finds a year to send.
                        row["target_year"] = data["target_year"] == null ? this._condition.TargetYear : data["target_year"];
                        row["code"] = data["department_cd"];
                        row["name"] = data["department_name"];
                        row["m_department_id"] = data["m_department_id"];
                        for (int i = 1; i <= 12; i++)
                        {
                            // buget_month が設定されていないので, buget_amount_? の?が buget_month 求める
                            int pos = data[$"buget_month_{i}"] == null ? i : work[int.Parse(data[$"buget_month_{i}"].ToString())];
                            // Unlike the company view, pos here is already a display column. A
                            // stored month goes through work, and a missing month keeps the source
                            // index i. For example, buget_month_3 = 6 with April first gives
                            // work[6] = 3, so buget_amount_3 lands in column 3.
                            if (pos <= 12)
                            {
                                row[$"buget_amount_{pos}"] = data[$"buget_amount_{i}"] ?? DBNull.Value;
                                row[$"gross_profit_amount_{pos}"] = data[$"gross_profit_amount_{i}"] ?? DBNull.Value;
                            }
                        }
                        dtDisp.Rows.Add(row);
                    }
                }

                //課題No.168対応 Start
                var view = new DataView(dtDisp) { Sort = "code ASC" };
                // Sorting through a DataView and ToTable yields a new table ordered by the string
                // column code, so "10" sorts before "9". DataSource receives that new table.
                dtDisp = view.ToTable();
                //課題No.168対応 End

                DataSource = dtDisp;
            }
        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        private async Task SearchStaffAsync()
        {
            // Staff budgets are filtered by target year and the condition's StaffID. The mapping
            // matches the department view, without the blank code filter.
            var condition = new m_budget_staffsCondition();
            condition.target_year = this._condition.TargetYear;
            condition.m_own_company_staff_id = this._condition.StaffID;

            ApiResultModel apiResult = await Task.Run(async () =>
            {
                BudgetStaffService budgetStaffService = new BudgetStaffService();
                return await budgetStaffService.GetAllAsync(condition, null);
            });
            if (HasApiError(apiResult)) return;

            if (apiResult.TotalCount > CommonUtility.GetSearchCountLimit())
            {
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }) != System.Windows.Forms.DialogResult.No)
                {
                    apiResult = await Task.Run(async () =>
                    {
                        BudgetStaffService budgetStaffService = new BudgetStaffService();
                        return await budgetStaffService.GetAllAsync(condition, 0);
                    });
                    if (HasApiError(apiResult)) return;
                }
            }

            List<Dictionary<string, object>> list = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(apiResult.ResponseBody);

            if (list.Count == 0)
            {
                DataSource = CreateDefaultTable();
            }
            else
            {
                int[] work = new int[13];
                for (int i = 0; i < 12; i++)
                {
                    work[int.Parse(ClosingMonth[i])] = i + 1;
                }

                DataTable dtDisp = CreateDefaultTable();
                foreach (var data in list)
                {
                    DataRow row = dtDisp.NewRow();
                    row["id"] = data["id"] ?? DBNull.Value;
                    row["target_year"] = data["target_year"] == null ? this._condition.TargetYear : data["target_year"];
                    row["code"] = data["staff_cd"];
                    row["name"] = data["staff_name"];
                    row["m_own_company_staff_id"] = data["m_own_company_staff_id"];
                    for (int i = 1; i <= 12; i++)
                    {
                        // buget_month が設定されていないので, buget_amount_? の?が buget_month 求める
                        int pos = data[$"buget_month_{i}"] == null ? i : work[int.Parse(data[$"buget_month_{i}"].ToString())];
                        // Same month-to-column mapping as the department view: a stored
                        // buget_month_i goes through work, a missing one keeps column i.
                        if (pos <= 12)
                        {
                            row[$"buget_amount_{pos}"] = data[$"buget_amount_{i}"] ?? DBNull.Value;
                            row[$"gross_profit_amount_{pos}"] = data[$"gross_profit_amount_{i}"] ?? DBNull.Value;
                        }
                    }
                    dtDisp.Rows.Add(row);
                }

                //課題No.168対応 Start
                var view = new DataView(dtDisp) { Sort = "code ASC" };
                dtDisp = view.ToTable();
                //課題No.168対応 End

                DataSource = dtDisp;
            }
        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        private async Task SearchSupplierAsync()
        {
            // Supplier budgets are filtered by target year and the condition's SupplierID. The
            // flow matches the staff view, with supplier code, name and m_supplier_id per row.
            var condition = new m_budget_suppliersCondition();
            condition.target_year = this._condition.TargetYear;
            condition.m_supplier_id = this._condition.SupplierID;

            ApiResultModel apiResult = await Task.Run(async () =>
            {
                BudgetSupplierService budgetSupplierService = new BudgetSupplierService();
                return await budgetSupplierService.GetAllAsync(condition, null);
            });
            if (HasApiError(apiResult)) return;

            if (apiResult.TotalCount > CommonUtility.GetSearchCountLimit())
            {
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }) != System.Windows.Forms.DialogResult.No)
                {
                    apiResult = await Task.Run(async () =>
                    {
                        BudgetSupplierService budgetSupplierService = new BudgetSupplierService();
                        return await budgetSupplierService.GetAllAsync(condition, 0);
                    });
                    if (HasApiError(apiResult)) return;
                }
            }

            List<Dictionary<string, object>> list = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(apiResult.ResponseBody);

            if (list.Count == 0)
            {
                DataSource = CreateDefaultTable();
            }
            else
            {
                int[] work = new int[13];
                for (int i = 0; i < 12; i++)
                {
                    work[int.Parse(ClosingMonth[i])] = i + 1;
                }

                DataTable dtDisp = CreateDefaultTable();
                foreach (var data in list)
                {
                    DataRow row = dtDisp.NewRow();
                    row["id"] = data["id"] ?? DBNull.Value;
                    row["target_year"] = data["target_year"] == null ? this._condition.TargetYear : data["target_year"];
                    row["code"] = data["supplier_cd"];
                    row["name"] = data["supplier_name"];
                    row["m_supplier_id"] = data["m_supplier_id"];
                    for (int i = 1; i <= 12; i++)
                    {
                        // buget_month が設定されていないので, buget_amount_? の?が buget_month 求める
                        int pos = data[$"buget_month_{i}"] == null ? i : work[int.Parse(data[$"buget_month_{i}"].ToString())];
                        // Same month-to-column mapping as the department and staff views.
                        if (pos <= 12)
                        {
                            row[$"buget_amount_{pos}"] = data[$"buget_amount_{i}"] ?? DBNull.Value;
                            row[$"gross_profit_amount_{pos}"] = data[$"gross_profit_amount_{i}"] ?? DBNull.Value;
                        }
                    }
                    dtDisp.Rows.Add(row);
                }

                //課題No.168対応 Start
                DataView view = new DataView(dtDisp) { Sort = "code ASC" };
                dtDisp = view.ToTable();
                //課題No.168対応 End

                this.DataSource = dtDisp;
                // Marks the sorted rows unchanged here. Search calls AcceptChanges again
                // afterwards, so the effect on IsEditing is the same as for the other views.
                this.DataSource.AcceptChanges();
            }
        }
        #endregion

        #region Save

        public ViewModelCommand SaveCommand
        {
            get
            {
                // Save is enabled by IsCanControlCheck alone and calls Save without closing.
                if (_SaveCommand == null)
                    _SaveCommand = new ViewModelCommand(() => Save(false), IsCanControlCheck);
                return _SaveCommand;
            }
        }

        private ViewModelCommand _SaveCommand = null;


        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                // Save-and-close also requires IsEnabledExtraSaveButton, which is true only when
                // IsFromDialog is false.
                if (_saveAndCloseCommand == null)
                    _saveAndCloseCommand = new ViewModelCommand(() => Save(true), () => IsCanControlCheck() && this.IsEnabledExtraSaveButton);
                return _saveAndCloseCommand;
            }
        }
        private ViewModelCommand _saveAndCloseCommand;
        public bool IsEnabledExtraSaveButton { get { return this.IsFromDialog == false; } }

        /// <summary>
        /// 保存処理
        /// </summary>
        private async void Save(bool isForceClose)
        {
            // The log entry comes before the busy check. The confirmation must return Yes exactly,
            // so No and Cancel both stop before anything is sent.
            this.AddOperationLog(WindowName, "Save", this.FormTitle + "登録");

            if (this.IsBusy) { return; }

            //確認メッセージ
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { DisplayModelName, "登録" }) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            // IsBusy stays set across the await, so Search, ChangeType and a second Save return at
            // once while the post is running.
            this.IsBusy = true;
            bool isSaved = false;

            if (DisplayModel != null)
            {
                switch ((DisplayType)DisplayModel)
                {
                    case DisplayType.Company:
                        isSaved = await SaveCompanyAsync();
                        break;
                    case DisplayType.Department:
                        isSaved = await SaveDepartmentAsync();
                        break;
                    case DisplayType.Staff:
                        isSaved = await SaveStaffAsync();
                        break;
                    case DisplayType.Supplier:
                        isSaved = await SaveSupplierAsync();
                        break;
                    default:
                        ShowMessage.ShowErrorMessages(MessageError.E0013);
                        break;
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0013);
            }
            // On failure, or for an unknown type, the busy flag is cleared and the table keeps its
            // changes. IsEditing therefore stays true and the user can retry.
            if (!isSaved)
            {
                this.IsBusy = false;
                return;
            }
            // Accepting the changes only after a successful post makes IsEditing false, so a view
            // switch or search right after saving asks for no confirmation.
            this.DataSource.AcceptChanges();

            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
            this.IsBusy = false;

            if (isForceClose)
            {
                // The close runs on the dispatcher captured in the constructor, after the success
                // message has been shown.
                CurrentDispatcher.Invoke(() =>
                {
                    CloseClick();
                });
            }
        }

        /// <summary>保存処理</summary>
        private async Task<bool> SaveCompanyAsync()
        {
            // The whole table is turned into the request body on the thread pool, one dictionary
            // per row. The posted result decides the return value.
            var apiResult = await Task.Run(async () =>
            {
                int targetYear = 0;
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (DataRow row in DataSource.Rows)
                {
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    // targetYear is overwritten on each row, so the body carries the last row's
                    // year, or 0 when the table has no rows.
                    targetYear = (int)row["target_year"];
                    if (!row.IsNull("id")) d.Add("id", row["id"]);
                    foreach (DataColumn column in DataSource.Columns)
                    {
                        // The substring "amount" selects the 24 columns buget_amount_n and
                        // gross_profit_amount_n. Empty cells are sent as DBNull, and rows without
                        // an id are posted without that key.
                        if (column.ColumnName.IndexOf("amount") >= 0)
                        {
                            d.Add(column.ColumnName, row[column.ColumnName]);
                        }
                    }
                    // The month tags from ClosingMonth make the round trip work. April first gives
                    // buget_month_1 = 4 through buget_month_12 = 3, and a later search maps 4 back
                    // through work[4] = 1 to column 1.
                    for (int i = 0; i < ClosingMonth.Length; i++)
                    {
                        d.Add($"buget_month_{i + 1}", int.Parse(ClosingMonth[i]));
                    }
                    data.Add(d);
                }

                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("target_year", targetYear);
                body.Add("data", data);

                BudgetOwnCompanyService budgetOwnCompanyService = new BudgetOwnCompanyService();
                return await budgetOwnCompanyService.PostAsync(body);
            });
            // Returns true only when HasApiError finds no 4xx or 5xx status. On an error, the
            // messages have already been shown inside HasApiError.
            return !HasApiError(apiResult);
        }
        /// <summary>保存処理</summary>
        private async Task<bool> SaveDepartmentAsync()
        {
            var apiResult = await Task.Run(async () =>
            {
                int targetYear = 0;
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (DataRow row in DataSource.Rows)
                {
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    targetYear = (int)row["target_year"];
                    if (!row.IsNull("id")) d.Add("id", row["id"]);
                    // The department ID comes from the column filled by the department search, so
                    // each row is posted against the department it was loaded for.
                    d.Add("m_department_id", row["m_department_id"]);
                    foreach (DataColumn column in DataSource.Columns)
                    {
                        if (column.ColumnName.IndexOf("amount") >= 0)
                        {
                            d.Add(column.ColumnName, row[column.ColumnName]);
                        }
                    }
                    for (int i = 0; i < ClosingMonth.Length; i++)
                    {
                        d.Add($"buget_month_{i + 1}", int.Parse(ClosingMonth[i]));
                    }
                    data.Add(d);
                }

                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("target_year", targetYear);
                body.Add("data", data);

                BudgetDepartmentService budgetDepartmentService = new BudgetDepartmentService();
                return await budgetDepartmentService.PostAsync(body);
            });
            return !HasApiError(apiResult);
        }
        /// <summary>保存処理</summary>
        private async Task<bool> SaveStaffAsync()
        {
            var apiResult = await Task.Run(async () =>
            {
                int targetYear = 0;
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (DataRow row in DataSource.Rows)
                {
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    targetYear = (int)row["target_year"];
                    if (!row.IsNull("id")) d.Add("id", row["id"]);
                    // The staff ID comes from the column that SearchStaffAsync filled for each
                    // row.
                    d.Add("m_own_company_staff_id", row["m_own_company_staff_id"]);
                    foreach (DataColumn column in DataSource.Columns)
                    {
                        if (column.ColumnName.IndexOf("amount") >= 0)
                        {
                            d.Add(column.ColumnName, row[column.ColumnName]);
                        }
                    }
                    for (int i = 0; i < ClosingMonth.Length; i++)
                    {
                        d.Add($"buget_month_{i + 1}", int.Parse(ClosingMonth[i]));
                    }
                    data.Add(d);
                }

                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("target_year", targetYear);
                body.Add("data", data);

                BudgetStaffService budgetStaffService = new BudgetStaffService();
                return await budgetStaffService.PostAsync(body);
            });
            return !HasApiError(apiResult);
        }
        /// <summary>保存処理</summary>
        private async Task<bool> SaveSupplierAsync()
        {
            var apiResult = await Task.Run(async () =>
            {
                int targetYear = 0;
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (DataRow row in DataSource.Rows)
                {
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    targetYear = (int)row["target_year"];
                    if (!row.IsNull("id")) d.Add("id", row["id"]);
                    // The supplier ID comes from the column that SearchSupplierAsync filled for
                    // each row.
                    d.Add("m_supplier_id", row["m_supplier_id"]);
                    foreach (DataColumn column in DataSource.Columns)
                    {
                        if (column.ColumnName.IndexOf("amount") >= 0)
                        {
                            d.Add(column.ColumnName, row[column.ColumnName]);
                        }
                    }
                    for (int i = 0; i < ClosingMonth.Length; i++)
                    {
                        d.Add($"buget_month_{i + 1}", int.Parse(ClosingMonth[i]));
                    }
                    data.Add(d);
                }

                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("target_year", targetYear);
                body.Add("data", data);

                BudgetSupplierService budgetSupplierService = new BudgetSupplierService();
                return await budgetSupplierService.PostAsync(body);
            });
            return !HasApiError(apiResult);
        }
        #endregion

        #region CanbeCall
        protected bool IsCanSearchValidationCheck()
        {
            // Search validity is decided wholly by the condition object.
            return _condition.IsRegistValid();
        }

        /// <summary>
        /// 画面エリアの値が検索時と異なるか
        /// </summary>
        public override bool IsEditing()
        {
            // Before the first search there is no table, so nothing counts as edited.
            if (this.DataSource == null) { return false; }

            // GetChanges is non-null when any row has been added, modified or deleted since the
            // last AcceptChanges. Search and a successful Save both call AcceptChanges, so
            // "editing" means changed since the last load or save.
            return this.DataSource.GetChanges() != null;
        }
        #endregion
        #endregion

        /// <summary>閉じる</summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Unlike Save, this closes through the overload that takes the window name. The
                // command is created on first use.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => this.CloseClick(this.WindowName)));
            }
        }

        #region RaiseCanExecuteChanged

        private void RaiseCanExecuteChanged()
        {
            // Makes the bound buttons ask CanExecute again, so Search, Save and Save-and-close
            // reflect the current Condition.
            this.SearchCommand.RaiseCanExecuteChanged();
            this.SaveCommand.RaiseCanExecuteChanged();
            this.SaveAndCloseCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region SetListner
        private void SetListner()
        {
            PropertyChangedEventListener listener = new PropertyChangedEventListener(Condition);
            // Only a change of TargetYear triggers the refresh. Other Condition properties, such
            // as the picked IDs, do not re-raise CanExecuteChanged.
            listener.RegisterHandler(() => Condition.TargetYear, (s, e) => { this.RaiseCanExecuteChanged(); });
        }
        #endregion

        #region プロパティ
        private bool _isEnableSave;
        public bool IsEnableSave
        {
            get { return _isEnableSave; }
            set
            {
                // PropertyChanged fires only when the value actually changes. Search and
                // ChangeType set this flag from the row count.
                if (_isEnableSave != value)
                {
                    _isEnableSave = value;
                    this.RaisePropertyChanged(nameof(this.IsEnableSave));
                }
            }
        }
        #endregion

        #region Private Method
        #region 自社目標予算の場合の締年月設定
        /// <summary>
        /// Builds twelve months starting one month after the closing month, as zero-padded month
        /// numbers in ClosingMonth and as "yyyy/MM" labels in ClosingYearMonth. Search and Save
        /// both read ClosingMonth, so it must be filled before either runs.
        /// </summary>
        private void setClosingYearMonth(int targetYear)
        {
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            var mm = new List<string>();
            this.ClosingYearMonth = new string[12];
            // Without an m_own_company the closing month falls back to 4. For example, m = 3 and
            // year 2024 give ClosingMonth "04" through "03" and labels 2024/04 through 2025/03.
            int m = loginInfo.m_own_company?.receivable_cclosing_month ?? 4;
            DateTime closeDate = new DateTime(targetYear, m, 1);
            // With a December close the year is stepped back first, so starting one month later
            // lands in January of the target year. Target 2024 gives 2023/12 as the close and
            // 2024/01 through 2024/12 as the labels.
            if (m == 12)
            {
                targetYear--;
                closeDate = new DateTime(targetYear, m, 1);
            }
            closeDate = closeDate.AddMonths(1);

            for (int i = 0; i < 12; i++)
            {
                // D2 pads single digits ("4" becomes "04"), and int.Parse reads them back as
                // numbers in the search and save paths.
                mm.Add(string.Format("{0:D2}", closeDate.Month));
                ClosingYearMonth[i] = $"{closeDate.Year}/{mm[i]}";
                closeDate = closeDate.AddMonths(1);
            }
            ClosingMonth = mm.ToArray();
        }
        #endregion

        #region 新規データテーブル作成
        private DataTable CreateDefaultTable()
        {
            // Builds 31 columns: id, code, name, target_year, three foreign-key IDs, and
            // buget_amount_n and gross_profit_amount_n for n from 1 to 12. All are int except code
            // and name. The n is a display position, not a calendar month.
            DataTable dt = new DataTable("data");
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("code", typeof(string));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("target_year", typeof(int));
            dt.Columns.Add("m_department_id", typeof(int));
            dt.Columns.Add("m_own_company_staff_id", typeof(int));
            dt.Columns.Add("m_supplier_id", typeof(int));
            for (int i = 1; i <= 12; i++)
            {
                dt.Columns.Add($"buget_amount_{i}", typeof(int));
                dt.Columns.Add($"gross_profit_amount_{i}", typeof(int));
            }
            return dt;
        }
        #endregion

        #region API通信エラーチェック
        private bool HasApiError(ApiResultModel apiResult)
        {
            // Status 500 or above shows E0033 with the fixed word "検索" and the error message.
            // Status 400 to 499 shows E0033 with the status code, plus the error message or E0070
            // when the message is empty. Anything below 400 counts as success.
            if (apiResult.StatusCode >= 500)
            {
                var errList = new List<string>();
                errList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                errList.Add(apiResult.ErrorMessage);
                ShowMessage.ShowMessages(errList);
                return true;
            }
            else if (apiResult.StatusCode >= 400)
            {
                var errList = new List<string>();
                errList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, apiResult.StatusCode.ToString()));
                if (!string.IsNullOrEmpty(apiResult.ErrorMessage))
                {
                    errList.Add(apiResult.ErrorMessage);
                }
                else
                {
                    errList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                }
                ShowMessage.ShowMessages(errList);

                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region 新規登録処理
        public void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // On the thread pool, the condition is cleared and TargetYear is set to the current
            // calendar year. The continuation that follows is empty and does nothing further.
            Task task1 = Task.Run(() =>
            {
                this.Condition.Clear();
                Condition.TargetYear = DateTime.Now.Year;
            });

            Task.WhenAll(task1).ContinueWith(task => {
            });
        }
        #endregion

        #region 表示用ビュー列挙型
        /// <summary>
        /// The numeric values run from 0 to 3. The attribute texts are the names that ChangeType
        /// puts into DisplayModelName and that Save shows in its confirmation.
        /// </summary>
        public enum DisplayType
        {
            [EnumDisplayName("自社目標予算")]
            Company = 0,
            [EnumDisplayName("部門別目標予算")]
            Department = 1,
            [EnumDisplayName("自社担当者別目標予算")]
            Staff = 2,
            [EnumDisplayName("得意先別目標予算")]
            Supplier = 3,
        }
        #endregion
    }
}
