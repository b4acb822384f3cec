/*
 * Backs the payment schedule screen. It keeps the search conditions, checks that a target month is
 * set, fetches PaymentL4 rows through PaymentSummaryServices into Items, and exports the bound
 * grid to Excel with custom number, border and alignment formatting. The first Loaded event resets
 * the conditions to the current month and runs a search; later Loaded events do nothing. The
 * shared IsBusy flag is set while a search or export runs and blocks the load command. The nested
 * Conditions class turns the user's choices into the request dictionary and into the header text
 * used by the export.
 */
using GrapeCity.ActiveReports.Document;
using Infragistics.Documents.Excel;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using System.Collections.ObjectModel;
using System;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using System.Reflection;
using PeldeRel.Models.Common;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using System.Windows.Forms;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using System.Threading.Tasks;
using PeldeRel.Infrastructures;
using PeldeRel.Models.Conditions;
using System.Text;
using System.Linq.Expressions;
using Infragistics.Windows.DataPresenter.ExcelExporter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 支払予定表画面
    /// </summary>
    public class OUT_L_4ViewModel : ViewModelBase
    {
        #region 定数
        // 画面ID
        public const string WindowTitleId = "L-4";
        // 画面名
        public const string WindowTitle = "支払予定表";
        #endregion
        /// <summary>
        /// SQLServerとの通信に使う内部データ
        /// </summary>
        public PaymentSummaryServices Service { get; private set; } = new PaymentSummaryServices();
        /// <summary>クリア</summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, then the busy flag is forced off so the first
            // Loaded event is not ignored.
            base.Initialize();
            this.IsBusy = false;
        }

        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // The command is created on first access and reused after that.
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // Ignores the event while a search or export has IsBusy set.
                        if (IsBusy)
                        {
                            return; //ダブルクリック対応
                        }
                        // The init flag limits the reset-and-search to the first Loaded event, so
                        // returning to the screen keeps the user's conditions and results.
                        if (init)
                        {   //初期化時のみ実行
                            // Clear runs before the search so TargetYm holds the first day of the
                            // current month and passes the required-month check.
                            Condition.Clear();
                            // The command wraps an async lambda, so Execute can return before the
                            // search finishes and init is cleared right away.
                            SearchCommand.Execute();
                            init = false;
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// クリア確認ダイアログのイベント。
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base dialog handling runs first; nothing is reset unless the user answered Yes.
            base.ClearClickAsync(model);
            if (model.DialogResult == DialogResult.Yes)
            {
                // Clear resets the conditions to the current month and empty supplier and staff
                // fields, not to a blank month.
                Condition.Clear();
                Items.Clear();
                // Tells the bound export control to query CanExport again after the rows are
                // removed.
                this.ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #region 検索処理
        /// <summary>
        /// 検索コマンド
        /// </summary>
        private ViewModelCommand _SearchCommand;
        /// <summary>
        /// Created lazily on first access; each execution awaits SearchAsync.
        /// </summary>
        public ViewModelCommand SearchCommand => _SearchCommand ?? (_SearchCommand = new ViewModelCommand(async() => await SearchAsync()));
        /// <summary>
        /// 初期化フラグ
        /// </summary>
        private bool init = true;
        /// <summary>
        /// 検索条件
        /// </summary>
        public Conditions Condition { get; set; } = new Conditions();

        /// <summary>
        /// L-4_支払予定表
        /// </summary>
        public ObservableCollection<PaymentL4> Items { get; set; } = new ObservableCollection<PaymentL4>() { };

        /// <summary>
        /// 検索処理
        /// </summary>
        public async Task SearchAsync()
        {
            // 操作ログ
            AddOperationLog("OUT_L_4", "Search", $"{FormTitle}検索");

            // 必須入力チェック
            List<string> errorMessageList = ConditionValidation();
            // Validation happens before IsBusy is set, so a failed check leaves the screen usable
            // and shows every message in one dialog.
            if (errorMessageList.Count() > 0)
            {
                //チェックエラーならダイアログを表示＆処理中止
                ShowMessage.ShowMessages(errorMessageList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            try
            {
                // The request is built from the current Condition object.
                SearchApiResponse<PaymentL4> apiResponse = await this.Service.SearchPaymentL4Async(Condition);
                // A non-Ok status shows E0033 for the search action and returns without touching
                // Items, so the previous results stay on screen; finally still clears IsBusy.
                if (apiResponse.Status != SearchApiResponse<PaymentL4>.ResponseStatus.Ok)
                {
                    List<string> errorMsg = new List<string>();
                    errorMsg.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                    ShowMessage.ShowMessages(errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                // A non-null ErrorCode shows the server's message but does not stop processing, so
                // the returned Results still replace the list.
                if (apiResponse.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string> { apiResponse.ErrorMessage }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                // The old rows are removed before the new ones are added, so the grid shows only
                // this search's results.
                Items.Clear();
                Items.AddRange(apiResponse.Results);

                this.ExportCommand.RaiseCanExecuteChanged();

                // Total holds the row count as text, "0" when nothing matched.
                this.Total = this.Items.Count.ToString();
                // An empty result shows E0008 after the list has already been cleared.
                if (!this.Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
            }
            catch (Exception)
            {
                // Any exception during the call or while filling the list shows E0070 and logs the
                // method name. Items may then be left cleared or partly filled.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "L-4支払予定表検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region エクスポート処理
        /// <summary>
        /// Backing field for the lazily created export command that receives the grid as its
        /// parameter.
        /// </summary>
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
        /// Always returns true, so the export control stays enabled; an empty list is handled
        /// inside Export instead.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        public void Export(XamDataGrid parameter)
        {
            // The screen title serves as the export name and as the text of the operation log
            // entry.
            string strName = WindowTitle;
            // 操作ログ
            AddOperationLog("OUT_L_4", "Export", strName + "Excel出力");
            try
            {
                // The empty check comes before IsBusy is set. The early return still passes
                // through finally, which sets IsBusy to false.
                if (!this.Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

                IsBusy = true;
                // Condition.ToString() supplies the text describing the active conditions. In the
                // cell-format callback, the SeqNo field gets the "d" format and every other field
                // gets "#,##0", so 1234567 is written as 1,234,567.
                this.ExportToExcel(parameter, strName, this.Condition.ToString(), null, (e) => // SeqNo column format
                {
                    var tmpName = e.Field.Name;
                    if(tmpName == "SeqNo") {
                        e.FormatSettings.FormatString = "d";
                    }
                    else
                    {
                        e.FormatSettings.FormatString = "#,##0";
                    }
                },
                null,
                (s) =>  // format total rows
                {
                    // This callback fires for each summary cell. Acting only when the current
                    // summary is the first one in its collection makes the borders get drawn once
                    // per summary row.
                    if (s.Summary.ParentCollection[0] == s.Summary)
                    {
                        // Names of the fields that carry a summary; those cells are not handled by
                        // the loop below.
                        var firstColumnHeaders = s.Summary.ParentCollection.Select(r => r.SourceField.Name).ToList();
                        
                        // Index i is used both as the grid field position in the first layout and
                        // as the worksheet column index, so the two must line up from column 0.
                        for (int i = 0; i < parameter.FieldLayouts[0].FieldItems.Count; i++)
                        {
                            string headerName = parameter.FieldLayouts[0].FieldItems[i].Name;
                            // Each cell in the total row that has no summary gets thin black
                            // borders on all four sides, so the row is boxed across the full grid
                            // width.
                            if (!firstColumnHeaders.Contains(headerName))
                            {
                                WorksheetCell cell = s.CurrentWorksheet.Rows[s.CurrentRowIndex].Cells[i];
                                cell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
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
                (s) => // align total rows cells
                {
                    // Right-aligns the summary cell at the current column of the total row.
                    s.CurrentWorksheet.Rows[s.CurrentRowIndex].Cells[s.CurrentColumnIndex].CellFormat.Alignment = HorizontalCellAlignment.Right;
                }, null);
            }
            catch (Exception ex)
            {
                // The exception is only logged; no message is shown to the user. finally still
                // clears IsBusy.
                Logger.Error(ex);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region 検索条件入力チェック
        /// <summary>
        /// 検索条件入力チェック
        /// </summary>
        /// <returns></returns>
        private List<string> ConditionValidation()
        {
            // An empty list means the conditions are valid; each failed rule adds one message.
            var messages = new List<string>();

            // 支払予定年月
            if (Condition.TargetYm == null)
            {
                // TargetYm is the only required field; the supplier type, supplier and staff
                // filters are optional.
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new[] { "支払予定年月" }));
            }

            return messages;
        }
        #endregion
        /// <summary>
        /// 検索条件プロパティクラス定義
        /// </summary>
        public class Conditions : ConditionBase
        {
            /// <summary>
            /// 支払予定年月
            /// </summary>
            private DateTime? _TargetYm;
            /// <summary>
            /// Each setter returns early on an equal value, so bindings get a change notification
            /// only when the value really changes.
            /// </summary>
            public DateTime? TargetYm
            {
                get { return _TargetYm; }
                set
                {
                    if (_TargetYm == value) return;
                    _TargetYm = value;
                    RaisePropertyChanged(nameof(TargetYm));
                }
            }

            /// <summary>
            /// 取引先種別
            /// </summary>
            public SupplierRelatedEnum.Type? SupplierType
            {
                // Derived from the two checkboxes. If exactly one is checked, that type is
                // returned; if both or neither are checked, null is returned and no type filter is
                // sent. The property has no setter and raises no change notification of its own.
                get
                {
                    if (IsSupplierTypeContinuation && !IsSupplierTypeGlimpse)
                    {
                        return SupplierRelatedEnum.Type.Continuation;
                    }
                    else if (IsSupplierTypeGlimpse && !IsSupplierTypeContinuation)
                    {
                        return SupplierRelatedEnum.Type.Glimpse;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// 取引先種別継続
            /// </summary>
            private bool _IsSupplierTypeContinuation;
            public bool IsSupplierTypeContinuation
            {
                get { return _IsSupplierTypeContinuation; }
                set
                {
                    if (_IsSupplierTypeContinuation == value) return;
                    _IsSupplierTypeContinuation = value;
                    RaisePropertyChanged(nameof(IsSupplierTypeContinuation));
                }
            }

            /// <summary>
            /// 取引先種別単発
            /// </summary>
            private bool _IsSupplierTypeGlimpse;
            public bool IsSupplierTypeGlimpse
            {
                get { return _IsSupplierTypeGlimpse; }
                set
                {
                    if (_IsSupplierTypeGlimpse == value) return;
                    _IsSupplierTypeGlimpse = value;
                    RaisePropertyChanged(nameof(IsSupplierTypeGlimpse));
                }
            }

            /// <summary>
            /// 仕入先ID
            /// </summary>
            private int? _SupplierId;
            public int? SupplierId
            {
                get { return _SupplierId; }
                set
                {
                    if (_SupplierId == value) return;
                    _SupplierId = value;
                    RaisePropertyChanged(nameof(SupplierId));
                }
            }
            /// <summary>
            /// 仕入先コード
            /// </summary>
            private string _SupplierCode;
            public string SupplierCode
            {
                get { return _SupplierCode; }
                set
                {
                    if (_SupplierCode == value) return;
                    _SupplierCode = value;
                    RaisePropertyChanged(nameof(SupplierCode));
                }
            }
            /// <summary>
            /// 仕入先名
            /// </summary>
            private string _SupplierName;
            public string SupplierName
            {
                get { return _SupplierName; }
                set
                {
                    if (_SupplierName == value) return;
                    _SupplierName = value;
                    RaisePropertyChanged(nameof(SupplierName));
                }
            }

            /// <summary>
            /// 自社担当者ID
            /// </summary>
            private int? _OwnStaffId;
            public int? OwnStaffId
            {
                get { return _OwnStaffId; }
                set
                {
                    if (_OwnStaffId == value) return;
                    _OwnStaffId = value;
                    RaisePropertyChanged(nameof(OwnStaffId));
                }
            }
            /// <summary>
            /// 自社担当者コード
            /// </summary>
            private string _OwnStaffCode;
            public string OwnStaffCode
            {
                get { return _OwnStaffCode; }
                set
                {
                    if (_OwnStaffCode == value) return;
                    _OwnStaffCode = value;
                    RaisePropertyChanged(nameof(OwnStaffCode));
                }
            }
            /// <summary>
            /// 自社担当者名
            /// </summary>
            private string _OwnStaffName;
            public string OwnStaffName
            {
                get { return _OwnStaffName; }
                set
                {
                    if (_OwnStaffName == value) return;
                    _OwnStaffName = value;
                    RaisePropertyChanged(nameof(OwnStaffName));
                }
            }

            /// <summary>
            /// Returns an empty string, so these conditions add no sort order.
            /// </summary>
            public override string SortOrder()
            {
                return string.Empty;
            }

            /// <summary>
            /// 初期化
            /// </summary>
            public void Clear()
            {
                // Sets the first day of the current month. For example, on the 17th the value
                // becomes day 1 of the same month.
                TargetYm = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                IsSupplierTypeContinuation = false;
                IsSupplierTypeGlimpse = false;
                SupplierId = null;
                // Codes and names are reset to empty strings, while the IDs are reset to null so
                // that ToDictionary and ToString skip them.
                SupplierCode = string.Empty;
                SupplierName = string.Empty;
                OwnStaffId = null;
                OwnStaffCode = string.Empty;
                OwnStaffName = string.Empty;
            }

            /// <summary>
            /// 通信用の辞書オブジェクトに変換
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                // Only conditions that are set become entries. Each value is the name of
                // ConditionTypes.Equal followed by the operand.
                var dic = new Dictionary<string, string>();

                // 検索条件設定
                if (TargetYm != null)
                {
                    // The month is sent as six digits, the year followed by the zero-padded month;
                    // the day is dropped.
                    dic.Add("payment_ym", ConditionTypes.Equal.GetName() + TargetYm?.ToString("yyyyMM"));
                }
                if (SupplierType != null)
                {
                    // The enum is sent as its integer value, not its name.
                    dic.Add("supplier_type", ConditionTypes.Equal.GetName() + ((int)SupplierType));
                }
                if (SupplierId != null)
                {
                    // Only the supplier ID goes to the server; the code and name are display
                    // fields only.
                    dic.Add("m_supplier_id", ConditionTypes.Equal.GetName() + SupplierId);
                }
                if (OwnStaffId != null)
                {
                    dic.Add("m_own_company_staff_id", ConditionTypes.Equal.GetName() + OwnStaffId);
                }

                return dic;
            }

            public override string ToString()
            {
                // The text starts with "&R" and a line break. Each condition that is set is then
                // appended as a space-led "label: value" pair on one line.
                StringBuilder sb = new StringBuilder("&R" + Environment.NewLine);
                // 支払予定年月
                if (TargetYm != null)
                {
                    sb.Append(string.Format(" 支払予定年月: {0:yyyy/MM}", TargetYm));
                }
                // 取引先種別
                if (SupplierType != null)
                {
                    // The converter supplies the enum's display name rather than its identifier.
                    EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(SupplierRelatedEnum.Type));
                    // Parsing the enum's own ToString output gives back the same value; this turns
                    // the nullable value into a plain one.
                    var type = (SupplierRelatedEnum.Type)Enum.Parse(typeof(SupplierRelatedEnum.Type), SupplierType.ToString());
                    sb.Append(" 取引先種別: " + converter.ConvertToString(type));
                }
                // 仕入先
                if (SupplierId != null)
                {
                    // The supplier name is printed only when an ID is set, so a name typed without
                    // a chosen supplier is left out.
                    sb.Append(" 仕入先: " + SupplierName);
                }
                // 自社担当者
                if (OwnStaffId != null)
                {
                    sb.Append(" 自社担当者: " + OwnStaffName);
                }

                return sb.ToString();
            }
        }
    }
}
