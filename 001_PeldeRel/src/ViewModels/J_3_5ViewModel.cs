/*
 * Drives a purchase summary report screen that shows aggregated rows, a pie or bar chart and an
 * Excel export. Initialize fills the aggregate-item combo from login settings and sets a default
 * twelve-month period from the company's closing month; reading SearchCommand the first time
 * creates it, hooks condition listeners and runs the first search. SearchList validates the
 * condition, calls the report service on a background task, and hands the JSON to SetDspList,
 * which fills ResultList, DspList, GraphData and the chart visibilities and then rebuilds
 * _report_header. ExportByExcel writes DspList through the grid, and Exporter_ExportStarted puts
 * that header into the print setup. The defaults in _targetYmFrom and _targetYmTo are computed
 * once and reused by clearing.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;
using Infragistics.Windows.DataPresenter.ExcelExporter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入集計分析レポートViewModel
    /// </summary>
    public class J_3_5ViewModel : ViewModelBase
    {
        // レポートコマンド
        private ICommand _reportCommand;

        /// <summary>
        /// 検索条件モデル
        /// </summary>
        PurchaseBasesByItemSummaryReportCondition _condition = new PurchaseBasesByItemSummaryReportCondition();

        /// <summary>
        /// 検索結果保持用
        /// </summary>
        List<PurchaseBasesByItemSummaryReportCondition> _resultList = new List<PurchaseBasesByItemSummaryReportCondition>();

        /// <summary>
        /// 表示用リスト
        /// </summary>
        List<PurchaseBasesByItemSummaryReportCondition> _dspList = new List<PurchaseBasesByItemSummaryReportCondition>();

        /// <summary>
        /// グラフ用リスト
        /// </summary>
        List<PurchaseBasesByItemSummaryReportCondition> _graphData = new List<PurchaseBasesByItemSummaryReportCondition>();

        /// <summary>
        /// 対象年月from
        /// </summary>
        private DateTime _targetYmFrom;

        /// <summary>
        /// 対象年月to
        /// </summary>
        private DateTime _targetYmTo;

        /// <summary>
        /// グラフ（棒）表示
        /// </summary>
        private string _graphColumnVisibility = Visibility.Collapsed.ToString();

        /// <summary>
        /// グラフ（円）表示
        /// </summary>
        private string _graphCircleVisibility = Visibility.Collapsed.ToString();

        /// <summary>
        /// 集計単位項目コンボリスト
        /// </summary>
        private object _aggregateUnitItemList;

        /// <summary>
        ///  選択集計単位
        /// </summary>
        private object _selectedAggregateUnitItem;

        /// <summary>
        /// クリア確認メッセージ用パラメータ
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        #region 印刷する
        /// <summary>
        /// レポートヘッダー
        /// </summary>
        private string _report_header;

        /// <summary>
        /// Excel書式（金額）
        /// </summary>
        const string AmountFmt = "#,##0";

        /// <summary>
        /// Excel書式（構成比）
        /// </summary>
        const string PercentageFmt = "0%";
        #endregion

        #region コマンド
        /// <summary>
        /// Stays null until the SearchCommand getter first runs; the Condition setter checks it
        /// before re-hooking listeners, and the SetListner handlers call it without a check.
        /// </summary>
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// Created lazily by CloseCommand and cached afterwards.
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// Excel出力
        /// </summary>
        private void ExportByExcel(object param)
        {
            // The log entry is written before the empty check, so a refused export is still
            // logged.
            AddOperationLog("J_3_5", "Export", "仕入項目別集計レポートExcel出力");
            // The command parameter is the grid shown on screen; it is both rebound to the display
            // rows and passed to the exporter.
            Infragistics.Windows.DataPresenter.XamDataGrid dataPresenter = param as Infragistics.Windows.DataPresenter.XamDataGrid;

            // DspList is empty before the first successful search, after a clear, or when
            // SetDspList found no rows, so E0008 is shown and no dialog opens.
            if (DspList.Count == 0)
            {
                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(
        MessageError.E0008);
                return;
            }

            try
            {
                // The title doubles as the default file name; a null dialog skips the whole export
                // without any message.
                SaveFileDialog dlg = PeldeRel.Service.FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "仕入項目別集計レポート");
                if (dlg != null)
                {
                    // Excel出力実行
                    DataPresenterExcelExporter ExcelExp = new DataPresenterExcelExporter();
                    // The grid is rebound to a copy of DspList, so the file holds exactly the
                    // displayed rows, including the total row but not the "その他" row.
                    dataPresenter.DataSource = DspList.ToList<PurchaseBasesByItemSummaryReportCondition>();

                    // ヘッダー、フッターはxamDataGridの設定
                    ExcelExp.ExportStarted -= this.Exporter_ExportStarted;
                    // Each worksheet the exporter starts gets the print settings from
                    // Exporter_ExportStarted, including the header text built by SetReportHeader.
                    ExcelExp.ExportStarted += this.Exporter_ExportStarted;

                    // The exporter writes the file first; number formats are added afterwards by
                    // reopening and saving the same file.
                    ExcelExp.Export(dataPresenter, dlg.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);

                    // フォーマット設定
                    string strFile = dlg.FileName;
                    // The workbook is loaded again from disk because the formats are set on the
                    // saved file rather than during the export.
                    Infragistics.Documents.Excel.Workbook workbook = Infragistics.Documents.Excel.Workbook.Load(strFile); // excelファイルを開く
                    // Only the first sheet is renamed; the export is expected to produce a single
                    // sheet.
                    workbook.Sheets[0].Name = "仕入項目別集計レポート";
                    // Formats are applied by column index, so columns 1 and 2 get the thousands
                    // format and column 3 the percentage format; reordering the grid fields shifts
                    // which data gets which format.
                    workbook.Worksheets[0].Columns[1].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[3].CellFormat.FormatString = PercentageFmt;
                    // Saving overwrites the file the exporter just wrote.
                    workbook.Save(strFile);

                    //Excelをすぐに開くか？　→　開き方
                    DialogResult res = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(
                                               MessageQuestion.Q0036);
                    // Process.Start on the file path opens it with whatever application the system
                    // associates with the extension.
                    if (res == DialogResult.Yes) Process.Start(dlg.FileName);
                }

            }
            catch (IOException exception)
            {
                // エラー
                List<string> errMsgList = new List<string>();
                // Only IOException is caught here; its message is shown first, followed by the
                // E0079 text. Any other exception from the dialog, export or reload leaves this
                // method.
                errMsgList.Add(exception.Message);
                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0079));

                PeldeRel.Helpers.ShowMessage.ShowMessages(
                    errMsgList,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Sets page layout for the worksheet being exported; it runs before any rows are written.
        /// </summary>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Excel印刷設定
            Infragistics.Documents.Excel.PrintOptions prtOption
                = e.CurrentWorksheet.PrintOptions;

            prtOption.PaperSize = Infragistics.Documents.Excel.PaperSize.A4; //A4
            prtOption.Orientation = Infragistics.Documents.Excel.Orientation.Portrait; //縦
            // With FitToPages, one page across and zero pages down, the width is scaled to one A4
            // page while the height may run over as many pages as needed.
            prtOption.ScalingType = Infragistics.Documents.Excel.ScalingType.FitToPages; // 用紙に合わせて自動的に拡大/縮小するを指定している
            prtOption.MaxPagesHorizontally = 1; // 横ページ数
            prtOption.MaxPagesVertically = 0; //縦ページ数(0:制限なし)
            // Margins are set in inches, so centimetres go through CmToInch, which divides by
            // 2.54: 2.0 cm becomes about 0.787 and 0.5 cm about 0.197.
            prtOption.TopMargin = CmToInch(2.0); // 余白上
            prtOption.BottomMargin = CmToInch(1.0); // 余白下
            prtOption.LeftMargin = CmToInch(0.5); // 余白左
            prtOption.RightMargin = CmToInch(0.5); // 余白右
            prtOption.HeaderMargin = CmToInch(0.8); // ヘッダー余白
            prtOption.FooterMargin = CmToInch(0.5); // フッター余白
            // RepeatTitleRange(0, 0) repeats the first row, the grid's column headings, at the top
            // of every printed page.
            prtOption.RowsToRepeatAtTop =
                new Infragistics.Documents.Excel.RepeatTitleRange(0, 0); //プリント開始行
            // In Excel header codes, &L starts the left section and &A prints the sheet name.
            prtOption.Header = "&L&A";
            // _report_header begins with &R, so the period and aggregate text goes into the right
            // section. It is null only if SetReportHeader never ran, which cannot happen while
            // DspList holds rows.
            prtOption.Header = prtOption.Header + _report_header;
            //フッターに改ページ数
            prtOption.Footer = "&R&P/&N ページ"; // フッター部分 1/2ページ設定
        }

        /// <summary>
        /// センチをインチに変換
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // 1インチは2.54cm
            return (double)(dCm / 2.54);
        }
        #endregion

        #region 各種列挙体定義

        /// <summary>
        /// 棒グラフ表示・円グラフ表示
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_graph_type
        {
            /// <summary>
            /// The EnumDisplayName text is what the type converter shows for each value.
            /// </summary>
            [EnumDisplayName("円")]
            Circle = 1,
            [EnumDisplayName("棒")]
            Column = 2,
        }

        /// <summary>
        /// 集計値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>
            /// SetReportHeader switches on _condition.aggregate_unit and writes these display names
            /// into the print header.
            /// </summary>
            [EnumDisplayName("仕入")]
            Purchase = 1,
            [EnumDisplayName("粗利")]
            GrossProfit = 2,
        }

        /// <summary>
        /// 集計値項目
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit_item
        {
            /// <summary>
            /// The numeric values become the combo keys in Initialize as strings ("1" to "9") and,
            /// once parsed, h_aggregate_item. For the four aggregate types, the combo shows names
            /// from the system settings rather than the names given here.
            /// </summary>
            [EnumDisplayName("集計区分1")]
            AggregateType1 = 1,
            [EnumDisplayName("集計区分2")]
            AggregateType2 = 2,
            [EnumDisplayName("集計区分3")]
            AggregateType3 = 3,
            [EnumDisplayName("集計区分4")]
            AggregateType4 = 4,
            [EnumDisplayName("仕入先")]
            Customer = 5,
            [EnumDisplayName("部門")]
            Department = 6,
            [EnumDisplayName("自社担当者")]
            OwnCompanyStaff = 7,
            [EnumDisplayName("品種")]
            Variety = 8,
            [EnumDisplayName("商品")]
            Product = 9,
        }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public J_3_5ViewModel()
        {
            // The dispatcher of the thread that builds the view model, normally the UI thread, is
            // kept so SearchList's background continuations can marshal message boxes and list
            // updates back to it.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // IsBusy stays true during setup and is cleared at the end of Initialize.
            IsBusy = true;

            // ログイン情報取得
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // 集計項目
            Dictionary<string, string> selectlist = new Dictionary<string, string>();
            // Keys are the enum values as strings. The four aggregate types take their labels from
            // the login's system settings; the rest use the enum display names. A duplicate key
            // would make Add throw, and the nine values here are all distinct.
            selectlist.Add(((int)enum_aggregate_unit_item.AggregateType1).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name1);
            selectlist.Add(((int)enum_aggregate_unit_item.AggregateType2).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name2);
            selectlist.Add(((int)enum_aggregate_unit_item.AggregateType3).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name3);
            selectlist.Add(((int)enum_aggregate_unit_item.AggregateType4).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name4);
            selectlist.Add(((int)enum_aggregate_unit_item.Customer).ToString(), PeldeRel.Enums.EnumDisplayName.GetName<enum_aggregate_unit_item>(enum_aggregate_unit_item.Customer));
            selectlist.Add(((int)enum_aggregate_unit_item.Department).ToString(), PeldeRel.Enums.EnumDisplayName.GetName<enum_aggregate_unit_item>(enum_aggregate_unit_item.Department));
            selectlist.Add(((int)enum_aggregate_unit_item.OwnCompanyStaff).ToString(), PeldeRel.Enums.EnumDisplayName.GetName<enum_aggregate_unit_item>(enum_aggregate_unit_item.OwnCompanyStaff));
            selectlist.Add(((int)enum_aggregate_unit_item.Variety).ToString(), PeldeRel.Enums.EnumDisplayName.GetName<enum_aggregate_unit_item>(enum_aggregate_unit_item.Variety));
            selectlist.Add(((int)enum_aggregate_unit_item.Product).ToString(), PeldeRel.Enums.EnumDisplayName.GetName<enum_aggregate_unit_item>(enum_aggregate_unit_item.Product));
            // This must be set before SelectedAggregateUnitItem below, because that setter looks
            // up the chosen key in this dictionary.
            AggregateUnitItemList = selectlist;


            // 初期表示
            // システム日とマスタの締日より、年月を決定する
            int iMonth = (int)(loginInfo.m_own_company.receivable_cclosing_month == null ? 0 : loginInfo.m_own_company.receivable_cclosing_month);

            // 締月の翌月を取得
            iMonth = iMonth == 12 ? 1 : iMonth + 1;

            //対象年月（開始年月）は翌月から12か月のため、
            //　*.翌月が現在の月以前の場合
            //      →開始年月＝現在の年＋翌月
            //　*.翌月が現在の月よりも後の場合
            //　→開始年月＝現在の年-1年＋翌月
            string targetYmFrom;
            // Worked example: a closing month of 3 gives iMonth 4. In June, 4 <= 6, so the period
            // starts in April of this year and ends in March of next year. In February, 4 > 2, so
            // it starts in April of last year. A null closing month becomes 0 and then 1, and 12
            // also becomes 1; January is never after the current month, so the period then always
            // starts in January of the current year.
            if (iMonth <= DateTime.Now.Month)
            {
                targetYmFrom = DateTime.Now.Year.ToString() + "/" + iMonth.ToString() + "/01";
            }
            else
            {
                // The next month has not come yet this year, so the period starts in that month of
                // the previous year and still ends by the current month.
                targetYmFrom = (DateTime.Now.AddYears(-1)).Year.ToString() + "/" + iMonth.ToString() + "/01";
            }

            // 何月からにするか
            _targetYmFrom = DateTime.Parse(targetYmFrom);
            // Adding 11 months makes the span twelve months inclusive; a start on the first of
            // April ends on the first of the following March.
            _targetYmTo = _targetYmFrom.AddMonths(11);

            // _searchCommand is still null here, so the setter replaces the condition without
            // hooking listeners; the SearchCommand getter hooks them later.
            Condition = new PurchaseBasesByItemSummaryReportCondition()
            {
                target_ym_from = this._targetYmFrom, //開始年月（自社設定の締日を元に日付を設定する
                target_ym_to = this._targetYmTo, //終了年月（自社設定の締日を元に日付を設定する
                aggregate_unit_purchase = true,//集計値（仕入）
                graph_type_circle = true //グラフ円を優先表示する
            };

            //集計単位項目初期値
            SelectedAggregateUnitItem = (int)enum_aggregate_unit_item.AggregateType1;

            // The default selection of AggregateType1 has already set _condition.h_aggregate_item
            // to 1 by this point.
            IsBusy = false;
        }

        /// <summary>
        /// SearchCommand用
        /// </summary>
        #region SearchCommand

        /// <summary>
        /// 画面遷移
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            // CloseClick is inherited; the command is created on first read and cached.
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick())); }

        }
        /// <summary>
        /// 検索ボタンクリック
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The first read, normally the view binding the button, creates the command, hooks
                // listeners on the current condition and starts a search at once. Later reads only
                // return the cached command.
                if (_searchCommand == null)
                {
                    // IsCanExecuteSearch decides whether the button is enabled; the listeners from
                    // SetListner ask for it to be re-evaluated.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // Every click is logged, even one ignored because a search is still
                        // running.
                        AddOperationLog("J_3_5", "Search", FormTitle + "検索");
                        // IsBusy is set inside SearchList's worker task and cleared in its
                        // continuation, so a click during a search is dropped rather than queued.
                        if (!IsBusy)
                        {
                            // 検索
                            SearchList();
                        }
                    }
                    , IsCanExecuteSearch);

                    // プロパティ変更リスナを登録
                    SetListner();

                    // 画面起動時検索
                    SearchList();
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// EXCEL出力コマンド
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // RelayCommand passes the command parameter, the grid, straight to
                    // ExportByExcel.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }
        #endregion

        /// <summary>
        /// 入力条件
        /// </summary>
        public PurchaseBasesByItemSummaryReportCondition Condition
        {
            get { return _condition; }
            set
            {
                // Replacing the condition with a different instance needs new listeners, because
                // SetListner binds to the _condition object that exists when it runs.
                if (this._condition != value)
                {
                    _condition = value;
                    if (_searchCommand != null)
                    {
                        // Hooks the new object so edits to its months or purchase flag re-evaluate
                        // the search button.
                        SetListner();
                        // The new condition may differ in validity from the old one, so the button
                        // state is refreshed right away.
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// データグリッドバインド用
        /// </summary>
        public List<PurchaseBasesByItemSummaryReportCondition> ResultList
        {
            // Holds every deserialized row, including the "その他" and "【合計】" rows, which SetDspList
            // filters out of the display and chart lists.
            get { return _resultList; }
            set
            {
                if (this._resultList != value)
                {
                    _resultList = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 画面レポートバインド用
        /// </summary>
        public List<PurchaseBasesByItemSummaryReportCondition> DspList
        {
            // The grid and the Excel export use this list: all rows except "その他", with the "【合計】"
            // row kept.
            get { return _dspList; }
            set
            {
                if (this._dspList != value)
                {
                    _dspList = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// グラフ用データ
        /// </summary>
        public List<PurchaseBasesByItemSummaryReportCondition> GraphData
        {
            // At most 15 data rows plus, for the pie chart, the "その他" row appended at the end.
            get { return _graphData; }
            set
            {
                if (this._graphData != value)
                {
                    _graphData = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// グラフ（棒）表示
        /// </summary>
        public string GraphColumnVisibility
        {
            // Holds the string form of a Visibility value, either "Visible" or "Collapsed";
            // SetDspList and the clear handler keep the two chart flags from being visible at the
            // same time.
            get
            {
                return _graphColumnVisibility;
            }
            set
            {
                // The equality check prevents a change notification when the value is set to what
                // it already is.
                if (_graphColumnVisibility == value)
                {
                    return;
                }

                _graphColumnVisibility = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// グラフ（円）表示
        /// </summary>
        public string GraphCircleVisibility
        {
            get
            {
                return _graphCircleVisibility;
            }
            set
            {
                if (_graphCircleVisibility == value)
                {
                    return;
                }

                _graphCircleVisibility = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計単位項目コンボ
        /// </summary>
        public object AggregateUnitItemList
        {
            // Typed as object but holds the Dictionary<string, string> built in Initialize;
            // SelectedAggregateUnitItem and SetReportHeader cast it to IDictionary.
            get { return _aggregateUnitItemList; }
            set
            {
                if (_aggregateUnitItemList == value)
                {
                    return;
                }
                _aggregateUnitItemList = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 原価項目編集権限
        /// </summary>
        public bool IsValidityCostItemPermission
        {
            // Reads the login info on every get, so it follows the current session rather than a
            // value cached at construction.
            get
            {
                // セッションユーザー情報取得
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                // 原価項目編集権限がある場合
                if (loginInfo.cost_item_permission == 1 || loginInfo.cost_item_permission == 2)
                {
                    // Only permission values 1 and 2 grant the right; every other value returns
                    // false.
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 条件変更リスナ設定
        /// </summary>
        private void SetListner()
        {
            // The listener watches the _condition instance current at this call; a condition
            // assigned later through the setter gets its own listener.
            PropertyChangedEventListener listener
                 = new PropertyChangedEventListener(_condition);

            // Only the two months and the purchase flag trigger re-evaluation; changes to
            // graph_type_circle or h_aggregate_item do not refresh the button.
            listener.RegisterHandler(() => Condition.target_ym_from, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.target_ym_to, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => Condition.aggregate_unit_purchase, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// クリアボタンクリック
        /// </summary>
        #region クリア
        /// <summary>
        /// クリアボタンが押された際に処理を行う
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The months go through ToString and TryParse; a value that does not parse leaves
            // DateTime.MinValue, which never matches the defaults.
            DateTime condi_from;
            DateTime condi_to;
            DateTime.TryParse(_condition.target_ym_from.ToString(), out condi_from);
            // The confirmation from base.ClearClickAsync is skipped only when the screen is
            // already in its initial state: the same year-months as the defaults, purchase and pie
            // flags on, aggregate item 1 and no rows shown. In that case nothing asks the user,
            // and the reset below depends on the DialogResult the model already carries.
            DateTime.TryParse(_condition.target_ym_to.ToString(), out condi_to);

            //検索時の条件と初期表示の条件を比較し、条件が異なっていた場合には、確認メッセージを表示する
            if (!((condi_from.ToString("yyyyMM") == _targetYmFrom.ToString("yyyyMM")) && (condi_to.ToString("yyyyMM") == _targetYmTo.ToString("yyyyMM"))
                && _condition.aggregate_unit_purchase && _condition.graph_type_circle && (_condition.h_aggregate_item == 1 && DspList.Count <= 0)))
            {
                //確認メッセージ
                base.ClearClickAsync(model);
            }

            // The defaults come from _targetYmFrom and _targetYmTo, computed once in Initialize,
            // so a screen left open into a new month still resets to the original period.
            if (model.DialogResult == DialogResult.Yes)
            {
                //条件初期化
                Condition = new PurchaseBasesByItemSummaryReportCondition()
                {
                    target_ym_from = this._targetYmFrom, //開始年月を締日から取得する
                    target_ym_to = this._targetYmTo, //終了年月を締日から取得する
                    aggregate_unit_purchase = true,//集計値（仕入）
                    graph_type_circle = true //グラフ円を優先表示する
                };

                //集計単位項目初期値
                SelectedAggregateUnitItem = (int)enum_aggregate_unit_item.AggregateType1;

                // The condition is announced again because SelectedAggregateUnitItem changed
                // h_aggregate_item on the new object after the Condition setter had already raised
                // its notification.
                this.RaisePropertyChanged("Condition");

                //画面表示件数(0)
                Totalw = 0;
                GraphCircleVisibility = Visibility.Collapsed.ToString();
                GraphColumnVisibility = Visibility.Collapsed.ToString();
                // ResultList, GraphData and _report_header keep their earlier values; only the
                // grid list, both chart flags and the count are reset.
                DspList = new List<PurchaseBasesByItemSummaryReportCondition>();
            }
        }
        #endregion

        /// <summary>
        /// 検索ボタン有効判定
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // 条件チェック
            return Condition.IsRegistValid();
        }
        #region 集計項目名
        /// <summary>
        /// 集計単位項目選択
        /// </summary>
        public object SelectedAggregateUnitItem
        {
            get { return _selectedAggregateUnitItem; }
            set
            {
                // The guard compares references. A boxed int or a KeyValuePair arrives as a new
                // box on every set, so it always passes; only setting the same object again, or
                // null while already null, is ignored.
                if (_selectedAggregateUnitItem != value)
                {
                    // h_aggregate_item is cleared first, so it stays null when the value is null,
                    // or when it is a pair whose key is empty or not a number.
                    this._condition.h_aggregate_item = null;
                    if (value != null)
                    {
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            // A KeyValuePair comes from the combo's selected item; its string key,
                            // such as "5" for 仕入先, is parsed into h_aggregate_item.
                            this._selectedAggregateUnitItem = value;
                            if (string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key) == false)
                            {
                                int itemId = 0;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out itemId))
                                {
                                    this._condition.h_aggregate_item = itemId;
                                }
                            }
                        }
                        else
                        {
                            //初回起動時
                            _selectedAggregateUnitItem = (int)enum_aggregate_unit_item.AggregateType1;
                            // An int comes from Initialize and the clear handler. It is matched by
                            // its string form, so 1 finds key "1", and the found pair is stored so
                            // the combo shows that entry while h_aggregate_item becomes 1.
                            var aggregateItems = ((IDictionary<string, string>)AggregateUnitItemList).Where(x => x.Key.Equals(value.ToString()));
                            if (aggregateItems != null)
                            {
                                var aggregateItem = aggregateItems.FirstOrDefault();
                                this._selectedAggregateUnitItem = new KeyValuePair<string, string>(aggregateItem.Key, aggregateItem.Value);
                                this._condition.h_aggregate_item = int.Parse(aggregateItem.Key);
                            }
                        }
                    }

                    this.RaisePropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Validation runs on the caller's thread and shows its own messages. The service call then
        /// runs on the thread pool, and every UI update in the continuations goes through
        /// CurrentDispatcher.Invoke.
        /// </summary>
        protected override void SearchList()
        {
            if (!Validate_Search())
            {
                return;
            }
            PurchaseBasesByItemSummaryReportService services = new PurchaseBasesByItemSummaryReportService();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // result is captured by the closure; the continuation reads it only after this task
            // has finished.
            Task resultTask = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetPurchaseBasesByItemSummaryReportAllAsync(_condition);
            });

            // WhenAll on one task just waits for it. A continuation runs whether the task
            // succeeded or faulted, and IsCompleted is true in both cases, so IsFaulted picks the
            // path.
            Task.WhenAll(resultTask).ContinueWith((task) =>
            {
                if (task.IsCompleted)
                {
                    // A fault means the service call itself threw, so result keeps its freshly
                    // constructed values; a communication error is shown and logged.
                    if (task.IsFaulted)
                    {
                        // 通信エラー
                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });

                        //APIエラー
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "仕入項目別集計レポート検索処理失敗");
                    }
                    // エラーコード = 500 is InternalServerError
                    else if (result.StatusCode >= 500)
                    {
                        // エラーメッセージ表示
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(
                                errMsgList,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
                        });
                    }
                    // エラーコード = 400 is BadRequest
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        // An empty server message is replaced by the generic E0070 text, so the
                        // dialog always has a second line.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(
                                errMsgList,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // When the server reports more rows than the configured limit, Q0018 asks
                        // with the limit as its argument; ret keeps None until the UI thread sets
                        // it during Invoke.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(
                                    MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                            });
                            if (ret == DialogResult.No)
                            {
                                // SetDspList sets Totalw to the count of rows it kept, and the
                                // next line replaces that with the limit.
                                SetDspList(result);
                                // 今回表示している件数（実際の件数ではない）
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // A second request is sent with 0 as an extra argument; IsBusy
                                // remains true until its continuation ends.
                                Task resultTask2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    result2 = await services.GetPurchaseBasesByItemSummaryReportAllAsync(_condition, 0);
                                });

                                // This continuation uses the same error handling as the outer one,
                                // except that the 500 branch shows only E0033 without the server's
                                // text.
                                Task.WhenAll(resultTask2).ContinueWith((resultTask3) =>
                                {
                                    if (resultTask3.IsCompleted)
                                    {
                                        if (resultTask3.IsFaulted)
                                        {
                                            // 通信エラー
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        // エラーコード = 500 is InternalServerError
                                        else if (result2.StatusCode >= 500)
                                        {
                                            // エラーメッセージ表示
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowMessages(
                                                    errMsgList,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Error,
                                                    MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        // エラーコード = 400 is BadRequest
                                        else if (result2.StatusCode >= 400)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                            {
                                                errMsgList.Add(result2.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(MessageError.E0070));
                                            }

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowMessages(
                                                    errMsgList,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Error,
                                                    MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                // Only on success are the rows from the second
                                                // response displayed; every error path leaves the
                                                // previous display in place.
                                                SetDspList(result2);
                                            });
                                        }
                                    }
                                    // IsBusy is cleared only after the second request finishes.
                                    // The outer continuation returns without clearing it.
                                    IsBusy = false;
                                });
                                // Leaves the outer continuation at once; the display and count
                                // updates for this path happen in the inner continuation.
                                return;

                            }
                        }
                        else
                        {

                            CurrentDispatcher.Invoke(() =>
                            {
                                SetDspList(result);
                            });
                        }
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            SetDspList(result);
                        });
                    }
                    // Reached after every outer outcome, errors included, except the path that
                    // sent the second request.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索条件にエラーがあるか調べる
        /// </summary>
        private bool Validate_Search()
        {
            List<string> errMsgList = new List<string>();
            // A null condition is treated as a programming error and thrown rather than shown as a
            // validation message.
            if (null == Condition)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // RegistValid returns the list of messages; an empty list means the condition is
            // valid.
            errMsgList = _condition.RegistValid();

            if (errMsgList != null)
            {
                if (errMsgList.Count() > 0)
                {
                    // エラーメッセージ表示
                    PeldeRel.Helpers.ShowMessage.ShowMessages(
                        errMsgList,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
            }

            // Returns true only when no messages were produced, after any messages have already
            // been shown to the user.
            if (errMsgList.Count() != 0)
            {
                //エラーあり
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run where bindings can be updated and message boxes shown; every call except the
        /// over-limit "No" path goes through CurrentDispatcher.Invoke.
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // For "[]", only ResultList and Totalw are reset; DspList, GraphData and the chart
            // flags keep the previous search's values.
            if ("[]".Equals(result.ResponseBody))
            {
                ResultList = new List<PurchaseBasesByItemSummaryReportCondition>();
                Totalw = 0;
                // メッセージ表示
                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(
                            MessageError.E0008);
                return;
            }
            else
            {
                // The response rows use the same class as the search condition, with
                // aggregate_item as the row label.
                ResultList = JsonConvert.DeserializeObject<List<PurchaseBasesByItemSummaryReportCondition>>(result.ResponseBody);
                if (ResultList != null && ResultList.Count() > 0)
                {
                    // Example: a response of 20 item rows plus "その他" and "【合計】" gives 21 rows in
                    // DspList and a Totalw of 20.
                    DspList = ResultList.Where(x => x.aggregate_item != "その他").ToList();
                    Totalw = DspList.Where(x => x.aggregate_item != "【合計】").Count();

                    // A single remaining row, such as only the total, counts as no data: both
                    // charts are hidden, the grid is emptied, and the header is not rebuilt.
                    if (DspList.Count == 1)
                    {
                        GraphCircleVisibility = Visibility.Collapsed.ToString();
                        GraphColumnVisibility = Visibility.Collapsed.ToString();
                        DspList = new List<PurchaseBasesByItemSummaryReportCondition>();
                        Totalw = 0;
                        // メッセージ表示
                        PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                        return;
                    }

                    // The chart type follows graph_type_circle at the time the result arrives, not
                    // at the time the search started.
                    if (_condition.graph_type_circle == true)
                    {
                        GraphCircleVisibility = Visibility.Visible.ToString();
                        GraphColumnVisibility = Visibility.Collapsed.ToString();
                        // The pie takes the first 15 rows in response order, leaving out the total
                        // and "その他".
                        List<PurchaseBasesByItemSummaryReportCondition> graphData = ResultList.Where(x => x.aggregate_item != "【合計】" && x.aggregate_item != "その他").ToList().Take(15).ToList();
                        // The Select has a side effect that ToList forces: null labels become "".
                        // The rows are the same objects as in ResultList and DspList, so the grid
                        // sees the change as well.
                        graphData.Where(x => x.aggregate_item == null).Select(x => x.aggregate_item = "").ToList();
                        PurchaseBasesByItemSummaryReportCondition other = ResultList.Where(x => x.aggregate_item == "その他").FirstOrDefault();
                        // The "その他" row goes last so the pie covers the remainder beyond the top
                        // 15; FirstOrDefault yields null when there is no such row.
                        graphData.Add(other);
                        GraphData = graphData;
                        RaisePropertyChanged("SetDspList");

                    }
                    else
                    {
                        GraphCircleVisibility = Visibility.Collapsed.ToString();
                        GraphColumnVisibility = Visibility.Visible.ToString();
                        // The bar chart drops only the total, so a "その他" row inside the first 15
                        // is plotted like any item.
                        GraphData = ResultList.Where(x => x.aggregate_item != "【合計】").ToList().Take(15).ToList();
                    }

                }
                else
                {
                    // Reached when deserialization yields null or an empty list; the header is not
                    // rebuilt.
                    Totalw = 0;
                    // メッセージ表示
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }
            }
            // Runs only after rows were displayed, so the print header always matches the last
            // displayed search.
            SetReportHeader();
        }
        #region 印刷する

        /// <summary>
        /// レポートヘッダー設定
        /// </summary>
        private void SetReportHeader()
        {
            // 企業情報
            DateTime dateFrom;
            DateTime dateTo;
            // A value that does not parse leaves DateTime.MinValue, which prints as "0001/01".
            DateTime.TryParse(_condition.target_ym_from.ToString(), out dateFrom);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out dateTo);
            m_login_users login_users = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // &R moves the text into the right header section, and the newline places it on a line
            // below the sheet name.
            _report_header = "&R" + Environment.NewLine;
            // The result reads like "期間:yyyy/MM ～ yyyy/MM 集計値:仕入 集計項目:" followed by the combo
            // label.
            _report_header = _report_header + "期間:" + dateFrom.ToString("yyyy/MM") + " ～ " + dateTo.ToString("yyyy/MM");
            _report_header = _report_header + " 集計値:";
            // Any aggregate_unit value other than the two cases adds nothing after "集計値:".
            switch (this._condition.aggregate_unit)
            {
                case enum_aggregate_unit.Purchase:
                    {
                        _report_header = _report_header + PeldeRel.Enums.EnumDisplayName.GetName(enum_aggregate_unit.Purchase);
                        break;
                    }
                case enum_aggregate_unit.GrossProfit:
                    {
                        _report_header = _report_header + PeldeRel.Enums.EnumDisplayName.GetName(enum_aggregate_unit.GrossProfit);
                        break;
                    }
            }
            // The label is found by key, so item 1 shows the system-setting name. A null
            // h_aggregate_item gives "", matches nothing, and FirstOrDefault returns a pair whose
            // Value is null, so nothing is appended.
            var aggregateItems = ((IDictionary<string, string>)AggregateUnitItemList).Where(x => x.Key.Equals(this._condition.h_aggregate_item.ToString()));
            _report_header = _report_header + " 集計項目:" + aggregateItems.FirstOrDefault().Value;
        }
        #endregion
    }
}
