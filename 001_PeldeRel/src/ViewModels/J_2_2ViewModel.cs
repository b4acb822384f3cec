/*
 * Drives a search-and-export screen for a purchase cost check list filtered by supplier and
 * variety. The user edits a date range, supplier and variety condition. A search fetches rows from
 * a service on a worker task and shows them in a grid, and the rows can be exported to an Excel
 * file with print settings applied. The first read of SearchCommand creates the command, hooks
 * change listeners on the condition and runs an initial search, so the view's binding starts the
 * first fetch. Message boxes and list updates go back through CurrentDispatcher, and IsBusy
 * brackets the work.
 */
#region using
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
#endregion using

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 購買別実績集計表リストの画面
    /// </summary>
    public class J_2_2ViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The current search condition. It is bound to the input fields and replaced wholesale by
        /// Initialize and by a confirmed clear, and the Condition setter then re-attaches listeners
        /// to the new instance.
        /// </summary>
        private PurchaseCostCheckListBySupplierCondition _condition = new PurchaseCostCheckListBySupplierCondition();
        /// <summary>
        /// Rows of the last search. The grid binds to DspList, and ExportByExcel refuses to export
        /// while this list is empty.
        /// </summary>
        private List<PurchaseCostCheckListBySupplierCondition> _dspList = new List<PurchaseCostCheckListBySupplierCondition>();

        /// <summary>
        /// Default period, set to the first and last day of the current month in Initialize.
        /// ClearClickAsync uses it both to reset the condition and to tell whether the condition
        /// was changed.
        /// </summary>
        private DateTime _targetYmFrom;
        private DateTime _targetYmTo;

        /// <summary>
        /// Grids captured by the two Loaded commands. ExportByExcel works on the grid passed as its
        /// command parameter instead.
        /// </summary>
        private XamDataGrid _dspGrid;
        private XamDataGrid _exportGrid;

        /// <summary>
        /// Extra Excel print header text, rebuilt by SetReportHeader after each search that returns
        /// rows and appended in Exporter_ExportStarted.
        /// </summary>
        private string _report_header;

        /// <summary>
        /// Excel number formats applied after export: thousands separators with no decimals
        /// (1234567 shows as 1,234,567) and whole percentages (0.25 shows as 25%).
        /// </summary>
        private const string AmountFmt = "#,##0";
        private const string PercentageFmt = "0%";

        /// <summary>
        /// Each command is created lazily on the first read of its property and cached.
        /// </summary>
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _searchCommand;
        private ICommand _reportCommand;
        private ICommand _xamDataGrid_LoadedCommand;
        private ICommand _xamDataGrid_LoadedCommand2;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Texts handed to the clear confirmation through ClearClickAsync.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });
        #endregion Properties

        /// <summary>
        /// 購買別集計表リストの画面コンストラクタ
        /// </summary>
        public J_2_2ViewModel()
        {
            // ディスパッチャを保持
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // SearchCommand has not been created yet at this point, so the Condition setter inside
            // Initialize only raises PropertyChanged and attaches no listener.
            Initialize();
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            IsBusy = true;

            //ログインユーザー情報取得
            var loginUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            //検索条件の初期化
            this._targetYmFrom = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // The first of this month plus one month, minus one day, gives the last day of the
            // current month; for a 30-day month the 1st becomes the 1st of the next month and then
            // the 30th.
            this._targetYmTo = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
            
            // 検索条件
            this.Condition = new PurchaseCostCheckListBySupplierCondition()
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                h_supplier_cd = null,
                m_suppliers = new m_suppliers(),
                h_varieties_code = null,
                m_varieties = new m_varieties()
                
            };

            IsBusy = false;
        }

        /// <summary>
        /// 終了クリック時の処理
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created once and cached; each execution delegates to CloseClick.
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(() =>
                    {
                        CloseClick();
                    }));
            }
        }

        /// <summary>
        /// 検索クリック時の処理
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // Creating the command is also where the listeners are attached and the initial
                // search is fired, so this block, and with it the first search, runs only on the
                // first read.
                if (this._searchCommand == null)
                {
                    // CanExecute is IsCanExecuteSearch, re-evaluated whenever a listener sees a
                    // period field change.
                    this._searchCommand = new ViewModelCommand(() =>
                    {
                        // ログ
                        AddOperationLog("J_2_2", "Search", FormTitle + "検索");
                        // A click while a search is running is ignored, but the operation log
                        // entry above is written first, so ignored clicks are still logged.
                        if (!IsBusy)
                        {
                            // If any names remain in LostFocusSearchingList, they are joined with
                            // commas into message E0054 and the search is abandoned.
                            if (LostFocusSearchingList.Count() > 0)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0054,
                                    string.Join(",", LostFocusSearchingList.ToArray()), ""));
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            //検索処理
                            SearchList();
                        }
                    }, IsCanExecuteSearch);

                    //プロパティ変更イベント設定
                    this.SetListner();

                    //画面起動時に検索する
                    this.SearchList();
                }
                return _searchCommand;
            }
        }

        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // RelayCommand passes the command parameter, used as the export grid, on to
                    // ExportByExcel.
                    this._reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }

        /// <summary>
        /// Cached with a null-coalescing assignment; the view passes the loaded grid as the
        /// parameter and it is stored in DspGrid.
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand => this._xamDataGrid_LoadedCommand = this._xamDataGrid_LoadedCommand
            ?? new RelayCommand<object>(XamDataGrid_Loaded);
        private void XamDataGrid_Loaded(object obj)
        {
            DspGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// Same pattern for the second grid, which is stored in ExportGrid.
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2 => this._xamDataGrid_LoadedCommand2 = this._xamDataGrid_LoadedCommand2
            ?? new RelayCommand<object>(XamDataGrid_Loaded2);
        private void XamDataGrid_Loaded2(object obj)
        {
            ExportGrid = (XamDataGrid)obj;
        }

        #region Properties

        public PurchaseCostCheckListBySupplierCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // A reference comparison: assigning the same instance does nothing, while any new
                // instance is adopted.
                if (_condition != value)
                {
                    _condition = value;
                    // The listener handlers call RaiseCanExecuteChanged on _searchCommand, so they
                    // are attached here only once it exists; before that the SearchCommand getter
                    // attaches them. CanExecute is re-evaluated at once for the new instance's
                    // values.
                    if (_searchCommand != null)
                    {
                        SetListner();
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged();
                }
            }
        }

        public List<PurchaseCostCheckListBySupplierCondition> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // DspList is replaced rather than edited in place, so the reference check plus
                // PropertyChanged is what refreshes the grid.
                if (this._dspList != value)
                {
                    this._dspList = value;
                    RaisePropertyChanged();
                }
            }
        }
        public XamDataGrid DspGrid
        {
            get
            {
                return _dspGrid;
            }

            set
            {
                if (_dspGrid == value)
                {
                    return;
                }

                _dspGrid = value;
                RaisePropertyChanged();
            }
        }

        
        public XamDataGrid ExportGrid
        {
            get
            {
                return _exportGrid;
            }

            set
            {
                if (_exportGrid == value)
                {
                    return;
                }

                _exportGrid = value;
                RaisePropertyChanged();
            }
        }

        #endregion Properties

        #region プロパティ変更イベントリスナー登録

        /// <summary>
        /// プロパティ変更イベントリスナー登録
        /// </summary>
        private void SetListner()
        {
            // The listener watches the instance held in _condition at the time of the call, so it
            // has to be created again each time Condition is replaced; only the two period fields
            // re-evaluate the search button.
            var pcl = new PropertyChangedEventListener(this._condition);

            pcl.RegisterHandler(() => Condition.target_ym_from, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });

            pcl.RegisterHandler(() => Condition.target_ym_to, (s, e) =>
            {
                this._searchCommand.RaiseCanExecuteChanged();
            });

        }
        #endregion prop.Changed

        /// <summary>
        /// クリアボタン押下時イベント
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // When the condition still matches the defaults (both period dates, empty supplier and
            // variety codes) and no rows are shown, the base confirmation is skipped; the reset
            // below then depends only on model.DialogResult already being Yes.
            if (!((_condition.target_ym_from == this._targetYmFrom//検索条件は初期値の場合、クリアメッセージを表示しない
                && _condition.target_ym_to == this._targetYmTo
                && string.IsNullOrEmpty(_condition.h_supplier_cd)
                && string.IsNullOrEmpty(_condition.h_varieties_code)
                && _dspList.Count <= 0)))
                base.ClearClickAsync(model);
            if (model.DialogResult == DialogResult.Yes)
            {
                // A fresh instance goes through the Condition setter, which re-attaches listeners
                // and refreshes CanExecute; the default period dates are reused from Initialize,
                // not recomputed.
                this.Condition = new PurchaseCostCheckListBySupplierCondition()
                {
                    target_ym_from = _targetYmFrom,
                    target_ym_to = _targetYmTo,
                    h_supplier_cd = null,
                    m_suppliers = new m_suppliers(),
                    h_varieties_code = null,
                    m_varieties = new m_varieties()
                };
                RaisePropertyChanged("Condition");
                //検索結果の初期化
                Totalw= 0;
                // Emptying DspList also makes ExportByExcel refuse to export until the next search
                // with rows.
                DspList = new List<PurchaseCostCheckListBySupplierCondition>();
            }
        }

        #region Command用メソッド
        /// <summary>
        /// 検索処理
        /// </summary>
        private bool IsCanExecuteSearch()
        {
            // Gates the search button; Validate_Search later asks the same condition object for
            // RegistValid messages.
            return (this.Condition.IsRegistValid());
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        protected override void SearchList()
        {
            //必須チェック
            if (!this.Validate_Search())
            {
                // Invalid input has already been reported by Validate_Search, so the search stops
                // without touching IsBusy or the rows shown.
                return;
            }

            // サービスクラスをインスタンス化
            var services = new PurchaseCostCheckListBySupplierServices();

            // result and result2 are captured by the worker lambdas and read in the continuations.
            // fetchAll becomes true only when the user chooses the full fetch, and it is read at
            // the end of the outer continuation.
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            var fetchAll = false;

            var task = Task.Run(async () =>
            {
                IsBusy = true;
                // The first request uses only the condition; its TotalCount is compared with the
                // search limit below.
                result = await services.GetPurchaseCostCheckListBySupplierAllAsync(_condition);
            });

            // 上記で実行しているタスクが全てが完了した時(引数で渡している全てのタスクのStatusがRanToCompletedになった場合)のイベントを追加
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // IsCompleted is true for faulted and cancelled tasks as well, so this branch
                // covers every outcome and IsFaulted is checked inside it.
                if (resultTask.IsCompleted)
                {
                    // 結果がまぁ期待している状態だったらダイアログ表示
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            //通信エラーメッセージ表示
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // Only this communication-failure branch writes to the error log; HTTP
                        // error statuses below are only shown to the user.
                        this.Logger.Error(MethodInfo.GetCurrentMethod().Name + "仕入先別購買別実績原価チェックリスト検索処理失敗");
                    }
                    else if(result.StatusCode >= 500)
                    {
                        // Status 500 and above: the generic search error E0033 followed by the
                        // server's error message.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033,"検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if(result.StatusCode >= 400)
                    {
                        // Status 400 to 499: the server message is shown when present, otherwise
                        // the communication error text E0070 is added instead.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033,"検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if ("[]".Equals(result.ResponseBody) == false)
                    {
                        // When a non-empty body's TotalCount exceeds the limit, Q0018 is asked
                        // with that limit. With a limit of, say, 1000 and a TotalCount of 1500,
                        // answering No shows the rows of the first response and sets the count to
                        // 1000; any other answer starts a second request.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // The question is shown through Invoke, which blocks this worker
                            // thread until the user answers, so ret holds the choice when it is
                            // read.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                            });
                            if (ret == DialogResult.No)
                            {
                                //上限件数まで表示
                                SetDspList(result);
                                this.Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // Set before the second task starts, so the check at the end of
                                // this continuation sees it while that task is still running.
                                fetchAll = true;
                                var task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    // Same service call and condition instance with an extra
                                    // argument of 0. Its outcome follows the same status rules,
                                    // except that a status of 500 or above shows only E0033.
                                    result2 = await services.GetPurchaseCostCheckListBySupplierAllAsync(_condition, 0);
                                });

                                // 上記で実行しているタスクが全てが完了した時(引数で渡している全てのタスクのStatusがRanToCompletedになった場合)のイベントを追加
                                Task.WhenAll(task2).ContinueWith(resultTask2 =>
                                {
                                    //通信が異常終了していない場合
                                    if (resultTask2.IsCompleted)
                                    {
                                        // 結果がまぁ期待している状態だったらダイアログ表示
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                //通信エラーメッセージ表示
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        else if (result2.StatusCode >= 500)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033,"検索"));
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (result2.StatusCode >= 400)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033,"検索"));
                                            if (!string.IsNullOrEmpty(result2.ErrorMessage)){
                                                errMsgList.Add(result2.ErrorMessage);
                                            }else {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                                            }
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                                });
                                        }
                                        else
                                        {
                                            //全て表示
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // All rows of the second response replace the list
                                                // on the UI thread.
                                                SetDspList(result2);
                                            });
                                        }
                                        // Cleared here for the second request. The outer line
                                        // below skips clearing IsBusy when all rows are fetched,
                                        // since this continuation is not awaited.
                                        this.IsBusy = false;
                                    }            
                                });                          
                            }
                            
                        }
                        else
                        {
                            //全て表示
                            CurrentDispatcher.Invoke(() =>
                            {
                                // Within the limit, every row of the first response is shown, set
                                // on the UI thread.
                                SetDspList(result);
                            });
                        }
                    }
                    else
                    {
                        // The body is "[]" here, and SetDspList then empties the grid and shows
                        // the no-data message E0008.
                        CurrentDispatcher.Invoke(() =>
                        {
                            SetDspList(result);
                        });
                    }
                    // On every path other than the full fetch, including the error paths, the busy
                    // flag is released here.
                    if (!fetchAll)
                    {
                        this.IsBusy = false;
                    }
                }
                
            });
            

        }
        /// <summary>
        /// 検索前のチェック処理
        /// </summary>
        /// <returns>エラーがあればFalse なければTrue</returns>
        private bool Validate_Search()
        {
            List<string> errMsgList = new List<string>();
            // A null condition is treated as an abnormal state and thrown rather than reported to
            // the user.
            if (this.Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            //エラーチェック
            errMsgList = _condition.RegistValid();
            // RegistValid returns the messages for the current input; all of them are shown in one
            // dialog, and an empty list means the search may proceed.
            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }

            return (errMsgList.Count() == 0) ? true : false;
        }

        /// <summary>
        /// データグリッドに取得データのセット
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // 0件の場合、
            if ("[]".Equals(result.ResponseBody))
            {
                // For an empty JSON array, the grid is emptied and the count taken from the
                // response, but the report header is not rebuilt and keeps the text of the last
                // search with rows.
                this.DspList = new List<PurchaseCostCheckListBySupplierCondition>();
                this.Totalw = result.TotalCount;

                //データがない場合はメッセージを表示する
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            else
            {
                // グリッド表示用のリストに再描画を行ってもらい、排他エラー対策をする。
                this.DspList = JsonConvert.DeserializeObject<List<PurchaseCostCheckListBySupplierCondition>>(result.ResponseBody);

                // A body that deserializes to null or to no rows also shows E0008, but unlike the
                // "[]" case the count is still set and the report header is rebuilt.
                if (this.DspList == null || this.DspList.Count() <= 0)
                {
                    //データがない場合はメッセージを表示する
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }

                this.Totalw = result.TotalCount;    // 検索結果件数の表示

                // 帳票ヘッダー設定
                SetReportHeader();

            }
        }

        

        /// <summary>
        /// 帳票ヘッダー設定
        /// </summary>
        private void SetReportHeader()
        {
            DateTime target_ym_from = new DateTime();
            DateTime target_ym_to = new DateTime();

            // The period dates are round-tripped through their string form; if parsing fails, the
            // out value is left at default(DateTime).
            DateTime.TryParse(_condition.target_ym_from.ToString(), out target_ym_from);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out target_ym_to);
            var loginUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // &R opens the right section of the Excel header, which follows the sheet name placed
            // on the left in Exporter_ExportStarted; the line break puts the period and filters on
            // their own line.
            _report_header = "&R" + Environment.NewLine;
            _report_header += "期間:" + target_ym_from.ToString("yyyy/MM/dd") + " ～ " + target_ym_to.ToString("yyyy/MM/dd");
            // The supplier name is added only when the chosen supplier has an id, and the variety
            // name only when its id is non-zero, so the blank m_suppliers and m_varieties set by
            // Initialize add nothing.
            if (_condition.m_suppliers.id.HasValue)
            {
                _report_header += " 仕入先:" + _condition.m_suppliers.supplier_name;
            }
            if (_condition.m_varieties.id != 0)
            {
                _report_header += " 品種:" + _condition.m_varieties.variety_name;
            }
        }

        /// <summary>
        /// Excelボタンクリック時
        /// </summary>
        /// <param name="param"></param>
        private void ExportByExcel(object param)
        {
            // The export is logged before any check, so attempts with no data are logged too.
            AddOperationLog("J_2_2", "Export", "仕入先別購買別実績原価チェックリストExcel出力");

            XamDataGrid gridname = param as XamDataGrid;

            // _dspList is checked rather than the grid, so what gets exported is the result of the
            // last search.
            if (_dspList.ToList().Count == 0)
            {
                //データがない場合はメッセージを表示する
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            try
            {
                // 保存ダイアログ取得
                var sfd = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "仕入先別購買別実績原価チェックリスト");
                // When no dialog object is returned, nothing is written and no message is shown.
                if (sfd != null)
                {
                    // グリッドのデータをExcel出力する
                    DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
                    // The grid from the command parameter is rebound to a copy of the rows before
                    // export.
                    gridname.DataSource = _dspList.ToList();

                    // Detaching before attaching leaves exactly one handler on this exporter; that
                    // handler sets the print options of the worksheet being exported.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;

                    // Specify the report format using the WorkbookFormat.
                    exporter.Export(gridname, sfd.FileName, WorkbookFormat.Excel2007);

                    string file_name = sfd.FileName;
                    Workbook workbook = null;
                    // The exporter writes the file first; it is then reloaded to rename the sheet
                    // and set column formats, and saved again over the same path.
                    workbook = Workbook.Load(file_name);
                    workbook.Sheets[0].Name = "仕入先別購買別実績原価チェックリスト";
                    // Columns are zero-based: the sixth to eighth columns get the amount format,
                    // and the ninth gets the percentage format, centred.
                    workbook.Worksheets[0].Columns[5].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[7].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[8].CellFormat.FormatString = PercentageFmt;
                    workbook.Worksheets[0].Columns[8].CellFormat.Alignment = HorizontalCellAlignment.Center;
                    // The first row holds the column titles that repeat on each printed page, so
                    // its ninth cell goes back to left alignment while the data below stays
                    // centred.
                    workbook.Worksheets[0].Rows[0].Cells[8].CellFormat.Alignment = HorizontalCellAlignment.Left;

                    // After saving, Q0036 asks whether to open the file; Yes opens it with the
                    // program registered for its type.
                    workbook.Save(file_name);

                    // メッセージダイアログを出すかどうか見る
                    if (ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0036)
                        == DialogResult.Yes)
                    {

                        // ファイルを開く。
                        System.Diagnostics.Process.Start(sfd.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // An IOException from writing, reloading or saving the file shows its own message
                // together with E0079; other exception types are not caught here.
                ShowMessage.ShowMessages(new List<string>() { ex.Message, ShowMessage.GetErrorMessage(Enums.MessageError.E0079) }
                , MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
        }

        /// <summary>
        /// エクスポート開始イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // 印刷設定
            var options = e.CurrentWorksheet.PrintOptions;
            // A4 portrait, scaled so the width fits one page.
            options.PaperSize = PaperSize.A4;
            options.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;

            // 横1ページに収めて、改ページが入らないようにする
            options.ScalingType = ScalingType.FitToPages;
            options.MaxPagesHorizontally = 1;
            options.MaxPagesVertically = 0;

            // 印刷時の余白サイズ（ｃｍ）を変換する
            options.TopMargin = CmToInch(2.0);
            // Margins are given in centimetres and converted by CmToInch; the 2.0 cm top margin
            // becomes about 0.787 inches.
            options.BottomMargin = CmToInch(1.0);
            options.LeftMargin = CmToInch(.5);
            options.RightMargin = CmToInch(.5);
            options.HeaderMargin = CmToInch(.8);
            options.FooterMargin = CmToInch(.5);

            // 1行目を毎ページタイトルとして印刷
            options.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);

            // ヘッダー、フッター
            options.Header = "&L&A";    // 左揃え、シート名
            // Appending _report_header, which starts with &R, adds a right-hand section after the
            // left-aligned sheet name holding the period and filters of the last search with rows.
            options.Header += _report_header;
            // &P and &N are the current page and the page count, so page 2 of 5 prints as 2/5 ページ.
            options.Footer = "&R&P/&N ページ";   // 右揃え、ページ番号
        }

        /// <summary>
        /// 印刷時の余白サイズ（ｃｍ → インチ）
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // There are 2.54 cm per inch, so 0.5 cm gives about 0.197 inches.
            return dCm / 2.54;
        }

        #endregion Command用処理

    }
}
