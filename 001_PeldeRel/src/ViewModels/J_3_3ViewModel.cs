/*
 * Drives a purchase-status summary screen: it seeds a twelve-month search window from the own
 * company's closing month, lets the user edit a PurchaseBasesByStatusSummaryReportCondition, and
 * sends it to PurchaseBasesByStatusSummaryReportService on a background task. The JSON reply
 * becomes ResultList; its header row labels the month columns, its data rows fill DspList, and
 * four status rows feed GraphData. SetGridGraph rebuilds the field layouts of two XamDataGrid
 * instances that the view hands over through the Loaded commands, so both grids must be set before
 * a search returns data. ExportByExcel writes the export grid to a workbook and applies print
 * settings plus the header text that SetReportHeader builds.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    public class J_3_3ViewModel : ViewModelBase
    {
        #region プロパティ
        /// <summary>
        /// 検索条件クリアのダイアログハンドラー
        /// </summary>
        public EventDeliveryModel clearParam { get; } =
            new EventDeliveryModel("表示している検索条件と検索結果", "クリア");
        #endregion
        /// <summary>
        /// Captures the dispatcher of the constructing thread, the UI thread for a view model built
        /// by its view, so that SearchList's continuation can later marshal message boxes and grid
        /// updates back onto it.
        /// </summary>
        public J_3_3ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();            
        }

        public override void Initialize()
        {
            //対象年月の初期化
            IsBusy = true;
            
            // Reads the logged-in user from the window-wide property bag; the cast throws if the
            // "LoginInfo" entry holds another type, and the four aggregate captions taken from its
            // system setting become the labels the view binds to.
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            //集計項目名
            AggregateType1Name = loginInfo.m_system_setting.slip_header_aggregate_name1;
            AggregateType2Name = loginInfo.m_system_setting.slip_header_aggregate_name2;
            AggregateType3Name = loginInfo.m_system_setting.slip_header_aggregate_name3;
            AggregateType4Name = loginInfo.m_system_setting.slip_header_aggregate_name4;

            //自社締日
            var ownCompanyClosingMonth = (int)(loginInfo.m_own_company.receivable_cclosing_month ?? 0);
            //締日から1年間を表示する。
            //締月表示用の当月の年月
            var ownCompanyClosingMonth2 = (ownCompanyClosingMonth == 12 ? 1 : ownCompanyClosingMonth + 1);
            // The window starts in the month after the closing month. Closing month 3 gives month
            // 4: if the current month is 4 or later, the window starts on the first of April this
            // year, otherwise on the first of April last year. Closing month 12 or a missing value
            // (0) gives month 1, which is never later than the current month, so the window is
            // January to December of the current year.
            string ownCompanyClosingDate;

            if (ownCompanyClosingMonth2 <= DateTime.Now.Month)
            {
                ownCompanyClosingDate = DateTime.Now.Year.ToString() + "/" + ownCompanyClosingMonth2.ToString() + "/01";
            }
            else
            {
                ownCompanyClosingDate = DateTime.Now.AddYears(-1).Year.ToString() + "/" + ownCompanyClosingMonth2.ToString() + "/01";
            }

            // The string is built as year/month/01 and parsed back; the end is eleven months
            // later, so From and To span twelve calendar months inclusive, e.g. April through
            // March of the next year.
            _targetYmFrom = DateTime.Parse(ownCompanyClosingDate);
            _targetYmTo = _targetYmFrom.AddMonths(11);

            // Department is the default aggregation basis; ClearClickAsync treats exactly this
            // shape (both initial months, department on, no codes, no aggregate ids) as the
            // untouched state.
            Condition = new PurchaseBasesByStatusSummaryReportCondition
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                aggregate_unit_department = true
            };
            IsBusy = false;
        }
        /// <summary>
        /// 対象年月初期化用
        /// </summary>
        private DateTime _targetYmFrom;
        /// <summary>
        /// Together with _targetYmFrom, keeps the initial window so that ClearClickAsync can detect
        /// whether the user changed it and can restore it later.
        /// </summary>
        private DateTime _targetYmTo;
        /// <summary>
        /// Backing fields for the four aggregate-item captions loaded in Initialize from the system
        /// setting.
        /// </summary>
        private string _aggregateType1Name;
        private string _aggregateType2Name;
        private string _aggregateType3Name;
        private string _aggregateType4Name;
        /// <summary>
        /// Built on first read and cached; each later read returns the same instance, which keeps
        /// the binding target stable.
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(() =>
                    {
                        CloseClick();
                    }));
            }
        }
        private Livet.Commands.ViewModelCommand _closeCommand;

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // The command is created once, with IsCanExecuteSearch as its can-execute
                    // test, and SetListner runs right after because its handlers call
                    // _searchCommand and must not see null.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        //操作ログ        
                        base.AddOperationLog(
                                windowName: "J_3_3",
                                manipulationType: "Search",
                                manipulationDetail: FormTitle + "検索");

                        if (IsBusy) return;
                        // LostFocusSearchingList comes from the base class; when it still holds
                        // entries, their names are joined with commas into the E0054 message and
                        // the search is abandoned.
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            var msgList = new List<string>();
                            msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054,
                                   string.Join(",", LostFocusSearchingList.ToArray()), ""));
                            ShowMessage.ShowMessages(msgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        SearchList();
                    }, IsCanExecuteSearch);
                    SetListner();
                }
                return _searchCommand;
            }
        }
        private ViewModelCommand _searchCommand;
        public System.Windows.Input.ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // Bound without a can-execute test; the grid to export arrives as the command
                    // parameter and ExportByExcel casts it.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }
        private System.Windows.Input.ICommand _reportCommand;
        /// <summary>
        /// Each erase command follows the same shape: ignored while IsBusy, otherwise it clears
        /// both the displayed name and the id of one aggregate item.
        /// </summary>
        public ViewModelCommand EraseAggregateType1Command
        {
            get
            {
                return _eraseAggregateType1Command
                    ?? (_eraseAggregateType1Command = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        EraseAggregateType1();
                    }));
            }
        }
        public ViewModelCommand EraseAggregateType2Command
        {
            get
            {
                return _eraseAggregateType2Command
                    ?? (_eraseAggregateType2Command = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        EraseAggregateType2();
                    }));
            }
        }
        public ViewModelCommand EraseAggregateType3Command
        {
            get
            {
                return _eraseAggregateType3Command
                    ?? (_eraseAggregateType3Command = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        EraseAggregateType3();
                    }));
            }
        }
        public ViewModelCommand EraseAggregateType4Command
        {
            get
            {
                return _eraseAggregateType4Command
                    ?? (_eraseAggregateType4Command = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        EraseAggregateType4();
                    }));
            }
        }
        private ViewModelCommand _eraseAggregateType1Command;
        private ViewModelCommand _eraseAggregateType2Command;
        private ViewModelCommand _eraseAggregateType3Command;
        private ViewModelCommand _eraseAggregateType4Command;
        #region 集計項目クリア

        /// <summary>
        /// 集計項目１クリアーアクション
        /// </summary>
        private void EraseAggregateType1()
        {
            // Requires Condition.aggregate_type1 to be non-null; clearing the id is what matters
            // to SetReportHeader and ClearClickAsync, which test only the id, while the name clear
            // empties the bound text.
            Condition.aggregate_type1.name_value = null;
            Condition.aggregate_type1_id = null;
        }
        /// <summary>
        /// 集計項目２クリアーアクション
        /// </summary>
        private void EraseAggregateType2()
        {
            // Same as item 1, for the second aggregate item; aggregate_type2 must be non-null.
            Condition.aggregate_type2.name_value = null;
            Condition.aggregate_type2_id = null;
        }
        /// <summary>
        /// 集計項目３クリアーアクション
        /// </summary>
        private void EraseAggregateType3()
        {
            // Same as item 1, for the third aggregate item; aggregate_type3 must be non-null.
            Condition.aggregate_type3.name_value = null;
            Condition.aggregate_type3_id = null;
        }
        /// <summary>
        /// 集計項目４クリアーアクション
        /// </summary>
        private void EraseAggregateType4()
        {
            // Same as item 1, for the fourth aggregate item; aggregate_type4 must be non-null.
            Condition.aggregate_type4.name_value = null;
            Condition.aggregate_type4_id = null;
        }
        #endregion

        /// <summary>
        /// Starts as an empty condition; Initialize replaces it through the Condition setter before
        /// the view can read it.
        /// </summary>
        private PurchaseBasesByStatusSummaryReportCondition _condition = new PurchaseBasesByStatusSummaryReportCondition();

        public PurchaseBasesByStatusSummaryReportCondition Condition
        {
            get { return _condition; }
            set
            {
                // Reference comparison, so assigning a new object with equal values still counts
                // as a change.
                if (_condition == value)
                    return;
                _condition = value;
                // The property listener is bound to one condition object, so a replacement needs
                // fresh registrations on the new _condition; before the search command exists
                // there is nothing to notify, and the command's getter registers the listener
                // itself later.
                if (_searchCommand != null)
                {
                    SetListner();
                    _searchCommand.RaiseCanExecuteChanged();
                }
                RaisePropertyChanged();
            }
        }

        private List<PurchaseBasesByStatusSummaryReportCondition> _resultList = new List<PurchaseBasesByStatusSummaryReportCondition>();

        /// <summary>
        /// Holds every row of the last reply, header row included; SetGridGraph reads the status
        /// rows from it and DspList keeps only the data rows.
        /// </summary>
        public List<PurchaseBasesByStatusSummaryReportCondition> ResultList
        {
            get { return _resultList; }
            set
            {
                if (_resultList == value)
                    return;
                _resultList = value;
                RaisePropertyChanged();
            }
        }

        private PurchaseBasesByStatusSummaryReportCondition _gridHeader = new PurchaseBasesByStatusSummaryReportCondition();        //グリッドの参照先

        /// <summary>
        /// The row whose row_type is Header; its month, month1 to month11 and sum_header strings
        /// become column labels and graph month names. It is null if the reply had no header row.
        /// </summary>
        public PurchaseBasesByStatusSummaryReportCondition GridHeader
        {
            get { return _gridHeader; }
            set
            {
                if (_gridHeader == value)
                    return;
                _gridHeader = value;
                RaisePropertyChanged();
            }
        }

        private List<PurchaseBasesByStatusSummaryReportCondition> _dspList = new List<PurchaseBasesByStatusSummaryReportCondition>();        //一覧

        /// <summary>
        /// Replaced, not mutated, on each search or clear, so the reference check in the setter
        /// always raises the change notification.
        /// </summary>
        public List<PurchaseBasesByStatusSummaryReportCondition> DspList
        {
            get { return _dspList; }
            set
            {
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Caption for aggregate item 1; the setter raises a notification only on a real change,
        /// and the other three captions follow the same pattern.
        /// </summary>
        public string AggregateType1Name
        {
            get
            {
                return _aggregateType1Name;
            }
            set
            {
                if (_aggregateType1Name == value) return;
                _aggregateType1Name = value;
                RaisePropertyChanged();
            }
        }

        public string AggregateType2Name
        {
            get
            {
                return _aggregateType2Name;
            }
            set
            {
                if (_aggregateType2Name == value) return;
                _aggregateType2Name = value;
                RaisePropertyChanged();
            }
        }

        public string AggregateType3Name
        {
            get
            {
                return _aggregateType3Name;
            }
            set
            {
                if (_aggregateType3Name == value) return;
                _aggregateType3Name = value;
                RaisePropertyChanged();
            }
        }

        public string AggregateType4Name
        {
            get
            {
                return _aggregateType4Name;
            }
            set
            {
                if (_aggregateType4Name == value) return;
                _aggregateType4Name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored as the name of a Visibility member ("Collapsed" or "Visible") rather than the
        /// enum itself; it stays collapsed until SetGridGraph finds a non-zero amount.
        /// </summary>
        private string _graphVisibility = Visibility.Collapsed.ToString();

        public string GraphVisibility
        {
            get { return _graphVisibility; }
            set
            {
                if (_graphVisibility == value)
                    return;
                _graphVisibility = value;
                RaisePropertyChanged();
            }
        }

        private Infragistics.Windows.DataPresenter.XamDataGrid _dspGrid;

        /// <summary>
        /// The on-screen grid; SetGridGraph clears and replaces its field layouts on every
        /// successful search.
        /// </summary>
        public Infragistics.Windows.DataPresenter.XamDataGrid DspGrid
        {
            get { return _dspGrid; }
            set
            {
                if (_dspGrid == value)
                    return;
                _dspGrid = value;
                RaisePropertyChanged();
            }
        }

        private Infragistics.Windows.DataPresenter.XamDataGrid _exportGrid;

        /// <summary>
        /// A second grid given identical columns; ExportByExcel receives the grid to export as its
        /// command parameter.
        /// </summary>
        public Infragistics.Windows.DataPresenter.XamDataGrid ExportGrid
        {
            get { return _exportGrid; }
            set
            {
                if (_exportGrid == value)
                    return;
                _exportGrid = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Built by SetReportHeader after each search that returns rows and appended to the
        /// worksheet header in Exporter_ExportStarted; until then it is null, and concatenating
        /// null leaves the header unchanged.
        /// </summary>
        private string _report_header;
        public System.Windows.Input.ICommand XamDataGrid_LoadedCommand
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
        private System.Windows.Input.ICommand _xamDataGrid_LoadedCommand;

        /// <summary>
        /// The view passes the sender grid; a parameter of any other type makes the cast throw.
        /// </summary>
        private void XamDataGrid_Loaded(object obj)
        {
            DspGrid = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }

        public System.Windows.Input.ICommand XamDataGrid_LoadedCommand2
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
        private System.Windows.Input.ICommand _xamDataGrid_LoadedCommand2;

        /// <summary>
        /// Same hand-over as XamDataGrid_Loaded, for the export grid.
        /// </summary>
        private void XamDataGrid_Loaded2(object obj)
        {
            ExportGrid = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
        }

        private decimal _maximumValue;

        /// <summary>
        /// Upper value for the graph, set to 110% of the largest amount across the four status
        /// series so the tallest bar keeps headroom.
        /// </summary>
        public decimal MaximumValue
        {
            get { return _maximumValue; }
            set
            {
                if (_maximumValue == value)
                    return;
                _maximumValue = value;
                RaisePropertyChanged();
            }
        }

        private List<GraphDataClass> _graphData = new List<GraphDataClass>();

        /// <summary>
        /// One entry per month in the searched window, in window order, each carrying the four
        /// status amounts.
        /// </summary>
        public List<GraphDataClass> GraphData
        {
            get { return _graphData; }
            set
            {
                if (_graphData == value)
                    return;
                _graphData = value;
                RaisePropertyChanged();
            }
        }

        //========================================================
        //引数はなしで
        //リスナー情報の登録処理
        //========================================================
        private void SetListner()
        {
            //対象年月（ＦＲＯＭ）
            var listner = new PropertyChangedEventListener(_condition);
            // Each handler only asks the search command to re-query IsCanExecuteSearch, so the
            // Search button enables or disables as the date range, aggregation basis or codes
            // change; properties not listed here do not refresh it.
            listner.RegisterHandler(() => Condition.target_ym_from, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            //対象年月（ＴＯ）
            listner.RegisterHandler(() => Condition.target_ym_to, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });

            //集計基準（仕入先）
            listner.RegisterHandler(() => Condition.aggregate_unit_supplier, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            //集計基準（部門）
            listner.RegisterHandler(() => Condition.aggregate_unit_department, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });

            //集計基準（自社担当者）
            listner.RegisterHandler(() => Condition.aggregate_unit_own_company_staff, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });

            //集計基準（仕入先コード）
            listner.RegisterHandler(() => Condition.supplier_cd, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            //集計基準（部門）
            listner.RegisterHandler(() => Condition.department_cd, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            //集計基準（自社担当者）
            listner.RegisterHandler(() => Condition.own_company_staff_cd, (sender, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        //========================================================
        //オーバーライドメソッド
        //[引数]
        //EventDeliveryModel model(確認ダイアログ用)
        //[処理内容]
        //条件クリア後、一覧クリア
        //========================================================
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base handler is reached only when something differs from the Initialize state: a
            // changed month, a basis other than department, any code or aggregate id set, or rows
            // on screen. When everything is still at its defaults, that call is skipped.
            if (!(_condition.target_ym_from == _targetYmFrom &&
                    _condition.target_ym_to == _targetYmTo &&
                    _condition.aggregate_unit_department &&
                    string.IsNullOrEmpty(_condition.supplier_cd) &&
                    string.IsNullOrEmpty(_condition.department_cd) &&
                    string.IsNullOrEmpty(_condition.own_company_staff_cd) &&
                    _condition.aggregate_type1_id == null &&
                    _condition.aggregate_type2_id == null &&
                    _condition.aggregate_type3_id == null &&
                    _condition.aggregate_type4_id == null &&
                    _dspList.Count <= 0))
                base.ClearClickAsync(model);

            // Only a Yes result in model.DialogResult lets the reset go ahead; any other value
            // leaves condition and results as they are.
            if (model.DialogResult != DialogResult.Yes)
                return;
            // Builds a fresh condition with the same shape as Initialize, which also drops any
            // aggregate selections; the setter re-registers the listeners and refreshes the Search
            // button.
            Condition = new PurchaseBasesByStatusSummaryReportCondition
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                aggregate_unit_department = true
            };
            // Raised again on purpose so that bindings re-read Condition even in a case where the
            // setter's reference check would have suppressed it.
            RaisePropertyChanged("Condition");
            GraphVisibility = Visibility.Collapsed.ToString();
            ResultList = new List<PurchaseBasesByStatusSummaryReportCondition>();
            DspList = new List<PurchaseBasesByStatusSummaryReportCondition>();
        }

        /// <summary>
        /// 検索コマンドの検索ボタンの活性・非活性
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // Delegates entirely to the condition's own validity rule; the same rule's message
            // list is shown by Validate_Search.
            return Condition.IsRegistValid();
        }

        //========================================================
        //検索処理
        //引数はなし
        //[処理内容]
        //１．エラーチェイク：対象年月（ＦＲＯＭ、ＴＯ）が入力されているかをチェック
        //２．Serviceへ処理移行
        //========================================================
        protected override void SearchList()
        {
            // Validation runs on the calling thread before any background work, so invalid input
            // produces messages and no request.
            if (!Validate_Search())
                return;
            var services = new PurchaseBasesByStatusSummaryReportService();
            ApiResultModel result = new ApiResultModel();

            // The request runs on the thread pool; IsBusy is set there and result is replaced by
            // the awaited reply, which the continuation reads after the task finishes.
            var requestTask = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetPurchaseBasesByStatusSummaryReportAllAsync(_condition);
            });
            // The continuation also runs off the UI thread, so every message box and every binding
            // update below goes through CurrentDispatcher.Invoke.
            Task.WhenAll(requestTask).ContinueWith((resultTask) =>
            {
                // IsCompleted is true for a finished task whether it succeeded, failed or was
                // cancelled, so this branch runs for every outcome.
                if (resultTask.IsCompleted)
                {
                    // A thrown exception (for example while the service deserializes) shows E0070
                    // and is logged; result then still holds the empty ApiResultModel created
                    // above.
                    if (resultTask.IsFaulted) // シリアライズ時、例外発生
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "仕入ステータス別集計レポート検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();

                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        // Any other status code counts as success; filling the lists and
                        // rebuilding grid and graph run together on the UI thread because both
                        // touch bound properties and grid objects.
                        CurrentDispatcher.Invoke(() =>
                        {
                            //①検索結果リストの格納処理                        
                            SetDspList(result);
                            //②表示処理(一覧、グラフ)
                            SetGridGraph();
                        });
                    }
                    // Reached on every completed path, so the busy flag always drops after a
                    // search has been sent.
                    IsBusy = false;
                }
            });
        }

        //========================================================
        //個別チェック
        //[処理内容]
        //１．対象年月（ＦＲＯＭ、ＴＯ）が入力されているかをチェック
        //２．関連チェック
        //  対象年月（ＦＲＯＭ～ＴＯ）が、１２ヶ月を超えていないか
        //３．桁数チェック及び形式チェック
        //５．メッセージ表示
        //[戻り値]
        //bool型   true:検索可能、false:検索不可
        //========================================================
        private bool Validate_Search()
        {
            List<string> errorlist = new List<string>();

            // A null Condition is treated as an unrecoverable state and throws instead of
            // returning false.
            if (Condition == null) throw new ArgumentException("異常終了が発生しました。");

            //検索前チェック
            //対象年月（ＦＲＯＭ、ＴＯ）
            errorlist = _condition.RegistValid();

            //取得結果に値が設定されている場合
            if (errorlist != null && errorlist.Count() > 0)
            {
                // All messages from RegistValid are shown in one box; an empty list skips the box
                // and allows the search.
                ShowMessage.ShowMessages(errorlist ?? null, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            //終了
            if (errorlist.Count() != 0)
                return false;
            return true;
        }

        //========================================================
        //設定処理
        //[引数]
        //１．ApiResultModel型：result
        //[処理内容]
        //取得結果をGridのDataContextに格納
        //========================================================
        private void SetDspList(ApiResultModel result)
        {
            // An exact "[]" body means the server found nothing: ResultList is emptied, the
            // no-data message E0008 is shown, and the header and report text from the previous
            // search are kept.
            if ("[]".Equals(result.ResponseBody))
            {
                ResultList = new List<PurchaseBasesByStatusSummaryReportCondition>();

                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // The reply is one flat list mixing the header row and data rows, told apart by
            // row_type.
            ResultList = JsonConvert.DeserializeObject<List<PurchaseBasesByStatusSummaryReportCondition>>(result.ResponseBody);

            // Covers a body that deserializes to null or to an empty list in a form other than the
            // exact "[]" text.
            if (ResultList == null || ResultList.Count() <= 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // 見出し行の格納
            GridHeader = ResultList.Where(
                x => x.row_type == (int)enum_row_type.Header)
                .FirstOrDefault();

            // Built here, right after a non-empty result, so the print header always describes the
            // condition that produced the rows being exported.
            SetReportHeader();
        }
        //================================================
        //メソッド名　：SetReportHeader
        //メソッド説明：印刷情報の作成
        //================================================
        private void SetReportHeader()
        {
            DateTime dtfrom; DateTime dtto;
            // Round-trips the condition's month values through their string form; if parsing fails
            // the out value stays DateTime.MinValue and prints as 0001/01.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out dtfrom);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out dtto);
            var loginUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // "&R" is the Excel header code for the right-hand section, so everything from here on
            // prints at the top right, after the sheet name that Exporter_ExportStarted places on
            // the left.
            _report_header = "&R" + System.Environment.NewLine;
            _report_header += "期間:" + dtfrom.ToString("yyyy/MM") + " ～ " + dtto.ToString("yyyy/MM");
            _report_header += " 集計基準:";
            // Adds the basis label plus the chosen supplier, department or staff name; the
            // matching m_suppliers, m_departments or m_own_company_staffs object must be non-null,
            // and a value outside the three cases adds only the label "集計基準:".
            switch (_condition.aggregate_unit)
            {
                case enum_aggregate_unit.Supplier:
                    _report_header += enum_aggregate_unit.Supplier.GetName();
                    _report_header += " " + _condition.m_suppliers.supplier_name;
                    break;
                case enum_aggregate_unit.Department:
                    _report_header += enum_aggregate_unit.Department.GetName();
                    _report_header += " " + _condition.m_departments.department_name;
                    break;
                case enum_aggregate_unit.Staff:
                    _report_header += enum_aggregate_unit.Staff.GetName();
                    _report_header += " " + _condition.m_own_company_staffs.staff_name;
                    break;
            }
            // Each aggregate item appears only when its id is set, as caption:value, e.g. a
            // caption of 区分 with value A gives " 区分:A".
            if (_condition.aggregate_type1_id != null)
            {
                _report_header += " " + loginUser.m_system_setting.slip_header_aggregate_name1 + ":" + _condition.aggregate_type1.name_value;
            }
            if (_condition.aggregate_type2_id != null)
            {
                _report_header += " " + loginUser.m_system_setting.slip_header_aggregate_name2 + ":" + _condition.aggregate_type2.name_value;
            }
            if (_condition.aggregate_type3_id != null)
            {
                _report_header += " " + loginUser.m_system_setting.slip_header_aggregate_name3 + ":" + _condition.aggregate_type3.name_value;
            }
            if (_condition.aggregate_type4_id != null)
            {
                _report_header += " " + loginUser.m_system_setting.slip_header_aggregate_name4 + ":" + _condition.aggregate_type4.name_value;
            }
        }

        /// <summary>
        /// Grid・グラフ情報の設定処理
        /// </summary>
        /// <returns></returns>
        private void SetGridGraph()
        {
            // Number of months after the first: From in April and To in March of the next year
            // gives 3 − 4 + 12 × 1 = 11, so there are eleven extra month columns besides
            // status_amount.
            DateTime yc = DateTime.Parse(Condition.target_ym_from.ToString());
            DateTime bc = DateTime.Parse(Condition.target_ym_to.ToString());
            int diff = bc.Month - yc.Month + (12 * (bc.Year - yc.Year));
            FieldLayout dspGrid = new FieldLayout();
            FieldLayout exportGrid = new FieldLayout();

            // Two identical layouts are built side by side because a Field belongs to one layout,
            // so the display grid and the export grid each need their own instances.
            Field column = new Field
            {
                Name = "status",
                Label = "",
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(85),
                Column = 0
            };
            dspGrid.Fields.Add(column);

            Field column2 = new Field
            {
                Name = "status",
                Label = "",
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(85),
                Column = 0
            };
            exportGrid.Fields.Add(column2);

            // The first amount column is labeled with the header row's month; GridHeader must be
            // non-null here, or every label read throws.
            Field column3 = new Field
            {
                Name = "status_amount",
                Label = GridHeader.month,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Column = 1,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
            };
            dspGrid.Fields.Add(column3);

            Field column4 = new Field
            {
                Name = "status_amount",
                Label = GridHeader.month,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Column = 1,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
            };
            exportGrid.Fields.Add(column4);

            // i is declared outside the loop because its final value places the total column: with
            // diff 11 the loop leaves i at 12, so the sum sits in column 13 after status (0),
            // status_amount (1) and status_amount1–11 (2–12).
            int i = 1;
            for (; i <= diff; i++)
            {
                string monthText = null;
                // Only eleven extra month labels exist; the field name status_amount+i must match
                // a property of the row type for the column to show data.
                switch (i)
                {
                    case 1:
                        monthText = GridHeader.month1;
                        break;
                    case 2:
                        monthText = GridHeader.month2;
                        break;
                    case 3:
                        monthText = GridHeader.month3;
                        break;
                    case 4:
                        monthText = GridHeader.month4;
                        break;
                    case 5:
                        monthText = GridHeader.month5;
                        break;
                    case 6:
                        monthText = GridHeader.month6;
                        break;
                    case 7:
                        monthText = GridHeader.month7;
                        break;
                    case 8:
                        monthText = GridHeader.month8;
                        break;
                    case 9:
                        monthText = GridHeader.month9;
                        break;
                    case 10:
                        monthText = GridHeader.month10;
                        break;
                    case 11:
                        monthText = GridHeader.month11;
                        break;
                }

                Field column5 = new Field
                {
                    Name = "status_amount" + i,
                    Label = monthText,
                    AllowEdit = false,
                    AllowSorting = false,
                    Width = new FieldLength(100),
                    Column = 1 + i,
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
                };
                dspGrid.Fields.Add(column5);

                Field column6 = new Field
                {
                    Name = "status_amount" + i,
                    Label = monthText,
                    AllowEdit = false,
                    AllowSorting = false,
                    Width = new FieldLength(100),
                    Column = 1 + i,
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
                };
                exportGrid.Fields.Add(column6);
            }

            // Total column, placed directly after the last month column whatever the window
            // length.
            Field column7 = new Field
            {
                Name = "sum_status_amount",
                Label = GridHeader.sum_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Column = 1 + i,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
            };
            dspGrid.Fields.Add(column7);

            Field column8 = new Field
            {
                Name = "sum_status_amount",
                Label = GridHeader.sum_header,
                AllowEdit = false,
                AllowSorting = false,
                Width = new FieldLength(100),
                Column = 1 + i,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right
            };
            exportGrid.Fields.Add(column8);

            // Replacing the layouts instead of editing them drops the columns of a previous search
            // that may have had a different length.
            DspGrid.FieldLayouts.Clear();
            DspGrid.FieldLayouts.Add(dspGrid);

            ExportGrid.FieldLayouts.Clear();
            ExportGrid.FieldLayouts.Add(exportGrid);

            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(PurchaseSlipEnum));

            PurchaseBasesByStatusSummaryReportCondition target = new PurchaseBasesByStatusSummaryReportCondition();
            // Each series starts as twelve zeros, so a status missing from the reply still plots
            // as zero for every month; a found row replaces its series with the twelve monthly
            // amounts.
            var graphValue1 = new decimal[12];
            var graphValue2 = new decimal[12];
            var graphValue3 = new decimal[12];
            var graphValue4 = new decimal[12];
            decimal maxValue = new decimal();

            //発注中
            target = ResultList.Where(x => x.status == PurchaseSlipEnum.Status.Order.GetName()).FirstOrDefault();
            if (target != null)
            {
                graphValue1 = new decimal[]
                {
                    Convert.ToDecimal(target.status_amount),
                    Convert.ToDecimal(target.status_amount1),
                    Convert.ToDecimal(target.status_amount2),
                    Convert.ToDecimal(target.status_amount3),
                    Convert.ToDecimal(target.status_amount4),
                    Convert.ToDecimal(target.status_amount5),
                    Convert.ToDecimal(target.status_amount6),
                    Convert.ToDecimal(target.status_amount7),
                    Convert.ToDecimal(target.status_amount8),
                    Convert.ToDecimal(target.status_amount9),
                    Convert.ToDecimal(target.status_amount10),
                    Convert.ToDecimal(target.status_amount11),
                };
                if (maxValue < graphValue1.Max())
                {
                    maxValue = graphValue1.Max();
                }
            }
            //発注済み
            target = ResultList.Where(x => x.status == PurchaseSlipEnum.Status.Ordered.GetName()).FirstOrDefault();
            if (target != null)
            {
                graphValue2 = new decimal[]
                {
                    Convert.ToDecimal(target.status_amount),
                    Convert.ToDecimal(target.status_amount1),
                    Convert.ToDecimal(target.status_amount2),
                    Convert.ToDecimal(target.status_amount3),
                    Convert.ToDecimal(target.status_amount4),
                    Convert.ToDecimal(target.status_amount5),
                    Convert.ToDecimal(target.status_amount6),
                    Convert.ToDecimal(target.status_amount7),
                    Convert.ToDecimal(target.status_amount8),
                    Convert.ToDecimal(target.status_amount9),
                    Convert.ToDecimal(target.status_amount10),
                    Convert.ToDecimal(target.status_amount11),
                };
                if (maxValue < graphValue2.Max())
                {
                    maxValue = graphValue2.Max();
                }
            }
            //破棄
            target = ResultList.Where(x => x.status == PurchaseSlipEnum.Status.Discard.GetName()).FirstOrDefault();
            if (target != null)
            {
                graphValue3 = new decimal[]
                {
                    Convert.ToDecimal(target.status_amount),
                    Convert.ToDecimal(target.status_amount1),
                    Convert.ToDecimal(target.status_amount2),
                    Convert.ToDecimal(target.status_amount3),
                    Convert.ToDecimal(target.status_amount4),
                    Convert.ToDecimal(target.status_amount5),
                    Convert.ToDecimal(target.status_amount6),
                    Convert.ToDecimal(target.status_amount7),
                    Convert.ToDecimal(target.status_amount8),
                    Convert.ToDecimal(target.status_amount9),
                    Convert.ToDecimal(target.status_amount10),
                    Convert.ToDecimal(target.status_amount11),
                };
                if (maxValue < graphValue3.Max())
                {
                    maxValue = graphValue3.Max();
                }
            }
            //仕入中
            target = ResultList.Where(x => x.status == PurchaseSlipEnum.Status.Purchasing.GetName()).FirstOrDefault();
            if (target != null)
            {
                graphValue4 = new decimal[]
                {
                    Convert.ToDecimal(target.status_amount),
                    Convert.ToDecimal(target.status_amount1),
                    Convert.ToDecimal(target.status_amount2),
                    Convert.ToDecimal(target.status_amount3),
                    Convert.ToDecimal(target.status_amount4),
                    Convert.ToDecimal(target.status_amount5),
                    Convert.ToDecimal(target.status_amount6),
                    Convert.ToDecimal(target.status_amount7),
                    Convert.ToDecimal(target.status_amount8),
                    Convert.ToDecimal(target.status_amount9),
                    Convert.ToDecimal(target.status_amount10),
                    Convert.ToDecimal(target.status_amount11),
                };
                if (maxValue < graphValue4.Max())
                {
                    maxValue = graphValue4.Max();
                }
            }

            // Example: a largest amount of 1,000 gives an upper value of 1,100.
            MaximumValue = maxValue * new decimal(1.1);

            // All four series at zero (or no status rows found) hide the graph, empty the list and
            // show E0008, even though the columns were already rebuilt.
            if (MaximumValue == decimal.Zero)
            {
                GraphVisibility = Visibility.Collapsed.ToString();
                DspList = new List<PurchaseBasesByStatusSummaryReportCondition>();

                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // The first point uses the header's base month and index 0; the loop adds points 1 to
            // diff, reading the same index from each series.
            var gd = new List<GraphDataClass>();
            gd.Add(new GraphDataClass
            {
                month = GridHeader.month,
                order = graphValue1[0],
                ordered = graphValue2[0],
                discard = graphValue3[0],
                purchasing = graphValue4[0]
            });
            i = 1;
            for (; i <= diff; i++)
            {
                string monthText = null;
                switch (i)
                {
                    case 1:
                        monthText = GridHeader.month1;
                        break;
                    case 2:
                        monthText = GridHeader.month2;
                        break;
                    case 3:
                        monthText = GridHeader.month3;
                        break;
                    case 4:
                        monthText = GridHeader.month4;
                        break;
                    case 5:
                        monthText = GridHeader.month5;
                        break;
                    case 6:
                        monthText = GridHeader.month6;
                        break;
                    case 7:
                        monthText = GridHeader.month7;
                        break;
                    case 8:
                        monthText = GridHeader.month8;
                        break;
                    case 9:
                        monthText = GridHeader.month9;
                        break;
                    case 10:
                        monthText = GridHeader.month10;
                        break;
                    case 11:
                        monthText = GridHeader.month11;
                        break;
                }
                gd.Add(new GraphDataClass
                {
                    month = monthText,
                    order = graphValue1[i],
                    ordered = graphValue2[i],
                    discard = graphValue3[i],
                    purchasing = graphValue4[i]
                });
            }

            GraphData = gd;

            GraphVisibility = Visibility.Visible.ToString();

            // 見出し行除く
            DspList = new List<PurchaseBasesByStatusSummaryReportCondition>();
            // Only data rows are shown, ordered by the server's row_order; the header row stays
            // out of the grid and serves only as labels.
            DspList = ResultList.Where(
                x => x.row_type == (int)enum_row_type.Data)
                .OrderBy(x => x.row_order)
                .ToList();
        }

        //========================================================
        //帳票処理
        //========================================================
        //Excel出力
        private void ExportByExcel(object param)
        {
            //操作ログ        
            base.AddOperationLog(
                    windowName: "J_3_3",
                    manipulationType: "Export",
                    manipulationDetail: "仕入ステータス別集計レポートExcel出力");

            Infragistics.Windows.DataPresenter.XamDataGrid xgrid = param as Infragistics.Windows.DataPresenter.XamDataGrid;
            // Nothing is exported when the screen shows no data rows; the no-data message E0008
            // appears instead.
            if (DspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            try
            {
                // A null dialog result skips the whole export and produces no message.
                SaveFileDialog sfdl = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "仕入ステータス別集計レポート");
                if (sfdl != null)
                {
                    var exporter = new Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter();
                    // The export grid is bound to a copy of the displayed rows, so it carries the
                    // same data under the columns SetGridGraph built for it.
                    xgrid.DataSource = DspList.ToList();

                    // Removing before adding keeps exactly one subscription of the print-setup
                    // handler on this exporter.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;

                    // After the exporter writes the file, it is loaded again so that the sheet
                    // name, number formats and column widths can be set on the saved workbook and
                    // then written over the same path.
                    exporter.Export(xgrid, sfdl.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                    var outPutFile = sfdl.FileName;
                    var book = Infragistics.Documents.Excel.Workbook.Load(outPutFile);

                    book.Sheets[0].Name = "仕入ステータス別集計レポート";

                    // 1列目の幅を10にして2列目以降は12
                    book.Worksheets[0].Columns[0].SetWidth(10, Infragistics.Documents.Excel.WorksheetColumnWidthUnit.Character);
                    // Formats rows 1 to 4 and columns 1 to 13 with AmountFmt, which covers the
                    // first amount column, eleven month columns and the total for a twelve-month
                    // window; row 0 and column 0 are left as they are, and widths are set once,
                    // during the pass over row 1.
                    for (int j = 1; j < 5; j++)
                    {
                        for (int k = 1; k < 14; k++)
                        {
                            book.Worksheets[0].Rows[j].Cells[k].CellFormat.FormatString = AmountFmt;

                            if (j == 1)
                            {
                                book.Worksheets[0].Columns[k].SetWidth(12, Infragistics.Documents.Excel.WorksheetColumnWidthUnit.Character);
                            }
                        }
                    }

                    book.Save(outPutFile);

                    //メッセージボックスのYesが選ばれたら、Excelを起動する
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) ==
                        DialogResult.Yes)
                    {
                        // Opens the saved file with the shell's default handler for its type.
                        System.Diagnostics.Process.Start(sfdl.FileName);
                    }

                }
            }
            catch (IOException ioe)
            {
                // Only I/O errors, such as a file the dialog picked that is still open elsewhere,
                // are caught and shown with E0079; other exceptions leave this method.
                ShowMessage.ShowMessages(new List<string>(){
                        ioe.Message,
                        ShowMessage.GetErrorMessage(MessageError.E0079)},
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Runs as each worksheet export begins and sets page layout, margins and header and footer
        /// text on that sheet.
        /// </summary>
        private void Exporter_ExportStarted(object sender, Infragistics.Windows.DataPresenter.ExcelExporter.ExportStartedEventArgs e)
        {
            /// 用紙サイズ
            var pOption = e.CurrentWorksheet.PrintOptions;
            //用紙サイズ：A4
            pOption.PaperSize = Infragistics.Documents.Excel.PaperSize.A4;

            /// 印刷方向
            //横
            pOption.Orientation = Infragistics.Documents.Excel.Orientation.Landscape;

            /// 余白 (単位：インチ= センチ/2.54）
            //全てのページに印刷するすべての列を横1ページのみ
            pOption.ScalingType = Infragistics.Documents.Excel.ScalingType.FitToPages;
            // FitToPages with a horizontal limit of 1 shrinks the print so every column fits on a
            // single page width.
            pOption.MaxPagesHorizontally = 1;
            pOption.MaxPagesVertically = 0;

            //上部2.0cm
            pOption.TopMargin = CmToInch(2);
            //下部1.0cm
            pOption.BottomMargin = CmToInch(1);
            //左部0.5cm
            pOption.LeftMargin = CmToInch(0.5);
            //右部0.5cm
            pOption.RightMargin = CmToInch(0.5);
            //ヘッダー0.8cm
            pOption.HeaderMargin = CmToInch(0.8);
            //フッター0.5cm
            pOption.FooterMargin = CmToInch(0.5);

            //改ページの設定
            pOption.RowsToRepeatAtTop = new Infragistics.Documents.Excel.RepeatTitleRange(0, 0);

            /// ヘッダー
            pOption.Header = "&L&A";

            /// 検索条件
            pOption.Header += _report_header;

            /// フッター
            //ページ番号と総ページ
            pOption.Footer = "&R&P/&N ページ";
        }
        /// <summary>
        ///印刷レイアウトの作成
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // One inch is 2.54 cm, so 1 cm gives about 0.394.
            return (dCm / 2.54);
        }
        #region クラス
        /// <summary>
        /// One graph point: the month label and that month's amounts for the four statuses, filled
        /// by SetGridGraph from the status rows of ResultList.
        /// </summary>
        public class GraphDataClass
        {
            /// <summary>年月</summary>
            public string month { get; set; }
            /// <summary>発注中</summary>
            public decimal order { get; set; }
            /// <summary>発注済み</summary>
            public decimal ordered { get; set; }
            /// <summary>破棄</summary>
            public decimal discard { get; set; }
            /// <summary>仕入中</summary>
            public decimal purchasing { get; set; }
        }
        #endregion

        #region 列挙体
        /// <summary>
        /// Each member carries a display label through EnumDisplayName; SetReportHeader switches on
        /// the condition's aggregate_unit and appends the result of GetName.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>
            /// Numbering starts at 1, so Department is 2 and Staff is 3; a value of 0 matches no
            /// case in SetReportHeader.
            /// </summary>
            [EnumDisplayName("仕入先")]
            Supplier = 1,
            [EnumDisplayName("部門")]
            Department,
            [EnumDisplayName("自社担当者")]
            Staff
        }

        /// <summary>
        /// 行種別（0：見出し行、1：明細行）
        /// </summary>
        public enum enum_row_type
        {
            /// <summary>
            /// Compared with row_type after casting to int: rows equal to 0 feed GridHeader, rows
            /// equal to 1 feed DspList.
            /// </summary>
            Header = 0,
            Data = 1,
        }
        #endregion

        #region 定数
        /// <summary>
        /// 金額フォーマット
        /// </summary>
        private const string AmountFmt = @"#,##0";
        /// <summary>
        /// パーセントフォーマット
        /// </summary>
        private const string PercentageFmt = @"0%";

        #endregion
    }
}
