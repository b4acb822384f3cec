/*
 * A screen model lists project orders and exports them to Excel. The nested condition object holds
 * the filters: a management-code prefix, an order-date range, a supplier and a sort choice. It
 * turns them into the query dictionary for the project search service and into the header text for
 * the export. The first load resets the conditions and runs a search. SearchAsync validates the
 * conditions, calls the service, replaces Items and updates Total, and IsBusy is set while it
 * runs. When the condition's FilteredItems list is non-empty, the filters are locked and the
 * search sends only that list of ids.
 */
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
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public class OUT_B_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Used with WindowTitle in the log message written when a search fails.
        /// </summary>
        public const string WindowTitleId = "B-2";
        public const string WindowTitle = "案件受注一覧表";

        public OUT_B_2ViewModel()
        {
        }

        #region Condition変更通知プロパティ
        /// <summary>
        /// One instance serves validation, the search request and the export header text, so all
        /// three always see the same filter values.
        /// </summary>
        public vw Condition { get; set; } = new vw();

        /// <summary>
        /// Setters compare with the stored value first, so a change notification is raised only
        /// when the value actually changes.
        /// </summary>
        public class vw : ConditionBase
        {
            private string _ProjectManageCode;

            private DateTime? _OrderDateFrom;

            private DateTime? _OrderDateTo;

            private int? _SupplierId;

            private string _SupplierCode;

            private string _SupplierName;

            /// <summary>
            /// FilteredItems starts as an empty list, so this is true by default. When it is false,
            /// Clear keeps the filter fields, ToDictionary sends only ids, ToString omits the
            /// filters and ConditionValidation skips its checks.
            /// </summary>
            public bool CanChangeCondition => FilteredItems == null || FilteredItems.Any() == false;

            public string ProjectManageCode
            {
                get
                {
                    return _ProjectManageCode;
                }
                set
                {
                    if (_ProjectManageCode == value)
                        return;
                    _ProjectManageCode = value;
                    RaisePropertyChanged();
                }
            }

            public DateTime? OrderDateFrom
            {
                get
                {
                    return _OrderDateFrom;
                }
                set
                {
                    if (_OrderDateFrom == value)
                        return;
                    _OrderDateFrom = value;
                    RaisePropertyChanged();
                }
            }

            public DateTime? OrderDateTo
            {
                get
                {
                    return _OrderDateTo;
                }
                set
                {
                    if (_OrderDateTo == value)
                        return;
                    _OrderDateTo = value;
                    RaisePropertyChanged();
                }
            }

            public int? SupplierId
            {
                get
                {
                    return _SupplierId;
                }

                set
                {
                    if (_SupplierId == value)
                        return;
                    _SupplierId = value;
                    RaisePropertyChanged();
                }
            }

            public string SupplierCode
            {
                get
                {
                    return _SupplierCode;
                }
                set
                {
                    if (_SupplierCode == value)
                        return;
                    _SupplierCode = value;
                    RaisePropertyChanged();
                }
            }

            public string SupplierName
            {
                get
                {
                    return _SupplierName;
                }
                set
                {
                    if (_SupplierName == value)
                        return;
                    _SupplierName = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// An empty string for ascending order, so SortOrder emits the bare key.
            /// </summary>
            public string SortDirection => IsDesc ? "-" : "";

            /// <summary>
            /// Puts the direction prefix in front of the sort key. For example, Sort set to the
            /// delivery_date entry with IsDesc true gives "-delivery_date". A null Sort or an empty
            /// key gives "".
            /// </summary>
            public override string SortOrder()
            {
                return string.IsNullOrEmpty(Sort?.Item2) ? "" : SortDirection + Sort.Item2;
            }
            private Tuple<string, string> _Sort;

            /// <summary>
            /// System.Tuple does not overload ==, so this check compares references, and assigning
            /// a new tuple with equal contents still raises a notification.
            /// </summary>
            public Tuple<string, string> Sort { get { return _Sort; } set { if (_Sort == value) return; _Sort = value; RaisePropertyChanged(); } }

            private bool _IsDesc;

            public bool IsDesc { get { return _IsDesc; } set { if (_IsDesc == value) return; _IsDesc = value; RaisePropertyChanged(); } }

            /// <summary>
            /// Entries whose Id is null are dropped when the IN condition is built.
            /// </summary>
            public List<(int? Id, string Name)> FilteredItems { get; set; } = new List<(int? Id, string Name)>();

            /// <summary>
            /// Item1 is the label shown in the export header and Item2 is the key sent as the sort
            /// order. Clear relies on this list having at least one entry, because index 0 is the
            /// default.
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>
                {
                    Tuple.Create("案件No", "project_code")
                    , Tuple.Create("納期", "delivery_date")
                    , Tuple.Create("受注金額", "total_amount")
                    , Tuple.Create("得意先", "supplier_cd")
                    , Tuple.Create("得意先担当", "m_supplier_staffs.staff_cd")
                    , Tuple.Create("受注日", "order_date"),
                };

            /// <summary>
            /// Resets the filters only while they are unlocked, but always resets the sort to the
            /// first entry in ascending order.
            /// </summary>
            public void Clear()
            {
                if (this.CanChangeCondition)
                {
                    this.ProjectManageCode = string.Empty;
                    int year = DateTime.Now.Year;
                    int month = DateTime.Now.Month;
                    // Adding a month to the 1st and stepping back a day lands on the last day of
                    // the current month. In a 30-day month, for example, the range is the 1st to
                    // the 30th.
                    this.OrderDateFrom = new DateTime(year, month, 1);
                    this.OrderDateTo = this.OrderDateFrom.Value.AddMonths(1).AddDays(-1);
                    this.SupplierId = null;
                    this.SupplierCode = string.Empty;
                    this.SupplierName = string.Empty;
                }
                // ソートモードをリセット
                this.Sort = this.SortItems[0];
                this.IsDesc = false;
            }

            /// <summary>
            /// Each value is the display name of a condition type followed by the operand. For
            /// example, SupplierId 12 becomes the Equal name plus "12" under "m_supplier_id", and
            /// dates are written in yyyy-MM-dd form.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                var dic = new Dictionary<string, string>();
                if (this.CanChangeCondition)
                {
                    // An empty or null code adds no key, so no prefix filter is sent.
                    if (!string.IsNullOrEmpty(this.ProjectManageCode))
                    {
                        dic.Add("project_manage_code", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + this.ProjectManageCode);
                    }
                    if (this.OrderDateFrom.HasValue)
                    {
                        dic.Add("order_date_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + this.OrderDateFrom?.ToString("yyyy-MM-dd"));
                    }
                    if (this.OrderDateTo.HasValue)
                    {
                        dic.Add("order_date_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + this.OrderDateTo?.ToString("yyyy-MM-dd"));
                    }
                    if (this.SupplierId.HasValue)
                    {
                        dic.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + this.SupplierId);
                    }
                }
                else
                {
                    // When locked, only this key is sent. Ids 3, null and 7 produce "3,7" after
                    // the IN display name. If every id is null, the operand is empty.
                    dic.Add("t_project_base_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", this.FilteredItems.Where(w => w.Id.HasValue).Select(s => s.Id.ToString())));
                }
                return dic;
            }

            public override string ToString()
            {
                // Pieces are appended on one line after the leading text and a newline. The string
                // is passed to ExportToExcel as the condition text of the output.
                var sb = new StringBuilder("&R" + Environment.NewLine);
                if (this.CanChangeCondition)
                {
                    if (!string.IsNullOrEmpty(this.ProjectManageCode))
                    {
                        sb.Append(" 管理番号: " + this.ProjectManageCode);
                    }
                    // Printed when either end is set, and a missing end leaves its side of the
                    // range blank.
                    if (this.OrderDateFrom.HasValue || this.OrderDateTo.HasValue)
                    {
                        sb.Append($" 受注日: {this.OrderDateFrom:yyyy/MM/dd} ～ {this.OrderDateTo:yyyy/MM/dd}");
                    }
                    if (this.SupplierId.HasValue)
                    {
                        // The test uses SupplierId but prints SupplierName, so the name must be
                        // kept in step with the id for the header to match the filter.
                        sb.Append(" 得意先: " + this.SupplierName);
                    }
                }
                // Sort details are printed even when the filters are locked.
                if (this.Sort != null)
                {
                    sb.Append($" ソート: {this.Sort.Item1} ");
                    sb.Append(this.IsDesc ? "降順" : "昇順");
                }
                return sb.ToString();
            }
        }
        #endregion

        #region ClearParam変更通知プロパティ
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });
        #endregion

        // サービス
        public ProjectBaseServices Service { get; private set; } = new ProjectBaseServices();

        #region Items
        public ObservableCollection<Project> Items { get; set; } = new ObservableCollection<Project>();
        #endregion

        /// <summary>
        /// Lets LoadedCommand do its reset-and-search only the first time the view loads.
        /// </summary>
        private bool init = true;

        public override void Initialize()
        {
            base.Initialize();

            // Clears any busy state before the first load, because LoadedCommand does nothing
            // while IsBusy is true.
            this.IsBusy = false;
        }

        #region LoadedCommand
        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // If the view loads while busy, init stays true, so a later load still
                        // performs the first search.
                        if (this.IsBusy)
                            return;

                        if (this.init)
                        {
                            this.Condition.Clear();
                            // Execute starts the async search without awaiting it, so init is
                            // cleared before the search finishes.
                            this.SearchCommand.Execute();
                            this.init = false;
                        }
                    });
                }
                return _loadedCommand;
            }
        }
        #endregion

        #region ClearCommand

        /// <summary>
        /// Acts only when the user answers Yes. The condition reset follows the lock rule in Clear,
        /// and the result list is emptied whether or not the filters are locked.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            if (model.DialogResult == DialogResult.Yes)
            {
                this.Condition.Clear();
                this.Items.Clear();
                // Export availability is re-queried after Items changes.
                this.ExportCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region SearchCommand

        private ViewModelCommand _SearchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The async lambda is not awaited by the command. Exceptions from the service
                    // call are caught inside SearchAsync itself.
                    _SearchCommand = new ViewModelCommand(async () => await this.SearchAsync());
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// The operation log is written before validation, so even a rejected search is logged.
        /// </summary>
        public async Task SearchAsync()
        {
            this.AddOperationLog("OUT_B_2", "Search", $"{this.FormTitle}検索");
            var messages = this.ConditionValidation();
            // A validation failure returns before IsBusy is set, so nothing needs resetting.
            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            this.IsBusy = true;

            try
            {
                SearchApiResponse<Project> res = await Service.SearchProjectAsync(this.Condition);
                // On a non-Ok status, Items keeps the previous results. Returning inside try still
                // runs the finally block, so IsBusy is reset.
                if(res.Status != SearchApiResponse<Project>.ResponseStatus.Ok)
                {
                    var messageError = new List<string>();
                    messageError.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(messageError, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                // A server error message is shown, but processing continues and Items is still
                // replaced with res.Results.
                if(res.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string>() { res.ErrorMessage }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                this.Items.Clear();
                this.Items.AddRange(res.Results);
                this.ExportCommand.RaiseCanExecuteChanged();

                // Total holds the row count as text.
                this.Total = this.Items.Count.ToString();
                // An empty result is reported to the user, but Items is left empty and Total is
                // "0".
                if (!this.Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);                    
                }
            }
            catch (Exception)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                // The failure is logged by name only. Exception details are not recorded here, and
                // Items may already have been cleared.
                this.Logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}{WindowTitleId}{WindowTitle}検索処理失敗");
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion

        #region ExportCommand
        private Livet.Commands.ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid> _ExportCommand;

        public Livet.Commands.ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new Livet.Commands.ListenerCommand<Infragistics.Windows.DataPresenter.XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Uses the WPF grid passed as the command parameter, so the exported columns and summaries
        /// follow the grid's layout rather than Items directly.
        /// </summary>
        public void Export(Infragistics.Windows.DataPresenter.XamDataGrid parameter)
        {
            string windowTitle = WindowTitle;
            this.AddOperationLog("OUT_B_2", "Export", $"{windowTitle}Excel出力");

            try
            {
                // An empty list shows the no-data message and returns before IsBusy is set. The
                // finally block still sets IsBusy to false.
                if (!this.Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                    return;
                }

                this.IsBusy = true;

                ExportToExcel(parameter, windowTitle, Condition.ToString(), null
                    , e => e.FormatSettings.FormatString = "#,##0"
                    , null
                    , e =>
                    {
                        // The check matches only the first summary in the collection, so the
                        // borders are drawn once per summary row rather than once per summary.
                        if (e.Summary.ParentCollection[0] == e.Summary)
                        {
                            var summaryKeys = e.Summary.ParentCollection.Select(s => s.SourceField.Name).ToList();
                            // The field position in the first layout is used as the worksheet
                            // column index, so this assumes the sheet columns follow the grid
                            // field order.
                            for (int count = 0; count < parameter.FieldLayouts[0].FieldItems.Count; count++)
                            {
                                var field = parameter.FieldLayouts[0].FieldItems[count];
                                // Columns without a summary get thin black borders. For example,
                                // if there are fields A, B and C and only C has a summary, cells A
                                // and B of that row are boxed.
                                if (!summaryKeys.Contains(field.Name))
                                {
                                    // マーキング
                                    var worksheetCell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[count];
                                    worksheetCell.CellFormat.TopBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                                    worksheetCell.CellFormat.TopBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    worksheetCell.CellFormat.LeftBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                                    worksheetCell.CellFormat.LeftBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    worksheetCell.CellFormat.RightBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                                    worksheetCell.CellFormat.RightBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                    worksheetCell.CellFormat.BottomBorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                                    worksheetCell.CellFormat.BottomBorderColorInfo = new Infragistics.Documents.Excel.WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                }
                            }
                        }
                    }
                    , e =>
                    {
                        // Every summary cell is right-aligned.
                        var worksheetCell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
                        worksheetCell.CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Right;
                        // The summary cell for the supplier staff column has its value replaced
                        // with a total label.
                        if (e.Summary.SourceField.Name == nameof(Project.SupplierStaffName))
                        {
                            worksheetCell.Value = "【合計】";
                        }
                    }
                    , null);
            }
            catch (System.Exception ex)
            {
                // Export failures are only logged, and the user sees no message.
                this.Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion

        #region OnSortChanged
        /// <summary>
        /// Changing IsDesc alters both the "-" prefix produced by SortOrder and the direction word
        /// in the header text.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            this.Condition.IsDesc = value;
        }

        #endregion

        #region private
        /// <summary>
        /// Returns the error texts, and an empty list means the search may run. For example, only
        /// OrderDateFrom set passes, both dates missing gives E0001, and From later than To gives
        /// E0091. When the filters are locked, no checks run.
        /// </summary>
        private List<string> ConditionValidation()
        {
            List<string> messages = new List<string>();

            if (this.Condition.CanChangeCondition)
            {
                // 未入力チェック
                if (!this.Condition.OrderDateFrom.HasValue && !this.Condition.OrderDateTo.HasValue)
                {
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "受注日"));
                }

                // 大小チェック
                if (this.Condition.OrderDateFrom.HasValue && this.Condition.OrderDateTo.HasValue)
                {
                    if (this.Condition.OrderDateFrom.Value > this.Condition.OrderDateTo.Value)
                    {
                        messages.Add(ShowMessage.GetErrorMessage(MessageError.E0091, "受注日"));
                    }
                }
            }

            return messages;
        }
        #endregion
    }
}
