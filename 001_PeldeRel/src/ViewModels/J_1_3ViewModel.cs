/*
 * Builds the sales-trend screen: it holds search conditions, sends them to
 * ProjectBasesTransitionServices, and turns the returned rows into chart points, two grid layouts
 * and an Excel file. Initialize derives a twelve-month default period from the company's closing
 * month, and ClearClickAsync restores that same period. The first read of SearchCommand attaches
 * property listeners to Condition and starts a search at once. That search waits in the background
 * until both grids have arrived through their Loaded commands. SetDspList fills the chart and
 * header text, and SetFieldLayouts builds matching columns for both grids and fills DspList.
 * ExportByExcel writes a grid to a workbook, then reopens the file to rename the sheet and format
 * its cells.
 */
#region using

using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static PeldeRel.Enums.EnumDisplayName;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Helpers.ShowMessage;
using Forms = System.Windows.Forms;
using Process = System.Diagnostics.Process;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 売上推移
    /// </summary>
    public class J_1_3ViewModel : ViewModelBase
    {
        /// <summary>
        /// Both grid fields stay null until the view raises the Loaded commands. SearchList waits
        /// for both of them before calling the service, and SetFieldLayouts writes a separate
        /// layout into each one.
        /// </summary>
        private Infragistics.Windows.DataPresenter.XamDataGrid _dspGrid; //グリッド
        private Infragistics.Windows.DataPresenter.XamDataGrid _exportGrid; //エクスポート用グリッド
        /// <summary>
        /// The default period is computed once in Initialize. ClearClickAsync compares the current
        /// condition against it to detect changes, and restores it on clear.
        /// </summary>
        private DateTime _targetYmFrom; //set用
        private DateTime _targetYmTo;
        /// <summary>
        /// Holds the Excel page-header text built by SetReportHeader. It stays null until a search
        /// reaches that method, and Exporter_ExportStarted appends it after the left header
        /// section.
        /// </summary>
        private string _report_header;

        // 金額 数値フォーマット
        private const string AmountFmt = "#,##0";
        // パーセンテージ フォーマット
        private const string PercentageFmt = "0%";

        #region [18.05.23 ADD]項目制御の時に使いため、追加しました。

        /// <summary>
        /// Passes a fixed pair of strings to EventDeliveryModel. The same model type carries the
        /// DialogResult that ClearClickAsync reads after the base clear step.
        /// </summary>
        public Models.EventDeliveryModel ClearParam { get; } = new Models.EventDeliveryModel(new string[2] { "表示している検索条件と検索結果", "クリア" });

        #endregion

        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>全て</summary>
            [EnumDisplayName("全て")]
            all,
            /// <summary>得意先</summary>
            [EnumDisplayName("得意先")]
            customer,
            /// <summary>部門</summary>
            [EnumDisplayName("部門")]
            department,
            /// <summary>自社担当者</summary>
            [EnumDisplayName("自社担当者")]
            staff
        }

        /// <summary>
        /// 構成描画例プロパティ
        /// </summary>
        public class GraphDataClass
        {
            /// <summary>
            /// 集計期間
            /// </summary>
            public string sales_period { get; set; }
            /// <summary>
            /// 売上
            /// </summary>
            public decimal? sales_amount { get; set; }
            /// <summary>
            /// 売上(対象年月の1年前)
            /// </summary>
            public decimal? sales_amount_prev { get; set; }
        }
         
        /// <summary>
        /// Captures the dispatcher of the thread that creates the view model. The search
        /// continuation later runs on a pool thread and sends its message boxes and grid updates
        /// back through CurrentDispatcher.Invoke; Initialize then sets the default condition.
        /// </summary>
        public J_1_3ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public override void Initialize()
        {
            // Reads the receivable closing month of the logged-in user's company, treating a null
            // month as 0. The month after the closing month is used as the first month of the
            // period.
            int m = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.receivable_cclosing_month ?? 0;
            // For example, closing month 3 gives 4 (April), closing month 12 wraps to 1, and a
            // missing month (0) also gives 1.
            m = (m == 12) ? 1 : m + 1;

            string dts;
            // If the start month has already been reached this year, the period starts this year;
            // otherwise it starts last year. With closing month 3 and a current month of February,
            // 4 > 2, so the start is April of the previous year. In May, the start is April of
            // this year.
            if (m <= DateTime.Now.Month)
            {
                dts = DateTime.Now.Year.ToString() + "/" + m.ToString() + "/01";
            }
            else
            {
                dts = DateTime.Now.AddYears(-1).Year.ToString() + "/" + m.ToString() + "/01";
            }

            // The string is year/month/01, so From is always the first day of a month. To is
            // eleven months later, giving twelve months inclusive, for example April to March of
            // the following year.
            _targetYmFrom = DateTime.Parse(dts);
            _targetYmTo = _targetYmFrom.AddMonths(11);

            // The default condition sets only the period and the 'all' aggregation flag.
            // ClearClickAsync builds the same object when the user confirms a clear.
            Condition = new ProjectBasesTransitionCondition
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                aggregate_unit_all = true
            };
            IsBusy = false;
        }

        #region[Command]
         
        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // The command is created lazily on the first read and then cached.
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        CloseClick();
                    });
                }
                return _closeCommand;
            }
        }
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // The operation log is written before the busy check. A press during a running
                    // search is therefore still logged, but does nothing else.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog("J_1_3", "Search", FormTitle + "検索");
                        if (IsBusy == true) return;
                        // Any entry in LostFocusSearchingList blocks the search. The entries are
                        // joined with commas into a single E0054 message.
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            // エラーメッセージを収集するリスト
                            var errMsgList = new List<string>();
                            errMsgList.Add(GetErrorMessage(MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), ""));
                            ShowMessages(errMsgList, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error, Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }
                        SearchList();
                    }, IsCanExecuteSearch);
                    // SetListner registers handlers that call _searchCommand, so it can only run
                    // once the command exists here. This same first read of the property then runs
                    // an initial search, so the screen searches as soon as the view first binds to
                    // the command.
                    this.SetListner();

                    //画面起動時に検索
                    SearchList();
                }
                return _searchCommand;
            }
        }
        private ViewModelCommand _searchCommand;


        /// <summary>
        /// Excelアウト
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // Each execution hands the command parameter to ExportByExcel, which expects
                    // that parameter to be the XamDataGrid to export.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }
        private ICommand _reportCommand;

        #endregion

        #region[Properties]

        /// <summary>検索条件</summary>
        public ProjectBasesTransitionCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // The comparison is by reference, so assigning the same object changes nothing,
                // while a new object gets fresh listeners.
                if (_condition != value)
                {
                    _condition = value;
                    // This step is skipped until the search command has been created, because the
                    // registered handlers call _searchCommand. The SearchCommand getter attaches
                    // the listeners itself on first use.
                    if (_searchCommand != null)
                    {
                        this.SetListner();
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged("Condition");
                }
            }
        }
        private ProjectBasesTransitionCondition _condition = new ProjectBasesTransitionCondition();

        /// <summary>検索結果</summary>
        public List<ProjectBasesTransitionCondition> ResultList
        {
            get
            {
                return _resultList;
            }
            set
            {
                if (_resultList != value)
                {
                    _resultList = value;
                    RaisePropertyChanged("ResultList");
                }
            }
        }
        /// <summary>
        /// Holds every deserialized row, including the row_type 0 row that supplies column labels.
        /// DspList keeps only the rows whose row_type is above 0.
        /// </summary>
        private List<ProjectBasesTransitionCondition> _resultList = new List<ProjectBasesTransitionCondition>();

        /// <summary>表示リスト</summary>
        public List<ProjectBasesTransitionCondition> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged("DspList");
                }
            }
        }
        /// <summary>
        /// This is the list bound for display. SetFieldLayouts fills it after the columns are
        /// built, and ExportByExcel refuses to export while it is empty.
        /// </summary>
        private List<ProjectBasesTransitionCondition> _dspList = new List<ProjectBasesTransitionCondition>();

        /// <summary>
        /// グリッド
        /// </summary>
        public Infragistics.Windows.DataPresenter.XamDataGrid DspGrid
        {
            get { return _dspGrid; }
            set
            {
                if (_dspGrid == value) return;
                _dspGrid = value;
                RaisePropertyChanged("DspGrid");
            }
        }

        /// <summary>
        /// エクスポート用グリッド
        /// </summary>
        public Infragistics.Windows.DataPresenter.XamDataGrid ExportGrid
        {
            get { return _exportGrid; }
            set
            {
                if (_exportGrid == value) return;
                _exportGrid = value;
                RaisePropertyChanged("ExportGrid");
            }
        }

        /// <summary>
        /// グリッドイベント(Loaded)
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                {
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(XamDataGrid_Loaded);
                }
                return _xamDataGrid_LoadedCommand;
            }
        }
        private ICommand _xamDataGrid_LoadedCommand;
        private void XamDataGrid_Loaded(object obj)
        {
            // The view passes the display grid as the command parameter. SearchList polls until
            // this property is no longer null.
            DspGrid = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }

        /// <summary>
        /// グリッドイベント(Loaded)
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                {
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(XamDataGrid_Loaded2);
                }
                return _xamDataGrid_LoadedCommand2;
            }
        }
        private ICommand _xamDataGrid_LoadedCommand2;
        private void XamDataGrid_Loaded2(object obj)
        {
            // SearchList also waits for this grid, and SetFieldLayouts gives it its own copy of
            // the column layout.
            ExportGrid = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }

        /// <summary>グラフ表示切替</summary>
        public string GraphVisibility
        {
            get
            {
                return _graphVisibility;
            }
            set
            {
                if (_graphVisibility == value) return;
                _graphVisibility = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Stored as the name of a Visibility value ('Visible' or 'Collapsed') rather than as the
        /// enum itself. The chart starts hidden and stays hidden until a search finds non-zero
        /// sales.
        /// </summary>
        private string _graphVisibility = Visibility.Collapsed.ToString();

        /// <summary>グラフ凡例１</summary>
        public string Title1
        {
            get
            {
                return _title1;
            }
            set
            {
                if (_title1 == value) return;
                _title1 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The two legend texts come from the sales_period of result rows 1 and 2 in SetDspList.
        /// </summary>
        private string _title1;

        /// <summary>グラフ凡例２</summary>
        public string Title2
        {
            get
            {
                return _title2;
            }
            set
            {
                if (_title2 == value) return;
                _title2 = value;
                RaisePropertyChanged();
            }
        }
        private string _title2;

        /// <summary>Y-Axis最大値</summary>
        public decimal MaximumValue
        {
            get
            {
                return _maximumValue;
            }
            set
            {
                if (_maximumValue == value) return;
                _maximumValue = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The upper bound of the chart's Y axis is set to 10% above the larger maximum of the two
        /// series. A value of 0 means there were no sales and the chart stays hidden.
        /// </summary>
        private decimal _maximumValue;

        /// <summary>グラフ描画用リスト</summary>
        public List<GraphDataClass> GraphDataList
        {
            get
            {
                return _graphDataList;
            }
            set
            {
                if (_graphDataList != value)
                {
                    _graphDataList = value;
                    RaisePropertyChanged("GraphDataList");
                }
            }
        }
        /// <summary>
        /// Contains one entry per month of the period, plus an empty entry at each end.
        /// </summary>
        private List<GraphDataClass> _graphDataList = new List<GraphDataClass>();

        #endregion

        #region[Method]

        /// <summary>
        /// PropertyChangedEventHandlerの設定を行う
        /// </summary>
        private void SetListner()
        {

            // Handlers are registered on the current _condition instance. When Condition is
            // replaced, the setter calls this method again so that the new instance is watched. A
            // change to any listed property re-evaluates IsCanExecuteSearch.
            var listener = new PropertyChangedEventListener(_condition);
            listener.RegisterHandler(() => Condition.target_ym_from, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.target_ym_to, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit_all, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit_customer, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit_department, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit_staff, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.customer_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.department_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.staff_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// ClearClick(非同期)
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(Models.EventDeliveryModel model)
        {
            // A null target month prints as an empty string, so TryParse fails and the value
            // becomes DateTime.MinValue. That never matches the default month, so a cleared date
            // counts as a change.
            DateTime from;
            DateTime.TryParse(_condition.target_ym_from.ToString(), out from);
            DateTime to;
            DateTime.TryParse(_condition.target_ym_to.ToString(), out to);

            // The base clear step runs only when something differs from the Initialize defaults or
            // results are on screen. Dates are compared by year and month only. When the step is
            // skipped, model.DialogResult keeps whatever value it already had.
            if (from.ToString("yyyyMM") != _targetYmFrom.ToString("yyyyMM")
                || to.ToString("yyyyMM") != _targetYmTo.ToString("yyyyMM")
                || _condition.aggregate_unit_all != true
                || string.IsNullOrEmpty(_condition.customer_cd) == false
                || string.IsNullOrEmpty(_condition.department_cd) == false
                || string.IsNullOrEmpty(_condition.staff_cd) == false
                || _dspList.Count > 0)
            {
                base.ClearClickAsync(model);
            }


            // Yes resets the condition to the stored default period, hides the chart and empties
            // DspList. ResultList and the grid layouts are left unchanged.
            if (model.DialogResult == Forms.DialogResult.Yes)
            {
                Condition = new ProjectBasesTransitionCondition
                {
                    target_ym_from = _targetYmFrom,
                    target_ym_to = _targetYmTo,
                    aggregate_unit_all = true
                };
                // The Condition setter has already raised this notification for the new object, so
                // this line raises it a second time.
                RaisePropertyChanged("Condition");
                GraphVisibility = Visibility.Collapsed.ToString();
                DspList = new List<ProjectBasesTransitionCondition>();
            }
        }

        /// <summary>
        /// 検索可能かチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // Controls whether SearchCommand is enabled. It is re-evaluated through the listeners
            // that SetListner registers.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 検索
        /// </summary>
        protected override void SearchList()
        {
            //Validation Check
            if (Validate_Search() == false)
            {
                // A failed validation returns before IsBusy is set. Validate_Search has already
                // shown its messages.
                return;
            }

            var services = new ProjectBasesTransitionServices();
            var result = new ApiResultModel();

            // The service call runs on a thread-pool task. The task polls every 100 ms until both
            // grids are known, because SetFieldLayouts later writes into both. A search started
            // before the view has loaded simply waits here.
            var task1 = Task.Run(async () =>
            {
                IsBusy = true;

                //2017/08/11 検索条件クリア時起動検索が効かないため変更
                while (_dspGrid == null)
                {
                    await Task.Delay(100);
                }
                while (_exportGrid == null)
                {
                    await Task.Delay(100);
                }
                // The captured result variable is replaced here. The continuation reads it, and
                // the continuation runs only after this task has ended.
                result = await services.GetProjectBasesTransitionAllAsync(_condition);
            });

            // The continuation runs on a pool thread, so every message box and UI update below
            // goes through CurrentDispatcher.Invoke.
            Task.WhenAll(task1).ContinueWith((resultTask) =>
            {
                // A continuation registered this way runs once the task has finished in any state,
                // so this check holds for both success and fault. IsFaulted then separates an
                // exception from a finished call.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // 検索エラー
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowErrorMessages(MessageError.E0070, null, Forms.MessageBoxDefaultButton.Button1);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "売上推移レポート検索処理失敗");
                    }
                    else
                    {
                        // Codes of 500 and above show the server's message as given. Codes from
                        // 400 to 499 fall back to E0070 when the message is empty. Any lower code
                        // is treated as success and displayed. For example, 404 with an empty
                        // message shows E0033 followed by E0070.
                        int StatusCode = (int)result.StatusCode;
                        if (StatusCode >= 500)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessages(errMsgList, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error, Forms.MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (StatusCode >= 400)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(GetErrorMessage(MessageError.E0033, "検索"));
                            if (result.ErrorMessage != null && result.ErrorMessage != "")
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessages(errMsgList, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error, Forms.MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                // SetDspList must run first, because SetFieldLayouts reads the
                                // row_type 0 row from the ResultList that SetDspList fills.
                                SetDspList(result);
                                SetFieldLayouts();
                            });
                        }
                    }
                    // IsBusy is reset after every completed outcome, including faults and error
                    // codes, so the next search is not stopped by the busy check.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索バリデートチェック
        /// </summary>
        /// <returns></returns>
        private bool Validate_Search()
        {
            List<string> errList = new List<string>();

            // null or empty check
            if (Condition == null)
            {
                // A missing Condition is treated as an abnormal state and thrown, rather than
                // reported as a validation message.
                throw new ArgumentException("異常終了が発生しました。");
            }

            // RegistValid returns the validation messages, and all of them are shown together in
            // one box.
            errList = _condition.RegistValid();

            if (errList != null && errList.Count() > 0)
            {
                ShowMessages(errList, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error, Forms.MessageBoxDefaultButton.Button1);
            }

            // Any message at all means the search is refused.
            if (errList.Count() != 0) return false;
            return true;
        }

        /// <summary>
        /// 検索結果の設定
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array is detected by an exact text match. The lists are cleared, Total
            // is taken from the result's count, and E0008 is shown. Other empty forms, such as
            // brackets with whitespace, go through the deserialize path below.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<ProjectBasesTransitionCondition>();
                ResultList = new List<ProjectBasesTransitionCondition>();
                Total = result.TotalCount.ToString();
                ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            else
            {
                ResultList = JsonConvert.DeserializeObject<List<ProjectBasesTransitionCondition>>(result.ResponseBody);

                // A null or empty deserialized list shows E0008 and returns without touching the
                // chart, the layouts or DspList.
                bool isNotNull = ResultList != null && ResultList.Count() > 0;
                if (!isNotNull)
                {
                    ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                //グラフデータセット
                var graphDataList = new List<GraphDataClass>();
                graphDataList.Add(new GraphDataClass());
                // The chart reads rows by fixed position: index 0 supplies month labels, index 1
                // the amounts for the selected period and index 2 those of the year before. The
                // result is therefore expected to hold at least three rows in that order. This
                // first real point is the starting month, which uses the unsuffixed properties.
                graphDataList.Add(new GraphDataClass()
                {
                    sales_period = ResultList[0].salesmonth
                    ,
                    sales_amount = ResultList[1].sales_amount
                    ,
                    sales_amount_prev = ResultList[2].sales_amount
                });

                // Month i of the period uses the properties with suffix i. A month is added only
                // while From plus i months is not after To. For example, April to September adds i
                // = 1 to 5 (May to September), giving six real points plus two blanks.
                for (int i = 1; i <= 11; i++)
                {
                    if (_condition.target_ym_from.Value.AddMonths(i) <= _condition.target_ym_to)
                    {
                        string dataPeriod = null; 
                        decimal? dataSalesAmount = null;
                        decimal? dataSalesAmountPrev = null;

                        switch (i)
                        {
                            case 1:
                                dataPeriod = ResultList[0].salesmonth1;
                                dataSalesAmount = ResultList[1].sales_amount1;
                                dataSalesAmountPrev = ResultList[2].sales_amount1;
                                break;
                            case 2:
                                dataPeriod = ResultList[0].salesmonth2;
                                dataSalesAmount = ResultList[1].sales_amount2;
                                dataSalesAmountPrev = ResultList[2].sales_amount2;
                                break;
                            case 3:
                                dataPeriod = ResultList[0].salesmonth3;
                                dataSalesAmount = ResultList[1].sales_amount3;
                                dataSalesAmountPrev = ResultList[2].sales_amount3;
                                break;
                            case 4:
                                dataPeriod = ResultList[0].salesmonth4;
                                dataSalesAmount = ResultList[1].sales_amount4;
                                dataSalesAmountPrev = ResultList[2].sales_amount4;
                                break;
                            case 5:
                                dataPeriod = ResultList[0].salesmonth5;
                                dataSalesAmount = ResultList[1].sales_amount5;
                                dataSalesAmountPrev = ResultList[2].sales_amount5;
                                break;
                            case 6:
                                dataPeriod = ResultList[0].salesmonth6;
                                dataSalesAmount = ResultList[1].sales_amount6;
                                dataSalesAmountPrev = ResultList[2].sales_amount6;
                                break;
                            case 7:
                                dataPeriod = ResultList[0].salesmonth7;
                                dataSalesAmount = ResultList[1].sales_amount7;
                                dataSalesAmountPrev = ResultList[2].sales_amount7;
                                break;
                            case 8:
                                dataPeriod = ResultList[0].salesmonth8;
                                dataSalesAmount = ResultList[1].sales_amount8;
                                dataSalesAmountPrev = ResultList[2].sales_amount8;
                                break;
                            case 9:
                                dataPeriod = ResultList[0].salesmonth9;
                                dataSalesAmount = ResultList[1].sales_amount9;
                                dataSalesAmountPrev = ResultList[2].sales_amount9;
                                break;
                            case 10:
                                dataPeriod = ResultList[0].salesmonth10;
                                dataSalesAmount = ResultList[1].sales_amount10;
                                dataSalesAmountPrev = ResultList[2].sales_amount10;
                                break;
                            case 11:
                                dataPeriod = ResultList[0].salesmonth11;
                                dataSalesAmount = ResultList[1].sales_amount11;
                                dataSalesAmountPrev = ResultList[2].sales_amount11;
                                break;
                        }

                        graphDataList.Add(new GraphDataClass()
                        {
                            sales_period = dataPeriod
                            ,
                            sales_amount = dataSalesAmount
                            ,
                            sales_amount_prev = dataSalesAmountPrev
                        });
                    }

                }

                graphDataList.Add(new GraphDataClass());
                GraphDataList = graphDataList;

                // Null amounts count as 0, so the blank end points never raise the maximum. For
                // example, a largest current amount of 1,000,000 and a largest previous amount of
                // 800,000 give an axis maximum of 1,100,000.
                decimal maximumValue1 = graphDataList.Max(t => t.sales_amount ?? 0); //最大売上（今年）
                decimal maximumValue2 = graphDataList.Max(t => t.sales_amount_prev ?? 0); //最大売上（去年）
                // On a tie, the else branch uses the previous-year value, which is the same
                // number.
                if (maximumValue1 > maximumValue2)
                {
                    MaximumValue = maximumValue1 * 1.1m; //最大値*1.1
                }
                else
                {
                    MaximumValue = maximumValue2 * 1.1m; //最大値*1.1
                }

                // isNotNull is always true here because the empty case returned earlier, so only
                // the maximum decides this branch. A zero maximum means every amount is 0 or null.
                if (isNotNull == true && MaximumValue != 0)
                {
                    GraphVisibility = Visibility.Visible.ToString();

                    // The legends are the period captions of the current-period row and the
                    // previous-year row.
                    Title1 = ResultList[1].sales_period;
                    Title2 = ResultList[2].sales_period;

                    // The Excel header text is refreshed only on this branch. After a search with
                    // no sales, it keeps the text from the previous search.
                    SetReportHeader();
                }
                else
                {
                    // In the no-sales case, only the row_type 0 row is kept. SetFieldLayouts can
                    // still build headers from it, but its later filter on row_type above 0 then
                    // leaves DspList empty.
                    GraphVisibility = Visibility.Collapsed.ToString();

                    //row_type == 0以外のデータを削除
                    ResultList = ResultList.Where(x => x.row_type == 0).ToList();

                    ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                }

            }

        }

        /// <summary>
        /// FieldLayoutの設定を行う
        /// </summary>
        private void SetFieldLayouts()
        {
            // Two separate FieldLayout objects with identical fields are built, so each grid
            // receives its own instance.
            FieldLayout setting1 = new FieldLayout();
            FieldLayout setting2 = new FieldLayout();

            // The row_type 0 row supplies only header labels. Without it, the method returns and
            // neither the grids nor DspList change.
            ProjectBasesTransitionCondition headerSource =
                ResultList?.Where(x => x.row_type == 0).FirstOrDefault();
            if (headerSource == null) return;

            // The first column's caption is the selected customer, department or staff name,
            // depending on which boolean flag is set; with 'all' it stays empty. These flags are
            // read here, while SetReportHeader reads aggregate_unit instead.
            string dataHeaderName = "";
            if (Condition.aggregate_unit_customer == true)
            {
                dataHeaderName = _condition.customer_name; //得意先
            }
            else if (Condition.aggregate_unit_department == true)
            {
                dataHeaderName = _condition.department_name; //部門
            }
            else if (Condition.aggregate_unit_staff == true)
            {
                dataHeaderName = _condition.staff_name; //担当（自社）
            }

            // Column 0 holds the row label. Column 1 holds the starting month, captioned with that
            // month's label from the header row.
            var field1_0 = new Field
            {
                Column = 0,
                Name = "sales_period",
                Label = dataHeaderName,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(115),
                HorizontalContentAlignment = HorizontalAlignment.Center
            };
            setting1.Fields.Add(field1_0);
            var field2_0 = new Field
            {
                Column = 0,
                Name = "sales_period",
                Label = dataHeaderName,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(115),
                HorizontalContentAlignment = HorizontalAlignment.Center
            };
            setting2.Fields.Add(field2_0);

            var field1_2 = new Field
            {
                Column = 1,
                Name = "sales_amount",
                Label = headerSource.salesmonth,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Format = "#,0"
            };
            setting1.Fields.Add(field1_2);
            var field2_2 = new Field
            {
                Column = 1,
                Name = "sales_amount",
                Label = headerSource.salesmonth,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Format = "#,0"
            };
            setting2.Fields.Add(field2_2);

            // i is declared outside the loop because the total and rate columns are placed after
            // the last month added. With a full twelve-month period the loop finishes with i = 12,
            // putting the total in column 13 and the rate in column 14. For April to September it
            // breaks at i = 6: months fill columns 2 to 6, the total goes to 7 and the rate to 8.
            int i = 1;
            for (; i <= 11; i++)
            {
                // This is the same month test as in SetDspList, so grid columns and chart points
                // cover the same months.
                if (_condition.target_ym_from.Value.AddMonths(i) > _condition.target_ym_to.Value)
                {
                    break;
                }

                object labelVal = null;
                // The default branch never runs, because i stays between 1 and 11 inside the loop.
                switch (i)
                {
                    case 1:
                        labelVal = headerSource.salesmonth1;
                        break;
                    case 2:
                        labelVal = headerSource.salesmonth2;
                        break;
                    case 3:
                        labelVal = headerSource.salesmonth3;
                        break;
                    case 4:
                        labelVal = headerSource.salesmonth4;
                        break;
                    case 5:
                        labelVal = headerSource.salesmonth5;
                        break;
                    case 6:
                        labelVal = headerSource.salesmonth6;
                        break;
                    case 7:
                        labelVal = headerSource.salesmonth7;
                        break;
                    case 8:
                        labelVal = headerSource.salesmonth8;
                        break;
                    case 9:
                        labelVal = headerSource.salesmonth9;
                        break;
                    case 10:
                        labelVal = headerSource.salesmonth10;
                        break;
                    case 11:
                        labelVal = headerSource.salesmonth11;
                        break;
                    default:
                        break;
                }

                var field1 = new Field
                {
                    Column = i + 1,
                    Name = "sales_amount" + i.ToString(),
                    Label = labelVal,
                    AllowEdit = false,
                    AllowSorting = false,
                    Width = new FieldLength(100),
                    Format = "#,0"
                };
                setting1.Fields.Add(field1);
                var field2 = new Field
                {
                    Column = i + 1,
                    Name = "sales_amount" + i.ToString(),
                    Label = labelVal,
                    AllowEdit = false,
                    AllowSorting = false,
                    Width = new FieldLength(100),
                    Format = "#,0"
                };
                setting2.Fields.Add(field2);

            }
            // The total column sits directly after the last month column.
            var field1_4 = new Field
            {
                Column = i + 1,
                Name = "sum_sale_amount",
                Label = headerSource.sum_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Format = "#,0"
            };
            setting1.Fields.Add(field1_4);
            var field2_4 = new Field
            {
                Column = i + 1,
                Name = "sum_sale_amount",
                Label = headerSource.sum_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Format = "#,0"
            };
            setting2.Fields.Add(field2_4);
            // The rate column has no format string in the grid and is right-aligned. The Excel
            // export applies the percentage format to it separately.
            var field1_5 = new Field
            {
                Column = i + 2,
                Name = "compare_rate",
                Label = headerSource.compare_rate_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(70),
                HorizontalContentAlignment = HorizontalAlignment.Right
            };
            setting1.Fields.Add(field1_5);
            var field2_5 = new Field
            {
                Column = i + 2,
                Name = "compare_rate",
                Label = headerSource.compare_rate_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(70),
                HorizontalContentAlignment = HorizontalAlignment.Right
            };
            setting2.Fields.Add(field2_5);

            // 構成の設定
            this.DspGrid.FieldLayouts.Clear();
            // Clearing first makes each search replace the previous layout rather than add another
            // one.
            this.DspGrid.FieldLayouts.Add(setting1);

            // The export grid gets the same replacement. After both layouts are set, DspList
            // receives the rows with row_type above 0, ordered by row_type, which drops the header
            // row from display.
            this.ExportGrid.FieldLayouts.Clear();
            this.ExportGrid.FieldLayouts.Add(setting2);


            //非表示列をここで削除
            DspList = ResultList
                .Where(x => x.row_type > 0)
                .OrderBy(x => x.row_type)
                .ToList();
        }

        /// <summary>
        /// ヘッダー設定
        /// </summary>
        private void SetReportHeader()
        {
            //2017/08/30 対象年月がnull設定されてしまうので変更
            DateTime from;
            // A null month fails TryParse and becomes DateTime.MinValue, so the period would then
            // print as 0001/01.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out from);
            DateTime to;
            DateTime.TryParse(_condition.target_ym_to.ToString(), out to);

            m_login_users LoginUsersInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // &R starts the right-hand section of the Excel page header. The text after it begins
            // on a new line and is appended after the '&L&A' part set in Exporter_ExportStarted.
            _report_header = "&R" + Environment.NewLine;
            _report_header += "期間:" + from.ToString("yyyy/MM") + " ～ " + to.ToString("yyyy/MM");
            // The criterion name is chosen from aggregate_unit. The values all, customer and
            // department map to their own display names, and any other value falls through to
            // staff.
            _report_header += " 集計基準:" + (_condition.aggregate_unit == enum_aggregate_unit.all
                ? GetName(enum_aggregate_unit.all) : (_condition.aggregate_unit == enum_aggregate_unit.customer
                    ? GetName(enum_aggregate_unit.customer) : (_condition.aggregate_unit == enum_aggregate_unit.department
                        ? GetName(enum_aggregate_unit.department) : GetName(enum_aggregate_unit.staff))));
            // When a specific unit is selected, its name follows the criterion. For example, the
            // department criterion is followed by the selected department's name.
            if (_condition.aggregate_unit == enum_aggregate_unit.customer)
            {
                _report_header += " " + _condition.customer_name;
            }
            if (_condition.aggregate_unit == enum_aggregate_unit.department)
            {
                _report_header += " " + _condition.department_name;
            }
            if (_condition.aggregate_unit == enum_aggregate_unit.staff)
            {
                _report_header += " " + _condition.staff_name;
            }
        }

        /// <summary>
        /// Excelへエクスポート
        /// </summary>
        /// <param name="param"></param>
        private void ExportByExcel(object param)
        {
            //操作ログ追加
            AddOperationLog("J_1_3", "Export", "売上推移レポートExcel出力");

            // The parameter is cast with as, so a parameter that is not a XamDataGrid leaves
            // xamDataGrid null.
            XamDataGrid xamDataGrid = param as Infragistics.Windows.DataPresenter.XamDataGrid;

            // Nothing is exported while DspList is empty; E0008 is shown instead.
            if (_dspList.ToList().Count == 0)
            {
                ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                System.Windows.Forms.SaveFileDialog sfd = FileExportService.GetSaveFileDialog(ExportTypes.Excel, "売上推移レポート");
                // When GetSaveFileDialog returns null, the export is skipped entirely.
                if (sfd != null)
                {
                    var exporter = new DataPresenterExcelExporter();
                    // The grid is bound to a copy of the display rows before the export.
                    xamDataGrid.DataSource = _dspList.ToList();


                    // 印刷設定をExcel書出しの直前に上書き
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    // Removing the handler before adding it keeps a single subscription, so the
                    // page setup runs once per export.
                    exporter.ExportStarted += Exporter_ExportStarted;
                    // Writes an Excel 2007 workbook to the chosen path. The file is then loaded
                    // again, because the sheet name and number formats are changed on the saved
                    // workbook.
                    exporter.Export(xamDataGrid, sfd.FileName, WorkbookFormat.Excel2007);
                    // シート名上書き
                    String path = sfd.FileName;
                    Workbook book = Workbook.Load(path);
                    book.Sheets[0].Name = "売上推移レポート";

                    // 金額セルをフォーマット
                    int rateCol = xamDataGrid.FieldLayouts[0].Fields["compare_rate"].Column;
                    // Rows 1 and 2 lie below header row 0. Cells 1 to 13 get the amount format,
                    // and then the rate column, found from the first field layout, gets the
                    // percentage format last, so that format wins when the column falls inside 1
                    // to 13. For April to September, column 8 ends with the percentage format
                    // while columns 9 to 13 keep the amount format.
                    for (int i = 1; i <= 2; i++)
                    {
                        book.Worksheets[0].Rows[i].Cells[1].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[2].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[3].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[4].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[5].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[6].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[7].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[8].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[9].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[10].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[11].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[12].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[13].CellFormat.FormatString = AmountFmt;
                        book.Worksheets[0].Rows[i].Cells[rateCol].CellFormat.FormatString = PercentageFmt;
                    }
                    // Only the rate cell of row 2 is centred.
                    book.Worksheets[0].Rows[2].Cells[rateCol].CellFormat.Alignment = HorizontalCellAlignment.Center;
                    // Saving overwrites the file that the exporter wrote.
                    book.Save(path);

                    // Excelファイル表示
                    if (ShowQuestionMessages(MessageQuestion.Q0036, null, Forms.MessageBoxDefaultButton.Button1) == Forms.DialogResult.Yes)
                    {
                        // Opens the saved file with the program the system associates with it.
                        Process.Start(sfd.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is handled, such as a failure reading or writing the file. Its
                // message is shown together with E0079.
                ShowMessages(new List<string>() { ex.Message, GetErrorMessage(MessageError.E0079) }, Forms.MessageBoxButtons.OK,
                    Forms.MessageBoxIcon.Hand, Forms.MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// ExportStartedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // 共通で使う印刷の設定
            PrintOptions po = e.CurrentWorksheet.PrintOptions;
            // The page setup is A4 portrait, with the width fitted to one page. MaxPagesVertically
            // 0 leaves the number of pages downward unconstrained.
            po.PaperSize = PaperSize.A4;
            po.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            po.ScalingType = ScalingType.FitToPages;
            po.MaxPagesHorizontally = 1;
            po.MaxPagesVertically = 0;
            // Margins are given in centimetres and converted to inches. For example, the 2.0 cm
            // top margin becomes about 0.787.
            po.TopMargin = CmToInch(2.0);
            po.BottomMargin = CmToInch(1.0);
            po.LeftMargin = CmToInch(0.5);
            po.RightMargin = CmToInch(0.5);
            po.HeaderMargin = CmToInch(0.8);
            po.FooterMargin = CmToInch(0.5);
            // Row 0, the column header row, is repeated at the top of every printed page.
            po.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);
            // &L&A prints the sheet name on the left. _report_header adds the right section and
            // contributes nothing if no search has reached SetReportHeader.
            po.Header = "&L&A";
            po.Header += _report_header;
            // &P/&N prints the current page number and the total page count on the right, followed
            // by the word ページ.
            po.Footer = "&R&P/&N ページ";
        }

        /// <summary>
        /// cmをインチに変換
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch( double dCm)
        {
            // Divides by 2.54 centimetres per inch. For example, 0.5 cm gives about 0.197 inch.
            return dCm / 2.54;
        }

        #endregion

    }
}
