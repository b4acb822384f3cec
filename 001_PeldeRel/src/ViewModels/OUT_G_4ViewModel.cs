/*
 * Shows a deposit allocation table: it checks the chosen month, fetches deposits from
 * DepositsServices, reshapes them into grid rows, and exports the grid to Excel. On the first
 * Loaded event the condition is reset and SearchCommand runs SearchAsync, which validates, calls
 * the service and fills Items. Items and ExportCommand are shared by search, clear and export, and
 * IsBusy is raised around each search and export. Each deposit becomes one header row with Idx 0,
 * followed by project rows numbered from 1. G4SumCalculator totals only the Idx 0 rows, so each
 * deposit counts once in a column total.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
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
using System.Windows.Forms;
using System.Windows.Media;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Grid summary whose calls run BeginCalculation, then Aggregate once per record, then
    /// EndCalculation, all sharing the sum field.
    /// </summary>
    public class G4SumCalculator : SummaryCalculator
    {
        public override string Description => "G4SumCalculator";

        public override string Name => "G4SumCalculator";
        /// <summary>
        /// Running total for one summary pass; BeginCalculation zeroes it, so no value carries over
        /// from an earlier pass.
        /// </summary>
        long sum;
        public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
        {

            // Only rows with Idx 0, the deposit header rows built in SearchAsync, are added;
            // project rows with Idx 1 and up are skipped.
            if ((((DataRecord)record).DataItem as DepositG4).Idx == 0)
            {
                // A value that cannot be unboxed as long, such as null or a differently typed
                // number, throws here, and the empty catch leaves the sum unchanged.
                try
                {
                    sum += (long)dataValue;
                }
                catch { }
            }


        }
        public override void BeginCalculation(SummaryResult summaryResult)
        {
            sum = 0;

        }

        /// <summary>
        /// The summary is offered only for fields that Utilities.IsNumericType accepts.
        /// </summary>
        public override bool CanProcessDataType(Type dataType)
        {
            return Utilities.IsNumericType(dataType);
        }

        public override object EndCalculation(SummaryResult summaryResult)
        {
            return sum;
        }

   

        /// <summary>
        /// The "C" format shows the total as currency in the current culture.
        /// </summary>
        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            return string.Format("{0:C}", summaryResultValue);
        }
    }



    public class OUT_G_4ViewModel : ViewModelBase
    {
        #region 初期表示
        public const string WindowTitleId = "G-4";
        public const string WindowTitle = "入金割振表";

        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 明細行
        /// </summary>
        public ObservableCollection<PeldeRel.Models.DepositG4> Items { get; set; } = new ObservableCollection<DepositG4>();
        /// <summary>
        /// Starts with IsBusy false so the first Loaded event is not ignored.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IsBusy = false;

        }


        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Created on first access and reused; a load while busy does nothing, and the init
                // flag limits the reset and search to the first load.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(delegate ()
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    //初期表示事に設定する
                    if (init)
                    {
                        // The condition is cleared before searching so TargetYm holds day 1 of the
                        // current month, which passes ConditionValidation.
                        Condition.Clear();
                        // 画面表示の時データを1回目検索する
                        SearchCommand.Execute();
                        // Execute starts the async search without awaiting it, so init turns false
                        // while the search may still be running.
                        init = false;
                    }

                }));
            }
        }
        /// <summary>
        /// 条件クリア
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // The condition and rows are reset only when the user answers Yes.
            if (model.DialogResult == DialogResult.Yes)
            {
                //条件を初期化
                Condition.Clear();
                //明細行をクリアする
                Items.Clear();
                // Asks bound controls to query CanExport again now that Items is empty.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// True until the first Loaded event has run its search.
        /// </summary>
        private bool init = true;

        public DepositsServices Service { get; private set; } = new DepositsServices();

        /// <summary>
        /// クリアボタン
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });
        #endregion


        #region 条件用プロパティ
        public gr Condition { get; set; } = new gr();
        /// <summary>
        /// Search condition bound to the screen; each setter raises PropertyChanged only when the
        /// value really changes.
        /// </summary>
        public class gr : Models.Conditions.ConditionBase
        {
            private DateTime? _TargetYm;
            private int? _SupplierId;
            private string _SupplierCode;
            private string _SupplierName;

            public DateTime? TargetYm
            {
                get { return _TargetYm; }
                set
                {
                    if (_TargetYm == value) return;
                    _TargetYm = value;
                    RaisePropertyChanged();
                }
            }
            public int? SupplierId
            {
                get { return _SupplierId; }
                set
                {
                    if (_SupplierId == value) return;
                    _SupplierId = value;
                    RaisePropertyChanged();
                }
            }
            public string SupplierCode
            {
                get { return _SupplierCode; }
                set
                {
                    if (_SupplierCode == value) return;
                    _SupplierCode = value;
                    RaisePropertyChanged();
                }
            }
            public string SupplierName
            {
                get { return _SupplierName; }
                set
                {
                    if (_SupplierName == value) return;
                    _SupplierName = value;
                    RaisePropertyChanged();
                }
            }

            public override string SortOrder()
            {
                return string.Empty;
            }
            public void Clear()
            {
                // Resets to midnight on day 1 of the current month and clears the supplier fields,
                // leaving no supplier filter.
                TargetYm = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                SupplierId = null;
                SupplierCode = String.Empty;
                SupplierName = String.Empty;

            }

            //条件Json
            public override Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                if (TargetYm.HasValue)
                {
                    // The value is the display name of ConditionTypes.Equal followed by the month
                    // as six digits, year then month; with no month the key is left out.
                    dict.Add("target_ym", Enums.EnumDisplayName.GetName(ConditionTypes.Equal) + TargetYm?.ToString("yyyyMM"));
                }
                if (SupplierId.HasValue)
                {
                    // Added only when a supplier is chosen; with none the dictionary has no
                    // supplier key and all suppliers match.
                    dict.Add("m_supplier_id", Enums.EnumDisplayName.GetName(ConditionTypes.Equal) + SupplierId);
                }
                return dict;
            }

            public override string ToString()
            {

                // Builds the condition text that Export passes to ExportToExcel: "&R", a newline,
                // the month, then the supplier.
                var sb = new StringBuilder("&R" + Environment.NewLine);
                if (TargetYm != null)
                {
                    sb.Append($" 入金年月: {TargetYm:yyyy/MM}");
                }
                // The supplier reads 全て whenever SupplierId is null, even if SupplierName still
                // holds text.
                sb.Append(" 得意先: " + (this.SupplierId == null ? "全て" : this.SupplierName));
                return sb.ToString();
            }
        }

        #endregion


        #region 検索処理
        private ViewModelCommand _SearchCommand;

        /// <summary>
        /// Created once; the command's async lambda awaits SearchAsync, so Execute returns before
        /// the search finishes.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                    _SearchCommand = new ViewModelCommand(async () => await SearchAsync());
                return _SearchCommand;
            }
        }
        /// <summary>
        /// 検索ボタン押下時処理
        /// </summary>
        /// <returns></returns>
        public async Task SearchAsync()
        {
            //操作ログ出力
            AddOperationLog("OUT_G_4", "Search", FormTitle + "検索");
            // Validation runs before IsBusy is set, so an early return here leaves the busy flag
            // alone.
            List<string> messages = ConditionValidation();

            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            // The outer finally clears IsBusy on every path, including the early returns and the
            // catch below.
            try
            {
                SearchApiResponse<DepositG4> response;
                List<string> messages2;
                try
                {
                    response = await this.Service.SearchDepositsG4Async(this.Condition);
                    // A status other than Ok shows E0033 with 検索 and returns, leaving the previous
                    // rows on screen.
                    if (response.Status != SearchApiResponse<DepositG4>.ResponseStatus.Ok)
                    {
                        messages2 = new List<string>();
                        messages2.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[1]
                        {
                        "検索"
                        }));
                        ShowMessage.ShowMessages(messages2, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    // A non-null ErrorCode only shows its message; processing of Results still
                    // continues.
                    if (response.ErrorCode != null)
                    {
                        ShowMessage.ShowMessages(new List<string>
            {
                response.ErrorMessage
                    }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    // GroupBy keeps groups in order of first appearance, so this sort fixes the
                    // grid order by deposit code, then supplier name.
                    response.Results = response.Results.OrderBy((DepositG4 o) => o.DepositCode).ThenBy((DepositG4 o) => o.SupplierName);
                    List<DepositG4> arr = new List<DepositG4>();

                    // Each deposit code and supplier pair yields one header row followed by one
                    // row per allocation that has a project code.
                    response.Results.GroupBy((DepositG4 g) => new { g.DepositCode, g.SupplierName }).ToList().ForEach(x =>
                    {
                        var idx = 0;
                        DepositG4 firstItem = x.First();
                        // Sum skips null amounts and gives 0 when every amount is null, so Value
                        // does not fail. Example: allocations of 300 and 200 give 500.
                        var allocationsAmount = x.Sum((DepositG4 s) => s.AllocationsAmount).Value;

                        // The header takes its date, code and payment from the first row of the
                        // group. Example: payment 1000 and allocations 500 give an unallocated
                        // amount of 500.
                        arr.Add(new DepositG4
                        {
                            DepositDate = firstItem.DepositDate,
                            DepositCode = firstItem.DepositCode,
                            SupplierName = firstItem.SupplierName,
                            PaymentSum = firstItem.PaymentSum,
                            AllocationsAmount = allocationsAmount,
                            UnallocatedAmount = firstItem.PaymentSum - allocationsAmount,
                            Idx = idx
                        });

                        // Running balance for the project rows: payment 1000 with allocations 300
                        // and 200 gives 700 on row Idx 1 and 500 on row Idx 2.
                        long? unallocatedAmount = firstItem.PaymentSum;
                        x.ToList().ForEach(delegate (DepositG4 xx)
                        {
                            // Rows with an empty project code count in the header total but get no
                            // row of their own and do not lower the running balance.
                            if (!string.IsNullOrEmpty(xx.ProjectCode))
                            {
                              
                                idx += 1;
                                unallocatedAmount -= xx.AllocationsAmount;

                                // Project rows carry PaymentSum 0 and no deposit date or code, so
                                // a plain column sum counts each payment only once.
                                arr.Add(new DepositG4
                                {
                                    ProjectCode = xx.ProjectCode,
                                    ProjectName = xx.ProjectName,
                                    SupplierName = xx.SupplierName,
                                    PaymentSum = 0,
                                    AllocationsAmount = xx.AllocationsAmount,
                                    UnallocatedAmount = unallocatedAmount,
                                    Idx = idx
                                });
                            }

                        });
                    });
                    response.Results = arr;
                    // The old rows are cleared and the new ones added in order, header first, then
                    // its project rows.
                    Items.Clear();                 
                    Items.AddRange(response.Results); //明細リスト表示
                    ExportCommand.RaiseCanExecuteChanged();

                }
                catch (Exception)
                {
                    // Any failure in the service call or in reshaping shows E0070 and is logged,
                    // and no rows are changed.
                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    Logger.Error(MethodBase.GetCurrentMethod().Name + "G-4入金割振表検索処理失敗");
                    return;
                }
            }
            finally
            {
                IsBusy = false;
            }

        }
        #endregion

        #region Excel出力
        private ListenerCommand<XamDataGrid> _ExportCommand;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                return _ExportCommand;
            }
        }
        /// <summary>
        /// Always allows export; the check for empty Items is done inside Export.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// 出力ボタン
        /// </summary>
        public void Export(XamDataGrid parameter)
        {
            var form = WindowTitle;
            AddOperationLog("OUT_G_4", "Export", form + "Excel出力");

            try
            {
                // With no rows, E0008 is shown before IsBusy is set; the finally still sets it
                // false.
                if (!Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                var csvType = parameter.FieldLayouts[0].FieldItems.Select(s => s.Name).ToList();

                IsBusy = true;

                // Sends the grid, the window title and the condition text to ExportToExcel, along
                // with callbacks for number formats, summary borders and summary cells.
                ExportToExcel(parameter, form, Condition.ToString(), null
                               , e =>
                               {
                                   var field = e.Field.Name;

                                   // Every exported field gets the "#,##0" format, whatever its
                                   // name.
                                   e.FormatSettings.FormatString = "#,##0";

                               }
                               , null
                               , e =>
                               {
                                   // Only the first summary in the collection passes this test, so
                                   // borders are drawn once per summary row.
                                   if ((ReferenceEquals(e.Summary.ParentCollection[0], e.Summary)))
                                   {

                                       var columns = e.Summary.ParentCollection.Select(s => s.SourceField.Name).ToList();
                                       // Grid field index i is used as the worksheet column index;
                                       // columns that carry a summary are skipped here and only
                                       // the others get thin black borders.
                                       for(int i=0; i < parameter.FieldLayouts[0].FieldItems.Count; i++)
                                       {

                                           var name = parameter.FieldLayouts[0].FieldItems[i].Name;
                                           if (columns.Contains(name))
                                           {
                                               continue;
                                           }
                                           var worksheetCell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                                           worksheetCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                                           worksheetCell.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Colors.Black);
                                           worksheetCell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                                           worksheetCell.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Colors.Black);
                                           worksheetCell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                                           worksheetCell.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Colors.Black);
                                           worksheetCell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                                           worksheetCell.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Colors.Black);

                                       }
                                   }
                               },
                               (e) =>
                               {
                                   // Each summary cell is right-aligned, and the ProjectName
                                   // summary cell is overwritten with the label 【合計】.
                                   var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
                                   cell.CellFormat.Alignment = HorizontalCellAlignment.Right;
                                   if (e.Summary.SourceField.Name == "ProjectName")
                                   {

                                       cell.Value = "【合計】";
                                   }

                               }
                               , null);

            }
            catch (Exception ex)
            {
                // Export errors are only logged, with no message to the user, and IsBusy is reset
                // below.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion



        /// <summary>
        /// 条件チェックを行います。
        /// </summary>
        private List<string> ConditionValidation()
        {
            List<string> messages = new List<string>();


            // Only the month is required; a missing supplier means all suppliers, so it is not
            // checked.
            if (!Condition.TargetYm.HasValue)
            {
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { "入金年月" }));
            }

            return messages;
        }





    }
}
