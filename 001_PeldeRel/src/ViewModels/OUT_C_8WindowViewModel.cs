/*
 * Drives the C-8 project sales list screen. A bound SearchCondition is validated, turned into
 * query parameters for C8Service, and the returned C8 rows replace SearchResults. On the first
 * Loaded event the condition gets a default sales-date range and sort, and a search starts. Export
 * writes the grid to Excel, with the condition as header text and extra borders and a label on the
 * summary row. The condition is either editable (dates, supplier, code) or, when FilteredList has
 * entries, fixed to those project ids. IsBusy is raised while searching or exporting and blocks
 * the load-time search.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Common = PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;

namespace PeldeRel.ViewModels
{
    public class OUT_C_8WindowViewModel : ViewModelBase
    {
        public C8Service Service { get; set; } = new C8Service();


        #region クリアボタン用設定
        /// <summary>
        /// Given to the clear button. ClearClickAsync reads its DialogResult to decide whether to
        /// reset anything.
        /// </summary>
        public EventDeliveryModel ClearParam { get; }
            = new EventDeliveryModel("表示している検索条件", "クリア");
        #endregion

        /// <summary>
        /// 結果
        /// </summary>
        public ObservableCollection<C8> SearchResults { get; set; } = new ObservableCollection<C8>();

        /// <summary>
        /// 検索条件
        /// </summary>
        public SearchCondition Condition { get; set; } = new SearchCondition();

        /// <summary>
        /// Stays true until the first load-time search has started. Later Loaded events then do not
        /// reset the condition or search again.
        /// </summary>
        private bool init = true;

        /// <summary>
        /// Excel出力ファイル名
        /// </summary>
        private string ExportFileName { get { return "案件売上一覧表"; } }

        /// <summary>
        /// 例外ログに出力するフォーム名
        /// </summary>
        private string ExceptionName { get { return "C-8案件売上一覧表"; } }

        /// <summary>
        /// ExcelExportの際のCurrentColumnIndex
        /// </summary>
        private int SummaryCurrentIndex { get { return 5; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Starts the view not busy, so LoadedCommand does not return early.
            IsBusy = false;
        }

        /// <summary>
        /// Fromで初期化にバインドするコマンド
        /// </summary>
        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // Created once and cached, so every binding gets the same command instance.
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // While a search or export is running, the Loaded event does nothing. init
                        // stays true, so a later Loaded event can still do the first-time setup.
                        if (IsBusy)
                        {
                            return;
                        }

                        if (init)
                        {
                            if (Condition.CanChangeCondition)
                            {
                                // Defaults to the whole current month. To is the first of the next
                                // month minus one day, so in a 30-day month the range runs from
                                // the 1st to the 30th.
                                this.Condition.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                                this.Condition.To = Condition.From.Value.AddMonths(1).AddDays(-1);
                            }
                            else
                            {
                                // In fixed-id mode the dates are cleared. ConditionValidation then
                                // skips its date checks and ToDictionary sends ids instead.
                                this.Condition.From = null;
                                this.Condition.To = null;
                            }

                            // Starts with the first sort key, project number. IsDesc is left
                            // untouched.
                            Condition.Sort = Condition.SortItems[0];
                            // The command runs an async void lambda, so Execute returns at its
                            // first await. init is cleared before the search finishes.
                            SearchCommand.Execute();
                            init = false;
                        }
                    });
                }
                return _loadedCommand;
            }
        }


        /// <summary>
        /// エクセルセル出力時の出力フォーマット
        /// </summary>
        /// <param name = "e" > </ param >
        private void OnCellExporting(CellExportingEventArgs e)
        {            
            //セルの書式設定
            e.FormatSettings.FormatString = "#,##0";
        }

        /// <summary>
        /// xls出力（Summaryのセルに対するメソッド）
        /// </summary>
        /// <param name="e"></param>
        private void OnSummaryCellExporting(Infragistics.Windows.DataPresenter.ExcelExporter.SummaryCellExportingEventArgs e)
        {
            // 【合計】セル範囲の罫線
            if (e.CurrentColumnIndex == this.SummaryCurrentIndex)
            {
                // Builds the column list 0 to 4 plus 10, that is [0,1,2,3,4,10]. It runs only when
                // the exporter reaches column 5 of a summary row, and those cells get a thin black
                // border on all four sides.
                var indexList = new List<int>();
                for (var i = 0; i < this.SummaryCurrentIndex; i++)
                {
                    indexList.Add(i);
                }
                indexList.Add(10);
                indexList.ForEach(i =>
                {
                    // Cells are reached through the worksheet row, so the border is set even on
                    // columns the exporter writes no summary value into.
                    var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                    if (i == 0)
                    {
                        // Column 0 shrinks its text to fit within the column width.
                        cell.CellFormat.ShrinkToFit = Infragistics.Documents.Excel.ExcelDefaultableBoolean.True;
                    }
                    cell.CellFormat.TopBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                    cell.CellFormat.TopBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.LeftBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                    cell.CellFormat.LeftBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.RightBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                    cell.CellFormat.RightBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.BottomBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                    cell.CellFormat.BottomBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                });
            }
        }

        /// <summary>
        /// xls出力（Summary行に対するメソッド）
        /// </summary>
        /// <param name="e"></param>
        private void OnSummaryCellExported(Infragistics.Windows.DataPresenter.ExcelExporter.SummaryCellExportedEventArgs e)
        {
            // Every exported summary cell is right-aligned.
            var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
            cell.CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Right;
            if (e.CurrentColumnIndex == this.SummaryCurrentIndex)
            {
                // Replaces whatever summary value the exporter wrote in column 5 with the total
                // label.
                cell.Value = @"【合計】";
            }
        }

        /// <summary>
        /// 検索条件バリデーション
        /// </summary>
        /// <returns></returns>
        List<string> ConditionValidation()
        {
            // Returns an empty list when the condition is valid. In fixed-id mode no date checks
            // run.
            var message = new List<string>();

            if (Condition.CanChangeCondition)
            {
                // 売上日の入力チェック
                if (Condition.From == null && Condition.To == null)
                {
                    // Only a fully empty range is rejected. A range with just From or just To
                    // passes.
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "売上日"));
                }

                // FromとToの関連チェック
                if (Condition.From != null && Condition.To != null)
                {
                    // The same date for From and To is allowed. Only a From later than To is an
                    // error.
                    if (Condition.From.Value > Condition.To.Value)
                    {
                        message.Add(
                            ShowMessage.GetErrorMessage(MessageError.E0091, "売上日"));
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// クリアボタンが押下された時に呼ばれるメソッドです 
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // Only a Yes result clears the condition and results. Any other result leaves both as
            // they were.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                this.Condition.Clear();
                this.SearchResults.Clear();
                // Re-queries the export command's state after the results have been emptied.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        #region 検索
        /// <summary>
        /// 検索コマンド
        /// </summary>
        private ViewModelCommand _SearchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // Wraps SearchAsync in an async lambda, so callers of Execute cannot await the
                    // search.
                    _SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();       
                    });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        /// <returns></returns>
        public async Task SearchAsync()
        {
            // The operation is logged before validation, so rejected searches are logged too.
            AddOperationLog("OUT_C_8", "Search", this.FormTitle + "検索");

            var message = this.ConditionValidation();

            // On validation errors the method returns before IsBusy is set, so the screen never
            // enters the busy state.
            if (message.Count > 0)
            {
                ShowMessage.ShowMessages(message, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            IsBusy = true;

            try
            {
                SearchApiResponse<C8> results = await this.Service.SearchAsync(Condition);
                // Any status other than NONE shows the generic E0033 search error and leaves the
                // previous results in place. The return still passes through finally, which clears
                // IsBusy.
                if (results.Status != SearchApiResponse<C8>.ResponseStatus.NONE)
                {
                    var message2 = new List<string>();
                    message2.Add(
                        ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(message2, System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                // A non-null ErrorCode shows the server's message but does not stop. The results
                // are still replaced with whatever Results holds.
                if (results.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(
                        new List<string>() { results.ErrorMessage }, 
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // Clears first, so a new search never appends to earlier rows.
                SearchResults.Clear();
                SearchResults.AddRange(results.Results);
                ExportCommand.RaiseCanExecuteChanged();

                // Total shows the number of rows as text, for example "42" for 42 rows.
                this.Total = this.SearchResults.Count.ToString();
                if (SearchResults.Any() == false)
                {
                    // An empty result set is reported as "no data" after the grid has already been
                    // cleared.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception shows the E0070 message and logs the method and form names.
                // SearchResults keeps whatever state it had reached.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Logger.Error($"{MethodBase.GetCurrentMethod().Name}{ExceptionName}検索処理失敗");
            }
            finally
            {
                // Runs on success, error and both early returns, so IsBusy never stays set.
                IsBusy = false;
            }
        }
        #endregion

        #region Excel出力
        /// <summary>
        /// Excel出力コマンド
        /// </summary>
        private ListenerCommand<XamDataGrid> _ExportCommand;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Bound to the grid passed as the command parameter. CanExport returns true in
                    // every case, so RaiseCanExecuteChanged never disables the command.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }
        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Excel出力処理
        /// </summary>
        /// <param name="parameter"></param>
        public void Export(XamDataGrid parameter)
        {
            // One title is used both as the export file name and as the text in the operation log.
            var title = this.ExportFileName;
            AddOperationLog("OUT_C_8", nameof(Export), title + "Excel出力");

            //件数チェック
            if (SearchResults.Any() == false)
            {
                // With no rows, only the "no data" message is shown and no file is produced.
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                this.IsBusy = true;
                // Condition.ToString() supplies the header text. The three handlers above format
                // data cells as #,##0 and style the summary row.
                ExportToExcel(parameter, title, Condition.ToString(),null, 
                                             OnCellExporting, null, OnSummaryCellExporting, OnSummaryCellExported);
            }
            catch (Exception e)
            {
                // Export errors are only logged. No message reaches the user, and IsBusy is still
                // reset in finally.
                Logger.Error(e);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion

        /// <summary>
        /// 一覧のソート方法が変更された時
        /// </summary>
        /// <param name="value"></param>
        public void OnSortChanged(bool value)
        {
            // Sets only the direction flag. SortOrder later prefixes the sort key with "-" when it
            // is true.
            this.Condition.IsDesc = value;
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public class SearchCondition : ConditionBase
        {
            /// <summary>
            /// Starts as an empty string. ToDictionary skips empty or null codes.
            /// </summary>
            private string _ProjectManageCode ="";

            /// <summary>
            /// 表示している検索条件が変更できるかどうか
            /// </summary>
            public bool CanChangeCondition =>
                FilteredList == null || FilteredList.Any() == false;

            /// <summary>
            /// 管理番号
            /// </summary>
            public string ProjectManageCode
            {
                get { return _ProjectManageCode; }
                set
                {
                    // The equality check means only real changes raise PropertyChanged, which
                    // every setter in this class does as well.
                    if (_ProjectManageCode == value)
                        return;
                    _ProjectManageCode = value;
                    RaisePropertyChanged(nameof(ProjectManageCode));
                }
            }

            /// <summary>
            /// 得意先ID
            /// </summary>
            private int? _SupplierId;
            public int? SupplierId
            {
                get { return _SupplierId; }
                set
                {
                    if (_SupplierId == value)
                        return;
                    _SupplierId = value;
                    RaisePropertyChanged(nameof(SupplierId));
                }
            }

            /// <summary>
            /// 得意先名
            /// </summary>
            private string _SupplierName;
            public string SupplierName
            {
                get { return _SupplierName; }
                set
                {
                    if (_SupplierName == value)
                        return;
                    _SupplierName = value;
                    RaisePropertyChanged(nameof(SupplierName));
                }
            }

            /// <summary>
            /// 得意先コード
            /// </summary>
            private string _SupplierCode;
            public string SupplierCode
            {
                get { return _SupplierCode; }
                set
                {
                    if (_SupplierCode == value)
                        return;
                    _SupplierCode = value;
                    RaisePropertyChanged(nameof(SupplierCode));
                }
            }

            /// <summary>
            /// 売上日Fromを取得もしくは設定します
            /// </summary>
            private DateTime? _From;
            public DateTime? From
            {
                get { return _From; }
                set
                {
                    if (_From == value)
                        return;
                    _From = value;
                    RaisePropertyChanged(nameof(From));
                }
            }

            /// <summary>
            /// 売上日Toを取得もしくは設定します
            /// </summary>
            private DateTime? _To;
            public DateTime? To
            {
                get { return _To; }
                set
                {
                    if (_To == value)
                        return;
                    _To = value;
                    RaisePropertyChanged(nameof(To));
                }
            }

            /// <summary>
            /// ソート項目
            /// </summary>
            private Tuple<string, string> _Sort;
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    if (_Sort == value)
                        return;
                    _Sort = value;
                    RaisePropertyChanged(nameof(Sort));
                }
            }

            /// <summary>
            /// ソート方向（昇順・降順)
            /// </summary>
            private bool _IsDesc;
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    if (_IsDesc == value)
                        return;
                    _IsDesc = value;
                    RaisePropertyChanged(nameof(IsDesc));
                }
            }

            /// <summary>
            /// 表示用のソート降順記号
            /// </summary>
            public string SortDirection => IsDesc ? "-" : "";

            /// <summary>
            /// クリア処理
            /// </summary>
            public void Clear()
            {
                // Direction always goes back to ascending, whichever mode is active.
                this.IsDesc = false;

                // In fixed-id mode the dates, supplier and code are kept. Only sort and direction
                // are reset.
                if (CanChangeCondition)
                {
                    this.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    // Same current-month range as the first load: from the 1st to the last day of
                    // the month.
                    this.To = From.Value.AddMonths(1).AddDays(-1);
                    this.SupplierCode = null;
                    this.SupplierId = null;
                    this.SupplierName = null;
                    this.ProjectManageCode = null;
                }

                // Sort goes back to project number in both modes.
                this.Sort = SortItems[0];
            }

            /// <summary>
            /// 検索条件をキーと値のペアのディクショナリに変換する処理
            /// </summary>
            /// <returns></returns>
            public override Dictionary<string, string> ToDictionary()
            {
                if (CanChangeCondition)
                {
                    var initData = new Dictionary<string, string>();
                    // Both date keys are always sent, as an empty string when the date is null.
                    // Set dates get operator prefixes, as in gte:yyyy-MM-dd and lte:yyyy-MM-dd.
                    initData.Add("sales_date_from",From != null ? $"gte:" + From?.ToString("yyyy-MM-dd") : "");
                    initData.Add("sales_date_to",To != null ? $"lte:" + To?.ToString("yyyy-MM-dd"): "");
                    var retVal = initData;
                    if (!string.IsNullOrEmpty(ProjectManageCode))
                    {
                        // The management code is sent with a ps: prefix. Supplier name and code
                        // are never sent; only the id is.
                        retVal.Add("project_manage_code", "ps:" + ProjectManageCode);
                    }
                    if (SupplierId.HasValue)
                    {
                        // A supplier id of 12 becomes "eq:12".
                        retVal.Add("m_supplier_id", $"eq:{SupplierId}");
                    }
                    return retVal;
                }
                else
                {
                    // In fixed-id mode a single key is sent, and null ids are dropped: ids 3, null
                    // and 7 give "in:3,7".
                    return new Dictionary<string, string>()
                    {
                        {"t_project_base_id", "in:" + string.Join(",", FilteredList.Where(w => w.id != null).Select(s => s.id.ToString())) }
                    };
                }
            }

            /// <summary>
            /// 検索条件を文字列に変換する処理
            /// Excel出力のヘッダーで使用
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // The &R code puts the header text in the right-hand section of the Excel page
                // header. Each later part starts with a space.
                var str = new StringBuilder("&R" + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(this.ProjectManageCode))
                {
                    str.Append(" 管理番号: " + this.ProjectManageCode);
                }
                if (From.HasValue || To.HasValue)
                {
                    // Printed when either date is set. A missing date prints blank on its side of
                    // ～.
                    str.Append($" 売上日: {From:yyyy/MM/dd} ～ {To:yyyy/MM/dd}");
                }
                if (SupplierId.HasValue)
                {
                    // Printed only when SupplierId has a value, and it shows the name. A name
                    // without an id prints nothing.
                    str.Append(" 得意先: " + this.SupplierName);
                }
                if (Sort != null)
                {
                    str.Append(" ソート: " + Sort.Item1 + " ");
                    // Shows the sort's display name and the direction, for example "ソート: 売上日 降順".
                    str.Append(IsDesc ? "降順" : "昇順");
                }
                return str.ToString();
            }

            public override string SortOrder()
            {
                // Descending "売上金額" returns "-total_amount" and ascending returns "total_amount".
                // A null sort or empty key returns "".
                if (!string.IsNullOrEmpty(Sort?.Item2))
                {
                    return SortDirection + Sort.Item2;
                }
                else
                {
                    return "";
                }
            }

            /// <summary>
            /// Each entry pairs a project id with a code. One or more entries switch the condition
            /// into fixed-id mode, which CanChangeCondition reports as false.
            /// </summary>
            public List<(int? id, string code)> FilteredList { get; set; } = new List<(int?, string)>();

            /// <summary>
            /// ソートキーリスト（表示名,データベースキー）
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>()
            {
                Tuple.Create("案件No","project_code"),
                Tuple.Create("売上金額","total_amount"),
                Tuple.Create("得意先","m_suppliers.supplier_cd"),
                Tuple.Create("得意先担当","m_supplier_staffs.staff_cd"),
                Tuple.Create("売上日","sales_date")
            };
        }
    }
}
