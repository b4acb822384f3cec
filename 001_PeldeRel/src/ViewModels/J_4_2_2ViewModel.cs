/*
 * Drives a purchase daily report screen. It keeps a search condition, fetches report rows from
 * PurchaseDailyReportServices on a background task, fills a display list from the JSON reply, and
 * exports a data grid to an Excel file with print settings. The first read of SearchCommand
 * creates the command, attaches change listeners to the condition and runs an initial search.
 * Results and messages from the background continuation are marshalled to the dispatcher captured
 * in the constructor. SetDspList builds _report_header from the condition, and
 * Exporter_ExportStarted later adds it to the Excel page header. The condition, _dspList, Totalw
 * and IsBusy are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using PeldeRel.Service;
using Infragistics.Windows.Controls;
using PeldeRel.Infrastructures;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;


namespace PeldeRel.ViewModels
{
    /// <summary>
    /// J_4_2_2仕入日報出力　
    /// </summary>
    public class J_4_2_2ViewModel : ViewModelBase
    {

        /// <summary>
        /// Backing field for the grid passed in by XamDataGrid_Loaded when the view raises its
        /// Loaded command.
        /// </summary>
        private XamDataGrid _dspGrid = null;
        public XamDataGrid DspGrid
        {
            get
            {
                return this._dspGrid;
            }
            set
            {
                if (this._dspGrid == value)
                {
                    return;
                }
                this._dspGrid = value;
                this.RaisePropertyChanged("DspGrid");
            }
        }

        /// <summary>
        /// Backing field for the second grid, filled by XamDataGrid_Loaded2 from its own Loaded
        /// command.
        /// </summary>
        private XamDataGrid _exportGrid = null;
        public XamDataGrid ExportGrid
        {
            get
            {
                return this._exportGrid;
            }
            set
            {
                if (this._exportGrid == value)
                {
                    return;
                }
                this._exportGrid = value;
                this.RaisePropertyChanged("ExportGrid");
            }
        }

        // 検索対象日
        private DateTime _targetYmd;

        /// <summary>
        /// 前画面から処理クリアの遷移情報
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[]
        {
            "表示している検索条件と検索結果",
            "クリア"
        });

        /// <summary>
        /// 検索条件
        /// </summary>
        private PurchaseDailyReportCondition _condition = new PurchaseDailyReportCondition();

        /// <summary>
        /// 検索結果一覧
        /// </summary>
        private List<PurchaseDailyReportCondition> _resultList = new List<PurchaseDailyReportCondition>();
        /// <summary>
        /// Rows bound for display. ClearClickAsync checks its count to decide whether to ask before
        /// clearing, and ExportByExcel uses it as the export data source.
        /// </summary>
        private List<PurchaseDailyReportCondition> _dspList = new List<PurchaseDailyReportCondition>();


        /// <summary>
        /// レポートヘッダー
        /// </summary>
        private string _report_header;

        /// <summary>
        /// 金額書式
        /// </summary>
        private const string AmountFmt = "#,##0";

        /// <summary>
        /// パーセント書式
        /// </summary>
        private const string PercentageFmt = "0.0%";

        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>
            /// Display names here are read back through EnumDisplayName.GetName in SetReportHeader,
            /// and through the type converter when the enum is shown in the view.
            /// </summary>
            [EnumDisplayNameAttribute("自社")]
            OwnCompany,
            [EnumDisplayNameAttribute("仕入先")]
            Supplier,
            [EnumDisplayNameAttribute("部門")]
            Department,
            [EnumDisplayNameAttribute("担当")]
            OwnCompanyStaff, 
        }

        /// <summary>
        /// 粗利
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_gross_profit_calc
        {
            /// <summary>
            /// The attribute text is what EnumDisplayNameConverter shows for each member.
            /// </summary>
            [EnumDisplayNameAttribute("案件原価")]
            ProjectSlipCost,
            [EnumDisplayNameAttribute("仕入原価")]
            PurchaseCost,
        }

        /// <summary>
        /// 検索ボタンコマンド
        /// </summary>
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// Reading this property has side effects on its first access only: besides building the
        /// command, it registers the condition listeners and starts a search with the default
        /// condition.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (this._searchCommand == null)
                {
                    this._searchCommand = new ViewModelCommand(() =>
                    {
                        // 操作定義編集操作ログ作成
                        AddOperationLog("J_4_2_2", "Search", FormTitle + "検索");
                        // Skips a search while a previous one still holds IsBusy, so two requests
                        // do not overlap.
                        if (!this.IsBusy)
                        {
                            this.SearchList();
                        }
                    }, this.IsCanExecuteSearch);

                    // Must come after the command exists, because each listener handler calls
                    // _searchCommand.RaiseCanExecuteChanged and would hit a null field otherwise.
                    this.SetListner();
                    this.SearchList();
                }
                return this._searchCommand;
            }
        }

        /// <summary>
        /// 閉じるボタンコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    this._closeCommand = new ViewModelCommand(() =>
                    {
                        this.CloseClick();
                    });
                }
                return this._closeCommand;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public J_4_2_2ViewModel()
        {
            // Captures the dispatcher of the constructing thread, normally the UI thread, so
            // background continuations in SearchList can show messages and set lists through
            // Invoke.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.Initialize();
        }

        /// <summary>
        /// 画面項目などの初期化
        /// </summary>
        public override void Initialize()
        {
            // Resets the condition to today with aggregate_unit_all set; _targetYmd keeps that
            // date so ClearClickAsync can tell whether the user changed it.
            this.IsBusy = true;
            this._targetYmd = DateTime.Today;
            this._condition = new PurchaseDailyReportCondition()
            {
                target_ymd_from = _targetYmd,
                aggregate_unit_all = true
            };
            this.IsBusy = false;
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public PurchaseDailyReportCondition Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                if (this._condition != value)
                {
                    this._condition = value;
                                        // Listeners are tied to the condition object they were
                                        // created on, so a new object needs new registrations.
                                        // This runs only once the command exists, since the
                                        // handlers use it.
                                        if (this._searchCommand != null)
                    {
                        this.SetListner();
                        this._searchCommand.RaiseCanExecuteChanged();
                    }
                    this.RaisePropertyChanged("Condition");
                }
            }
        }

        public List<PurchaseDailyReportCondition> ResultList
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
                    this.RaisePropertyChanged("ResultList");
                }
            }
        }

        public List<PurchaseDailyReportCondition> DspList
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
                    this.RaisePropertyChanged("DspList");
                }
            }
        }

        /// <summary>
        /// 変更を検知する
        /// </summary>
        private void SetListner()
        {
            // 変更を検知する
            PropertyChangedEventListener listener = new PropertyChangedEventListener(this._condition);
            // Each handler re-evaluates CanExecute, which calls IsRegistValid, whenever one of the
            // watched condition properties changes.
            listener.RegisterHandler(() => this.Condition.target_ymd_from, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();              
            });
            listener.RegisterHandler(() => this.Condition.aggregate_unit, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.aggregate_unit_all, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.aggregate_unit_supplier, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.aggregate_unit_department, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.aggregate_unit_staff, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.supplier_cd, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.department_cd, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => this.Condition.staff_cd, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });

        }

        /// <summary>
        /// 接続先へ再検索依頼
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)            
        {
            // The confirmation in the base call is asked for only when something differs from the
            // initial state: a changed date, any code entered, aggregate_unit_all cleared, or rows
            // on display. Otherwise the reset below depends only on the DialogResult the model
            // already carries.
            if (this._condition.target_ymd_from != this._targetYmd
                || !string.IsNullOrEmpty(this._condition.department_cd)
                || !string.IsNullOrEmpty(this._condition.supplier_cd)
                || !string.IsNullOrEmpty(this._condition.staff_cd)
                || this._condition.aggregate_unit_all != true
                || this._dspList.Count > 0)
            {                
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // Assigns the field directly, so the setter's listener registration and CanExecute
                // refresh do not run here; only the Condition change notification below is raised.
                this._condition = new PurchaseDailyReportCondition()
                {
                    target_ymd_from = this._targetYmd,
                    aggregate_unit_all = true
                };
                this.RaisePropertyChanged("Condition");
                // Clears the shown row count along with the list.
                this.Totalw = 0;
                this.DspList = new List<PurchaseDailyReportCondition>();
            }
        }

        /// <summary>
        /// 検索可能かどうかを判定する
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // Search stays enabled only while the condition's own IsRegistValid check passes.
            return this.Condition.IsRegistValid();
        }

        /// <summary>
        /// 検索
        /// </summary>
        protected override void SearchList()
        {
            // Validation messages are shown synchronously before any request is made.
            if (!Validate_Search())
                return;

            PurchaseDailyReportServices services = new PurchaseDailyReportServices();
            // Both results are captured by the lambdas below and only read after their tasks
            // finish, so the continuations see the values assigned inside the tasks.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // The service call runs on the thread pool; IsBusy is set inside it and cleared by the
            // continuation.
            Task task = Task.Run(async () =>
            {
                this.IsBusy = true;
                result = await services.GetPurchaseDailyReportAllAsync(this._condition);
            });

            // ContinueWith with no options runs on the thread pool after the task ends for any
            // reason, which is why every UI action below goes through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith(
                resultTask =>
                {
                    // This is true for success, fault and cancellation alike, so the branches
                    // below decide the outcome.
                    if (resultTask.IsCompleted)
                    {
                        // An exception in the service call shows the generic E0070 error and
                        // writes the method name to the log.
                        if (resultTask.IsFaulted)
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0070, default(string[]), MessageBoxDefaultButton.Button1);
                            });
                            this.Logger.Error(MethodBase.GetCurrentMethod().Name + "仕入日報検索処理失敗");
                        }
                        else if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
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
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // When the server reports more rows than the search limit, the user
                            // chooses between the limited result and a full fetch.
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                //検索可能件数を超えた件数のクエスチョンの処理
                                DialogResult ret = DialogResult.None;
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                     // Invoke runs the dialog synchronously on the UI thread, so
                                     // ret holds the answer when it is checked below.
                                     ret = ShowMessage.ShowQuestionMessages
                                               (MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                                });
                                if (ret == DialogResult.No)
                                {
                                    //面倒なので表示用のデータを作成する
                                    SetDspList(result);
                                    // Overrides the count SetDspList just set; for a limit of 1000
                                    // and a total of 1500, answering No shows the first reply's
                                    // rows and Totalw becomes 1000.
                                    this.Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                else
                                {
                                    //続けると言った場合は、全件取得する

                                    //ちょっと無理やりだが、もう一回取得し直す。
                                    //処理的に、IsBusyをfalseにさせないための再処理になるのでこの書きにした。
                                    // ちょっと処理を無駄に感じるのだが。。。
                                    Task task2 = Task.Run(async () =>
                                    {
                                        this.IsBusy = true;
                                        result2 = await services.GetPurchaseDailyReportAllAsync(this._condition, 0);
                                    });

                                    Task.WhenAll(task2).ContinueWith(
                                    resultTask2 =>
                                    {
                                        if (resultTask2.IsCompleted)
                                        {
                                            if (resultTask2.IsFaulted)
                                            {
                                                this.CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070, default(string[]), MessageBoxDefaultButton.Button1);
                                                });
                                            }
                                            else if (result2.StatusCode >= 500)
                                            {
                                                List<string> errMsgList = new List<string>();
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                this.CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                });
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
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                }

                                                this.CurrentDispatcher.Invoke(() =>
                                                {

                                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                });
                                            }
                                            else
                                            {
                                                this.CurrentDispatcher.Invoke(() =>
                                                {
                                                    SetDspList(result2);

                                                });
                                            }
                                            // Clears the busy flag for the full-fetch path, which
                                            // the return below keeps out of the outer clear.
                                            this.IsBusy = false;
                                        }
                                    });
                                    // Leaves the outer continuation early so its IsBusy = false
                                    // does not run before the second request ends.
                                    return;

                                }
                            }
                            else
                            {
                                this.CurrentDispatcher.Invoke(() =>
                                {

                                    SetDspList(result);
                                });
                            }

                        }
                        else
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                SetDspList(result);
                            });
                        }
                        // Clears the busy flag after every path except the full refetch, which
                        // clears it itself.
                        this.IsBusy = false;
                    }
                }
            );


        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns></returns>
        private bool Validate_Search()
        {
            List<string> errMsgList = new List<string>();
            if (this.Condition == null)
            {
                // A missing condition is treated as an unexpected state and raised as an
                // exception, not as a validation message.
                throw new ArgumentException("異常終了が発生しました。");
            }

            // RegistValid returns the list of validation messages; a non-empty list is shown and
            // blocks the search.
            errMsgList = this._condition.RegistValid();

            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (errMsgList.Count() != 0) return  false;
 
            return true;
        }

        /// <summary>
        /// 画面表示用のデータを作成する
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array clears the display, sets the count to 0 and shows the no-data
            // message E0008.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<PurchaseDailyReportCondition>();
                this.Totalw = 0;
                ShowMessage.ShowErrorMessages(MessageError.E0008, default(string[]), MessageBoxDefaultButton.Button1);
            }
            else
            {
                // The row with row_type 0 is the record that carries purchase_count; when it reads
                // "0", the reply is treated as having no data.
                ResultList = JsonConvert.DeserializeObject<List<PurchaseDailyReportCondition>>(result.ResponseBody);
                //画面表示用のデータレコードは0が存在する。
                var entity = ResultList.Where(x => x.row_type == 0).FirstOrDefault();
                if (ResultList == null || ResultList.Count() <= 0 || entity.purchase_count == "0")
                {
                    DspList = new List<PurchaseDailyReportCondition>();
                    ShowMessage.ShowErrorMessages(MessageError.E0008, default(string[]), MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // Sorting by row_type puts the row_type 0 record first, ahead of the other
                    // rows.
                    DspList = ResultList.OrderBy(x => x.row_type).ToList();
                    // The header is built only when rows are shown, so an export uses the
                    // condition of the last successful search.
                    SetReportHeader();

                }
                // In the no-data branch this sets the count to 0; otherwise it is the number of
                // displayed rows.
                this.Totalw = DspList.Count;
            }
            
        }

        private void SetReportHeader()
        {
            // Round-trips the date through its string form; if parsing fails, target_ymd keeps
            // DateTime's default value.
            DateTime.TryParse(_condition.target_ymd_from.ToString(), out DateTime target_ymd);

            m_login_users _loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // 対象日
            _report_header = "&R" + Environment.NewLine;
            _report_header += "対象日:" + target_ymd.ToString("yyyy/MM/dd");
            // 集計単位
            _report_header += " 集計基準:" + (this._condition.aggregate_unit == enum_aggregate_unit.OwnCompany ? EnumDisplayName.GetName(enum_aggregate_unit.OwnCompany) : this._condition.aggregate_unit == enum_aggregate_unit.Supplier ? EnumDisplayName.GetName(enum_aggregate_unit.Supplier) : this._condition.aggregate_unit == enum_aggregate_unit.Department ? EnumDisplayName.GetName(enum_aggregate_unit.Department) : EnumDisplayName.GetName(enum_aggregate_unit.OwnCompanyStaff));

            // 集計単位名称
            if (this._condition.aggregate_unit == enum_aggregate_unit.Supplier)
            {
                _report_header += " " + this._condition.supplier_name;
            }
            if (this._condition.aggregate_unit == enum_aggregate_unit.Department)
            {
                _report_header += " " + this._condition.department_name;
            }
            if (this._condition.aggregate_unit == enum_aggregate_unit.OwnCompanyStaff)
            {
                _report_header += " " + this._condition.staff_name;
            }
        }

        #region XamDataGridからのイベント対処

        /// <summary>
        /// Created lazily; the view passes the grid as the command parameter when its Loaded event
        /// fires.
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand;

        /// <summary>
        /// XamDataGrid Loadedイベント発生時ICommandを取得(DataGridはコードビハインドから参照する)
        /// </summary>
        /// <returns>XamDataGrid Loadedイベント発生時ICommand</returns>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                {
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(this.XamDataGrid_Loaded);
                }
                return _xamDataGrid_LoadedCommand;
            }
        }


        /// <summary>
        /// Same pattern as the first command, but it stores the grid in ExportGrid.
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand2;

        /// <summary>
        /// XamDataGrid Loadedイベント発生時ICommandを取得(DataGrid2はコードビハインドから参照する)
        /// </summary>
        /// <returns>XamDataGrid Loadedイベント発生時ICommand</returns>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                {
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(this.XamDataGrid_Loaded2);
                }
                return _xamDataGrid_LoadedCommand2;
            }
        }

        private void XamDataGrid_Loaded(object obj)
        {
            // A parameter that is not a XamDataGrid throws InvalidCastException here.
            this.DspGrid = (XamDataGrid)obj;
        }

        private void XamDataGrid_Loaded2(object obj)
        {
            this.ExportGrid = (XamDataGrid)obj;
        }

        #endregion

        #region Excelボタンクリックからの操作

        private ICommand _printCommand;
        /// <summary>
        /// Exposed as ExportExcelCommand but backed by the _printCommand field; the grid to export
        /// arrives as the command parameter.
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (this._printCommand == null)
                {
                    this._printCommand = new RelayCommand<object>(this.ExportByExcel);
                }
                return this._printCommand;
            }
        }

        /// <summary>
        /// Excel出力
        /// </summary>
        /// <param name="param"></param>
        private void ExportByExcel(object param)
        {
            // 操作定義編集操作ログ作成
            AddOperationLog("J_4_2_2", "Export", "仕入日報Excel出力");

            // The as cast yields null for a parameter that is not a XamDataGrid.
            var grid = param as XamDataGrid;
            // With nothing on display, the no-data message is shown and no file dialog opens.
            if (_dspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008, default(string[]), MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                //出力先を指定するフォームを開く
                SaveFileDialog sfdFileSave = FileExportService.GetSaveFileDialog(PeldeRel.Enums.SystemSettingEnum.ExportTypes.Excel, "仕入日報");
                // A null dialog result skips the export entirely.
                if (sfdFileSave != null)
                {
                    var excelExporter = new DataPresenterExcelExporter();
                    // Binds a copy of the display rows to the export grid before exporting.
                    grid.DataSource = _dspList.ToList();
                    (excelExporter as DataPresenterExcelExporter).ExportStarted -= Exporter_ExportStarted;
                    (excelExporter as DataPresenterExcelExporter).ExportStarted += Exporter_ExportStarted;
                    // Export raises ExportStarted, where Exporter_ExportStarted applies the page
                    // setup and header to the sheet being written.
                    excelExporter.Export(grid, sfdFileSave.FileName, WorkbookFormat.Excel2007);

                    //出力後に書式を設定するため、出力したファイルを読み込んで上書きする。
                    var filepath = sfdFileSave.FileName;
                    // Formatting is applied after export by loading the saved workbook again and
                    // overwriting it.
                    var workbook = Workbook.Load(filepath);
                    // シート名の統一。
                    workbook.Sheets[0].Name = "仕入日報";
                    //タイトル
                    workbook.Worksheets[0].Rows[1].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Center;
                    //金額・率の書式
                    workbook.Worksheets[0].Columns[1].CellFormat.FormatString = AmountFmt;
                    // Columns 1–5 hold amounts and column 6 holds a rate; for example 1234567
                    // shows as 1,234,567 and 0.125 shows as 12.5%.
                    workbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[5].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = PercentageFmt;

                    // Saves over the file the exporter just wrote.
                    workbook.Save(filepath);

                    // Answering Yes opens the file with the application the system associates with
                    // its extension.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, default(string[]), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        //excelを開く
                        Process.Start(sfdFileSave.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught, such as when the target file is locked; its text is
                // shown with E0079, and other exceptions propagate.
                ShowMessage.ShowMessages(
                    new List<string>(){
                        ex.Message,
                        ShowMessage.GetErrorMessage(MessageError.E0079)
                    }, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// EXCEL出力指定時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // The cast assumes the Excel exporter's event arguments, which carry the worksheet
            // being written.
            var ps = (e as ExcelExportEventArgs).CurrentWorksheet.PrintOptions;
            ps.PaperSize = PaperSize.A4;//用紙サイズ
            ps.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;//用紙の向き
            ps.ScalingType = ScalingType.FitToPages;//拡大縮小印刷[指定した枚数に収める]
            ps.MaxPagesHorizontally = 1; //最大ページ数h
            // With FitToPages, one page across and 0 pages down fits the width to a single page
            // and lets the height run over as many pages as needed.
            ps.MaxPagesVertically = 0;	// 最大ページ数v
            // Margins are given in centimetres and converted; 2 cm becomes about 0.787 inches.
            ps.TopMargin = this.CmToInch(2);//マージン上
            ps.BottomMargin = this.CmToInch(1);//マージン下
            ps.LeftMargin = this.CmToInch(0.5);//マージン左
            ps.RightMargin = this.CmToInch(0.5);//マージン右
            ps.HeaderMargin = this.CmToInch(0.8);//ヘッダ
            ps.FooterMargin = this.CmToInch(0.5);//フッダ
            // Repeats row 0, the column header row, at the top of every printed page.
            ps.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);//各ページに繰り返す行
            // "&L&A" prints the sheet name on the left; the appended _report_header starts with
            // "&R", so its text goes to the right section.
            ps.Header = "&L&A";//左揃え[シート名]
            ps.Header += this._report_header;
            // "&P/&N" prints the current page and total pages, such as 2/5, right-aligned.
            ps.Footer = "&R&P/&N ページ";//右揃え [ページ/ページ数]
        }

        /// <summary>
        /// センチをインチに変換する
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // One inch is 2.54 cm, so 0.5 cm gives about 0.197 inches.
            return dCm / 2.54d;
        }
        #endregion


    }

}
