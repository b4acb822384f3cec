/*
 * Backs the I-4 order list screen: the concrete class supplies the screen's codes and file name
 * and runs its search through I4Service, and the generic base does the screen's work. On the first
 * Loaded event the base sets a default condition and runs a search. SearchAsync checks the
 * condition, calls SearchListAsync and refills SearchResults. Export writes the bound grid to
 * Excel, with hooks that format the amount columns and the summary row. The shared Condition
 * object works in one of two modes: a date range or a list of IDs. It produces the query
 * parameters, the sort string and the Excel header text.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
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
using System.Windows.Media;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Binds the generic base to I4 rows and the 発注日/order_date condition.
    /// </summary>
    public class OUT_I_4WindowViewModel : OUT_I_4WindowViewModel<I4>
    {
        /// <summary>
        /// A new service is created for each view model, and the public setter lets it be replaced.
        /// </summary>
        public I4Service Service { get; set; } = new I4Service();

        /// <summary>
        /// The parameterless condition uses 発注日 as its date label and order_date as its query
        /// field.
        /// </summary>
        public OUT_I_4WindowViewModel() : base(new Conditionクラス())
        {
        }

        /// <summary>
        /// FormCode is the enum member name and tags every operation log entry written by
        /// SearchAsync and Export.
        /// </summary>
        protected override string FormCode => nameof(FormTypes.OUT_I_4);
        protected override string ExportFileName => "発注一覧表";
        /// <summary>
        /// Appended to the error log entry when a search throws.
        /// </summary>
        protected override string ExceptionName => "I-4発注一覧表";

        /// <summary>
        /// 発注一覧の検索
        /// </summary>
        protected override Task<SearchApiResponse<I4>> SearchListAsync() => Service.SearchAsync(Condition);
    }

    /// <summary>
    /// I-4発注一覧表、J-3仕入一覧表の共通処理（TRow：一覧の行）。日付の範囲か、指定されたIDで検索し、
    /// 一覧をExcelに出力する
    /// </summary>
    public abstract class OUT_I_4WindowViewModel<TRow> : Infrastructures.ViewModelBase
    {
        #region プロパティ
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });
        /// <summary>
        /// SearchAsync clears and refills this instance rather than replacing it, so bindings to it
        /// stay attached.
        /// </summary>
        public ObservableCollection<TRow> SearchResults { get; set; } = new ObservableCollection<TRow>();
        public Conditionクラス Condition { get; set; }

        /// <summary>
        /// 画面ごとの検索条件を受け取る
        /// </summary>
        protected OUT_I_4WindowViewModel(Conditionクラス condition)
        {
            Condition = condition;
        }

        /// <summary>
        /// Stays true until the first Loaded run gets past the busy check, so the default condition
        /// and the automatic search happen only once.
        /// </summary>
        private bool init = true;
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        private ListenerCommand<XamDataGrid> _ExportCommand;

        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected abstract string FormCode { get; }
        protected abstract string ExportFileName { get; }
        protected abstract string ExceptionName { get; }

        /// <summary>
        /// 一覧の検索
        /// </summary>
        protected abstract Task<SearchApiResponse<TRow>> SearchListAsync();

        /// <summary>
        /// The summary column that receives the 【合計】 label and triggers the summary-row borders.
        /// </summary>
        private int SummaryCurrentIndex => 6;
        #endregion

        #region 画面Load時のイベント
        public override void Initialize()
        {
            base.Initialize();
            // Reset after base initialization so the IsBusy guard in LoadedCommand does not skip
            // the first load.
            IsBusy = false;
        }
        public ViewModelCommand LoadedCommand
        {
            // In date mode, From becomes the 1st of the current month and To becomes From plus one
            // month minus one day, which is the month's last day (for example the 30th in a 30-day
            // month). In ID mode both dates are null and the search uses the IDs instead. The
            // first sort item is selected before the search starts. If the view model is busy,
            // init is left true so a later Loaded event retries.
            get { return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() => { if (IsBusy) { return; } if (init) { Condition.From = Condition.CanChangeCondition ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) : (DateTime?)null; Condition.To = Condition.CanChangeCondition ? Condition.From.Value.AddMonths(1).AddDays(-1) : (DateTime?)null; Condition.Sort = Condition.SortItems[0]; SearchCommand.Execute(); init = false; return; } })); }
        }
        #endregion

        #region Excel出力関連
        private void OnCellExporting(CellExportingEventArgs e)
        {
            // Columns 7 through 10 get a thousands separator, so 1234567 exports as 1,234,567.
            // Other columns keep the exporter's default format.
            switch (e.CurrentColumnIndex)
            {
                case 7:
                case 8:
                case 9:
                case 10:
                    //3桁ごとのカンマ表示
                    e.FormatSettings.FormatString = "#,##0";

                    break;
            }
        }
        /// <summary>
        /// Fires for each summary cell, but only the cell in column 6 does any work. It then draws
        /// thin black borders on columns 0–5 and 11 of the same row.
        /// </summary>
        private void OnSummaryCellExporting(SummaryCellExportingEventArgs e)
        {
            // 合計結果部分の罫線
            if (e.CurrentColumnIndex == SummaryCurrentIndex)
            {
                List<int> indexes = new List<int>() { };
                // Collects columns 0 up to 5. Column 6 itself is not included.
                for (int i = 0; i < SummaryCurrentIndex; i++)
                {
                    indexes.Add(i);
                }
                // Column 11 is added separately, so columns 7–10 get no borders from this step.
                indexes.Add(11);

                indexes.ForEach(i =>
                {
                    var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                    if (i == 0)
                    {
                        // Only the first column is set to shrink its text to fit.
                        cell.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;
                    }
                    cell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                    cell.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                    cell.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                    cell.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                    cell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                    cell.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));

                });
            }
        }
        /// <summary>
        /// Runs after each summary cell is written. Every summary cell is centred, and the cell in
        /// column 6 has its exported value replaced by the label.
        /// </summary>
        private void OnSummaryCellExported(SummaryCellExportedEventArgs e)
        {
            var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
            // 中央寄せ
            cell.CellFormat.Alignment = HorizontalCellAlignment.Center;
            if (e.CurrentColumnIndex == SummaryCurrentIndex)
            {
                cell.Value = "【合計】";
            }
        }
        #endregion

        #region 入力チェック
        /// <summary>
        /// Returns an empty list when the condition is valid. In ID mode nothing is checked. In
        /// date mode an error is reported only when both dates are empty, so an open-ended range
        /// with one date is allowed. A second error is reported when From is later than To.
        /// </summary>
        private List<string> ConditionValidation()
        {
            List<string> messages = new List<string>();
            if (Condition.CanChangeCondition)
            {
                if (!Condition.From.HasValue && !Condition.To.HasValue)
                {
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, Condition.DateName));
                }
                if (Condition.From.HasValue && Condition.To.HasValue && Condition.From.Value > Condition.To.Value)
                {
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0091, Condition.DateName));
                }
            }
            return messages;
        }
        #endregion

        #region クリアボタンクリック時
        /// <summary>
        /// The base class runs first, and its handling is expected to set model.DialogResult. Only
        /// a Yes answer resets the condition and empties the list.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // 親クラスのイベント実行
            base.ClearClickAsync(model);

            // Yesをクリックした場合
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                //　検索条件をクリアする
                Condition.Clear();
                SearchResults.Clear();
                // CanExport always returns true, so this only prompts bound controls to re-query.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region 検索処理
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                    _SearchCommand = new ViewModelCommand(async () => await SearchAsync());
                return _SearchCommand;
            }
        }
        public async Task SearchAsync()
        {
            // The log entry is written before validation, so rejected attempts are logged too.
            AddOperationLog(FormCode, nameof(OperationTypes.Search), FormTitle + "検索");
            var messages = ConditionValidation();
            if (messages.Count > 0)
            {
                ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            // Busy is set only after validation passes. The finally block clears it on every path
            // below, including the early return.
            IsBusy = true;
            try
            {
                var data = await SearchListAsync();
                // When the status is not Ok, a generic search error is shown and SearchResults
                // keeps its previous rows.
                if (data.Status != SearchApiResponse<TRow>.ResponseStatus.Ok)
                {
                    var ms = new List<string>();
                    ms.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(ms, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                // A server error message is shown, but execution continues and the rows returned
                // with it still replace the list.
                if (data.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string>() { data.ErrorMessage }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                SearchResults.Clear();
                SearchResults.AddRange(data.Results);
                ExportCommand.RaiseCanExecuteChanged();
                // An empty result shows E0008, and the list stays empty.
                if (!SearchResults.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
            }
            catch (Exception)
            {
                // Any exception shows E0070 and writes a log entry that combines the method name,
                // ExceptionName and a failure note.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodInfo.GetCurrentMethod().Name + ExceptionName + "検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Excel出力処理  
        /// <summary>
        /// Always allows the command. Export checks for an empty list itself and shows E0008
        /// instead.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                return _ExportCommand;
            }
        }
        public void Export(XamDataGrid parameter)
        {
            var exportMessage = ExportFileName;
            AddOperationLog(FormCode, nameof(OperationTypes.Export), exportMessage + "Excel出力");
            // With no rows, no file is produced. The attempt has already been logged above.
            if (!SearchResults.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            // The condition text begins with &R, which is the Excel header code for the right-hand
            // section.
            var optionString = Condition.ToString();
            try
            {
                IsBusy = true;
                // Three handlers plug into this class's formatting: OnCellExporting for the cell
                // format, and OnSummaryCellExporting and OnSummaryCellExported for the summary
                // row. The remaining hook slots are passed as null.
                ExportToExcel(parameter, exportMessage, optionString, null, OnCellExporting, null, OnSummaryCellExporting, OnSummaryCellExported, null);
            }
            catch (Exception e)
            {
                // Unlike search, a failed export is only logged, and no message is shown to the
                // user.
                Logger.Error(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region ソートチェック処理
        /// <summary>
        /// Only records the direction. The list is not searched again until SearchCommand runs.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            Condition.IsDesc = value;
        }
        #endregion

        #region 検索条件項目
        /// <summary>
        /// Search condition shared by the screens. When FilteredList has entries it filters by
        /// those IDs; otherwise it filters by a date range. In both modes the sort is chosen from
        /// SortItems.
        /// </summary>
        public class Conditionクラス : ConditionBase
        {
            /// <summary>
            /// 日付項目の表示名（例：発注日）
            /// </summary>
            public string DateName { get; }

            /// <summary>
            /// 日付項目のサーバ側項目名（例：order_date）
            /// </summary>
            public string DateField { get; }

            /// <summary>
            /// 発注日で検索する条件（I-4）
            /// </summary>
            public Conditionクラス() : this("発注日", "order_date")
            {
            }

            /// <summary>
            /// 日付項目の表示名とサーバ側項目名を指定して作成する
            /// </summary>
            protected Conditionクラス(string dateName, string dateField)
            {
                DateName = dateName;
                DateField = dateField;
                // The first entry, 購買No, is the default sort used by Clear and the first load. The
                // second entry sorts by the screen's own date field.
                SortItems = new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("購買No", "purchase_code"),
                    new Tuple<string, string>(dateName, dateField),
                    new Tuple<string, string>("希望納期", "desired_delivery_date"),
                    new Tuple<string, string>("仕入先", "supplier_cd"),
                };
            }

            /// <summary>
            /// True when FilteredList is null or empty, which selects date mode. Validation, Clear,
            /// ToDictionary and the initial load all branch on this.
            /// </summary>
            public bool CanChangeCondition => FilteredList == null || !FilteredList.Any();

            private DateTime? _From;
            public DateTime? From
            {
                get { return _From; }
                set
                {
                    // Skipping equal values avoids redundant change notifications. The same
                    // pattern is used for To, Sort and IsDesc.
                    if (_From == value) { return; }
                    _From = value;
                    RaisePropertyChanged("From");
                }
            }
            private DateTime? _To;
            public DateTime? To
            {
                get { return _To; }
                set
                {
                    if (_To == value) { return; }
                    _To = value;
                    RaisePropertyChanged("To");
                }
            }
            /// <summary>
            /// Each entry pairs an ID with a text. ToDictionary reads only the ID and skips entries
            /// whose ID is null.
            /// </summary>
            public List<(int?, string)> FilteredList { get; set; } = new List<(int?, string)>();

            public List<Tuple<string, string>> SortItems { get; set; }

            private Tuple<string, string> _Sort;
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    if (_Sort == value) { return; }
                    _Sort = value;
                    RaisePropertyChanged("Sort");
                }
            }
            private bool _IsDesc;
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    if (_IsDesc == value) { return; }
                    _IsDesc = value;
                    RaisePropertyChanged("IsDesc");
                }
            }
            public string SortDirection
            {
                // A leading "-" marks descending order. SortOrder puts it in front of the field
                // name.
                get { return IsDesc ? "-" : ""; }
            }

            /// <summary>
            /// Resets direction to ascending and selects the first sort item. Dates are reset to
            /// the current month only in date mode, and FilteredList is left as it is.
            /// </summary>
            public void Clear()
            {
                IsDesc = false;

                if (this.CanChangeCondition)
                {
                    this.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    this.To = this.From.Value.AddMonths(1).AddDays(-1);
                }
                Sort = SortItems[0];
            }

            /// <summary>
            /// Date mode produces {DateField}_from = "gte:yyyy-MM-dd" and {DateField}_to =
            /// "lte:yyyy-MM-dd", with an empty string for a missing date. ID mode produces a single
            /// key: IDs 3, null and 7 become t_purchase_base_id = "in:3,7".
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                if (this.CanChangeCondition)
                {
                    return new Dictionary<string, string> {
                        { DateField + "_from", From != null ? "gte:" + From?.ToString("yyyy-MM-dd") : "" },
                        { DateField + "_to", To != null ? "lte:" + To?.ToString("yyyy-MM-dd") : "" }
                    };
                }
                return new Dictionary<string, string> {
                    {"t_purchase_base_id", "in:" + string.Join(",", this.FilteredList.Where(w => w.Item1 != null).Select(s => s.Item1.ToString()))  }
                };
            }

            /// <summary>
            /// Builds the Excel header text. It starts with the right-section code and a line
            /// break, then adds the date range and the sort description.
            /// </summary>
            public override String ToString()
            {
                var sb = new StringBuilder("&R" + Environment.NewLine);
                if (From != null || To != null)
                {
                    // A null date formats as empty text, so a range with only From set shows
                    // nothing after the ～.
                    sb.Append(string.Format(" " + DateName + ": {0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", From, To));
                }
                if (Sort != null)
                {
                    sb.Append(" ソート: " + Sort.Item1 + " " + (IsDesc ? "降順" : "昇順"));
                }
                return sb.ToString();
            }

            public override string SortOrder()
            {
                // Returns an empty string when there is no sort or the sort has no field name.
                if (string.IsNullOrEmpty(Sort?.Item2)) { return ""; }
                // For example, descending with purchase_code gives "-purchase_code".
                return this.SortDirection + Sort.Item2;
            }
        }
        #endregion
    }
}
