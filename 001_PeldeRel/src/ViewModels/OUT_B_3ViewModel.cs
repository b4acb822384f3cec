/*
 * Drives the project order cost list screen: it searches by conditions, shows the rows and exports
 * the grid to Excel. On the first Loaded event it resets the conditions and runs one search.
 * SearchAsync validates the order-date range, asks ProjectBaseServices for the rows and replaces
 * Items with them. Export writes the bound grid through the base class's ExportToExcel, with
 * number formats and summary-row borders. The nested condition class vr holds the filters and
 * turns them into request key-value pairs, a sort parameter and the Excel header text. When
 * vr.FilteredItems is non-empty, the date, code and supplier filters are ignored and left
 * unchanged.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// B-3「案件受注原価一覧表」のビューモデルクラスです。
    /// </summary>
    public class OUT_B_3ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面ID <see cref="WindowTitleId"/>
        /// 画面名 <see cref="WindowTitle"/>
        /// </summary>
        public const string WindowTitleId = "B-3";
        /// <summary>
        /// Also used by Export as the function name passed to ExportToExcel and in the operation
        /// log text.
        /// </summary>
        public const string WindowTitle = "案件受注原価一覧表";

        /// <summary>
        /// Loadedコマンド。
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// Searchコマンド。
        /// </summary>
        private ViewModelCommand _SearchCommand;

        /// <summary>
        /// Exportコマンド。
        /// </summary>
        private ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid> _ExportCommand;

        /// <summary>
        /// クリアボタンメッセージ
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件", "クリア");

        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        public ProjectBaseServices Service { get; private set; } = new ProjectBaseServices();

        /// <summary>
        /// B-3案件受注原価一覧表画面出力用Items
        /// </summary>
        public ObservableCollection<ProjectB3> Items { get; set; } = new ObservableCollection<ProjectB3>();

        /// <summary>
        /// Lets LoadedCommand run the first search only once per instance; it stays true if Loaded
        /// arrives while busy, so a later Loaded still runs it.
        /// </summary>
        private bool init = true;

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public override void Initialize()
        {
            // Runs the base set-up before resetting conditions, so Condition starts with the
            // current-month date range and the default sort.
            base.Initialize();

            Condition.Clear();
            // Makes sure a new screen is not left in the busy state.
            IsBusy = false;
        }

        #region Screen Events

        /// <summary>
        /// Gets the loaded command.
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
        {
            // Skips while a search or export is running; init is left untouched so the first
            // search can still run on a later Loaded.
            if (IsBusy) return;
            if (init)
            {
                // Sets the default conditions (current month, first sort item, ascending) before
                // the automatic search validates them.
                Condition.Clear();
                SearchCommand.Execute();
                // Cleared after the search is started, not after it finishes, because the
                // command's async handler returns to Execute at its first await.
                init = false;
            }
        }));

        /// <summary>
        /// クリアボタン押下時の処理.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);

            // Only a Yes answer in the base confirmation dialog clears anything; any other answer
            // leaves conditions and results as they are.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Clear keeps the filter fields if FilteredItems is non-empty; only the sort is
                // reset then.
                Condition.Clear();
                Items.Clear();
                // Makes bound export controls query CanExport again after the list is emptied.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Screen Events

        /// <summary>
        /// Searchコマンドのハンドラです。
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The async lambda lets the command start SearchAsync without blocking the UI
                    // thread; exceptions are handled inside SearchAsync.
                    _SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();
                    });
                }
                return _SearchCommand;
            }
        }

        public async Task SearchAsync()
        {
            // Logged before validation, so searches rejected by the condition check are recorded
            // too.
            AddOperationLog("OUT_B_3", "Search", $"{FormTitle}検索");

            //条件チェック
            var messages = ConditionValidation();
            // Any validation message stops the search before IsBusy is set or the service is
            // called, so the current Items stay on screen.
            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            
            try
            {
                IsBusy = true;
                // The whole Condition object is handed to the service; the UI shows busy until the
                // finally block resets it.
                var apiResponse = await Service.SearchProjectB3Async(Condition);

                // A non-Ok status shows a generic search-failure message and returns without
                // touching Items; finally still clears IsBusy.
                if (apiResponse.Status != SearchApiResponse<ProjectB3>.ResponseStatus.Ok)
                {
                    var messageList = new List<string>();
                    messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(messageList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                // A non-null ErrorCode shows the server's message but does not return, so whatever
                // Results came back are still loaded below.
                if (apiResponse.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(
                        new List<string>() { apiResponse.ErrorMessage },
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1
                        );
                }

                // Clears before adding so the list is replaced, not appended to, on each search.
                Items.Clear();
                Items.AddRange(apiResponse.Results);

                // Makes bound export controls query CanExport again now that Items has changed.
                ExportCommand.RaiseCanExecuteChanged();

                // Total is the row count as text, for example 25 rows gives "25".
                Total = $"{Items.Count}";

                // The empty-result message comes after Items is cleared, so the grid is already
                // blank when it shows.
                if (!Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception from the service or the list update ends here with a generic
                // message; Items may be partly updated.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);

                // nlogログ
                Logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}B-3案件受注原価一覧表検索処理失敗");
            }
            finally
            {
                // Runs on every path, including the early return for a non-Ok status.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Exportコマンドのハンドラです。
        /// </summary>
        public ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid> ExportCommand 
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Export receives the XamDataGrid passed as the command parameter from the
                    // view; CanExport gates it.
                    _ExportCommand = new ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can export.
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            // Always allows export; the empty-list check is done inside Export, which shows a
            // message instead of disabling the command.
            return true;
        }

        /// <summary>
        /// Exports the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Export(Infragistics.Windows.DataPresenter.XamDataGrid parameter)
        {
            // 画面用タイトル
            var title = WindowTitle;

            // Logged before the empty check, so attempts with no data are recorded as well.
            AddOperationLog("OUT_B_3", "Export", $"{title}Excel出力");

            try
            {
                // Returns inside the try, so the finally block still runs and resets IsBusy.
                if (!Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                var PropetyNames = parameter.FieldLayouts[0].FieldItems.Select(s => s.Name).ToList();

                IsBusy = true;
                // The header comes from vr.ToString, whose leading "&R" is the Excel header code
                // for the right-hand section.
                ExportToExcel(parameter,
                    functionName: title,
                    header: Condition.ToString(),
                    OnCellExporting: e =>
                    {
                        var propertyName = e.Field.Name;
                        // Only these two rate fields use a percent format, for example 0.1234 is
                        // shown as 12.34%.
                        if (propertyName == "CostRate" || propertyName == "GrossProfitRate")
                        {
                            e.FormatSettings.FormatString = "0.00%";
                        }
                        else
                        {
                            // Every other field gets a thousands separator with no decimals, for
                            // example 1234567.8 is shown as 1,234,568.
                            e.FormatSettings.FormatString = "#,##0";
                        }
                    },
                    OnSummaryCellExporting: e =>
                    {
                        // Runs only for the first summary of the collection, so the borders for a
                        // summary row are drawn once, not once per summary.
                        if (object.ReferenceEquals(e.Summary.ParentCollection[0], e.Summary))
                        {
                            // Names of the fields that have a summary; these cells are styled by
                            // the exporter and skipped below.
                            var summaryPropertyNames = e.Summary.ParentCollection.Select(s => s.SourceField.Name).ToList();

                            // Uses each field's index in the first field layout as its worksheet
                            // column index on the current summary row.
                            for (int i = 0; i < parameter.FieldLayouts[0].FieldItems.Count; i++)
                            {
                                var publicColumnName = parameter.FieldLayouts[0].FieldItems[i].Name;

                                // Only columns without a summary get borders, so the summary row
                                // has a continuous grid.
                                if (!summaryPropertyNames.Contains(publicColumnName))
                                {
                                    // The cell in the summary row being written, at column i.
                                    var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];

                                    // 罫線を常時黒色に
                                    cell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                                    // Thin black borders on all four sides, set with an explicit
                                    // color rather than a default one.
                                    cell.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    cell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                                    cell.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    cell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                                    cell.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    cell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                                    cell.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                }
                            }
                        }
                    },
                    OnSummaryCellExported: e =>
                    {
                        //右寄せ
                        e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].CellFormat.Alignment = HorizontalCellAlignment.Right ;
                    }
                    );
            }
            catch (Exception ex)
            {
                // Export failures are only logged; no message is shown to the user.
                Logger.Error(ex);
            }
            finally
            {
                // Runs on every path, including the early return for an empty list.
                IsBusy = false;
            }

        }

        /// <summary>
        /// Conditionでソート切り替え時に呼ばれる.
        /// </summary>
        /// <param name="value"></param>
        /// <remarks>
        /// Conditionオブジェクト内でソート画面コンポーネント(ComboBoxForDictionary、IsAsc)の直接更新をViewModelにしてほしくない.
        /// 待機画面->ソート切り替え->待機画面->ソート決定というパターンになるので.
        /// </remarks>
        public void OnSortChanged(bool value)
        {
            // Only the direction flag is set here; the sort column itself stays as it is.
            Condition.IsDesc = value;
        }

        /// <summary>
        /// 検索条件のチェック
        /// </summary>
        /// <returns></returns>
        private List<string> ConditionValidation()
        {
            // An empty list means the conditions are valid; SearchAsync treats any entry as a
            // failure.
            List<string> messages = new List<string>();

            // With FilteredItems set, the dates are not sent in the request, so they are not
            // checked.
            if (Condition.CanChangeCondition)
            {
                //　受注日（空白NG ※受注日のFrom、Toが両方空であればNG）
                if (!Condition.OrderDateFrom.HasValue && !Condition.OrderDateTo.HasValue)
                {
                    // Only the case where both dates are empty is rejected; a one-sided range
                    // passes.
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "受注日"));
                }
                // ＦＲＯＭがＴＯより大きい日付はエラー
                else if (Condition.OrderDateFrom.HasValue && Condition.OrderDateTo.HasValue)
                {
                    // Checked only when both ends are given, for example a from date of the 20th
                    // and a to date of the 10th of the same month fails.
                    if (Condition.OrderDateFrom.Value > Condition.OrderDateTo.Value)
                    {
                        messages.Add(ShowMessage.GetErrorMessage(MessageError.E0091, "受注日"));
                    }
                }
            }

            return messages;
        }

        #region Condition
        /// <summary>
        /// The single condition object read by the search, validation and export header; the setter
        /// lets it be replaced as a whole.
        /// </summary>
        public vr Condition { get; set; } = new vr();
        /// <summary>B-3案件受注原価一覧表画面表示検索条件クラス
        /// </summary>
        public class vr : ConditionBase
        {
            /// <summary>管理番号</summary>
            private string _ProjectManageCode;

            /// <summary>
            /// 条件変更可能かどうか.
            /// </summary>
            public bool CanChangeCondition
            {
                get
                {
                    // True when FilteredItems is null or empty; the default empty list makes it
                    // true until items are added.
                    return (FilteredItems == null || !FilteredItems.Any());
                }
            }

            /// <summary>
            /// Gets or sets the project manage code.
            /// </summary>
            /// <value>
            /// The project manage code.
            /// </value>
            public string ProjectManageCode
            {
                get { return _ProjectManageCode; }
                set
                {
                    // The equality check stops PropertyChanged from firing when the same value is
                    // set again; the other setters follow the same pattern.
                    if (_ProjectManageCode == value)
                        return;
                    _ProjectManageCode = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>受注日(from)</summary>
            private DateTime? _OrderDateFrom;

            /// <summary>
            /// Gets or sets the OrderDateFrom.
            /// </summary>
            /// <value>
            /// The order date from.
            /// </value>
            public DateTime? OrderDateFrom
            {
                get { return _OrderDateFrom; }
                set
                {
                    if (_OrderDateFrom == value)
                        return;
                    _OrderDateFrom = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>受注日(to)</summary>
            private DateTime? _OrderDateTo;

            /// <summary>
            /// Gets or sets the OrderDateTo.
            /// </summary>
            /// <value>
            /// The order date to.
            /// </value>
            public DateTime? OrderDateTo
            {
                get { return _OrderDateTo; }
                set
                {
                    if (_OrderDateTo == value)
                        return;
                    _OrderDateTo = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 取引先Id
            /// </summary>
            private int? _SupplierId;

            /// <summary>
            /// 取引先
            /// </summary>
            private string _SupplierCode;

            /// <summary>
            /// 取引先名
            /// </summary>
            private string _SupplierName;

            /// <summary>
            /// Gets or sets the SupplierId.
            /// </summary>
            /// <value>
            /// The supplier id.
            /// </value>
            public int? SupplierId
            {
                get { return _SupplierId; }
                set
                {
                    if (_SupplierId == value)
                        return;
                    _SupplierId = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Gets or sets the SupplierCode.
            /// </summary>
            /// <value>
            /// The supplier code.
            /// </value>
            public string SupplierCode
            {
                get { return _SupplierCode; }
                set
                {
                    if (_SupplierCode == value)
                        return;
                    _SupplierCode = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Gets or sets the name of the supplier.
            /// </summary>
            /// <value>
            /// The name of the supplier.
            /// </value>
            public string SupplierName
            {
                get { return _SupplierName; }
                set
                {
                    if (_SupplierName == value)
                        return;
                    _SupplierName = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Each entry holds a nullable id and a string; ToDictionary uses only the id, and
            /// entries with a null id are dropped there.
            /// </summary>
            public List<(int?, string)> FilteredItems { get; set; } = new List<(int?, string)>();

            /// <summary>
            /// 昇順・降順
            /// </summary>
            public string SortDirection
            {
                // A leading minus in the sort parameter means descending; ascending adds nothing.
                get { return (IsDesc) ? "-" : ""; }
            }

            /// <summary>
            /// Soretが設定されている場合は、並び順のパラメータ文字列を返す。
            /// </summary>
            /// <returns>
            /// 並び順のパラメータ文字列（例："-project_code"）
            /// </returns>
            public override string SortOrder()
            {
                // For example Sort ("案件No", "project_code") with IsDesc true gives
                // "-project_code"; a null Sort or an empty column name gives an empty string.
                return (!string.IsNullOrEmpty(Sort?.Item2))
                    ? SortDirection + Sort.Item2
                    : string.Empty;
            }

            /// <summary>
            /// ソート項目のプロパティ
            /// </summary>
            public List<Tuple<string,string>> SortItems { get; set; } = new List<Tuple<string, string>>() {Tuple.Create("案件No","project_code"), Tuple.Create("得意先", "supplier_cd") };

            /// <summary>
            /// ソート項目
            /// </summary>
            private Tuple<string, string> _Sort;

            /// <summary>
            /// 昇順・降順
            /// </summary>
            private bool _IsDesc;

            /// <summary>ソート項目</summary>
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    // Tuple is a class, so this compares references: a new tuple with the same
                    // contents still raises PropertyChanged.
                    if (_Sort == value)
                        return;
                    _Sort = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>昇順・降順</summary>
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    if (_IsDesc == value)
                        return;
                    _IsDesc = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 検索条件をクリアする.
            /// </summary>
            public void Clear()
            {
                // The filter fields are reset only when conditions can change; sort and direction
                // are always reset.
                if (CanChangeCondition)
                {
                    ProjectManageCode = string.Empty;
                    // The first day of the current month.
                    OrderDateFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    // For example a range starting on the 1st of February gives 1 March minus one
                    // day, the last day of February (28 or 29).
                    OrderDateTo = (OrderDateFrom.Value.AddMonths(1)).AddDays(-1);
                    SupplierId = null;
                    SupplierCode = string.Empty;
                    SupplierName = string.Empty;
                }

                // Defaults to the first sort item, project_code, ascending.
                Sort = this.SortItems[0];
                IsDesc = false;
            }

            /// <summary>
            /// Illuminate式のKey-Valueに変換する
            /// </summary>
            /// <returns></returns>
            public override Dictionary<string, string> ToDictionary()
            {
                var values = new Dictionary<string, string>();

                if( CanChangeCondition )
                {
                    if( !string.IsNullOrEmpty(ProjectManageCode) )
                    {
                        // Each value is prefixed with the display name of its condition type,
                        // which sets the comparison the server applies.
                        values.Add("project_manage_code", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + ProjectManageCode);
                    }
                    if( OrderDateFrom != null )
                    {
                        // Dates are sent as yyyy-MM-dd with greater-or-equal and less-or-equal
                        // prefixes, so both ends of the range are included.
                        values.Add("order_date_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + OrderDateFrom?.ToString("yyyy-MM-dd"));
                    }
                    if( OrderDateTo != null )
                    {
                        values.Add("order_date_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + OrderDateTo?.ToString("yyyy-MM-dd"));
                    }
                    if( SupplierId != null )
                    {
                        // Only the supplier id is sent; SupplierCode and SupplierName are not sent
                        // in the request.
                        values.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + SupplierId);
                    }
                }
                else
                {
                    // Sends only an IN list of the non-null ids, for example ids 3, null and 7
                    // give "3,7" after the prefix; if every id is null the list is empty.
                    values.Add("t_project_base_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", FilteredItems.Where(w => w.Item1 != null).Select(s => s.Item1.ToString())));
                }

                return values;
            }

            /// <summary>
            /// Excel用の出力
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {

                // "&R" puts the header text in the right section of the Excel header, and the
                // newline starts the conditions on a new line.
                var stringBuilder = new StringBuilder($"&R{Environment.NewLine}");

                if ( CanChangeCondition )
                {
                    if( ! string.IsNullOrEmpty(ProjectManageCode) )
                    {
                        stringBuilder.Append($" 管理番号: {ProjectManageCode}");
                    }
                    // Printed if either date is set; a missing end prints empty, leaving only the
                    // "～" separator on that side.
                    if (OrderDateFrom != null || OrderDateTo != null)
                    {
                        stringBuilder.Append($" 受注日: {OrderDateFrom:yyyy/MM/dd} ～ {OrderDateTo:yyyy/MM/dd}");
                    }
                    // Gated on SupplierId, as in the request, but prints SupplierName.
                    if ( SupplierId != null )
                    {
                        stringBuilder.Append($" 得意先: {SupplierName}");
                    }
                }

                // The sort is printed even when FilteredItems hides the filter fields above.
                if ( Sort != null )
                {
                    stringBuilder.Append($" ソート: {Sort.Item1} ");
                    stringBuilder.Append(IsDesc ? "降順" : "昇順");
                }

                return stringBuilder.ToString();
            }

        }

        #endregion Condition
    }
}
