/*
 * Backs a quote list screen that can search, clear and export to Excel. The non-generic subclass
 * supplies the screen code, export file name, error log text and the service call, while the
 * generic base holds the shared flow for the row type TRow. On first load the base sets the
 * quote-date range to the current month, or clears it when a fixed ID filter is present, picks the
 * first sort item and runs a search. Each search validates the condition, calls SearchListAsync,
 * refills QuoteLists in place and updates Total, with IsBusy set around the work. SearchCondition
 * turns the screen inputs into operator-prefixed filter values, a sort string and a header text
 * used by the export.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// A-4案件見積一覧表
    /// </summary>
    public class OUT_A_4WindowViewModel : OUT_A_4WindowViewModel<QuoteList>
    {
        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected override string FormCode => "OUT_A_4";

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        protected override string ExportFileName => "案件見積一覧表";

        /// <summary>
        /// 検索失敗時のログ文言
        /// </summary>
        protected override string SearchErrorLog => "A-4案件見積一覧表検索処理失敗";

        /// <summary>
        /// 見積一覧の検索
        /// </summary>
        protected override Task<SearchApiResponse<QuoteList>> SearchListAsync() => Service.SearchQuoteAsync(Condition);
    }

    /// <summary>
    /// A-4案件見積一覧表、A-5案件見積原価一覧表の共通処理（TRow：一覧の行）
    /// </summary>
    public abstract class OUT_A_4WindowViewModel<TRow> : ViewModelBase
    {

        /// <summary>
        /// Zero-based worksheet column indexes. Index 5 is the sixth column, where the summary
        /// label is written; indexes 10 and 11 are the two later columns that get the same borders
        /// as the first five.
        /// </summary>
        private const int LC_GRID_COL_TOTAL = 5;
        private const int LC_GRID_COL_OWN_STAFF_NAME = 10;
        private const int LC_GRID_COL_EXPDATE_LIMIT = 11;

        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件", "クリア");

        ///Service
        public QuoteServices Service { get; private set; } = new QuoteServices();

        /// <summary>
        /// The same collection instance is cleared and refilled rather than replaced, so bindings
        /// to it see each new result set; Export checks it for emptiness before writing anything.
        /// </summary>
        public ObservableCollection<TRow> QuoteLists { get; set; } = new ObservableCollection<TRow>();

        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected abstract string FormCode { get; }

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        protected abstract string ExportFileName { get; }

        /// <summary>
        /// 検索失敗時のログ文言
        /// </summary>
        protected abstract string SearchErrorLog { get; }

        /// <summary>
        /// 一覧の検索
        /// </summary>
        protected abstract Task<SearchApiResponse<TRow>> SearchListAsync();

        /// <summary>
        /// Backing fields for the lazily created commands, so each getter builds its command once
        /// and returns the cached one afterwards.
        /// </summary>
        private ViewModelCommand _loadedCommand = null;
        private ViewModelCommand _SearchCommand = null;

        #region constructor

        /// <summary>
        /// IsBusy is reset here because LoadedCommand ignores any run while it is true.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IsBusy = false;
        }

        #endregion

        /// <summary>
        /// 初期化処理が未実施かのフラグ
        /// </summary>
        private bool init = true;

        /// <summary>
        /// 画面Loadメソッド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Built on first access only; later reads return the same command object.
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // A load event during a search or export is ignored, so it cannot start a
                        // second search.
                        if(IsBusy)
                        {
                            return;
                        }
                        // The defaults and the first search happen only once; the init flag is
                        // cleared after the search is started.
                        if (init)
                        {
                            // Free conditions: the first day of this month plus one month minus
                            // one day is the last day of this month, so the range covers the whole
                            // month whether it has 28, 30 or 31 days.
                            if (Condition.CanChangeCondition)
                            {
                                Condition.quote_date_from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                                Condition.quote_date_to = Condition.quote_date_from.Value.AddMonths(1).AddDays(-1);
                            }
                            else
                            {
                                // With a fixed ID filter the dates are cleared; ToDictionary
                                // ignores them in that mode, and with both null ToString leaves
                                // the date part out of the export header.
                                Condition.quote_date_from = null;
                                Condition.quote_date_to = null;
                            }
                            // IsDesc is not touched here, so it keeps its default of false and the
                            // first search sorts ascending on the first sort item.
                            Condition.Sort = Condition.SortItems[0];
                            // Execute starts the async search and returns at its first await, so
                            // the search may still be running when init is cleared on the next
                            // line.
                            SearchCommand.Execute();
                            init = false;
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// The base call runs first; the condition and list are reset only when the dialog result
        /// is Yes, otherwise nothing changes.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {

                // Condition.Clear resets the dates and supplier fields only in free mode; with a
                // fixed ID filter it resets just the sort and direction.
                Condition.Clear();
                QuoteLists.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The lambda awaits SearchAsync, which catches its own exceptions and reports
                    // them with a message.
                    _SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();
                    });
                }

                return _SearchCommand;
            }
        }

        /// <summary>
        /// The operation log is written before validation, so rejected searches are logged too.
        /// Validation errors return before IsBusy is set, so the busy flag is left as it was.
        /// </summary>
        public async Task SearchAsync()
        {
            //操作ログ
            AddOperationLog(FormCode, "Search", $"{FormTitle}検索");
            // 条件チェック
            var messages = ConditionValidation();
            // Any validation message blocks the search and is shown in a single error box.
            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            IsBusy = true;
            try
            {
                var result = await SearchListAsync();

                // A non-Ok status shows a generic search error and returns with the previous rows
                // still in the list; the finally block still clears IsBusy.
                if (result.Status != SearchApiResponse<TRow>.ResponseStatus.Ok)
                {
                    var errors = new List<string>();
                    errors.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(errors);
                    return;
                }

                // A server error code is shown, but the rows in the response are still bound
                // below.
                if (result.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string> { result.ErrorMessage });
                }

                // リストクリアしてからサーバレスポンスをバインドさせる
                QuoteLists.Clear();
                // The list was cleared just before, so it holds exactly the rows of this response.
                QuoteLists.AddRange(result.Results);

                ExportCommand.RaiseCanExecuteChanged();
                // Total is set even when it is zero, then the empty case gets its own message.
                Total = QuoteLists.Count.ToString();
                if (!QuoteLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }
            }
            catch (Exception)
            {
                // Any exception from the search shows E0070 and logs the method name joined with
                // the subclass's SearchErrorLog text.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().Name + SearchErrorLog);
            }
            finally
            {
                IsBusy = false;
            }
        }



        private ListenerCommand<XamDataGrid> _ExportCommand = null;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // The command takes the grid to export as its parameter.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Export is always enabled; the empty-list case is handled inside Export with a message
        /// instead.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Excel出力
        /// </summary>
        /// <param name="parameter"></param>
        public void Export(XamDataGrid parameter)
        {
            //書式番号定義
            string fileName = ExportFileName;
            //操作ログ
            AddOperationLog(FormCode, nameof(Export), fileName + "Excel出力");

            // The empty check sits inside the try, so the finally block clears IsBusy even on that
            // early return.
            try
            {
                //抽出件数0件の場合、メッセージ出力して抜ける
                if (!QuoteLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

                IsBusy = true;

                // The condition text is passed as the header string; it starts with the Excel
                // header code for the right section.
                ExportToExcel(
                    parameter,
                    fileName,
                    Condition.ToString(),
                    null,
                    e =>
                    {
                        // The "#,##0" format prints thousands separators with no decimals, for
                        // example 1234567 as 1,234,567.
                        e.FormatSettings.FormatString = "#,##0";
                    },
                    null,
                    e =>
                    {
                        // 合計行の場合処理をします
                        if (e.CurrentColumnIndex == LC_GRID_COL_TOTAL)
                        {
                            // 表１列目～５列目までは以下書式を設定します
                            for (int i = 0; i < LC_GRID_COL_TOTAL; i++)
                            {
                                // When this callback runs for column index 5, every cell in that
                                // row from index 0 to 4 gets shrink-to-fit and thin black borders
                                // on all four sides.
                                var cell1 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];

                                //縮小して全体を表示
                                cell1.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;

                                // 上罫線
                                cell1.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 左罫線
                                cell1.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.LeftBorderColorInfo= new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 右罫線
                                cell1.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 下罫線
                                cell1.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            }
                            // 表１１列目～１２列目までは以下書式を設定します
                            for (int i = LC_GRID_COL_OWN_STAFF_NAME; i <= LC_GRID_COL_EXPDATE_LIMIT; i++)
                            {
                                // The loop runs inclusively from 10 to 11, so exactly two cells in
                                // the same row get the same border treatment.
                                var cell1 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];

                                //セルの書式設定
                                cell1.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;

                                // 上罫線
                                cell1.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 左罫線
                                cell1.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 右罫線
                                cell1.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 下罫線
                                cell1.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                                cell1.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));

                            }

                        }
                    },
                    e =>
                    {
                        // Each cell this callback is called for is right-aligned; at column index
                        // 5 its value is replaced with the summary label.
                        var cell1 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];

                        //右寄せ処理
                        cell1.CellFormat.Alignment = HorizontalCellAlignment.Right;

                        // 合計行の場合処理をします
                        if (e.CurrentColumnIndex == LC_GRID_COL_TOTAL) cell1.Value = "【合計】";
                    },
                    null);
            }
            catch (Exception e)
            {
                // Export failures are only logged; no message is shown to the user.
                Logger.Error(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only the direction flag changes; the new direction reaches the server through SortOrder
        /// on the next search.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            Condition.IsDesc = value;
        }

        /// <summary>
        /// Returns an empty list when a fixed ID filter is present, since the dates are ignored in
        /// that mode. A range with only one side set passes, and equal dates pass because only from
        /// &gt; to is rejected.
        /// </summary>
        private List<string> ConditionValidation()
        {
            var messages = new List<string>();
            if (Condition.CanChangeCondition)
            {
                //見積日FROMとTOどちらともない場合
                if (!Condition.quote_date_from.HasValue && !Condition.quote_date_to.HasValue)
                {
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "見積日"));
                }
                else
                {
                    //見積日FROMとTOの妥当性チェック
                    if (Condition.quote_date_from.HasValue && Condition.quote_date_to.HasValue)
                    {
                        if (Condition.quote_date_from > Condition.quote_date_to)
                        {
                            messages.Add(ShowMessage.GetErrorMessage(MessageError.E0091, "見積日"));
                        }
                    }
                }
            }
            return messages;
        }

        public SearchCondition Condition { get; set; } = new SearchCondition();
        /// <summary>
        /// Holds the search inputs. A non-empty Filter switches the condition into a fixed ID mode
        /// that overrides every other input.
        /// </summary>
        public class SearchCondition : ConditionBase
        {
            private bool _IsDesc;
            /// <summary>
            /// 降順の場合true、昇順の場合false
            /// </summary>
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    // Each setter in this class returns early when the value is unchanged, so a
                    // notification is raised only for a real change.
                    if (_IsDesc == value) return;
                    this._IsDesc = value;
                    RaisePropertyChanged(nameof(IsDesc));
                }
            }
            /// <summary>
            /// Each entry pairs an optional ID with a name; only entries that have an ID reach the
            /// query.
            /// </summary>
            public List<( int? id, string name)> Filter { get; set; } = new List<(int? id, string name)>();
            public bool CanChangeCondition
            {
                get
                {
                    // Null and empty lists both count as free conditions.
                    return Filter == null || !Filter.Any();
                }
            }
            private string _t_project_base_id;
            /// <summary>
            /// Sent as an "eq:" filter in free mode; Clear does not reset it.
            /// </summary>
            public string t_project_base_id
            {
                get { return _t_project_base_id; }
                set
                {
                    if (_t_project_base_id == value) return;
                    _t_project_base_id = value;
                    RaisePropertyChanged(nameof(t_project_base_id));
                }
            }
            private string _project_manage_code;
            public string project_manage_code
            {
                get { return _project_manage_code; }
                set
                {
                    if (_project_manage_code == value) return;
                    _project_manage_code = value;
                    RaisePropertyChanged(nameof(project_manage_code));
                }
            }

            private string _m_supplier_id;
            public string m_supplier_id
            {
                get { return _m_supplier_id; }
                set
                {
                    if (_m_supplier_id == value) return;
                    _m_supplier_id = value;
                    RaisePropertyChanged(nameof(m_supplier_id));
                }
            }

            private string _m_supplier_code;
            public string m_supplier_code
            {
                get { return _m_supplier_code; }
                set
                {
                    if (_m_supplier_code == value) return;
                    _m_supplier_code = value;
                    RaisePropertyChanged(nameof(m_supplier_code));
                }
            }
            private string _m_supplier_name;
            public string m_supplier_name
            {
                get { return _m_supplier_name; }
                set
                {
                    if (_m_supplier_name == value) return;
                    _m_supplier_name = value;
                    RaisePropertyChanged(nameof(m_supplier_name));
                }
            }

            private DateTime? _quote_date_from;
            public DateTime? quote_date_from
            {
                get { return _quote_date_from; }
                set
                {
                    // Comparison of nullable DateTime values treats two nulls as equal, so setting
                    // null over null raises nothing.
                    if (_quote_date_from == value)
                    {
                        return;
                    }
                    _quote_date_from = value;
                    RaisePropertyChanged(nameof(quote_date_from));
                }
            }

            private DateTime? _quote_date_to;
            public DateTime? quote_date_to
            {
                get { return _quote_date_to; }
                set
                {
                    if (_quote_date_to == value)
                    {
                        return;
                    }
                    _quote_date_to = value;
                    RaisePropertyChanged(nameof(quote_date_to));
                }
            }

            /// <summary>
            /// 画面クリア
            /// </summary>
            public void Clear()
            {
                // The sort direction is reset in both modes; the field resets apply only when no
                // fixed ID filter is set.
                IsDesc = false;
                if (CanChangeCondition)
                {
                    project_manage_code = null;
                    quote_date_from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    quote_date_to = quote_date_from.Value.AddMonths(1).AddDays(-1);
                    m_supplier_id = null;
                    m_supplier_code = null;
                    m_supplier_name = null;
                }
                Sort = SortItems[0];
            }

            /// <summary>
            /// Item1 is the label printed in the export header, and Item2 is the sort field name
            /// that SortOrder sends as is, including the dotted names for the supplier tables.
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>()
            {
                Tuple.Create("案件No", "project_code"),
                Tuple.Create("見積有効期限", "expiration_date"),
                Tuple.Create("見積金額", "total_amount"),
                Tuple.Create("得意先", "m_suppliers.supplier_cd"),
                Tuple.Create("得意先担当", "m_supplier_staffs.staff_cd"),
                Tuple.Create("見積日", "quote_date"),
            };

            /// <summary>
            /// Unset values become empty strings and set ones get an operator prefix, for example
            /// project_manage_code " A1 " gives "ps:A1" and a from date gives "gte:" followed by
            /// yyyy-MM-dd. In fixed ID mode only one key is returned, so all other inputs are
            /// ignored.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {

                if (CanChangeCondition)
                {
                    var wheres = new Dictionary<string, string> {
                    { "t_project_base_id", string.IsNullOrWhiteSpace(t_project_base_id) ? "" : "eq:"+ t_project_base_id.ToString().Trim() },
                    { "project_manage_code", string.IsNullOrWhiteSpace(project_manage_code) ? "" : "ps:"+ project_manage_code.ToString().Trim() },
                    { "quote_date_from", quote_date_from==null?"":"gte:"+quote_date_from?.ToString("yyyy-MM-dd")},
                    { "quote_date_to", quote_date_to==null?"":"lte:"+quote_date_to?.ToString("yyyy-MM-dd")},
                    { "m_supplier_id", string.IsNullOrWhiteSpace(m_supplier_id) ? "" : "eq:"+ m_supplier_id.ToString().Trim() },
                     };
                    return wheres;
                }
                else
                {
                    var wheres = new Dictionary<string, string> {
                       { "t_project_base_id", "in:" + string.Join(",",Filter.Where(w=>w.id.HasValue).Select(s=>s.id)) }
                     };
                    return wheres;
                }
            }

            /// <summary>
            /// "-" marks descending order; ascending adds no prefix.
            /// </summary>
            public string SortDirection => IsDesc ?"-": "";

            public override string SortOrder()
            {
                // With IsDesc true and the quote_date item selected the result is "-quote_date";
                // with no sort selected it is an empty string.
                if (!string.IsNullOrEmpty(Sort?.Item2))
                {
                    return SortDirection + Sort.Item2;
                }
                return "";
            }
            private Tuple<string, string> _Sort;
            public Tuple<string, string> Sort
            {
                get
                {
                    return _Sort;
                }
                set
                {
                    // The == operator on Tuple compares references, so picking a different item
                    // from SortItems always counts as a change, while picking the same instance
                    // again does not.
                    if (_Sort == value)
                    {
                        return;
                    }
                    _Sort = value;
                    RaisePropertyChanged(nameof(Sort));
                }
            }
            public override string ToString()
            {
                // Each part below is added only when its value is set, and each one starts with a
                // space.
                StringBuilder builder = new StringBuilder("&R" + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(project_manage_code))
                {
                    builder.Append($" 管理番号: " + project_manage_code);
                }
                if (quote_date_from.HasValue || quote_date_to.HasValue)
                {
                    // If only one date is set, the missing side prints as empty text around the
                    // range mark.
                    builder.Append($" 見積日: {quote_date_from:yyyy/MM/dd} ～ {quote_date_to:yyyy/MM/dd}");
                }
                if (!string.IsNullOrWhiteSpace(m_supplier_code))
                {
                    // The supplier part appears only when the code has text, but the name is what
                    // is printed.
                    builder.Append($" 得意先: " + m_supplier_name);
                }
                if (Sort != null)
                {
                    builder.Append($" ソート: " + Sort.Item1 + " ");
                    // The direction comes from IsDesc and is printed after the label of the
                    // selected sort item.
                    builder.Append(IsDesc ? "降順" : "昇順");
                }
                return builder.ToString();
            }
        }
    }
}
