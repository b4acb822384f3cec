/*
 * View model for the O-2 property status list screen. It keeps the search conditions in the nested
 * `ho` object and loads results from `PropertyServices` into `Items`. It also exports the bound
 * grid to Excel. On the first Loaded event, `LoadedCommand` resets the conditions and runs
 * `SearchCommand`, which calls `SearchAsync` to validate, query, replace `Items` and update
 * `Total`. `ExportCommand` hands the grid to `Export`, which passes the condition text and several
 * formatting callbacks to `ExportToExcel`. `IsBusy` is raised during search and export and is
 * always cleared in `finally` blocks.
 */
using CSharpControls.Wpf;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.Resizing;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace PeldeRel.ViewModels
{
    public class OUT_O_2ViewModel : ViewModelBase
    {
        public const string WindowTitleId = "O-2";
        /// <summary>
        /// Used as the export title and in the export operation log entry.
        /// </summary>
        public const string WindowTitle = "物件状況一覧表";

        /// <summary>
        /// Command fields are created lazily by their property getters and then reused.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        private ListenerCommand<XamDataGrid> _ExportCommand;

        public override void Initialize()
        {
            base.Initialize();
            // Clearing `IsBusy` after base initialization keeps `LoadedCommand` from returning
            // early on its first run.
            IsBusy = false;
        }

        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // Returning while busy leaves `init` true, so a later Loaded event can still
                    // perform the initial reset and search.
                    if (IsBusy)
                        return;

                    if (init)
                    {
                        Condition.Clear();
                        // The async search lambda returns at its first await, so `init` becomes
                        // false before the search has finished; later Loaded events do nothing.
                        SearchCommand.Execute();
                        init = false;
                    }
                }));
            }
        }

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // Conditions, results and export state are reset only when the model's `DialogResult`
            // is Yes.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition.Clear();
                Items.Clear();
                // Makes a bound export control re-query `CanExport`, which in this class always
                // returns true.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // `SearchAsync` catches its own exceptions, so this async lambda does not let
                    // them escape.
                    _SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();
                    });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// The steps run in order: log, set busy, validate, call the service, check the status,
        /// then replace the items. Every early return still clears `IsBusy` in `finally`.
        /// </summary>
        public async Task SearchAsync()
        {
            AddOperationLog("OUT_O_2", "Search", FormTitle + "検索");
            IsBusy = true;
            try
            {
                List<string> errors = Condition.InputCheck();
                // A validation failure shows all collected messages and returns without calling
                // the service, leaving `Items` untouched.
                if (errors.Any())
                {
                    ShowMessage.ShowMessages(errors, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                SearchApiResponse<PropertyO2> response = await Service.SearchPropertyO2Async(Condition);
                // A nonzero `Status` is treated as a failed call: message E0033 is shown and the
                // previous `Items` are kept.
                if (response.Status != 0)
                {
                    var messages = new List<string>();
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                    ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                // An error code only shows the server message; there is no return, so the results
                // below are still loaded.
                if (response.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string>() { response.ErrorMessage }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // The list is replaced, not merged, so earlier results disappear even when the new
                // result set is empty.
                Items.Clear();
                Items.AddRange(response.Results);
                ExportCommand.RaiseCanExecuteChanged();
                // `Total` holds the count as text, so 25 results give "25".
                Total = Items.Count.ToString();

                if (!Items.Any())
                {
                    // The no-data message E0008 is shown after the list has already been cleared.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception from validation, the service call or list updates ends here with
                // message E0070 and a log entry.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "O-2物件状況一覧表検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Always true, so `ExportCommand` is never disabled by this check.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// The grid comes in as the command parameter. `Condition.ToString()` supplies the
        /// condition text, and the lambdas adjust field formats, summary-row borders and summary
        /// cell alignment.
        /// </summary>
        public void Export(XamDataGrid parameter)
        {
            string title = WindowTitle;
            AddOperationLog("OUT_O_2", "Export", title + "Excel出力");
            try
            {
                IsBusy = true;
                ExportToExcel(parameter, title, Condition.ToString(), null,
                    e =>
                    {
                        string fieldName = e.Field.Name;
                        // Every field except `ProjectCount` gets a thousands-separator format, so
                        // 1234567 is written as "1,234,567".
                        if (fieldName != "ProjectCount")
                        {
                            e.FormatSettings.FormatString = "#,##0";
                        }
                    },
                    null,
                    e =>
                    {
                        // The callback fires per summary, but only the first summary in the
                        // collection does the work, so the row is styled once.
                        if (e.Summary.ParentCollection[0] != e.Summary)
                            return;

                        // Columns that carry a summary are skipped. Every other column of the
                        // first field layout gets thin black borders on all four sides at the
                        // current row. This assumes the worksheet column index equals the field
                        // item index `i`.
                        List<string> summaryFields = e.Summary.ParentCollection.Select(s => s.SourceField.Name).ToList();
                        var fieldItems = parameter.FieldLayouts[0].FieldItems;
                        for (int i = 0; i < fieldItems.Count; i++)
                        {
                            if (summaryFields.Contains(fieldItems[i].Name))
                                continue;

                            WorksheetCell cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                            var black = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                            cell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.TopBorderColorInfo = black;
                            cell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.LeftBorderColorInfo = black;
                            cell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.RightBorderColorInfo = black;
                            cell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.BottomBorderColorInfo = black;
                        }
                    },
                    e =>
                    {
                        // The current summary cell is right-aligned.
                        e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].CellFormat.Alignment = HorizontalCellAlignment.Right;
                    },
                    null);
            }
            catch (Exception ex)
            {
                // Export failures are only logged; unlike search, no message is shown to the user.
                Logger.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void OnSortChanged(bool value)
        {
            // Only the direction flag changes; `SortOrder` turns it into a "-" prefix on the sort
            // key.
            Condition.IsDesc = value;
        }

        public PropertyServices Service { get; private set; } = new PropertyServices();

        /// <summary>
        /// Supplies the two text arguments used by the clear-confirmation flow handled in
        /// `ClearClickAsync`.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        public ObservableCollection<PropertyO2> Items { get; set; } = new ObservableCollection<PropertyO2>();

        /// <summary>
        /// Stays true until the first Loaded event that is not blocked by `IsBusy`.
        /// </summary>
        private bool init = true;

        #region SearchConditionプロパティ

        /// <summary>
        /// The search condition object that is shared by search, export text and clearing.
        /// </summary>
        public ho Condition { get; set; } = new ho();

        public class ho : ConditionBase
        {
            /// <summary>
            /// ラベルを変更可能かどうか
            /// </summary>
            public bool CanChangeCondition
            {
                get
                {
                    // While `FilteredItems` holds entries, those entries replace the single
                    // property selection in the request and the header text, and `Clear` keeps the
                    // property fields.
                    return FilteredItems == null || !FilteredItems.Any();
                }
            }

            #region property変数
            private DateTime? _TargetYm;
            private int? _PropertyId;
            private string _PropertyCode;
            private string _PropertyName;
            private Tuple<string, string> _Sort;
            private bool _IsDesc;
            #endregion

            #region プロパティ
            // プロパティの定義
            public DateTime? TargetYm
            {
                get { return _TargetYm; }
                set
                {
                    if (_TargetYm == value)
                        return;

                    _TargetYm = value;
                    RaisePropertyChanged("TargetYm");
                }
            }

            public int? PropertyId
            {
                get { return _PropertyId; }
                set
                {
                    if (_PropertyId == value)
                        return;

                    _PropertyId = value;
                    RaisePropertyChanged("PropertyId");
                }
            }

            public string PropertyCode
            {
                get { return _PropertyCode; }
                set
                {
                    if (_PropertyCode == value)
                        return;

                    _PropertyCode = value;
                    RaisePropertyChanged("PropertyCode");
                }
            }

            public string PropertyName
            {
                get { return _PropertyName; }
                set
                {
                    if (_PropertyName == value)
                        return;

                    _PropertyName = value;
                    RaisePropertyChanged("PropertyName");
                }
            }

            public string SortDirection
            {
                // "-" marks descending; ascending uses no prefix.
                get { return IsDesc ? "-" : ""; }
            }

            public override string SortOrder()
            {
                // For example, Sort ("案件数", "project_count") with `IsDesc` true gives
                // "-project_count". A null Sort or an empty key gives "".
                return !String.IsNullOrEmpty(Sort?.Item2) ? SortDirection + Sort.Item2 : "";
            }

            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    // `Tuple` does not overload ==, so this is a reference check; a new tuple with
                    // equal values still raises the change.
                    if (_Sort == value)
                        return;

                    _Sort = value;
                    RaisePropertyChanged("Sort");
                }
            }

            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    if (_IsDesc == value)
                        return;

                    _IsDesc = value;
                    RaisePropertyChanged("IsDesc");
                }
            }
            #endregion

            /// <summary>
            /// clear event
            /// </summary>
            public void Clear()
            {
                // 初期値SET
                TargetYm = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                // The property selection is cleared only when no filtered list is active.
                if (CanChangeCondition)
                {
                    PropertyId = null;
                    PropertyCode = string.Empty;
                    PropertyName = string.Empty;
                }
                
                // Resets to the first `SortItems` entry, property code, in ascending order.
                // `First()` throws if `SortItems` has been emptied.
                Sort = SortItems.First();
                IsDesc = false;

            }

            /// <summary>
            /// InputCheck
            /// </summary>
            /// <returns>List<string></returns>
            public List<string> InputCheck()
            {
                var result = new List<string>();
                // `TargetYm` is the only required input; the other conditions are optional.
                if (!TargetYm.HasValue)
                {
                    result.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { "対象年月" }));
                }
                return result;
            }

            public override Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                if (TargetYm.HasValue)
                {
                    // Each value is the display name of the condition type followed by the value.
                    // Here that is the year and month joined by a hyphen, with no day.
                    data.Add("target_ym", EnumDisplayName.GetName(ConditionTypes.Equal) + TargetYm?.ToString("yyyy-MM"));
                }

                if (CanChangeCondition)
                {
                    if (PropertyId.HasValue)
                    {
                        data.Add("property_id", EnumDisplayName.GetName(ConditionTypes.Equal) + PropertyId);
                    }
                }
                else
                {
                    // `PropertyId` is ignored here. Ids 3, null and 7 give the IN prefix followed
                    // by "3,7"; entries with a null id are skipped.
                    data.Add("prm_property_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", FilteredItems.Where(w => w.Item1.HasValue).Select(s => s.Item1.ToString())));
                }

                return data;
            }
            
            /// <summary>
            /// ToString
            /// </summary>
            /// <returns>string</returns>
            public override string ToString()
            {
                // Starts with "&R" and a line break; in Excel header and footer text, "&R" selects
                // the right-hand section.
                StringBuilder sb = new StringBuilder("&R" + System.Environment.NewLine);

                if (TargetYm.HasValue)
                {
                    sb.Append(string.Format(" 対象年月: {0:yyyy/MM}", TargetYm));
                }

                if (CanChangeCondition)
                {
                    if (PropertyId.HasValue)
                    {
                        // The name is printed only when an id is set, so a name typed without an
                        // id is not shown.
                        sb.Append(" 物件名: " + PropertyName);
                    }
                }
                else
                {
                    // Shows the names of entries that have an id, ordered with the default string
                    // comparison.
                    sb.Append(" 物件番号: " + string.Join(",", FilteredItems.Where(w => w.Item1.HasValue).Select(s => s.Item2).OrderBy(o => o)));
                }

                if (Sort != null)
                {
                    sb.Append(" ソート: " + Sort.Item1 + " ");
                    // Labels the direction as descending or ascending.
                    sb.Append(IsDesc ? "降順" : "昇順");
                }

                return sb.ToString();
            }

            //プルダウンの情報をフィルタで使う
            public List<(int? Id, string Name)> FilteredItems { get; set; } = new List<(int? Id, string Name)>();

            /// <summary>
            /// Each entry pairs a display label with the key used by `SortOrder`; the first entry
            /// is the default applied by `Clear`.
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>()
            {
                Tuple.Create("物件番号", "property_code"),
                Tuple.Create("案件数", "project_count"),
                Tuple.Create("見積金額", "estimate_amount"),
                Tuple.Create("受注金額", "order_amount"),
                Tuple.Create("発注金額", "purchase_order_amount"),
                Tuple.Create("仕入金額", "purchase_amount"),
                Tuple.Create("売上金額", "sale_amount")
            };
        }
        #endregion
    }
}
