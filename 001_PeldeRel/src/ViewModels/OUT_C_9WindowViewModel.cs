/*
 * A WPF view model for a search-and-export screen over C9 rows, which combine sales, cost and
 * gross profit. Rows are filtered by a sales date range, a management code and a customer.
 * `LoadedCommand` fills in the defaults once and starts `SearchCommand`. `SearchAsync` checks the
 * condition, passes it to `C9Service`, copies the rows into `SearchResults` and sets `Total`.
 * `Export` hands the bound grid, `Condition.ToString()` and three cell callbacks to
 * `ExportToExcel`, which format columns and the summary row. The two summary calculators at the
 * end compute total rates for the grid from record totals. The condition has a locked mode: when
 * `FilteredList` holds entries, the date and customer fields are not reset, not validated and not
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Properties;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;
using Infragistics.Windows.Editors;
using System.Windows.Media;
using Infragistics.Windows.Controls;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Holds the search condition, the search results and the commands for one screen. The private
    /// `init` flag makes the first-load defaults apply only once.
    /// </summary>
    public class OUT_C_9WindowViewModel : ViewModelBase
    {
        #region Condition

        /// <summary>
        /// The search condition. It is bound to the input fields and turned into request parameters
        /// (`ToDictionary`, `SortOrder`) and into export header text (`ToString`).
        /// </summary>
        public class vi : ConditionBase
        {
            #region プロパティ

            /// <summary>
            /// `Item1` is the label shown in `ToString`, and `Item2` is the key that `SortOrder`
            /// returns. The first entry is the default that `Clear` and `LoadedCommand` select.
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } =
                new List<Tuple<string, string>>
                {
                                new Tuple<string, string>("案件No", "project_code"),
                                new Tuple<string, string>("得意先", "supplier_cd"),
                };

            private string _ProjectManageCode = "";  // 管理番号
            private int? _SupplierId = null;
            private string _SupplierCode = "";  // 得意先Cd
            private string _SupplierName = "";  // 得意先名
            private DateTime? _From;  // 売上日 From
            private DateTime? _To;  // 売上日 To
            private Tuple<string, string> _Sort;  // ソート条件
            private bool _IsDesc;  // 降順(true), 昇順(false)、初期表示は"false"

            /// <summary>
            /// When this list is non-empty, `CanChangeCondition` becomes false. The condition is
            /// then sent only as an "in:" list built from the ids in this list.
            /// </summary>
            public List<(int? SupplierId, string SupplierName)> FilteredList { get; set; } =
                new List<(int? SupplierId, string SupplierName)>();

            /// <summary>
            /// A null list and an empty list both count as unlocked.
            /// </summary>
            public bool CanChangeCondition
            {
                get
                {
                    return FilteredList == null || !FilteredList.Any();
                }
            }

            // 管理番号
            public string ProjectManageCode
            {
                get => _ProjectManageCode;
                set
                {
                    if (_ProjectManageCode == value)
                        return;
                    _ProjectManageCode = value;
                    RaisePropertyChanged();
                }
            }

            // 得意先Id
            public int? SupplierId
            {
                get => _SupplierId;
                set
                {
                    if (_SupplierId == value)
                        return;
                    _SupplierId = value;
                    RaisePropertyChanged();
                }
            }

            // 得意先コード
            public string SupplierCode
            {
                get => _SupplierCode;
                set
                {
                    if (_SupplierCode == value)
                        return;
                    _SupplierCode = value;
                    RaisePropertyChanged();
                }
            }

            // 得意先名
            public string SupplierName
            {
                get => _SupplierName;
                set
                {
                    if (_SupplierName == value)
                        return;
                    _SupplierName = value;
                    RaisePropertyChanged();
                }
            }

            // 売上日 From
            public DateTime? From
            {
                get => _From;
                set
                {
                    if (_From == value)
                        return;
                    _From = value;
                    RaisePropertyChanged();
                }
            }

            // 売上日 To
            public DateTime? To
            {
                get => _To;
                set
                {
                    if (_To == value)
                        return;
                    _To = value;
                    RaisePropertyChanged();
                }
            }

            // ソート条件
            public Tuple<string, string> Sort
            {
                get => _Sort;
                set
                {
                    if (_Sort == value)
                        return;
                    _Sort = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 降順(true), 昇順(false)、初期表示は"false"
            /// </summary>
            public bool IsDesc
            {
                get => _IsDesc;
                set
                {
                    if (_IsDesc == value)
                        return;
                    _IsDesc = value;
                    RaisePropertyChanged();
                }
            }

            // 降順か？ 降順:"-" 昇順:""
            public string SortDirection
            {
                // The "-" prefix is joined to the sort key in `SortOrder`, so descending order on
                // "project_code" becomes "-project_code".
                get
                {
                    return IsDesc ? "-" : "";
                }
            }

            #endregion
            #region メソッド

            /// <summary>
            /// Resets the sort order in every mode. The date range and customer fields are reset
            /// only when the condition is unlocked, so a locked condition keeps its values.
            /// </summary>
            public void Clear()
            {
                IsDesc = false;
                if (CanChangeCondition)
                {
                    // The range is the whole current month. In a 31-day month, `From` is the 1st
                    // and `To` is the 31st, because `AddMonths(1)` gives the 1st of next month and
                    // `AddDays(-1)` steps back one day.
                    From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    To = From.Value.AddMonths(1).AddDays(-1);
                    // These are set to null, not "", so `ToString` skips the management code after
                    // a clear. `ToDictionary` skips it for both null and "".
                    ProjectManageCode = null;
                    SupplierId = null;
                    SupplierCode = null;
                    SupplierName = null;
                }

                Sort = SortItems[0];

            }

            /// <summary>
            /// There are two modes. A locked condition returns a single "t_project_base_id" entry,
            /// and no date or customer keys are sent. An unlocked condition always has both date
            /// keys and adds the optional filters only when they hold values.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                if (!CanChangeCondition)
                {
                    // The value is "in:" followed by a comma-joined list of the non-null
                    // `SupplierId` values in `FilteredList`. Ids 3 and 8 give "in:3,8". If no
                    // entry has a value, the result is just "in:".
                    var rtnDic = new Dictionary<string, string>();

                    // 案件ID
                    rtnDic.Add("t_project_base_id",
                        "in:" +
                        string.Join(",",
                            FilteredList
                                .Where(w => w.SupplierId.HasValue)
                                .Select(s => s.SupplierId.ToString())));
                    return rtnDic;
                }

                // Each date key is present even when its date is missing; its value is then "". A
                // set date becomes an operator prefix plus the ISO date, such as "gte:" followed
                // by yyyy-MM-dd.
                var dic = new Dictionary<string, string>();

                // 売上日 From
                // 売上日 To
                dic.Add("sales_date_from", From.HasValue ? "gte:" + $"{From:yyyy-MM-dd}" : "");
                dic.Add("sales_date_to", To.HasValue ? "lte:" + $"{To:yyyy-MM-dd}" : "");

                if (!string.IsNullOrEmpty(ProjectManageCode))
                {
                    // A code "A12" is sent as "ps:A12".
                    dic.Add("project_manage_code", "ps:" + ProjectManageCode);
                }
                // 得意先
                if (SupplierId.HasValue)
                {
                    // Filtering is by id only, so `SupplierCode` and `SupplierName` are not sent.
                    // An id of 12 gives "eq:12".
                    dic.Add("m_supplier_id", string.Format("eq:{0}", SupplierId));
                }

                return dic;
            }

            /// <summary>
            /// Builds the text that `Export` passes to `ExportToExcel`. It starts with "&amp;R" and
            /// a line break, then adds a space-separated part for each condition that is set.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("&R" + Environment.NewLine);

                // 管理番号
                if (ProjectManageCode != null)
                {
                    // Any non-null code is printed, including "".
                    sb.Append(" 管理番号: " + ProjectManageCode);
                }

                // 売上日 From
                // 売上日 To
                if (From.HasValue || To.HasValue)
                {
                    // If only one end is set, the other side of ～ is printed empty.
                    sb.Append($" 売上日: {From:yyyy/MM/dd} ～ {To:yyyy/MM/dd}");
                }

                // 得意先
                if (SupplierId.HasValue)
                {
                    // Whether this prints depends on `SupplierId`, but it prints `SupplierName`,
                    // so a set id with a null name shows an empty name.
                    sb.Append(" 得意先: " + SupplierName);
                }

                // ソート条件
                if (Sort != null)
                {
                    sb.Append(" ソート: " + Sort.Item1 + " ");
                    sb.Append(IsDesc ? "降順" : "昇順");
                }

                return sb.ToString();

            }

            /// <summary>
            /// Returns the sort key with the direction prefix, for example "supplier_cd" or
            /// "-supplier_cd". With no sort, or a sort whose key is empty, it returns "" whatever
            /// `IsDesc` is.
            /// </summary>
            public override string SortOrder()
            {
                // 指定なし
                if (string.IsNullOrEmpty(Sort?.Item2))
                {
                    return "";
                }
                
                return SortDirection + Sort.Item2;
            }

            #endregion
        }
        #endregion

        #region プロパティ

        public Service.C9Service Service { get; set; } = new Service.C9Service();

        private string ExportFileName
        {
            get
            {
                return "案件売上原価一覧表";
            }
        }

        private string ExceptionName
        {
            get
            {
                return "C-9案件売上原価一覧表";
            }
        }

        /// <summary>
        /// The grid column index of the summary row's label cell. `OnSummaryCellExporting` borders
        /// the cells to its left (indexes 0 to 3), and `OnSummaryCellExported` writes the 【合計】
        /// label into it.
        /// </summary>
        private int SummaryCurrentIndex
        {
            get
            {
                return 4;
            }
        }
        // 表示テキスト
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件", "クリア");

        // 検索結果
        public ObservableCollection<C9> SearchResults { get; set; } = new ObservableCollection<C9>();

        public vi Condition { get; set; } = new vi();


        #endregion

        #region 初期化処理
        /// <summary>
        /// True until `LoadedCommand` has run its first-load setup once.
        /// </summary>
        private bool init = true;
        public override void Initialize()
        {
            base.Initialize();
            IsBusy = false;
        }
        #endregion

        #region Command

        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // If the view model is busy, the command returns with `init` still true, so a
                // later Loaded event can still do the setup. In locked mode, the dates are
                // cleared, which also lets `ConditionValidation` pass. `init` is cleared right
                // after `Execute` returns, not after the search finishes.
                return this._loadedCommand ?? (this._loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                        return;
                    if (init)
                    {
                        if (Condition.CanChangeCondition)
                        {
                            Condition.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            Condition.To = Condition.From.Value.AddMonths(1).AddDays(-1);
                        }
                        else
                        {
                            Condition.From = null;
                            Condition.To = null;
                        }
                        Condition.Sort = Condition.SortItems[0];
                        SearchCommand.Execute();
                        init = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Sets Excel number formats by exported column index. Columns 5, 6 and 8 use thousands
        /// separators: 1234567 becomes 1,234,567. Columns 7 and 9 show fractions as percentages
        /// with two decimals: 0.1234 becomes 12.34%. All other columns keep the grid's format.
        /// </summary>
        private void OnCellExporting(CellExportingEventArgs e)
        {
            var currentIndex = e.CurrentColumnIndex;
            switch (currentIndex)
            {
                case 5:
                case 6:
                case 8:
                    e.FormatSettings.FormatString = "#,##0";
                    break;
                case 7:
                case 9:
                    e.FormatSettings.FormatString = "#,##0.00%";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs only while the summary cell at `SummaryCurrentIndex` is exported. For that row, it
        /// puts thin black borders on all four sides of worksheet cells 0 to 3. Cell 0 also gets
        /// shrink-to-fit so its content fits the column width.
        /// </summary>
        private void OnSummaryCellExporting(SummaryCellExportingEventArgs e)
        {
            var currentIndex = e.CurrentColumnIndex;
            if (currentIndex == this.SummaryCurrentIndex)
            {
                var colIndex = new List<int>();
                for (int i = 0; i < this.SummaryCurrentIndex; i++)
                {
                    colIndex.Add(i);
                }

                colIndex.ForEach(i =>
                {
                    var gridCellStyle = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                    if (i == 0)
                    {
                        gridCellStyle.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;
                    }
                    gridCellStyle.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                    gridCellStyle.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    gridCellStyle.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                    gridCellStyle.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    gridCellStyle.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                    gridCellStyle.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    gridCellStyle.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                    gridCellStyle.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                });
            }

        }

        /// <summary>
        /// Right-aligns every summary cell. The cell at index 4 then has its value overwritten with
        /// the 【合計】 label after the grid writes it.
        /// </summary>
        private void OnSummaryCellExported(SummaryCellExportedEventArgs e)
        {
            var gridCellStyle = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
            gridCellStyle.CellFormat.Alignment = HorizontalCellAlignment.Right;

            if (e.CurrentColumnIndex == this.SummaryCurrentIndex)
            {
                gridCellStyle.Value = "【合計】";
            }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns>入力チェックの結果</returns>
        private List<string> ConditionValidation()
        {
            // An empty list means the condition is valid. In locked mode, no date checks are made.
            var result = new List<string>();
            if (Condition.CanChangeCondition)
            {
                // 売上日 From
                // 売上日 To 
                // どちらも入力されていない
                if (!Condition.From.HasValue && !Condition.To.HasValue)
                {
                    result.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "売上日"));
                }

                // 売上日 From
                // 売上日 To 
                // どちらも入力されている
                if (Condition.From.HasValue && Condition.To.HasValue)
                {
                    // A range where `From` equals `To` (a single day) is accepted. Only `From`
                    // later than `To` is rejected.
                    if (Condition.From.Value > Condition.To.Value)
                    {
                        result.Add(ShowMessage.GetErrorMessage(MessageError.E0091, "売上日"));
                    }
                }
            }

            return result;
        }


        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // Results and conditions are cleared only when the `DialogResult` on the model is Yes.
            // In locked mode, `Condition.Clear` keeps the dates and customer.
            base.ClearClickAsync(model);

            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition.Clear();
                SearchResults.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }

        }

        #region SearchCommand

        private ViewModelCommand _SearchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The async lambda lets a search start from a command without blocking the
                    // caller.
                    _SearchCommand = new ViewModelCommand(async () => await this.SearchAsync());
                }

                return _SearchCommand;
            }
        }

        public async Task SearchAsync()
        {
            // The log entry is written before validation, so rejected searches are logged too. A
            // failed validation returns before `IsBusy` is set and leaves the previous results in
            // place.
            AddOperationLog("OUT_C_9", "Search", FormTitle + "検索");
            //入力チェック
            var validateResult = ConditionValidation();
            if (validateResult.Count > 0)
            {
                ShowMessage.ShowMessages(validateResult);
                return;
            }

            try
            {
                IsBusy = true;

                //APIリクエスト
                var response = await Service.SearchAsync(Condition);
                //APIレスポンス処理
                if (response.Status != SearchApiResponse<C9>.ResponseStatus.Ok)
                {
                    // A non-Ok status returns here, so the previous `SearchResults` and `Total`
                    // stay unchanged.
                    ShowMessage.ShowMessages(
                        new List<string>() { ShowMessage.GetErrorMessage(MessageError.E0033, "検索") });
                    return;
                }

                //エラー時
                if (response.ErrorCode != null)
                {
                    // An error code with an Ok status only shows the message. The results are
                    // still replaced below.
                    ShowMessage.ShowMessages(new List<string>() { response.ErrorMessage });
                }

                //データクリア
                SearchResults.Clear();

                //レスポンスの結果をリストに反映
                SearchResults.AddRange(response.Results);

                //Excel出力ボタンの活性状態を更新
                ExportCommand.RaiseCanExecuteChanged();

                //検索結果：
                Total = SearchResults.Count.ToString();

                //検索結果が0件の場合
                if (!SearchResults.Any())
                {
                    // The grid is already cleared and `Total` is "0" at this point. The message
                    // only reports the empty result.
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

            }
            catch (Exception)
            {
                // Any exception from the service call or the result handling ends up here. The
                // `finally` block resets `IsBusy` on every path, including the early returns
                // above.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().Name + ExceptionName + "検索処理失敗");
                return;
            }

            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        #region  ExportCommand

        /// <summary>
        /// CanExecute
        /// </summary>
        public bool CanExport()
        {
            // Always true, so the export button stays enabled. An empty result set is caught
            // inside `Export` instead.
            return true;
        }

        /// <summary>
        /// Updates only the sort direction held by the condition. No search is started here.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            Condition.IsDesc = value;
        }

        private ListenerCommand<XamDataGrid> _ExportCommand;

        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // The command's parameter is the `XamDataGrid` to export, so the view must
                    // pass the grid itself.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }


        /// <summary>
        /// The grid's own layout, values and summaries are what get exported, together with the
        /// condition text and the three formatting callbacks. Failures are logged without showing a
        /// message, and `IsBusy` is always reset.
        /// </summary>
        public void Export(XamDataGrid parameter)
        {
            var fileName = this.ExportFileName;
            this.AddOperationLog("OUT_C_9", "Export", fileName + "Excel出力");
            if (!this.SearchResults.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            try
            {
                IsBusy = true;
                this.ExportToExcel(
                parameter,
                fileName,
                this.Condition.ToString(),
                OnCellExporting: OnCellExporting,
                OnSummaryCellExporting: OnSummaryCellExporting,
                OnSummaryCellExported: OnSummaryCellExported
                );
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Computes the total cost rate as summed cost divided by summed sales, not as an average of
    /// the row rates. For rows with sales 1000 and cost 700, and sales 3000 and cost 2400, the rate
    /// is 3100 / 4000 = 0.775, shown as 77.50%.
    /// </summary>
    public class C9SummaryCostRateCalculator : SummaryCalculator
    {
        public override string Description
        {
            get
            {
                return "C9SummaryCostRateCalculator  ";
            }
        }
        public override string Name
        {
            get
            {
                return "C9SummaryCostRateCalculator  ";
            }
        }

        // 集計
        private long sales = 0;
        private long cost = 0;
        /// <summary>
        /// The cell value passed in is ignored. The amounts come from the row's C9 item, and a
        /// record whose item is not a C9 adds 0.
        /// </summary>
        public override void Aggregate(object dataValue, SummaryResult summaryResult, Infragistics.Windows.DataPresenter.Record record)
        {
            var data = ((DataRecord)record).DataItem as C9;
            this.cost += data?.CostTotalAmount ?? 0;
            this.sales += data?.SalesTotalAmount ?? 0;

        }

        // クリア
        public override void BeginCalculation(SummaryResult summaryResult)
        {
            // Both totals are zeroed at the start of each calculation, so results from an earlier
            // calculation don't add into the next one.
            this.cost = 0;
            this.sales = 0;
        }

        public override bool CanProcessDataType(Type dataType)
        {
            // Only numeric fields can host this summary.
            return Infragistics.Windows.Utilities.IsNumericType(dataType) ? true : false;
        }

        // 結果
        public override object EndCalculation(SummaryResult summaryResult)
        {
            // Zero total sales returns 0 and skips the division.
            if (this.sales == 0)
            {
                return 0;
            }
            // The division is done in decimal and rounded to four places, which is two decimals of
            // a percentage. A ratio of 0.77505 becomes 0.7751, since midpoints round away from
            // zero.
            var result = Math.Round(((decimal)this.cost / this.sales), 4, MidpointRounding.AwayFromZero);
            return (double)result;
        }

        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            // P2 multiplies by 100 and shows two decimals with the current culture's percent sign,
            // so 0.775 shows as 77.50%.
            return string.Format("{0:P2}", summaryResultValue);
        }

    }

    /// <summary>
    /// Computes the total gross profit rate, using the same summing and rounding as the cost rate
    /// calculator. Sales of 4000 with gross profit of 900 give 0.225, shown as 22.50%.
    /// </summary>
    public class C9SummaryGrossProfitRate : SummaryCalculator
    {
        public override string Description
        {
            get
            {
                return "C9SummaryGrossProfitRate  ";
            }
        }
        public override string Name
        {
            get
            {
                return "C9SummaryGrossProfitRate  ";
            }
        }

        // 集計
        private long sales = 0;
        private long grossProfit = 0;
        public override void Aggregate(object dataValue, SummaryResult summaryResult, Infragistics.Windows.DataPresenter.Record record)
        {
            // As in the cost rate calculator, the cell value is unused and a non-C9 item adds 0 to
            // both totals.
            var data = ((DataRecord)record).DataItem as C9;
            this.grossProfit += data?.GrossProfitAmount ?? 0;
            this.sales += data?.SalesTotalAmount ?? 0;

        }

        // クリア
        public override void BeginCalculation(SummaryResult summaryResult)
        {
            this.grossProfit = 0;
            this.sales = 0;
        }

        public override bool CanProcessDataType(Type dataType)
        {
            return Infragistics.Windows.Utilities.IsNumericType(dataType) ? true : false;
        }

        // 結果
        public override object EndCalculation(SummaryResult summaryResult)
        {
            // Zero total sales returns 0, so the division below is never by zero.
            if (this.sales == 0)
            {
                return 0;
            }
            var result = Math.Round(((decimal)this.grossProfit / this.sales), 4, MidpointRounding.AwayFromZero);
            return (double)result;
        }

        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            return string.Format("{0:P2}", summaryResultValue);
        }

    }
}
